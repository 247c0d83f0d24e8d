using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Xml;

/// <summary>
/// The game's data store, kept across scene loads. It holds the player's goods and equipment (read
/// from the defines and PlayerPrefs, and saved back at once), the menu's choices for the next game,
/// the counters of the game being played, and the hero and monster data tables.
/// Currencies are kept and returned XOR-masked with Constants.davinci; callers unmask them. The
/// Add/Use/IsHave methods take plain amounts.
/// </summary>
public class GameInformationStorage : MonoBehaviour {

	private static GameInformationStorage sharedInstance = null;

	// PlayerPrefs keys of what has no define.
	private const string KEY_GOLD = "Gold";
	private const string KEY_BLACK_SOUL = "BlackSoul";
	private const string KEY_RED_SOUL = "RedSoul";
	private const string KEY_CHARACTER_TYPE = "CurrentCharacterType";
	private const string KEY_WAVE_SCORE = "WaveScore";
	private const string KEY_TIME_ATTACK_KILL_SCORE = "TimeAttackKillScore";

	private const int NUMBER_OF_ITEMS = 10;
	private const int NUMBER_OF_SKILLS = 3;

	// Misc (potion) slots: 0 is the HP potion, 1 the holy grail (resurrection).
	private const int MISC_HP_POTION = 0;
	private const int MISC_HOLY_GRAIL = 1;

	// Weapon levels: 0 not owned, 1-998 enchant level, 999 ready to evolve, 1001-1999 evolved
	// plus enchant level. An evolved weapon has EVOLVE_RATE times the attack.
	private const int EVOLVED_LEVEL = 1000;
	private const int EVOLVE_RATE = 2;

