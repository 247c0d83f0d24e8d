/*
 * Drives a daily mission panel that shows an easy, a normal and a hard mission side by side. Awake
 * caches every widget by child path and hooks the close and reward buttons. Open then loads the
 * current MissionData from MissionManager and calls SetMission, which fills each tier from the
 * dictionary ScriptManager returns for that tier's index. A reward click grants the tier's reward
 * in one of two ways: after the web server answers a ClearMission request with code 0, or at once
 * in guest mode. It then marks the tier rewarded on the shared MissionData and redraws the panel.
 * CompletMissionCount and IsActive let other code ask how many rewards wait to be collected and
 * whether the panel should be showing.
 */
using UnityEngine;
using System.Text;
using System;

/// <summary>
/// Expects two things: a parent object that carries a MenuSceneManager, found in Open, and the
/// exact child hierarchy that Awake looks up.
/// </summary>
public class MissionPanelManager : MonoBehaviour
{
	/// <summary>
	/// Null until the first Open. SetMission and every reward path call it, so none of them may run
	/// before Open has found the parent.
	/// </summary>
	private MenuSceneManager	_menuSceneManager;

	// UI
	private UIButton	_panelCloseButton;
	
	// Mission Info
	private MissionData	_currentMission;
	
	// Easy Mission
	private int			_easyMissionIndex;
	/// <summary>
	/// One widget set per tier. SetMission switches the reward icon, reward amount, progress text,
	/// collect button and completed stamp of each tier into one of three states.
	/// </summary>
	private UISprite	_easyMissionSprite;
	private UILabel		_easyMissionTitle;
	private UILabel		_easyMissionScript;
	private UISprite	_easyMissionRewardTypeSprite;
	private UILabel		_easyMissionRewardLabel;
	private UILabel		_easyMissionProgressLabel;
	private UIButton	_easyMissionGetRewardButton;
	private UISprite	_easyMissionCompleteSprite;
	
	// Normal Mission
	private int			_normalMissionIndex;
	/// <summary>
	/// Same layout as the easy tier, under the TodayNormalMission child.
	/// </summary>
	private UISprite	_normalMissionSprite;
	private UILabel		_normalMissionTitle;
	private UILabel		_normalMissionScript;
	private UISprite	_normalMissionRewardTypeSprite;
	private UILabel		_normalMissionRewardLabel;
	private UILabel		_normalMissionProgressLabel;
	private UIButton	_normalMissionGetRewardButton;
	private UISprite	_normalMissionCompleteSprite;
	
	// Hard Mission
	private int			_hardMissionIndex;
	/// <summary>
	/// Same layout as the easy tier, under the TodayHardMission child.
	/// </summary>
	private UISprite	_hardMissionSprite;
	private UILabel		_hardMissionTitle;
	private UILabel		_hardMissionScript;
	private UISprite	_hardMissionRewardTypeSprite;
	private UILabel		_hardMissionRewardLabel;
	private UILabel		_hardMissionProgressLabel;
	private UIButton	_hardMissionGetRewardButton;
	private UISprite	_hardMissionCompleteSprite;

	/// <summary>
	/// Records whether the panel should be visible, kept apart from the GameObject's own active
	/// state. SetMission copies it onto the GameObject; Close and the close button clear it.
	/// </summary>
	private bool		_isActive;

