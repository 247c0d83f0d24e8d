/*
 * Shows and changes the weapon skin of the current character, keeping its state in a per-character
 * DefineManager value. A value of 1000 shows an equip button, 2000 shows the skin as equipped, and
 * any other value shows the lock and a buy button. Open finds the MenuSceneManager and fills the
 * panel through SetItemInfo, which SwitchCharacter repeats when the character changes. Buying
 * checks for 200 red souls and goes through a confirm popup. Outside guest mode it asks the web
 * server before setting the value to 1000 and spending the souls, and equipping toggles the value
 * between 1000 and 2000.
 */
using UnityEngine;

public class SkinPanelManager : MonoBehaviour {

	/// <summary>
	/// Found lazily in Open. The buy handlers use it, so Open must run before the buy button is
	/// clicked.
	/// </summary>
	private MenuSceneManager _menuSceneManager;
	private UISprite _skinSprite;
	private UILabel _skinNameLabel;
	private UILabel _skinTermsLabel;
	private UILabel _skinPriceLabel;
	private GameObject _unlockObject;
	private UILabel _unlockLabel;
	private UIButton _skinEquipButton;
	private UISprite _skinEquipSprite;
	private UIButton _skinBuyButton;


	private UILabel _titleLabel;
	private UILabel _subTitleLabel;

	void Awake()
	{
		_titleLabel = transform.FindChild ("Label_Skin").GetComponent<UILabel> ();
		_subTitleLabel = transform.FindChild ("Label").GetComponent<UILabel> ();
		_skinSprite = transform.FindChild ("Sprite (SkinItem)").GetComponent<UISprite> ();
		_skinNameLabel = transform.FindChild ("Label (SkinName)").GetComponent<UILabel> ();
		_skinTermsLabel = transform.FindChild ("Label (SkinTerms)").GetComponent<UILabel> ();
		_skinPriceLabel = transform.FindChild ("Label (SkinPrice)").GetComponent<UILabel> ();
		_unlockObject = transform.FindChild ("UI_Lock").gameObject;
		_unlockLabel = transform.FindChild ("UI_Lock/Label (GetSkinInfo)").GetComponent<UILabel> ();
		_skinBuyButton = transform.FindChild ("ButtonBuySkin").GetComponent<UIButton> ();
		_skinEquipButton = transform.FindChild ("ButtonEquipSwitch").GetComponent<UIButton> ();
		_skinEquipSprite = transform.FindChild ("Sprite (Ui_Equipped)").GetComponent<UISprite> ();

		// Registered once in Awake. Open and SwitchCharacter only refresh state and add no
		// listeners.
		UIEventListener.Get (_skinBuyButton.gameObject).onClick += ProcessBuySkin;
		UIEventListener.Get (_skinEquipButton.gameObject).onClick += ProcessEquipSkin;
	}


	public void Open()
	{
		if(_menuSceneManager == null){
			// The menu scene manager sits three levels above this panel in the hierarchy.
			_menuSceneManager = transform.parent.parent.parent.GetComponent<MenuSceneManager>();
		}

		SetItemInfo ();

		this.gameObject.SetActive (true);
	}

	private void SetItemInfo()
	{
		// Reads the skin value of whichever character is current, Amos or Andra, and every branch
		// below keys off it.
		int currentSkin = GameInformationStorage.GetSharedInstance().GetCurrentCharacterType () == CharacterType.Amos ? ((int)DefineManager.Instance().GetDefine(DefineType.SkinsAmosCharacter)) : ((int)DefineManager.Instance().GetDefine(DefineType.SkinsAndraCharacter));

		_skinSprite.spriteName = GameInformationStorage.GetSharedInstance().GetCurrentCharacterType () == CharacterType.Amos ? ("Ch0_WeaponSkin0") : ("Ch1_WeaponSkin0");

		// Owned but not equipped: the equip button shows its first sprite, and the equipped mark
		// and the buy button are hidden.
		if(currentSkin == 1000)
		{
			_unlockObject.SetActive(false);

			_skinEquipButton.normalSprite= "Btn_Equip01";
			_skinEquipButton.gameObject.SetActive(true);
			_skinEquipSprite.gameObject.SetActive(false);

			_skinBuyButton.gameObject.SetActive(false);
		}
		else if(currentSkin == 2000)
		{
			_unlockObject.SetActive(false);

			_skinEquipButton.normalSprite= "Btn_Equip02";
			_skinEquipButton.gameObject.SetActive(true);
			_skinEquipSprite.gameObject.SetActive(true);

			_skinBuyButton.gameObject.SetActive(false);
		}
		else
		{
			_unlockObject.SetActive(true);
			_skinEquipButton.gameObject.SetActive(false);
			_skinEquipSprite.gameObject.SetActive(false);
			_skinBuyButton.gameObject.SetActive(true);
		}

		SetLanguage ();
	}