	// Base attack of each weapon and angel, and what each enchant level above 1 adds.
	private static readonly int[] amosWeaponAtk = { 10, 25, 45, 70, 100, 140, 190, 250, 320, 400 };
	private static readonly int[] andraWeaponAtk = { 12, 28, 50, 76, 108, 150, 200, 262, 335, 420 };
	private static readonly int[] weaponAtkPerLevel = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 };
	private static readonly int[] angelAtk = { 5, 12, 22, 35, 50, 70, 95, 125, 160, 200 };
	private static readonly int[] angelAtkPerLevel = { 1, 1, 2, 2, 3, 4, 5, 6, 7, 8 };

	// Base stats of each hero (by CharacterType): attack, HP, evasion %, critical %, critical damage %.
	private static readonly int[] heroAttack = { 20, 25 };
	private static readonly int[] heroHP = { 300, 250 };
	private static readonly int[] heroEvasion = { 5, 10 };
	private static readonly int[] heroCritical = { 10, 15 };
	private static readonly int[] heroCriticalDamage = { 150, 170 };

	// Wave and time-attack scores: points per kill by monster type (0/1 normal, 2 mid-boss,
	// 3 boss), and the time score, TIME_SCORE_RATE points per second under the standard time
	// (negative over it).
	private static readonly int[] monsterScore = { 100, 150, 500, 1000 };
	private const int WAVE_STANDARD_SECONDS = 300;
	private const int TIME_ATTACK_STANDARD_SECONDS = 120;
	private const int TIME_SCORE_RATE = 10;

	// The red-soul packs of the in-app shop: pay code, red souls, price.
	private static readonly int[] redSoulPackReward = { 1500, 700, 390, 120, 55, 10 };
	private static readonly float[] redSoulPackPrice = { 99.99f, 49.99f, 29.99f, 9.99f, 5.99f, 0.99f };

	/// <summary>
	/// Attack and skill data of each hero type (0 Amos, 1 Andra), from InformationXML/CharacterAttackInformation.
	/// </summary>
	public Dictionary<int, List<CharacterAttackInformationList>> dictionaryCharacterAttackList = new Dictionary<int, List<CharacterAttackInformationList>>();
	public Dictionary<int, List<CharacterAttackInformationList>> dictionaryCharacterSkillList = new Dictionary<int, List<CharacterAttackInformationList>>();

	private Dictionary<string, MonsterInformation> dictionaryMonsterInformation = new Dictionary<string, MonsterInformation>();

	// Goods, masked.
	private int _gold;
	private int _blackSoul;
	private int _redSoul;

	// Equipment.
	private CharacterType _currentCharacterType = CharacterType.AMOS;
	private List<int> _amosWeaponList = new List<int>();
	private List<int> _andraWeaponList = new List<int>();
	private int _amosEquipmentWeapon;
	private int _andraEquipmentWeapon;
	private List<int> _angelList = new List<int>();
	private int _equipmentAngel;
	private List<int> _amosSkillList = new List<int>();
	private List<int> _andraSkillList = new List<int>();
	private List<int> _miscList = new List<int>();

	// The menu's choices for the next game.
	private Constants.GAME_TYPE _gameType = Constants.GAME_TYPE.STAGEGAME;
	private DungeonType _selectedDungeonType = DungeonType.Easy;
	private int _selectedDungeonStage;
	private int _selectedDungeonIndex;
	private int[] _currentDungeonForDifficulty = new int[3];
	private int[] _currentStageForDifficulty = new int[3];
	private string _selectedFriendID = string.Empty;
	private Constants.PREVIOUS_STAGE_RESULT _prevStageResult = Constants.PREVIOUS_STAGE_RESULT.CLEAR;
	private bool _isPayMent;

	// The game being played.
	private int[] _numberOfMonstersKilled = new int[4];
	private int _damagedCnt;
	private int _bestComboCnt;
	private int _bestDamage;
	private int _gameTime;
	private int _lastMonsterGroup;
	private PlayerObject _playerFirst;
	private PlayerObject _playerSecond;
	private int[] _firstPlayerSkills = new int[NUMBER_OF_SKILLS];
	private int[] _secondPlayerSkills = new int[NUMBER_OF_SKILLS];
	private EnemyPlayerStatus _enemyPlayerStatus;
	private bool _isMultiGame;

	/// <summary>
	/// Created on the first call and kept across scene loads.
	/// </summary>
	public static GameInformationStorage GetSharedInstance()
	{
		if(null == sharedInstance)
		{
			GameObject go = new GameObject();
			go.name = "GameInformationStorage";
			sharedInstance = go.AddComponent<GameInformationStorage>();
			DontDestroyOnLoad(go);
		}
		return sharedInstance;
	}

	void Awake()
	{
		sharedInstance = this;

		LoadCharacterAttackInformation();
		LoadMonsterInformation();
		ReloadData();
	}

	#region Saved data

	/// <summary>
	/// Re-reads the goods (PlayerPrefs) and the equipment (defines). Callers run it after each
	/// SetDefine of a weapon, angel, skill or potion list.
	/// </summary>
	public void ReloadData()
	{
		_gold = PlayerPrefs.GetInt(KEY_GOLD, 0 ^ Constants.davinci);
		_blackSoul = PlayerPrefs.GetInt(KEY_BLACK_SOUL, 0 ^ Constants.davinci);
		_redSoul = PlayerPrefs.GetInt(KEY_RED_SOUL, 0 ^ Constants.davinci);

		_currentCharacterType = (CharacterType)PlayerPrefs.GetInt(KEY_CHARACTER_TYPE, (int)CharacterType.AMOS);

		// Weapons: ten levels, then the equipped index.
		List<int> weapon = ReadList(DefineType.WeaponAmos, NUMBER_OF_ITEMS + 1);
		_amosEquipmentWeapon = weapon[NUMBER_OF_ITEMS];
		_amosWeaponList = weapon.GetRange(0, NUMBER_OF_ITEMS);

		weapon = ReadList(DefineType.WeaponAndra, NUMBER_OF_ITEMS + 1);
		_andraEquipmentWeapon = weapon[NUMBER_OF_ITEMS];
		_andraWeaponList = weapon.GetRange(0, NUMBER_OF_ITEMS);

		// Angels: ten levels, then the equipped index.
		List<int> angel = ReadList(DefineType.Angel, NUMBER_OF_ITEMS + 1);
		_equipmentAngel = angel[NUMBER_OF_ITEMS];
		_angelList = angel.GetRange(0, NUMBER_OF_ITEMS);

		_amosSkillList = ReadList(DefineType.SkillAmos, NUMBER_OF_SKILLS);
		_andraSkillList = ReadList(DefineType.SkillAndra, NUMBER_OF_SKILLS);

		_miscList = ReadList(DefineType.Potion, NUMBER_OF_ITEMS);
	}

	/// <summary>
	/// A define holding numbers joined by ", " (DefineManager gives the default when unset); missing ones are 0.
	/// </summary>
	private List<int> ReadList(DefineType type, int count)
	{
		object define = DefineManager.Instance().GetDefine(type);
		List<int> list = ParseList((null == define) ? string.Empty : define.ToString());
		while(list.Count < count)
		{
			list.Add(0);
		}
		return list.GetRange(0, count);
	}

	private List<int> ParseList(string text)
	{
		List<int> list = new List<int>();
		if(string.IsNullOrEmpty(text.Trim()))
		{
			return list;
		}

		foreach(string item in text.Split(','))
		{
			int value;
			list.Add(int.TryParse(item.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0);
		}
		return list;
	}

	private void SaveMiscList()
	{
		string szMiscList = string.Empty;
		for(int i = 0; i < _miscList.Count; i++)
		{
			szMiscList += _miscList[i].ToString();
			if(i < _miscList.Count - 1)
			{
				szMiscList += ", ";
			}
		}
		DefineManager.Instance().SetDefine(DefineType.Potion, szMiscList);
	}

	#endregion

	#region Goods

	public int GetGold()
	{
		return _gold;
	}

	public int GetBlackSoul()
	{
		return _blackSoul;
	}

	public int GetRedSoul()
	{
		return _redSoul;
	}

	public bool IsHaveGold(int price)
	{
		return (_gold ^ Constants.davinci) >= price;
	}

	public bool IsHaveBlackSoul(int price)
	{
		return (_blackSoul ^ Constants.davinci) >= price;
	}

	public bool IsHaveRedSoul(int price)
	{
		return (_redSoul ^ Constants.davinci) >= price;
	}

	public void AddGold(int amount)
	{
		_gold = ((_gold ^ Constants.davinci) + amount) ^ Constants.davinci;
		PlayerPrefs.SetInt(KEY_GOLD, _gold);
	}

	public void AddBlackSoul(int amount)
	{
		_blackSoul = ((_blackSoul ^ Constants.davinci) + amount) ^ Constants.davinci;
		PlayerPrefs.SetInt(KEY_BLACK_SOUL, _blackSoul);
	}

	public void AddRedSoul(int amount)
	{
		_redSoul = ((_redSoul ^ Constants.davinci) + amount) ^ Constants.davinci;
		PlayerPrefs.SetInt(KEY_RED_SOUL, _redSoul);
	}

	/// <summary>
	/// Spends the price (callers check the balance first).
	/// </summary>
	public void UseGold(int price)
	{
		AddGold(-price);
	}

	public void UseBlackSoul(int price)
	{
		AddBlackSoul(-price);
	}

	public void UseRedSoul(int price)
	{
		AddRedSoul(-price);
	}

	/// <summary>
	/// HP potions (misc slot 0).
	/// </summary>
	public void AddPotion(int count)
	{
		SetNumberOfPotions(MISC_HP_POTION, _miscList[MISC_HP_POTION] + count);
	}

	/// <summary>
	/// Holy grails, the resurrection item (misc slot 1).
	/// </summary>
	public void AddHolyGrail(int count)
	{
		SetNumberOfPotions(MISC_HOLY_GRAIL, _miscList[MISC_HOLY_GRAIL] + count);
	}

	public int GetNumberOfPotions(int slot)
	{
		return _miscList[slot];
	}

	public void SetNumberOfPotions(int slot, int count)
	{
		_miscList[slot] = count;
		SaveMiscList();
		ReloadData();
	}

	public List<int> GetMiscList()
	{
		return _miscList;
	}

	/// <summary>
	/// Adds the goods, then posts the new totals to the given server page: form field "datas",
	/// the AES-encrypted JSON {"0":{"id","gold","blacksoul","redsoul"}}. The answer is only logged.
	/// </summary>
	public void PostGoodsInfoToServer(string url, int gold, int blackSoul, int redSoul, string callPos = "")
	{
		AddGold(gold);
		AddBlackSoul(blackSoul);
		AddRedSoul(redSoul);

		Hashtable content = new Hashtable();
		content.Add("id", GetUserID());
		content.Add("gold", _gold ^ Constants.davinci);
		content.Add("blacksoul", _blackSoul ^ Constants.davinci);
		content.Add("redsoul", _redSoul ^ Constants.davinci);

		Hashtable hash = new Hashtable();
		hash.Add("0", content);

		WWWForm form = new WWWForm();
		form.AddField("datas", Encoder.AES_encrypt(JSONPaser.Encoding(hash)));

		WWW www = new WWW(url, form);
		StartCoroutine(WaitForGoodsInfo(www, callPos));
	}

	private IEnumerator WaitForGoodsInfo(WWW www, string callPos)
	{
		yield return www;

		if(!string.IsNullOrEmpty(www.error))
		{
			NL.Log("GameInformationStorage PostGoodsInfoToServer failed (" + callPos + "): " + www.error);
			yield break;
		}
		NL.Log("GameInformationStorage PostGoodsInfoToServer (" + callPos + "): " + Encoder.AES_decrypt(www.text));
	}

	/// <summary>
	/// The red-soul pack at the index (0 the largest), as the in-app shop sells it.
	/// </summary>
	public InAppGoodsInfo GetRedSoulInAppGoodsInfo(int index)
	{
		InAppGoodsInfo info = new InAppGoodsInfo();
		info.nOriginIndex = index;
		info.stringPayCode = "bw_redsoul_00" + index;
		info.nEventReward = redSoulPackReward[index];
		info._iosPrice = redSoulPackPrice[index];
		info.nEventPrice = Mathf.CeilToInt(redSoulPackPrice[index]);
		return info;
	}

	/// <summary>
	/// Marks an in-app purchase as in progress.
	/// </summary>
	public void SetPayMent(bool isPayMent)
	{
		_isPayMent = isPayMent;
	}

	#endregion

	#region Heroes and equipment

	public string GetUserID()
	{
		return SystemInfo.deviceUniqueIdentifier;
	}

	public string GetUserRalladorNickname()
	{
		return GetUserID();
	}

	public CharacterType GetCurrentCharacterType()
	{
		return _currentCharacterType;
	}

	public void SetCurrentCharacterType(CharacterType type)
	{
		_currentCharacterType = type;
		PlayerPrefs.SetInt(KEY_CHARACTER_TYPE, (int)type);
	}

	public List<int> GetWeaponList(CharacterType type)
	{
		return (CharacterType.AMOS == type) ? _amosWeaponList : _andraWeaponList;
	}

	public int GetEuipmenetWeapon(CharacterType type)
	{
		return (CharacterType.AMOS == type) ? _amosEquipmentWeapon : _andraEquipmentWeapon;
	}

	public List<int> GetCurrentCharacterWeaponList()
	{
		return GetWeaponList(_currentCharacterType);
	}

	public int GetCurrentCharacterEquipmenetWeapon()
	{
		return GetEuipmenetWeapon(_currentCharacterType);
	}

	public List<int> GetAngelList()
	{
		return _angelList;
	}

	public int GetEuipmenetAngel()
	{
		return _equipmentAngel;
	}

	public int GetAngelIndex()
	{
		return _equipmentAngel;
	}

	public int GetCurrentPetType()
	{
		return _equipmentAngel;
	}

	public List<int> GetAmosSkillList()
	{
		return _amosSkillList;
	}

	public List<int> GetAndraSkillList()
	{
		return _andraSkillList;
	}

	/// <summary>
	/// The six skill levels in the order of Constants.skillBaseDamage: Andra's three, then Amos's.
	/// </summary>
	public int GetSkill(int index)
	{
		return (index < NUMBER_OF_SKILLS) ? _andraSkillList[index] : _amosSkillList[index - NUMBER_OF_SKILLS];
	}

	/// <summary>
	/// A skill's damage in percent of the hero's attack, at its current level.
	/// </summary>
	public int GetAmosSkillAtk(int index)
	{
		return (int)(Constants.amosSkillLevelDamage[index] * _amosSkillList[index] + Constants.skillBaseDamage[index + NUMBER_OF_SKILLS]);
	}

	public int GetAndraSkillAtk(int index)
	{
		return (int)(Constants.andraSkillLevelDamage[index] * _andraSkillList[index] + Constants.skillBaseDamage[index]);
	}

	/// <summary>
	/// A weapon's base attack; an evolved weapon's is EVOLVE_RATE times higher.
	/// </summary>
	public int GetWeaponAtk(CharacterType type, int index)
	{
		int atk = (CharacterType.AMOS == type) ? amosWeaponAtk[index] : andraWeaponAtk[index];
		return (EVOLVED_LEVEL < GetWeaponList(type)[index]) ? atk * EVOLVE_RATE : atk;
	}

	/// <summary>
	/// The attack a weapon's enchant levels add, counting extraLevels more (an enchant preview).
	/// A weapon not owned adds nothing.
	/// </summary>
	public int GetWeaponBonusAtk(CharacterType type, int index, int extraLevels)
	{
		int level = GetWeaponList(type)[index];
		if(0 == level)
		{
			return 0;
		}

		int rate = 1;
		if(EVOLVED_LEVEL < level)
		{
			level -= EVOLVED_LEVEL;
			rate = EVOLVE_RATE;
		}
		return Mathf.Max(0, level - 1 + extraLevels) * weaponAtkPerLevel[index] * rate;
	}

	public int GetAngelAtk(int index)
	{
		return angelAtk[index];
	}

	/// <summary>
	/// The equipped angel's attack.
	/// </summary>
	public int GetAngelAtk()
	{
		return GetAngelAtk(_equipmentAngel) + GetAngelBonusAtk(_equipmentAngel, 0);
	}

	public int GetAngelBonusAtk(int index, int extraLevels)
	{
		int level = _angelList[index];
		if(0 == level)
		{
			return 0;
		}
		return Mathf.Max(0, level - 1 + extraLevels) * angelAtkPerLevel[index];
	}

	/// <summary>
	/// The hero's stats with the equipped weapon and angel: the attack adds both, with their
	/// enchant bonus.
	/// </summary>
	public CharacterInformation GetCharacterInformation(CharacterType type)
	{
		int hero = (int)type;
		int weapon = GetEuipmenetWeapon(type);

		CharacterInformation info = new CharacterInformation();
		info._type = type;
		info._currentWeapon = weapon;
		info._currentAngel = _equipmentAngel;
		info.nWeaponType = weapon;
		info.nWeaponSkinType = GetSkinDefine(type);

		info.nAttack = heroAttack[hero] + GetWeaponAtk(type, weapon) + GetWeaponBonusAtk(type, weapon, 0) + GetAngelAtk();
		info.nHP = heroHP[hero];
		info.nEvasion = heroEvasion[hero];
		info.nCritical = heroCritical[hero];
		info.nCriticalDamage = heroCriticalDamage[hero];
		return info;
	}

	private int GetSkinDefine(CharacterType type)
	{
		object skin = DefineManager.Instance().GetDefine((CharacterType.AMOS == type) ? DefineType.SkinsAmosCharacter : DefineType.SkinsAndraCharacter);
		int value;
		return (null != skin && int.TryParse(skin.ToString(), out value)) ? value : 0;
	}

	#endregion

	#region Choices for the next game

	public Constants.GAME_TYPE GetGameType()
	{
		return _gameType;
	}

	/// <summary>
	/// The wave and time-attack games have no stage: their current stage and dungeon become -1
	/// (wave) and -2 (time attack), as their stage files are numbered.
	/// </summary>
	public void SetGameType(Constants.GAME_TYPE type)
	{
		_gameType = type;

		if(Constants.GAME_TYPE.WAVEGAME == type || Constants.GAME_TYPE.TIMEATTACK == type)
		{
			int sentinel = (Constants.GAME_TYPE.WAVEGAME == type) ? -1 : -2;
			for(int i = 0; i < _currentStageForDifficulty.Length; i++)
			{
				_currentDungeonForDifficulty[i] = sentinel;
				_currentStageForDifficulty[i] = sentinel;
			}
		}
	}

	public bool GetIsMultiGame()
	{
		return _isMultiGame;
	}

	public bool GetIsNewVersion()
	{
		return true;
	}

	public DungeonType GetSelectedDungeonType()
	{
		return _selectedDungeonType;
	}

	public void SetSelectedDungeonType(DungeonType type)
	{
		_selectedDungeonType = type;
	}

	/// <summary>
	/// The difficulty of the game: the selected one.
	/// </summary>
	public DungeonType GetStageDifficulty()
	{
		return _selectedDungeonType;
	}

	public void SetCurrentDifficulty(DungeonType type)
	{
		_selectedDungeonType = type;
	}

	/// <summary>
	/// The act (0-4) chosen on the stage map.
	/// </summary>
	public int GetSelectedDungeonStage()
	{
		return _selectedDungeonStage;
	}

	public void SetSelectedDungeonStage(int stage)
	{
		_selectedDungeonStage = stage;
		_currentDungeonForDifficulty[(int)_selectedDungeonType] = stage;
	}

	/// <summary>
	/// The stage (0-8) chosen in the act.
	/// </summary>
	public int GetSelectedDungeonIndex()
	{
		return _selectedDungeonIndex;
	}

	public void SetSelectedDungeonIndex(int index)
	{
		_selectedDungeonIndex = index;
		_currentStageForDifficulty[(int)_selectedDungeonType] = index;
	}

	/// <summary>
	/// The act last chosen at the difficulty (-1 wave, -2 time attack).
	/// </summary>
	public int GetCurrentDungeonForDifficulty(int difficulty)
	{
		return _currentDungeonForDifficulty[difficulty];
	}

	public void SetCurrentDungeonForDifficulty(int difficulty, int dungeon)
	{
		_currentDungeonForDifficulty[difficulty] = dungeon;
	}

	/// <summary>
	/// The stage last chosen at the difficulty (-1 wave, -2 time attack).
	/// </summary>
	public int GetCurrentStageForDifficulty(int difficulty)
	{
		return _currentStageForDifficulty[difficulty];
	}

	public void SetCurrentStageForDifficulty(int difficulty, int stage)
	{
		_currentStageForDifficulty[difficulty] = stage;
	}

	/// <summary>
	/// How many stages of the difficulty are cleared: its define holds the 1-based stage reached.
	/// </summary>
	public int GetClearDungeonStageIndex(int difficulty)
	{
		DefineType type = DefineType.Dungeon_Easy;
		if((int)DungeonType.Normal == difficulty)
		{
			type = DefineType.Dungeon_Normal;
		}
		else if((int)DungeonType.Hard == difficulty)
		{
			type = DefineType.Dungeon_Hard;
		}

		object define = DefineManager.Instance().GetDefine(type);
		int reached;
		if(null == define || !int.TryParse(define.ToString(), out reached))
		{
			return 0;
		}
		return Mathf.Max(0, reached - 1);
	}

	/// <summary>
	/// The monster level of a stage (1-45) at the selected difficulty: the stage number times the
	/// difficulty's multiplier, as the clear rewards are scaled.
	/// </summary>
	public float GetStageLevel(int stageNumber)
	{
		return stageNumber * Constants.bonusValOfDifficulty[(int)_selectedDungeonType];
	}

	public string GetSelectedFriendID()
	{
		return _selectedFriendID;
	}

	public void SetSelectedFriendID(string id)
	{
		_selectedFriendID = id;
	}

	public void SetPrevStageResult(Constants.PREVIOUS_STAGE_RESULT result)
	{
		_prevStageResult = result;
	}

	#endregion

	#region The game being played

	public void ResetNumberOfMonstersKilled()
	{
		for(int i = 0; i < _numberOfMonstersKilled.Length; i++)
		{
			_numberOfMonstersKilled[i] = 0;
		}
	}

	/// <summary>
	/// Counts a kill by monster type (0/1 normal, 2 mid-boss, 3 boss).
	/// </summary>
	public void IncreaseNumberOfMonstersKilled(int monsterType)
	{
		_numberOfMonstersKilled[Mathf.Clamp(monsterType, 0, _numberOfMonstersKilled.Length - 1)]++;
	}

	public int GetMonsterKillCntForTimeAttack()
	{
		int count = 0;
		foreach(int killed in _numberOfMonstersKilled)
		{
			count += killed;
		}
		return count;
	}

	/// <summary>
	/// true resets the count of hits taken; false counts one more.
	/// </summary>
	public void SetDamagedCnt(bool isReset)
	{
		_damagedCnt = isReset ? 0 : _damagedCnt + 1;
	}

	public int GetDamagedCnt()
	{
		return _damagedCnt;
	}

	/// <summary>
	/// Keeps the best combo; isReset sets it as given.
	/// </summary>
	public void SetBestComboCnt(int combo, bool isReset = false)
	{
		_bestComboCnt = isReset ? combo : Mathf.Max(_bestComboCnt, combo);
	}

	public int GetBestComboCnt()
	{
		return _bestComboCnt;
	}

	/// <summary>
	/// Keeps the best damage; isReset sets it as given.
	/// </summary>
	public void SetBestDamage(int damage, bool isReset = false)
	{
		_bestDamage = isReset ? damage : Mathf.Max(_bestDamage, damage);
	}

	public int GetBestDamage()
	{
		return _bestDamage;
	}

	/// <summary>
	/// The playing time of the game, in seconds.
	/// </summary>
	public void SetGameTime(int seconds)
	{
		_gameTime = seconds;
	}

	public void SetLastMonsterGroup(int group)
	{
		_lastMonsterGroup = group;
	}

	public int GetLastMonsterGroup()
	{
		return _lastMonsterGroup;
	}

	public void SetPlayerFirst(PlayerObject player)
	{
		_playerFirst = player;
	}

	public PlayerObject GetPlayerFirst()
	{
		return _playerFirst;
	}

	public void SetPlayerSecond(PlayerObject player)
	{
		_playerSecond = player;
	}

	public PlayerObject GetPlayerSecond()
	{
		return _playerSecond;
	}

	public void SetFristPlayerSkills(int skill1, int skill2, int skill3)
	{
		_firstPlayerSkills[0] = skill1;
		_firstPlayerSkills[1] = skill2;
		_firstPlayerSkills[2] = skill3;
	}

	public int GetFirstPlayerSkillLevel(int index)
	{
		return _firstPlayerSkills[index];
	}

	public void SetSecondPlayerSkills(int skill1, int skill2, int skill3)
	{
		_secondPlayerSkills[0] = skill1;
		_secondPlayerSkills[1] = skill2;
		_secondPlayerSkills[2] = skill3;
	}

	public int GetSecondPlayerSkillLevel(int index)
	{
		return _secondPlayerSkills[index];
	}

	/// <summary>
	/// The PvP opponent; setting one makes the game a multiplayer game.
	/// </summary>
	public void SetEnemyPlayerStatus(EnemyPlayerStatus status)
	{
		_enemyPlayerStatus = status;
		_isMultiGame = (null != status);
	}

	public EnemyPlayerStatus GetEnemyPlayerStatus()
	{
		return _enemyPlayerStatus;
	}

	#endregion

	#region Scores

	/// <summary>
	/// Points for the monsters killed, by type.
	/// </summary>
	public int GetMonsterScore()
	{
		int score = 0;
		for(int i = 0; i < _numberOfMonstersKilled.Length; i++)
		{
			score += _numberOfMonstersKilled[i] * monsterScore[i];
		}
		return score;
	}

	/// <summary>
	/// Points for the seconds the game in play has run under the mode's standard time; negative when over it.
	/// </summary>
	public int GetTimeScore()
	{
		int standard = (Constants.GAME_TYPE.TIMEATTACK == _gameType) ? TIME_ATTACK_STANDARD_SECONDS : WAVE_STANDARD_SECONDS;
		return (standard - GameStageManager.GetSharedInstance().GetIntegerPlayingTime()) * TIME_SCORE_RATE;
	}

	/// <summary>
	/// The game's score: the minimum score, the monster and time scores and, on a clear, the clear
	/// points; never below the minimum score.
	/// </summary>
	public int GetStageScore(bool isClear)
	{
		int score = Constants.MinimumScore + GetMonsterScore() + GetTimeScore() + (isClear ? Constants.StageClearPoint : 0);
		return Mathf.Max(Constants.MinimumScore, score);
	}

	public int GetWaveScore()
	{
		return PlayerPrefs.GetInt(KEY_WAVE_SCORE, 0);
	}

	public void SetWaveScore(int score)
	{
		PlayerPrefs.SetInt(KEY_WAVE_SCORE, score);
	}

	public int GetTimeAttackKillScore()
	{
		return PlayerPrefs.GetInt(KEY_TIME_ATTACK_KILL_SCORE, 0);
	}

	public void SetTimeAttackKillScore(int score)
	{
		PlayerPrefs.SetInt(KEY_TIME_ATTACK_KILL_SCORE, score);
	}

	/// <summary>
	/// Whether the time-attack score is recorded: not in the event dungeon.
	/// </summary>
	public bool GetIsTimeAttackScoreSetting()
	{
		object eventDungeon = DefineManager.Instance().GetDefine(DefineType.EventDungeon);
		return null == eventDungeon || "true" != eventDungeon.ToString();
	}

	#endregion

	#region Hero and monster data

	public MonsterInformation GetMonsterInformationWithName(string name)
	{
		MonsterInformation info;
		if(dictionaryMonsterInformation.TryGetValue(name, out info))
		{
			return info;
		}

		// An unknown monster gets the plain defaults: one attack with one hit.
		NL.Error("GameInformationStorage: no monster information for " + name);
		info = new MonsterInformation();
		AttackInformation attack = new AttackInformation();
		attack.listAttackTimes = new List<AttackTimeInformation>();
		attack.listAttackTimes.Add(new AttackTimeInformation());
		info.listAttacks = new List<AttackInformation>();
		info.listAttacks.Add(attack);
		return info;
	}

	/// <summary>
	/// InformationXML/CharacterAttackInformation: per Character (type 0 Amos, 1 Andra), Attack and
	/// Skill elements in order, each with its Step elements (CharacterAttackInformation), each with
	/// its Time elements (CharacterAttackTimeInformation). Attributes are named after the fields.
	/// </summary>
	private void LoadCharacterAttackInformation()
	{
		XmlDocument xmlDocument = LoadXml("InformationXML/CharacterAttackInformation");
		if(null == xmlDocument)
		{
			return;
		}

		foreach(XmlNode characterNode in xmlDocument.GetElementsByTagName("Character"))
		{
			int type = int.Parse(characterNode.Attributes["type"].Value, CultureInfo.InvariantCulture);
			List<CharacterAttackInformationList> attacks = new List<CharacterAttackInformationList>();
			List<CharacterAttackInformationList> skills = new List<CharacterAttackInformationList>();

			foreach(XmlNode attackNode in characterNode.ChildNodes)
			{
				if(XmlNodeType.Element != attackNode.NodeType)
				{
					continue;
				}

				CharacterAttackInformationList attackList = new CharacterAttackInformationList();
				foreach(XmlNode stepNode in Elements(attackNode, "Step"))
				{
					CharacterAttackInformation step = new CharacterAttackInformation();
					SetFields(step, stepNode);
					step.listAttackTimeObjects = new List<CharacterAttackTimeInformation>();
					foreach(XmlNode timeNode in Elements(stepNode, "Time"))
					{
						CharacterAttackTimeInformation time = new CharacterAttackTimeInformation();
						SetFields(time, timeNode);
						step.listAttackTimeObjects.Add(time);
					}
					attackList._attacklist.Add(step);
				}

				if("Attack" == attackNode.Name)
				{
					attacks.Add(attackList);
				}
				else if("Skill" == attackNode.Name)
				{
					skills.Add(attackList);
				}
			}

			dictionaryCharacterAttackList[type] = attacks;
			dictionaryCharacterSkillList[type] = skills;
		}
	}

	/// <summary>
	/// InformationXML/MonsterInformation: Monster elements (MonsterInformation, keyed by name), each
	/// with its Attack elements (AttackInformation), each with its Time elements
	/// (AttackTimeInformation). Attributes are named after the fields.
	/// </summary>
	private void LoadMonsterInformation()
	{
		XmlDocument xmlDocument = LoadXml("InformationXML/MonsterInformation");
		if(null == xmlDocument)
		{
			return;
		}

		foreach(XmlNode monsterNode in xmlDocument.GetElementsByTagName("Monster"))
		{
			MonsterInformation monster = new MonsterInformation();
			SetFields(monster, monsterNode);
			monster.listAttacks = new List<AttackInformation>();
			foreach(XmlNode attackNode in Elements(monsterNode, "Attack"))
			{
				AttackInformation attack = new AttackInformation();
				SetFields(attack, attackNode);
				attack.listAttackTimes = new List<AttackTimeInformation>();
				foreach(XmlNode timeNode in Elements(attackNode, "Time"))
				{
					AttackTimeInformation time = new AttackTimeInformation();
					SetFields(time, timeNode);
					attack.listAttackTimes.Add(time);
				}
				monster.listAttacks.Add(attack);
			}
			dictionaryMonsterInformation[monsterNode.Attributes["name"].Value] = monster;
		}
	}

	private XmlDocument LoadXml(string path)
	{
		TextAsset textAsset = Resources.Load(path) as TextAsset;
		if(null == textAsset)
		{
			NL.Error("GameInformationStorage: " + path + " not found");
			return null;
		}

		XmlDocument xmlDocument = new XmlDocument();
		xmlDocument.LoadXml(textAsset.text);
		return xmlDocument;
	}

	private List<XmlNode> Elements(XmlNode parent, string name)
	{
		List<XmlNode> list = new List<XmlNode>();
		foreach(XmlNode child in parent.ChildNodes)
		{
			if(XmlNodeType.Element == child.NodeType && name == child.Name)
			{
				list.Add(child);
			}
		}
		return list;
	}

	/// <summary>
	/// Sets each public field named by an attribute of the node; other attributes are skipped.
	/// </summary>
	private void SetFields(object target, XmlNode node)
	{
		foreach(XmlAttribute attribute in node.Attributes)
		{
			FieldInfo field = target.GetType().GetField(attribute.Name);
			if(null != field)
			{
				field.SetValue(target, Convert.ChangeType(attribute.Value, field.FieldType, CultureInfo.InvariantCulture));
			}
		}
	}

	#endregion
}
