/// <summary>
/// A hero's final stats, built by GameInformationStorage.GetCharacterInformation from the hero's
/// base stats and the equipped weapon and angel.
/// </summary>
public class CharacterInformation
{
	public CharacterType _type;

	public int nAttack;
	public int nHP;
	public int nEvasion;
	public int nCritical;
	public int nCriticalDamage;

	public int nWeaponType;
	public int nWeaponSkinType;

	public int _currentWeapon;
	public int _currentAngel;
}
