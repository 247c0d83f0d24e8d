/*
 * Tests the title-to-menu flow and the menu scene's panels. StartGame loads the logo scene as the
 * real start does, while OpenMenu loads the menu alone in English and returns its manager. Text
 * and Shown read labels and visibility under the manager's path, and Shown also gives false for a
 * missing object. The tests change static or per-thread state (Constants.SystemLanguage,
 * CultureInfo.CurrentCulture) and set it back, and they wait fixed seconds for count-up animations
 * and scene loads.
 */
using System;
using System.Globalization;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class MenuTests : Fresh
	{
		const string Menu = "MenuSceneManager/";

		static GameInformationStorage GIS { get { return GameInformationStorage.GetSharedInstance(); } }

		/// <summary>
		/// The stored getters' values are XORed with Constants.davinci; XORing again gives the
		/// plain count that the asserts compare.
		/// </summary>
		static int Gold { get { return GIS.GetGold() ^ Constants.davinci; } }
		static int BlackSoul { get { return GIS.GetBlackSoul() ^ Constants.davinci; } }
		static int RedSoul { get { return GIS.GetRedSoul() ^ Constants.davinci; } }

		/// <summary>The start: "0.SceneLogo" first, as Program.Main loads it.</summary>
		static void StartGame()
		{
			Application.LoadLevel("0.SceneLogo");
			// One step runs the logo scene's start; the flow test then waits for the rest.
			Host.Step();
		}

		/// <summary>"3.SceneMenu" loaded on its own; GuestMode unset counts as a guest.</summary>
		static MenuSceneManager OpenMenu()
		{
			// The language is set and its data loaded before the scene, so labels come out in
			// English; 0.1 s lets the menu build its panels.
			Constants.SystemLanguage = Language.English;
			ScriptManager.Instance.LoadLanguageData();
			Application.LoadLevel("3.SceneMenu");
			Host.Wait(0.1f);
			return Host.Find("MenuSceneManager").GetComponent<MenuSceneManager>();
		}

		static string Text(string path) { return Host.Find(Menu + path).GetComponent<UILabel>().text; }
		static bool Shown(string path) { GameObject go = Host.Find(Menu + path); return go != null && go.activeInHierarchy; }

		[Fact]
		public void TheRealFlowReachesTheMenuAndTheDaysRewardIsCreditedOnce()
		{
			// With the server on, the full start runs the logo and the prologue (skipped) and
			// reaches the menu logged in, so GuestMode reads false.
			UseServer();
			StartGame();
			Run("wait 12", "click PrologueSceneManager/Button (skip)", "wait 6");
			Assert.Equal("3.SceneMenu", Host.LoadedLevel);
			Assert.Equal("false", DefineManager.Instance().GetDefine(DefineType.GuestMode).ToString());
			// Day 1 of the calendar: two potions, credited by the server at the login.
			Assert.True(Shown("PanelDayReward"));
			Assert.Equal(2, GIS.GetNumberOfPotions(0));
			Run("wait 2", "click " + Menu + "PanelDayReward/Button (Confirm)");
			Assert.False(Shown("PanelDayReward"));

			// A second start the same day: straight to the menu, no reward, with the server's last hero.
			Run("click " + Menu + "CharacterPreview/Sprite (Character)");
			// The hero tap changes the local choice. After Reset and a restart the hero is AMOS
			// again, the day reward is not shown and the potions stay at 2, so the reward was
			// credited only once.
			Host.Reset();
			StartGame();
			Run("wait 14");
			Assert.Equal("3.SceneMenu", Host.LoadedLevel);
			Assert.Equal(CharacterType.AMOS, GIS.GetCurrentCharacterType());
			Assert.False(Shown("PanelDayReward"));
			Assert.Equal(2, GIS.GetNumberOfPotions(0));
		}

		[Fact]
		public void AGuestsCalendarMovesOnOnceADay()
		{
			// The first guest visit shows the calendar; two seconds later day 1 is recorded and 2
			// potions are given.
			OpenMenu();
			Assert.True(Shown("PanelDayReward"));
			Host.Wait(2f);
			Assert.Equal(1, int.Parse(DefineManager.Instance().GetDefine(DefineType.DailyReward).ToString()));
			Assert.Equal(2, GIS.GetNumberOfPotions(0));

			// A second visit on the same day shows no panel and adds nothing.
			OpenMenu();
			Assert.False(Shown("PanelDayReward"));
			Host.Wait(2f);
			Assert.Equal(2, GIS.GetNumberOfPotions(0));
			Assert.Equal(0, BlackSoul);

			// The next day: day 2, 500 black souls, counted up on the top bar.
			DefineManager.Instance().SetDefine(DefineType.DayRewardDay, "20000101");
			// With the recorded reward day moved back, the visit counts as a new day. Day 2 adds
			// 500 black souls, and four seconds let the top bar count up to 500.
			OpenMenu();
			Assert.True(Shown("PanelDayReward"));
			Host.Wait(4f);
			Assert.Equal(500, BlackSoul);
			Assert.Equal("500", Text("Camera/AnchorTop/PanelTop/Blacksoul/Label (BlackSoul)"));
		}

		[Fact]
		public void TheTopBarShowsTheCurrenciesAndItsShopDeclinesAnUnpaidPurchase()
		{
			// Counts are formatted with thousands separators under the current culture, so 1234
			// shows as 1,234.
			GIS.AddGold(1234); GIS.AddBlackSoul(56); GIS.AddRedSoul(7);
			OpenMenu();
			Assert.Equal("1,234", Text("Camera/AnchorTop/PanelTop/Gold/Label (Gold)"));
			Assert.Equal("56", Text("Camera/AnchorTop/PanelTop/Blacksoul/Label (BlackSoul)"));
			Assert.Equal("7", Text("Camera/AnchorTop/PanelTop/Redsoul/Label (RedSoul)"));

			// The red soul button opens the in-app shop, whose first pack offers 1,500. A yes on
			// the price prompt fails, leaving a single-button notice and all currencies unchanged.
			Run("click " + Menu + "Camera/AnchorTop/PanelTop/Redsoul/Button (RedSoul)");
			Assert.True(Shown("PanelInapp"));
			Assert.Equal("x1,500", Text("PanelInapp/ButtonBuy0/Label (Amount)"));
			Run("click " + Menu + "PanelInapp/ButtonBuy0");
			Assert.Equal("Buy 1,500 red souls for $ 99.99?", Text("PanelPopup/Label (Message)"));
			Run("click " + Menu + "PanelPopup/Button (yes)", "wait 1");
			Assert.Equal("The payment did not go through.", Text("PanelPopup/Label (Message)"));
			Assert.False(Shown("PanelPopup/Button (no)"));
			Assert.Equal(7, RedSoul);
			Assert.Equal(1234, Gold);
		}

		[Fact]
		public void EachCurrencysShopSellsThatCurrencyAndAnExchangeNeedsTheRedSouls()
		{
			MenuSceneManager menu = OpenMenu();
			// Both confirms clear the day reward panel before the shop buttons are used.
			Run("click " + Menu + "PanelDayReward/Button (Confirm)", "wait 2", "click " + Menu + "PanelDayReward/Button (Confirm)");

			// Too few red souls for a gold pack: the popup leads to the red soul packs.
			Run("click " + Menu + "Camera/AnchorTop/PanelTop/Gold/Button (Gold)", "click " + Menu + "PanelInapp/ButtonBuy0");
			Assert.Equal("Not enough red souls. Get more in the shop?", Text("PanelPopup/Label (Message)"));
			Run("click " + Menu + "PanelPopup/Button (yes)");
			Assert.Equal("x1,500", Text("PanelInapp/ButtonBuy0/Label (Amount)"));

			// A guest's exchange is made on the device.
			GIS.AddRedSoul(15);
			// AddGold(null) opens the gold shop directly. With 15 red souls the 1,000 gold pack
			// costs 10, leaving 15 - 10 = 5 red souls and 1,000 gold, which the top bar shows.
			menu.AddGold(null);
			Run("click " + Menu + "PanelInapp/ButtonBuy0");
			Assert.Equal("Buy 1,000 for 10 red souls?", Text("PanelPopup/Label (Message)"));
			Run("click " + Menu + "PanelPopup/Button (yes)", "wait 2");
			Assert.Equal(5, RedSoul);
			Assert.Equal(1000, Gold);
			Assert.Equal("1,000", Text("Camera/AnchorTop/PanelTop/Gold/Label (Gold)"));

			// The black soul shop's first pack offers 500.
			menu.AddBlackSoul(null);
			Assert.Equal("x500", Text("PanelInapp/ButtonBuy0/Label (Amount)"));
		}

		[Fact]
		public void ThePopupAsksAndCallsTheHandlerOfTheButtonPressed()
		{
			MenuSceneManager menu = OpenMenu();
			// The handlers store what they receive, so the asserts can see which one ran and with
			// what; "none" marks a handler that never ran.
			object confirmed = "none", cancelled = "none";
			GameObject target = Host.Find(Menu + "PanelOption");

			// The arguments are the type, the confirm handler, the price, the item name, the
			// object handed to confirm, and the cancel handler. No runs the cancel handler with
			// null, leaves confirm untouched and hides the popup.
			menu._popupManager.SetPopupType(PopupManager.PopupType.BuyItemForGold, o => confirmed = o, "300", "Iron Sword", target, o => cancelled = o, null);
			Assert.Equal("Buy Iron Sword for 300 gold?", Text("PanelPopup/Label (Message)"));
			Assert.Equal("No", Text("PanelPopup/Button (no)/Label"));
			Run("click " + Menu + "PanelPopup/Button (no)");
			Assert.Null(cancelled);
			Assert.Equal("none", confirmed);
			Assert.False(Shown("PanelPopup"));

			menu._popupManager.SetPopupType(PopupManager.PopupType.BuyItemForGold, o => confirmed = o, "300", "Iron Sword", target);
			Run("click " + Menu + "PanelPopup/Button (yes)");
			Assert.Same(target, confirmed);

			// Notices have the confirm button only, and may have no handler.
			menu._popupManager.SetPopupType(PopupManager.PopupType.FailedToConnect);
			Assert.Equal("Could not connect to the server.", Text("PanelPopup/Label (Message)"));
			Assert.Equal("OK", Text("PanelPopup/Button (yes)/Label"));
			Assert.False(Shown("PanelPopup/Button (no)"));
			Run("click " + Menu + "PanelPopup/Button (yes)");
			Assert.False(Shown("PanelPopup"));

			// Too little of a currency: confirm opens that currency's shop.
			menu._popupManager.SetPopupType(PopupManager.PopupType.EnoughGold, menu.AddGold);
			// Passing menu.AddGold as the confirm handler routes yes to the gold shop, whose first
			// pack is x1,000.
			Run("click " + Menu + "PanelPopup/Button (yes)");
			Assert.True(Shown("PanelInapp"));
			Assert.Equal("x1,000", Text("PanelInapp/ButtonBuy0/Label (Amount)"));
		}

		[Fact]
		public void OptionStoresTheLanguageAndTheSoundAndOpensThePrologue()
		{
			OpenMenu();
			// Opening the options hides EffectCamera, and closing them shows it again.
			Run("click " + Menu + "Camera/AnchorRight/Button (Option)");
			Assert.True(Shown("PanelOption"));
			Assert.False(Shown("EffectCamera"));

			// The title label is blanked first, so the assert proves that the language click
			// rewrites it.
			Host.Find(Menu + "PanelOption/Label (Option)").GetComponent<UILabel>().text = "";
			Run("click " + Menu + "PanelOption/LanguageObjects/Button (kor)");
			// The choice is stored both in the static language and in the Language define.
			Assert.Equal(Language.Korean, Constants.SystemLanguage);
			Assert.Equal("kor", DefineManager.Instance().GetDefine(DefineType.Language));
			Assert.Equal("Options", Text("PanelOption/Label (Option)"));

			// The SE and BGM toggles turn sound effects off, store 0 under Audio_SE (read with a
			// default of 1) and show Btn_Off. Reopening the panel keeps SE shown as off.
			Run("click " + Menu + "PanelOption/Button (SE)", "click " + Menu + "PanelOption/Button (BGM)");
			Assert.False(AudioManager.GetSharedInstance().IsSEOn());
			Assert.Equal(0, PlayerPrefs.GetInt("Audio_SE", 1));
			Assert.Equal("Btn_Off", Host.Find(Menu + "PanelOption/Button (BGM)").GetComponent<UIButton>().normalSprite);

			Run("click " + Menu + "PanelOption/Button (close)");
			Assert.True(Shown("EffectCamera"));
			Run("click " + Menu + "Camera/AnchorRight/Button (Option)");
			Assert.Equal("Btn_Off", Host.Find(Menu + "PanelOption/Button (SE)").GetComponent<UIButton>().normalSprite);

			Run("click " + Menu + "PanelOption/Button (prologe)", "wait 0.5");
			Assert.Equal("2.ScenePrologue", Host.LoadedLevel);
			// Constants.SystemLanguage is static, so it is set back to English for later tests.
			Constants.SystemLanguage = Language.English;
		}

		[Fact]
		public void ALanguageChangeOnTheMapOfADifficultyNotYetPlayedKeepsItsFirstActOpen()
		{
			// Normal unlocked, its saved level still 0.
			DefineManager.Instance().SetDefine(DefineType.DungeonOpen, 1);
			// The map opens on Normal. The language click happens with the map in view, and
			// English is restored afterwards.
			OpenMenu();
			const string Map = "Camera/AnchorCenter/PanelDungeon/PanelDungeonSelect/";
			Run("click " + Menu + "Camera/AnchorBottom/Button (GameMode)", "click " + Menu + "Camera/AnchorCenter/PanelGameMode/GameModes/Button (Dungeon)", "wait 1",
				"click " + Menu + "Camera/AnchorCenter/PanelDungeon/PanelDungeonType/Button (normal)");
			Run("click " + Menu + "Camera/AnchorRight/Button (Option)", "click " + Menu + "PanelOption/LanguageObjects/Button (kor)");
			Constants.SystemLanguage = Language.English;
			// The current dungeon label must match the script manager's label with that index.
			// After next and back, the first stage button keeps its red open sprite.
			Assert.Equal(ScriptManager.Instance.GetLabel(127), Text(Map + "Label (CurrentDungeon)"));

			Run("click " + Menu + Map + "ButtonNextDungeon", "click " + Menu + Map + "ButtonBackDungeon");
			Assert.Equal("Btn_StageRed", Host.Find(Menu + Map + "StageMap/StageButton0").GetComponent<UIButton>().normalSprite);
		}

		[Fact]
		public void TheTopBarCountsUpUnderACultureWithDotsForThousands()
		{
			CultureInfo culture = CultureInfo.CurrentCulture;
			// German culture groups thousands with dots: 1234 shows as 1.234, and after adding
			// 1000 and a refresh the count-up ends at 2.234.
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			try
			{
				GIS.AddGold(1234);
				MenuSceneManager menu = OpenMenu();
				Assert.Equal("1.234", Text("Camera/AnchorTop/PanelTop/Gold/Label (Gold)"));
				GIS.AddGold(1000);
				menu.RefreshLabel();
				Host.Wait(4f);
				Assert.Equal("2.234", Text("Camera/AnchorTop/PanelTop/Gold/Label (Gold)"));
			}
			finally
			{
				// CurrentCulture belongs to the thread, so it is restored even when an assert
				// throws.
				CultureInfo.CurrentCulture = culture;
			}
		}

		[Fact]
		public void CharacterStatusShowsTheCurrentHerosStats()
		{
			// Writing the preference and then calling ReloadData makes Andra current before the
			// menu opens.
			PlayerPrefs.SetInt("CurrentCharacterType", (int)CharacterType.ANDRA);
			GIS.ReloadData();
			OpenMenu();
			Run("click " + Menu + "Camera/AnchorBottom/Button (Status)");
			CharacterInformation info = GIS.GetCharacterInformation(CharacterType.ANDRA);
			// Attack and HP use n0 grouping, while critical is the raw number followed by " %".
			Assert.Equal(info.nAttack.ToString("n0"), Text("Camera/AnchorCenter/PanelCharacterStatus/Label Num/Label (ATK Num)"));
			Assert.Equal(info.nHP.ToString("n0"), Text("Camera/AnchorCenter/PanelCharacterStatus/Label Num/Label (HP Num)"));
			Assert.Equal(info.nCritical + " %", Text("Camera/AnchorCenter/PanelCharacterStatus/Label Num/Label (Critical Num)"));
			Assert.Equal("Ch02", Host.Find(Menu + "CharacterPreview/Sprite (Character)").GetComponent<UISprite>().spriteName);

			Run("click " + Menu + "Camera/AnchorCenter/PanelCharacterStatus/ButtonClose");
			Assert.False(Shown("Camera/AnchorCenter/PanelCharacterStatus"));
		}

		[Fact]
		public void ATapOnTheHeroSwitchesItAndOneCenterPanelShowsAtATime()
		{
			OpenMenu();
			// With the skin panel open, a hero tap switches to Andra, saves her in PlayerPrefs and
			// updates the preview and the skin name, while the item shop stays hidden. Opening
			// game mode then replaces the skin panel.
			Run("click " + Menu + "Camera/AnchorBottom/Button (Shop)", "click " + Menu + "Camera/AnchorBottom/Button (Skin)", "click " + Menu + "CharacterPreview/Sprite (Character)");
			Assert.Equal(CharacterType.ANDRA, GIS.GetCurrentCharacterType());
			Assert.Equal((int)CharacterType.ANDRA, PlayerPrefs.GetInt("CurrentCharacterType"));
			Assert.Equal("Ch02", Host.Find(Menu + "CharacterPreview/Sprite (Character)").GetComponent<UISprite>().spriteName);
			Assert.Equal("Andra Weapon Skin", Text("Camera/AnchorCenter/PanelSkin/Label (SkinName)"));
			Assert.False(Shown("Camera/AnchorCenter/PanelItemShop"));

			Run("click " + Menu + "Camera/AnchorBottom/Button (GameMode)");
			Assert.False(Shown("Camera/AnchorCenter/PanelSkin"));
			Assert.True(Shown("Camera/AnchorCenter/PanelGameMode"));
		}

		[Fact]
		public void ATapOnTheHeroClosesTheEnchantPanelAndRefillsTheStatusPanel()
		{
			// PlayerPrefs holds the masked value, so 10 is XORed with Constants.davinci before
			// storing, and ReloadData loads it.
			PlayerPrefs.SetInt("BlackSoul", 10 ^ Constants.davinci);
			GIS.ReloadData();
			OpenMenu();
			Run("click " + Menu + "Camera/AnchorBottom/Button (Shop)", "click " + Menu + "Camera/AnchorCenter/PanelItemShop/Button (buy)");
			Assert.True(Shown("Camera/AnchorCenter/PanelEnchant"));
			// A tap closes the enchant panel. With the status panel open, the second tap brings
			// Amos back and refills the attack label with his value.
			Run("click " + Menu + "CharacterPreview/Sprite (Character)");
			Assert.False(Shown("Camera/AnchorCenter/PanelEnchant"));

			Run("click " + Menu + "Camera/AnchorBottom/Button (Status)", "click " + Menu + "CharacterPreview/Sprite (Character)");
			Assert.Equal(CharacterType.AMOS, GIS.GetCurrentCharacterType());
			Assert.Equal(GIS.GetCharacterInformation(CharacterType.AMOS).nAttack.ToString("n0"), Text("Camera/AnchorCenter/PanelCharacterStatus/Label Num/Label (ATK Num)"));
		}

		[Fact]
		public void EscapeOpensTheAdPopupAndCancelClosesIt()
		{
			MenuSceneManager menu = OpenMenu();
			// Escape opens the quit popup. Cancel closes it and clears the back-button flag, and a
			// second Escape also closes it.
			Run("key Escape");
			Assert.True(Shown("PanelAdPopup"));
			Assert.Equal("QUIT", Text("PanelAdPopup/Button (quit)/Label"));

			Run("click " + Menu + "PanelAdPopup/Button (cancel)");
			Assert.False(Shown("PanelAdPopup"));
			Assert.False(menu._isBackbutton);

			Run("key Escape");
			Assert.True(Shown("PanelAdPopup"));
			Run("key Escape");
			Assert.False(Shown("PanelAdPopup"));
		}

		[Fact]
		public void PlayStartsTheSelectedStageThroughTheLoadingScene()
		{
			OpenMenu();
			// The selection is set after the menu opens. Play goes through 9.SceneLoad with
			// SCENE_GAME queued, and after four seconds the game scene keeps the selection.
			GIS.SetGameType(Constants.GAME_TYPE.STAGEGAME);
			GIS.SetSelectedDungeonType(DungeonType.Easy);
			GIS.SetSelectedDungeonStage(0);
			GIS.SetSelectedDungeonIndex(0);

			Run("click " + Menu + "Camera/AnchorBottom/Button (Play)", "wait 0.5");
			Assert.Equal("9.SceneLoad", Host.LoadedLevel);
			Assert.Equal(SceneManager.SceneType.SCENE_GAME, SceneManager.Instance._nextScene);
			Run("wait 4");
			Assert.Equal("SceneGame", Host.LoadedLevel);
			Assert.Equal(Constants.GAME_TYPE.STAGEGAME, GIS.GetGameType());
			Assert.Equal(DungeonType.Easy, GIS.GetSelectedDungeonType());
		}
	}
}
