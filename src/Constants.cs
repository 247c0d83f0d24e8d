using UnityEngine;

/// <summary>
/// The game's shared constants.
/// </summary>
public class Constants
{
	// ---- start group ----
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
	// ---- end start group ----
}