	public void SwitchCharacter(){
		SetItemInfo ();
	}

	public void SetLanguage()
	{
		_titleLabel.text = ScriptManager.Instance.GetLabel(11);
		_skinNameLabel.text = GameInformationStorage.GetSharedInstance().GetCurrentCharacterType () == CharacterType.Amos ? ScriptManager.Instance.GetLabel(132) : ScriptManager.Instance.GetLabel(133);
		_unlockLabel.text = ScriptManager.Instance.GetLabel(186);
		if(GameInformationStorage.GetSharedInstance().GetCurrentCharacterType () == CharacterType.Amos)
		{
			// Label 187 carries an "aa" placeholder, which is replaced by the character's skin
			// value formatted with group separators; for example, 2000 becomes "2,000" in an
			// English culture.
			_skinTermsLabel.text = ScriptManager.Instance.GetLabel(187).Replace("aa", int.Parse(DefineManager.Instance().GetDefine(DefineType.SkinsAmosCharacter).ToString()).ToString("n0"));
		}
		else
		{
			_skinTermsLabel.text = ScriptManager.Instance.GetLabel(187).Replace("aa", int.Parse(DefineManager.Instance().GetDefine(DefineType.SkinsAndraCharacter).ToString()).ToString("n0"));
		}
		_subTitleLabel.text = ScriptManager.Instance.GetLabel(135);
		transform.FindChild ("ButtonBuySkin/Label_Buy").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(138);
	}

	private void ProcessBuySkin(GameObject sender)
	{
		AudioManager.GetSharedInstance().PlaySoundWithName ("button");
		string purchaseName = GameInformationStorage.GetSharedInstance().GetCurrentCharacterType () == CharacterType.Amos ? ScriptManager.Instance.GetLabel(132) : ScriptManager.Instance.GetLabel(133);
		// The popup receives BuySkin as its confirm callback, along with the skin name, the price
		// as the text "200" and the clicked button.
		_menuSceneManager._popupManager.SetPopupType(PopupManager.PopupType.BuySkin, BuySkin, purchaseName, "200", sender);
	}

