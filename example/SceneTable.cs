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
			// The prologue's animation (the art's length is not shipped: 30 s here) ends in the menu.
			Host.Scenes["2.ScenePrologue"] = () =>
			{
				Animation.Lengths["Prologue"] = 30f;
				Host.Build("PrologueSceneManager").AddComponent<PrologueSceneManager>();
			};
			Host.AddScene("9.SceneLoad", "LoadingSceneManager", typeof(LoadingSceneManager));

			// The menu; the goods shop's purchase spinner waits hidden.
			Host.Scenes["3.SceneMenu"] = () =>
			{
				Host.Build("MenuSceneManager/PanelInapp/Progress").SetActive(false);
				Host.Build("MenuSceneManager").AddComponent<MenuSceneManager>();
			};

			// The game: the camera that follows the hero (the boss intro reads its x), the ground under the
			// stage that takes the characters' ground rays, the effect and fireball managers with their
			// prefabs, then the stage manager, which brings in the "GameUI" prefab and the characters.
			Host.Scenes["SceneGame"] = () =>
			{
				GameObject camera = Host.Build("Camera");
				camera.tag = "MainCamera";
				camera.AddComponent<Camera>();
				camera.AddComponent<CameraManager>();
				BoxCollider ground = Host.Build("Ground").AddComponent<BoxCollider>();
				ground.center = new Vector3(0f, -0.5f, 0f);
				ground.size = new Vector3(1000f, 1f, 4f);
				EffectManager effects = Host.Build("EffectManager").AddComponent<EffectManager>();
				for (int i = 0; i < 59; i++) effects.listEffects.Add(Prefab<EffectDestroyer>("Effects/Effect" + i).gameObject);
				Host.Build("FireballManager").AddComponent<FireballManager>().listFireballs.Add(Prefab<Fireball>("Effects/Fireball").gameObject);
				GameUI();
				Hero("Characters/Amos");
				Hero("Characters/Andra");
				Host.Build("GameStageManager").AddComponent<GameStageManager>();
			};

			// The clear bonus: the reward, the box's effects, the gashapon popup with its stop line and confirm
			// button, and the buttons that lead on wait hidden until the box opens; so does the goods shop's spinner.
			Host.Scenes["SceneClearBonus"] = () =>
			{
				Resources.Load<GameObject>("Prefebs/0_PANELS/2_MenuScene/PanelInapp").transform.Find("Progress").gameObject.SetActive(false);
				foreach (string hidden in new[] { "_itemBoxObject/GoldEff", "_itemBoxObject/Eff_BlackSoulSmoke", "_itemBoxObject/Eff_RedSoulSmoke",
					"PanelMain/AnchorCenter/RewardObject", "PanelMain/AnchorCenter/Button (retry)", "PanelMain/AnchorCenter/Button (menu_scene)",
					"PanelMain/AnchorCenter/Button (next_stage)", "PanelMain/GashaponPopup", "PanelMain/GashaponPopup/PanelNumber/Sprite (Ui_Line)",
					"PanelMain/GashaponPopup/Button (confirm)" })
					Host.Build("StageClearSceneManager/" + hidden).SetActive(false);
				Host.Build("StageClearSceneManager").AddComponent<StageClearSceneManager>();
			};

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

		/// <summary>The prefab at the path, with its component T.</summary>
		static T Prefab<T>(string path) where T : Component
		{
			GameObject prefab = Resources.Load<GameObject>(path);
			return prefab.TryGetComponent(out T component) ? component : prefab.AddComponent<T>();
		}

		/// <summary>
		/// The in-game UI prefab: its manager and the damage labels' pool on the root, the UI camera that
		/// hands touches to the UI, and the move pad (a 200-pixel button at screen (150, 150); the prefab
		/// comes in at y 2000).
		/// </summary>
		static void GameUI()
		{
			GameObject ui = Resources.Load<GameObject>("Prefebs/3.Play/GameUI");
			if (ui.TryGetComponent(out GameUIManager manager)) return;
			ui.AddComponent<GameUIManager>();
			ui.AddComponent<DamageLabelManager>();
			ui.transform.Find("Camera").gameObject.AddComponent<UICamera>();
			GameObject pad = ui.transform.Find("Camera/Anchor/PanelMain/BottomLeftAnchor/Button (Move)").gameObject;
			pad.transform.localPosition = new Vector3(150f, 150f - 2000f, 0f);
			pad.AddComponent<UIButton>();
			pad.AddComponent<BoxCollider>().size = new Vector3(200f, 200f, 1f);
			pad.AddComponent<VirtualPadManager>();
			// The tutorial points at the eight parts of the play screen its pages show and at the six skill
			// icons, and shows every page's image in its Sprite (InfoImage); the results' Next buttons wait hidden until the count is over, the goods shop's spinner until a purchase.
			TutorialManager tutorial = ui.transform.Find("Camera/Anchor/PanelTutorial").GetComponent<TutorialManager>();
			for (int i = 0; i < 8; i++) tutorial.pointSpriteList.Add(tutorial.transform.Find("Point" + i).GetComponent<UISprite>());
			for (int i = 0; i < 6; i++) tutorial.skillIconSpriteList.Add(tutorial.transform.Find("SkillIcon" + i).GetComponent<UISprite>());
			tutorial.spriteInfo = tutorial.transform.Find("Sprite (InfoImage)").GetComponent<UISprite>();
			ui.transform.Find("Camera/Anchor/PanelResult/ButtonNext").gameObject.SetActive(false);
			ui.transform.Find("Camera/Anchor/PanelGameModeResult/ButtonModeNext").gameObject.SetActive(false);
			ui.transform.Find("PanelInapp/Progress").gameObject.SetActive(false);
		}

		/// <summary>
		/// A hero prefab: the hero with its ten weapon models and their evolved forms; its normal attack
		/// clips (normal_0T_S) are 0.6 s long.
		/// </summary>
		static void Hero(string path)
		{
			for (int type = 1; type <= 3; type++)
				for (int step = 1; step <= 4; step++)
					Animation.Lengths["normal_0" + type + "_" + step] = 0.6f;
			GameObject hero = Resources.Load<GameObject>(path);
			if (hero.TryGetComponent(out PlayerObject player)) return;
			player = hero.AddComponent<PlayerObject>();
			for (int i = 1; i <= 10; i++)
			{
				player.listWeapons.Add(hero.transform.Find("Weapon" + i.ToString("00")).gameObject);
				player.listEvolvedWeapons.Add(hero.transform.Find("WeaponEvolved" + i.ToString("00")).gameObject);
			}
		}
	}
}
