/*
 * Drives the menu's dungeon difficulty panel. Awake reads how many paid tiers are unlocked,
 * highlights a button and binds each difficulty button either to a play handler or to a purchase
 * handler. Open and SetLanguage show the three difficulty buttons for the basic game type, or a
 * mode banner, best score and leaderboard button for wave and time-attack. A purchase checks the
 * red-soul balance and confirms through the menu's popup manager. It then goes through the web
 * server or, in guest mode, is applied locally; success persists the new open count and rebinds
 * handlers.
 */
using UnityEngine;
using System.Collections.Generic;

public class DungeonTypePanelManager : MonoBehaviour 
{
	/// <summary>
	/// Found lazily in Open by walking four parents up, and null until then. The play and buy
	/// handlers all call into it, so Open must run before any button is tapped.
	/// </summary>
	MenuSceneManager _menuSceneManager;
	
	List<UIButton> _dungeonTypeList = new List<UIButton>();
	UIButton _easyButton;
	UIButton _normalButton;
	UIButton _hardButton;
	UIButton _gameArcadeButton;
	
	UISprite _timeAttackSprite;
	UISprite _waveGameSprite;
	
	/// <summary>
	/// Red-soul cost of each purchasable tier: index 0 (300) unlocks normal, index 1 (500) unlocks
	/// hard.
	/// </summary>
	int[] _dungeonPrice = {300, 500};
	/// <summary>
	/// Number of paid tiers unlocked: 0 leaves only easy playable, 1 adds normal, 2 adds hard. It
	/// picks each button's click handler and is raised by the buy methods.
	/// </summary>
	int _openCount;
	
	void Awake()
	{
		// Children are found by exact name, so renaming any of these objects makes FindChild
		// return null and GetComponent throw.
		_timeAttackSprite = transform.FindChild("Sprite (TimeAttack)").GetComponent<UISprite>();
		_waveGameSprite = transform.FindChild("Sprite (WaveGame)").GetComponent<UISprite>();
		_easyButton = transform.FindChild("Button (easy)").GetComponent<UIButton>();
		_normalButton = transform.FindChild("Button (normal)").GetComponent<UIButton>();
		_hardButton = transform.FindChild("Button (hard)").GetComponent<UIButton>();
		_gameArcadeButton = transform.FindChild("Button (GameArcade)").GetComponent<UIButton>();
		
		_dungeonTypeList.Add(_easyButton);
		_dungeonTypeList.Add(_normalButton);
		_dungeonTypeList.Add(_hardButton);
		
		// The stored define is cast to int; this one value picks both the initially highlighted
		// button and the handler set below.
		_openCount = (int)DefineManager.Instance().GetDefine(DefineType.DungeonOpen);
		// The open count is cast straight to DungeonType, so the highlighted tier follows the
		// enum's numeric order.
		SetDungeonType((DungeonType)_openCount);
		
		// A locked tier's button gets a buy handler, so a tap offers a purchase instead of
		// starting a dungeon. Values outside 0 to 2 bind no difficulty handlers.
		switch(_openCount)
		{
			case 0:
				// With nothing bought, both the normal and hard buttons open the normal-tier
				// purchase; once it succeeds, BuyNormalDungeon rebinds hard to the hard-tier
				// purchase.
				UIEventListener.Get(_easyButton.gameObject).onClick += ProcessEasyDungeonButton;
				UIEventListener.Get(_normalButton.gameObject).onClick += ProcessBuyNormalDungeondButton;
				UIEventListener.Get(_hardButton.gameObject).onClick += ProcessBuyNormalDungeondButton;
			break;
			
			case 1:
				UIEventListener.Get(_easyButton.gameObject).onClick += ProcessEasyDungeonButton;
				UIEventListener.Get(_normalButton.gameObject).onClick += ProcessNormalDungeonButton;
				UIEventListener.Get(_hardButton.gameObject).onClick += ProcessBuyHardDungeonButton;
			break;
			
			case 2:
				UIEventListener.Get(_easyButton.gameObject).onClick += ProcessEasyDungeonButton;
				UIEventListener.Get(_normalButton.gameObject).onClick += ProcessNormalDungeonButton;
				UIEventListener.Get(_hardButton.gameObject).onClick += ProcessHardDungeonButton;
			break;
		}
		
		// Bound whatever the open count is; Open decides whether the button is visible.
		UIEventListener.Get(_gameArcadeButton.gameObject).onClick += ProcessLeaderboardButton;
		
		// Stores the same selection SetDungeonType has just stored.
		GameInformationStorage.GetSharedInstance().SetSelectedDungeonType((DungeonType)_openCount);
	}
	