	// Use this for initialization
	void Awake()
	{
		// Each path must match the prefab hierarchy exactly, including the spaces and parentheses
		// in the names. If FindChild finds nothing, the GetComponent call throws and Awake stops
		// before the buttons are hooked.
		_panelCloseButton	= transform.FindChild("ButtonMissionClose").GetComponent<UIButton>();
		
		_easyMissionSprite			= transform.FindChild("TodayMission/TodayEasyMission/Sprite (MissionIcon)").GetComponent<UISprite>();
		_easyMissionTitle			= transform.FindChild("TodayMission/TodayEasyMission/Label (Title)").GetComponent<UILabel>();
		_easyMissionScript			= transform.FindChild("TodayMission/TodayEasyMission/Label (Content)").GetComponent<UILabel>();
		_easyMissionRewardTypeSprite= transform.FindChild("TodayMission/TodayEasyMission/Sprite (Icon_Goods)").GetComponent<UISprite>();
		_easyMissionRewardLabel		= transform.FindChild("TodayMission/TodayEasyMission/EasyMissionReward/Label (Goods)").GetComponent<UILabel>();
		_easyMissionProgressLabel	= transform.FindChild("TodayMission/TodayEasyMission/EasyMissionReward/Label (Progress)").GetComponent<UILabel>();
		_easyMissionGetRewardButton	= transform.FindChild("TodayMission/TodayEasyMission/ButtonEasyTodayMissionReward").GetComponent<UIButton>();
		_easyMissionCompleteSprite	= transform.FindChild("TodayMission/TodayEasyMission/Sprite (Ui_Completed)").GetComponent<UISprite>();
		
		_normalMissionSprite			= transform.FindChild("TodayMission/TodayNormalMission/Sprite (MissionIcon)").GetComponent<UISprite>();
		_normalMissionTitle				= transform.FindChild("TodayMission/TodayNormalMission/Label (Title)").GetComponent<UILabel>();
		_normalMissionScript			= transform.FindChild("TodayMission/TodayNormalMission/Label (Content)").GetComponent<UILabel>();
		_normalMissionRewardTypeSprite	= transform.FindChild("TodayMission/TodayNormalMission/Sprite (Icon_Goods)").GetComponent<UISprite>();
		_normalMissionRewardLabel		= transform.FindChild("TodayMission/TodayNormalMission/NormalMissionReward/Label (Goods)").GetComponent<UILabel>();
		_normalMissionProgressLabel		= transform.FindChild("TodayMission/TodayNormalMission/NormalMissionReward/Label (Progress)").GetComponent<UILabel>();
		_normalMissionGetRewardButton	= transform.FindChild("TodayMission/TodayNormalMission/ButtonNormalTodayMissionReward").GetComponent<UIButton>();
		_normalMissionCompleteSprite	= transform.FindChild("TodayMission/TodayNormalMission/Sprite (Ui_Completed)").GetComponent<UISprite>();
		
		_hardMissionSprite			= transform.FindChild("TodayMission/TodayHardMission/Sprite (MissionIcon)").GetComponent<UISprite>();
		_hardMissionTitle			= transform.FindChild("TodayMission/TodayHardMission/Label (Title)").GetComponent<UILabel>();
		_hardMissionScript			= transform.FindChild("TodayMission/TodayHardMission/Label (Content)").GetComponent<UILabel>();
		_hardMissionRewardTypeSprite= transform.FindChild("TodayMission/TodayHardMission/Sprite (Icon_Goods)").GetComponent<UISprite>();
		_hardMissionRewardLabel		= transform.FindChild("TodayMission/TodayHardMission/HardMissionReward/Label (Goods)").GetComponent<UILabel>();
		_hardMissionProgressLabel	= transform.FindChild("TodayMission/TodayHardMission/HardMissionReward/Label (Progress)").GetComponent<UILabel>();
		_hardMissionGetRewardButton	= transform.FindChild("TodayMission/TodayHardMission/ButtonHardTodayMissionReward").GetComponent<UIButton>();
		_hardMissionCompleteSprite	= transform.FindChild("TodayMission/TodayHardMission/Sprite (Ui_Completed)").GetComponent<UISprite>();

		// Loaded here so that CompletMissionCount has data before the panel is ever opened. Open
		// loads it again to pick up progress made since then.
		_currentMission		= MissionManager.Instance().GetMissionData();
		
		// Handlers are added with += in Awake, which Unity runs once per instance, so each click
		// reaches its handler once.
		UIEventListener.Get(_panelCloseButton.gameObject).onClick		+= ProcessCloseMissionPanelButton;
		UIEventListener.Get(_easyMissionGetRewardButton.gameObject).onClick	+= ProcessEasyReward;
		UIEventListener.Get(_normalMissionGetRewardButton.gameObject).onClick	+= ProcessNormalReward;
		UIEventListener.Get(_hardMissionGetRewardButton.gameObject).onClick	+= ProcessHardReward;
	}
	
