using UnityEngine;
using System;

/// <summary>
/// The day's Easy, Normal and Hard missions. The mission table (ScriptManager.GetMissionDictionary)
/// holds one mission of each type per level, in the order of _missionTypeOrder: Easy 0..6, Normal
/// 7..13, Hard 14..20; its "complete" value is the goal. A random mission of each level is picked on
/// the first start of a day; signed in, the login answer's easy/normal/hard_mission (1: that level's
/// reward was taken today) mark rewards taken elsewhere. Indexes, progress and taken rewards are kept
/// in PlayerPrefs, so they survive restarts.
/// </summary>
public class MissionManager
{
	private static readonly Constants.MISSION_TYPE[] _missionTypeOrder =
	{
		Constants.MISSION_TYPE.ENCHANT_WEAPON,
		Constants.MISSION_TYPE.ENCHANT_ANGEL,
		Constants.MISSION_TYPE.BUY_POTION,
		Constants.MISSION_TYPE.CLEAR_STAGE,
		Constants.MISSION_TYPE.GET_GOLD,
		Constants.MISSION_TYPE.GET_BLACKSOUL,
		Constants.MISSION_TYPE.COMBO,
	};

	private static MissionManager _instance = null;

	private MissionData _missionData;

	public static MissionManager Instance()
	{
		if (_instance == null)
		{
			_instance = new MissionManager();
			_instance.Load();
		}
		return _instance;
	}

	public MissionData GetMissionData()
	{
		CheckDay();
		return _missionData;
	}

	/// <summary>
	/// Keeps the reward flags the mission panel has just set.
	/// </summary>
	public void GetReward()
	{
		Save();
	}

	/// <summary>
	/// Takes the day's rewards the server says were taken (1), so a reward claimed on another device
	/// or before a reinstall is not paid again.
	/// </summary>
	public void SetServerMission(int easyMission, int normalMission, int hardMission)
	{
		CheckDay();

		if (easyMission == 1)
			_missionData.EasyAlreadyReward = true;
		if (normalMission == 1)
			_missionData.NormalAlreadyReward = true;
		if (hardMission == 1)
			_missionData.HardAlreadyReward = true;

		Save();
	}

	public void EnchantWeapon(int count)
	{
		AddProgress(Constants.MISSION_TYPE.ENCHANT_WEAPON, count, false);
	}

	public void EnchantAngel(int count)
	{
		AddProgress(Constants.MISSION_TYPE.ENCHANT_ANGEL, count, false);
	}

	public void BuyPotion()
	{
		AddProgress(Constants.MISSION_TYPE.BUY_POTION, 1, false);
	}

	public void ClearStage()
	{
		AddProgress(Constants.MISSION_TYPE.CLEAR_STAGE, 1, false);
	}

	public void GetGold(int gold)
	{
		AddProgress(Constants.MISSION_TYPE.GET_GOLD, gold, false);
	}

	public void GetBlackSoul(int blackSoul)
	{
		AddProgress(Constants.MISSION_TYPE.GET_BLACKSOUL, blackSoul, false);
	}

	/// <summary>
	/// A combo mission asks for one combo of its goal, so the best combo counts, not the sum.
	/// </summary>
	public void Combo(int combo)
	{
		AddProgress(Constants.MISSION_TYPE.COMBO, combo, true);
	}

	private void AddProgress(Constants.MISSION_TYPE type, int amount, bool isRecord)
	{
		CheckDay();

		if (GetMissionType(_missionData.EasyIndex) == type)
			_missionData.EasyProgress = NextProgress(_missionData.EasyIndex, _missionData.EasyProgress, amount, isRecord);
		if (GetMissionType(_missionData.NormalIndex) == type)
			_missionData.NormalProgress = NextProgress(_missionData.NormalIndex, _missionData.NormalProgress, amount, isRecord);
		if (GetMissionType(_missionData.HardIndex) == type)
			_missionData.HardProgress = NextProgress(_missionData.HardIndex, _missionData.HardProgress, amount, isRecord);

		Save();
	}

	/// <summary>
	/// Progress stops at the goal, so a finished mission shows its goal.
	/// </summary>
	private int NextProgress(int missionIndex, int progress, int amount, bool isRecord)
	{
		int goal = int.Parse(ScriptManager.Instance.GetMissionDictionary(missionIndex)["complete"]);
		int next = isRecord ? Mathf.Max(progress, amount) : progress + amount;
		return Mathf.Min(next, goal);
	}

	private Constants.MISSION_TYPE GetMissionType(int missionIndex)
	{
		return _missionTypeOrder[missionIndex % _missionTypeOrder.Length];
	}

	private void CheckDay()
	{
		if (PlayerPrefs.GetString("missionDay") != Today())
		{
			int count = _missionTypeOrder.Length;
			StartDay(UnityEngine.Random.Range(0, count), count + UnityEngine.Random.Range(0, count), count * 2 + UnityEngine.Random.Range(0, count));
		}
	}

	private void StartDay(int easyIndex, int normalIndex, int hardIndex)
	{
		NL.Log("MissionManager StartDay " + easyIndex + ", " + normalIndex + ", " + hardIndex);

		PlayerPrefs.SetString("missionDay", Today());

		_missionData = new MissionData();
		_missionData.EasyIndex = easyIndex;
		_missionData.NormalIndex = normalIndex;
		_missionData.HardIndex = hardIndex;
		Save();
	}

	private static string Today()
	{
		return DateTime.Today.ToString("yyyyMMdd");
	}

	private void Load()
	{
		_missionData = new MissionData();
		_missionData.EasyIndex = PlayerPrefs.GetInt("missionEasyIndex");
		_missionData.NormalIndex = PlayerPrefs.GetInt("missionNormalIndex");
		_missionData.HardIndex = PlayerPrefs.GetInt("missionHardIndex");
		_missionData.EasyProgress = PlayerPrefs.GetInt("missionEasyProgress");
		_missionData.NormalProgress = PlayerPrefs.GetInt("missionNormalProgress");
		_missionData.HardProgress = PlayerPrefs.GetInt("missionHardProgress");
		_missionData.EasyAlreadyReward = PlayerPrefs.GetInt("missionEasyReward") == 1;
		_missionData.NormalAlreadyReward = PlayerPrefs.GetInt("missionNormalReward") == 1;
		_missionData.HardAlreadyReward = PlayerPrefs.GetInt("missionHardReward") == 1;
	}

	private void Save()
	{
		PlayerPrefs.SetInt("missionEasyIndex", _missionData.EasyIndex);
		PlayerPrefs.SetInt("missionNormalIndex", _missionData.NormalIndex);
		PlayerPrefs.SetInt("missionHardIndex", _missionData.HardIndex);
		PlayerPrefs.SetInt("missionEasyProgress", _missionData.EasyProgress);
		PlayerPrefs.SetInt("missionNormalProgress", _missionData.NormalProgress);
		PlayerPrefs.SetInt("missionHardProgress", _missionData.HardProgress);
		PlayerPrefs.SetInt("missionEasyReward", _missionData.EasyAlreadyReward ? 1 : 0);
		PlayerPrefs.SetInt("missionNormalReward", _missionData.NormalAlreadyReward ? 1 : 0);
		PlayerPrefs.SetInt("missionHardReward", _missionData.HardAlreadyReward ? 1 : 0);
		PlayerPrefs.Save();
	}
}
