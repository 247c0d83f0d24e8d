/*
 * Shows one skill of the current character per page and lets the player buy it or raise its level
 * up to 10 with black soul. Open finds the MenuSceneManager three levels up, sets the title and
 * renders the page. A purchase goes from the buy button to a confirmation popup and then to
 * BuySkill, which asks the web server or, in guest mode, goes straight to SaveSkillShopping. That
 * method deducts the cost, writes the new level list into DefineManager, reloads GIS and redraws.
 * The skill lists in GIS are indexed by _currentIndex and are expected to hold three entries.
 */
using UnityEngine;

public class SkillPanelManager : MonoBehaviour {
	private MenuSceneManager _menuSceneManager;
	
	/// <summary>
	/// Shared storage fetched in Awake; every read of skill levels, attack values and black soul
	/// balance goes through it.
	/// </summary>
	private GameInformationStorage GIS;
	
	private UISprite _itemSprite;
	private UILabel _itemNameLabel;
	private UILabel _itemLevelLabel;
	private UISprite _itemMaxLevelSprite;
	private UISprite _itemConsumableSprite;
	private UILabel _itemScriptLabel_1;
	private UILabel _itemScriptLabel_2;
	private UILabel _itemScriptLabel_3;
	private UISprite _itemPriceTypeSprite;
	private UILabel _itemPriceLabel;
	private UIButton _itemBuyButton;
	private UIButton _itemEnchantButton;
	private UIButton _itemEvolveButton;
	private UISprite _itemLockSprite;
	
	private UILabel _pageLabel;
	private UIButton _backButton;
	private UIButton _nextButton;
	
	/// <summary>
	/// Zero-based page index. It stays within 0.._maxCount-1 because the back and next buttons are
	/// hidden at the ends, not because it is clamped.
	/// </summary>
	private int _currentIndex = 0;
	private int _maxCount = 3;
	
	/// <summary>
	/// Per-skill special values shown in the third description line; the Andra list is also sent to
	/// the server as spatk.
	/// </summary>
	private int[] _amosSkillSpecialList = {2, 2, 2};
	private int[] _andraSkillSpecialList = {1, 5, 2};

	void Awake() {
		GIS = GameInformationStorage.GetSharedInstance();
		
		_itemSprite = transform.FindChild("ItemInfo/Sprite (item)").GetComponent<UISprite>();
		_itemNameLabel = transform.FindChild("ItemInfo/Label (ItemName)").GetComponent<UILabel>();
		_itemLevelLabel = transform.FindChild("ItemInfo/Label (ItemLevel)").GetComponent<UILabel>();
		_itemMaxLevelSprite = transform.FindChild("ItemInfo/Sprite (Txt_Master)").GetComponent<UISprite>();
		_itemConsumableSprite = transform.FindChild("ItemInfo/Sprite (Txt_Spend)").GetComponent<UISprite>();
		_itemScriptLabel_1 = transform.FindChild("ItemInfo/Label (SpecialOptionTitle)").GetComponent<UILabel>();
		_itemScriptLabel_2 = transform.FindChild("ItemInfo/Label (AdditoryATK)").GetComponent<UILabel>();
		_itemScriptLabel_3 = transform.FindChild("ItemInfo/Label (SpecialOption)").GetComponent<UILabel>();
		_itemPriceTypeSprite = transform.FindChild("ItemInfo/Sprite (price_type)").GetComponent<UISprite>();
		_itemPriceLabel = transform.FindChild("ItemInfo/Label (price)").GetComponent<UILabel>();
		_itemBuyButton = transform.FindChild("Button (buy)").GetComponent<UIButton>();
		_itemLockSprite = transform.FindChild("Sprite (Ui_Lock)").GetComponent<UISprite>();
		
		_pageLabel = transform.FindChild("Label (ListPage)").GetComponent<UILabel>();
		
		_backButton = transform.FindChild("ButtonBackItem").GetComponent<UIButton>();
		_nextButton = transform.FindChild("ButtonNextItem").GetComponent<UIButton>();
		
		// Placeholder text until Open renders the page; the back button starts hidden because the
		// index starts at 0.
		_pageLabel.text = "0 / 3";
		_backButton.gameObject.SetActive(false);
		
		UIEventListener.Get(_itemBuyButton.gameObject).onClick += ProcessBuyItemButton;
		UIEventListener.Get(_backButton.gameObject).onClick += ProcessBackButton;
		UIEventListener.Get(_nextButton.gameObject).onClick += ProcessNextButton;
	}
	
