/*
 * Runs a game-over "continue" panel offering three choices: spend a stored revival item, watch a
 * rewarded video ad, or give up. Awake caches child objects by hierarchy path and wires the button
 * clicks, and Start fills the localized labels and hides the panel until Open shows it. The
 * revival and purchase paths either send a web request or, in guest mode, update local data
 * directly; on success both call ContinueGame and hide the panel. Giving up plays a game-over
 * animation and, after a delay, opens either the wave-game result screen or the menu through the
 * loading scene.
 */
using UnityEngine;
using System.Collections;

public class ContinuePanelManager : MonoBehaviour
{
	private GameUIManager _gameManager;
	private bool _isActive;
	private bool _isAlreadyAd;

	private GameObject _useItemObject;
	private GameObject _showAdObject;

	private UIButton _continueButton;
	private UIButton _adButton;
	private UIButton _closeButton;

	private UISprite _gameOverSprite;

	void Awake()
	{
		NL.Log ("ContinuePanelManager Awake");

		// These paths must match the prefab hierarchy exactly, because a missing child makes
		// FindChild return null and the chained member access throws.
		_useItemObject 		= transform.FindChild ("TweenObject/Resurrection").gameObject;
		_showAdObject		= transform.FindChild ("TweenObject/ShowAd").gameObject;

		_continueButton 	= transform.FindChild ("TweenObject/Resurrection/Button (Continue)").GetComponent<UIButton>();
		_adButton			= transform.FindChild("TweenObject/ShowAd/Button (Continue)").GetComponent<UIButton>();
		_closeButton 		= transform.FindChild ("TweenObject/Button (Main)").GetComponent<UIButton>();

		_gameOverSprite		= transform.FindChild ("SpriteGameOver").GetComponent<UISprite>();

		// Awake runs once per component, so each click handler is registered a single time.
		UIEventListener.Get (_continueButton.gameObject).onClick += ProcessUseItem;
		UIEventListener.Get (_adButton.gameObject).onClick += ProcessShowAd;
		UIEventListener.Get (_closeButton.gameObject).onClick += ProcessCloseButton;
	}

	void Start()
	{
		NL.Log ("ContinuePanelManager Start");

		// Label text comes from ScriptManager by numeric id, so localization stays outside this
		// class.
		transform.FindChild ("TweenObject/Resurrection/Label (txt_itemName)").GetComponent<UILabel> ().text = ScriptManager.Instance.GetLabel (59);
		transform.FindChild ("TweenObject/Resurrection/Label (txt_info)").GetComponent<UILabel> ().text = ScriptManager.Instance.GetLabel (248);
		transform.FindChild ("TweenObject/ShowAd/Label (txt_itemName)").GetComponent<UILabel> ().text = ScriptManager.Instance.GetLabel (249);
		transform.FindChild ("TweenObject/ShowAd/Label (txt_info)").GetComponent<UILabel> ().text = ScriptManager.Instance.GetLabel (250);

		Close ();
	}

	public bool GetIsActive()
	{
		return _isActive;
	}

	public void Open()
	{
		NL.Log ("ContinuePanelManager Open");
		// The GameUIManager is looked up three parents up on the first Open and then cached.
		// ProcessUseItem, BuyResurrection and OpenShop read _gameManager, so they depend on Open
		// having run first.
		if (null == _gameManager) {
			_gameManager = transform.parent.parent.parent.GetComponent<GameUIManager> ();
		}
		_showAdObject.SetActive (true);
		// Moves the revival section to x = -150 so it sits beside the ad section, which is
		// re-enabled on the line above.
		_useItemObject.transform.localPosition = new Vector3 (-150, 0, 0);
		_gameOverSprite.gameObject.SetActive (false);
		_isActive = true;
		gameObject.SetActive (true);
	}

	public void Close()
	{
		NL.Log ("ContinuePanelManager Close");
		_isActive = false;
		gameObject.SetActive (false);
	}

