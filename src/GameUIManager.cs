using UnityEngine;
using System.Collections;

/// <summary>
/// Root of the "GameUI" prefab of the game scene. It finds its panels by path (the popups as direct
/// children, the pause, continue, result, tutorial and ad panels three levels down under
/// Camera/Anchor, the play HUD under Camera/Anchor/PanelMain) and hands each call of the game to the
/// panel or label it concerns. The pause button opens the pause panel; Escape opens the exit popup and closes it.
/// </summary>
public class GameUIManager : MonoBehaviour
{
	private static GameUIManager _sharedInstance = null;

	[HideInInspector] public PopupManager _popupManager;
	[HideInInspector] public GoodsShopPanelManager _inAppManager;
	[HideInInspector] public AdPopupManager _adPopupManager;
	[HideInInspector] public bool _isBackbutton = false;

	private PausePanelManager _pausePanelManager;
	private ContinuePanelManager _continuePanelManager;
	private ResultPanelManager _resultPanelManager;
	private GameModeResultManager _gameModeResultManager;
	private EventModeResultManager _eventModeResultManager;
	private TutorialManager _tutorialManager;
	private ComboManager _comboManager;

	private GameObject _missObject;
	private GameObject _warningObject;
	private GameObject _damagedObject;
	private GameObject _naviObject;
	private GameObject _waveInfoObject;
	private UILabel _waveInfoLabel;
	private GameObject _bossNameObject;
	private UILabel _bossNameLabel;
	private GameObject _bossCameraObject;
	private UISlider _hpBar;
	private UISprite _faceSprite;
	private UILabel _timeLabel;

	private bool _isGameOver = false;
	private bool _isPassingBossScene = false;
	private int _comboCount = 0;
	private int _waveCount = 0;

	public static GameUIManager GetSharedInstance()
	{
		return _sharedInstance;
	}

