// Stand-in for UnityEngine.Application: scene loads go to the host's scene table; Quit ends the host's run;
// the platform is Android.
using System;

namespace UnityEngine
{
	public static class Application
	{
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static int targetFrameRate { get; set; } = 60;
		public static string version { get { return "1.0"; } }

		public static void LoadLevel(string name) { Host.LoadLevel(name); }
		public static AsyncOperation LoadLevelAsync(string name) { return Host.LoadLevelAsync(name); }
		public static void Quit()
		{
			Host.Log("[host] Application.Quit");
			Host.QuitRequested = true;
		}
	}

	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer }

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
		Faroese, Finnish, French, German, Greek, Hebrew, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian,
		Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish,
		Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
	}

	/// <summary>Stand-in for UnityEngine.Debug: writes to the host's log (standard error).</summary>
	public static class Debug
	{
		public static void Log(object message) { Host.Log(message?.ToString()); }
		public static void LogError(object message) { Host.Log("Error: " + message); }
		public static void LogException(Exception e) { Host.Log("Exception: " + e); }
	}

	/// <summary>Stand-in for UnityEngine.Screen: a landscape phone screen.</summary>
	public static class Screen
	{
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
	}

	/// <summary>Stand-in for UnityEngine.SystemInfo: this machine as the device.</summary>
	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier { get { return "device-" + Environment.MachineName; } }
		public static string deviceName { get { return Environment.MachineName; } }
		public static string deviceModel { get { return "Host"; } }
	}
}
