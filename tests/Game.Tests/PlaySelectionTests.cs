using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Choosing what to play from the menu: the game mode carousel, the difficulty panel and the stage map.</summary>
	public class PlaySelectionTests : Fresh
	{
		const string Center = "MenuSceneManager/Camera/AnchorCenter/";
		const string Modes = Center + "PanelGameMode/GameModes/";
		const string Type = Center + "PanelDungeon/PanelDungeonType/";
		const string Select = Center + "PanelDungeon/PanelDungeonSelect/";
		const string Popup = "MenuSceneManager/PanelPopup/";

		/// <summary>Opens the mode carousel and drags it the given number of times (negative: to the right), then picks the centred mode.</summary>
		static void ChooseMode(int dragsLeft, string button)
		{
			Run("click MenuSceneManager/Camera/AnchorBottom/Button (GameMode)", "wait 2");
			DragAndChoose(dragsLeft, button);
		}

		static void DragAndChoose(int dragsLeft, string button)
		{
			for (int i = 0; i < System.Math.Abs(dragsLeft); i++)
				Run(dragsLeft > 0 ? "touch 600 300" : "touch 300 300", dragsLeft > 0 ? "touch 300 300" : "touch 600 300", "release", "wait 1");
			Assert.StartsWith("clicked", Run("click " + Modes + "Button (" + button + ")"));
			Run("wait 1");
		}

		static string Text(string path) { return Host.Find(path).GetComponent<UILabel>().text; }
		static bool Shown(string path) { GameObject go = Host.Find(path); return go != null && go.activeInHierarchy; }
		static int RedSoul() { return GameInformationStorage.GetSharedInstance().GetRedSoul() ^ Constants.davinci; }

		[Fact]
		public void EachModeOpensItsOwnPanel()
		{
			GameInformationStorage.GetSharedInstance().SetWaveScore(147);
			GameInformationStorage.GetSharedInstance().SetTimeAttackKillScore(12345);
			ToMenu(false);

			// The carousel opens on the dungeon; the others are off until dragged to.
			Run("click MenuSceneManager/Camera/AnchorBottom/Button (GameMode)", "wait 2");
			Assert.StartsWith("disabled", Run("click " + Modes + "Button (WaveGame)"));
			Assert.False(Shown("MenuSceneManager/Camera/AnchorBottom"));

			DragAndChoose(1, "WaveGame");
			Assert.Equal(Constants.GAME_TYPE.WAVEGAME, GameInformationStorage.GetSharedInstance().GetGameType());
			Assert.Equal("Wave", Text(Type + "Label (Title)"));
			Assert.Equal("147", Text(Type + "Label (Score)"));
			Assert.False(Shown(Type + "Button (easy)"));
			Assert.True(Shown("MenuSceneManager/Camera/AnchorBottom"));

			ChooseMode(-2, "TimeAttack");
			Assert.Equal("Time Attack", Text(Type + "Label (Title)"));
			Assert.Equal("12,345", Text(Type + "Label (Score)"));
			Assert.Equal("Btn_TimeAttackMode", Host.Find(Type + "Sprite (TimeAttack)").GetComponent<UISprite>().spriteName);

			ChooseMode(1, "Dungeon");
			Assert.Equal(Constants.GAME_TYPE.STAGEGAME, GameInformationStorage.GetSharedInstance().GetGameType());
			Assert.Equal("Difficulty", Text(Type + "Label (Title)"));
			Assert.True(Shown(Type + "Button (easy)"));
			Assert.True(Shown(Type + "Button (hard)"));
			Assert.False(Shown(Type + "Label (Score)"));
			Assert.False(Shown(Type + "Sprite (TimeAttack)"));
		}

		[Fact]
		public void NormalAndHardAreBoughtWithRedSoul()
		{
			ToMenu(false);
			ChooseMode(0, "Dungeon");

			Run("click " + Type + "Button (normal)");
			Assert.Equal("Not enough red souls. Get more in the shop?", Text(Popup + "Label (Message)"));
			Run("click " + Popup + "Button (yes)");
			Assert.True(Shown("MenuSceneManager/PanelInapp"));
			Assert.False(Shown(Select));

			GameInformationStorage.GetSharedInstance().AddRedSoul(800);
			Run("click " + Type + "Button (hard)");
			Assert.Equal("Unlock Normal for 300 red souls?", Text(Popup + "Label (Message)"));
			Run("click " + Popup + "Button (yes)");
			Assert.Equal(500, RedSoul());
			Assert.Equal(1, DefineManager.Instance().GetDefine(DefineType.DungeonOpen));
			Assert.Equal("1", DefineManager.Instance().GetDefine(DefineType.Dungeon_Normal));

			Run("click " + Type + "Button (hard)");
			Assert.Equal("Unlock Hard for 500 red souls?", Text(Popup + "Label (Message)"));
			Run("click " + Popup + "Button (yes)");
			Assert.Equal(0, RedSoul());
			Assert.Equal(2, DefineManager.Instance().GetDefine(DefineType.DungeonOpen));

			Run("click " + Type + "Button (hard)");
			Assert.False(Shown(Popup));
			Assert.True(Shown(Select));
			Assert.Equal(DungeonType.Hard, GameInformationStorage.GetSharedInstance().GetSelectedDungeonType());
		}

		[Fact]
		public void OnlineTheTierIsBoughtThroughTheServer()
		{
			GameServer server = UseServer();
			GameInformationStorage.GetSharedInstance().AddRedSoul(900);
			ToMenu(true);
			ChooseMode(0, "Dungeon");

			Run("click " + Type + "Button (normal)", "click " + Popup + "Button (yes)", "wait 1");
			Assert.Equal(600, RedSoul());
			Assert.Equal(1, DefineManager.Instance().GetDefine(DefineType.DungeonOpen));

			server.Stop();
			Run("click " + Type + "Button (hard)", "click " + Popup + "Button (yes)", "wait 1");
			Assert.Equal("Could not connect to the server.", Text(Popup + "Label (Message)"));
			Assert.Equal(600, RedSoul());
			Assert.Equal(1, DefineManager.Instance().GetDefine(DefineType.DungeonOpen));
			Assert.True(Host.Find(Type + "Button (hard)").GetComponent<UIButton>().isEnabled);
		}

		[Fact]
		public void TheStageMapOffersReachedStagesAndPlayStartsTheChosenOne()
		{
			// Reached: the twelfth level, act 2 stage 3.
			DefineManager.Instance().SetDefine(DefineType.Dungeon_Easy, "12");
			ToMenu(false);
			ChooseMode(0, "Dungeon");
			Run("click " + Type + "Button (easy)");

			Assert.False(Shown(Type));
			Assert.Equal("[f0ebdc]2 / 5", Text(Select + "Label (ListPage)"));
			Assert.Equal(1, GameInformationStorage.GetSharedInstance().GetSelectedDungeonStage());
			Assert.Equal(2, GameInformationStorage.GetSharedInstance().GetSelectedDungeonIndex());
			Assert.StartsWith("disabled", Run("click " + Select + "StageMap/StageButton3"));

			Run("click " + Select + "ButtonNextDungeon");
			Assert.Equal("[f0ebdc]3 / 5", Text(Select + "Label (ListPage)"));
			Assert.StartsWith("disabled", Run("click " + Select + "StageMap/StageButton0"));

			Run("click " + Select + "ButtonBackDungeon", "click " + Select + "ButtonBackDungeon");
			Assert.Equal("[f0ebdc]1 / 5", Text(Select + "Label (ListPage)"));
			Run("click " + Select + "StageMap/StageButton8");
			Assert.Equal(0, GameInformationStorage.GetSharedInstance().GetSelectedDungeonStage());
			Assert.Equal(8, GameInformationStorage.GetSharedInstance().GetSelectedDungeonIndex());

			Run("click " + Select + "ButtonBackDungeon");
			Assert.True(Shown(Type + "Button (easy)"));
			Assert.False(Shown(Select));

			Run("click MenuSceneManager/Camera/AnchorBottom/Button (Play)", "wait 6");
			Assert.Equal("SceneGame", Host.LoadedLevel);
			Assert.Equal(DungeonType.Easy, GameInformationStorage.GetSharedInstance().GetStageDifficulty());
			Assert.Equal(0, GameInformationStorage.GetSharedInstance().GetSelectedDungeonStage());
			Assert.Equal(8, GameInformationStorage.GetSharedInstance().GetSelectedDungeonIndex());
		}
	}
}