	public void Open()
	{
		// Only the direct parent is searched, so the panel must stay a child of the object that
		// holds the MenuSceneManager.
		if (_menuSceneManager == null)
		{
			_menuSceneManager = transform.parent.GetComponent<MenuSceneManager>();
		}
		// Set before SetMission, whose final SetActive call uses it to show the panel.
		_isActive			= true;
		_currentMission		= MissionManager.Instance().GetMissionData();
		SetMission();
	}
	
	private void SetMission()
	{
		// Labels are rewritten on every redraw, so changed label text shows the next time the
		// panel opens or a reward is collected.
		SetLanguage();
		
		// One builder serves all three tiers and is emptied before each use.
		StringBuilder	progressBuilder	= new StringBuilder();
		
		// EasyMission
		if (int.Parse(ScriptManager.Instance.GetMissionDictionary(_currentMission.EasyIndex)["complete"]) <= _currentMission.EasyProgress)
		{
			// The target has been reached. If the reward is still unclaimed, the icon, amount and
			// collect button show; once claimed, only the completed stamp shows. Example: complete
			// "5" with EasyProgress 5 or more.
			if (_currentMission.EasyAlreadyReward == false)
			{
				_easyMissionRewardTypeSprite.gameObject.SetActive(true);
				_easyMissionRewardLabel.gameObject.SetActive(true);
				_easyMissionProgressLabel.gameObject.SetActive(false);
				_easyMissionGetRewardButton.gameObject.SetActive(true);
				_easyMissionCompleteSprite.gameObject.SetActive(false);
			}
			else
			{
				_easyMissionRewardTypeSprite.gameObject.SetActive(false);
				_easyMissionRewardLabel.gameObject.SetActive(false);
				_easyMissionProgressLabel.gameObject.SetActive(false);
				_easyMissionGetRewardButton.gameObject.SetActive(false);
				_easyMissionCompleteSprite.gameObject.SetActive(true);
			}
			// Emptied so that an old "x / y" text does not remain in the hidden label.
			_easyMissionProgressLabel.text	= string.Empty;
		}
		else
		{
			// Target not reached yet: the reward and the progress text stay visible, and there is
			// no collect button.
			_easyMissionRewardTypeSprite.gameObject.SetActive(true);
			_easyMissionRewardLabel.gameObject.SetActive(true);
			_easyMissionProgressLabel.gameObject.SetActive(true);
			_easyMissionGetRewardButton.gameObject.SetActive(false);
			_easyMissionCompleteSprite.gameObject.SetActive(false);
			
			// Example: EasyProgress 3 with complete "5" gives "3 / 5". The target is appended as
			// the raw dictionary string, not as the parsed number.
			progressBuilder.Remove(0, progressBuilder.Length);
			progressBuilder.Append(_currentMission.EasyProgress.ToString());
			progressBuilder.Append(" / ");
			progressBuilder.Append(ScriptManager.Instance.GetMissionDictionary(_currentMission.EasyIndex)["complete"]);
			_easyMissionProgressLabel.text	= progressBuilder.ToString();
		}
		
		// Icon, title and description are set after the visibility switch, whatever state the tier
		// is in.
		_easyMissionSprite.spriteName	= ScriptManager.Instance.GetMissionDictionary(_currentMission.EasyIndex)["icon"];
		_easyMissionTitle.text			= ScriptManager.Instance.GetMissionDictionary(_currentMission.EasyIndex)["title"];
		_easyMissionScript.text			= ScriptManager.Instance.GetMissionDictionary(_currentMission.EasyIndex)["script"];
		// The checks run in the order black, gold, red and the first match wins, so a type
		// containing both "gold" and "red" gets the gold icon. A type that matches none keeps the
		// sprite name from the last redraw or the prefab.
		if (ScriptManager.Instance.GetMissionDictionary(_currentMission.EasyIndex)["rewardType"].Contains("black"))
		{
			_easyMissionRewardTypeSprite.spriteName	= "Icon_BlackSoul";
		}
		else if (ScriptManager.Instance.GetMissionDictionary(_currentMission.EasyIndex)["rewardType"].Contains("gold"))
		{
			_easyMissionRewardTypeSprite.spriteName	= "Icon_Gold";
		}
		else if (ScriptManager.Instance.GetMissionDictionary(_currentMission.EasyIndex)["rewardType"].Contains("red"))
		{
			_easyMissionRewardTypeSprite.spriteName	= "Icon_RedSoul";
		}
		// This shows the dictionary's reward text. The amount actually granted on collection is
		// the fixed value in the matching reward handler.
		_easyMissionRewardLabel.text	= ScriptManager.Instance.GetMissionDictionary(_currentMission.EasyIndex)["reward"];
		
		// NormalMission
		if (int.Parse(ScriptManager.Instance.GetMissionDictionary(_currentMission.NormalIndex)["complete"]) <= _currentMission.NormalProgress)
		{
			// Same three-state rule as the easy tier, driven by NormalProgress and
			// NormalAlreadyReward.
			if (_currentMission.NormalAlreadyReward == false)
			{
				_normalMissionRewardTypeSprite.gameObject.SetActive(true);
				_normalMissionRewardLabel.gameObject.SetActive(true);
				_normalMissionProgressLabel.gameObject.SetActive(false);
				_normalMissionGetRewardButton.gameObject.SetActive(true);
				_normalMissionCompleteSprite.gameObject.SetActive(false);
			}
			else
			{
				_normalMissionRewardTypeSprite.gameObject.SetActive(false);
				_normalMissionRewardLabel.gameObject.SetActive(false);
				_normalMissionProgressLabel.gameObject.SetActive(false);
				_normalMissionGetRewardButton.gameObject.SetActive(false);
				_normalMissionCompleteSprite.gameObject.SetActive(true);
			}
			
			_normalMissionProgressLabel.text	= string.Empty;
		}
		else
		{
			_normalMissionRewardTypeSprite.gameObject.SetActive(true);
			_normalMissionRewardLabel.gameObject.SetActive(true);
			_normalMissionProgressLabel.gameObject.SetActive(true);
			_normalMissionGetRewardButton.gameObject.SetActive(false);
			_normalMissionCompleteSprite.gameObject.SetActive(false);
			
			// Emptied again because the easy tier may have left its progress text in the builder.
			progressBuilder.Remove(0, progressBuilder.Length);
			progressBuilder.Append(_currentMission.NormalProgress.ToString());
			progressBuilder.Append(" / ");
			progressBuilder.Append(ScriptManager.Instance.GetMissionDictionary(_currentMission.NormalIndex)["complete"]);
			_normalMissionProgressLabel.text	= progressBuilder.ToString();
		}
		
		_normalMissionSprite.spriteName	= ScriptManager.Instance.GetMissionDictionary(_currentMission.NormalIndex)["icon"];
		_normalMissionTitle.text			= ScriptManager.Instance.GetMissionDictionary(_currentMission.NormalIndex)["title"];
		_normalMissionScript.text			= ScriptManager.Instance.GetMissionDictionary(_currentMission.NormalIndex)["script"];
		if (ScriptManager.Instance.GetMissionDictionary(_currentMission.NormalIndex)["rewardType"].Contains("black"))
		{
			_normalMissionRewardTypeSprite.spriteName	= "Icon_BlackSoul";
		}
		else if (ScriptManager.Instance.GetMissionDictionary(_currentMission.NormalIndex)["rewardType"].Contains("gold"))
		{
			_normalMissionRewardTypeSprite.spriteName	= "Icon_Gold";
		}
		else if (ScriptManager.Instance.GetMissionDictionary(_currentMission.NormalIndex)["rewardType"].Contains("red"))
		{
			_normalMissionRewardTypeSprite.spriteName	= "Icon_RedSoul";
		}
		_normalMissionRewardLabel.text	= ScriptManager.Instance.GetMissionDictionary(_currentMission.NormalIndex)["reward"];
		
		// HardMission
		if (int.Parse(ScriptManager.Instance.GetMissionDictionary(_currentMission.HardIndex)["complete"]) <= _currentMission.HardProgress)
		{
			// Same three-state rule, driven by HardProgress and HardAlreadyReward.
			if (_currentMission.HardAlreadyReward == false)
			{
				_hardMissionRewardTypeSprite.gameObject.SetActive(true);
				_hardMissionRewardLabel.gameObject.SetActive(true);
				_hardMissionProgressLabel.gameObject.SetActive(false);
				_hardMissionGetRewardButton.gameObject.SetActive(true);
				_hardMissionCompleteSprite.gameObject.SetActive(false);
			}
			else
			{
				_hardMissionRewardTypeSprite.gameObject.SetActive(false);
				_hardMissionRewardLabel.gameObject.SetActive(false);
				_hardMissionProgressLabel.gameObject.SetActive(false);
				_hardMissionGetRewardButton.gameObject.SetActive(false);
				_hardMissionCompleteSprite.gameObject.SetActive(true);
			}
			
			_hardMissionProgressLabel.text	= string.Empty;
		}
		else
		{
			_hardMissionRewardTypeSprite.gameObject.SetActive(true);
			_hardMissionRewardLabel.gameObject.SetActive(true);
			_hardMissionProgressLabel.gameObject.SetActive(true);
			_hardMissionGetRewardButton.gameObject.SetActive(false);
			_hardMissionCompleteSprite.gameObject.SetActive(false);
			
			progressBuilder.Remove(0, progressBuilder.Length);
			progressBuilder.Append(_currentMission.HardProgress.ToString());
			progressBuilder.Append(" / ");
			progressBuilder.Append(ScriptManager.Instance.GetMissionDictionary(_currentMission.HardIndex)["complete"]);
			_hardMissionProgressLabel.text	= progressBuilder.ToString();
		}
		
		_hardMissionSprite.spriteName	= ScriptManager.Instance.GetMissionDictionary(_currentMission.HardIndex)["icon"];
		_hardMissionTitle.text			= ScriptManager.Instance.GetMissionDictionary(_currentMission.HardIndex)["title"];
		_hardMissionScript.text			= ScriptManager.Instance.GetMissionDictionary(_currentMission.HardIndex)["script"];
		if (ScriptManager.Instance.GetMissionDictionary(_currentMission.HardIndex)["rewardType"].Contains("black"))
		{
			_hardMissionRewardTypeSprite.spriteName	= "Icon_BlackSoul";
		}
		else if (ScriptManager.Instance.GetMissionDictionary(_currentMission.HardIndex)["rewardType"].Contains("gold"))
		{
			_hardMissionRewardTypeSprite.spriteName	= "Icon_Gold";
		}
		else if (ScriptManager.Instance.GetMissionDictionary(_currentMission.HardIndex)["rewardType"].Contains("red"))
		{
			_hardMissionRewardTypeSprite.spriteName	= "Icon_RedSoul";
		}
		_hardMissionRewardLabel.text	= ScriptManager.Instance.GetMissionDictionary(_currentMission.HardIndex)["reward"];
		
		// Resizes the three mission icons to the native size of their sprites, because the sprite
		// names may have changed above.
		_easyMissionSprite.MakePixelPerfect();
		_normalMissionSprite.MakePixelPerfect();
		_hardMissionSprite.MakePixelPerfect();
		
		// The panel is activated only after every label and sprite is filled, so it never appears
		// with the previous contents; a reply that comes after the panel was closed leaves it closed.
		this.gameObject.SetActive(_isActive);

		// Runs after every redraw, including the one after a reward is collected, so the menu's
		// mission notice follows the rewarded flags.
		_menuSceneManager.RefreshMissionNoti();
	}
	