	void ProcessShowAd(GameObject sender)
	{
		NL.Log ("ContinuePanelManager ProcessShowAd");
		AdManager.GetSharedInstance ().ShowRewardBasedVideo (AdReward);
	}

	void AdReward(bool isRewarded)
	{
		// If the ad was not rewarded, nothing happens and the panel stays open.
		if (isRewarded) {
			StartCoroutine ("AdRewardCoroutine");
		}
	}

	IEnumerator AdRewardCoroutine()
	{
		NL.Log ("ContinuePanelManager AdReward");
		// Waits 0.1 seconds after the ad callback before resuming the game and hiding the panel.
		yield return new WaitForSeconds (0.1f);
		_isAlreadyAd = true;
		GameStageManager.GetSharedInstance().ContinueGame ();

		gameObject.SetActive (false);
		_isActive = false;
	}

	void ProcessUseItem(GameObject sender)
	{
		NL.Log ("ContinuePanelManager ProcessUseItem");

		// This method treats the entry at index 1 of the misc list as the revival-item count.
		int count =  GameInformationStorage.GetSharedInstance ().GetMiscList ()[1];
		if (0 < count) {
			// Disables the button while the request is outstanding, which blocks repeated clicks;
			// the response handler re-enables it.
			_continueButton.isEnabled = false;

			// The GuestMode define is compared as the string "false". Any other value takes the
			// offline branch.
			if (DefineManager.Instance ().GetDefine (DefineType.GuestMode).ToString () == "false") {
				WebServerManagerInstance.Instance ().AsyncProcess (() => {
					return new WebProtocol.ToServer.Revival();
				}, (WebProtocol.Response res) => {

					WebProtocol.ToClient.Revival resBody = res as WebProtocol.ToClient.Revival;
					_continueButton.isEnabled = true;

					// Code 0 means success. Code 15 offers to buy a revival, and any other code
					// shows a connection-failure popup.
					if(resBody.code == 0) {
						AudioManager.GetSharedInstance().PlaySoundWithName("resurrection");

						count--;
						string result = string.Empty;
						// Rebuilds the misc list as comma-separated text, replacing index 1 with
						// the decremented count. With ten entries, separators follow indices 0 to
						// 8, so none trails the last. For example, a count of 3 at index 1 is
						// written as 2.
						for (int i = 0; i < GameInformationStorage.GetSharedInstance ().GetMiscList ().Count; i++) {
							if (i == 1)
								result += count.ToString ();
							else
								result += GameInformationStorage.GetSharedInstance ().GetMiscList ()[i].ToString ();
							if (i < 9)
								result += ", ";
						}
						// The rebuilt list is stored under the Potion define, and storage is
						// reloaded before the game resumes.
						DefineManager.Instance ().SetDefine (DefineType.Potion, result);

						GameInformationStorage.GetSharedInstance().ReloadData();
						GameStageManager.GetSharedInstance().ContinueGame ();
						
						Close ();
					} else if (resBody.code == 15) {
						_gameManager._popupManager.SetPopupType (PopupManager.PopupType.EnoughResurrection, BuyResurrection, string.Empty, string.Empty, gameObject);
					} else {
						GameUIManager.GetSharedInstance()._popupManager.SetPopupType( PopupManager.PopupType.FailedToConnect );
					}
				});
			} else {
				// The guest branch repeats the success steps locally without a server round trip.
				_continueButton.isEnabled = true;
				AudioManager.GetSharedInstance().PlaySoundWithName("resurrection");
				
				count--;
				string result = string.Empty;
				for (int i = 0; i < GameInformationStorage.GetSharedInstance ().GetMiscList ().Count; i++) {
					if (i == 1)
						result += count.ToString ();
					else
						result += GameInformationStorage.GetSharedInstance ().GetMiscList ()[i].ToString ();
					if (i < 9)
						result += ", ";
				}
				DefineManager.Instance ().SetDefine (DefineType.Potion, result);
				
				GameInformationStorage.GetSharedInstance().ReloadData();
				GameStageManager.GetSharedInstance().ContinueGame ();
				
				Close ();
			}
		} else {
			// When the count is zero or less, the player is offered a purchase that is handled by
			// BuyResurrection.
			_gameManager._popupManager.SetPopupType (PopupManager.PopupType.EnoughResurrection, BuyResurrection, string.Empty, string.Empty, gameObject);
		}
	}

