/*
 * Switches highlight effects on the settings and dungeon screens on and off to point the player at
 * affordable items and at dungeon progress. PushDataToUIEffect must run first, because every check
 * reads the character, storage and dictionaries it stores. The SetEffect methods find the best
 * owned item and the highest affordable index above it, then light a tab effect and the shared
 * settings effect. The CheckUserConfirm methods switch a tab off once the player views the item it
 * points to, and record that in a flag until ResetUIEffect clears it. The dungeon methods light
 * arrows and dungeon markers when the cleared stage index is 9, 18 or 27.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIEffect : MonoBehaviour
{
	private static UIEffect _sharedInstance = null;

	public GameObject eff_Setting;
	public GameObject eff_Mission;
	public GameObject eff_EquipTab;
	public GameObject eff_AngelTab;
	public GameObject eff_SkillTab;
	public GameObject eff_PotionTab;

	public GameObject eff_NextItem;
	public GameObject eff_MissionClear;
	public List<GameObject> potionEffList;

	public GameObject eff_StageTab;
	public GameObject eff_BackArrow;
	public GameObject eff_NextArrow;
	public GameObject eff_BackDungeon;
	public GameObject eff_CurrentDungeon;
	public GameObject eff_NextDungeon;

	public GameObject eff_EnchantLight;

	/// <summary>
	/// Keyed by item index; an equipment or angel entry above 0 counts as owned, and a skill or
	/// potion entry equal to 10 is left out of every buyable check.
	/// </summary>
	private Dictionary<int, int> _amosWeaponDict = null;
	private Dictionary<int, int> _andraWeaponDict = null;
	private Dictionary<int, int> _angelDict = null;
	private Dictionary<int, int> _skillDict = null;
	private Dictionary<int, int> _potionDict = null;

	/// <summary>
	/// Prices keyed by the same indices, compared with currency values that are XORed with
	/// Constants.davinci first.
	/// </summary>
	private Dictionary<int, int> _weaponPriceDict = null;
	private Dictionary<int, int> _angelPriceDict = null;
	private Dictionary<int, int> _potionPriceDict = null;

	/// <summary>
	/// Highest owned index per category, found by scanning down from 9; the value 9 makes
	/// SetBuyableItems and the tab checks skip that category.
	/// </summary>
	private int amosBestWeapon = 1;
	private int andraBestWeapon = 1;
	private int bestAngel = 1;
	/// <summary>
	/// Highest affordable index found by the latest scan; each one is overwritten only when a scan
	/// finds an affordable entry.
	/// </summary>
	private int buyableAmosWeapon = 0;
	private int buyableAndraWeapon = 0;
	private int buyableAngel = 0;
	private int buyableAmosSkill = 0;
	private int buyableAndraSkill = 0;
	private int buyablePotion = 0;

	/// <summary>
	/// Set once the player has viewed the item a tab points to, and stops that tab from lighting
	/// again until ResetUIEffect.
	/// </summary>
	private bool isCheckUserAmosEquipEffect = false;
	private bool isCheckUserAndraEquipEffect = false;
	private bool isCheckUserAngelEffect = false;
	private bool isCheckUserAmosSkillEffect = false;
	private bool isCheckUserAndraSkillEffect = false;
	private bool isCheckUserPotionEffect = false;

	private GameInformationStorage _gis = null;
	private CharacterInformation _characterInfo = null;

	void Start ()
	{
		// Stores string.Empty under this key, which SetEffectStageTab compares against for its
		// first-visit branch.
		PlayerPrefs.SetString ("isFirstUser", string.Empty);
	}

	public static UIEffect GetSharedInstance ()
	{
		return _sharedInstance;
	}

	/// <summary>
	/// Only stores references, so changes the caller later makes to these dictionaries show up in
	/// later checks.
	/// </summary>
	public void PushDataToUIEffect (CharacterInformation characterInformation, GameInformationStorage gis, Dictionary<int, int> amosWeaponDictionary, Dictionary<int, int> andraWeaponDictionary, Dictionary<int, int> angelDictionary, Dictionary<int, int> skillDictionary, Dictionary<int, int> potionDictionary, Dictionary<int, int> weaponPriceDictionary, Dictionary<int, int> angelPriceDictionary, Dictionary<int, int> potionPriceDictionary)
	{
		_characterInfo = characterInformation;
		_gis = gis;
		_amosWeaponDict = amosWeaponDictionary;
		_andraWeaponDict = andraWeaponDictionary;
		_angelDict = angelDictionary;
		_skillDict = skillDictionary;
		_potionDict = potionDictionary;
		_weaponPriceDict = weaponPriceDictionary;
		_angelPriceDict = angelPriceDictionary;
		_potionPriceDict = potionPriceDictionary;
	}

	/// <summary>
	/// Clears every confirmation flag so the next SetEffect calls may light tabs again; it does not
	/// switch any effect object on or off.
	/// </summary>
	public void ResetUIEffect ()
	{
		isCheckUserAmosEquipEffect = false;
		isCheckUserAndraEquipEffect = false;
		isCheckUserAngelEffect = false;
		isCheckUserAmosSkillEffect = false;
		isCheckUserAndraSkillEffect = false;
		isCheckUserPotionEffect = false;
	}

	//  Setting Ui에 Effect 버튼 비교 시작  //
	public void SetEffectSettingBtn (List<int> listSkillPrice)
	{
		// SetBuyableItems reads all three best indices, so the angel result is only current after
		// SetEffectAngelBtn updates bestAngel and runs it again.
		SetEffectEquipBtn ();
		SetEffectAngelBtn ();
		SetEffectSkillButtons (listSkillPrice);
		SetEffectPotionButtons ();

	}

	/// <summary>
	/// For each category, walks up from one past the best owned index to 9 and keeps the last index
	/// whose price is below the currency: black soul below index 5, red soul from 5. With best
	/// weapon 2 and black soul above the prices of 3 and 4 but too little red soul,
	/// buyableAmosWeapon becomes 4. Both weapon loops read the same weapon price table.
	/// </summary>
	public void SetBuyableItems ()
	{
		if (amosBestWeapon != 9) {
			for (int i = amosBestWeapon + 1; i < 10; i++) {
				if (i < 5 && ((_gis.GetBlackSoul () ^ Constants.davinci) > _weaponPriceDict [i])) {
					buyableAmosWeapon = i;
				} else if (i >= 5 && ((_gis.GetRedSoul () ^ Constants.davinci) > _weaponPriceDict [i])) {
					buyableAmosWeapon = i;
				}
			}

		}

		if (andraBestWeapon != 9) {
			for (int j = andraBestWeapon + 1; j < 10; j++) {
				if (j < 5 && ((_gis.GetBlackSoul () ^ Constants.davinci) > _weaponPriceDict [j])) {
					buyableAndraWeapon = j;
				} else if (j >= 5 && ((_gis.GetRedSoul () ^ Constants.davinci) > _weaponPriceDict [j])) {
					buyableAndraWeapon = j;
				}
			}
		}

		if (bestAngel != 9) {
			for (int k = bestAngel + 1; k < 10; k++) {
				if (k < 5 && ((_gis.GetBlackSoul () ^ Constants.davinci) > _angelPriceDict [k])) {
					buyableAngel = k;
				} else if (k >= 5 && ((_gis.GetRedSoul () ^ Constants.davinci) > _angelPriceDict [k])) {
					buyableAngel = k;
				}
			}
		}
	}

	private void SetEffectEquipBtn ()
	{
		
		// Scanning downward makes the first entry above 0 the highest owned; if none is found the
		// previous value stays.
		for (int i = 9; i >= 0; i--) {
			if (_amosWeaponDict [i] > 0) {
				amosBestWeapon = i;
				break;
			}
		}
	
		for (int i = 9; i >= 0; i--) {
			if (_andraWeaponDict [i] > 0) {
				andraBestWeapon = i;
				break;
			}
		}

		SetBuyableItems ();

		switch (_gis.GetCurrentCharacterType ()) {
		case CharacterType.AMOS:
			// Lights the tab only when something above the best owned weapon is affordable and the
			// player has not yet confirmed this tab.
			if ((!isCheckUserAmosEquipEffect) && (amosBestWeapon != 9) && (amosBestWeapon < buyableAmosWeapon)) {
				eff_EquipTab.SetActive (true);
				eff_Setting.SetActive (true);
			}
			break;
		case CharacterType.ANDRA:
			if ((!isCheckUserAndraEquipEffect) && (andraBestWeapon != 9) && (andraBestWeapon < buyableAndraWeapon)) {
				eff_EquipTab.SetActive (true);
				eff_Setting.SetActive (true);
			}
			break;
		}

	}

	private void SetEffectAngelBtn ()
	{

		for (int i = 9; i >= 0; i--) {
			if (_angelDict [i] > 0) {
				bestAngel = i;
				break;
			}
		}
				
		SetBuyableItems ();

		// Same rule as the weapon tab, applied to angels.
		if ((!isCheckUserAngelEffect) && (bestAngel != 9) && (bestAngel < buyableAngel)) {
			eff_AngelTab.SetActive (true);
			eff_Setting.SetActive (true);
		}
	}

	/// <summary>
	/// Andra skills occupy list indices 0 to 2 and Amos skills 3 to 5; any affordable skill whose
	/// level is not 10 lights the tab, and the last such index becomes the buyable skill.
	/// </summary>
	public void SetEffectSkillButtons (List<int> listSkillPrice)
	{
		bool isSkillBuyable = false;

		switch (_gis.GetCurrentCharacterType ()) {
		case CharacterType.ANDRA:
			for (int i = 0; i < 3; i++) {
				if ((_gis.GetBlackSoul () ^ Constants.davinci) > listSkillPrice [i] && _skillDict [i] != 10) {
					buyableAndraSkill = i;
					isSkillBuyable = true;
				}
			}

			if ((!isCheckUserAndraSkillEffect) && (isSkillBuyable)) {
				eff_SkillTab.SetActive (true);
				eff_Setting.SetActive (true);
			}
			break;

		case CharacterType.AMOS:
			for (int i = 3; i < 6; i++) {
				if ((_gis.GetBlackSoul () ^ Constants.davinci) > listSkillPrice [i] && _skillDict [i] != 10) {
					buyableAmosSkill = i;
					isSkillBuyable = true;
				}
			}

			if ((!isCheckUserAmosSkillEffect) && (isSkillBuyable)) {
				eff_SkillTab.SetActive (true);
				eff_Setting.SetActive (true);
			}
			break;
		}
	}

	public void SetEffectPotionButtons ()
	{
		bool isPotionBuyable = false;
		// Even indices are priced in gold and odd indices in red soul; the highest affordable
		// potion whose count is not 10 is kept.
		for (int i = 0; i < 10; i++) {
			if (i % 2 == 0 && ((_gis.GetGold () ^ Constants.davinci) > _potionPriceDict [i]) && _potionDict [i] != 10) {
				buyablePotion = i;
				isPotionBuyable = true;
			} else if (i % 2 != 0 && ((_gis.GetRedSoul () ^ Constants.davinci) > _potionPriceDict [i]) && _potionDict [i] != 10) {
				buyablePotion = i;
				isPotionBuyable = true;
			}
		}

		if ((!isCheckUserPotionEffect) && (isPotionBuyable)) {
			eff_PotionTab.SetActive (true);
			eff_Setting.SetActive (true);
		}
	}

	public void SetEffectMissionButtons ()
	{
		TodayMissionManager _tmm = TodayMissionManager.GetSharedInstance ();
		// The mission effect shows while any of the three daily missions is cleared but its reward
		// is not yet claimed.
		if ((_tmm.GetIsClearTodayMission (0) && !_tmm.GetIsRewardTodayMission (0)) || (_tmm.GetIsClearTodayMission (1) && !_tmm.GetIsRewardTodayMission (1)) || (_tmm.GetIsClearTodayMission (2) && !_tmm.GetIsRewardTodayMission (2))) {
			eff_Mission.SetActive (true);
		} else {
			eff_Mission.SetActive (false);
		}
	}

	public void SetEffectMissionClear (bool isActivation)
	{
		eff_MissionClear.SetActive (isActivation);
	}

	/// <summary>
	/// Turns the shared settings effect off only once no tab effect remains active.
	/// </summary>
	private void CheckAllConfirmEffect ()
	{
		if (!eff_EquipTab.activeSelf && !eff_AngelTab.activeSelf && !eff_SkillTab.activeSelf && !eff_PotionTab.activeSelf) {
			eff_Setting.SetActive (false);
		}
	}
	//  Setting Ui에 Effect 버튼 비교 끝  //

	//  Dungeon Ui에 Effect 버튼 비교 시작  //
	public void SetEffectStageTab ()
	{
		NL.Log ("UIEffect SetEffectStageTab");
		// The first branch needs the stored flag to still equal string.Empty and no stage of
		// difficulty 0 cleared; it then lights the stage tab plus the back arrow and back dungeon.
		// Otherwise the tab lights only when the current difficulty's cleared index is 9, 18 or
		// 27.
		if (PlayerPrefs.GetString ("isFirstUser") == string.Empty && _gis.GetClearDungeonStageIndex (0) == 0) {
			eff_StageTab.SetActive (true);
			eff_BackArrow.SetActive (true);
			eff_BackDungeon.SetActive (true);
		} else if (_gis.GetClearDungeonStageIndex ((int)_gis.GetStageDifficulty ()) == 9 || _gis.GetClearDungeonStageIndex ((int)_gis.GetStageDifficulty ()) == 18 || _gis.GetClearDungeonStageIndex ((int)_gis.GetStageDifficulty ()) == 27) {
			eff_StageTab.SetActive (true);
		} else {
			eff_StageTab.SetActive (false);
		}

	}

	public void SetEffectDungeon ()
	{
		NL.Log ("UIEffect SetEffectDungeon");

		// currentDungeon selects the case below, and the cleared index of the current difficulty
		// decides which effects that case lights.
		int currentDungeon = _gis.GetCurrentDungeonForDifficulty ((int)_gis.GetStageDifficulty ());
		int stageDifficulty = (int)_gis.GetStageDifficulty ();
		int currentClearedIndex = _gis.GetClearDungeonStageIndex (stageDifficulty);
		// Worked case for cleared index 18: viewing dungeon 1 lights the next arrow and next
		// dungeon, dungeon 2 lights the current dungeon, and dungeon 3 lights the back arrow and
		// back dungeon. Any other cleared index switches every dungeon effect off, the stage tab
		// included.
		if (currentClearedIndex == 9 || currentClearedIndex == 18 || currentClearedIndex == 27) {
			switch (currentDungeon) {
			case 0:
				eff_BackArrow.SetActive ((currentClearedIndex == 27) ? true : false);
				eff_BackDungeon.SetActive ((currentClearedIndex == 27) ? true : false);
				eff_CurrentDungeon.SetActive (false);
				eff_NextDungeon.SetActive ((currentClearedIndex == 9) ? true : false);
				eff_NextArrow.SetActive ((currentClearedIndex >= 9) ? true : false);
				break;
			case 1:
				eff_BackArrow.SetActive (false);
				eff_BackDungeon.SetActive (false);
				eff_CurrentDungeon.SetActive ((currentClearedIndex == 9) ? true : false);
				eff_NextArrow.SetActive ((currentClearedIndex >= 18) ? true : false);
				eff_NextDungeon.SetActive ((currentClearedIndex == 18) ? true : false);
				break;
			case 2:
				eff_BackArrow.SetActive ((currentClearedIndex == 9) ? true : false);
				eff_BackDungeon.SetActive ((currentClearedIndex == 9) ? true : false);
				eff_CurrentDungeon.SetActive ((currentClearedIndex == 18) ? true : false);
				eff_NextArrow.SetActive ((currentClearedIndex == 27) ? true : false);
				eff_NextDungeon.SetActive ((currentClearedIndex == 27) ? true : false);
				break;
			case 3:
				eff_BackArrow.SetActive ((currentClearedIndex == 18) ? true : false);
				eff_BackDungeon.SetActive ((currentClearedIndex == 18) ? true : false);
				eff_CurrentDungeon.SetActive ((currentClearedIndex == 27) ? true : false);
				eff_NextArrow.SetActive (false);
				eff_NextDungeon.SetActive (false);
				break;
			}
		} else {
			eff_StageTab.SetActive (false);
			eff_BackArrow.SetActive (false);
			eff_BackDungeon.SetActive (false);
			eff_CurrentDungeon.SetActive (false);
			eff_NextArrow.SetActive (false);
			eff_NextDungeon.SetActive (false);
		}
	}

	/// <summary>
	/// Applies the same table as SetEffectDungeon to the dungeon and difficulty the caller passes,
	/// reading the cleared index through GameInformationStorage.GetSharedInstance instead of the
	/// stored _gis.
	/// </summary>
	public void SetSelectDungeonEffect (int selectedDungeonLevel, int selectedDungeonStage, int selectedDungeonSubStage)
	{
		NL.Log ("UIEffect SetEffectDungeon");

		int currentDungeon = selectedDungeonStage;
		int stageDifficulty = selectedDungeonLevel;
		int currentClearedIndex = GameInformationStorage.GetSharedInstance ().GetClearDungeonStageIndex (selectedDungeonLevel);
		if (currentClearedIndex == 9 || currentClearedIndex == 18 || currentClearedIndex == 27) {
			switch (currentDungeon) {
			case 0:
				eff_BackArrow.SetActive ((currentClearedIndex == 27) ? true : false);
				eff_BackDungeon.SetActive ((currentClearedIndex == 27) ? true : false);
				eff_CurrentDungeon.SetActive (false);
				eff_NextDungeon.SetActive ((currentClearedIndex == 9) ? true : false);
				eff_NextArrow.SetActive ((currentClearedIndex >= 9) ? true : false);
				break;
			case 1:
				eff_BackArrow.SetActive (false);
				eff_BackDungeon.SetActive (false);
				eff_CurrentDungeon.SetActive ((currentClearedIndex == 9) ? true : false);
				eff_NextArrow.SetActive ((currentClearedIndex >= 18) ? true : false);
				eff_NextDungeon.SetActive ((currentClearedIndex == 18) ? true : false);
				break;
			case 2:
				eff_BackArrow.SetActive ((currentClearedIndex == 9) ? true : false);
				eff_BackDungeon.SetActive ((currentClearedIndex == 9) ? true : false);
				eff_CurrentDungeon.SetActive ((currentClearedIndex == 18) ? true : false);
				eff_NextArrow.SetActive ((currentClearedIndex == 27) ? true : false);
				eff_NextDungeon.SetActive ((currentClearedIndex == 27) ? true : false);
				break;
			case 3:
				eff_BackArrow.SetActive ((currentClearedIndex == 18) ? true : false);
				eff_BackDungeon.SetActive ((currentClearedIndex == 18) ? true : false);
				eff_CurrentDungeon.SetActive ((currentClearedIndex == 27) ? true : false);
				eff_NextArrow.SetActive (false);
				eff_NextDungeon.SetActive (false);
				break;
			}
		} else {
			eff_StageTab.SetActive (false);
			eff_BackArrow.SetActive (false);
			eff_BackDungeon.SetActive (false);
			eff_CurrentDungeon.SetActive (false);
			eff_NextArrow.SetActive (false);
			eff_NextDungeon.SetActive (false);
		}
	}
	//  Dungeon Ui에 Effect 버튼 비교 끝  //

	//  버튼 끄기 시작  //
	public void CheckUserConfirmEquipEffect (int currentAmosEquipIndex, int currentAndraEquipIndex)
	{
		switch (_gis.GetCurrentCharacterType ()) {
		case CharacterType.AMOS:
			if (buyableAmosWeapon == currentAmosEquipIndex) {
				eff_EquipTab.gameObject.SetActive (false);
				eff_NextItem.gameObject.SetActive (false);
				isCheckUserAmosEquipEffect = true;
				CheckAllConfirmEffect ();
			} else if ((currentAmosEquipIndex < buyableAmosWeapon) && (!isCheckUserAmosEquipEffect)) {
				eff_NextItem.gameObject.SetActive (true);
			}
			break;
		case CharacterType.ANDRA:
			if (buyableAndraWeapon == currentAndraEquipIndex) {
				eff_EquipTab.gameObject.SetActive (false);
				eff_NextItem.gameObject.SetActive (false);
				isCheckUserAndraEquipEffect = true;
				CheckAllConfirmEffect ();
			} else if ((currentAndraEquipIndex < buyableAndraWeapon) && (!isCheckUserAndraEquipEffect)) {
				eff_NextItem.gameObject.SetActive (true);
			}
			break;
		}

	}

	public void CheckUserConfirmAngelEffect (int currentAngelIndex)
	{
		if (buyableAngel == currentAngelIndex) {
			eff_AngelTab.gameObject.SetActive (false);
			eff_NextItem.gameObject.SetActive (false);
			isCheckUserAngelEffect = true;
			CheckAllConfirmEffect ();
		} else if ((currentAngelIndex < buyableAngel) && (!isCheckUserAngelEffect)) {
			eff_NextItem.gameObject.SetActive (true);
		}

	}

	/// <summary>
	/// Rescans from the viewed skill upward before comparing, so the buyable skill is the highest
	/// affordable one at or above it. For Amos, viewing 4 while 5 is affordable lights the
	/// next-item effect; if nothing is affordable the earlier value stays.
	/// </summary>
	public void CheckUserConfirmSkillEffect (int currentSkillIndex, List<int> listPriceSkills)
	{
		switch (_characterInfo._type) {
		case CharacterType.ANDRA:
			for (int i = currentSkillIndex; i < 3; i++) {
				if ((_gis.GetBlackSoul () ^ Constants.davinci) > listPriceSkills [i] && _skillDict [i] != 10) {
					buyableAndraSkill = i;
				}
			}

			if (buyableAndraSkill == currentSkillIndex) {
				eff_SkillTab.gameObject.SetActive (false);
				eff_NextItem.gameObject.SetActive (false);
				isCheckUserAndraSkillEffect = true;
				CheckAllConfirmEffect ();
			} else if ((currentSkillIndex < buyableAndraSkill) && (!isCheckUserAndraSkillEffect)) {
				eff_NextItem.gameObject.SetActive (true);
			}
			break;

		case CharacterType.AMOS:
			for (int i = currentSkillIndex; i < 6; i++) {
				if ((_gis.GetBlackSoul () ^ Constants.davinci) > listPriceSkills [i] && _skillDict [i] != 10) {
					buyableAmosSkill = i;
				}
			}

			if (buyableAmosSkill == currentSkillIndex) {
				eff_SkillTab.gameObject.SetActive (false);
				eff_NextItem.gameObject.SetActive (false);
				isCheckUserAmosSkillEffect = true;
				CheckAllConfirmEffect ();
			} else if ((currentSkillIndex < buyableAmosSkill) && (!isCheckUserAmosSkillEffect)) {
				eff_NextItem.gameObject.SetActive (true);
			}
			break;

		}

	}

	/// <summary>
	/// This rescan covers only the gold-priced even indices, and any affordable even index
	/// overwrites the stored buyable potion before the comparison.
	/// </summary>
	public void CheckUserConfirmPotionEffect (int currentPotionIndex)
	{
		for (int i = 0; i < 10; i++) {
			if (i % 2 == 0 && ((_gis.GetGold () ^ Constants.davinci) > _potionPriceDict [i]) && _potionDict [i] != 10) {
				buyablePotion = i;
			}
		}

		if (buyablePotion == currentPotionIndex) {
			eff_PotionTab.SetActive (false);
			eff_NextItem.SetActive (false);
			isCheckUserPotionEffect = true;
			CheckAllConfirmEffect ();
		} else if ((currentPotionIndex < buyablePotion) && (!isCheckUserPotionEffect)) {
			eff_NextItem.SetActive (true);
		}
	}
	//  버튼에 Effect 비교 끝  //

	//  강화 Effect 보이기 or 숨기기  //
	public void SetOnOffEnchantLight(bool isOn)
	{
		eff_EnchantLight.SetActive (isOn);
	}
	//  강화 성공 Effect  //
	public void MakeEnchantFirework()
	{
		// The halo is created with no parent, so it keeps the prefab's own position, and it is
		// destroyed after 3 seconds.
		GameObject eff_obj = Instantiate (Resources.Load ("Effects/UIEffect/Eff_Enchant_Halo_2")) as GameObject;
		Destroy (eff_obj, 3f);
	}

	//  포션 Effect 설정  //
	public void SetPotionEffect (int index)
	{
		// All potion effects are reset and hidden first so that at most one shows; odd indices 1,
		// 3, 5, 7 and 9 map to list slots 0 to 4, and any other index leaves them all hidden.
		DeactivePotionEffect ();

		if (index == 1) {
			potionEffList [0].SetActive (true);
		} else if (index == 3) {
			potionEffList [1].SetActive (true);
		} else if (index == 5) {
			potionEffList [2].SetActive (true);
		} else if (index == 7) {
			potionEffList [3].SetActive (true);
		} else if (index == 9) {
			potionEffList [4].SetActive (true);
		}
	}

	//  포션 Effect 전부 끄기 (나갈 때)  //
	public void DeactivePotionEffect ()
	{
		foreach (GameObject obj in potionEffList) {            
			obj.transform.localScale = Vector3.one;
			// Restores scale, position and rotation before hiding each effect, using y 80 for
			// objects whose name contains Grail and 85 otherwise, so an effect that was moved
			// while shown starts from the same place next time.
			obj.transform.localPosition = ((obj.name.Contains ("Grail")) ? new Vector3 (0f, 80f, 0f) : new Vector3 (0f, 85f, 0f));
			obj.transform.localRotation = Quaternion.Euler (Vector3.zero);
			obj.SetActive (false);
		}
	}

	public void PlayBuyEffect (GameObject parentObj)
	{
		GameObject eff_object = Instantiate (Resources.Load ("Effects/UiEffect/UI_BuyEffect")) as GameObject;
		// Parented under the given object, placed 75 units above its origin at unit scale, and
		// destroyed after 1.5 seconds.
		eff_object.transform.parent = parentObj.transform;
		eff_object.transform.localPosition = new Vector3(0f, 75f, 0f);
		eff_object.transform.localScale = Vector3.one;
		Destroy (eff_object, 1.5f);
	}
}
