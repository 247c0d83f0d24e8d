using System.Collections.Generic;
using UnityEngine;

public class Constants
{

	/// <summary>
	/// The play modes. BASIC is the older name of the dungeon (stage) mode; WORLDMAP is the older
	/// stage map mode.
	/// </summary>
	public enum GAME_TYPE
	{
		STAGEGAME,
		WAVEGAME,
		TIMEATTACK,
		WORLDMAP,

		BASIC = STAGEGAME,
	}

	/// <summary>
	/// A hero's state. IDLE comes first, so a new hero starts idle.
	/// </summary>
	public enum CHARACTER_STATE
	{
		CHARACTER_STATE_IDLE,
		CHARACTER_STATE_RUN,
		CHARACTER_STATE_ATTACK,
		CHARACTER_STATE_ATTACK_SPECIAL,
		CHARACTER_STATE_SKILL,
		CHARACTER_STATE_DASH,
		CHARACTER_STATE_DOWN,
		CHARACTER_STATE_STANDING_UP,
		CHARACTER_STATE_DEATH,
	}

	public enum MISSION_TYPE
	{
		ENCHANT_WEAPON,
		ENCHANT_ANGEL,
		BUY_POTION,
		CLEAR_STAGE,
		GET_GOLD,
		GET_BLACKSOUL,
		COMBO,
	}

	public enum DAYREWARD_TYPE
	{
		BLUESOUL,
		GOLD,
		REDPOTION,
		REDSOUL,
		RESULRRECTION,
	}

	public enum PREVIOUS_STAGE_RESULT
	{
		CLEAR,
		FAIL,
	}

	public enum MaterialItemIDCase
	{
		Firebottle,
		Cureherb,
	}

	// Skill damage, in percent of the hero's attack: base + per-level damage * skill level.
	// skillBaseDamage holds Andra's three skills (0-2), then Amos's three (3-5).
	public static float[] skillBaseDamage = { 150f, 200f, 300f, 150f, 220f, 320f };
	public static float[] amosSkillLevelDamage = { 10f, 15f, 20f };
	public static float[] andraSkillLevelDamage = { 10f, 15f, 20f };

	// Skill cool times in seconds: base - per-level reduction * skill level.
	public static float[] amosCoolTime = { 6f, 10f, 15f };
	public static float[] amosIncreaseCoolTime = { 0.2f, 0.4f, 0.6f };
	public static float[] andraCoolTime = { 5f, 9f, 14f };
	public static float[] andraIncreaseCoolTime = { 0.2f, 0.4f, 0.6f };

	// PvP opponent HP: hp * angel attack * this.
	public static float nPvphpValue = 0.1f;

	// Monster level in the wave game: base + multiple * wave (group) number.
	public static float waveLevelBaseVal = 1f;
	public static float waveLevelMultipleVal = 3f;

	// Reward level after a wave game (by the last wave reached) and a time attack (by kills).
	public static float waveRewardLevelBaseVal = 1f;
	public static float waveRewardMultipleVal = 3f;
	public static float timeAttackRewardLevelBaseVal = 1f;
	public static float timeAttackRewardMultipleVal = 0.5f;

	// Reward and monster level multiplier by difficulty (Easy, Normal, Hard).
	public static float[] bonusValOfDifficulty = { 0.7f, 1.2f, 1.5f };

	// Wave and time-attack scores: every game scores at least MinimumScore; a clear adds
	// StageClearPoint.
	public static int MinimumScore = 1000;
	public static int StageClearPoint = 5000;

	// Goals of the daily missions, by mission type.
	// Easy: 0-3 enchants, 4-5 potions bought, 6-7 stage clears, 8-9 gold, 10-11 black souls,
	// 12-13 combo records, 14 friendship, 15-42 monster kills (as normal 0-27).
	public static int[] easyTodayMissionGoalNumArr = {
		5, 5, 10, 10, 1, 3, 1, 3, 1000, 3000, 500, 1500, 100, 150, 1,
		10, 10, 10, 10, 10, 10, 10, 10, 10, 10, 10, 10, 10, 10,
		10, 10, 10, 10, 10, 10, 10, 10, 10, 10, 10, 10, 10, 10,
	};
	// Normal: 0-27 monster kills.
	public static int[] normalTodayMissionGoalNumArr = {
		30, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30,
		30, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30,
	};
	// Hard: 0-7 boss kills.
	public static int[] hardTodayMissionGoalNumArr = { 1, 1, 1, 1, 1, 1, 1, 1 };

	/// <summary>
	/// The background prefab of a stage: act (stage) and slot (dungeon), both 1-based, or the
	/// wave (-1, -1) and time-attack (-2, -2) maps.
	/// </summary>
	public static string GetBackgroundNameWithDungeonAndStageNumber(int stage, int dungeon)
	{
		return "BG/Dungeon/Dungeon_v" + stage + "-" + dungeon;
	}

	/// <summary>
	/// One of the options at random, among those the animation has a clip for (all of them when
	/// there is no animation); the first option when none fits.
	/// </summary>
	public static string GetRandomSelectedOption(Animation anim, params string[] options)
	{
		List<string> candidates = new List<string>();
		foreach (string option in options)
		{
			if (null == anim || null != anim[option])
			{
				candidates.Add(option);
			}
		}

		if (0 == candidates.Count)
		{
			return options[0];
		}
		return candidates[Random.Range(0, candidates.Count)];
	}

	// The language the labels, tips and missions are read in; LogoSceneManager sets it from the
	// saved Language define and the option panel changes it.
	public static Language SystemLanguage = Language.English;

	// The mask kept on currency values in memory: a stored value is the amount XOR davinci, and
	// callers unmask with "value ^ Constants.davinci".
	public const int davinci = 0x2B6D4E19;

	// Sound names played through AudioManager.PlaySoundWithName.
	public const string SOUND_BUTTON = "button";
	public const string SOUND_OPEN_BOX = "Open_Box";
	public const string SOUND_GAIN_ITEM_CLEAR = "Gain_Item_DungeonClear";
	public const string SOUND_SLOT_SPIN = "Slot_WheelSpin";
	public const string SOUND_SLOT_STOP = "Slot_Stop";
	public const string SOUND_RANK = "Rank";
	public const string SOUND_RANK_BUTTON = "Rank_Button";
	public const string SOUND_REGEN_MONSTER_S = "Regen_Monster_S";
	public const string SOUND_REGEN_MONSTER_M = "Regen_Monster_M";
	public const string SOUND_REGEN_MONSTER_L = "Regen_Monster_L";
}
