using UnityEngine;

/// <summary>
/// Root of "3.SceneMenu". It finds the menu's panels by path: the popups, option, mission, day
/// reward, evolve, ad popup and goods shop as direct children; the top bar and the center panels
/// three levels down (Camera/Anchor/Panel); the difficulty and stage panels four levels down. Its
/// buttons open the panels (one center panel at a time), a tap on the hero switches the hero, the
/// play button starts the chosen game through the loading scene, and Escape opens the ad popup.
/// </summary>
public class MenuSceneManager : MonoBehaviour
{
	[HideInInspector] public PopupManager _popupManager;
	[HideInInspector] public TopPanelManager _topPanelManager;
	[HideInInspector] public ItemShopPanelManager _itemShopPanelManager;
	[HideInInspector] public EnchantPanelManager _enchantPanelManager;
	[HideInInspector] public EvolvePanelManager _evolvePanelManager;
	[HideInInspector] public Camera _effectCamera;
	[HideInInspector] public bool _isBackbutton = false;

	private GoodsShopPanelManager _inAppManager;
	private OptionPanelManager _optionPanelManager;
	private MissionPanelManager _missionPanelManager;
	private DayRewardPanelManager _dayRewardPanelManager;
	private AdPopupManager _adPopupManager;
	private SkinPanelManager _skinPanelManager;
	private CharacterStatusPanelManager _characterStatusPanelManager;
	private GameModePanelManager _gameModePanelManager;
	private DungeonTypePanelManager _dungeonTypePanelManager;
	private DungeonSelectPanelManager _dungeonSelectPanelManager;

	private GameObject _missionNotiObject;
	private UISprite _characterSprite;
	private UISprite _weaponSprite;
	private UISprite _angelSprite;

	/// <summary>
	/// The anchors that OnlyCenterAnchor hides while the game mode panel is shown.
	/// </summary>
	private string[] _sideAnchorNames = { "Camera/AnchorTop", "Camera/AnchorBottom", "Camera/AnchorLeft", "Camera/AnchorRight" };