	private void SetLanguage()
	{
		// Each text comes from ScriptManager's label table by number. All three collect buttons
		// and all three completed stamps get the same label.
		transform.FindChild("Label_InfoDayMission").GetComponent<UILabel>().text					= ScriptManager.Instance.GetLabel(99);
		transform.FindChild("TodayMission/TodayEasyMission/ButtonEasyTodayMissionReward/Label_Reward").GetComponent<UILabel>().text	= ScriptManager.Instance.GetLabel(188);
		transform.FindChild("TodayMission/TodayEasyMission/Sprite (Ui_Completed)/Label").GetComponent<UILabel>().text			= ScriptManager.Instance.GetLabel(188);
		transform.FindChild("TodayMission/TodayNormalMission/ButtonNormalTodayMissionReward/Label_Reward").GetComponent<UILabel>().text	= ScriptManager.Instance.GetLabel(188);
		transform.FindChild("TodayMission/TodayNormalMission/Sprite (Ui_Completed)/Label").GetComponent<UILabel>().text			= ScriptManager.Instance.GetLabel(188);
		transform.FindChild("TodayMission/TodayHardMission/ButtonHardTodayMissionReward/Label_Reward").GetComponent<UILabel>().text	= ScriptManager.Instance.GetLabel(188);
		transform.FindChild("TodayMission/TodayHardMission/Sprite (Ui_Completed)/Label").GetComponent<UILabel>().text			= ScriptManager.Instance.GetLabel(188);
	}
	
	
	/// <summary>
	/// Bound to the close button in Awake. Close does the same work without the click sound.
	/// </summary>
	private void ProcessCloseMissionPanelButton(GameObject go)
	{
		AudioManager.GetSharedInstance().PlaySoundWithName("button");
		this.gameObject.SetActive(false);
		_isActive	= false;
	}
	