	public void Open()
	{	
		// Cached after the first lookup; the panel has to sit exactly four levels below the
		// MenuSceneManager object for this to find it.
		if(_menuSceneManager == null)
		{
			_menuSceneManager = transform.parent.parent.parent.parent.GetComponent<MenuSceneManager>();
		}
		
		// Texts are refreshed on every open, so the score label shows the currently stored best
		// score.
		SetLanguage();
		gameObject.SetActive(true);
		// Basic mode shows the difficulty buttons; wave and time-attack hide them and show their
		// mode banner. Any other game type leaves visibility as it was.
		if(GameInformationStorage.GetSharedInstance().GetGameType() == Constants.GAME_TYPE.BASIC)
		{
			_easyButton.gameObject.SetActive(true);
			_normalButton.gameObject.SetActive(true);
			_hardButton.gameObject.SetActive(true);
			_gameArcadeButton.gameObject.SetActive(false);
			_timeAttackSprite.gameObject.SetActive(false);
			_waveGameSprite.gameObject.SetActive(false);
		}
		else if(GameInformationStorage.GetSharedInstance().GetGameType() == Constants.GAME_TYPE.WAVEGAME)
		{
			_easyButton.gameObject.SetActive(false);
			_normalButton.gameObject.SetActive(false);
			_hardButton.gameObject.SetActive(false);
			_waveGameSprite.gameObject.SetActive(true);
			_timeAttackSprite.gameObject.SetActive(false);
			
			// The leaderboard button is shown only while the platform social user is signed in.
			if(Social.localUser.authenticated)
			{
				_gameArcadeButton.gameObject.SetActive(true);
			}
			else
			{
				_gameArcadeButton.gameObject.SetActive(false);
			}
		}	
		else if(GameInformationStorage.GetSharedInstance().GetGameType() == Constants.GAME_TYPE.TIMEATTACK)
		{
			_easyButton.gameObject.SetActive(false);
			_normalButton.gameObject.SetActive(false);
			_hardButton.gameObject.SetActive(false);
			_timeAttackSprite.gameObject.SetActive(true);
			_waveGameSprite.gameObject.SetActive(false);
			
			// The event flag is compared as the string "true"; any other value gets the standard
			// time-attack banner. SetLanguage makes the same check for the title texts.
			if(DefineManager.Instance().GetDefine(DefineType.EventDungeon).ToString()  == "true")
			{
				_timeAttackSprite.spriteName = "Btn_EventMode";
			}
			else
			{
				_timeAttackSprite.spriteName = "Btn_TimeAttackMode";
			}
			
			if(Social.localUser.authenticated)
			{
				_gameArcadeButton.gameObject.SetActive(true);
			}
			else
			{
				_gameArcadeButton.gameObject.SetActive(false);
			}
		}	
	}
	
