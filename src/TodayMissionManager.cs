/*
 * Tracks three daily missions (easy, normal and hard levels 0, 1 and 2) in PlayerPrefs and
 * advances them as gameplay reports events. RequestCurrTimeToServerAndSetTodayMission gets the
 * date from a server, or falls back to the local date. On a new day it rolls a random type for
 * each level and resets its progress, clear flag, goal and reward. The Set…MissionInfo methods and
 * SetMonsterCatchMissionInfo filter events by the stored type and pass matching ones to
 * SaveTodayMissionInfo, which adds progress until the goal is met. Each level's type is an index
 * into its icon array, the goal arrays in Constants and the branches below, so all of them must
 * stay in step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TodayMissionManager : MonoBehaviour {

	/// <summary>
	/// Set in Awake to the most recently awakened instance. GetSharedInstance returns null until
	/// some instance has awoken.
	/// </summary>
	private static TodayMissionManager sharedInstance = null;
	
	/// <summary>
	/// The 43 entries below are indexed by the stored easy mission type (0 to 42). The position
	/// must match Constants.easyTodayMissionGoalNumArr and the type checks in the Set…MissionInfo
	/// methods.
	/// </summary>
	public List<string> easyTodayMissionTitles;
	public List<string> easyTodayMissionContents;
	
	[HideInInspector]
	public string[] easyTodayMissionIconNames = {"Icon_Weapon01", "Icon_Angel01", "Icon_Weapon02", "Icon_Angel02", "Icon_Potion01", "Icon_Potion01", "Icon_Stage01", "Icon_Stage01", "Icon_Gold01", "Icon_Gold01", "Icon_BlackSoul01", "Icon_BlackSoul01", "Icon_Combo01", "Icon_Combo01", "Icon_WithFriend01", "Icon_Coval01", "Icon_Coval02", "Icon_Champion_Coval01", "Icon_Champion_Coval02", "Icon_DemonMagican01", "Icon_DemonMagican02", "Icon_Bear01", "Icon_Bear02", "Icon_Champion_Bear01", "Icon_Champion_Bear02", "Icon_Imp01", "Icon_Imp02", "Icon_Imp03", "Icon_Champion_Imp01", "Icon_Champion_Imp02", "Icon_Champion_Imp03", "Icon_Naga01", "Icon_Naga02", "Icon_Champion_Naga01", "Icon_Champion_Naga02", "Icon_Nivas01", "Icon_Nivas02", "Icon_Sufferer01", "Icon_Champion_Sufferer01", "Icon_Troglodyte01", "Icon_Troglodyte02", "Icon_Champion_Troglodyte01", "Icon_Champion_Troglodyte02"};
	
	public List<string> normalTodayMissionTitles;
	public List<string> normalTodayMissionContents;
	
	/// <summary>
	/// The 28 normal types (0 to 27) run through the same monster sequence as easy types 15 to 42.
	/// A normal type equals the easy type minus 15, for example CovalA is easy 15 and normal 0.
	/// </summary>
	[HideInInspector]
	public string[] normalTodayMissionIconNames = {"Icon_Coval01", "Icon_Coval02", "Icon_Champion_Coval01", "Icon_Champion_Coval02", "Icon_DemonMagican01", "Icon_DemonMagican02", "Icon_Bear01", "Icon_Bear02", "Icon_Champion_Bear01", "Icon_Champion_Bear02", "Icon_Imp01", "Icon_Imp02", "Icon_Imp03", "Icon_Champion_Imp01", "Icon_Champion_Imp02", "Icon_Champion_Imp03", "Icon_Naga01", "Icon_Naga02", "Icon_Champion_Naga01", "Icon_Champion_Naga02", "Icon_Nivas01", "Icon_Nivas02", "Icon_Sufferer01", "Icon_Champion_Sufferer01", "Icon_Troglodyte01", "Icon_Troglodyte02", "Icon_Champion_Troglodyte01", "Icon_Champion_Troglodyte02"};
	
	public List<string> hardTodayMissionTitles;
	public List<string> hardTodayMissionContents;
	
	/// <summary>
	/// The 8 hard types (0 to 7) are boss kills that count only on Hard stage difficulty. The
	/// type-to-monster pairs in SetMonsterCatchMissionInfo are Furybear 0, HellKeeper 1, Asmotte 2,
	/// Marbas 3, Lilith 4, Adramalrek 5, Nebiros 6 and Sytry 7.
	/// </summary>
	[HideInInspector]
	public string[] hardTodayMissionIconNames = {"Icon_Mid_Bear01", "Icon_Real_HellKeeper01", "Icon_Mid_Asmotte01", "Icon_Real_Marbas01", "Icon_Mid_Lilith01", "Icon_Real_Adramalrek01", "Icon_Nebiros01", "Icon_Real_Sytry01"};
	
    /// <summary>
    /// Holds the arrow handed to PlayAnimMissionNewBtnUI so that the PlayMissionArrow coroutine can
    /// move it.
    /// </summary>
    private GameObject _newMissionUI;
	
	// Game Information Data Storage
	private GameInformationStorage gis;
	
	// Singleton method
	public static TodayMissionManager GetSharedInstance()
	{
		return sharedInstance;
	}
	
	void Awake() {
		sharedInstance = this; // singleton
		// Keeps this object alive across scene loads, so mission state and running coroutines
		// survive a change of stage.
		DontDestroyOnLoad(this);
		
		// Cached once, so GameInformationStorage must already have its shared instance when this
		// Awake runs. It is used for the user id and the stage difficulty.
		this.gis = GameInformationStorage.GetSharedInstance();
	}

	// Use this for initialization
	void Start () {
			
	}


	/*
	 * 오늘의 퀘스트 미션
	 * */
	public void InitTodayMission()
	{
		//스테이지 미션 초기화
		SetTodayMissionType(0, UnityEngine.Random.Range(0, 43));
		// Unity's integer Random.Range excludes its upper bound. The bounds 43, 28 and 8 therefore
		// give exactly the valid indexes of the easy, normal and hard icon arrays.
		SetTodayMissionType(1, UnityEngine.Random.Range(0, 28));
		SetTodayMissionType(2, UnityEngine.Random.Range(0, 8));

		// Zeroing progress and clear flags starts each level fresh. A mission cleared yesterday
		// would otherwise block all new progress in SaveTodayMissionInfo.
		PlayerPrefs.SetInt("todayEasyProgress", 0);
		PlayerPrefs.SetInt("todayNormalProgress", 0);
		PlayerPrefs.SetInt("todayHardProgress", 0);

		PlayerPrefs.SetInt("todayEasyClear", 0);
		PlayerPrefs.SetInt("todayNormalClear", 0);
		PlayerPrefs.SetInt("todayHardClear", 0);
		
		// Must run after the SetTodayMissionType calls above, because the goal is looked up by the
		// type just stored.
		PlayerPrefs.SetInt("todayEasyGoal", Constants.easyTodayMissionGoalNumArr[GetTodayMissionType(0)]);
		PlayerPrefs.SetInt("todayNormalGoal", Constants.normalTodayMissionGoalNumArr[GetTodayMissionType(1)]);
		PlayerPrefs.SetInt("todayHardGoal", Constants.hardTodayMissionGoalNumArr[GetTodayMissionType(2)]);
		
		// Empty means "not rewarded", since GetIsRewardTodayMission only returns true for the
		// string "ok".
		PlayerPrefs.SetString("todayEasyReward", string.Empty);
		PlayerPrefs.SetString("todayNormalReward", string.Empty);
		PlayerPrefs.SetString("todayHardReward", string.Empty);
	}
	
	/// <summary>
	/// Adds progress to one level and sets its clear flag once the total reaches that type's goal.
	/// An unknown level does nothing. For example, with a goal of 5 and progress 3, adding 2 gives
	/// 5 &gt;= 5, so the clear flag becomes 1.
	/// </summary>
	public void SaveTodayMissionInfo(int progress, int todayMissionLevel)
	{
		switch(todayMissionLevel) {
		case 0:
			// Once cleared, a level stays frozen for the day. Later events neither add progress
			// nor re-check the goal.
			if(PlayerPrefs.GetInt("todayEasyClear") == 1) { return; }
			PlayerPrefs.SetInt("todayEasyProgress", PlayerPrefs.GetInt("todayEasyProgress")+progress);
			// The goal is recomputed from Constants at the current type rather than read from the
			// stored todayEasyGoal. Both come from the same array entry after InitTodayMission.
			if(PlayerPrefs.GetInt("todayEasyProgress") >= Constants.easyTodayMissionGoalNumArr[GetTodayMissionType(0)]) {
				PlayerPrefs.SetInt("todayEasyClear", 1);
			}
			break;
		case 1:
			if(PlayerPrefs.GetInt("todayNormalClear") == 1) { return; }
			PlayerPrefs.SetInt("todayNormalProgress", PlayerPrefs.GetInt("todayNormalProgress")+progress);
			if(PlayerPrefs.GetInt("todayNormalProgress") >= Constants.normalTodayMissionGoalNumArr[GetTodayMissionType(1)]) {
				PlayerPrefs.SetInt("todayNormalClear", 1);
			}
			break;
		case 2:
			if(PlayerPrefs.GetInt("todayHardClear") == 1) { return; }
			PlayerPrefs.SetInt("todayHardProgress", PlayerPrefs.GetInt("todayHardProgress")+progress);
			if(PlayerPrefs.GetInt("todayHardProgress") >= Constants.hardTodayMissionGoalNumArr[GetTodayMissionType(2)]) {
				PlayerPrefs.SetInt("todayHardClear", 1);
			}
			break;
		}
	}
	
    /// <summary>
    /// Shows a bobbing arrow until the "isFindMissionBtn" pref equals "ok", then hides it.
    /// </summary>
    public void PlayAnimMissionNewBtnUI(GameObject newUIArrow)
    {
		if (PlayerPrefs.GetString("isFindMissionBtn") == "ok") {
			newUIArrow.gameObject.SetActive(false);
		} else {
			newUIArrow.gameObject.SetActive(true);
		
			// Must be stored before the coroutine starts, because PlayMissionArrow reads
			// _newMissionUI.
			_newMissionUI = newUIArrow;
			StartCoroutine(PlayMissionArrow());
		}
    }
	private IEnumerator PlayMissionArrow()
    {
        // Snaps the arrow to its start point, then eases it 10 units down over 0.8 s. The wait of
        // 0.81 s lets the tween finish before the coroutine ends.
        _newMissionUI.transform.localPosition = new Vector3(331f, -208f, 0f);
		TweenManager.GetSharedInstance().PositionEase(_newMissionUI, TweenManager.EaseType.Linear, new Vector3(331f, -218f, 0f), 0.8f, true, handler: null);
        yield return new WaitForSeconds(0.81f);
    }
    /// <summary>
    /// Stops the position tween on the given arrow and hides it, whether or not it was the one
    /// stored in _newMissionUI.
    /// </summary>
    public void StopAnimMissionNewBtnUI(GameObject newUIArrow)
    {
		TweenManager.GetSharedInstance().PositionEaseStop(newUIArrow);
        StopCoroutine("PlayMissionArrow");
        newUIArrow.SetActive(false);
    }
	
	/// <summary>
	/// Out-of-range levels are ignored. The key strings here must match GetTodayMissionType
	/// character for character, or reads will return PlayerPrefs' default of 0.
	/// </summary>
	public void SetTodayMissionType(int missionLevel, int type)
	{
		switch(missionLevel) {
		case 0:
			PlayerPrefs.SetInt("todayEasyMissionType", type);
			break;
		case 1:
			PlayerPrefs.SetInt("todayNormalMisstionType", type);
			break;
		case 2:
			PlayerPrefs.SetInt("todayHardMissionType", type);
			break;
		}
	}
	
	/// <summary>
	/// A key that was never written reads as 0, so before any InitTodayMission every level reports
	/// type 0.
	/// </summary>
	public int GetTodayMissionType(int missionLevel)
	{
		switch(missionLevel) {
		case 0:
			return PlayerPrefs.GetInt("todayEasyMissionType");
		case 1:
			return PlayerPrefs.GetInt("todayNormalMisstionType");
		case 2:
			return PlayerPrefs.GetInt("todayHardMissionType");
		}
		return 0; 
	}
	
	/// <summary>
	/// A level outside 0 to 2 falls back to the generic icon name. A stored type beyond the array
	/// length would throw an index exception.
	/// </summary>
	public string GetTodayMissionIconName(int missionLevel)
	{
		switch(missionLevel) {
		case 0:
			return easyTodayMissionIconNames[GetTodayMissionType(missionLevel)];
		case 1:
			return normalTodayMissionIconNames[GetTodayMissionType(missionLevel)];
		case 2:
			return hardTodayMissionIconNames[GetTodayMissionType(missionLevel)];
		}
		return "UI_ImgAchivement"; 
	}
	
	/// <summary>
	/// True only for level 0, 1 or 2 whose clear flag is exactly 1. Any other level returns false.
	/// </summary>
	public bool GetIsClearTodayMission(int missionLevel)
	{
		if((missionLevel == 0 && PlayerPrefs.GetInt("todayEasyClear") == 1) || 
			(missionLevel == 1 && PlayerPrefs.GetInt("todayNormalClear") == 1) || 
			(missionLevel == 2 && PlayerPrefs.GetInt("todayHardClear") == 1)) { 
			return true; 
		}
		return false; 
	}
	
	/// <summary>
	/// True only when the level's reward string is exactly "ok". InitTodayMission resets it to
	/// empty, so each new day starts unrewarded.
	/// </summary>
	public bool GetIsRewardTodayMission(int missionLevel)
	{
		if((missionLevel == 0 && PlayerPrefs.GetString("todayEasyReward") == "ok") || 
			(missionLevel == 1 && PlayerPrefs.GetString("todayNormalReward") == "ok") || 
			(missionLevel == 2 && PlayerPrefs.GetString("todayHardReward") == "ok")) { 
			return true; 
		}
		return false;
	}
	
	/// <summary>
	/// Starts the date request and hands the pending WWW to a coroutine that finishes the daily
	/// check once it completes.
	/// </summary>
	public void RequestCurrTimeToServerAndSetTodayMission( string url )
	{
		WWW www = new WWW( url );
		StartCoroutine( WaitForCurrTimeFromServerAndSetTodayMission( www ) );
	}
	
	private IEnumerator WaitForCurrTimeFromServerAndSetTodayMission( WWW www )
	{
		yield return www;
		
		// The server reply is expected to be AES-encrypted date text.
		string strCurrTime = Encoder.AES_decrypt(www.text);
		
		DateTime todayDateTime = DateTime.Now.Date;
		// If the decrypted text is not a parsable date, the device's local date is used instead.
		// Only the Date part is kept, so the time of day never triggers a reset.
		try {
			todayDateTime = System.Convert.ToDateTime(strCurrTime).Date;
		} catch(FormatException) {
			todayDateTime = DateTime.Now.Date;
		}

		// Any mismatch of day, month or year counts as a new day. On first run all three stored
		// values read 0, so the missions are always initialised.
		if(PlayerPrefs.GetInt("initTodayMissionDay") != todayDateTime.Day ||
			PlayerPrefs.GetInt("initTodayMissionMonth") != todayDateTime.Month ||
			PlayerPrefs.GetInt("initTodayMissionYear") != todayDateTime.Year) {

			// 값 초기화
			PlayerPrefs.SetInt("initTodayMissionYear", todayDateTime.Year);
			PlayerPrefs.SetInt("initTodayMissionMonth", todayDateTime.Month);
			PlayerPrefs.SetInt("initTodayMissionDay", todayDateTime.Day);

			// Runs after the new date is saved, so a second check on the same day finds a match
			// and keeps the progress.
			InitTodayMission();
		}
		
		// Signals the StageSelectionManager object to refresh its mission panel, whether or not a
		// reset happened. GameObject.Find returns null if no such object is in the scene.
		GameObject.Find("StageSelectionManager").SendMessage("SetTodayMissionPanel");
	}
	
	/* 오늘의 미션 수행보고 */
	
	public void PostClearTodayMission( string url, int missionLevel )
	{
		// Builds a payload with the user id and one-hot easy, normal and hard flags. A level
		// outside 0 to 2 sends only the id.
		Hashtable content = new Hashtable();
		WWWForm form = new WWWForm();
		
		content.Add("id", gis.GetUserID() );
		if(missionLevel == 0) {
			content.Add("easy", 1);
			content.Add("normal", 0);
			content.Add("hard", 0);
		} else if(missionLevel == 1) {
			content.Add("easy", 0);
			content.Add("normal", 1);
			content.Add("hard", 0);
		} else if(missionLevel == 2) {
			content.Add("easy", 0);
			content.Add("normal", 0);
			content.Add("hard", 1);
		}
		
		Hashtable json = new Hashtable();
		// The content is wrapped under the key "0" before JSON encoding, so the server receives an
		// object keyed "0".
		json.Add("0", content); // json 키: "0"
		string jsonString = JSONPaser.Encoding( json );
		
		// The JSON string is encrypted with AES and sent as the single form field "datas".
		form.AddField("datas", Encoder.AES_encrypt(jsonString));
		
		WWW www = new WWW( url, form );
		StartCoroutine( WaitForClearTodayMission( www ) );
	}
	
	/// <summary>
	/// Waits for the clear-report request to complete, then decrypts the reply.
	/// </summary>
	private IEnumerator WaitForClearTodayMission( WWW www )
	{
		yield return www;
		
		string decryptedStr = Encoder.AES_decrypt(www.text);
	}
	
	/*
	 * 오늘의 퀘스트: 스테이지 미션 관련 함수
	 */

	public void SetWeaponEnchantMissionInfo(int numOfEnchant)
	{
		// Easy types 0 and 2 count weapon enchants. The number of enchants is added as progress.
		if(GetTodayMissionType(0) == 0 || GetTodayMissionType(0) == 2) {
			SaveTodayMissionInfo(numOfEnchant, 0);
		}
	}

	/// <summary>
	/// Easy types 1 and 3 count angel enchants, adding numOfEnchant to the progress.
	/// </summary>
	public void SetAngelEnchantMissionInfo(int numOfEnchant)
	{
		if(GetTodayMissionType(0) == 1 || GetTodayMissionType(0) == 3) {
			SaveTodayMissionInfo(numOfEnchant, 0);
		}
	}

	/// <summary>
	/// Easy types 4 and 5 add 1 per potion purchase.
	/// </summary>
	public void SetPotionBuyMissionInfo()
	{
		if(GetTodayMissionType(0) == 4 || GetTodayMissionType(0) == 5) {
			SaveTodayMissionInfo(1, 0);
		}
	}

	/// <summary>
	/// Easy types 6 and 7 add 1 per stage clear.
	/// </summary>
	public void SetStageClearMissionInfo()
	{
		if(GetTodayMissionType(0) == 6 || GetTodayMissionType(0) == 7) {
			SaveTodayMissionInfo(1, 0);
		}
	}

	/// <summary>
	/// Easy types 8 and 9 add the gold amount itself, so the goal is a running gold total.
	/// </summary>
	public void SetGettingGoldMissionInfo(int gold)
	{
		if(GetTodayMissionType(0) == 8 || GetTodayMissionType(0) == 9) {
			SaveTodayMissionInfo(gold, 0);
		}
	}

	/// <summary>
	/// Easy types 10 and 11 add the black soul amount as progress.
	/// </summary>
	public void SetGettingBlackSoulMissionInfo(int blackSoul)
	{
		if(GetTodayMissionType(0) == 10 || GetTodayMissionType(0) == 11) {
			SaveTodayMissionInfo(blackSoul, 0);
		}
	}

	/// <summary>
	/// A combo below the threshold adds nothing. A qualifying combo adds its whole value, not 1.
	/// For example, a 120 combo adds 120 under type 12 and nothing under type 13.
	/// </summary>
	public void SetComboRecordMissionInfo(int combo)
	{
		if(GetTodayMissionType(0) == 12) {
			if(combo >= 100) {
				SaveTodayMissionInfo(combo, 0);
			}
		} else if(GetTodayMissionType(0) == 13) {
			if(combo >= 150) {
				SaveTodayMissionInfo(combo, 0);
			}
		}
	}

	/// <summary>
	/// Easy type 14 adds 1 per call.
	/// </summary>
	public void SetFriendshipMissionInfo()
	{
		if(GetTodayMissionType(0) == 14) {
			SaveTodayMissionInfo(1, 0);
		}
	}

	/// <summary>
	/// Credits a monster kill to every level whose stored type names that monster. Easy and normal
	/// kills count on any difficulty, while hard-level boss kills count only on Hard stage
	/// difficulty.
	/// </summary>
	public void SetMonsterCatchMissionInfo( string monsterName )
	{
		// Kills in WAVEGAME or TIMEATTACK game types never count toward any mission.
		if(GameInformationStorage.GetSharedInstance().GetGameType() == Constants.GAME_TYPE.WAVEGAME	
		|| GameInformationStorage.GetSharedInstance().GetGameType() == Constants.GAME_TYPE.TIMEATTACK) {	
			return;
		}

		// Names are matched by substring and only the first matching branch runs. A name
		// containing several listed substrings is credited to the earliest one.
		if(monsterName.Contains("Adramalrek")) {
			if(GetTodayMissionType(2) == 5) {
				if(gis.GetStageDifficulty() == DungeonType.Hard) {
					SaveTodayMissionInfo(1, 2);
				}
			}
		} else if(monsterName.Contains("Asmotte")) {
			if(GetTodayMissionType(2) == 2) { //아스모테 같은 경우에는 Number 2번이다.
				if(gis.GetStageDifficulty() == DungeonType.Hard) {
					SaveTodayMissionInfo(1, 2);
				}
			}
		} else if(monsterName.Contains("CovalA")) {
			// One kill can advance easy and normal at once. Each level keeps its own clear flag,
			// so each stops separately when its goal is met.
			if(GetTodayMissionType(0) == 15) {
				SaveTodayMissionInfo(1, 0);
			}
			if(GetTodayMissionType(1) == 0) {
				SaveTodayMissionInfo(1, 1);
			}
		} else if(monsterName.Contains("CovalB")) {
			if(GetTodayMissionType(0) == 16) {
				SaveTodayMissionInfo(1, 0);
			}
			if(GetTodayMissionType(1) == 1) {
				SaveTodayMissionInfo(1, 1);
			}
		} else if(monsterName.Contains("CovalChampionA")) {
			if(GetTodayMissionType(0) == 17) {
				SaveTodayMissionInfo(1, 0);
			}
			if(GetTodayMissionType(1) == 2) {
				SaveTodayMissionInfo(1, 1);
			}
		} else if(monsterName.Contains("CovalChampionB")) {
			if(GetTodayMissionType(0) == 18) {
				SaveTodayMissionInfo(1, 0);
			}
			if(GetTodayMissionType(1) == 3) {
				SaveTodayMissionInfo(1, 1);
			}
		} else if(monsterName.Contains("DemonMagicianA")) {
			if(GetTodayMissionType(0) == 19) {
				SaveTodayMissionInfo(1, 0);
			}
			if(GetTodayMissionType(1) == 4) {
				SaveTodayMissionInfo(1, 1);
			}
		} else if(monsterName.Contains("DemonMagicianB")) {
			if(GetTodayMissionType(0) == 20) {
				SaveTodayMissionInfo(1, 0);
			}
			if(GetTodayMissionType(1) == 5) {
				SaveTodayMissionInfo(1, 1);
			}
		} else if(monsterName.Contains("Furybear")) {
			// Hard type 0 is matched by "Furybear", pairing with Icon_Mid_Bear01 in the hard icon
			// array.
			if(GetTodayMissionType(2) == 0) {
				if(gis.GetStageDifficulty() == DungeonType.Hard) {
					SaveTodayMissionInfo(1, 2);
				}
			}
		} else if(monsterName.Contains("HellBearA")) {
			if(GetTodayMissionType(0) == 21) {
				SaveTodayMissionInfo(1, 0);
			}
			if(GetTodayMissionType(1) == 6) {
				SaveTodayMissionInfo(1, 1);
			}
		} else if(monsterName.Contains("HellBearB")) {
			if(GetTodayMissionType(0) == 22) {
				SaveTodayMissionInfo(1, 0);
			}
			if(GetTodayMissionType(1) == 7) {
				SaveTodayMissionInfo(1, 1);
			}
		} else if(monsterName.Contains("HellBearChampionA")) {
			if(GetTodayMissionType(0) == 23) {
				SaveTodayMissionInfo(1, 0);
			}
			if(GetTodayMissionType(1) == 8) {
				SaveTodayMissionInfo(1, 1);
			}
		} else if(monsterName.Contains("HellBearChampionB")) {
			if(GetTodayMissionType(0) == 24) {
				SaveTodayMissionInfo(1, 0);
			}
			if(GetTodayMissionType(1) == 9) {
				SaveTodayMissionInfo(1, 1);
			}
		} else if(monsterName.Contains("HellKeeper")) {
			if(GetTodayMissionType(2) == 1) {
				if(gis.GetStageDifficulty() == DungeonType.Hard) {
					SaveTodayMissionInfo(1, 2);
				}
			}
		} else if(monsterName.Contains("ImpChampionA")) {
			// The Imp champions come before the plain Imp branches here, but their easy types stay
			// 28 to 30 and their normal types 13 to 15, matching the icon order.
			if(GetTodayMissionType(0) == 28) {
				SaveTodayMissionInfo(1, 0);
			}
			if(GetTodayMissionType(1) == 13) {
				SaveTodayMissionInfo(1, 1);
			}
		} else if(monsterName.Contains("ImpChampionB")) {
			if(GetTodayMissionType(0) == 29) {
				SaveTodayMissionInfo(1, 0);
			}
			if(GetTodayMissionType(1) == 14) {
				SaveTodayMissionInfo(1, 1);
			}
		} else if(monsterName.Contains("ImpChampionC")) {
			if(GetTodayMissionType(0) == 30) {
				SaveTodayMissionInfo(1, 0);
			}
			if(GetTodayMissionType(1) == 15) {
				SaveTodayMissionInfo(1, 1);
			}
		} else if(monsterName.Contains("ImpA")) {
			if(GetTodayMissionType(0) == 25) {
				SaveTodayMissionInfo(1, 0);
			}
			if(GetTodayMissionType(1) == 10) {
				SaveTodayMissionInfo(1, 1);
			}
		} else if(monsterName.Contains("ImpB")) {
			if(GetTodayMissionType(0) == 26) {
				SaveTodayMissionInfo(1, 0);
			}
			if(GetTodayMissionType(1) == 11) {
				SaveTodayMissionInfo(1, 1);
			}
		} else if(monsterName.Contains("ImpC")) {
			if(GetTodayMissionType(0) == 27) {
				SaveTodayMissionInfo(1, 0);
			}
			if(GetTodayMissionType(1) == 12) {
				SaveTodayMissionInfo(1, 1);
			}
		} else if(monsterName.Contains("Kerberos")) {
			//only in normal difficulty
		} else if(monsterName.Contains("Lilith")) {
			if(GetTodayMissionType(2) == 4) {
				if(gis.GetStageDifficulty() == DungeonType.Hard) {
					SaveTodayMissionInfo(1, 2);
				}
			}
		} else if(monsterName.Contains("LivingScythe")) {
			//only in normal difficulty
		} else if(monsterName.Contains("LivingSpear")) {
			//only in normal difficulty
		} else if(monsterName.Contains("LivingSword")) {
			//only in normal difficulty
		} else if(monsterName.Contains("Marbas")) {
			if(GetTodayMissionType(2) == 3) {
				if(gis.GetStageDifficulty() == DungeonType.Hard) {
					SaveTodayMissionInfo(1, 2);
				}
			}
		} else if(monsterName.Contains("NagaA")) {
			if(GetTodayMissionType(0) == 31) {
				SaveTodayMissionInfo(1, 0);
			}
			if(GetTodayMissionType(1) == 16) {
				SaveTodayMissionInfo(1, 1);
			}
		} else if(monsterName.Contains("NagaB")) {
			if(GetTodayMissionType(0) == 32) {
				SaveTodayMissionInfo(1, 0);
			}
			if(GetTodayMissionType(1) == 17) {
				SaveTodayMissionInfo(1, 1);
			}
		} else if(monsterName.Contains("NagaChampionA")) {
			if(GetTodayMissionType(0) == 33) {
				SaveTodayMissionInfo(1, 0);
			}
			if(GetTodayMissionType(1) == 18) {
				SaveTodayMissionInfo(1, 1);
			}
		} else if(monsterName.Contains("NagaChampionB")) {
			if(GetTodayMissionType(0) == 34) {
				SaveTodayMissionInfo(1, 0);
			}
			if(GetTodayMissionType(1) == 19) {
				SaveTodayMissionInfo(1, 1);
			}
		} else if(monsterName.Contains("Nebiros")) {
			if(GetTodayMissionType(2) == 6) {
				if(gis.GetStageDifficulty() == DungeonType.Hard) {
					SaveTodayMissionInfo(1, 2);
				}
			}
		} else if(monsterName.Contains("NivasA")) {
			if(GetTodayMissionType(0) == 35) {
				SaveTodayMissionInfo(1, 0);
			}
			if(GetTodayMissionType(1) == 20) {
				SaveTodayMissionInfo(1, 1);
			}
		} else if(monsterName.Contains("NivasB")) {
			if(GetTodayMissionType(0) == 36) {
				SaveTodayMissionInfo(1, 0);
			}
			if(GetTodayMissionType(1) == 21) {
				SaveTodayMissionInfo(1, 1);
			}
		} else if(monsterName.Contains("SkeletonA")) {
			//only in normal difficulty
		} else if(monsterName.Contains("SkeletonB")) {
			//only in normal difficulty
		} else if(monsterName.Contains("SuffererA")) {
			if(GetTodayMissionType(0) == 37) {
				SaveTodayMissionInfo(1, 0);
			}
			if(GetTodayMissionType(1) == 22) {
				SaveTodayMissionInfo(1, 1);
			}
		} else if(monsterName.Contains("SuffererB")) {
			//only in normal difficulty
		} else if(monsterName.Contains("SuffererChampionA")) {
			if(GetTodayMissionType(0) == 38) {
				SaveTodayMissionInfo(1, 0);
			}
			if(GetTodayMissionType(1) == 23) {
				SaveTodayMissionInfo(1, 1);
			}
		} else if(monsterName.Contains("SuffererChampionB")) {
			//only in normal difficulty
		} else if(monsterName.Contains("Sytry")) {
			if(GetTodayMissionType(2) == 7) {
				if(gis.GetStageDifficulty() == DungeonType.Hard) {
					SaveTodayMissionInfo(1, 2);
				}
			}
		} else if(monsterName.Contains("TroglodyteA")) {
			if(GetTodayMissionType(0) == 39) {
				SaveTodayMissionInfo(1, 0);
			}
			if(GetTodayMissionType(1) == 24) {
				SaveTodayMissionInfo(1, 1);
			}
		} else if(monsterName.Contains("TroglodyteB")) {
			if(GetTodayMissionType(0) == 40) {
				SaveTodayMissionInfo(1, 0);
			}
			if(GetTodayMissionType(1) == 25) {
				SaveTodayMissionInfo(1, 1);
			}
		} else if(monsterName.Contains("TroglodyteChampionA")) {
			if(GetTodayMissionType(0) == 41) {
				SaveTodayMissionInfo(1, 0);
			}
			if(GetTodayMissionType(1) == 26) {
				SaveTodayMissionInfo(1, 1);
			}
		} else if(monsterName.Contains("TroglodyteChampionB")) {
			// TroglodyteChampionB holds the last index of both arrays: easy 42 and normal 27.
			if(GetTodayMissionType(0) == 42) {
				SaveTodayMissionInfo(1, 0);
			}
			if(GetTodayMissionType(1) == 27) {
				SaveTodayMissionInfo(1, 1);
			}
		} else if(monsterName.Contains("FireDemonA")) {
			//only in normal difficulty
		} else if(monsterName.Contains("Leraje")) {
			//only in normal difficulty
		} else if(monsterName.Contains("FallenBishop")) {
			//only in normal difficulty
		}
	}
}
