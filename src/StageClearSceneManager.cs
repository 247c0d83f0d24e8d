/*
 * Runs the stage-clear screen: it grants a random reward, plays the item box animation, then
 * offers a roulette that multiplies that reward. Awake builds the popup and shop panels and wires
 * the buttons, and Start calls ClearStage. ClearStage gets the reward from the web server, or
 * rolls it locally in guest mode, credits it at once and starts RunBoxRotation. Update spins the
 * box and then starts OpenBox, which reveals the reward and opens the roulette popup. A roulette
 * paid with two red souls or with a rewarded ad runs RunRoulette, which credits only the extra on
 * top of the reward already granted.
 */
using UnityEngine;
using System.Collections;

public class StageClearSceneManager : MonoBehaviour
{
    /// <summary>
    /// Local reward kinds. Only the guest roll produces HUGE_GOLD, and it is credited and animated
    /// like GOLD.
    /// </summary>
    private enum RewardType
    {
        GOLD,HUGE_GOLD,BLACKSOUL, RED_SOUL
    }


    GameInformationStorage GIS;
    private PopupManager _popupManager;
    private GoodsShopPanelManager _inAppManager;
    public GameObject _itemBoxObject;
    /// <summary>
    /// Reward multipliers indexed by the dungeon type cast to int, so a type value of 1 picks 1.2.
    /// </summary>
    private float[] _rewardValOfDifficulty = { 0.7f, 1.2f, 1.5f };

    /// <summary>
    /// Chosen reward and its amount, set once in ClearStage. RunRoulette, OpenBox and the cancel
    /// handler read them, and RunRoulette multiplies the amount in place.
    /// </summary>
    RewardType _currentRewardType = RewardType.GOLD;
    int _currentRewardAmont = 0;
    UIButton _skipButton;
    GameObject _rewardObject;
    UISprite _rewardTypeSprite;
    UILabel _rewardAmontLabel;
    UIButton _retryButton;
    UIButton _nextSceneButton;
    UIButton _nextStageButton;
    /// <summary>
    /// Set by RunBoxRotation and cleared by Update once the spin ends. While true, Update drives
    /// the box rotation from _rotateTimer.
    /// </summary>
    bool _isRotationBox = false;
    float _rotateTimer = 0f;

    GameObject _gashaObject;
    UIButton _gashaOkButton;
    UIButton _freeGashaButton;
    UIButton _gashaCancelButton;

    GameObject _rouletteObject1;
    GameObject _rouletteObject2;
    GameObject _selecteRouletteObject;
    UILabel _rouletteRewardLabel;
    /// <summary>
    /// True while the quit popup from Escape is open. ProcessSkipButton ignores presses during that
    /// time so it cannot undo the pause.
    /// </summary>
    bool _isBackbutton = false;
    int retryCount = 0;

    /// <summary>
    /// Roulette multiplier from the server or from Random.Range(1, 5). RunRoulette maps 1 to 3 to
    /// themselves and any other value to 4.
    /// </summary>
    private int _magnification;
    /// <summary>
    /// Starts false, so Update wraps the number strips even before a roulette starts. RunRoulette
    /// sets it false while spinning and true when the spin stops.
    /// </summary>
    private bool _isRouletteEnded;

