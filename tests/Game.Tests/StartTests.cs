/*
 * Checks loading scenes by type through SceneManager, and checks the console start program's
 * command loop. The scene tests call SceneManager.Instance and compare the host's loaded level.
 * The program test replaces Console input and output with strings to feed Main a script, and
 * restores both in finally so later tests keep the real console.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class StartTests : Fresh
	{
		[Fact]
		public void SceneManagerLoadsTheSceneOfAType()
		{
			SceneManager.Instance.LoadScene(SceneManager.SceneType.SCENE_PROLOGUE);
			Host.Wait(0.1f);

			// SCENE_PROLOGUE maps to the level "2.ScenePrologue".
			Assert.Equal("2.ScenePrologue", Host.LoadedLevel);
			GameObject prologue = Host.Find("PrologueSceneManager");
			Assert.NotNull(Host.Find("PrologueSceneManager/Button (skip)"));
			Assert.NotNull(Host.Find("SceneManager"));

			// Loading the type that is already current leaves the scene in place: the same
			// PrologueSceneManager object is still found.
			SceneManager.Instance.LoadScene(SceneManager.SceneType.SCENE_PROLOGUE);
			Host.Wait(0.1f);
			Assert.True(prologue == Host.Find("PrologueSceneManager"));
		}

		[Fact]
		public void SceneManagerRefusesATypeWithNoSceneName()
		{
			SceneManager.Instance.LoadScene(SceneManager.SceneType.SCENE_PROLOGUE);
			Host.Wait(0.1f);

			// A type with no scene name is refused, so both the current type and the loaded level
			// stay on the prologue.
			SceneManager.Instance.LoadScene(SceneManager.SceneType.DURATION_VIEW_ANIMATION);
			Host.Wait(0.1f);

			Assert.Equal(SceneManager.SceneType.SCENE_PROLOGUE, SceneManager.Instance._currentScene);
			Assert.Equal("2.ScenePrologue", Host.LoadedLevel);
		}

		[Fact]
		public void TheStartAnswersShowAndQuit()
		{
			StringWriter output = new StringWriter();
			TextReader input = Console.In;
			TextWriter previous = Console.Out;
			// The script ends with a wait that comes after quit, so it must never run.
			Console.SetIn(new StringReader("wait 1\nshow\nquit\nwait 1\n"));
			Console.SetOut(output);
			try { Assert.Equal(0, Start.Program.Main(new string[0])); }
			finally { Console.SetIn(input); Console.SetOut(previous); }

			string text = output.ToString();
			Assert.Contains("time 1.00", text);
			Assert.EndsWith("quit" + Environment.NewLine, text);
			// Splitting on "time " gives one more piece than there are matches, so 2 pieces means
			// exactly one time line; with the output ending in quit, the last wait added nothing.
			Assert.Equal(1, text.Split("time ").Length - 1);
		}
	}
}
