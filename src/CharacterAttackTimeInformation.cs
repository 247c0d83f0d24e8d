/// <summary>
/// One timed window of a character attack: hit range, movement, push, camera, shake, effect and
/// sound values, plus bReadyTo flags that start false.
/// </summary>
public class CharacterAttackTimeInformation
{
	public string stringName = string.Empty;

	public float fBeginTime;
	/// <summary>
	/// Defaults to 0.1, shorter than the 0.3 default in AttackTimeInformation.
	/// </summary>
	public float fEndTime = 0.1f;

	public float fSightRangeZ = 0.5f;
	public float fMaxAttackRangeMelee = 1f;

	public float fMoveDistance;
	public float fMoveTime;
	public float fMoveDuration;

	public float fPushDistance;

	public float fMinAttackRangeMelee;

	public float fCameraBeginTime;
	public float fCameraEndTime;
	public float fCameraSpeed = 1f;

	public float fShakeBeginTime;
	public float fShakeEndTime;
	public float fShakeRange;

	public int nShakeDirection;
	public int nAttackDirection;

	public float fEffectTime;
	public int nEffectType = -1;

	public bool bReadyToAttack;
	public bool bReadyToMove;
	public bool bReadyToPlayEffect;

	public float fSoundTime;
	public string stringSound = string.Empty;
	public bool bReadyToPlaySound;
}