	// Use this for initialization
	void Awake ()
    {
        // Cached shared storage, used for the server request fields and the game type check. Most
        // other calls fetch the instance again.
        GIS = GameInformationStorage.GetSharedInstance();

        // The popup and shop panels are created from Resources as inactive children of this
        // object. Their managers show them on demand, and the popup is set up for the reward scene
        // before any handler can use it.
        GameObject popupPanel = (GameObject)Instantiate(Resources.Load("Prefebs/0_PANELS/2_MenuScene/PanelPopup"), Vector3.zero, Quaternion.identity);
        popupPanel.transform.parent = transform;
        popupPanel.transform.localPosition = Vector3.zero;
        popupPanel.transform.localScale = Vector3.one;
        popupPanel.SetActive(false);
        _popupManager = popupPanel.GetComponent<PopupManager>();
        _popupManager.Init(PopupManager.PopupScene.RewardScene);

        GameObject inAppPanel = (GameObject)Instantiate(Resources.Load("Prefebs/0_PANELS/2_MenuScene/PanelInapp"), Vector3.zero, Quaternion.identity);
        inAppPanel.transform.parent = transform;
        inAppPanel.transform.localPosition = Vector3.zero;
        inAppPanel.transform.localScale = Vector3.one;
        inAppPanel.SetActive(false);
        _inAppManager = inAppPanel.GetComponent<GoodsShopPanelManager>();

        //UI Objects Components
        _skipButton = transform.FindChild("PanelMain/AnchorCenter/" + "Button (skip)").GetComponent<UIButton>();
        _rewardObject = transform.FindChild("PanelMain/AnchorCenter/" + "RewardObject").gameObject;
        _rewardTypeSprite = transform.FindChild("PanelMain/AnchorCenter/RewardObject/" + "Sprite (Icon)").GetComponent<UISprite>();
        _rewardAmontLabel = transform.FindChild("PanelMain/AnchorCenter/RewardObject/" + "Label (Amount)").GetComponent<UILabel>();
        _retryButton = transform.FindChild("PanelMain/AnchorCenter/" + "Button (retry)").GetComponent<UIButton>();
        _nextSceneButton = transform.FindChild("PanelMain/AnchorCenter/" + "Button (menu_scene)").GetComponent<UIButton>();
        _nextStageButton = transform.FindChild("PanelMain/AnchorCenter/" + "Button (next_stage)").GetComponent<UIButton>();

        _gashaObject = transform.FindChild("PanelMain/" + "GashaponPopup").gameObject;
        _gashaCancelButton = transform.FindChild("PanelMain/GashaponPopup/" + "Button (cancel)").GetComponent<UIButton>();
        _gashaOkButton = transform.FindChild("PanelMain/GashaponPopup/" + "Button (ok)").GetComponent<UIButton>();
        _freeGashaButton = transform.FindChild("PanelMain/GashaponPopup/" + "Button (ads)").GetComponent<UIButton>();

        _rouletteObject1 = transform.FindChild("PanelMain/GashaponPopup/PanelNumber/LongPanelObject/" + "NumberSprites_0").gameObject;
        _rouletteObject2 = transform.FindChild("PanelMain/GashaponPopup/PanelNumber/LongPanelObject/" + "NumberSprites_1").gameObject;

        _selecteRouletteObject = transform.FindChild("PanelMain/GashaponPopup/PanelNumber/" + "Sprite (Ui_Line)").gameObject;
        _rouletteRewardLabel = transform.FindChild("PanelMain/GashaponPopup/" + "Label").GetComponent<UILabel>();

        // The skip button uses onPress so it gets both press and release. ProcessSkipButton speeds
        // time up only while the button is held.
        UIEventListener.Get(_skipButton.gameObject).onPress += ProcessSkipButton;
        UIEventListener.Get(_retryButton.gameObject).onClick += ProcessRetryButton;
        UIEventListener.Get(_nextSceneButton.gameObject).onClick += ProcessMenuSceneButton;
        UIEventListener.Get(_nextStageButton.gameObject).onClick += ProcessNextStageButton;

        UIEventListener.Get(_gashaCancelButton.gameObject).onClick += ProcessGashaCancelButton;
        UIEventListener.Get(_gashaOkButton.gameObject).onClick += ProcessGashaOkButton;
        UIEventListener.Get(_freeGashaButton.gameObject).onClick += ProcessFreeGashaButton;
        // The confirm button shown after a roulette reuses the cancel handler. Ending a roulette
        // and declining one lead to the same results screen.
        UIEventListener.Get(transform.FindChild("PanelMain/GashaponPopup/Button (confirm)").gameObject).onClick += ProcessGashaCancelButton;
    }
	
	// Use this for initialization
	void Start ()
    {
        // Resets the time scale so the WaitForSeconds delays in the coroutines run at normal
        // speed.
        Time.timeScale = 1.0f;
        AudioManager.GetSharedInstance().PlayBGM("FW_PreGame_Extended_Version");
        // ClearStage may only send a request here, so the reward can be set after InitGashaObject
        // has already run.
        ClearStage();
        InitGashaObject();
	}

    /// <summary>
    /// Puts the three roulette buttons back in a row at y -240. RunRoulette tweens them 640 units
    /// down out of view.
    /// </summary>
    void InitGashaObject()
    {
        _gashaCancelButton.gameObject.SetActive(true);
        _gashaOkButton.gameObject.SetActive(true);
        _freeGashaButton.gameObject.SetActive(true);

        _gashaCancelButton.transform.localPosition = new Vector3(-160, -240, 0);
        _gashaOkButton.transform.localPosition = new Vector3(0, -240, 0);
        _freeGashaButton.transform.localPosition = new Vector3(160, -240, 0);
    }

