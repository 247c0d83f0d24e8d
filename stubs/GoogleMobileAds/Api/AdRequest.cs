// Stand-in for the Google Mobile Ads plug-in's AdRequest and its Builder: what an ad load asks for
// (nothing here, as no ad network is reached).
namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		private AdRequest() { }

		public class Builder
		{
			public AdRequest Build()
			{
				return new AdRequest();
			}
		}
	}
}