	void Awake()
	{
		_popupManager = transform.FindChild("PanelPopup").GetComponent<PopupManager>();
		_popupManager.Init(PopupManager.PopupScene.MenuScene);
		_inAppManager = transform.FindChild("PanelInapp").GetComponent<GoodsShopPanelManager>();
		_optionPanelManager = transform.FindChild("PanelOption").GetComponent<OptionPanelManager>();
		_missionPanelManager = transform.FindChild("PanelMission").GetComponent<MissionPanelManager>();
		_dayRewardPanelManager = transform.FindChild("PanelDayReward").GetComponent<DayRewardPanelManager>();
		_evolvePanelManager = transform.FindChild("PanelEvolve").GetComponent<EvolvePanelManager>();
		_adPopupManager = transform.FindChild("PanelAdPopup").GetComponent<AdPopupManager>();
		_effectCamera = transform.FindChild("EffectCamera").GetComponent<Camera>();

		_topPanelManager = transform.FindChild("Camera/AnchorTop/PanelTop").GetComponent<TopPanelManager>();
		_itemShopPanelManager = transform.FindChild("Camera/AnchorCenter/PanelItemShop").GetComponent<ItemShopPanelManager>();
		_enchantPanelManager = transform.FindChild("Camera/AnchorCenter/PanelEnchant").GetComponent<EnchantPanelManager>();
		_skinPanelManager = transform.FindChild("Camera/AnchorCenter/PanelSkin").GetComponent<SkinPanelManager>();
		_characterStatusPanelManager = transform.FindChild("Camera/AnchorCenter/PanelCharacterStatus").GetComponent<CharacterStatusPanelManager>();
		_gameModePanelManager = transform.FindChild("Camera/AnchorCenter/PanelGameMode").GetComponent<GameModePanelManager>();
		_dungeonTypePanelManager = transform.FindChild("Camera/AnchorCenter/PanelDungeon/PanelDungeonType").GetComponent<DungeonTypePanelManager>();
		_dungeonSelectPanelManager = transform.FindChild("Camera/AnchorCenter/PanelDungeon/PanelDungeonSelect").GetComponent<DungeonSelectPanelManager>();

		// The panels opened from the menu's buttons start closed.
		_inAppManager.gameObject.SetActive(false);
		_optionPanelManager.gameObject.SetActive(false);
		_missionPanelManager.gameObject.SetActive(false);
		_evolvePanelManager.gameObject.SetActive(false);
		_itemShopPanelManager.gameObject.SetActive(false);
		_enchantPanelManager.gameObject.SetActive(false);
		_skinPanelManager.gameObject.SetActive(false);
		_characterStatusPanelManager.gameObject.SetActive(false);
		_gameModePanelManager.gameObject.SetActive(false);
		_dungeonTypePanelManager.gameObject.SetActive(false);
		_dungeonSelectPanelManager.gameObject.SetActive(false);

		_characterSprite = transform.FindChild("CharacterPreview/Sprite (Character)").GetComponent<UISprite>();
		_weaponSprite = transform.FindChild("CharacterPreview/Sprite (Weapon)").GetComponent<UISprite>();
		_angelSprite = transform.FindChild("CharacterPreview/Sprite (Angel)").GetComponent<UISprite>();

		_missionNotiObject = transform.FindChild("Camera/AnchorRight/Button (Mission)/Sprite (Noti)").gameObject;

		UIEventListener.Get(transform.FindChild("Camera/AnchorRight/Button (Option)").gameObject).onClick += ProcessOptionButton;
		UIEventListener.Get(transform.FindChild("Camera/AnchorRight/Button (Mission)").gameObject).onClick += ProcessMissionButton;
		UIEventListener.Get(transform.FindChild("Camera/AnchorBottom/Button (Shop)").gameObject).onClick += ProcessShopButton;
		UIEventListener.Get(transform.FindChild("Camera/AnchorBottom/Button (Skin)").gameObject).onClick += ProcessSkinButton;
		UIEventListener.Get(transform.FindChild("Camera/AnchorBottom/Button (Status)").gameObject).onClick += ProcessStatusButton;
		UIEventListener.Get(transform.FindChild("Camera/AnchorBottom/Button (GameMode)").gameObject).onClick += ProcessGameModeButton;
		UIEventListener.Get(transform.FindChild("Camera/AnchorBottom/Button (Play)").gameObject).onClick += ProcessPlayButton;
		UIEventListener.Get(_characterSprite.gameObject).onClick += ProcessCharacterButton;
	}