	/// <summary>
	/// Callback for every Social.ReportProgress call here. It only logs the outcome and changes no
	/// state.
	/// </summary>
	private void HandleProgressReported(bool success)
	{
		NL.Log("HandleProgressReported : " + success);
	}
	
	/// <summary>
	/// Collects the easy reward, which is a fixed 300 black souls.
	/// </summary>
	private void ProcessEasyReward(GameObject go)
	{
		AudioManager.GetSharedInstance().PlaySoundWithName("button");
		// Only the exact string "false" takes the server path. Any other value counts as guest
		// mode and grants the reward locally.
		if (DefineManager.Instance().GetDefine(DefineType.GuestMode).ToString() == "false")
		{
			// API SERVER REQUSET
			WebServerManagerInstance.RequstDelegate request = () =>
			{
				// The request names only the difficulty level. It is built inside the delegate
				// handed to AsyncProcess together with the response handler.
				WebProtocol.ToServer.ClearMission req = new WebProtocol.ToServer.ClearMission();
				
				req.level = WebProtocol.DifficultLevel.Easy;
				
				return req;
			};
			
			WebServerManagerInstance.ResponseDelegate response = (WebProtocol.Response res) =>
			{
				// The response is cast with "as". If it is not a ClearMission, clearMission is null and
				// reading code throws.
				WebProtocol.ToClient.ClearMission clearMission = res as WebProtocol.ToClient.ClearMission;
				// SUCCESS
				if (clearMission.code == 0)
				{
					// Reached only on code 0. SetMission runs last so that it reads the rewarded
					// flag set just below and draws the completed stamp.
					GameInformationStorage.GetSharedInstance().AddBlackSoul(300);
					_currentMission.EasyAlreadyReward	= true;
					MissionManager.Instance().GetReward();
					GameInformationStorage.GetSharedInstance().ReloadData();
					_menuSceneManager.RefreshLabel();
					SetMission();
				}
				else
				{
					// Any nonzero code shows the connection-failure popup and skips the grant, so
					// the flag stays false and the collect button remains for another try.
					_menuSceneManager._popupManager.SetPopupType(PopupManager.PopupType.FailedToConnect, null);
				}
			};
			
			// Hands both delegates to the web server manager; this object's reward state changes
			// only when the response delegate is called.
			WebServerManagerInstance.Instance().AsyncProcess(request, response);
		}
		else
		{
			// Guest path: the same grant, flag, reload and redraw as a successful reply, with no
			// server round trip.
			GameInformationStorage.GetSharedInstance().AddBlackSoul(300);
			_currentMission.EasyAlreadyReward	= true;
			MissionManager.Instance().GetReward();
			GameInformationStorage.GetSharedInstance().ReloadData();
			_menuSceneManager.RefreshLabel();
			SetMission();
		}
		
		// Sits outside the response delegate, so it is reported on every collect click in both
		// modes, whatever code the server returns.
		if (Social.localUser.authenticated)
		{
			// Reports progress 1 toward the mission-clear achievement; HandleProgressReported only
			// logs the result.
			Social.ReportProgress("ACHIEVEMENT_ID_MISSION_CLEAR", 1, HandleProgressReported);
		}
	}
	