    /// <summary>
    /// Grants the stage reward and then starts RunBoxRotation. The server path does this in the
    /// response callback, and the guest path does it at once. The reward is added to storage before
    /// any animation, so leaving the scene early still keeps it.
    /// </summary>
    void ClearStage()
    {
		// Guest mode is read as a define string, and only the exact text "false" takes the server
		// path.
		if (DefineManager.Instance ().GetDefine (DefineType.GuestMode).ToString () == "false") {
			WebServerManagerInstance.Instance ().AsyncProcess ( () => {
				// The request shifts the character and angel values up by one. It builds the stage
				// number as stage * 9 + index + 1, capped at 45, so stage 4, index 8 gives 45.
				return new WebProtocol.ToServer.ClearStage(){
					use_character = (WebProtocol.Character.Type)(GIS.GetCurrentCharacterType()+1),
					use_angel = GIS.GetEuipmenetAngel() + 1,
					stage_idx = Mathf.Min(45, GIS.GetSelectedDungeonStage() * 9 + GIS.GetSelectedDungeonIndex() + 1),
					level = (WebProtocol.DifficultLevel)GIS.GetSelectedDungeonType(),
					black_soul = GameStageManager.GetSharedInstance ().GetAddingBlackSoulInGame()
				};
			}, (WebProtocol.Response res) => {
				WebProtocol.ToClient.ClearStage item = res as WebProtocol.ToClient.ClearStage;
				// On any non-zero code the player is told, and the request goes again only when the
				// notice is confirmed. retryCount is never used.
				if (item.code == 0) {
					// The amount comes from the server with no local scaling. If the reward type
					// matches none of the three branches, the type and amount keep their last
					// values, GOLD and 0 on the first call.
					if (item.rewardType == WebProtocol.ToClient.ClearStage.RewardType.gold) {
						_currentRewardType = RewardType.GOLD;
						_currentRewardAmont = item.reward;
						_rewardTypeSprite.spriteName = "Icon_Gold";
						GameInformationStorage.GetSharedInstance ().AddGold (_currentRewardAmont);
						MissionManager.Instance().GetGold(_currentRewardAmont);
						// Progress is reported only for an authenticated local user, and only for
						// gold rewards.
						if (Social.localUser.authenticated)
						{
							Social.ReportProgress ("ACHIEVEMENT_ID_PLACEHOLDER", _currentRewardAmont, HandleProgressReported);
						}
					} else if (item.rewardType == WebProtocol.ToClient.ClearStage.RewardType.black_soul) {
						_currentRewardType = RewardType.BLACKSOUL;
						_currentRewardAmont = item.reward;
						_rewardTypeSprite.spriteName = "Icon_BlackSoul";
						GameInformationStorage.GetSharedInstance ().AddBlackSoul (_currentRewardAmont);
						MissionManager.Instance().GetBlackSoul(_currentRewardAmont);
					} else if (item.rewardType == WebProtocol.ToClient.ClearStage.RewardType.red_soul) {
						_currentRewardType = RewardType.RED_SOUL;
						_currentRewardAmont = item.reward;
						_rewardTypeSprite.spriteName = "Icon_RedSoul";
						GameInformationStorage.GetSharedInstance ().AddRedSoul (_currentRewardAmont);
					}

					// The bracketed hex prefix is an NGUI color tag for the label text.
					_rewardAmontLabel.text = "[f0ebdc]" + _currentRewardAmont;

					// Reloads storage after the grant, before the labels are filled and the box
					// starts.
					GameInformationStorage.GetSharedInstance().ReloadData();

					SetLanguage();

					// The coroutine is started by name, which is the form that StopCoroutine by
					// name can stop.
					StartCoroutine("RunBoxRotation");
				} else {
					// No reward is granted and the box does not spin until the server returns
					// success.
					_popupManager.SetPopupType (PopupManager.PopupType.FailedToConnect, (object obj) => ClearStage ());
				}
			});
		} else {
			// Guest path: the stage number uses the same stage * 9 + index + 1 formula as the
			// server request, without the cap at 45.
			int stageNum = 0;
			int stage = GameInformationStorage.GetSharedInstance().GetSelectedDungeonStage();
			int index = GameInformationStorage.GetSharedInstance().GetSelectedDungeonIndex();
			stageNum = stage * 9 + index + 1;
			// Random.value is split into bands: below 0.75 is gold, up to 0.95 is black soul, up
			// to 0.98 is huge gold and the rest is red soul. That is about 75, 20, 3 and 2
			// percent.
			float itemType = Random.value;
			float rewardMagnification = 0;
			// Throws if the dungeon type cast to int falls outside 0 to 2.
			rewardMagnification = _rewardValOfDifficulty[(int)GameInformationStorage.GetSharedInstance().GetSelectedDungeonType()];
			if(itemType < 0.75f)
			{
				_currentRewardType = RewardType.GOLD;
				// Random.Range with int arguments excludes the maximum, so this rolls 25 to 30.
				_currentRewardAmont = Random.Range(25,31);
				// Truncates toward zero. For example, 28 gold at multiplier 1.2 on stage number 12
				// gives 28 * 1.2 * 12 = 403.2, which becomes 403.
				_currentRewardAmont = (int)(_currentRewardAmont * rewardMagnification * stageNum);
				_rewardTypeSprite.spriteName = "Icon_Gold";
				GameInformationStorage.GetSharedInstance().AddGold(_currentRewardAmont);
				MissionManager.Instance().GetGold(_currentRewardAmont);
				if (Social.localUser.authenticated)
				{
					Social.ReportProgress ("ACHIEVEMENT_ID_PLACEHOLDER", _currentRewardAmont, HandleProgressReported);
				}
			}
			else if(itemType < 0.95f)
			{
				_currentRewardType = RewardType.BLACKSOUL;
				_currentRewardAmont = Random.Range(10,14);
				_currentRewardAmont = (int)(_currentRewardAmont * rewardMagnification * stageNum);
				_rewardTypeSprite.spriteName = "Icon_BlackSoul";
				GameInformationStorage.GetSharedInstance().AddBlackSoul(_currentRewardAmont);
				MissionManager.Instance().GetBlackSoul(_currentRewardAmont);
			}
			else if(itemType < 0.98f)
			{
				// Huge gold rolls 60 to 70 per stage before scaling, and it counts toward gold
				// missions and achievement progress like GOLD.
				_currentRewardType = RewardType.HUGE_GOLD;
				_currentRewardAmont = Random.Range(60, 71);
				_currentRewardAmont = (int)(_currentRewardAmont * rewardMagnification * stageNum);
				_rewardTypeSprite.spriteName = "Icon_Gold";
				GameInformationStorage.GetSharedInstance().AddGold(_currentRewardAmont);
				MissionManager.Instance().GetGold(_currentRewardAmont);
				if (Social.localUser.authenticated)
				{
					Social.ReportProgress ("ACHIEVEMENT_ID_PLACEHOLDER", _currentRewardAmont, HandleProgressReported);
				}
			}
			else
			{
				_currentRewardType = RewardType.RED_SOUL;
				// Red soul rolls 1 to 10 before scaling. As in the server path, it has no mission
				// call.
				_currentRewardAmont = Random.Range(1,11);
				_currentRewardAmont = (int)(_currentRewardAmont * rewardMagnification * stageNum);
				_rewardTypeSprite.spriteName = "Icon_RedSoul";
				GameInformationStorage.GetSharedInstance().AddRedSoul(_currentRewardAmont);
			}

			_rewardAmontLabel.text = "[f0ebdc]" + _currentRewardAmont;

			GameInformationStorage.GetSharedInstance().ReloadData();

			SetLanguage();

			StartCoroutine("RunBoxRotation");
		}
    }

