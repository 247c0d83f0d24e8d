// Stand-ins for the engine's baked lighting and scene render settings: kept, nothing is drawn.
namespace UnityEngine
{
	public class LightmapData
	{
		public Texture2D lightmapFar { get; set; }
		public Texture2D lightmapNear { get; set; }
		public Texture2D lightmapColor { get { return lightmapFar; } set { lightmapFar = value; } }
		public Texture2D lightmapDir { get { return lightmapNear; } set { lightmapNear = value; } }
	}

	public static class LightmapSettings
	{
		public static LightmapData[] lightmaps { get; set; } = new LightmapData[0];
	}

	public static class RenderSettings
	{
		public static Color fogColor { get; set; }
		public static Color ambientLight { get; set; }
		public static bool fog { get; set; }
	}
}