	void Start()
	{
		Time.timeScale = 1.0f;
		AudioManager.GetSharedInstance().PlayBGM("FW_PreGame_Extended_Version");

		InitCharacter();
		RefreshMissionNoti();

		// Signed in, the login answer has credited the day's reward and raised IsDailyReward; a
		// guest's calendar goes by the device date.
		if (DefineManager.Instance().GetDefine(DefineType.GuestMode).ToString() == "false")
		{
			if (DefineManager.Instance().GetDefine(DefineType.IsDailyReward).ToString() == "true")
			{
				_dayRewardPanelManager.Open();
			}
		}
		else
		{
			_dayRewardPanelManager.DayCheckAndStart();
		}
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (!_isBackbutton)
			{
				_isBackbutton = true;
				_adPopupManager.OpenAdPopup(AdPopupManager.ADPopupType.Menu);
			}
			else
			{
				_isBackbutton = false;
				_adPopupManager.Close();
			}
		}
	}

	// The goods shop, for the popups that report too little of a currency.
	public void AddGold(object obj)
	{
		_inAppManager.Open(GoodsType.Gold, _popupManager, CurrentScene.MenuScene);
	}

	public void AddBlackSoul(object obj)
	{
		_inAppManager.Open(GoodsType.BlackSoul, _popupManager, CurrentScene.MenuScene);
	}

	public void AddRedSoul(object obj)
	{
		_inAppManager.Open(GoodsType.RedSoul, _popupManager, CurrentScene.MenuScene);
	}

	// The goods shop, for the "+" buttons of the top bar.
	public void AddGoldButton()
	{
		AddGold(null);
	}

	public void AddBlackSoulButton()
	{
		AddBlackSoul(null);
	}

	public void AddRedSoulButton()
	{
		AddRedSoul(null);
	}

	/// <summary>
	/// After a purchase, an enchant or a claim: the currencies, and the mission badge, since what was
	/// done may have finished a mission.
	/// </summary>
	public void RefreshLabel()
	{
		_topPanelManager.RefreshGoodsLabel();
		RefreshMissionNoti();
	}

	/// <summary>
	/// The mission button's badge shows while a finished mission's reward waits.
	/// </summary>
	public void RefreshMissionNoti()
	{
		_missionNotiObject.SetActive(_missionPanelManager.CompletMissionCount() > 0);
	}

	/// <summary>
	/// Redraws the texts of the panels on screen after a language change; closed panels set their
	/// texts when they open.
	/// </summary>
	public void ReloadLangue()
	{
		if (_dayRewardPanelManager.gameObject.activeSelf)
			_dayRewardPanelManager.SetLanguage();
		if (_itemShopPanelManager.gameObject.activeSelf)
			_itemShopPanelManager.SetLanguage();
		if (_enchantPanelManager.gameObject.activeSelf)
			_enchantPanelManager.SetLanguage();
		if (_skinPanelManager.gameObject.activeSelf)
			_skinPanelManager.SetLanguage();
		if (_dungeonTypePanelManager.gameObject.activeSelf)
			_dungeonTypePanelManager.SetLanguage();
		if (_dungeonSelectPanelManager.gameObject.activeSelf)
			_dungeonSelectPanelManager.SetLanguage();
	}

	/// <summary>
	/// The preview shows the current hero with the weapon and angel it has equipped.
	/// </summary>
	public void InitCharacter()
	{
		GameInformationStorage gis = GameInformationStorage.GetSharedInstance();
		_characterSprite.spriteName = "Ch" + string.Format("{0:00}", (int)gis.GetCurrentCharacterType() + 1);
		SetCharacterEquipmenent(ItemShopType.Weapon, gis.GetCurrentCharacterEquipmenetWeapon());
		SetCharacterEquipmenent(ItemShopType.Angel, gis.GetEuipmenetAngel());
	}

	/// <summary>
	/// Shows a weapon or an angel on the preview; skills and misc items have no look.
	/// </summary>
	public void SetCharacterEquipmenent(ItemShopType type, int index)
	{
		if (type == ItemShopType.Weapon)
		{
			// An evolved weapon (level above 1000) has the "_C" sprite, as the shop shows it.
			_weaponSprite.spriteName = _characterSprite.spriteName + "_Weapon" + string.Format("{0:00}", index + 1)
				+ (GameInformationStorage.GetSharedInstance().GetCurrentCharacterWeaponList()[index] > 1000 ? "_C" : "");
		}
		else if (type == ItemShopType.Angel)
		{
			_angelSprite.spriteName = "Item_Angel" + index;
		}
	}

	/// <summary>
	/// The difficulty panel; for wave and time attack it shows the mode and its best score instead.
	/// </summary>
	public void OpenDungeonType()
	{
		_dungeonSelectPanelManager.Close();
		_dungeonTypePanelManager.Open();
	}

	public void OpenTimeAttackSelecte()
	{
		OpenDungeonType();
	}

	public void OpenGameWaveSelecte()
	{
		OpenDungeonType();
	}

	/// <summary>
	/// Leaves the difficulty panel (the sender) for the stage map of the chosen difficulty.
	/// </summary>
	public void ProcessOpenDungeonButton(GameObject sender)
	{
		sender.SetActive(false);
		_dungeonSelectPanelManager.Open();
	}

	public void OnlyCenterAnchor()
	{
		foreach (string anchorName in _sideAnchorNames)
		{
			transform.FindChild(anchorName).gameObject.SetActive(false);
		}
	}

	public void OpenAllAnchor()
	{
		foreach (string anchorName in _sideAnchorNames)
		{
			transform.FindChild(anchorName).gameObject.SetActive(true);
		}
	}

	private void ProcessOptionButton(GameObject sender)
	{
		AudioManager.GetSharedInstance().PlaySoundWithName("button");
		// The option panel's close button turns the effect camera back on.
		_effectCamera.gameObject.SetActive(false);
		_optionPanelManager.Open();
	}

	private void ProcessMissionButton(GameObject sender)
	{
		AudioManager.GetSharedInstance().PlaySoundWithName("button");
		_missionPanelManager.Open();
	}

	/// <summary>
	/// A tap on the hero switches to the other hero; the open panels show the new hero's items,
	/// the open status panel the new hero's stats, and the enchant panel, opened for the old
	/// hero's item, closes.
	/// </summary>
	private void ProcessCharacterButton(GameObject sender)
	{
		AudioManager.GetSharedInstance().PlaySoundWithName("button");
		GameInformationStorage gis = GameInformationStorage.GetSharedInstance();
		gis.SetCurrentCharacterType(gis.GetCurrentCharacterType() == CharacterType.AMOS ? CharacterType.ANDRA : CharacterType.AMOS);
		InitCharacter();
		if (_itemShopPanelManager.gameObject.activeSelf)
			_itemShopPanelManager.SwitchCharacter();
		if (_skinPanelManager.gameObject.activeSelf)
			_skinPanelManager.SwitchCharacter();
		if (_characterStatusPanelManager.IsActive())
			_characterStatusPanelManager.Open();
		_enchantPanelManager.Close();
	}

	/// <summary>
	/// The centre panels show one at a time: the open one closes before another opens.
	/// </summary>
	private void CloseCenterPanels()
	{
		_itemShopPanelManager.Close();
		_enchantPanelManager.Close();
		_skinPanelManager.Close();
		_characterStatusPanelManager.Close();
		_gameModePanelManager.gameObject.SetActive(false);
		_dungeonTypePanelManager.Close();
		_dungeonSelectPanelManager.Close();
	}

	private void ProcessShopButton(GameObject sender)
	{
		AudioManager.GetSharedInstance().PlaySoundWithName("button");
		CloseCenterPanels();
		_itemShopPanelManager.Open();
	}

	private void ProcessSkinButton(GameObject sender)
	{
		AudioManager.GetSharedInstance().PlaySoundWithName("button");
		CloseCenterPanels();
		_skinPanelManager.Open();
	}

	private void ProcessStatusButton(GameObject sender)
	{
		AudioManager.GetSharedInstance().PlaySoundWithName("button");
		CloseCenterPanels();
		_characterStatusPanelManager.Open();
	}

	private void ProcessGameModeButton(GameObject sender)
	{
		// The mode panel plays its own sound.
		CloseCenterPanels();
		_gameModePanelManager.Open();
	}

	/// <summary>
	/// Starts the game the mode, difficulty and stage panels stored in GameInformationStorage,
	/// through the loading scene.
	/// </summary>
	private void ProcessPlayButton(GameObject sender)
	{
		AudioManager.GetSharedInstance().PlaySoundWithName("button");
		NL.Log("MenuSceneManager Play " + GameInformationStorage.GetSharedInstance().GetGameType() + " " + GameInformationStorage.GetSharedInstance().GetSelectedDungeonType()
			+ " " + GameInformationStorage.GetSharedInstance().GetSelectedDungeonStage() + "-" + GameInformationStorage.GetSharedInstance().GetSelectedDungeonIndex());

		SceneManager.Instance._nextScene = SceneManager.SceneType.SCENE_GAME;
		SceneManager.Instance.LoadScene(SceneManager.SceneType.SCENE_LOAD);
	}
}