	void BuyResurrection(object sender)
	{
		NL.Log ("ContinuePanelManager BuyResurrection");

		// A purchase costs 10 red souls. The request asks for sundries index 2, with upgrade set
		// to the current count plus one.
		if (GameInformationStorage.GetSharedInstance ().IsHaveRedSoul (10)) {
			if (DefineManager.Instance ().GetDefine (DefineType.GuestMode).ToString () == "false") {
				WebServerManagerInstance.Instance ().AsyncProcess (() => {
					WebProtocol.ToServer.BuySundries body = new WebProtocol.ToServer.BuySundries();
					body.sundries_idx = 2;
					body.upgrade = GameInformationStorage.GetSharedInstance ().GetMiscList()[1] + 1;
					return body;
				}, (WebProtocol.Response res) => {
					WebProtocol.ToClient.BuySundries resBody = res as WebProtocol.ToClient.BuySundries;
					if(resBody.code == 0) {
						// On the server path, the 10 red souls are deducted locally only after the
						// server reports success.
						GameInformationStorage.GetSharedInstance().UseRedSoul (10);
						GameInformationStorage.GetSharedInstance().ReloadData();
						GameStageManager.GetSharedInstance().ContinueGame ();
						
						Close ();
					} else
						GameUIManager.GetSharedInstance()._popupManager.SetPopupType( PopupManager.PopupType.FailedToConnect );
				});
			} else {
				GameInformationStorage.GetSharedInstance().UseRedSoul (10);
				GameInformationStorage.GetSharedInstance().ReloadData();
				GameStageManager.GetSharedInstance().ContinueGame ();
				
				Close ();
			}
		} else {
			NL.Log("EnoughRedSoul");
			// When the player has too few red souls, this popup leads to OpenShop.
			_gameManager._popupManager.SetPopupType (PopupManager.PopupType.EnoughRedSoul, OpenShop, string.Empty, string.Empty, gameObject);
		}
	}

	void OpenShop(object sender)
	{
		NL.Log ("ContinuePanelManager OpenShop");
		// The payment flag is set before the red-soul shop is opened from the game scene.
		GameInformationStorage.GetSharedInstance ().SetPayMent (true);
		_gameManager._inAppManager.Open (GoodsType.RedSoul, _gameManager._popupManager,  CurrentScene.GameScene);
	}

	void ProcessCloseButton(GameObject sender)
	{
		// Hides the button area and shows the game-over sprite, which eases to the origin over 0.5
		// seconds.
		transform.FindChild ("TweenObject").gameObject.SetActive (false);
		_gameOverSprite.gameObject.SetActive (true);

		TweenManager.GetSharedInstance ().PositionEase (_gameOverSprite.gameObject, TweenManager.EaseType.EaseInBack, Vector3.zero, 0.5f, true);
		AudioManager.GetSharedInstance ().PlaySoundWithName ("Voice_GameOver_1");

		GameOverOn ();
	}

	public void GameOverOn()
	{
		NL.Log ("ContinuePanelManager GameOverOn");

		StartCoroutine ("GameOver");
	}

	IEnumerator GameOver()
	{
		// The 2.5-second wait lets the game-over animation and voice play before leaving. Wave
		// games then open the result screen; other game types record the menu as the next scene
		// and load the loading scene.
		yield return new WaitForSeconds (2.5f);
		if (GameInformationStorage.GetSharedInstance ().GetGameType () == Constants.GAME_TYPE.WAVEGAME) {
			_gameManager.GetGameModeResultManager().Open( true );
		} else {
			SceneManager.Instance._nextScene = SceneManager.SceneType.SCENE_MENU;
			SceneManager.Instance.LoadScene (SceneManager.SceneType.SCENE_LOAD);
		}
	}
}
