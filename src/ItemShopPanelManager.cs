/*
 * Drives a four-tab shop panel for weapons, angels, skills and misc items. Open or a tab tap picks
 * the tab and slot, and SetItemInfo redraws that slot's icon, name, level, stars, texts, equip
 * state and price from GameInformationStorage. The buy and equip buttons then act on that slot
 * through a PopupManager confirmation, the enchant panel, or EvolveWeapon directly. Outside guest
 * mode, each purchase waits for a server reply before saving locally. Saving rewrites a stored
 * list through DefineManager as a comma-separated string, calls GIS.ReloadData, refreshes the menu
 * labels and redraws. _currentType and _currentIndex are the state shared by the draw, paging and
 * purchase methods.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Must sit three transforms below the object carrying MenuSceneManager, and its children must
/// match the paths used in Awake.
/// </summary>
public class ItemShopPanelManager : MonoBehaviour {

	/// <summary>
	/// Filled lazily by Start or Open from the transform three levels up. Supplies the popup
	/// manager, evolve panel, character preview and label refresh.
	/// </summary>
	private MenuSceneManager _menuSceneManager;
	/// <summary>
	/// Set only in Start from the menu scene manager. The weapon and angel enchant paths in
	/// ProcessBuyItemButton rely on Start having run first.
	/// </summary>
	private EnchantPanelManager _enchantPanelManager;
	
	/// <summary>
	/// Shared storage read for every level, ownership and currency check. After each DefineManager
	/// write, ReloadData must be called before a redraw can see the change.
	/// </summary>
	private GameInformationStorage GIS;
	/// <summary>
	/// Starts at the enum's default value and is not reset by Close, so Open reopens the last tab
	/// used.
	/// </summary>
	private ItemShopType _currentType;
	
	private UIButton _weaponButton;
	private UIButton _angelButton;
	private UIButton _skillButton;
	private UIButton _miscButton;
	
	private UISprite _itemSprite;
	private UILabel _itemNameLabel;
	private UILabel _itemLevelLabel;
	private UISprite _itemMaxLevelSprite;
	private UISprite _itemConsumableSprite;
	/// <summary>
	/// Ten star objects. Weapon and angel slots show _currentIndex + 1 of them; the skill and misc
	/// tabs hide all ten.
	/// </summary>
	private List<GameObject> _itemRankList;

	/// <summary>
	/// Three free text lines whose content depends on the tab: a title, an attack or description
	/// line, and a special option line.
	/// </summary>
	private UILabel _itemScriptLabel_1;
	private UILabel _itemScriptLabel_2;
	private UILabel _itemScriptLabel_3;

	private UIButton _itemEquipButton;
	private UISprite _itemEquipSprite;
	private UISprite _itemPriceTypeSprite;
	private UILabel _itemPriceLabel;
	private UIButton _itemBuyButton;
	private UISprite _itemLockSprite;
	
	private UILabel _pageLabel;
	private UIButton _backButton;
	private UIButton _nextButton;
	/// <summary>
	/// Zero-based slot within the tab. The paging buttons keep it between 0 and _maxCount - 1.
	/// </summary>
	private int _currentIndex;
	/// <summary>
	/// Slot count of the current tab: 3 for skills, 10 otherwise.
	/// </summary>
	private int _maxCount;

	/// <summary>
	/// Indexed by misc slot, ten entries. Each effect object is added twice, so slots 0 and 1 share
	/// one object, 2 and 3 the next, and so on. Only odd slots ever turn theirs on.
	/// </summary>
	private List<GameObject> _miscEffectList;

	/// <summary>
	/// Numbers substituted for "A" in label 97, one per skill slot 0 to 2, for the Amos hero.
	/// </summary>
	private int[] _amosSkillSpecialList = new int[]{2, 2, 2};
	/// <summary>
	/// The same substitution values for the other hero's three skill slots.
	/// </summary>
	private int[] _andraSkillSpecialList = new int[]{1, 5, 2};

	/// <summary>
	/// Purchase price per weapon slot. The buy and save code pays slots 5 and 9 in red soul and
	/// every other slot in gold.
	/// </summary>
	private int[] _weaponPrice = new int[]{0, 1800, 5040, 10800, 18000, 140, 85000, 160000, 320000, 480};
	/// <summary>
	/// Price charged when a weapon at level 999 is evolved, with the same red soul and gold split
	/// by slot.
	/// </summary>
	private int[] _weaponEvolvePrice = new int[]{10, 1800, 5040, 10800, 18000, 140, 85000, 160000, 320000, 480};
	/// <summary>
	/// Angel purchase price per slot, again red soul for slots 5 and 9 and gold elsewhere.
	/// </summary>
	private int[] _angelPrice = new int[]{0, 2400, 5640, 11400, 19200, 180, 95000, 180000, 350000, 540};
	/// <summary>
	/// Misc base prices. Odd slots charge this fixed amount in red soul. Even slots use it in the
	/// gold formula base * count^k + base.
	/// </summary>
	private int[] _miscPrice = new int[]{25, 10, 300, 50, 3000, 100, 3000, 100, 3000, 100};

	/// <summary>
	/// Z rotation for the non-Amos hero's weapon icon. SetItemInfo resets the rotation before each
	/// redraw so it does not carry into other tabs.
	/// </summary>
	private Vector3 _andraWeaponSpirteRotation = new Vector3(0f, 0f, 315f);
	
	// Use this for initialization
	void Awake () {
		// Each lookup below relies on the child path existing. FindChild returns null for a
		// renamed child, and the chained GetComponent call then throws.
		GIS = GameInformationStorage.GetSharedInstance ();
		_weaponButton = transform.FindChild ("TapButton/ButtonEquipTab").GetComponent<UIButton> ();
		_angelButton = transform.FindChild ("TapButton/ButtonAngelTab").GetComponent<UIButton> ();
		_skillButton = transform.FindChild ("TapButton/ButtonSkillTab").GetComponent<UIButton> ();
		_miscButton = transform.FindChild ("TapButton/ButtonPotionTab").GetComponent<UIButton> ();

		_itemSprite = transform.FindChild ("ItemInfo/Sprite (item)").GetComponent<UISprite> ();
		_itemNameLabel = transform.FindChild ("ItemInfo/Label (ItemName)").GetComponent<UILabel> ();
		_itemLevelLabel = transform.FindChild ("ItemInfo/Label (ItemLevel)").GetComponent<UILabel> ();
		_itemMaxLevelSprite = transform.FindChild ("ItemInfo/Sprite (Txt_Master)").GetComponent<UISprite> ();
		_itemConsumableSprite = transform.FindChild ("ItemInfo/Sprite (Txt_Spend)").GetComponent<UISprite> ();
		_itemRankList = new List<GameObject> ();
		// Star0 to Star9 are gathered in order so a slot index can address them directly, and all
		// start hidden.
		for (int i = 0; i < 10; i ++) {
			_itemRankList.Add (transform.FindChild ("ItemInfo/StarObject/Star" + i.ToString ()).gameObject);
			_itemRankList [i].SetActive (false);
		}

		_itemScriptLabel_1 = transform.FindChild ("ItemInfo/Label (SpecialOptionTitle)").GetComponent<UILabel> ();
		_itemScriptLabel_2 = transform.FindChild ("ItemInfo/Label (AdditoryATK)").GetComponent<UILabel> ();
		_itemScriptLabel_3 = transform.FindChild ("ItemInfo/Label (SpecialOption)").GetComponent<UILabel> ();

		_itemEquipButton = transform.FindChild ("ButtonEquip").GetComponent<UIButton> ();
		_itemEquipSprite = transform.FindChild ("ItemInfo/Sprite (Equip_Sprite)").GetComponent<UISprite> ();
		_itemPriceTypeSprite = transform.FindChild ("ItemInfo/Sprite (price_type)").GetComponent<UISprite> ();
		_itemPriceLabel = transform.FindChild ("ItemInfo/Label (price)").GetComponent<UILabel> ();
		_itemBuyButton = transform.FindChild ("Button (buy)").GetComponent<UIButton> ();
		_itemLockSprite = transform.FindChild ("Sprite (Ui_Lock)").GetComponent<UISprite> ();

		_pageLabel = transform.FindChild ("Label (ListPage)").GetComponent<UILabel> ();
		_backButton = transform.FindChild ("ButtonBackItem").GetComponent<UIButton> ();
		_nextButton = transform.FindChild ("ButtonNextItem").GetComponent<UIButton> ();

		// Each effect is added twice so a misc slot index maps straight to an entry, with pairs of
		// slots sharing one object.
		_miscEffectList = new List<GameObject> ();
		_miscEffectList.Add (transform.FindChild ("UI_GrailEffect").gameObject);
		_miscEffectList.Add (transform.FindChild ("UI_GrailEffect").gameObject);
		_miscEffectList.Add (transform.FindChild ("UI_StonEffect").gameObject);
		_miscEffectList.Add (transform.FindChild ("UI_StonEffect").gameObject);
		_miscEffectList.Add (transform.FindChild ("UI_HeartEffect").gameObject);
		_miscEffectList.Add (transform.FindChild ("UI_HeartEffect").gameObject);
		_miscEffectList.Add (transform.FindChild ("UI_BookEffect").gameObject);
		_miscEffectList.Add (transform.FindChild ("UI_BookEffect").gameObject);
		_miscEffectList.Add (transform.FindChild ("UI_ScrollEffect").gameObject);
		_miscEffectList.Add (transform.FindChild ("UI_ScrollEffect").gameObject);

		// Handlers are subscribed once here, since Awake runs once per instance, so clicks never
		// fire a handler twice.
		UIEventListener.Get (_weaponButton.gameObject).onClick += ProcessWeaponTapButton;
		UIEventListener.Get (_angelButton.gameObject).onClick += ProcessAngelTapButton;
		UIEventListener.Get (_skillButton.gameObject).onClick += ProcessSkillTapButton;
		UIEventListener.Get (_miscButton.gameObject).onClick += ProcessMiscTapButton;

		UIEventListener.Get (_itemEquipButton.gameObject).onClick += ProcessEquipButton;
		UIEventListener.Get (_itemBuyButton.gameObject).onClick += ProcessBuyItemButton;

		UIEventListener.Get (_backButton.gameObject).onClick += ProcessBackButton;
		UIEventListener.Get (_nextButton.gameObject).onClick += ProcessNextButton;
	}

	/// <summary>
	/// Open may have filled the manager already if the panel was opened before its first active
	/// frame, hence the null check.
	/// </summary>
	void Start () {
		if (_menuSceneManager == null) {
			_menuSceneManager = transform.parent.parent.parent.GetComponent<MenuSceneManager> ();
		}
		// Assumes _menuSceneManager was found; without it this line throws and the enchant panel
		// stays unset.
		_enchantPanelManager = _menuSceneManager._enchantPanelManager;
	}
	
	/// <summary>
	/// Resolves the manager here too, because Open can run before Start while the object is still
	/// inactive.
	/// </summary>
	public void Open () {
		if (_menuSceneManager == null) {
			_menuSceneManager = transform.parent.parent.parent.GetComponent<MenuSceneManager> ();
		}
		
		// SetLanguage already redraws with the stored slot. OpenTap then re-reads the slot for the
		// stored tab and redraws again, and only after that is the panel made visible.
		SetLanguage ();
		OpenTap (_currentType);
		this.gameObject.SetActive (true);
	}

	/// <summary>
	/// Reapplies the localized tab captions and the equip caption, colours the tab matching
	/// _currentType with (1, 0.89, 0.15) and the other three with (0.9, 0.82, 0.54), and redraws
	/// the current slot.
	/// </summary>
	public void SetLanguage () {
		if (_currentType == ItemShopType.Weapon) {
			_weaponButton.transform.FindChild ("Label").GetComponent<UILabel>().color = new Color(1f, 0.89f, 0.15f);
			_angelButton.transform.FindChild ("Label").GetComponent<UILabel>().color = new Color(0.9f, 0.82f, 0.54f);
			_skillButton.transform.FindChild ("Label").GetComponent<UILabel>().color = new Color(0.9f, 0.82f, 0.54f);
			_miscButton.transform.FindChild ("Label").GetComponent<UILabel>().color = new Color(0.9f, 0.82f, 0.54f);
			
			// Captions are the same in every branch; only the colours differ by tab.
			_weaponButton.transform.FindChild ("Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel (16);
			_angelButton.transform.FindChild ("Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel (17);
			_skillButton.transform.FindChild ("Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel (18);
			_miscButton.transform.FindChild ("Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel (19);
		} else if (_currentType == ItemShopType.Angel) {
			_weaponButton.transform.FindChild ("Label").GetComponent<UILabel>().color = new Color(0.9f, 0.82f, 0.54f);
			_angelButton.transform.FindChild ("Label").GetComponent<UILabel>().color = new Color(1f, 0.89f, 0.15f);
			_skillButton.transform.FindChild ("Label").GetComponent<UILabel>().color = new Color(0.9f, 0.82f, 0.54f);
			_miscButton.transform.FindChild ("Label").GetComponent<UILabel>().color = new Color(0.9f, 0.82f, 0.54f);
	
			_weaponButton.transform.FindChild ("Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel (16);
			_angelButton.transform.FindChild ("Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel (17);
			_skillButton.transform.FindChild ("Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel (18);
			_miscButton.transform.FindChild ("Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel (19);		} else if (_currentType == ItemShopType.Skill) {
			_weaponButton.transform.FindChild ("Label").GetComponent<UILabel>().color = new Color(0.9f, 0.82f, 0.54f);
			_angelButton.transform.FindChild ("Label").GetComponent<UILabel>().color = new Color(0.9f, 0.82f, 0.54f);
			_skillButton.transform.FindChild ("Label").GetComponent<UILabel>().color = new Color(1f, 0.89f, 0.15f);
			_miscButton.transform.FindChild ("Label").GetComponent<UILabel>().color = new Color(0.9f, 0.82f, 0.54f);
	
			_weaponButton.transform.FindChild ("Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel (16);
			_angelButton.transform.FindChild ("Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel (17);
			_skillButton.transform.FindChild ("Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel (18);
			_miscButton.transform.FindChild ("Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel (19);
		} else if (_currentType == ItemShopType.Misc) {
			_weaponButton.transform.FindChild ("Label").GetComponent<UILabel>().color = new Color(0.9f, 0.82f, 0.54f);
			_angelButton.transform.FindChild ("Label").GetComponent<UILabel>().color = new Color(0.9f, 0.82f, 0.54f);
			_skillButton.transform.FindChild ("Label").GetComponent<UILabel>().color = new Color(0.9f, 0.82f, 0.54f);
			_miscButton.transform.FindChild ("Label").GetComponent<UILabel>().color = new Color(1f, 0.89f, 0.15f);
	
			_weaponButton.transform.FindChild ("Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel (16);
			_angelButton.transform.FindChild ("Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel (17);
			_skillButton.transform.FindChild ("Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel (18);
			_miscButton.transform.FindChild ("Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel (19);
		}
		
		// The equip button caption does not depend on the tab.
		_itemEquipButton.transform.FindChild ("Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel (78);

		SetItemInfo ();
	}

	/// <summary>
	/// Resets the character preview, switches the tab, chooses the starting slot, restyles the
	/// tabs, sets the paging buttons and redraws.
	/// </summary>
	private void OpenTap (ItemShopType type) {
		
		_menuSceneManager.InitCharacter ();

		_currentType = type;
		
		switch (_currentType) {
		case ItemShopType.Weapon:
			
			// The weapon tab opens on the equipped weapon and shows it on the character preview.
			_maxCount = 10;
			_currentIndex = GIS.GetCurrentCharacterEquipmenetWeapon ();
			_menuSceneManager.SetCharacterEquipmenent (ItemShopType.Weapon, _currentIndex);
			_weaponButton.normalSprite = "Btn_TabBg02";
			_angelButton.normalSprite = "Btn_TabBg01";
			_skillButton.normalSprite = "Btn_TabBg01";
			_miscButton.normalSprite = "Btn_TabBg01";
			
			_weaponButton.transform.FindChild ("Label").GetComponent<UILabel>().color = new Color(1f, 0.89f, 0.15f);
			_angelButton.transform.FindChild ("Label").GetComponent<UILabel>().color = new Color(0.9f, 0.82f, 0.54f);
			_skillButton.transform.FindChild ("Label").GetComponent<UILabel>().color = new Color(0.9f, 0.82f, 0.54f);
			_miscButton.transform.FindChild ("Label").GetComponent<UILabel>().color = new Color(0.9f, 0.82f, 0.54f);
			break;
			
		case ItemShopType.Angel :
			
			_maxCount = 10;
			// The angel tab opens on the equipped angel, with no preview change.
			_currentIndex = GIS.GetEuipmenetAngel ();
			_weaponButton.normalSprite = "Btn_TabBg01";
			_angelButton.normalSprite = "Btn_TabBg02";
			_skillButton.normalSprite = "Btn_TabBg01";
			_miscButton.normalSprite = "Btn_TabBg01";
			
			_weaponButton.transform.FindChild ("Label").GetComponent<UILabel>().color = new Color(0.9f, 0.82f, 0.54f);
			_angelButton.transform.FindChild ("Label").GetComponent<UILabel>().color = new Color(1f, 0.89f, 0.15f);
			_skillButton.transform.FindChild ("Label").GetComponent<UILabel>().color = new Color(0.9f, 0.82f, 0.54f);
			_miscButton.transform.FindChild ("Label").GetComponent<UILabel>().color = new Color(0.9f, 0.82f, 0.54f);
			break;
			
		case ItemShopType.Skill :
			
			// Skills have three slots and start at the first.
			_maxCount = 3;
			_currentIndex = 0;
			_weaponButton.normalSprite = "Btn_TabBg01";
			_angelButton.normalSprite = "Btn_TabBg01";
			_skillButton.normalSprite = "Btn_TabBg02";
			_miscButton.normalSprite = "Btn_TabBg01";
			
			_weaponButton.transform.FindChild ("Label").GetComponent<UILabel>().color = new Color(0.9f, 0.82f, 0.54f);
			_angelButton.transform.FindChild ("Label").GetComponent<UILabel>().color = new Color(0.9f, 0.82f, 0.54f);
			_skillButton.transform.FindChild ("Label").GetComponent<UILabel>().color = new Color(1f, 0.89f, 0.15f);
			_miscButton.transform.FindChild ("Label").GetComponent<UILabel>().color = new Color(0.9f, 0.82f, 0.54f);
			break;
			
		case ItemShopType.Misc :
			
			// Misc items have ten slots and start at the first.
			_maxCount = 10;
			_currentIndex = 0;
			_weaponButton.normalSprite = "Btn_TabBg01";
			_angelButton.normalSprite = "Btn_TabBg01";
			_skillButton.normalSprite = "Btn_TabBg01";
			_miscButton.normalSprite = "Btn_TabBg02";
			
			_weaponButton.transform.FindChild ("Label").GetComponent<UILabel>().color = new Color(0.9f, 0.82f, 0.54f);
			_angelButton.transform.FindChild ("Label").GetComponent<UILabel>().color = new Color(0.9f, 0.82f, 0.54f);
			_skillButton.transform.FindChild ("Label").GetComponent<UILabel>().color = new Color(0.9f, 0.82f, 0.54f);
			_miscButton.transform.FindChild ("Label").GetComponent<UILabel>().color = new Color(1f, 0.89f, 0.15f);
			
			break;
		}
		
		// Paging visibility follows the slot. For example, slot 0 of 10 hides back, and slot 9 of
		// 10 hides next.
		if (_currentIndex == 0) {
			_backButton.gameObject.SetActive (false);
		} else {
			_backButton.gameObject.SetActive (true);
		}
		
		if (_currentIndex + 1 == _maxCount) {
			_nextButton.gameObject.SetActive (false);
		} else {
			_nextButton.gameObject.SetActive (true);
		}
		
		SetItemInfo ();
	}

	/// <summary>
	/// Shared redraw entry point, called after every paging, tab change, save and character switch.
	/// </summary>
	public void SetItemInfo() {
		
		// One-based page text. For example, _currentIndex 2 with _maxCount 10 shows "3 / 10".
		_pageLabel.text = (_currentIndex + 1).ToString () + " / " + _maxCount;
		
		// Clears any rotation left by the weapon tab's other-hero icon before any tab draws.
		_itemSprite.transform.localRotation = Quaternion.Euler (Vector3.zero);

		// Turns off every misc effect first, so leaving a red soul misc slot does not leave its
		// effect running.
		MiscEffectOff ();
		
		switch (_currentType) {
		case ItemShopType.Weapon:
			SetWeaponInfo ();
			break;
		case ItemShopType.Angel:
			SetAngelInfo ();
			break;
		case ItemShopType.Skill:
			SetSkillInfo ();
			break;
		case ItemShopType.Misc:
			SetMiscInfo ();
			break;
		}
	}

	/// <summary>
	/// Fills the panel for the current hero's weapon slot. The level value encodes state: 0 not
	/// bought, 1 to 998 enchantable, 999 ready to evolve, and 1000 to 1998 enchantable again after
	/// evolving. At 1999 and above, buying is disabled.
	/// </summary>
	private void SetWeaponInfo () {
		
		int weaponLevel = GIS.GetCurrentCharacterWeaponList () [_currentIndex];
		
		if (GIS.GetCurrentCharacterType () == CharacterType.Amos) {
			if (weaponLevel > 1000) {
				// "{0:00}" pads slot + 1 to two digits; slot 2 at level 1005 gives
				// "Ch01_Weapon03_C". Only levels above 1000 take the "_C" sprite.
				_itemSprite.spriteName = "Ch01_Weapon" + string.Format ("{0:00}", _currentIndex + 1) + "_C";
			} else {
				_itemSprite.spriteName = "Ch01_Weapon" + string.Format ("{0:00}", _currentIndex + 1);
			}
			// Name labels start at 22 for Amos and 32 for the other hero, the same bases
			// ProcessBuyItemButton uses for the popup name.
			_itemNameLabel.text = ScriptManager.Instance.GetLabel (22 + _currentIndex);
		} else {
			if (weaponLevel > 1000) {
				_itemSprite.spriteName = "Ch02_Weapon" + string.Format ("{0:00}", _currentIndex + 1) + "_C";
			} else {
				_itemSprite.spriteName = "Ch02_Weapon" + string.Format ("{0:00}", _currentIndex + 1);
			}
			_itemSprite.transform.localRotation = Quaternion.Euler (_andraWeaponSpirteRotation);
			_itemNameLabel.text = ScriptManager.Instance.GetLabel (32 + _currentIndex);
		}
		
		// Resizes the sprite to the new icon's native size, which may differ per weapon.
		_itemSprite.MakePixelPerfect ();
		
		if (weaponLevel > 1000) {
			// Levels above 1000 are shown with 1000 subtracted, so 1005 reads "LV 5". The
			// bracketed hex codes are colour markup inside the label text.
			_itemLevelLabel.text = "[f5ad1f]LV [f0ebdc]" + (weaponLevel - 1000).ToString ();
		} else {
			_itemLevelLabel.text = "[f5ad1f]LV [f0ebdc]" + weaponLevel.ToString ();
		}
		_itemLevelLabel.gameObject.SetActive (true);
		_itemMaxLevelSprite.gameObject.SetActive (false);
		_itemConsumableSprite.gameObject.SetActive (false);
		
		// Shows one star per slot rank. For example, slot 4 lights Star0 to Star4.
		for (int i = 0; i < 10; i ++) {
			if (i < _currentIndex + 1) {
				_itemRankList[i].SetActive (true);
			} else {
				_itemRankList[i].SetActive (false);
			}
		}

		_itemScriptLabel_1.text = "[e0cb86]" + ScriptManager.Instance.GetLabel(79);
		// Base attack plus bonus attack for this slot. The "n0" format adds group separators with
		// no decimals.
		_itemScriptLabel_2.text = "[f0ebdc]" + GIS.GetWeaponAtk(GIS.GetCurrentCharacterType(), _currentIndex).ToString ("n0") + " + " + GIS.GetWeaponBonusAtk(GIS.GetCurrentCharacterType(), _currentIndex, 0).ToString ("n0");


		// Slots 5 to 9 show special option labels 88 to 92; lower slots show no third line.
		if (_currentIndex > 4) {
			_itemScriptLabel_3.text = ScriptManager.Instance.GetLabel(88 + _currentIndex - 5);
		} else {
			_itemScriptLabel_3.text = string.Empty;
		}
		
		// The equipped slot shows the Btn_Equip02 button and the equip sprite. An owned slot shows
		// Btn_Equip01 with the sprite ended hidden. An unowned slot hides both and shows the lock.
		if (_currentIndex == GIS.GetCurrentCharacterEquipmenetWeapon ()) {
			_itemEquipButton.normalSprite = "Btn_Equip02";
			_itemEquipButton.gameObject.SetActive (true);
			_itemEquipSprite.gameObject.SetActive (true);
			_itemLockSprite.gameObject.SetActive (false);
		} else if (GIS.GetCurrentCharacterWeaponList () [_currentIndex] > 0) {
			_itemEquipButton.normalSprite = "Btn_Equip01";
			_itemEquipButton.gameObject.SetActive (true);
			_itemEquipSprite.gameObject.SetActive (true);
			_itemEquipSprite.gameObject.SetActive (false);
			_itemLockSprite.gameObject.SetActive (false);
		} else {
			_itemEquipButton.gameObject.SetActive (false);
			_itemEquipSprite.gameObject.SetActive (false);
			_itemLockSprite.gameObject.SetActive (true);
		}
		
		// Red soul or gold is shown only when buying (level 0) or evolving (999). Every enchant
		// level shows black soul instead.
		if (_currentIndex == 5 || _currentIndex == 9) {
			if (weaponLevel == 0 || weaponLevel == 999) {
				_itemPriceTypeSprite.spriteName = "Icon_RedSoul";
			} else {
				_itemPriceTypeSprite.spriteName = "Icon_BlackSoul";
			}
		} else {
			if (weaponLevel == 0 || weaponLevel == 999) {
				_itemPriceTypeSprite.spriteName = "Icon_Gold";
			} else {
				_itemPriceTypeSprite.spriteName = "Icon_BlackSoul";
			}
			
		}
		
		_itemPriceTypeSprite.MakePixelPerfect ();
		
		// Price and caption by level: purchase price at 0, the enchant formula from 1 to 998, the
		// evolve price at 999, and the enchant formula again up to 1998. Beyond that the button is
		// disabled with a "-" price.
		if (weaponLevel == 0) {
			_itemBuyButton.isEnabled = true;
			_itemBuyButton.normalSprite = "Btn_Buy02";
			_itemBuyButton.transform.FindChild ("Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel (93);
			_itemPriceLabel.text = "[f0ebdc]" + _weaponPrice [_currentIndex].ToString ("n0");
		} else if (weaponLevel < 999) {
			_itemBuyButton.isEnabled = true;
			_itemBuyButton.normalSprite = "Btn_Buy02";
			_itemBuyButton.transform.FindChild ("Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel (94);
			_itemPriceLabel.text = "[f0ebdc]" + GetPriceWeaponEnchant ().ToString ("n0");
		} else if (weaponLevel == 999) {
			_itemBuyButton.isEnabled = true;
			_itemBuyButton.normalSprite = "Btn_Wakeup";
			_itemBuyButton.transform.FindChild ("Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel (95);
			_itemPriceLabel.text = "[f0ebdc]" + _weaponEvolvePrice [_currentIndex].ToString ("n0");
		} else if (weaponLevel < 1999) {
			_itemBuyButton.isEnabled = true;
			_itemBuyButton.normalSprite = "Btn_Buy02";
			_itemBuyButton.transform.FindChild ("Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel (94);
			_itemPriceLabel.text = "[f0ebdc]" + GetPriceWeaponEnchant ().ToString ("n0");
		} else {
			_itemBuyButton.isEnabled = false;
			_itemBuyButton.normalSprite = "Btn_Buy02";
			_itemBuyButton.transform.FindChild ("Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel (94);
			_itemPriceLabel.text = "[f0ebdc]" + "-";
		}
	}
	
	/// <summary>
	/// Mirrors the weapon view for the angel slot, without the evolve range. Levels 999 and above
	/// disable buying.
	/// </summary>
	private void SetAngelInfo () {
		
		int angel = GIS.GetAngelList () [_currentIndex];

		// Angel sprite names are not padded, so slot 3 uses "Item_Angel3".
		_itemSprite.spriteName = "Item_Angel" + _currentIndex;
		_itemSprite.MakePixelPerfect ();
		// Angel names start at label 42, the same base the angel buy popup uses.
		_itemNameLabel.text = ScriptManager.Instance.GetLabel (42 + _currentIndex);
		_itemLevelLabel.text = "[f5ad1f]LV [f0ebdc]" + GIS.GetAngelList () [_currentIndex].ToString ();
		
		_itemLevelLabel.gameObject.SetActive (true);
		_itemMaxLevelSprite.gameObject.SetActive (false);
		_itemConsumableSprite.gameObject.SetActive (false);
		
		for (int i = 0; i < 10; i ++) {
			if (i < _currentIndex + 1) {
				_itemRankList[i].SetActive (true);
			} else {
				_itemRankList[i].SetActive (false);
			}
		}

		_itemScriptLabel_1.text = "[e0cb86]" + ScriptManager.Instance.GetLabel(79);
		_itemScriptLabel_2.text = "[f0ebdc]" + GIS.GetAngelAtk(_currentIndex).ToString ("n0") + " + " + GIS.GetAngelBonusAtk(_currentIndex, 0).ToString ("n0");
		if (_currentIndex > 4) {
			_itemScriptLabel_3.text = ScriptManager.Instance.GetLabel(88 + _currentIndex - 5);
		} else {
			_itemScriptLabel_3.text = string.Empty;
		}
		
		// Same three equip states as weapons, based on the equipped angel and on a level above
		// zero meaning owned.
		if (_currentIndex == GIS.GetEuipmenetAngel()) {
			_itemEquipButton.normalSprite = "Btn_Equip02";
			_itemEquipButton.gameObject.SetActive (true);
			_itemEquipSprite.gameObject.SetActive (true);
			_itemLockSprite.gameObject.SetActive (false);
		} else if (GIS.GetAngelList () [_currentIndex] > 0) {
			_itemEquipButton.normalSprite = "Btn_Equip01";
			_itemEquipButton.gameObject.SetActive (true);
			_itemEquipSprite.gameObject.SetActive (true);
			_itemEquipSprite.gameObject.SetActive (false);
			_itemLockSprite.gameObject.SetActive (false);
		} else {
			_itemEquipButton.gameObject.SetActive (false);
			_itemEquipSprite.gameObject.SetActive (false);
			_itemLockSprite.gameObject.SetActive (true);
		}
		
		// The currency icon follows the weapon rule: red soul for slots 5 and 9, or gold, at level
		// 0 or 999, and black soul otherwise.
		if (_currentIndex == 5 || _currentIndex == 9) {
			if (angel == 0 || angel == 999) {
				_itemPriceTypeSprite.spriteName = "Icon_RedSoul";
			} else {
				_itemPriceTypeSprite.spriteName = "Icon_BlackSoul";
			}
		} else {
			if (angel == 0 || angel == 999) {
				_itemPriceTypeSprite.spriteName = "Icon_Gold";
			} else {
				_itemPriceTypeSprite.spriteName = "Icon_BlackSoul";
			}
			
		}
		
		_itemPriceTypeSprite.MakePixelPerfect ();

		
		// Level 0 shows the purchase price and 1 to 998 the angel enchant price. Anything higher
		// disables the button with a "-" price.
		if (angel == 0) {
			_itemBuyButton.isEnabled = true;
			_itemBuyButton.normalSprite = "Btn_Buy02";
			_itemBuyButton.transform.FindChild ("Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel (93);
			_itemPriceLabel.text = "[f0ebdc]" + _angelPrice [_currentIndex].ToString ("n0");
		} else if (angel < 999) {
			_itemBuyButton.isEnabled = true;
			_itemBuyButton.normalSprite = "Btn_Buy02";
			_itemBuyButton.transform.FindChild ("Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel (94);
			_itemPriceLabel.text = "[f0ebdc]" + GetPriceAngelEnchant ().ToString ("n0");
		} else {
			_itemBuyButton.isEnabled = false;
			_itemBuyButton.normalSprite = "Btn_Buy02";
			_itemBuyButton.transform.FindChild ("Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel (93);
			_itemPriceLabel.text = "[f0ebdc]" + "-";
		}
	}

	/// <summary>
	/// Fills the panel for the current hero's skill slot, paid in black soul. Level 0 is unbought,
	/// levels 1 to 9 can be raised, and level 10 or more is shown as maxed.
	/// </summary>
	private void SetSkillInfo () {
		
		int skillLevel = 0;
		
		if (GIS.GetCurrentCharacterType () == CharacterType.Amos) {
			skillLevel = GIS.GetAmosSkillList () [_currentIndex];
			// Sprite names are built without padding, for example slot 1 gives "Ch01_Skill02_UI".
			// With three slots the single "0" prefix keeps two digits.
			_itemSprite.spriteName = "Ch01_Skill0" + (_currentIndex + 1) + "_UI";
			
			_itemNameLabel.text = ScriptManager.Instance.GetLabel (52 + _currentIndex);
			_itemLevelLabel.text = "[f5ad1f]LV [f0ebdc]" + GIS.GetAmosSkillList () [_currentIndex].ToString ();

			// String.Replace substitutes every "A" in label 96's text with the skill attack value,
			// so that label's text must use "A" only as the placeholder.
			_itemScriptLabel_1.text = "[e0cb86]" + ScriptManager.Instance.GetLabel(96).Replace("A", GIS.GetAmosSkillAtk(_currentIndex).ToString ());
			_itemScriptLabel_2.text = string.Empty;
			_itemScriptLabel_3.text = ScriptManager.Instance.GetLabel(97).Replace("A", _amosSkillSpecialList[_currentIndex].ToString ());
		} else {
			skillLevel = GIS.GetAndraSkillList () [_currentIndex];
			_itemSprite.spriteName = "Ch02_Skill0" + (_currentIndex + 1) + "_UI";
			
			// The other hero's skill names start at label 55, directly after Amos's three at 52.
			_itemNameLabel.text = ScriptManager.Instance.GetLabel (55 + _currentIndex);
			_itemLevelLabel.text = "[f5ad1f]LV [f0ebdc]" + GIS.GetAndraSkillList () [_currentIndex].ToString ();
			
			_itemScriptLabel_1.text = "[e0cb86]" + ScriptManager.Instance.GetLabel(96).Replace("A", GIS.GetAndraSkillAtk(_currentIndex).ToString ());
			_itemScriptLabel_2.text = string.Empty;
			_itemScriptLabel_3.text = ScriptManager.Instance.GetLabel(97).Replace("A", _andraSkillSpecialList[_currentIndex].ToString ());
		}
		
		_itemSprite.MakePixelPerfect ();
		
		_itemLevelLabel.gameObject.SetActive (true);
		_itemMaxLevelSprite.gameObject.SetActive (false);
		_itemConsumableSprite.gameObject.SetActive (false);
		
		// Skills have no rank stars.
		for (int i = 0; i < 10; i ++) {
			_itemRankList[i].SetActive (false);
		}
		
		// Skills cannot be equipped, so the equip button and sprite stay hidden.
		_itemEquipButton.gameObject.SetActive (false);
		_itemEquipSprite.gameObject.SetActive (false);
		
		_itemPriceTypeSprite.spriteName = "Icon_BlackSoul";
		_itemPriceTypeSprite.MakePixelPerfect ();
		
		// The lock shows only for an unbought skill. At 10 or more, the master sprite replaces the
		// level label and buying is disabled.
		if (skillLevel == 0) {
			_itemBuyButton.isEnabled = true;
			_itemLockSprite.gameObject.SetActive (true);
			_itemBuyButton.normalSprite = "Btn_Buy02";
			_itemBuyButton.transform.FindChild ("Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel (93);
			_itemPriceLabel.text = "[f0ebdc]" + GetPriceSkill (_currentIndex).ToString ("n0");
		} else if (skillLevel < 10) {
			_itemLockSprite.gameObject.SetActive (false);
			_itemBuyButton.isEnabled = true;
			_itemBuyButton.normalSprite = "Btn_Buy02";
			_itemBuyButton.transform.FindChild ("Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel (94);
			_itemPriceLabel.text = "[f0ebdc]" + GetPriceSkill (_currentIndex).ToString ("n0");
		} else {
			_itemLockSprite.gameObject.SetActive (false);
			_itemBuyButton.isEnabled = false;
			_itemBuyButton.normalSprite = "Btn_Buy02";
			_itemBuyButton.transform.FindChild ("Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel (94);
			_itemPriceLabel.text = "[f0ebdc]" + "-";
			
			_itemLevelLabel.gameObject.SetActive (false);
			_itemMaxLevelSprite.gameObject.SetActive (true);
		}
	}

	/// <summary>
	/// Fills the panel for a misc item slot, where the stored value is an owned count rather than a
	/// level. Counts of 10 or more disable buying.
	/// </summary>
	private void SetMiscInfo () {
		
		int misc = GIS.GetMiscList () [_currentIndex];
		
		// Two-digit, one-based icon name; slot 0 uses "Item_Potion01".
		_itemSprite.spriteName = "Item_Potion" + string.Format ("{0:00}", _currentIndex + 1);
		_itemSprite.MakePixelPerfect ();
		_itemNameLabel.text = ScriptManager.Instance.GetLabel (58 + _currentIndex);
		
		_itemLevelLabel.gameObject.SetActive (false);
		_itemMaxLevelSprite.gameObject.SetActive (false);
		
		// Only slots 0 and 1 show the consumable marker.
		if (_currentIndex == 0 || _currentIndex == 1) {
			_itemConsumableSprite.gameObject.SetActive (true);
		} else {
			_itemConsumableSprite.gameObject.SetActive (false);
		}
		
		// Label 98 with "A" replaced by the owned count, followed by the slot's description label
		// at 68 + slot.
		_itemScriptLabel_1.text = "[e0cb86]" + ScriptManager.Instance.GetLabel(98).Replace("A", GIS.GetMiscList () [_currentIndex].ToString ());
		_itemScriptLabel_2.text = "[FFFFFF]" + ScriptManager.Instance.GetLabel(68 + _currentIndex);
		_itemScriptLabel_3.text = string.Empty;
		
		_itemEquipButton.gameObject.SetActive (false);
		_itemEquipSprite.gameObject.SetActive (false);
		_itemLockSprite.gameObject.SetActive (false);
		
		// Odd slots cost red soul and turn on their paired effect object. Even slots cost gold and
		// clear the effects again.
		if (_currentIndex == 1 || _currentIndex == 3 || _currentIndex == 5 ||
			_currentIndex == 7 || _currentIndex == 9) {
			_itemPriceTypeSprite.spriteName = "Icon_RedSoul";
			_miscEffectList[_currentIndex].SetActive (true);
		} else {
			_itemPriceTypeSprite.spriteName = "Icon_Gold";
			MiscEffectOff ();
		}
		
		_itemPriceTypeSprite.MakePixelPerfect ();

		_itemBuyButton.normalSprite = "Btn_Buy02";
		_itemBuyButton.transform.FindChild ("Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel (93);
		if (misc < 10) {
			_itemBuyButton.isEnabled = true;
			if (_currentIndex == 1 || _currentIndex == 3 || _currentIndex == 5 ||
				_currentIndex == 7 || _currentIndex == 9) {
				_itemPriceLabel.text = "[f0ebdc]" + _miscPrice [_currentIndex].ToString ("n0");
			} else {
				// Even slot gold price is base * count^k + base, truncated to an integer. For slot
				// 0 (base 25, k 2.2): count 0 gives 25, count 1 gives 50, and count 2 gives 25 *
				// 4.595 + 25, shown as 139. For slot 2 (base 300, k 3) at count 2, the price is
				// 2700.
				float k = 0f;
				if (_currentIndex == 2) {
					k = 3f;
				} else {
					k = 2.2f;
				}
				// The same formula appears in ProcessBuyItemButton and SaveMiscShopping, so the
				// shown, checked and charged prices stay equal only while all three match.
				int p = (int)(_miscPrice [_currentIndex] * Mathf.Pow (GIS.GetMiscList () [_currentIndex], k) + _miscPrice [_currentIndex]);
				_itemPriceLabel.text = "[f0ebdc]" + p.ToString ("n0");
			}
		} else {
			_itemBuyButton.isEnabled = false;
			_itemPriceLabel.text = "[f0ebdc]" + "-";
		}
		// Misc items have no rank stars.
		for (int i = 0; i < 10; i ++) {
			_itemRankList [i].SetActive (false);
		}
	}

	/// <summary>
	/// Stores the current slot as equipped by rewriting the whole stored list with the new index
	/// appended. Only the weapon and angel tabs act, since the other tabs hide the equip button.
	/// </summary>
	private void ProcessEquipButton (GameObject go) {
		AudioManager.GetSharedInstance ().PlaySoundWithName ("button");
		string szWeaponList = string.Empty;
		switch (_currentType) {
		case ItemShopType.Weapon:
			// Builds for example "0005, 0001, 0000, ..., 2": every weapon level zero-padded to
			// four digits, then the new equipped slot.
			for (int i = 0; i < GIS.GetCurrentCharacterWeaponList().Count; i ++) {
				szWeaponList += string.Format ("{0:0000}", GIS.GetCurrentCharacterWeaponList () [i]);
				szWeaponList += ", ";
			}
			
			szWeaponList += _currentIndex.ToString ();
			
			if (GIS.GetCurrentCharacterType () == CharacterType.Amos) {
				DefineManager.Instance().SetDefine (DefineType.WeaponAmos, szWeaponList);
			} else {
				DefineManager.Instance().SetDefine (DefineType.WeaponAndra, szWeaponList);
			}
			
			// Reload must come before the label refresh and redraw so both read the new equipped
			// slot.
			GIS.ReloadData ();
			
			_menuSceneManager.RefreshLabel ();
			
			SetItemInfo ();
			break;
		case ItemShopType.Angel:
			// Angel levels are written without padding, followed by the equipped angel slot.
			for (int i = 0; i < GIS.GetAngelList().Count; i ++) {
				szWeaponList += GIS.GetAngelList () [i].ToString ();
				szWeaponList += ", ";
			}
			
			szWeaponList += _currentIndex.ToString ();
			
			DefineManager.Instance().SetDefine (DefineType.Angel, szWeaponList);
			
			GIS.ReloadData ();
			
			_menuSceneManager.RefreshLabel ();
			
			SetItemInfo ();
			break;
		}
	}

	/// <summary>
	/// Routes a buy tap by tab and stored level to a confirmation popup, the enchant panel, a
	/// direct evolve, or a not-enough-currency popup offering the matching top-up action.
	/// </summary>
	private void ProcessBuyItemButton (GameObject go) {
		NL.Log ("ItemShopPanelManager ProcessBuyItemButton : " + _currentType );

		AudioManager.GetSharedInstance ().PlaySoundWithName ("button");
		
		int currentLevel = 0;

		switch (_currentType) {
		case ItemShopType.Weapon:
			currentLevel = GIS.GetCurrentCharacterWeaponList () [_currentIndex];
			// Label base for the weapon name shown in the popup, matching SetWeaponInfo.
			int noticeIndex = (GIS.GetCurrentCharacterType () == CharacterType.Amos) ? 22 : 32;
			
			if (currentLevel == 0) {
				
				// A first purchase asks for confirmation, with BuyWeapon as the confirm callback,
				// the formatted price and the weapon name.
				if (_currentIndex == 5 || _currentIndex == 9) {
					if (GIS.IsHaveRedSoul(_weaponPrice[_currentIndex])) {
						_menuSceneManager._popupManager.SetPopupType (PopupManager.PopupType.BuyItemForRedSoul, BuyWeapon, _weaponPrice[_currentIndex].ToString("n0"), ScriptManager.Instance.GetLabel (noticeIndex + _currentIndex));
					} else {
						_menuSceneManager._popupManager.SetPopupType (PopupManager.PopupType.EnoughRedSoul, _menuSceneManager.AddRedSoul);
					}
				} else {
					if (GIS.IsHaveGold(_weaponPrice[_currentIndex])) {
						_menuSceneManager._popupManager.SetPopupType (PopupManager.PopupType.BuyItemForGold, BuyWeapon, _weaponPrice[_currentIndex].ToString("n0"), ScriptManager.Instance.GetLabel (noticeIndex + _currentIndex));
					} else {
						_menuSceneManager._popupManager.SetPopupType (PopupManager.PopupType.EnoughGold, _menuSceneManager.AddGold);
					}
				}
				
			} else if (currentLevel < 999) {
				// Enchanting checks black soul against the slot's enchant price, then hands the
				// slot and price to the enchant panel instead of charging here.
				if (GIS.IsHaveBlackSoul(GetPriceWeaponEnchant())) {
					_enchantPanelManager.Open(EnchantPanelManager.EnchantType.Weapon, _currentIndex, GetPriceWeaponEnchant ());
				} else {
					_menuSceneManager._popupManager.SetPopupType (PopupManager.PopupType.EnoughBlackSoul, _menuSceneManager.AddBlackSoul);
				}
			} else if (currentLevel == 999) {
				if (_currentIndex == 5 || _currentIndex == 9) {
					if (GIS.IsHaveRedSoul(_weaponEvolvePrice[_currentIndex])) {
						EvolveWeapon ();
					} else {
						_menuSceneManager._popupManager.SetPopupType (PopupManager.PopupType.EnoughRedSoul, _menuSceneManager.AddRedSoul);
					}
				} else {
					if (GIS.IsHaveGold(_weaponEvolvePrice[_currentIndex])) {
						EvolveWeapon ();
					} else {
						_menuSceneManager._popupManager.SetPopupType (PopupManager.PopupType.EnoughGold, _menuSceneManager.AddGold);
					}
				}
			} else if (currentLevel < 1999) {
				if (GIS.IsHaveBlackSoul(GetPriceWeaponEnchant())) {
					_enchantPanelManager.Open(EnchantPanelManager.EnchantType.Weapon, _currentIndex, GetPriceWeaponEnchant ());
				} else {
					_menuSceneManager._popupManager.SetPopupType (PopupManager.PopupType.EnoughBlackSoul, _menuSceneManager.AddBlackSoul);
				}
			}
			
			break;

		case ItemShopType.Angel:
			currentLevel = GIS.GetAngelList () [_currentIndex];

			// Angels follow the weapon purchase and enchant flow, but nothing happens at 999 or
			// above.
			if (currentLevel == 0) {
				
				if (_currentIndex == 5 || _currentIndex == 9) {
					if (GIS.IsHaveRedSoul(_angelPrice[_currentIndex])) {
						_menuSceneManager._popupManager.SetPopupType (PopupManager.PopupType.BuyItemForRedSoul, BuyAngel, _angelPrice[_currentIndex].ToString("n0"), ScriptManager.Instance.GetLabel (42 + _currentIndex));
					} else {
						_menuSceneManager._popupManager.SetPopupType (PopupManager.PopupType.EnoughRedSoul, _menuSceneManager.AddRedSoul);
					}
				} else {
					if (GIS.IsHaveGold(_angelPrice[_currentIndex])) {
						_menuSceneManager._popupManager.SetPopupType (PopupManager.PopupType.BuyItemForGold, BuyAngel, _angelPrice[_currentIndex].ToString("n0"), ScriptManager.Instance.GetLabel (42 + _currentIndex));
					} else {
						_menuSceneManager._popupManager.SetPopupType (PopupManager.PopupType.EnoughGold, _menuSceneManager.AddGold);
					}
				}
				
			} else if (currentLevel < 999) {
				if (GIS.IsHaveBlackSoul(GetPriceAngelEnchant())) {
					_enchantPanelManager.Open (EnchantPanelManager.EnchantType.Angel, _currentIndex, GetPriceAngelEnchant ());
				} else {
					_menuSceneManager._popupManager.SetPopupType (PopupManager.PopupType.EnoughBlackSoul, _menuSceneManager.AddBlackSoul);
				}
			}
			
			break;

		case ItemShopType.Skill:
			if (GIS.GetCurrentCharacterType () == CharacterType.Amos) {
				currentLevel = GIS.GetAmosSkillList () [_currentIndex];
			} else {
				currentLevel = GIS.GetAndraSkillList () [_currentIndex];
			}
			
			// Label index of the skill name: 52 + slot for Amos and 55 + slot otherwise.
			int skillIndex = (GIS.GetCurrentCharacterType () == CharacterType.Amos) ? 52 : 55;
			skillIndex += _currentIndex;
			
			// First purchase and level-up use different popup types but the same BuySkill
			// callback. Levels of 10 and above fall through with no action.
			if (currentLevel == 0) {
				if (GIS.IsHaveBlackSoul(GetPriceSkill(_currentIndex))) {
					_menuSceneManager._popupManager.SetPopupType (PopupManager.PopupType.BuySkillForBlackSoul, BuySkill, GetPriceSkill(_currentIndex).ToString ("n0"), ScriptManager.Instance.GetLabel (skillIndex));
				} else {
					_menuSceneManager._popupManager.SetPopupType (PopupManager.PopupType.EnoughBlackSoul, _menuSceneManager.AddBlackSoul);
				}
				
			} else if (currentLevel < 10) {
				if (GIS.IsHaveBlackSoul(GetPriceSkill(_currentIndex))) {
					_menuSceneManager._popupManager.SetPopupType (PopupManager.PopupType.EnchantSkillForBlackSoul, BuySkill, GetPriceSkill(_currentIndex).ToString ("n0"), ScriptManager.Instance.GetLabel (skillIndex));
				} else {
					_menuSceneManager._popupManager.SetPopupType (PopupManager.PopupType.EnoughBlackSoul, _menuSceneManager.AddBlackSoul);
				}
			}
			
			break;
		case ItemShopType.Misc:
			// No count cap is checked here; SetMiscInfo disables the button once the count reaches
			// 10.
			if (_currentIndex == 1 || _currentIndex == 3 || _currentIndex == 5 ||
				_currentIndex == 7 || _currentIndex == 9) {
				if (GIS.IsHaveRedSoul(_miscPrice[_currentIndex])) {
					_menuSceneManager._popupManager.SetPopupType (PopupManager.PopupType.BuyItemForRedSoul, BuyMisc, _miscPrice[_currentIndex].ToString("n0"), ScriptManager.Instance.GetLabel (58 + _currentIndex));
				} else {
					_menuSceneManager._popupManager.SetPopupType (PopupManager.PopupType.EnoughRedSoul, _menuSceneManager.AddRedSoul);
				}
			} else {
				float k = 0f;
				if (_currentIndex == 2) {
					k = 3f;
				} else {
					k = 2.2f;
				}
				// Price uses the count before this purchase, matching what SetMiscInfo showed.
				int p = (int)(_miscPrice [_currentIndex] * Mathf.Pow (GIS.GetMiscList () [_currentIndex], k) + _miscPrice [_currentIndex]);

				if (GIS.IsHaveGold(p)) {
					_menuSceneManager._popupManager.SetPopupType (PopupManager.PopupType.BuyItemForGold, BuyMisc, p.ToString("n0"), ScriptManager.Instance.GetLabel (58 + _currentIndex));
				} else {
					_menuSceneManager._popupManager.SetPopupType (PopupManager.PopupType.EnoughGold, _menuSceneManager.AddGold);
				}
			}
			break;
		}
	}
	
	/// <summary>
	/// Evolves a weapon at level 999 to level 1001, charges the evolve price and opens the evolve
	/// panel. Online play is chosen only when the GuestMode define's string is exactly "false"; any
	/// other value takes the local branch.
	/// </summary>
	private void EvolveWeapon () {
		if (DefineManager.Instance ().GetDefine (DefineType.GuestMode).ToString () == "false") {
			WebServerManagerInstance wsInstance = WebServerManagerInstance.Instance ();
			
			// Disabled while the request is pending, so a second tap cannot evolve (and charge) again.
			_itemBuyButton.isEnabled = false;
			// The request is built at once; the reply evolves the slot and hero it was sent for, even
			// after next, back or a tap on the other hero.
			int index = _currentIndex;
			CharacterType character = GIS.GetCurrentCharacterType ();
			// The request carries the hero, the one-based weapon slot and the target level 1001.
			WebServerManagerInstance.RequstDelegate requestDelegate = () => {
				
				WebProtocol.ToServer.BuyWeapon buyInfo = new WebProtocol.ToServer.BuyWeapon ();
				buyInfo.character_idx = (int)GIS.GetCurrentCharacterType () + 1;
				buyInfo.weapon_idx = _currentIndex + 1;
				buyInfo.upgrade = 1001;
				
				return buyInfo;
			};
			
			// Only code 0 saves and charges. Any other code shows the connection failure popup and
			// leaves local data unchanged, with the button re-enabled either way.
			WebServerManagerInstance.ResponseDelegate responseDelegate = (WebProtocol.Response res) => {
				
				WebProtocol.ToClient.BuyWeapon buyInfoRes = res as WebProtocol.ToClient.BuyWeapon;
				_itemBuyButton.isEnabled = true;
				if (buyInfoRes.code == 0) {
					string szWeaponList = string.Empty;
					// Rebuilds the captured hero's list with "1001" at the captured slot, the
					// other levels padded to four digits, and that hero's equipped weapon kept at
					// the end.
					for (int i = 0; i < GIS.GetWeaponList(character).Count; i ++) {
						if (i == index) {
							szWeaponList += "1001";
						} else {
							szWeaponList += string.Format ("{0:0000}", GIS.GetWeaponList (character) [i]);
						}
						szWeaponList += ", ";
					}
					
					szWeaponList += GIS.GetEuipmenetWeapon (character).ToString ();
					
					if (character == CharacterType.Amos) {
						DefineManager.Instance().SetDefine (DefineType.WeaponAmos, szWeaponList);
					} else {
						DefineManager.Instance().SetDefine (DefineType.WeaponAndra, szWeaponList);
					}
					
					// The charge follows the same slot-based red soul or gold split that the
					// affordability check used.
					if (index == 5 || index == 9) {
						GIS.UseRedSoul(_weaponEvolvePrice[index]);
					} else {
						GIS.UseGold (_weaponEvolvePrice [index]);
					}
					
					// Reload must precede the label refresh so the menu shows the spent currency.
					GIS.ReloadData ();

					_menuSceneManager.RefreshLabel ();
					
					// Passes the evolved slot to the evolve panel.
					_menuSceneManager._evolvePanelManager.Open (index);
				} else {
					_menuSceneManager._popupManager.SetPopupType (PopupManager.PopupType.FailedToConnect);
				}
			};
			
			
			wsInstance.AsyncProcess (requestDelegate, responseDelegate);
		} else {
			// The guest branch performs the same list rewrite, charge and panel open at once, for
			// the hero and slot shown now.
			string szWeaponList = string.Empty;
			for (int i = 0; i < GIS.GetCurrentCharacterWeaponList().Count; i ++) {
				if (i == _currentIndex) {
					szWeaponList += "1001";
				} else {
					szWeaponList += string.Format ("{0:0000}", GIS.GetCurrentCharacterWeaponList () [i]);
				}
				szWeaponList += ", ";
			}
			
			szWeaponList += GIS.GetCurrentCharacterEquipmenetWeapon ().ToString ();
			
			if (GIS.GetCurrentCharacterType () == CharacterType.Amos) {
				DefineManager.Instance().SetDefine (DefineType.WeaponAmos, szWeaponList);
			} else {
				DefineManager.Instance().SetDefine (DefineType.WeaponAndra, szWeaponList);
			}
			
			if (_currentIndex == 5 || _currentIndex == 9) {
				GIS.UseRedSoul(_weaponEvolvePrice[_currentIndex]);
			} else {
				GIS.UseGold (_weaponEvolvePrice [_currentIndex]);
			}
			
			GIS.ReloadData ();

			_menuSceneManager.RefreshLabel ();

			_menuSceneManager._evolvePanelManager.Open (_currentIndex);
		}
	}

	/// <summary>
	/// Re-applies the current weapon slot to the character preview and redraws it, which picks up
	/// the "_C" sprite once the level exceeds 1000.
	/// </summary>
	public void EvolveEnd () {
		_menuSceneManager.SetCharacterEquipmenent (ItemShopType.Weapon, _currentIndex);
		SetItemInfo ();
	}
	
	/// <summary>
	/// Confirm callback for a first weapon purchase. The button stays disabled until the server
	/// replies, so repeated taps cannot send a second request.
	/// </summary>
	private void BuyWeapon (object obj) {
		_itemBuyButton.isEnabled = false;
		// The slot and hero bought for are the ones shown now; the reply may come after next, back
		// or a tap on the other hero.
		int index = _currentIndex;
		CharacterType character = GIS.GetCurrentCharacterType ();

		// Same GuestMode string test as EvolveWeapon: only "false" contacts the server.
		if (DefineManager.Instance ().GetDefine (DefineType.GuestMode).ToString () == "false") {
			WebServerManagerInstance wsInstance = WebServerManagerInstance.Instance ();
			
			WebServerManagerInstance.RequstDelegate requestDelegate = () => {
				
				WebProtocol.ToServer.BuyWeapon buyInfo = new WebProtocol.ToServer.BuyWeapon ();
				buyInfo.character_idx = (int)GIS.GetCurrentCharacterType () + 1;
				buyInfo.weapon_idx = _currentIndex + 1;
				
				return buyInfo;
			};
			
			WebServerManagerInstance.ResponseDelegate responseDelegate = (WebProtocol.Response res) => {
				
				WebProtocol.ToClient.BuyWeapon buyInfoRes = res as WebProtocol.ToClient.BuyWeapon;
				_itemBuyButton.isEnabled = true;
				// Only code 0 charges and saves. Other codes show the failure popup with nothing
				// spent locally.
				if (buyInfoRes.code == 0) {
					SaveWeaponShopping (index, character);
				} else {
					_menuSceneManager._popupManager.SetPopupType (PopupManager.PopupType.FailedToConnect);
				}
			};
			
			
			wsInstance.AsyncProcess (requestDelegate, responseDelegate);
		} else {
			// Guest mode saves immediately, so the button is re-enabled before the redraw.
			_itemBuyButton.isEnabled = true;

			SaveWeaponShopping (index, character);
		}
	}
	
	/// <summary>
	/// Charges the purchase price for the slot and marks it owned at level 1 in the given hero's
	/// stored list, keeping that hero's equipped weapon.
	/// </summary>
	private void SaveWeaponShopping (int index, CharacterType character) {
		// Buying slot 3 also sets the StarterPack define to 1.
		if (index == 3) {
			DefineManager.Instance().SetDefine(DefineType.StarterPack, 1);
		}
		if (index == 5 || index == 9) {
			GIS.UseRedSoul(_weaponPrice[index]);
		} else {
			GIS.UseGold (_weaponPrice [index]);
		}
		
		// For example, levels 5, 0, 0, ... with equipped slot 0 and a purchase at slot 1 give
		// "0005, 0001, 0000, ..., 0".
		string szWeaponList = string.Empty;
		for (int i = 0; i < GIS.GetWeaponList(character).Count; i ++) {
			if (i == index) {
				szWeaponList += "0001";
			} else {
				szWeaponList += string.Format ("{0:0000}", GIS.GetWeaponList (character) [i]);
			}
			szWeaponList += ", ";
		}
		
		szWeaponList += GIS.GetEuipmenetWeapon (character).ToString ();
		
		if (character == CharacterType.Amos) {
			DefineManager.Instance().SetDefine (DefineType.WeaponAmos, szWeaponList);
		} else {
			DefineManager.Instance().SetDefine (DefineType.WeaponAndra, szWeaponList);
		}
		
		// Reload before the refresh and redraw, so the new level and balance are what they read.
		GIS.ReloadData ();

		_menuSceneManager.RefreshLabel ();
		
		SetItemInfo ();
	}
	
	/// <summary>
	/// Confirm callback for an angel purchase. It uses the same disable, request, code 0 check and
	/// guest shortcut as BuyWeapon.
	/// </summary>
	private void BuyAngel (object obj) {
		_itemBuyButton.isEnabled = false;
		// The slot bought is the one shown now; the reply may come after next or back.
		int index = _currentIndex;

		if (DefineManager.Instance ().GetDefine (DefineType.GuestMode).ToString () == "false") {
			WebServerManagerInstance wsInstance = WebServerManagerInstance.Instance ();
			
			WebServerManagerInstance.RequstDelegate requestDelegate = () => {
				
				WebProtocol.ToServer.BuyAngel buyInfo = new WebProtocol.ToServer.BuyAngel ();
				// One-based slot, with the upgrade level 1 that SaveAngelShopping writes on
				// success.
				buyInfo.angel_idx = _currentIndex + 1;
				buyInfo.upgrade = 1;
				
				return buyInfo;
			};
			
			WebServerManagerInstance.ResponseDelegate responseDelegate = (WebProtocol.Response res) => {
				
				WebProtocol.ToClient.BuyAngel buyInfoRes = res as WebProtocol.ToClient.BuyAngel;
				_itemBuyButton.isEnabled = true;

				if (buyInfoRes.code == 0) {
					SaveAngelShopping (index);
				} else {
					_menuSceneManager._popupManager.SetPopupType (PopupManager.PopupType.FailedToConnect);
				}
			};
			
			
			wsInstance.AsyncProcess (requestDelegate, responseDelegate);
		} else {
			_itemBuyButton.isEnabled = true;
			
			SaveAngelShopping (index);
		}
	}

	/// <summary>
	/// Charges the angel price and marks the slot owned at level 1, keeping the equipped angel.
	/// </summary>
	private void SaveAngelShopping (int index) {
		
		// As with weapons, buying slot 3 sets the StarterPack define to 1.
		if (index == 3) {
			DefineManager.Instance().SetDefine(DefineType.StarterPack, 1);
		}
		
		if (index == 5 || index == 9) {
			GIS.UseRedSoul(_angelPrice[index]);
		} else {
			GIS.UseGold (_angelPrice [index]);
		}
		
		string szAngelList = string.Empty;

		
		// For example, levels 2, 0, 0, ... with equipped slot 0 and a purchase at slot 1 give "2,
		// 1, 0, ..., 0"; angel levels are not padded.
		for (int i = 0; i < GIS.GetAngelList().Count; i ++) {
			if (i == index) {
				szAngelList += "1";
			} else {
				szAngelList += GIS.GetAngelList () [i].ToString ();
			}
			szAngelList += ", ";
		}
		
		szAngelList += GIS.GetEuipmenetAngel ().ToString ();

		DefineManager.Instance().SetDefine (DefineType.Angel, szAngelList);
		
		GIS.ReloadData ();

		_menuSceneManager.RefreshLabel ();
		
		SetItemInfo ();
	}

	/// <summary>
	/// Confirm callback for buying or raising a skill by one level, for either hero.
	/// </summary>
	private void BuySkill (object obj) {
		_itemBuyButton.isEnabled = false;
		// The slot, hero and price bought for are the ones shown now; the reply may come after
		// next, back or a tap on the other hero.
		int index = _currentIndex;
		CharacterType character = GIS.GetCurrentCharacterType ();
		// Price is read from the current level before any save raises it.
		int price = GetPriceSkill (index);

		if (DefineManager.Instance ().GetDefine (DefineType.GuestMode).ToString () == "false") {
			WebServerManagerInstance wsInstance = WebServerManagerInstance.Instance ();
			
			WebServerManagerInstance.RequstDelegate requestDelegate = () => {
				
				WebProtocol.ToServer.BuySkill buyInfo = new WebProtocol.ToServer.BuySkill ();
				buyInfo.character_idx = (int)GIS.GetCurrentCharacterType () + 1;
				buyInfo.skill_idx = _currentIndex + 1;
				
				return buyInfo;
			};
			
			WebServerManagerInstance.ResponseDelegate responseDelegate = (WebProtocol.Response res) => {
				
				WebProtocol.ToClient.BuySkill buyInfoRes = res as WebProtocol.ToClient.BuySkill;
				_itemBuyButton.isEnabled = true;
				
				if (buyInfoRes.code == 0) {
					SaveSkillShopping (obj, index, character, price);
				} else {
					_menuSceneManager._popupManager.SetPopupType (PopupManager.PopupType.FailedToConnect);
				}
			};
			
			
			wsInstance.AsyncProcess (requestDelegate, responseDelegate);
		} else {
			_itemBuyButton.isEnabled = true;

			SaveSkillShopping (obj, index, character, price);
		}
	}

	/// <summary>
	/// Charges and saves a skill level, after the server's code 0 or in guest mode.
	/// </summary>
	private void SaveSkillShopping (object obj, int index, CharacterType character, int price) {
		// The price was read before the level is raised, so the charge matches the price that was
		// shown.
		GIS.UseBlackSoul(price);
		
		// Writes the hero's three skill levels with the bought slot raised by one. For example, 2,
		// 0, 1 with slot 1 gives "2, 1, 1". The i < 2 separator test assumes exactly three
		// entries.
		string szSkillList = string.Empty;
		
		if (character == CharacterType.Amos) {
			for (int i = 0; i < GIS.GetAmosSkillList().Count; i ++) {
				
				if (i == index) {
					szSkillList += (GIS.GetAmosSkillList () [i] + 1).ToString ();
				} else {
					szSkillList += GIS.GetAmosSkillList () [i].ToString ();
				}
				
				if (i < 2) {
					szSkillList += ", ";
				}
			}
			DefineManager.Instance().SetDefine (DefineType.SkillAmos, szSkillList);
		} else {
			for (int i = 0; i < GIS.GetAndraSkillList().Count; i ++) {
				
				if (i == index) {
					szSkillList += (GIS.GetAndraSkillList () [i] + 1).ToString ();
				} else {
					szSkillList += GIS.GetAndraSkillList () [i].ToString ();
				}
				
				if (i < 2) {
					szSkillList += ", ";
				}
			}
			DefineManager.Instance().SetDefine (DefineType.SkillAndra, szSkillList);
		}
		
		GIS.ReloadData ();

		_menuSceneManager.RefreshLabel ();
		
		SetItemInfo ();
	}
	
	/// <summary>
	/// Confirm callback that adds one to a misc item count. It uses the same disable, request and
	/// guest flow as the other purchases.
	/// </summary>
	private void BuyMisc (object obj) {
		_itemBuyButton.isEnabled = false;
		// The slot bought is the one shown now; the reply may come after next or back.
		int index = _currentIndex;

		if (DefineManager.Instance ().GetDefine (DefineType.GuestMode).ToString () == "false") {
			WebServerManagerInstance wsInstance = WebServerManagerInstance.Instance ();
			
			WebServerManagerInstance.RequstDelegate requestDelegate = () => {
				
				WebProtocol.ToServer.BuySundries buyInfo = new WebProtocol.ToServer.BuySundries ();
				buyInfo.sundries_idx = _currentIndex + 1;
				buyInfo.upgrade = 1;
				
				return buyInfo;
			};
			
			WebServerManagerInstance.ResponseDelegate responseDelegate = (WebProtocol.Response res) => {
				
				WebProtocol.ToClient.BuySundries buyInfoRes = res as WebProtocol.ToClient.BuySundries;
				_itemBuyButton.isEnabled = true;
				
				if (buyInfoRes.code == 0) {
					SaveMiscShopping (index);
				} else {
					_menuSceneManager._popupManager.SetPopupType (PopupManager.PopupType.FailedToConnect);
				}
			};
			
			
			wsInstance.AsyncProcess (requestDelegate, responseDelegate);
		} else {
			_itemBuyButton.isEnabled = true;

			SaveMiscShopping (index);
		}
	}
	
	/// <summary>
	/// Charges the misc price at the count before this purchase, then stores all ten counts with
	/// the bought slot raised by one.
	/// </summary>
	private void SaveMiscShopping (int index) {
		if (index == 1 || index == 3 || index == 5 ||
			index == 7 || index == 9) {
			GIS.UseRedSoul(_miscPrice[index]);
		} else {
			// Same gold formula as SetMiscInfo. For example, slot 4 (base 3000, k 2.2) at count 0
			// charges 3000.
			float k = 0f;
			
			if (index == 2) {
				k = 3f;
			} else {
				k = 2.2f;
			}
			
			int p = (int)(_miscPrice [index] * Mathf.Pow (GIS.GetMiscList () [index], k) + _miscPrice [index]);
			
			GIS.UseGold(p);
		}
		
		string szMiscList = string.Empty;
		// For example, counts 3, 0, ..., 0 with slot 0 give "4, 0, ..., 0". The i < 9 separator
		// test assumes ten entries.
		for (int i = 0; i < GIS.GetMiscList().Count; i ++) {
			
			if (i == index) {
				szMiscList += (GIS.GetMiscList () [i] + 1).ToString ();
			} else {
				szMiscList += GIS.GetMiscList () [i].ToString ();
			}
			
			if (i < 9) {
				szMiscList += ", ";
			}
		}
		
		DefineManager.Instance().SetDefine (DefineType.Potion, szMiscList);
		
		GIS.ReloadData ();
		
		// Buying slot 0 also reports a potion purchase to MissionManager, after the reload has
		// stored the new count.
		if (index == 0) {
			MissionManager.Instance().BuyPotion();
		}
		
		_menuSceneManager.RefreshLabel ();
		
		SetItemInfo ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Only hides the panel. The tab and slot stay as they were for the next Open.
	/// </summary>
	public void Close () {
		this.gameObject.SetActive (false);
	}

	/// <summary>
	/// Moves one slot back and updates the paging buttons, previews the new slot on the character
	/// for the current tab, and redraws.
	/// </summary>
	private void ProcessBackButton (GameObject go) {
		AudioManager.GetSharedInstance ().PlaySoundWithName ("button");
		
		_currentIndex --;
		
		// Reaching slot 0 hides back. Any other slot re-shows next, which may have been hidden at
		// the last slot.
		if (_currentIndex == 0) {
			_backButton.gameObject.SetActive (false);
		} else {
			_nextButton.gameObject.SetActive (true);
		}
		
		_menuSceneManager.SetCharacterEquipmenent (_currentType, _currentIndex);

		SetItemInfo ();
	}
	
	/// <summary>
	/// Moves one slot forward. Reaching the last slot hides next; otherwise back is re-shown.
	/// </summary>
	private void ProcessNextButton (GameObject go) {
		AudioManager.GetSharedInstance ().PlaySoundWithName ("button");
		
		_currentIndex ++;

		if (_currentIndex == _maxCount - 1) {
			_nextButton.gameObject.SetActive (false);
		} else {
			_backButton.gameObject.SetActive (true);
		}
		
		_menuSceneManager.SetCharacterEquipmenent (_currentType, _currentIndex);

		SetItemInfo ();
	}

	/// <summary>
	/// Re-tapping the open tab returns early, so the slot is not reset and no sound plays.
	/// </summary>
	private void ProcessWeaponTapButton (GameObject go) {

		if (_currentType == ItemShopType.Weapon) {
			return;
		}

		AudioManager.GetSharedInstance ().PlaySoundWithName ("button");

		OpenTap (ItemShopType.Weapon);
	}
	
	private void ProcessAngelTapButton (GameObject go) {

		if (_currentType == ItemShopType.Angel) {
			return;
		}

		AudioManager.GetSharedInstance ().PlaySoundWithName ("button");

		OpenTap (ItemShopType.Angel);
	}

	private void ProcessSkillTapButton (GameObject go) {

		if (_currentType == ItemShopType.Skill) {
			return;
		}

		AudioManager.GetSharedInstance ().PlaySoundWithName ("button");

		OpenTap (ItemShopType.Skill);
	}

	private void ProcessMiscTapButton (GameObject go) {

		if (_currentType == ItemShopType.Misc) {
			return;
		}

		AudioManager.GetSharedInstance ().PlaySoundWithName ("button");

		OpenTap (ItemShopType.Misc);
	}

	/// <summary>
	/// Weapon enchant price depends only on the slot, not the level: (n^2.4 * 2.5^1.3 + 25) * 0.1
	/// truncated, plus 1, where n is slot + 1. For example, slot 0 gives 3 and slot 1 gives 5.
	/// </summary>
	private int GetPriceWeaponEnchant() {
		int value = _currentIndex + 1;
		return (int)((Mathf.Pow (value, 2.4f) * Mathf.Pow (2.5f, 1.3f) + 25f) * 0.1f) + 1;
	}

	/// <summary>
	/// Angel enchant price is (n^2.5 * 2.4^1.2 + 20) * 0.1 truncated, plus 1, where n is slot + 1.
	/// For example, slot 0 gives 3 and slot 1 gives 4.
	/// </summary>
	private int GetPriceAngelEnchant() {
		float value = _currentIndex + 1f;
		return (int)((Mathf.Pow (value, 2.5f) * Mathf.Pow (2.4f, 1.2f) + 20f) * 0.1f) + 1;
	}

	/// <summary>
	/// Skill price is base * (level + 1)^2 + base, with a base chosen by hero and slot. For
	/// example, Amos slot 0 costs 1000 at level 0 and 5000 at level 2, and the other hero's slot 2
	/// costs 4000 at level 1.
	/// </summary>
	private int GetPriceSkill (int index) {
		if (GIS.GetCurrentCharacterType () == CharacterType.Amos) {
			if (index == 0) {
				return (int)(500f * Mathf.Pow (GIS.GetAmosSkillList () [0] + 1f, 2f) + 500f);
			} else if (index == 1) {
				return (int)(800f * Mathf.Pow (GIS.GetAmosSkillList () [1] + 1f, 2f) + 800f);
			} else {
				return (int)(1200f * Mathf.Pow (GIS.GetAmosSkillList () [2] + 1f, 2f) + 1200f);
			}
		} else {
			if (index == 0) {
				return (int)(300f * Mathf.Pow (GIS.GetAndraSkillList () [0] + 1f, 2f) + 300f);
			} else if (index == 1) {
				return (int)(600f * Mathf.Pow (GIS.GetAndraSkillList () [1] + 1f, 2f) + 600f);
			} else {
				return (int)(800f * Mathf.Pow (GIS.GetAndraSkillList () [2] + 1f, 2f) + 800f);
			}
		}
	}

	/// <summary>
	/// Deactivates every entry; objects listed twice are simply set inactive twice.
	/// </summary>
	private void MiscEffectOff() {
		for (int i = 0; i < _miscEffectList.Count; i ++) {
			_miscEffectList[i].SetActive(false);
		}
	}

	/// <summary>
	/// Redraws the same tab and slot, now read for the newly selected hero.
	/// </summary>
	public void SwitchCharacter () {
		SetItemInfo ();
	}

	/// <summary>
	/// Exposes the open tab for other panels to read.
	/// </summary>
	public ItemShopType GetShopType () {
		return _currentType;
	}

	/// <summary>
	/// Exposes the zero-based slot shown now.
	/// </summary>
	public int GetShopIndex () {
		return _currentIndex;
	}

}
