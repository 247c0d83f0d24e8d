/*
 * Drives the in-game interface end to end: each test starts a mode through the loading scene with
 * Play, pushes the game into a state (a death, a clear, a finished wave), then works the panels
 * through the Run helper's text commands. The tests search the text a "show" returns and treat an
 * empty result as a hidden panel. Die and SetGrails set up the continue step that the revive tests
 * share. Currency getters are XORed with Constants.davinci to get plain counts. Many steps wait
 * fixed seconds for animations and scene loads, so the asserts rely on those waits being long
 * enough.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class GameUITests : Fresh
	{
		/// <summary>
		/// Scene paths are built from these prefixes and must match the object names in the spawned
		/// UI hierarchy exactly, including the (Clone) suffix.
		/// </summary>
		const string UI = "GameUI(Clone)/Camera/Anchor/";
		const string Continue = UI + "PanelContinue/TweenObject/";

		/// <summary>
		/// Calls GetSharedInstance on every read instead of caching it, so it follows whatever
		/// instance is current after a scene load.
		/// </summary>
		static GameInformationStorage GIS { get { return GameInformationStorage.GetSharedInstance(); } }

		/// <summary>The game of a mode through the loading scene, its tutorial seen unless asked.</summary>
		static void Play(Constants.GAME_TYPE type, bool tutorial = false)
		{
			AdManager.GetSharedInstance();
			GIS.SetGameType(type);
			// Unless the tutorial is wanted, the tutorial define and the two skill tutorial marks
			// are written as done, so play starts without tutorial pages.
			if (!tutorial)
			{
				DefineManager.Instance().SetDefine(DefineType.PlayTutorial, 3);
				PlayerPrefs.SetString("tutorialSkill_0", "clear");
				PlayerPrefs.SetString("tutorialSkill_3", "clear");
			}
			// _nextScene must be set before the loading scene opens, because the loading scene
			// then moves on to it; four seconds later the game scene is expected.
			SceneManager.Instance._nextScene = SceneManager.SceneType.SCENE_GAME;
			SceneManager.Instance.LoadScene(SceneManager.SceneType.SCENE_LOAD);
			Run("wait 4");
			Assert.Equal("SceneGame", Host.LoadedLevel);
		}

		/// <summary>The hero takes a deadly blow and its death clip ends: the continue panel opens.</summary>
		static PlayerObject Die()
		{
			PlayerObject hero = CharacterManager.GetSharedInstance().GetPlayerObject();
			// A hit may be evaded; the next one lands.
			for (int i = 0; i < 20 && !hero.IsDead(); i++) hero.SetAttackDamage(hero.GetHPMax(), hero.transform.position + Vector3.right, 0);
			// Two seconds let the death clip end; the continue popup opens only after it, as
			// HeroTests checks at 1.2 seconds.
			Run("wait 2");
			Assert.True(GameUIManager.GetSharedInstance().IsShowingContinuePopup());
			return hero;
		}

		static void SetGrails(int count)
		{
			// The Potion define is a ten-entry list with the count in the second entry. ReloadData
			// makes the storage re-read it, so in the revive test GetMiscList()[1] reads back the
			// grail count.
			DefineManager.Instance().SetDefine(DefineType.Potion, "0, " + count + ", 0, 0, 0, 0, 0, 0, 0, 0");
			GIS.ReloadData();
		}

		[Fact]
		public void PauseStopsTheGameResumeGoesOnEscapeTogglesTheExitPopupExitGoesToTheMenu()
		{
			Play(Constants.GAME_TYPE.STAGEGAME);

			// The pause button shows the pause panel and stops time (timeScale 0). Resume brings
			// timeScale back to 1 after a second, and the panel's manager then reports inactive.
			Assert.Contains("Label (Pause)", Run("click " + UI + "PanelMain/TopRightAnchor/Button (Pause)", "show " + UI + "PanelPause"));
			Assert.Equal(0f, Time.timeScale);
			Run("click " + UI + "PanelPause/Button (resume)", "wait 1");
			Assert.Equal(1f, Time.timeScale);
			Assert.Equal("", Run("show " + UI + "PanelPause"));
			Assert.False(Host.Find(UI + "PanelPause").GetComponent<PausePanelManager>().IsActive());

			// Escape opens the exit popup with its MENU button and also freezes time; a second
			// Escape closes it and restores timeScale.
			Assert.Contains("\"MENU\"", Run("key Escape", "show " + UI + "PanelAdPopup"));
			Assert.Equal(0f, Time.timeScale);
			Run("key Escape");
			Assert.Equal(1f, Time.timeScale);
			Assert.Equal("", Run("show " + UI + "PanelAdPopup"));

			// Exiting from the pause panel loads the menu, and the assert checks that time is
			// running again there.
			Run("click " + UI + "PanelMain/TopRightAnchor/Button (Pause)", "click " + UI + "PanelPause/Button (exit)", "wait 4");
			Assert.Equal("3.SceneMenu", Host.LoadedLevel);
			Assert.Equal(1f, Time.timeScale);
		}

		[Fact]
		public void AnOwnedGrailRevivesAndIsSpent()
		{
			Play(Constants.GAME_TYPE.STAGEGAME);
			SetGrails(2);
			PlayerObject hero = Die();

			// With 2 grails, Continue revives at full HP and hides the popup, leaving 2 - 1 = 1
			// grail.
			Run("click " + Continue + "Resurrection/Button (Continue)", "wait 1");

			Assert.False(hero.IsDead());
			Assert.Equal(hero.GetHPMax(), hero.GetHP());
			Assert.False(GameUIManager.GetSharedInstance().IsShowingContinuePopup());
			Assert.Equal(1, GIS.GetMiscList()[1]);
		}

		[Fact]
		public void WithoutAGrailTenRedSoulsBuyOneElseTheShopOpens()
		{
			Play(Constants.GAME_TYPE.STAGEGAME);
			SetGrails(0);
			// 12 red souls: the first revive buys a grail for 10 and leaves 2. On the second death
			// 2 is below 10, so the popup reports the shortage, its yes opens the shop, and the
			// hero stays dead.
			GIS.AddRedSoul(12);
			PlayerObject hero = Die();

			Assert.Contains("Buy one for 10 red souls", Run("click " + Continue + "Resurrection/Button (Continue)", "show GameUI(Clone)/PanelPopup"));
			Run("click GameUI(Clone)/PanelPopup/Button (yes)", "wait 1");
			Assert.False(hero.IsDead());
			Assert.Equal(2, GIS.GetRedSoul() ^ Constants.davinci);

			Die();
			// This yes answers the purchase prompt; the popup that follows is the shortage notice.
			Run("click " + Continue + "Resurrection/Button (Continue)", "click GameUI(Clone)/PanelPopup/Button (yes)");
			Assert.Contains("Not enough red souls", Run("show GameUI(Clone)/PanelPopup"));
			Assert.Contains("ButtonBuy0", Run("click GameUI(Clone)/PanelPopup/Button (yes)", "show GameUI(Clone)/PanelInapp"));
			Assert.True(hero.IsDead());
		}

		[Fact]
		public void ARewardedVideoRevives()
		{
			Play(Constants.GAME_TYPE.STAGEGAME);
			PlayerObject hero = Die();

			// No grail is set up here: the rewarded video's Continue alone revives the hero and
			// closes the popup.
			Run("click " + Continue + "ShowAd/Button (Continue)", "wait 1");

			Assert.False(hero.IsDead());
			Assert.False(GameUIManager.GetSharedInstance().IsShowingContinuePopup());
		}

		[Fact]
		public void GivingUpGoesToTheMenuOrInWaveModeToAResultWithoutTheClear()
		{
			Play(Constants.GAME_TYPE.STAGEGAME);
			Die();
			// Stage mode returns to the menu. Wave mode instead shows its mode result, with a
			// stage score of 0 and the next button.
			Run("click " + Continue + "Button (Main)", "wait 10");
			Assert.Equal("3.SceneMenu", Host.LoadedLevel);

			Play(Constants.GAME_TYPE.WAVEGAME);
			Die();
			Run("click " + Continue + "Button (Main)", "wait 12");
			Assert.Equal("0", Host.Find(UI + "PanelGameModeResult/Label (StageScore)").GetComponent<UILabel>().text);
			Assert.Contains("ButtonModeNext", Run("show " + UI + "PanelGameModeResult"));
		}

		[Fact]
		public void TheStageClearShowsRankAndRewardsAndOpensTheNextStage()
		{
			Play(Constants.GAME_TYPE.STAGEGAME);
			// With no damage counted and the stage forced to end, the result must show the SS
			// grade and a black soul label. The count read back may exceed the 7 that was set,
			// hence the >= check.
			GIS.SetDamagedCnt(false);
			GameStageManager.GetSharedInstance().SetAddingBlackSoulInGame(7);
			GameStageManager.GetSharedInstance().MonstersAreAllDead();

			string result = Run("wait 12", "show " + UI + "PanelResult");
			Assert.Contains("[Ui_GradeSS]", result);
			Assert.Contains("Label (GetBlackSoulCount) \"[f0ebdc]", result);
			int souls = GameStageManager.GetSharedInstance().GetAddingBlackSoulInGame();
			Assert.True(souls >= 7);
			Run("click " + UI + "PanelResult/ButtonNext", "wait 1");

			Assert.Equal("SceneClearBonus", Host.LoadedLevel);
			// Clearing the first Easy stage sets the Easy progress define to 2, which opens the
			// next stage.
			Assert.Equal("2", DefineManager.Instance().GetDefine(DefineType.Dungeon_Easy));
			// The black souls of the game, and the clear bonus's reward when it is black souls too.
			const string reward = "StageClearSceneManager/PanelMain/AnchorCenter/RewardObject/";
			string amount = Host.Find(reward + "Label (Amount)").GetComponent<UILabel>().text;
			// The reward label holds a color tag before the number, and the text after the first
			// ']' is parsed. A label of the form tag]25 therefore adds 25 to the expected total.
			if (Host.Find(reward + "Sprite (Icon)").GetComponent<UISprite>().spriteName == "Icon_BlackSoul")
				souls += int.Parse(amount.Substring(amount.IndexOf(']') + 1));
			Assert.Equal(souls, GIS.GetBlackSoul() ^ Constants.davinci);
		}

		[Fact]
		public void WaveAndTimeAttackResultsKeepTheirBestScores()
		{
			// A stored wave best of 1 is beaten by any finished wave, so the new best must exceed
			// 1 and appear with thousands separators. A time attack best of 1,000,000 is not
			// beaten and stays.
			GIS.SetWaveScore(1);
			Play(Constants.GAME_TYPE.WAVEGAME);
			GameStageManager.GetSharedInstance().MonstersAreAllDead();
			Run("wait 12");
			int wave = GIS.GetWaveScore();
			Assert.True(wave > 1);
			Assert.Equal(wave.ToString("n0"), Host.Find(UI + "PanelGameModeResult/Label (Score)").GetComponent<UILabel>().text);

			GIS.SetTimeAttackKillScore(1000000);
			Play(Constants.GAME_TYPE.TIMEATTACK);
			GameStageManager.GetSharedInstance().MonstersAreAllDead();
			Run("wait 12");
			Assert.Equal(1000000, GIS.GetTimeAttackKillScore());
			Assert.Contains("ButtonModeNext", Run("show " + UI + "PanelGameModeResult"));
		}

		[Fact]
		public void TheTutorialStepsThroughItsPagesOnTheFirstPlayOnly()
		{
			// With the tutorial on, the first page shows the move controller and no back button.
			// Four Next clicks reach the potion page, and Close moves on to the skill page, whose
			// icon and point sprites have non-negative depth.
			Play(Constants.GAME_TYPE.STAGEGAME, true);
			string page = Run("show " + UI + "PanelTutorial");
			Assert.Contains("[Ui_MoveController]", page);
			Assert.DoesNotContain("buttonBack", page);
			for (int i = 0; i < 4; i++) Run("click " + UI + "PanelTutorial/buttonNext");
			page = Run("show " + UI + "PanelTutorial");
			Assert.Contains("[Ui_potion]", page);
			Assert.Contains("Drink a potion", page);
			Run("click " + UI + "PanelTutorial/buttonClose");
			page = Run("show " + UI + "PanelTutorial");
			Assert.Contains("Label (SkillName)", page);
			Assert.DoesNotContain("[Ui_potion]", page);
			Assert.True(Host.Find(UI + "PanelTutorial/SkillIcon0").GetComponent<UISprite>().depth >= 0);
			Assert.True(Host.Find(UI + "PanelTutorial/Point5").GetComponent<UISprite>().depth >= 0);
			// Next then Close end the skill pages and hide the panel.
			Run("click " + UI + "PanelTutorial/buttonNext", "click " + UI + "PanelTutorial/buttonClose");
			Assert.Equal("", Run("show " + UI + "PanelTutorial"));

			// On the next play the pause click brings up another tutorial page instead of pausing,
			// so timeScale stays 1.
			Play(Constants.GAME_TYPE.STAGEGAME, true);
			Run("click " + UI + "PanelMain/TopRightAnchor/Button (Pause)");
			Assert.Contains("Ui_PlayerChange01", Run("show " + UI + "PanelTutorial"));
			Assert.Equal(1f, Time.timeScale);
		}
	}
}
