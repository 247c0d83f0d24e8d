// Stand-in for the Google Mobile Ads plug-in's AdSize: a banner's size in points.
namespace GoogleMobileAds.Api
{
	public class AdSize
	{
		public int Width { get; private set; }
		public int Height { get; private set; }

		public AdSize(int width, int height)
		{
			Width = width;
			Height = height;
		}
	}
}
