using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class StartTests : Fresh
	{
		class Probe : MonoBehaviour
		{
			public static int Awakes, Starts;
			void Awake() { Awakes++; }
			void Start() { Starts++; }
		}

		[Fact]
		public void SceneManagerLoadsTheSceneOfAType()
		{
			Host.AddScene("3.SceneMenu", "Menu/Probe", typeof(Probe));
			Probe.Awakes = Probe.Starts = 0;

			SceneManager.Instance.LoadScene(SceneManager.SceneType.SCENE_MENU);
			Host.Wait(0.1f);

			Assert.Equal("3.SceneMenu", Host.LoadedLevel);
			Assert.Equal(1, Probe.Awakes);
			Assert.Equal(1, Probe.Starts);
			Assert.NotNull(Host.Find("Menu/Probe"));
			Assert.NotNull(Host.Find("SceneManager"));

			SceneManager.Instance.LoadScene(SceneManager.SceneType.SCENE_MENU);
			Host.Wait(0.1f);
			Assert.Equal(1, Probe.Awakes);
		}

		[Fact]
		public void SceneManagerRefusesATypeWithNoSceneName()
		{
			Host.AddScene("3.SceneMenu", "Menu/Probe", typeof(Probe));
			SceneManager.Instance.LoadScene(SceneManager.SceneType.SCENE_MENU);
			Host.Wait(0.1f);

			SceneManager.Instance.LoadScene(SceneManager.SceneType.DURATION_VIEW_ANIMATION);
			Host.Wait(0.1f);

			Assert.Equal(SceneManager.SceneType.SCENE_MENU, SceneManager.Instance._currentScene);
			Assert.Equal("3.SceneMenu", Host.LoadedLevel);
		}

		[Fact]
		public void TheStartAnswersShowAndQuit()
		{
			StringWriter output = new StringWriter();
			TextReader input = Console.In;
			TextWriter previous = Console.Out;
			Console.SetIn(new StringReader("wait 1\nshow\nquit\nwait 1\n"));
			Console.SetOut(output);
			try { Assert.Equal(0, Start.Program.Main(new string[0])); }
			finally { Console.SetIn(input); Console.SetOut(previous); }

			string text = output.ToString();
			Assert.Contains("time 1.00", text);
			Assert.EndsWith("quit" + Environment.NewLine, text);
			Assert.Equal(1, text.Split("time ").Length - 1);
		}
	}
}