	/// <summary>
	/// Callback for Social.ReportProgress; it only logs whether the report succeeded.
	/// </summary>
	void HandleProgressReported (bool success)
	{
		NL.Log("HandleProgressReported : " + success);
	}

    /// <summary>
    /// Fills the fixed roulette popup and results button labels from ScriptManager label ids.
    /// ClearStage calls it after the reward is set, before the popup can be shown. The roulette
    /// popup's "Label" gets id 169 here, and RunRoulette later clears and replaces it.
    /// </summary>
    void SetLanguage()
    {
        transform.FindChild("PanelMain/GashaponPopup/Sprite (Ui_Title)/Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(168);
        transform.FindChild("PanelMain/GashaponPopup/Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(169);
        transform.FindChild("PanelMain/GashaponPopup/Button (ok)/Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(170);
        transform.FindChild("PanelMain/GashaponPopup/Button (cancel)/Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(171);
        transform.FindChild("PanelMain/GashaponPopup/Button (ads)/Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(251);
        transform.FindChild("PanelMain/GashaponPopup/Button (confirm)/label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(104);
        transform.FindChild("PanelMain/AnchorCenter/Button (retry)/Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(172);
        transform.FindChild("PanelMain/AnchorCenter/Button (menu_scene)/Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(173);
        transform.FindChild("PanelMain/AnchorCenter/Button (next_stage)/Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(174);
    }

    /// <summary>
    /// Waits half a second, then records the start time and sets the flag that hands the spin to
    /// Update.
    /// </summary>
    IEnumerator RunBoxRotation()
    {
        // This wait scales with Time.timeScale, so holding skip halves it.
        yield return new WaitForSeconds(0.5f);

        // Update measures elapsed time from here: (Time.time - _rotateTimer) / 3 runs from 0 to 1
        // over three seconds.
        _rotateTimer = Time.time;
        _isRotationBox = true;
    }

    /// <summary>
    /// Reveals the reward. Update starts this once the box spin ends. The gold types use one open
    /// animation and a gold effect, and the soul types use another, with a smoke effect whose soul
    /// sprite eases forward. After about 4.26 seconds at normal speed, the reward display is
    /// swapped for the roulette popup.
    /// </summary>
    IEnumerator OpenBox()
    {
        // Forces normal speed and hides skip, so a held skip press cannot shorten the reveal.
        Time.timeScale = 1;
        _skipButton.gameObject.SetActive(false);

        _itemBoxObject.GetComponent<Animation>().wrapMode = WrapMode.Once;
        AudioManager.GetSharedInstance().PlaySoundWithName(Constants.SOUND_OPEN_BOX);
        // GOLD and HUGE_GOLD share one branch. Every other type goes to the soul branch, which
        // hides the coin first.
        if (_currentRewardType == RewardType.GOLD || _currentRewardType == RewardType.HUGE_GOLD)
        {
            _itemBoxObject.GetComponent<Animation>().CrossFade("Itembox_open_00");
            yield return new WaitForSeconds(0.06f);
            _itemBoxObject.transform.FindChild("GoldEff").gameObject.SetActive(true);
        }
        else
        {
            // The coin is hidden only for soul rewards, so it stays visible for gold.
            _itemBoxObject.transform.FindChild("Coin").gameObject.SetActive(false);
            _itemBoxObject.GetComponent<Animation>().CrossFade("Itembox_open_01");
            yield return new WaitForSeconds(0.06f);
            if (_currentRewardType == RewardType.BLACKSOUL)
            {
                _itemBoxObject.transform.FindChild("Eff_BlackSoulSmoke/Eff_Soul").localPosition = Vector3.zero;
                _itemBoxObject.transform.FindChild("Eff_BlackSoulSmoke").gameObject.SetActive(true);
                TweenManager.GetSharedInstance().PositionEase(_itemBoxObject.transform.FindChild("Eff_BlackSoulSmoke/Eff_Soul").gameObject, TweenManager.EaseType.EaseOutCubic, new Vector3(0, 0, 0.7f), 1.5f);
            }
            else if (_currentRewardType == RewardType.RED_SOUL)
            {
                _itemBoxObject.transform.FindChild("Eff_RedSoulSmoke/Eff_Soul").localPosition = Vector3.zero;
                _itemBoxObject.transform.FindChild("Eff_RedSoulSmoke").gameObject.SetActive(true);
                TweenManager.GetSharedInstance().PositionEase(_itemBoxObject.transform.FindChild("Eff_RedSoulSmoke/Eff_Soul").gameObject, TweenManager.EaseType.EaseOutCubic, new Vector3(0, 0, 0.7f), 1.5f);
            }
        }
        // Gives the open animation and the soul tween time to play before the idle crossfade.
        yield return new WaitForSeconds(1.2f);

     
        // Loop mode must be set before the crossfade so the idle animation repeats.
        _itemBoxObject.GetComponent<Animation>().wrapMode = WrapMode.Loop;
        _itemBoxObject.GetComponent<Animation>().CrossFade("Itembox_idle_01");

        yield return new WaitForSeconds(0.5f);
        _rewardObject.SetActive(true);

        AudioManager.GetSharedInstance().PlaySoundWithName("Gain_Item_DungeonClear");
        yield return new WaitForSeconds(2f);
        // The red soul count is XORed with Constants.davinci before display, as at every place
        // this label is set. The label is refreshed just before the popup opens.
        transform.FindChild("PanelMain/GashaponPopup/AnchorRight/Label (redsoul)").GetComponent<UILabel>().text = "[f0ebdc]" + (GameInformationStorage.GetSharedInstance().GetRedSoul() ^ Constants.davinci).ToString("n0");


        // The reward panel is hidden while the roulette popup is up. ProcessGashaCancelButton
        // shows it again.
        _rewardObject.SetActive(false);
        _gashaObject.SetActive(true);
    }

    /// <summary>
    /// Holding skip doubles the time scale, which speeds up the WaitForSeconds delays and
    /// animations. Releasing it goes back to 1.
    /// </summary>
    void ProcessSkipButton(GameObject sender, bool isPressed)
    {
        if (!_isBackbutton)
        {
            if (isPressed)
            {
                Time.timeScale = 2.0f;
            }
            else
            {
                Time.timeScale = 1.0f;
            }
        }
    }

    void ProcessRetryButton(GameObject sender)
    {
        AudioManager.GetSharedInstance().PlaySoundWithName("button");
        // Retry and menu go through the load scene, with _nextScene naming where it continues.
        SceneManager.Instance._nextScene = SceneManager.SceneType.SCENE_GAME;
        SceneManager.Instance.LoadScene(SceneManager.SceneType.SCENE_LOAD);
    }

    void ProcessNextStageButton(GameObject sender)
    {
        AudioManager.GetSharedInstance().PlaySoundWithName("button");

        // Flattens the position to one index from 0 to 44, nine per stage. For example, stage 2,
        // index 8 is 26.
        int selectedStageIndex = GameInformationStorage.GetSharedInstance().GetSelectedDungeonStage() * 9 + GameInformationStorage.GetSharedInstance().GetSelectedDungeonIndex();

        // At the last index, 44, play moves to the first stage of the next difficulty. Easy goes
        // to Normal, and any other type goes to Hard, so Hard restarts from stage 0 on Hard.
        if(selectedStageIndex >= 44)
        {
            if (GameInformationStorage.GetSharedInstance().GetSelectedDungeonType() == DungeonType.Easy)
            {
                GameInformationStorage.GetSharedInstance().SetSelectedDungeonType(DungeonType.Normal);
            }
            else
            {
                GameInformationStorage.GetSharedInstance().SetSelectedDungeonType(DungeonType.Hard);
            }

            GameInformationStorage.GetSharedInstance().SetSelectedDungeonStage(0);
            GameInformationStorage.GetSharedInstance().SetSelectedDungeonIndex(0);
        }
        else
        {
            // Steps forward and splits the index again. For example, 26 becomes 27, which is stage
            // 3, index 0.
            selectedStageIndex++;
            GameInformationStorage.GetSharedInstance().SetSelectedDungeonStage( selectedStageIndex/9);
            GameInformationStorage.GetSharedInstance().SetSelectedDungeonIndex(selectedStageIndex % 9);
        }

        SceneManager.Instance._nextScene = SceneManager.SceneType.SCENE_GAME;
        SceneManager.Instance.LoadScene(SceneManager.SceneType.SCENE_LOAD);
    }

    void ProcessMenuSceneButton(GameObject sender)
    {
        AudioManager.GetSharedInstance().PlaySoundWithName("button");
        SceneManager.Instance._nextScene = SceneManager.SceneType.SCENE_MENU;
        SceneManager.Instance.LoadScene(SceneManager.SceneType.SCENE_LOAD);
    }

    void ProcessGashaOkButton(GameObject sender)
    {
        AudioManager.GetSharedInstance().PlaySoundWithName("button");
        
        // Hides the text line while a new spin runs. RunRoulette shows it again with the result.
        transform.FindChild("PanelMain/GashaponPopup/Sprite (Ui_TextLine)").gameObject.SetActive(false);

        // A paid spin needs two red souls. Without them, the shortage popup offers the red soul
        // shop instead.
        if (GameInformationStorage.GetSharedInstance().IsHaveRedSoul(2))
        {
            //룰렛 돌리기 전에 - 서버로 보내서 배율 정산
			if (DefineManager.Instance ().GetDefine (DefineType.GuestMode).ToString () == "false") {

				// The server chooses the multiplier. The two red souls are spent locally only
				// after a success code, so a failed request costs nothing.
				WebServerManagerInstance.Instance ().AsyncProcess (() => {

					return new WebProtocol.ToServer.Roulette ();
				}, (WebProtocol.Response res) => {
					WebProtocol.ToClient.Roulette item = res as WebProtocol.ToClient.Roulette;
					// Both OK and cancel are disabled before the spin so it cannot be started
					// twice or left halfway.
					if (item.code == 0) {
						//server response
						_magnification = item.magnification;
						_gashaOkButton.isEnabled = false;
						_gashaCancelButton.isEnabled = false;
						_rouletteRewardLabel.text = string.Empty;
						GameInformationStorage.GetSharedInstance ().UseRedSoul (2);
						GameInformationStorage.GetSharedInstance ().ReloadData ();
						transform.FindChild ("PanelMain/GashaponPopup/AnchorRight/Label (redsoul)").GetComponent<UILabel> ().text = "[f0ebdc]" + (GameInformationStorage.GetSharedInstance ().GetRedSoul () ^ Constants.davinci).ToString ("n0");

						StartCoroutine ("RunRoulette");
					} else {
						// On any non-zero code, the payment-failure popup is shown and the spin
						// does not start.
						_popupManager.SetPopupType (PopupManager.PopupType.FailPayment, null, string.Empty, string.Empty, null);
					}
				});
			} else {
                // Guest path: Random.Range(1, 5) rolls a multiplier of 1 to 4.
                _magnification = Random.Range(1,5);
                _gashaOkButton.isEnabled = false;
                _gashaCancelButton.isEnabled = false;
                _rouletteRewardLabel.text = string.Empty;
                GameInformationStorage.GetSharedInstance().UseRedSoul(2);
                GameInformationStorage.GetSharedInstance().ReloadData();
                transform.FindChild("PanelMain/GashaponPopup/AnchorRight/Label (redsoul)").GetComponent<UILabel>().text = "[f0ebdc]" + (GameInformationStorage.GetSharedInstance().GetRedSoul() ^ Constants.davinci).ToString("n0");
                StartCoroutine("RunRoulette");
            }
        }
        else
        {
            // The popup's confirm callback opens the red soul shop.
            _popupManager.SetPopupType(PopupManager.PopupType.EnoughRedSoul, OpenRedSoulShop, string.Empty, string.Empty);
        }
    }

    /// <summary>
    /// Opens the shop on the red soul tab and passes the shared popup manager and this scene.
    /// </summary>
    void OpenRedSoulShop(object sender)
    {
        _inAppManager.Open(GoodsType.RedSoul, _popupManager, CurrentScene.ClearScene);
    }

    /// <summary>
    /// Spins the number strip to a stop set by the multiplier, then credits the extra reward and
    /// shows the result. The buttons drop away after half a second. The strip eases for five
    /// seconds, matching the wait, so the stop sound and result land when the strip halts.
    /// </summary>
    IEnumerator RunRoulette()
    {
        float movingLength = 0;
        int multipleNum = 0;

        // Each multiplier step moves the stop 110 units further. For example, x3 ends at -4730.
        switch (_magnification)
        {
            case 1:
                multipleNum = 1;
                movingLength = -4510;
                break;
            case 2:
                multipleNum = 2;
                movingLength = -4620;
                break;
            case 3:
                multipleNum = 3;
                movingLength = -4730;
                break;
            // Any value other than 1 to 3, from the server or elsewhere, is treated as x4.
            default:
                multipleNum = 4;
                movingLength = -4840;
                break;
        }

        // Each button moves 640 units down over one second after a 0.5 second delay, which takes
        // it off the popup.
        TweenManager.GetSharedInstance().PositionEaseDelay(_gashaOkButton.gameObject, TweenManager.EaseType.EaseInBack, new Vector3(_gashaOkButton.transform.localPosition.x, _gashaOkButton.transform.localPosition.y - 640, _gashaOkButton.transform.localPosition.z), 1f, 0.5f);
        TweenManager.GetSharedInstance().PositionEaseDelay(_gashaCancelButton.gameObject, TweenManager.EaseType.EaseInBack, new Vector3(_gashaCancelButton.transform.localPosition.x, _gashaCancelButton.transform.localPosition.y - 640, _gashaCancelButton.transform.localPosition.z), 1f, 0.5f);
        TweenManager.GetSharedInstance().PositionEaseDelay(_freeGashaButton.gameObject, TweenManager.EaseType.EaseInBack, new Vector3(_freeGashaButton.transform.localPosition.x, _freeGashaButton.transform.localPosition.y - 640, _freeGashaButton.transform.localPosition.z), 1f, 0.5f);

        AudioManager.GetSharedInstance().PlaySoundWithName("Slot_WheelSpin");
        // Animates the parent of both strips. Update wraps each strip upward while this runs, so
        // the numbers appear to loop.
        TweenManager.GetSharedInstance().PositionEase(transform.FindChild("PanelMain/GashaponPopup/PanelNumber/LongPanelObject").gameObject, TweenManager.EaseType.EaseInOutCirc, new Vector3(0, movingLength, 0), 5f);
        // Turns on strip wrapping in Update for the length of the spin.
        _isRouletteEnded = false;
        yield return new WaitForSeconds(5);
        AudioManager.GetSharedInstance().PlaySoundWithName("Slot_Stop");
        _isRouletteEnded = true;
        _selecteRouletteObject.SetActive(true);
        string goodsName = string.Empty;
        if (_currentRewardType == RewardType.GOLD || _currentRewardType == RewardType.HUGE_GOLD)
        {
            goodsName = ScriptManager.Instance.GetLabel(114);
            // The base amount was credited in ClearStage, so only amount * multiplier - amount is
            // added. For example, 403 at x3 adds 806, for 1209 in total, and x1 adds nothing.
            GameInformationStorage.GetSharedInstance().AddGold(_currentRewardAmont * multipleNum - _currentRewardAmont);
        }
        else if (_currentRewardType == RewardType.BLACKSOUL)
        {
           goodsName = ScriptManager.Instance.GetLabel(115);
           GameInformationStorage.GetSharedInstance().AddBlackSoul(_currentRewardAmont * multipleNum - _currentRewardAmont);
        }
        else if (_currentRewardType == RewardType.RED_SOUL)
        {
            goodsName = ScriptManager.Instance.GetLabel(116);
            GameInformationStorage.GetSharedInstance().AddRedSoul(_currentRewardAmont * multipleNum - _currentRewardAmont);
        }
        // Stores the multiplied total, which the cancel handler shows on the reward label.
        _currentRewardAmont = _currentRewardAmont * multipleNum;
        // Label 158 is a template. Its "AA" is replaced with the goods name and its "BB" with the
        // new total.
        _rouletteRewardLabel.text = ScriptManager.Instance.GetLabel(158).Replace("AA", goodsName).Replace("BB", _currentRewardAmont.ToString());
        transform.FindChild("PanelMain/GashaponPopup/Sprite (Ui_TextLine)").gameObject.SetActive(true);
        transform.FindChild("PanelMain/GashaponPopup/Button (confirm)").gameObject.SetActive(true);
    }

    /// <summary>
    /// Closes the roulette popup and shows the results screen. Both the cancel and confirm buttons
    /// run this. It may also open a special offer, and it sets which results buttons are visible.
    /// </summary>
    void ProcessGashaCancelButton(GameObject sender)
    {
        _gashaObject.SetActive(false);
        _rewardObject.SetActive(true);

        // Opens the special offer only when ContinualPlay is 0 and at least one of UpgradePack or
        // StarterPack is 0. Each define is parsed as an int.
        if (int.Parse(DefineManager.Instance().GetDefine(DefineType.UpgradePack).ToString()) == 0 || int.Parse(DefineManager.Instance().GetDefine(DefineType.StarterPack).ToString()) == 0)
        {
            if (int.Parse(DefineManager.Instance().GetDefine(DefineType.ContinualPlay).ToString()) == 0)
            {
                _inAppManager.Open(GoodsType.PopupSpecial, _popupManager, CurrentScene.ClearScene);
            }
        }

        //nextstageButton re-set
        int selectedStageIndex = GameInformationStorage.GetSharedInstance().GetSelectedDungeonStage() * 9 + GameInformationStorage.GetSharedInstance().GetSelectedDungeonIndex();
        // Index 44 on Hard is the last stage of the last difficulty, so the next-stage button is
        // hidden there.
        if (selectedStageIndex == 44 && GameInformationStorage.GetSharedInstance().GetSelectedDungeonType() == DungeonType.Hard)
        {
            _nextStageButton.gameObject.SetActive(false);
        }
        else
        {
            _nextStageButton.gameObject.SetActive(true);
        }

        //<!--2017.04.12추가 : 무한모드일 시 버튼 위치 수정
        if (GIS.GetGameType() != Constants.GAME_TYPE.STAGEGAME)
        {
            // Outside stage mode, next stage is always hidden and the remaining two buttons are
            // moved into place.
            _retryButton.gameObject.SetActive(true);
            _nextSceneButton.gameObject.SetActive(true);
            _nextStageButton.gameObject.SetActive(false);

            _retryButton.transform.localPosition = new Vector3(-100, -250, 0);
            _nextSceneButton.transform.localPosition = new Vector3(120, -250, 0);
        }
        //!--2015.04.12추가 : 무한모드일 시 버튼 위치 수정-->
        else
        {
            _retryButton.gameObject.SetActive(true);
            _nextSceneButton.gameObject.SetActive(true);
        }
        // Refreshes the amount so it shows the roulette total, or the unchanged base if no
        // roulette ran.
        _rewardAmontLabel.text = "[f0ebdc]" + _currentRewardAmont;
    }

    /// <summary>
    /// Free spin: it shows a rewarded video, and the result comes back through AdReward.
    /// </summary>
    void ProcessFreeGashaButton(GameObject sender)
    {
        NL.Log("StageClearSceneManager ProcessFreeGashaButton");
        AdManager.GetSharedInstance().ShowRewardBasedVideo(AdReward);
    }

    /// <summary>
    /// The spin starts only when the ad reports a reward. A skipped or failed ad does nothing.
    /// </summary>
    void AdReward(bool isRewarded)
    {
        if (isRewarded)
        {
            StartCoroutine("AdRewardCoroutine");
        }
    }

    /// <summary>
    /// Same setup as a guest paid spin, but no red souls are spent. The red soul label is still
    /// refreshed. The short wait lets the spin start a moment after the ad callback.
    /// </summary>
    IEnumerator AdRewardCoroutine()
    {
        NL.Log("StageClearSceneManager AdReward");
        yield return new WaitForSeconds(0.1f);
        transform.FindChild("PanelMain/GashaponPopup/Sprite (Ui_TextLine)").gameObject.SetActive(false);

        // Rolls a multiplier of 1 to 4 locally, as in guest mode.
        _magnification = Random.Range(1, 5);
        _gashaOkButton.isEnabled = false;
        _gashaCancelButton.isEnabled = false;
        _rouletteRewardLabel.text = string.Empty;
        GameInformationStorage.GetSharedInstance().ReloadData();
        transform.FindChild("PanelMain/GashaponPopup/AnchorRight/Label (redsoul)").GetComponent<UILabel>().text = "[f0ebdc]" + (GameInformationStorage.GetSharedInstance().GetRedSoul() ^ Constants.davinci).ToString("n0");
        StartCoroutine("RunRoulette");
    }

	/// <summary>
	/// Update does three independent jobs each frame: it handles Escape, drives the box spin and
	/// wraps the roulette strips.
	/// </summary>
	void Update () {
        // Escape toggles the quit popup. The first press pauses time and opens it, and the second
        // press closes it and resumes.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            AudioManager.GetSharedInstance().PlaySoundWithName("button");
            if (!_isBackbutton)
            {
                _isBackbutton = true;
                // A time scale of 0 also halts the WaitForSeconds delays in running coroutines
                // until the popup closes.
                Time.timeScale = 0;
                _popupManager.SetPopupType(PopupManager.PopupType.Quit, ApplicationQuit, string.Empty, string.Empty, gameObject, CancelApplicationQuit);
            }
            else
            {
                _isBackbutton = false;
                Time.timeScale = 1;
                _popupManager.Close();
            }

        }

        // Spins the box from 180 to 540 degrees in yaw over three seconds. Vector3.Lerp clamps t
        // to 1, so the pose holds at 540 after that.
        if (_isRotationBox)
        {
            // The Euler angles are lerped as a vector, so the box turns one full extra circle
            // instead of taking the short path.
            _itemBoxObject.gameObject.transform.localRotation = Quaternion.Euler(Vector3.Lerp(new Vector3(0,180,0), new Vector3(0,540,0), (Time.time - _rotateTimer) / 3));
            // A 540-degree yaw is a quaternion whose y component is -1. Reaching that end pose
            // stops the spin and starts OpenBox once.
            if (_itemBoxObject.gameObject.transform.localRotation.y == -1f)
            {
                _isRotationBox = false;
                StartCoroutine("OpenBox");
            }
        }

        //<!-- 2015.04.06 추가 : 룰렛때 루프처리

        if (!_isRouletteEnded)
        {
            // When a strip's world y falls to the threshold, it moves up 880 local units. Only one
            // strip is moved per frame, and strip 1 is checked first.
            if (_rouletteObject1.transform.position.y <= 298.75f)
            {
                // Keeps x and z at 0 and shifts only y.
                _rouletteObject1.transform.localPosition = new Vector3(0f, _rouletteObject1.transform.localPosition.y + 880, 0f);
            }
            else if (_rouletteObject2.transform.position.y <= 298.75f)
            {
                _rouletteObject2.transform.localPosition = new Vector3(0f, _rouletteObject2.transform.localPosition.y + 880, 0f);
            }
        }

        //!-- 2015.04.06 추가 : 룰렛때 루프처리 -->
    }

    /// <summary>
    /// Popup confirm callback: it clears the back-button state and restores time before quitting.
    /// </summary>
    private void ApplicationQuit(object sender)
    {
        _isBackbutton = false;
        Time.timeScale = 1;
        Application.Quit();
    }

    /// <summary>
    /// Popup cancel callback: it matches a second Escape press by clearing the flag, resuming time
    /// and closing the popup.
    /// </summary>
    private void CancelApplicationQuit(object sender)
    {
        _isBackbutton = false;
        Time.timeScale = 1;
        _popupManager.Close();
    }
}
