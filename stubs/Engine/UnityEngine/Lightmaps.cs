// Stand-ins for the engine's baked lighting and scene render settings: kept, nothing is drawn.
namespace UnityEngine
{
	public class LightmapData
	{
		public Texture2D lightmapFar { get; set; }
		public Texture2D lightmapNear { get; set; }
	}

	public static class LightmapSettings
	{
		public static LightmapData[] lightmaps { get; set; } = new LightmapData[0];
	}

	public static class RenderSettings
	{
		public static Color fogColor { get; set; }
		public static Color ambientLight { get; set; }
	}
}
