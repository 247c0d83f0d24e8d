/// <summary>
/// The PvP opponent's stats, as RaidLobbyController.SetEnemyPlayerData reads them from the match
/// message. skill holds six levels: Andra's three, then Amos's three.
/// </summary>
public class EnemyPlayerStatus
{
	public int characterType;

	public int nAttack;
	public int nHp;
	public int nEvation;
	public int nCritical;
	public int nCriticalDamage;

	public int nWeapon;
	public int nWeaponSkin;

	public int[] skill;

	public int angel;
	public int angelatk;
}