	/// <summary>
	/// Collects the normal reward, a fixed 600 gold, through the same server and guest paths as the
	/// easy tier.
	/// </summary>
	private void ProcessNormalReward(GameObject go)
	{
		AudioManager.GetSharedInstance().PlaySoundWithName("button");
		if (DefineManager.Instance().GetDefine(DefineType.GuestMode).ToString() == "false")
		{
			// API SERVER REQUSET
			WebServerManagerInstance.RequstDelegate request = () =>
			{
				WebProtocol.ToServer.ClearMission req = new WebProtocol.ToServer.ClearMission();
				
				// The Normal level is the only difference from the easy request.
				req.level = WebProtocol.DifficultLevel.Normal;
				
				return req;
			};
			
			WebServerManagerInstance.ResponseDelegate response = (WebProtocol.Response res) =>
			{
				WebProtocol.ToClient.ClearMission clearMission = res as WebProtocol.ToClient.ClearMission;
				// SUCCESS
				if (clearMission.code == 0)
				{
					// Grants gold instead of black souls; the rest of the success steps match the
					// easy tier.
					GameInformationStorage.GetSharedInstance().AddGold(600);
					_currentMission.NormalAlreadyReward	= true;
					MissionManager.Instance().GetReward();
					GameInformationStorage.GetSharedInstance().ReloadData();
					_menuSceneManager.RefreshLabel();
					SetMission();
				}
				else
				{
					_menuSceneManager._popupManager.SetPopupType(PopupManager.PopupType.FailedToConnect, null);
				}
			};
			
			WebServerManagerInstance.Instance().AsyncProcess(request, response);
		}
		else
		{
			// In guest mode only, the 600 gold is also reported as progress toward the gold
			// achievement, before the grant.
			if (Social.localUser.authenticated)
			{
				Social.ReportProgress("ACHIEVEMENT_ID_GOLD", 600, HandleProgressReported);
			}
			
			GameInformationStorage.GetSharedInstance().AddGold(600);
			_currentMission.NormalAlreadyReward	= true;
			MissionManager.Instance().GetReward();
			GameInformationStorage.GetSharedInstance().ReloadData();
			_menuSceneManager.RefreshLabel();
			SetMission();
		}
		
		if (Social.localUser.authenticated)
		{
			Social.ReportProgress("ACHIEVEMENT_ID_MISSION_CLEAR", 1, HandleProgressReported);
		}
	}
	
