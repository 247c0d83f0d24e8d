// Stand-in for UnityEngine.Time: game time runs in frames of 1/60 s scaled by timeScale.
namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; } = Host.FrameTime;
		public static float timeScale { get; set; } = 1f;
	}
}