	public void Open() {
		if(_menuSceneManager == null) {
			// The panel sits three levels below the object that holds MenuSceneManager.
			_menuSceneManager = transform.parent.parent.parent.GetComponent<MenuSceneManager>();	
		}
		
		SetLanguage();
		
		gameObject.SetActive(true);
		
		SetSkillInformation();
	}
	
	public void SetLanguage() {
		transform.FindChild("Label (Title)").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(176);
		
		SetSkillInformation();
	}
	
	/// <summary>
	/// Label ids are offset by the page: Amos uses 52 + index and Andra 55 + index, so Andra's
	/// second page (index 1) shows label 56 and sprite "Ch02_Skill02_UI". Replace swaps every
	/// capital "A" in the localized template for the number. The button state follows the level: 0
	/// shows the lock and buy text, 1 to 9 show the upgrade text with a price, and 10 or more
	/// disables the button and shows the master sprite with "-" as the price.
	/// </summary>
	private void SetSkillInformation() {
		// The page text is one-based: index 0 shows "1 / 3".
		_pageLabel.text = (_currentIndex + 1) + " / " + _maxCount;
		
		int skillLv = 0;
		
		if(GIS.GetCurrentCharacterType() == CharacterType.Amos) {
			skillLv = GIS.GetAmosSkillList()[_currentIndex]; 
			
			_itemSprite.spriteName = "Ch01_Skill0" + (_currentIndex + 1) + "_UI";
			_itemNameLabel.text = ScriptManager.Instance.GetLabel(52 + _currentIndex);
			_itemLevelLabel.text = "[f5ad1f]LV [f0ebdc]" + GIS.GetAmosSkillList()[_currentIndex];
			
			_itemScriptLabel_1.text = "[e0cb86]" + ScriptManager.Instance.GetLabel(96).Replace("A", GIS.GetAmosSkillAtk(_currentIndex).ToString());
			_itemScriptLabel_2.text = string.Empty;
			_itemScriptLabel_3.text = ScriptManager.Instance.GetLabel(97).Replace("A", _amosSkillSpecialList[_currentIndex].ToString());
		}
		else {
			skillLv = GIS.GetAndraSkillList()[_currentIndex]; 
			
			_itemSprite.spriteName = "Ch02_Skill0" + (_currentIndex + 1) + "_UI";
			_itemNameLabel.text = ScriptManager.Instance.GetLabel(55 + _currentIndex);
			_itemLevelLabel.text = "[f5ad1f]LV [f0ebdc]" + GIS.GetAndraSkillList()[_currentIndex];
			
			_itemScriptLabel_1.text = "[e0cb86]" + ScriptManager.Instance.GetLabel(96).Replace("A", GIS.GetAndraSkillAtk(_currentIndex).ToString());
			_itemScriptLabel_2.text = string.Empty;
			_itemScriptLabel_3.text = ScriptManager.Instance.GetLabel(97).Replace("A", _andraSkillSpecialList[_currentIndex].ToString());
		}
		
		// Resizes the widget to the new sprite's native size after spriteName changes.
		_itemSprite.MakePixelPerfect();
		
		_itemLevelLabel.gameObject.SetActive(true);
		_itemMaxLevelSprite.gameObject.SetActive(false);
		_itemConsumableSprite.gameObject.SetActive(false);
		
		_itemPriceTypeSprite.spriteName = "Icon_BlackSoul";
		_itemPriceTypeSprite.MakePixelPerfect();
		
		if(skillLv == 0) {
			_itemBuyButton.isEnabled = true;
			_itemLockSprite.gameObject.SetActive(true);
			_itemBuyButton.normalSprite = "Btn_Buy02";
			_itemBuyButton.transform.FindChild("Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(93);
			_itemPriceLabel.text = "[f0ebdc]" + GetPriceSkill(_currentIndex).ToString("n0");
		}
		else if(skillLv < 10) {
			_itemLockSprite.gameObject.SetActive(false);
			_itemBuyButton.isEnabled = true;
			_itemBuyButton.normalSprite = "Btn_Buy02";
			_itemBuyButton.transform.FindChild("Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(94);
			_itemPriceLabel.text = "[f0ebdc]" + GetPriceSkill(_currentIndex).ToString("n0");
		}
		else {
			_itemLockSprite.gameObject.SetActive(false);
			_itemBuyButton.isEnabled = false;
			_itemBuyButton.normalSprite = "Btn_Buy02";
			_itemBuyButton.transform.FindChild("Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(94);
			_itemPriceLabel.text = "[f0ebdc]-";
			
			_itemLevelLabel.gameObject.SetActive(false);
			_itemMaxLevelSprite.gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// Reads the level again at click time and picks a popup: a buy confirmation at level 0, an
	/// upgrade confirmation at levels 1 to 9, or the not-enough popup offering AddBlackSoul. At
	/// level 10 or more nothing opens. The balance check uses the same price that is shown.
	/// </summary>
	private void ProcessBuyItemButton(GameObject sender) {
		int skillLv = 0;
		if(GIS.GetCurrentCharacterType() == CharacterType.Amos) {
			skillLv = GIS.GetAmosSkillList()[_currentIndex];	
		}
		else {
			skillLv = GIS.GetAndraSkillList()[_currentIndex];
		}
		
		// Matches the name-label offsets used in SetSkillInformation.
		int skillNameScriptIndex = (GIS.GetCurrentCharacterType() == CharacterType.Amos) ? 52 : 55;
		skillNameScriptIndex += _currentIndex;
		
		if(skillLv == 0) {
			if(GIS.IsHaveBlackSoul(GetPriceSkill(_currentIndex))) {
				_menuSceneManager._popupManager.SetPopupType(PopupManager.PopupType.BuySkillForBlackSoul, BuySkill, GetPriceSkill(_currentIndex).ToString("n0"), ScriptManager.Instance.GetLabel(skillNameScriptIndex));	
			}
			else {
				_menuSceneManager._popupManager.SetPopupType(PopupManager.PopupType.EnoughBlackSoul, _menuSceneManager.AddBlackSoul);	
			}
		}
		else if(skillLv < 10) {
			
			if(GIS.IsHaveBlackSoul(GetPriceSkill(_currentIndex))) {
				_menuSceneManager._popupManager.SetPopupType(PopupManager.PopupType.EnchantSkillForBlackSoul, BuySkill, GetPriceSkill(_currentIndex).ToString("n0"), ScriptManager.Instance.GetLabel(skillNameScriptIndex));	
			}
			else {
				_menuSceneManager._popupManager.SetPopupType(PopupManager.PopupType.EnoughBlackSoul, _menuSceneManager.AddBlackSoul);	
			}
				
		}
	}
	
	/// <summary>
	/// Disables the buy button until a response arrives, so a second click cannot start another
	/// purchase. Only the exact define string "false" takes the server path; any other value skips
	/// the server.
	/// </summary>
	private void BuySkill(object obj) {
		_itemBuyButton.isEnabled = false;
		
		if(DefineManager.Instance().GetDefine(DefineType.GuestMode).ToString() == "false") {
			WebServerManagerInstance wsm = WebServerManagerInstance.Instance();
			WebServerManagerInstance.RequstDelegate requstDelegate = 
				delegate() {
					WebProtocol.ToServer.BuySkill s = new WebProtocol.ToServer.BuySkill();
					// Server indexes are one-based. For Amos, atk is 2^index, so skill index 2
					// sends 4.
					s.character_idx = (int)GIS.GetCurrentCharacterType() + 1;
					s.skill_idx = _currentIndex + 1;
					
					if(GIS.GetCurrentCharacterType() == CharacterType.Amos) {
						s.atk = (int)System.Math.Pow(2, _currentIndex); //공격력.
						s.spatk = 1; //특수 공격력
					}
					else {
						s.atk = (int)System.Math.Pow(3, _currentIndex); //공격력.
						s.spatk = _andraSkillSpecialList[_currentIndex]; //특수 공격력
					}
					return s;
				};
		
			WebServerManagerInstance.ResponseDelegate responseDelegate = 
				delegate(WebProtocol.Response res) {
					// Only code 0 saves the purchase; any other code shows the connection-failure
					// popup, and no black soul is spent.
					WebProtocol.ToClient.BuySkill r = res as WebProtocol.ToClient.BuySkill;
					_itemBuyButton.isEnabled = true;
					if(r.code == 0) {
						SaveSkillShopping();
					}
					else {
						_menuSceneManager._popupManager.SetPopupType(PopupManager.PopupType.FailedToConnect);
					}
				};
			wsm.AsyncProcess(requstDelegate, responseDelegate);
		}
		else {
			_itemBuyButton.isEnabled = true;
			SaveSkillShopping();
		}
		
	}
	
	/// <summary>
	/// The price is deducted before the lists are rebuilt, because GetPriceSkill reads the current
	/// level. Example: Amos skill 0 at level 2 costs 500*9+500 = 5000, and the stored string
	/// becomes "3, b, c". The ", " separator is added only after the first two entries, so the
	/// format assumes three skills.
	/// </summary>
	private void SaveSkillShopping() {
		GIS.UseBlackSoul(GetPriceSkill(_currentIndex));
		
		string tempStr = string.Empty;
		
		if(GIS.GetCurrentCharacterType() == CharacterType.Amos) {
			for(int i = 0; i < GIS.GetAmosSkillList().Count; i++) {
				if(i == _currentIndex)
					tempStr += (GIS.GetAmosSkillList()[i] + 1).ToString();
				else
					tempStr += GIS.GetAmosSkillList()[i].ToString();
					
				if(i < 2) {
					tempStr += ", ";	
				}
			}
							
			DefineManager.Instance().SetDefine(DefineType.SkillAmos, tempStr);
		}
		else {
			for(int i = 0; i < GIS.GetAndraSkillList().Count; i++) {
				if(i == _currentIndex)
					tempStr += (GIS.GetAndraSkillList()[i] + 1).ToString();
				else
					tempStr += GIS.GetAndraSkillList()[i].ToString();
					
				if(i < 2) {
					tempStr += ", ";	
				}
			}
							
			DefineManager.Instance().SetDefine(DefineType.SkillAndra, tempStr);
		}
		
		// GIS is reloaded before the redraw and the achievement count below, so both see the new
		// level.
		GIS.ReloadData();
		
		_menuSceneManager.RefreshLabel();
		
		SetSkillInformation();
		
		// Counts skills above level 0 across both characters. Progress is reported only when all
		// six are learned and the user is authenticated, and it is reported again on every later
		// purchase.
		int learnedSkillCount = 0;
		for(int i=0;i<GIS.GetAmosSkillList().Count;i++)
		{
			if(GIS.GetAmosSkillList()[i] > 0) learnedSkillCount++;
		}
		for(int i=0;i<GIS.GetAndraSkillList().Count;i++)
		{
			if(GIS.GetAndraSkillList()[i] > 0) learnedSkillCount++;
		}
		
		if(learnedSkillCount == 6)
		{
			if(Social.localUser.authenticated)
			{
				Social.ReportProgress(
				"YOUR_ACHIEVEMENT_ID",
				100.0f,HandleProgressReported);	
			}
		}
	}	

	/// <summary>
	/// Receives the result of the achievement report and only logs it.
	/// </summary>
	private void HandleProgressReported(bool success) {
		NL.Log("HandleProgressReported : "+success);
	}		
	
	public void Close() {
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Redraws the same page index for the newly selected character.
	/// </summary>
	public void SwitchCharacter() {
		SetSkillInformation();
	}
	
	/// <summary>
	/// Decrementing is unguarded; this button is visible only when the index is above 0.
	/// </summary>
	private void ProcessBackButton(GameObject go) {
		AudioManager.GetSharedInstance().PlaySoundWithName("button");
		
		_currentIndex--;
		if(_currentIndex == 0) {
			_backButton.gameObject.SetActive(false);
		}
		else {
			_nextButton.gameObject.SetActive(true);
		}
		
		SetSkillInformation();
	}
	
	/// <summary>
	/// Hides next on reaching the last page (_maxCount - 1) and otherwise shows back.
	/// </summary>
	private void ProcessNextButton(GameObject go) {
		AudioManager.GetSharedInstance().PlaySoundWithName("button");
		
		_currentIndex++;
		if(_currentIndex == (_maxCount - 1)) {
			_nextButton.gameObject.SetActive(false);
		}
		else {
			_backButton.gameObject.SetActive(true);
		}
		
		SetSkillInformation();
	}

	/// <summary>
	/// The price is base * (level + 1)^2 + base. The bases are 500, 800 and 1200 for Amos and 300,
	/// 600 and 800 for Andra, and any index other than 0 or 1 uses the third. Example: Andra index
	/// 1 at level 3 costs 600*16+600 = 10200.
	/// </summary>
	private int GetPriceSkill(int index) {
		if(GIS.GetCurrentCharacterType() == CharacterType.Amos) {
			if(index == 0)
				return (int)(500f * Mathf.Pow(GIS.GetAmosSkillList()[0] + 1, 2f) + 500f);
			else if(index == 1)
				return (int)(800f * Mathf.Pow(GIS.GetAmosSkillList()[1] + 1, 2f) + 800f);
			return (int)(1200f * Mathf.Pow(GIS.GetAmosSkillList()[2] + 1, 2f) + 1200f);
		}
		else {
			if(index == 0)
				return (int)(300f * Mathf.Pow(GIS.GetAndraSkillList()[0] + 1, 2f) + 300f);
			else if(index == 1)
				return (int)(600f * Mathf.Pow(GIS.GetAndraSkillList()[1] + 1, 2f) + 600f);
			return (int)(800f * Mathf.Pow(GIS.GetAndraSkillList()[2] + 1, 2f) + 800f);
		}
	}
}
