using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The start: logo, title (login), loading scene, prologue, and the settings kept between starts.</summary>
	public class TitleTests : Fresh
	{
		// The start command's first steps: the first scene, one frame.
		static void Boot()
		{
			Application.LoadLevel("0.SceneLogo");
			Host.Step();
		}

		static string Define(DefineType type)
		{
			// ToString turns an unset setting into "", which is what the offline test expects
			// before OK is clicked.
			return DefineManager.Instance().GetDefine(type).ToString();
		}

		[Fact]
		public void TheLogoShowsTheStoreLogoThenTheStudioLogoThenTheTitle()
		{
			Boot();
			// At 1 s the store logo shows and at 3 s the studio logo; at 4.5 s the logo scene is
			// still fading (alpha below 1); by 5.5 s the title has loaded.
			Assert.Contains("Sprite (ralladorLogo) [Logo_GooglePlay]", Run("wait 1", "show Camera"));
			Assert.Contains("Sprite (ralladorLogo) [Logo_Drarolio]", Run("wait 2", "show Camera"));
			Assert.Contains("scene 0.SceneLogo", Run("wait 1.5"));
			Assert.True(Host.Find("Camera/LogoSceneManager/Panel (ralladorLogo)").GetComponent<UIPanel>().alpha < 1f);
			Assert.Contains("scene 1.SceneTitle", Run("wait 1"));
		}

		[Fact]
		public void EscapeOnTheLogoOpensTheExitPopupThatHoldsTheTitleNoClosesItYesQuits()
		{
			Boot();
			// Escape at 0.5 s opens the exit popup.
			string popup = Run("wait 0.5", "key Escape", "show Camera/LogoSceneManager/Panel (backbutton)");
			Assert.Contains("UILabel (Title) \"Quit the game?\"", popup);
			Assert.Contains("Label \"Yes\"", popup);
			Assert.Contains("Label \"No\"", popup);

			Run("click Camera/LogoSceneManager/Panel (backbutton)/Popup/Button (no)");
			Assert.DoesNotContain("Panel (backbutton)", Run("show Camera"));

			// After No, a second Escape and 7 s of waiting still leave the logo scene, well past
			// the 5.5 s it otherwise takes, so the open popup holds it; quit is requested only on
			// Yes.
			Assert.Contains("scene 0.SceneLogo", Run("key Escape", "wait 7"));
			Assert.False(Host.QuitRequested);
			Run("click Camera/LogoSceneManager/Panel (backbutton)/Popup/Button (yes)");
			Assert.True(Host.QuitRequested);
		}

		[Fact]
		public void WithTheServerTheFirstStartLogsInAndGoesThroughATipToThePrologueThenTheMenu()
		{
			UseServer();
			Boot();

			string loading = Run("wait 9", "show LoadingSceneManager");
			Assert.Contains("scene 9.SceneLoad", loading);
			// The tip label must hold a colour tag followed by at least one character.
			Assert.Matches("Label \\(Tip\\) \"\\[f0ebdc\\].+\"", loading);
			// "false" means the login succeeded and the game is not in guest mode.
			Assert.Equal("false", Define(DefineType.GuestMode));

			Assert.Contains("scene 2.ScenePrologue", Run("wait 3"));
			// From the prologue, skip followed by 5 s reaches the menu.
			Assert.Contains("scene 3.SceneMenu", Run("click PrologueSceneManager/Button (skip)", "wait 5"));
		}

		[Fact]
		public void WithTheServerDownTheFailedConnectPopupHoldsTheTitleAndOkGoesOnOffline()
		{
			// No server is started, so the title's connect attempt fails.
			Boot();
			string title = Run("wait 9", "show TitleSceneManager/Popup");
			Assert.Contains("scene 1.SceneTitle", title);
			Assert.Contains("UILabel (Message) \"Could not connect to the server.\"", title);
			Assert.Contains("Label \"OK\"", title);
			// Guest mode stays unset until OK is clicked.
			Assert.Equal("", Define(DefineType.GuestMode));

			Run("click TitleSceneManager/Popup/Button (yes)");
			// OK sets guest mode to "true", and the start continues offline to the prologue.
			Assert.Equal("true", Define(DefineType.GuestMode));
			Assert.Contains("scene 2.ScenePrologue", Run("wait 7"));
		}

		[Fact]
		public void EscapeOnTheTitleOpensTheAdPopupThatHoldsTheTitleUntilCancel()
		{
			UseServer();
			Boot();

			string popup = Run("wait 5.5", "key Escape", "show TitleSceneManager/AdPopup");
			Assert.Contains("Label \"QUIT\"", popup);
			Assert.Contains("Button (cancel)", popup);
			// The open popup keeps the title on screen for 5 s.
			Assert.Contains("scene 1.SceneTitle", Run("wait 5"));

			// Cancel resumes the start, and the loading scene is reached within 0.5 s.
			Assert.Contains("scene 9.SceneLoad", Run("click TitleSceneManager/AdPopup/Button (cancel)", "wait 0.5"));
		}

		[Fact]
		public void ASecondStartReadsTheLanguageAndGuestModeTheFirstSaved()
		{
			UseServer();
			Boot();
			// The first start goes through the prologue to the menu, where Korean is chosen in the
			// options.
			Run("wait 12", "click PrologueSceneManager/Button (skip)", "wait 5",
				"click MenuSceneManager/Camera/AnchorRight/Button (Option)", "click MenuSceneManager/PanelOption/LanguageObjects/Button (kor)");
			Assert.Equal("kor", Define(DefineType.Language));

			// After the reset, the language is forced to English, so Korean after Boot can only
			// come from the saved setting.
			Host.Reset();
			Constants.SystemLanguage = Language.English;
			try
			{
				Boot();
				Assert.Equal(Language.Korean, Constants.SystemLanguage);
				// Not a first start: the title goes to the menu, not the prologue.
				Assert.Contains("scene 3.SceneMenu", Run("wait 12"));
				Assert.Equal("false", Define(DefineType.GuestMode));
			}
			finally
			{
				// English and its texts are restored so that later tests do not see Korean.
				Constants.SystemLanguage = Language.English;
				ScriptManager.Instance.LoadLanguageData();
			}
		}

		[Fact]
		public void WhatAGuestPlayedOfflineGoesUpOnLoginAndIsKept()
		{
			// Offline progress is set before the server starts: guest mode, normal dungeon 2, a
			// weapon string, and 500 gold.
			DefineManager.Instance().SetDefine(DefineType.GuestMode, "true");
			DefineManager.Instance().SetDefine(DefineType.Dungeon_Normal, "2");
			DefineManager.Instance().SetDefine(DefineType.WeaponAmos, "0003, 0002, 0000, 0000, 0000, 0000, 0000, 0000, 0000, 0000, 0");
			GameInformationStorage.GetSharedInstance().AddGold(500);
			UseServer();
			Boot();

			Assert.Contains("scene 9.SceneLoad", Run("wait 9"));
			// After login, guest mode is off and the offline progress is unchanged.
			Assert.Equal("false", Define(DefineType.GuestMode));
			Assert.Equal("2", Define(DefineType.Dungeon_Normal));
			Assert.StartsWith("0003, 0002, 0000", Define(DefineType.WeaponAmos));
			// The value from GetGold is XORed with Constants.davinci, and the result must be 500.
			Assert.Equal(500, GameInformationStorage.GetSharedInstance().GetGold() ^ Constants.davinci);
		}

		[Fact]
		public void AFirstStartOnANewDeviceKeepsTheAccountAndTheStageReached()
		{
			// An old user's first start registers the account with the device's data; then Easy 1-1 is cleared.
			DefineManager.Instance().SetDefine(DefineType.WeaponAmos, "0004, 0000, 0000, 0000, 0000, 0000, 0000, 0000, 0000, 0000, 0");
			UseServer();
			Boot();
			Run("wait 9");
			// A default ClearStage is sent directly, with a callback that does nothing; the
			// following 1 s wait lets it finish.
			WebServerManagerInstance.Instance().AsyncProcess(() => { return new WebProtocol.ToServer.ClearStage(); }, (WebProtocol.Response res) => { });
			Run("wait 1");

			// The same account on a device without saved settings.
			Host.Reset();
			// Deleting all PlayerPrefs leaves the restarted game with no local settings, so
			// anything it knows must come from the account.
			PlayerPrefs.DeleteAll();
			Boot();
			Assert.Contains("scene 9.SceneLoad", Run("wait 9"));
			Assert.StartsWith("0004, 0000", Define(DefineType.WeaponAmos));
			// The easy stage reached comes back from the server as "2".
			Assert.Equal("2", Define(DefineType.Dungeon_Easy));
		}
	}
}
