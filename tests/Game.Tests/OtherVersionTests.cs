using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The screens of other versions of the game, each loaded by its scene name.</summary>
	public class OtherVersionTests : Fresh
	{
		readonly List<string> _log = new List<string>();
		readonly Action<string> _previousLog = Host.Log;

		public OtherVersionTests() { Host.Log = line => { lock (_log) _log.Add(line); }; }

		public override void Dispose()
		{
			base.Dispose();
			Host.Log = _previousLog;
		}

		static void Load(string scene)
		{
			Application.LoadLevel(scene);
			Host.Wait(0.1f);
		}

		void NoExceptions()
		{
			lock (_log) Assert.DoesNotContain(_log, line => line.Contains("Exception"));
		}

		[Fact]
		public void TheOldLogoGoesOnToTheOldMainMenu()
		{
			Load("SceneLogo");
			Assert.NotNull(SoundEffectManager.GetSharedInstance().GetSoundEffectInformationWithName("Amos"));
			Assert.Equal("no", PlayerPrefs.GetString("notice"));
			Assert.Equal(1, PlayerPrefs.GetInt("noticeCount"));

			Assert.Contains("scene SceneLogo", Run("wait 2"));
			Assert.Contains("scene SceneMain", Run("wait 2"));

			// The old main menu's screens ran: the menu tutorials wait for a call, the posting tutorial shows page one.
			Assert.NotNull(MenuTutorialManager.GetSharedInstance());
			Assert.Contains("labelInfo \"[f0ebdc]Challenge\"", Run("show PostingTutorial"));
			NoExceptions();
		}

		[Fact]
		public void ThePostingTutorialPagesAndClosesForGood()
		{
			Load("SceneMain");
			Assert.StartsWith("inactive", Run("click PostingTutorial/buttonBack"));

			Run("click PostingTutorial/buttonNext", "click PostingTutorial/buttonNext");
			string last = Run("show PostingTutorial");
			Assert.Contains("[f0ebdc]Posting", last);
			Assert.Contains("spriteInfo [Ui_Posting]", last);
			Assert.DoesNotContain("buttonNext", last);

			Run("click PostingTutorial/buttonBack");
			Assert.Contains("spriteInfo [Ui_Cafe]", Run("show PostingTutorial"));

			Run("click PostingTutorial/buttonNext", "click PostingTutorial/buttonClose");
			Assert.Equal("ok", PlayerPrefs.GetString("tutorialPosting"));
			Assert.DoesNotContain("panelPostingTutorial", Run("show PostingTutorial"));
		}

		[Fact]
		public void AMenuTutorialStepsThroughOnceAndIsThenSkipped()
		{
			Load("SceneMain");
			MenuTutorialManager tutorial = MenuTutorialManager.GetSharedInstance();
			tutorial.listEquipTutors.Add(new GameObject("step0"));
			tutorial.listEquipTutors.Add(new GameObject("step1"));
			tutorial.listEquipTutorStr = new List<string> { "Equip here", "Then fight" };

			tutorial.PlayEquipTutorial();
			Assert.Equal("[f0ebdc]Equip here", tutorial.labelTutor.text);
			Run("click MenuTutorialManager/buttonNext");
			Assert.Equal("[f0ebdc]Then fight", tutorial.labelTutor.text);
			Assert.False(tutorial.listEquipTutors[0].activeSelf);
			Run("click MenuTutorialManager/buttonNext");
			Assert.False(tutorial.panelMenuTutorial.gameObject.activeSelf);
			Assert.Equal("ok", PlayerPrefs.GetString("equipTutor"));

			tutorial.panelMenuTutorial.gameObject.SetActive(true);
			tutorial.labelTutor.text = "";
			tutorial.PlayEquipTutorial();
			Assert.Equal("", tutorial.labelTutor.text);

			tutorial.ResetAllTutorFlag();
			tutorial.PlayEquipTutorial();
			Assert.Equal("[f0ebdc]Equip here", tutorial.labelTutor.text);
		}

		[Fact]
		public void TheOldSelectionScreensStart()
		{
			Load("SceneCharacterSelection");
			Assert.NotNull(CharacterSelectionManager.GetSharedInstance());
			Assert.StartsWith("clicked", Run("click CharacterSelectionManager/buttonDone"));

			Load("SceneDungeonSelection");
			Assert.NotNull(Host.Find("DungeonModeManager/Button (Start)").GetComponent<UIButton>());
			Assert.NotNull(Host.Find("DungeonModeManager/Button (Close)").GetComponent<UIButton>());

			Load("RaidLobbyScene");
			Assert.NotNull(RaidLobbyController.GetSharedInstance());
			Assert.NotNull(Host.Find("RaidGameManager").GetComponent<RaidGameManager>());
			NoExceptions();
		}

		[Fact]
		public void TheOldLoadingScreenShowsATipAndPostsTheGoods()
		{
			// No scene name is left for it: it stands on its scene object, where GetSharedInstance looks for it.
			UseServer();
			Host.Build("LoadSceneManager").AddComponent<LoadSceneManager>();
			Host.Wait(0.1f);

			Assert.StartsWith("[f0ebdc]", Host.Find("Label (Tip)").GetComponent<UILabel>().text);
			Assert.True(SpinUntil(() => _log.Exists(line => line.Contains("PostGoodsInfoToServer (LoadSceneManager.cs -> Start()): ok"))));
			Assert.Equal(1f, Time.timeScale);
			NoExceptions();
		}

		bool SpinUntil(Func<bool> done)
		{
			for (int i = 0; i < 2000; i++)
			{
				lock (_log) if (done()) return true;
				Host.Step();
				System.Threading.Thread.Sleep(10);
			}
			return false;
		}
	}
}