	void Awake()
	{
		_sharedInstance = this;

		_popupManager = transform.FindChild("PanelPopup").GetComponent<PopupManager>();
		_popupManager.Init(PopupManager.PopupScene.GameScene);
		_inAppManager = transform.FindChild("PanelInapp").GetComponent<GoodsShopPanelManager>();
		_inAppManager.gameObject.SetActive(false);

		_pausePanelManager = transform.FindChild("Camera/Anchor/PanelPause").GetComponent<PausePanelManager>();
		_continuePanelManager = transform.FindChild("Camera/Anchor/PanelContinue").GetComponent<ContinuePanelManager>();
		_resultPanelManager = transform.FindChild("Camera/Anchor/PanelResult").GetComponent<ResultPanelManager>();
		_gameModeResultManager = transform.FindChild("Camera/Anchor/PanelGameModeResult").GetComponent<GameModeResultManager>();
		_eventModeResultManager = transform.FindChild("Camera/Anchor/PanelEventModeResult").GetComponent<EventModeResultManager>();
		_tutorialManager = transform.FindChild("Camera/Anchor/PanelTutorial").GetComponent<TutorialManager>();
		_adPopupManager = transform.FindChild("Camera/Anchor/PanelAdPopup").GetComponent<AdPopupManager>();

		// The panels that open during play start closed; the tutorial shows itself when it has
		// pages to show.
		_pausePanelManager.gameObject.SetActive(false);
		_resultPanelManager.gameObject.SetActive(false);
		_gameModeResultManager.gameObject.SetActive(false);
		_eventModeResultManager.gameObject.SetActive(false);

		_comboManager = transform.FindChild("Camera/Anchor/PanelMain/CenterAnchor/Combo").GetComponent<ComboManager>();
		_comboManager.gameObject.SetActive(false);
		_missObject = transform.FindChild("Camera/Anchor/PanelMain/CenterAnchor/Sprite (Miss)").gameObject;
		_warningObject = transform.FindChild("Camera/Anchor/PanelMain/Sprite (Warning)").gameObject;
		_damagedObject = transform.FindChild("Camera/Anchor/PanelMain/Sprite (Damaged)").gameObject;
		_naviObject = transform.FindChild("Camera/Anchor/PanelMain/RightAnchor/Sprite (Navi)").gameObject;
		_waveInfoObject = transform.FindChild("Camera/Anchor/PanelMain/CenterAnchor/WaveInfo").gameObject;
		_waveInfoLabel = transform.FindChild("Camera/Anchor/PanelMain/CenterAnchor/WaveInfo/Label").GetComponent<UILabel>();
		_bossNameObject = transform.FindChild("Camera/Anchor/PanelMain/CenterAnchor/BossName").gameObject;
		_bossNameLabel = transform.FindChild("Camera/Anchor/PanelMain/CenterAnchor/BossName/Label").GetComponent<UILabel>();
		_bossCameraObject = transform.FindChild("BossCamera").gameObject;
		_hpBar = transform.FindChild("Camera/Anchor/PanelMain/TopLeftAnchor/HPBar").GetComponent<UISlider>();
		_faceSprite = transform.FindChild("Camera/Anchor/PanelMain/TopLeftAnchor/Sprite (Face)").GetComponent<UISprite>();
		_timeLabel = transform.FindChild("Camera/Anchor/PanelMain/TopAnchor/Label (Time)").GetComponent<UILabel>();

		_missObject.SetActive(false);
		_warningObject.SetActive(false);
		_damagedObject.SetActive(false);
		_naviObject.SetActive(false);
		_waveInfoObject.SetActive(false);
		_bossNameObject.SetActive(false);
		_bossCameraObject.SetActive(false);
		_timeLabel.gameObject.SetActive(GameInformationStorage.GetSharedInstance().GetGameType() == Constants.GAME_TYPE.TIMEATTACK);

		UIEventListener.Get(transform.FindChild("Camera/Anchor/PanelMain/TopRightAnchor/Button (Pause)").gameObject).onClick += ProcessPauseButton;

		// The play buttons reach the game through GameStageManager's button handlers; the special
		// attack lasts while its button is held; the potion and the hero swap have their own buttons.
		UIEventListener.Get(transform.FindChild("Camera/Anchor/PanelMain/BottomRightAnchor/Button (Attack)").gameObject).onClick += go => GameStageManager.GetSharedInstance().SendMessage("Attack");
		UIEventListener.Get(transform.FindChild("Camera/Anchor/PanelMain/BottomRightAnchor/Button (AttackSpecial)").gameObject).onPress += ProcessAttackSpecialButton;
		UIEventListener.Get(transform.FindChild("Camera/Anchor/PanelMain/BottomRightAnchor/Button (Skill1)").gameObject).onClick += go => GameStageManager.GetSharedInstance().SendMessage("Skill1");
		UIEventListener.Get(transform.FindChild("Camera/Anchor/PanelMain/BottomRightAnchor/Button (Skill2)").gameObject).onClick += go => GameStageManager.GetSharedInstance().SendMessage("Skill2");
		UIEventListener.Get(transform.FindChild("Camera/Anchor/PanelMain/BottomRightAnchor/Button (Skill3)").gameObject).onClick += go => GameStageManager.GetSharedInstance().SendMessage("Skill3");
		UIEventListener.Get(transform.FindChild("Camera/Anchor/PanelMain/BottomRightAnchor/Button (Potion)").gameObject).onClick += go => GameStageManager.GetSharedInstance().UseHPPotion();
		UIEventListener.Get(transform.FindChild("Camera/Anchor/PanelMain/TopLeftAnchor/Button (Swap)").gameObject).onClick += go => CharacterManager.GetSharedInstance().SwapPlayers();
	}

	void Start()
	{
		// The first wave is under way from the start.
		if (GameInformationStorage.GetSharedInstance().GetGameType() == Constants.GAME_TYPE.WAVEGAME)
			RunWaveInfoAction();
	}

	private void ProcessAttackSpecialButton(GameObject sender, bool isPressed)
	{
		if (isPressed)
		{
			GameStageManager.GetSharedInstance().SendMessage("AttackSpecial");
		}
		else
		{
			CharacterManager.GetSharedInstance().AttackEnd(false);
		}
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (_isBackbutton)
				_adPopupManager.SendMessage("ProcessCancelButton", gameObject);
			else
				OpenPause(true);
		}

		if (CharacterManager.GetSharedInstance() != null && CharacterManager.GetSharedInstance().GetPlayerObject() != null)
		{
			PlayerObject player = CharacterManager.GetSharedInstance().GetPlayerObject();
			_hpBar.value = player.GetHPMax() > 0 ? (float)player.GetHP() / player.GetHPMax() : 0f;
		}