	/// <summary>
	/// Collects the hard reward, a fixed 3 red souls, with the same flow as the easy tier.
	/// </summary>
	private void ProcessHardReward(GameObject go)
	{
		AudioManager.GetSharedInstance().PlaySoundWithName("button");
		if (DefineManager.Instance().GetDefine(DefineType.GuestMode).ToString() == "false")
		{
			// API SERVER REQUSET
			WebServerManagerInstance.RequstDelegate request = () =>
			{
				WebProtocol.ToServer.ClearMission req = new WebProtocol.ToServer.ClearMission();
				
				req.level = WebProtocol.DifficultLevel.Hard;
				
				return req;
			};
			
			WebServerManagerInstance.ResponseDelegate response = (WebProtocol.Response res) =>
			{
				WebProtocol.ToClient.ClearMission clearMission = res as WebProtocol.ToClient.ClearMission;
				// SUCCESS
				if (clearMission.code == 0)
				{
					// Red souls are granted here; the flag, reload and redraw steps match the
					// other tiers.
					GameInformationStorage.GetSharedInstance().AddRedSoul(3);
					_currentMission.HardAlreadyReward	= true;
					MissionManager.Instance().GetReward();
					GameInformationStorage.GetSharedInstance().ReloadData();
					_menuSceneManager.RefreshLabel();
					SetMission();
				}
				else
				{
					_menuSceneManager._popupManager.SetPopupType(PopupManager.PopupType.FailedToConnect, null);
				}
			};
			
			WebServerManagerInstance.Instance().AsyncProcess(request, response);
		}
		else
		{
			GameInformationStorage.GetSharedInstance().AddRedSoul(3);
			_currentMission.HardAlreadyReward	= true;
			MissionManager.Instance().GetReward();
			GameInformationStorage.GetSharedInstance().ReloadData();
			_menuSceneManager.RefreshLabel();
			SetMission();
		}
		
		if (Social.localUser.authenticated)
		{
			Social.ReportProgress("ACHIEVEMENT_ID_MISSION_CLEAR", 1, HandleProgressReported);
		}
	}
	