	private void BuySkin(object sender)
	{
		// The 200 checked here must match the price passed in ProcessBuySkin and the amount that
		// UseRedSoul spends.
		if (GameInformationStorage.GetSharedInstance().IsHaveRedSoul(200) ){
			// The guest flag is compared as text, so only a value whose string is "false" takes
			// the server path, and anything else unlocks locally.
			if(DefineManager.Instance().GetDefine(DefineType.GuestMode).ToString() == "false") {
				WebServerManagerInstance.Instance().AsyncProcess(delegate() {
					WebProtocol.ToServer.BuySkin ts = new WebProtocol.ToServer.BuySkin();
					// The server index is one more than the CharacterType value, so the enum's
					// member with value 0 is sent as 1.
					ts.character_idx = (int)GameInformationStorage.GetSharedInstance().GetCurrentCharacterType() + 1;
					ts.skin_idx = 1;
					ts.progress = 0;
					return ts;
				}, (WebProtocol.Response res) =>
				{
					WebProtocol.ToClient.BuySkin tc = res as WebProtocol.ToClient.BuySkin;
					// Only a zero response code unlocks the skin. Souls are spent after the server
					// accepts, so a failed request leaves the balance untouched and shows the
					// connection popup.
					if(tc.code == 0) {
						if(GameInformationStorage.GetSharedInstance().GetCurrentCharacterType() == CharacterType.Amos) {
							DefineManager.Instance().SetDefine(DefineType.SkinsAmosCharacter, 1000);
						}
						else {
							DefineManager.Instance().SetDefine(DefineType.SkinsAndraCharacter, 1000);
						}
						
						_unlockObject.SetActive(false);
						_skinEquipButton.gameObject.SetActive(true);
						_skinEquipButton.normalSprite = "Btn_Equip01";
						_skinEquipSprite.gameObject.SetActive(false);
						
						_skinBuyButton.gameObject.SetActive(false);
						
						GameInformationStorage.GetSharedInstance().UseRedSoul(200);
						
						// ReloadData and RefreshLabel run last, after both the skin value and the
						// soul balance have changed.
						GameInformationStorage.GetSharedInstance().ReloadData();
						
						_menuSceneManager.RefreshLabel();
					}
					else{
						_menuSceneManager._popupManager.SetPopupType(PopupManager.PopupType.FailedToConnect);
					}
		          });

			}else{
                // Guest mode repeats the success steps without any server call.
                if (GameInformationStorage.GetSharedInstance().GetCurrentCharacterType() == CharacterType.Amos)
                {
                    DefineManager.Instance().SetDefine(DefineType.SkinsAmosCharacter, 1000);
                }
                else
                {
                    DefineManager.Instance().SetDefine(DefineType.SkinsAndraCharacter, 1000);
                }

                _unlockObject.SetActive(false);
                _skinEquipButton.gameObject.SetActive(true);
                _skinEquipButton.normalSprite = "Btn_Equip01";
                _skinEquipSprite.gameObject.SetActive(false);

                _skinBuyButton.gameObject.SetActive(false);

                GameInformationStorage.GetSharedInstance().UseRedSoul(200);

                GameInformationStorage.GetSharedInstance().ReloadData();

                _menuSceneManager.RefreshLabel();
            }
		}
		else
		{
			// When the player has fewer than 200 souls, the popup offers AddRedSoul instead of the
			// purchase.
			_menuSceneManager._popupManager.SetPopupType(PopupManager.PopupType.EnoughRedSoul, _menuSceneManager.AddRedSoul);
		}
	}

	private void ProcessEquipSkin(GameObject go)
	{
		AudioManager.GetSharedInstance().PlaySoundWithName ("button");
		
		if(GameInformationStorage.GetSharedInstance().GetCurrentCharacterType () == CharacterType.Amos)
		{
			// Equipping toggles the value: 1000 becomes 2000 with the equipped mark shown, and any
			// other value is reset to 1000 with the mark hidden.
			if((int)DefineManager.Instance().GetDefine(DefineType.SkinsAmosCharacter) == 1000)
			{
				DefineManager.Instance().SetDefine(DefineType.SkinsAmosCharacter, 2000);

				_skinEquipButton.normalSprite= "Btn_Equip02";
				_skinEquipSprite.gameObject.SetActive(true);
			}
			else
			{
				DefineManager.Instance().SetDefine(DefineType.SkinsAmosCharacter, 1000);

				_skinEquipButton.normalSprite = "Btn_Equip01";
				_skinEquipSprite.gameObject.SetActive(false);
			}
		}
		else
		{
			// The same toggle applies to the other character's value.
			if((int)DefineManager.Instance().GetDefine(DefineType.SkinsAndraCharacter) == 1000)
			{
				DefineManager.Instance().SetDefine(DefineType.SkinsAndraCharacter, 2000);
				
				_skinEquipButton.normalSprite= "Btn_Equip02";
				_skinEquipSprite.gameObject.SetActive(true);
			}
			else
			{
				DefineManager.Instance().SetDefine(DefineType.SkinsAndraCharacter, 1000);
				
				_skinEquipButton.normalSprite = "Btn_Equip01";
				_skinEquipSprite.gameObject.SetActive(false);
			}
		}
	}


	public void Close()
	{
		this.gameObject.SetActive (false);
	}
}