		// The time-attack countdown, which also ends the game at its limit.
		if (_timeLabel.gameObject.activeSelf)
		{
			_timeLabel.text = GameStageManager.GetSharedInstance().GetRemainGameTimeStr();
		}
	}

	public GameModeResultManager GetGameModeResultManager()
	{
		return _gameModeResultManager;
	}

	private void ProcessPauseButton(GameObject sender)
	{
		AudioManager.GetSharedInstance().PlaySoundWithName("button");
		OpenPause(false);
	}

	/// <summary>
	/// Stops the game under the pause panel, or under the exit popup; nothing happens while another panel holds the game.
	/// </summary>
	private void OpenPause(bool isAdPopup)
	{
		if (_isGameOver || _pausePanelManager.gameObject.activeSelf || _continuePanelManager.GetIsActive()
			|| _adPopupManager.IsActive() || _tutorialManager.gameObject.activeSelf || GameStageManager.GetSharedInstance().GetPauseState())
			return;

		GameStageManager.GetSharedInstance().SetLastTimeScale(Time.timeScale);
		GameStageManager.GetSharedInstance().SetPauseState(true);
		GameStageManager.GetSharedInstance().PauseGame(true);
		if (isAdPopup)
		{
			_isBackbutton = true;
			_adPopupManager.OpenAdPopup(AdPopupManager.ADPopupType.Play);
		}
		else
			_pausePanelManager.Open();
	}

	public void EvadeAttack()
	{
		StopCoroutine("ShowForMoment");
		StartCoroutine("ShowForMoment", _missObject);
	}

	public void PlayWarningEffect()
	{
		// The warning shows while the hero is down to a quarter of its HP.
		PlayerObject player = CharacterManager.GetSharedInstance().GetPlayerObject();
		_warningObject.SetActive(player.GetHP() * 4 <= player.GetHPMax());
	}

	public void PlayDamagedEffect()
	{
		StartCoroutine(ShowForMoment(_damagedObject));
	}

	private IEnumerator ShowForMoment(GameObject target)
	{
		target.SetActive(true);
		yield return new WaitForSeconds(0.5f);
		target.SetActive(false);
	}

	/// <summary>
	/// Counts a hit of the combo: every ten hits raise the damage bonus by 5 % (up to 150 %), which
	/// the hero's attacks use, and the best combo of the game is kept for the result.
	/// </summary>
	public void ShowHitCombo()
	{
		_comboCount++;
		int tier = Mathf.Min(_comboCount / 10, 10);
		int bonus = 100 + tier * 5;

		_comboManager.IncreaseComboCount(_comboCount, bonus, "Ui_Combo" + string.Format("{0:00}", tier / 2 + 1));
		CharacterManager.GetSharedInstance().GetPlayerObject().SetComboAttackRatio(bonus);
		GameInformationStorage.GetSharedInstance().SetBestComboCnt(_comboCount, false);
	}

	public void CancelCombo()
	{
		_comboCount = 0;
		_comboManager.EndCombo();
		CharacterManager.GetSharedInstance().GetPlayerObject().SetComboAttackRatio(100);
	}

	public void SetBothHPBarFullCharge()
	{
		_hpBar.value = 1f;
		_warningObject.SetActive(false);
	}

	/// <summary>
	/// The hero has died: the continue panel offers to go on.
	/// </summary>
	public void GameContinue()
	{
		CancelCombo();
		_continuePanelManager.Open();
	}

	public bool IsShowingContinuePopup()
	{
		return _continuePanelManager.GetIsActive();
	}

	public bool IsProcessingInApp()
	{
		return _inAppManager.gameObject.activeSelf;
	}

	public bool GetIsGameOver()
	{
		return _isGameOver;
	}

	public void SetIsGameOver(bool isGameOver)
	{
		_isGameOver = isGameOver;
	}

	public bool GetFlagPassingBossScene()
	{
		return _isPassingBossScene;
	}

	public void SetFlagPassingBossScene(bool isPassing)
	{
		_isPassingBossScene = isPassing;
	}

	/// <summary>
	/// The hero is revived: the continue panel and the warning go.
	/// </summary>
	public void PlayerResurrection()
	{
		_isGameOver = false;
		if (_continuePanelManager.GetIsActive())
		{
			_continuePanelManager.Close();
		}
		SetBothHPBarFullCharge();
	}

	public void SetNaviActive(bool isActive)
	{
		_naviObject.SetActive(isActive);
	}

	/// <summary>
	/// Shows the banner of the next wave for two seconds.
	/// </summary>
	public void RunWaveInfoAction()
	{
		_waveCount++;
		_waveInfoLabel.text = ScriptManager.Instance.GetLabel(221) + " " + _waveCount;
		StopCoroutine("WaveInfoAction");
		StartCoroutine("WaveInfoAction");
	}

	private IEnumerator WaveInfoAction()
	{
		_waveInfoObject.SetActive(true);
		yield return new WaitForSeconds(2.0f);
		_waveInfoObject.SetActive(false);
	}

	public GameObject GetBossCameraObject()
	{
		return _bossCameraObject.activeSelf ? _bossCameraObject : null;
	}

	/// <summary>
	/// The boss intro: the boss camera shows the display copy with the boss's name while its scene
	/// clip plays; then the copy goes, the hero comes back and the stage goes on from the group
	/// killed before the boss.
	/// </summary>
	public void RunBossCamera(GameObject bossObject, string objectName, string monsterName, int monsterType)
	{
		NL.Log("GameUIManager RunBossCamera " + objectName + " " + monsterType);
		StartCoroutine(BossCameraAction(bossObject, objectName, monsterName));
	}

	private IEnumerator BossCameraAction(GameObject bossObject, string objectName, string monsterName)
	{
		SetNaviActive(false);
		_bossCameraObject.transform.position = new Vector3(bossObject.transform.position.x, _bossCameraObject.transform.position.y, _bossCameraObject.transform.position.z);
		_bossCameraObject.SetActive(true);
		_bossNameLabel.text = monsterName;
		_bossNameObject.SetActive(true);

		yield return new WaitForSeconds(bossObject.GetComponent<Animation>()[objectName + "_scene"].length);

		_bossNameObject.SetActive(false);
		_bossCameraObject.SetActive(false);
		Destroy(bossObject);

		CharacterManager.GetSharedInstance().GetPlayerGameObject().SetActive(true);
		CharacterManager.GetSharedInstance().GetAngelFirstGameObject().SetActive(true);
		SetFlagPassingBossScene(true);

		GameStageManager.GetSharedInstance().CheckCharacterPositionEvent();
		GameStageManager.GetSharedInstance().CheckSectorEvent(CharacterManager.GetSharedInstance().GetLastKilledMonsterBeforeBossScene());
	}

	/// <summary>
	/// Every monster is down: the result of the mode opens (the event map has its own).
	/// </summary>
	public void ProcessStageClear()
	{
		_isGameOver = true;
		CancelCombo();
		SetNaviActive(false);

		Constants.GAME_TYPE gameType = GameInformationStorage.GetSharedInstance().GetGameType();
		if (gameType == Constants.GAME_TYPE.TIMEATTACK && DefineManager.Instance().GetDefine(DefineType.EventDungeon).ToString() == "true")
		{
			_eventModeResultManager.Open(false, 0, 0);
		}
		else if (gameType == Constants.GAME_TYPE.WAVEGAME || gameType == Constants.GAME_TYPE.TIMEATTACK)
		{
			_gameModeResultManager.Open(false);
		}
		else
		{
			_resultPanelManager.Open();
		}
		AdManager.GetSharedInstance().ShowInterstitialAd();
	}

	/// <summary>
	/// The face of the hero in play beside its HP bar, and its skill buttons: a skill of level 0 has none usable.
	/// </summary>
	public void UpdateStatFaces()
	{
		bool isAmos = CharacterManager.GetSharedInstance().GetPlayerObject().GetCharacterType() == CharacterType.AMOS;
		_faceSprite.spriteName = isAmos ? "Ui_PlayerHp01" : "Ui_PlayerHp02";
		for (int i = 0; i < 3; i++)
			transform.FindChild("Camera/Anchor/PanelMain/BottomRightAnchor/Button (Skill" + (i + 1) + ")").GetComponent<UIButton>().isEnabled = GameInformationStorage.GetSharedInstance().GetSkill(isAmos ? i + 3 : i) > 0;
	}

	/// <summary>
	/// The tutorial has closed itself; from now on the pause button may open the pause panel.
	/// </summary>
	public void EndTutorial()
	{
		NL.Log("GameUIManager EndTutorial");
	}
}