	public void SetLanguage()
	{
		if(GameInformationStorage.GetSharedInstance().GetGameType() == Constants.GAME_TYPE.BASIC)
		{
			// Basic mode needs only the title label, so the banner and score labels are hidden.
			transform.FindChild("Label (Title)").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(177);
			transform.FindChild("Sprite (Title)").gameObject.SetActive(false);
			transform.FindChild("Label (Score)").gameObject.SetActive(false);
			transform.FindChild("Label (HighScoreName)").gameObject.SetActive(false);
		}
		else if(GameInformationStorage.GetSharedInstance().GetGameType() == Constants.GAME_TYPE.WAVEGAME)
		{
			transform.FindChild("Sprite (Title)").gameObject.SetActive(true);
			transform.FindChild("Label (Score)").gameObject.SetActive(true);
			transform.FindChild("Label (HighScoreName)").gameObject.SetActive(true);
			
			transform.FindChild("Sprite (Title)/Label (DungeunName)").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(221);
			transform.FindChild("Label (Title)").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(218);
			transform.FindChild("Label (HighScoreName)").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(225);
			// The wave score is written with plain ToString, without the digit grouping the
			// time-attack score gets.
			transform.FindChild("Label (Score)").GetComponent<UILabel>().text = GameInformationStorage.GetSharedInstance().GetWaveScore().ToString();
						
			_gameArcadeButton.transform.FindChild("Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(226);
		}
		else if(GameInformationStorage.GetSharedInstance().GetGameType() == Constants.GAME_TYPE.TIMEATTACK)
		{
			transform.FindChild("Sprite (Title)").gameObject.SetActive(true);
			transform.FindChild("Label (Score)").gameObject.SetActive(true);
			transform.FindChild("Label (HighScoreName)").gameObject.SetActive(true);
			
			if(DefineManager.Instance().GetDefine(DefineType.EventDungeon).ToString()  == "true")
			{
				transform.FindChild("Sprite (Title)/Label (DungeunName)").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(245);
				transform.FindChild("Label (Title)").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(244);
			}
			else
			{
				transform.FindChild("Sprite (Title)/Label (DungeunName)").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(220);
				transform.FindChild("Label (Title)").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(219);
			}
			transform.FindChild("Label (HighScoreName)").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(225);
			// "n0" adds group separators and drops decimals, e.g. 12345 shows as "12,345" under an
			// English culture.
			transform.FindChild("Label (Score)").GetComponent<UILabel>().text = GameInformationStorage.GetSharedInstance().GetTimeAttackKillScore().ToString("n0");
			
			_gameArcadeButton.transform.FindChild("Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(226);
		}

		// Difficulty captions are set for every game type, including modes where Open hides these
		// buttons.
		transform.FindChild("Button (easy)/Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(109);
		transform.FindChild("Button (normal)/Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(110);
		transform.FindChild("Button (hard)/Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(111);
	}
	
	public void Close()
	{
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// The click sound plays even when signed out, but the leaderboard opens only for an
	/// authenticated user.
	/// </summary>
	void ProcessLeaderboardButton(GameObject sender)
	{
		AudioManager.GetSharedInstance().PlaySoundWithName("button");
		
		if(Social.localUser.authenticated)
		{
			Social.ShowLeaderboardUI();
		}
	}
	
	/// <summary>
	/// Each play handler highlights and stores its tier before asking the menu to open the dungeon,
	/// so the stored selection is already current. The panel's own gameObject is passed, not the
	/// tapped button.
	/// </summary>
	void ProcessEasyDungeonButton(GameObject go)
	{
		AudioManager.GetSharedInstance().PlaySoundWithName("button");
		SetDungeonType(DungeonType.Easy);
		_menuSceneManager.ProcessOpenDungeonButton(gameObject);
	}
	
	void ProcessNormalDungeonButton(GameObject go)
	{
		AudioManager.GetSharedInstance().PlaySoundWithName("button");
		SetDungeonType(DungeonType.Normal);
		_menuSceneManager.ProcessOpenDungeonButton(gameObject);
	}
	
	void ProcessHardDungeonButton(GameObject go)
	{
		AudioManager.GetSharedInstance().PlaySoundWithName("button");
		SetDungeonType(DungeonType.Hard);
		_menuSceneManager.ProcessOpenDungeonButton(gameObject);
	}
	
	/// <summary>
	/// Checks the balance against 300 before anything is spent. With enough souls, a BuyDungeon
	/// popup shows the price and tier name and calls BuyNormalDungeon on confirm. Otherwise a popup
	/// offering AddRedSoul appears.
	/// </summary>
	void ProcessBuyNormalDungeondButton(GameObject go)
	{
		if(GameInformationStorage.GetSharedInstance().IsHaveRedSoul(_dungeonPrice[0]) == true)
		{
			_menuSceneManager._popupManager.SetPopupType(PopupManager.PopupType.BuyDungeon, new PopupManager.EventHandler(BuyNormalDungeon),
														 _dungeonPrice[0].ToString("n0"), ScriptManager.Instance.GetLabel(110));
		}
		else
		{
			_menuSceneManager._popupManager.SetPopupType(PopupManager.PopupType.EnoughRedSoul, new PopupManager.EventHandler(_menuSceneManager.AddRedSoul));
		}
	}
	
	void BuyNormalDungeon(object obj)
	{
		// Disabled while the purchase runs so further taps can't start another one; both the
		// success and failure paths enable it again.
		_normalButton.isEnabled = false;
		
		// Only the exact string "false" takes the server path; any other guest-mode value applies
		// the purchase locally with no request.
		if(DefineManager.Instance().GetDefine(DefineType.GuestMode).ToString() == "false")
		{
			WebServerManagerInstance.Instance().AsyncProcess(()=>{
				return new WebProtocol.ToServer.BuyDungeon(){stage_level = 1};
			},
			(WebProtocol.Response res)=>{
				
				WebProtocol.ToClient.BuyDungeon response = res as WebProtocol.ToClient.BuyDungeon;
				
				// A zero code means the server accepted. Only then are souls deducted locally; any
				// other code costs nothing and shows the connection-failure popup.
				if(response.code == 0)
				{
					GameInformationStorage.GetSharedInstance().UseRedSoul(_dungeonPrice[0]);
					
					// Persisting the open count makes the next Awake bind handlers for one
					// unlocked tier.
					_openCount = 1;
					DefineManager.Instance().SetDefine(DefineType.DungeonOpen, _openCount);
					DefineManager.Instance().SetDefine(DefineType.Dungeon_Normal, "1");
					// Swaps handlers in place: normal now plays, and hard, which also pointed at
					// the normal purchase, now offers the hard purchase.
					UIEventListener.Get(_normalButton.gameObject).onClick -= ProcessBuyNormalDungeondButton;
					UIEventListener.Get(_normalButton.gameObject).onClick += ProcessNormalDungeonButton;
					UIEventListener.Get(_hardButton.gameObject).onClick -= ProcessBuyNormalDungeondButton;
					UIEventListener.Get(_hardButton.gameObject).onClick += ProcessBuyHardDungeonButton;
					// Sets idle sprites so normal reads as selected, matching the selection stored
					// below.
					_easyButton.normalSprite = "Btn_Easy01";
					_normalButton.normalSprite = "Btn_Normal03";
					_hardButton.normalSprite = "Btn_Hard01";
					
					GameInformationStorage.GetSharedInstance().SetSelectedDungeonType(DungeonType.Normal);
					_menuSceneManager.RefreshLabel();
				}
				else
				{
					_menuSceneManager._popupManager.SetPopupType(PopupManager.PopupType.FailedToConnect);
				}
				
				_normalButton.isEnabled = true;
			});
		}
		else
		{
			// Guest path: the same state changes as a server success, applied at once without a
			// request.
			GameInformationStorage.GetSharedInstance().UseRedSoul(_dungeonPrice[0]);
			
			_openCount = 1;
			DefineManager.Instance().SetDefine(DefineType.DungeonOpen, _openCount);
			DefineManager.Instance().SetDefine(DefineType.Dungeon_Normal, "1");
			UIEventListener.Get(_normalButton.gameObject).onClick -= ProcessBuyNormalDungeondButton;
			UIEventListener.Get(_normalButton.gameObject).onClick += ProcessNormalDungeonButton;
			UIEventListener.Get(_hardButton.gameObject).onClick -= ProcessBuyNormalDungeondButton;
			UIEventListener.Get(_hardButton.gameObject).onClick += ProcessBuyHardDungeonButton;
			_easyButton.normalSprite = "Btn_Easy01";
			_normalButton.normalSprite = "Btn_Normal03";
			_hardButton.normalSprite = "Btn_Hard01";
			
			GameInformationStorage.GetSharedInstance().SetSelectedDungeonType(DungeonType.Normal);
			_menuSceneManager.RefreshLabel();
			
			_normalButton.isEnabled = true;
		}
	}
	
	void ProcessBuyHardDungeonButton(GameObject go)
	{
		// Same flow as the normal purchase, using index 1 (500) and the hard tier's label, with
		// BuyHardDungeon as the confirm handler.
		if(GameInformationStorage.GetSharedInstance().IsHaveRedSoul(_dungeonPrice[1]) == true)
		{
			_menuSceneManager._popupManager.SetPopupType(PopupManager.PopupType.BuyDungeon, new PopupManager.EventHandler(BuyHardDungeon),
														 _dungeonPrice[1].ToString("n0"), ScriptManager.Instance.GetLabel(111));
		}
		else
		{
			_menuSceneManager._popupManager.SetPopupType(PopupManager.PopupType.EnoughRedSoul, new PopupManager.EventHandler(_menuSceneManager.AddRedSoul));
		}
	}
	
	void BuyHardDungeon(object obj)
	{
		// Mirrors BuyNormalDungeon for the hard tier; success sets the open count to 2 and turns
		// the hard button from buying to playing.
		_hardButton.isEnabled = false;
		
		if(DefineManager.Instance().GetDefine(DefineType.GuestMode).ToString() == "false")
		{
			WebServerManagerInstance.Instance().AsyncProcess(()=>{
				// stage_level names the tier being bought: 1 for normal, 2 for hard.
				return new WebProtocol.ToServer.BuyDungeon(){stage_level = 2};
			},
			(WebProtocol.Response res)=>{
				
				WebProtocol.ToClient.BuyDungeon response = res as WebProtocol.ToClient.BuyDungeon;
				
				if(response.code == 0)
				{
					GameInformationStorage.GetSharedInstance().UseRedSoul(_dungeonPrice[1]);
					
					_openCount = 2;
					DefineManager.Instance().SetDefine(DefineType.DungeonOpen, _openCount);
					DefineManager.Instance().SetDefine(DefineType.Dungeon_Hard, "1");
					// Only hard needs rebinding here, since normal already plays once the open
					// count is 1.
					UIEventListener.Get(_hardButton.gameObject).onClick -= ProcessBuyHardDungeonButton;
					UIEventListener.Get(_hardButton.gameObject).onClick += ProcessHardDungeonButton;
					_easyButton.normalSprite = "Btn_Easy01";
					_normalButton.normalSprite = "Btn_Normal01";
					_hardButton.normalSprite = "Btn_Hard03";
					
					GameInformationStorage.GetSharedInstance().SetSelectedDungeonType(DungeonType.Hard);
					_menuSceneManager.RefreshLabel();
				}
				else
				{
					_menuSceneManager._popupManager.SetPopupType(PopupManager.PopupType.FailedToConnect);
				}
				
				_hardButton.isEnabled = true;
			});
		}
		else
		{
			GameInformationStorage.GetSharedInstance().UseRedSoul(_dungeonPrice[1]);
			
			_openCount = 2;
			DefineManager.Instance().SetDefine(DefineType.DungeonOpen, _openCount);
			DefineManager.Instance().SetDefine(DefineType.Dungeon_Hard, "1");
			UIEventListener.Get(_hardButton.gameObject).onClick -= ProcessBuyHardDungeonButton;
			UIEventListener.Get(_hardButton.gameObject).onClick += ProcessHardDungeonButton;
			_easyButton.normalSprite = "Btn_Easy01";
			_normalButton.normalSprite = "Btn_Normal01";
			_hardButton.normalSprite = "Btn_Hard03";
			
			GameInformationStorage.GetSharedInstance().SetSelectedDungeonType(DungeonType.Hard);
			_menuSceneManager.RefreshLabel();
			
			_hardButton.isEnabled = true;
		}
	}
	
	/// <summary>
	/// Highlights one tier by giving its button the "03" sprite and the others "01". It sets both
	/// the button's idle sprite and its Background child, then stores the choice.
	/// </summary>
	void SetDungeonType(DungeonType type)
	{
        switch (type)
        {
            case DungeonType.Easy:
				_easyButton.normalSprite = "Btn_Easy03";
				_easyButton.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "Btn_Easy03";
	           
			    if(_openCount == 0)
			    {
				    _normalButton.normalSprite = "Btn_Normal01";
				    _hardButton.normalSprite = "Btn_Hard01";
					_normalButton.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "Btn_Normal01";
					_hardButton.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "Btn_Hard01";
			    }
			    else if(_openCount == 1)
			    {
				    _normalButton.normalSprite = "Btn_Normal01";
				    _hardButton.normalSprite = "Btn_Hard01";
					_normalButton.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "Btn_Normal01";
					_hardButton.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "Btn_Hard01";
			    }
				else
				{
				 	_normalButton.normalSprite = "Btn_Normal01";
				    _hardButton.normalSprite = "Btn_Hard01";
					_normalButton.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "Btn_Normal01";
					_hardButton.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "Btn_Hard01";
				}
            break;
            case DungeonType.Normal:
				_normalButton.normalSprite = "Btn_Normal03";
				_normalButton.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "Btn_Normal03";
				
			    // In the normal case, the easy and hard sprites are reset only when the open count
			    // is 1 or 2.
			    if(_openCount == 1)
			    {
				    _easyButton.normalSprite = "Btn_Easy01";
				    _hardButton.normalSprite = "Btn_Hard01";
					_easyButton.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "Btn_Easy01";
					_hardButton.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "Btn_Hard01";
			    }
			    else if(_openCount == 2)
			    {
				    _easyButton.normalSprite = "Btn_Easy01";
				    _hardButton.normalSprite = "Btn_Hard01";
					_easyButton.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "Btn_Easy01";
					_hardButton.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "Btn_Hard01";
			    }
				DefineManager.Instance();
            break;
            // Hard sets all three buttons whatever the open count.
            case DungeonType.Hard:
				_easyButton.normalSprite = "Btn_Easy01";
				_normalButton.normalSprite = "Btn_Normal01";
				_hardButton.normalSprite = "Btn_Hard03";
				_easyButton.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "Btn_Easy01";
				_normalButton.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "Btn_Normal01";
				_hardButton.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "Btn_Hard03";
            break;
        }
		
		// MakePixelPerfect resizes each background to the native pixel size of the sprite just
		// assigned.
		_easyButton.transform.FindChild("Background").GetComponent<UISprite>().MakePixelPerfect();
		_normalButton.transform.FindChild("Background").GetComponent<UISprite>().MakePixelPerfect();
		_hardButton.transform.FindChild("Background").GetComponent<UISprite>().MakePixelPerfect();

		// The choice goes into the shared GameInformationStorage, the same place the buy methods
		// write their new selection.
		GameInformationStorage.GetSharedInstance().SetSelectedDungeonType(type);
	}
}