	/// <summary>
	/// Counts the tiers whose target is reached and whose reward is still unclaimed. This is the
	/// same test SetMission uses to show a collect button. Example: easy done and unclaimed, normal
	/// done and claimed, hard below target gives 1.
	/// </summary>
	public int CompletMissionCount()
	{
		int	count	= 0;
		
		// int.Parse throws a FormatException if a tier's "complete" value is not an integer
		// string, and the same parse runs in SetMission.
		if ((int.Parse(ScriptManager.Instance.GetMissionDictionary(_currentMission.EasyIndex)["complete"]) <= _currentMission.EasyProgress)
			&& (_currentMission.EasyAlreadyReward == false))
		{
			++count;
		}
		
		if ((int.Parse(ScriptManager.Instance.GetMissionDictionary(_currentMission.NormalIndex)["complete"]) <= _currentMission.NormalProgress)
			&& (_currentMission.NormalAlreadyReward == false))
		{
			++count;
		}
		
		if ((int.Parse(ScriptManager.Instance.GetMissionDictionary(_currentMission.HardIndex)["complete"]) <= _currentMission.HardProgress)
			&& (_currentMission.HardAlreadyReward == false))
		{
			++count;
		}
		
		return count;
	}
	
	/// <summary>
	/// Returns the intended visibility flag, which can differ from the GameObject's active state
	/// while a redraw is pending.
	/// </summary>
	public bool IsActive()
	{
		return _isActive;
	}
	
	/// <summary>
	/// For callers outside the panel. Unlike the close button, it plays no sound. It clears the
	/// flag first, so any later SetMission keeps the panel hidden.
	/// </summary>
	public void Close()
	{
		_isActive	= false;
		this.gameObject.SetActive(false);
	}
}
