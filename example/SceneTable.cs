// The host's scene table: each scene the game loads, with the object that holds its start class. A scene
// joins the table once its start class is in the build.
using UnityEngine;

namespace Start
{
	public static class SceneTable
	{
		public static void Register()
		{
			// The first scene: the logo's controller sits under the camera it colours; its exit popup
			// is hidden until Escape.
			Host.Scenes["0.SceneLogo"] = () =>
			{
				Host.Build("Camera").AddComponent<Camera>();
				Host.Build("Camera/LogoSceneManager/Panel (backbutton)").SetActive(false);
				Host.Build("Camera/LogoSceneManager").AddComponent<LogoSceneManager>();
			};
			// The title holds its failure popup and the exit popup (AdPopupManager) as direct children.
			Host.AddScene("1.SceneTitle", "TitleSceneManager", typeof(TitleSceneManager));
			Host.AddScene("2.ScenePrologue", "PrologueSceneManager", typeof(PrologueSceneManager));
			Host.AddScene("9.SceneLoad", "LoadingSceneManager", typeof(LoadingSceneManager));

			// The menu.
			Host.AddScene("3.SceneMenu", "MenuSceneManager", typeof(MenuSceneManager));

			// The game.
			Host.AddScene("SceneGame", "GameStageManager", typeof(GameStageManager));

			// The clear bonus.
			Host.AddScene("SceneClearBonus", "StageClearSceneManager", typeof(StageClearSceneManager));

			// Scenes of other versions of the game.
			// The old logo; its user-agreement popup is hidden, as nothing shows it.
			Host.Scenes["SceneLogo"] = () =>
			{
				Host.Build("ScriptLogo/popupData").SetActive(false);
				Host.Build("ScriptLogo").AddComponent<ScriptLogo>();
			};
			// The old main menu, where the old logo goes: its menu tutorials and the posting tutorial
			// (three pages, named after their sprites).
			Host.Scenes["SceneMain"] = () =>
			{
				Host.Build("MenuTutorialManager").AddComponent<MenuTutorialManager>();
				Host.Build("PostingTutorial").AddComponent<PostingTutorial>().postingTutorialMessages = new System.Collections.Generic.List<string> { "Challenge", "Cafe", "Posting" };
			};
			Host.AddScene("SceneCharacterSelection", "CharacterSelectionManager", typeof(CharacterSelectionManager));
			Host.AddScene("SceneDungeonSelection", "DungeonModeManager", typeof(DungeonModeManager));
			// The PvP lobby and its (empty) game manager.
			Host.Scenes["RaidLobbyScene"] = () =>
			{
				Host.Build("RaidLobbyController").AddComponent<RaidLobbyController>();
				Host.Build("RaidGameManager").AddComponent<RaidGameManager>();
			};
		}
	}
}
