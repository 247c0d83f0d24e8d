/// <summary>
/// Public fields for one timed window of an attack, each with its own default, covering hit range,
/// timing, push, movement, jump, projectile, effect, damage and sound.
/// </summary>
public class AttackTimeInformation
{
	public float fMinAttackRangeMelee;
	public float fBeginTime;
	public float fSightRangeZ = 0.5f;
	public float fMaxAttackRangeMelee = 1f;
	public float fEndTime = 0.3f;
	public float fEffectTime;

	public int nAttackDirection;

	public float fPushDistance;
	public float fMoveDistance;
	public float fMoveTime;
	public float fMoveDuration;

	public bool bJump;

	public float fSoundTime;

	/// <summary>
	/// Type fields default to -1.
	/// </summary>
	public int nFireballType = -1;
	public float fFireballRadius = 0.5f;
	public float fFireballSpeed = 1f;
	public int nEffectType = -1;
	public int nDamage = 1;
	public string stringSound = string.Empty;
}
