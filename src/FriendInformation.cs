/*
 * Friend profile: ID and nickname, combat stats, weapon, body and angel choices, and a skill
 * dictionary left null.
 */
using System.Collections.Generic;

public class FriendInformation
{
	public string stringID = string.Empty;
	public string stringNickname = string.Empty;

	public int nAttack = 1;
	public int nHP = 10;
	public int nEvasion;

	public int nType;
	public int nCritical;
	public int nCriticalDamage;

	public int nWeaponType;
	public int nWeaponLevel;
	/// <summary>
	/// All three skin types default to 100.
	/// </summary>
	public int nWeaponSkinType = 100;

	public int nBodySkinType = 100;

	public int nAngelType;
	public int nAngelSkinType = 100;

	public Dictionary<int, int> dictionarySkills;
}
