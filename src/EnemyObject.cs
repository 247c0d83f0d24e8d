using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A monster of the stage, on every monster prefab. CharacterManager creates it hidden and sets it up from the
/// stage data; it spawns at its spawn point, walks to the hero and attacks with the attacks of its
/// MonsterInformation, takes the hero's hits (staggered or knocked down as its crowd-control level allows),
/// gets up again, and dies playing its death clip, after which CharacterManager is told.
/// </summary>
public class EnemyObject : MonoBehaviour
{
	private int nID;
	private string stringName = string.Empty;
	private int nGroupNumber;
	private int nMonsterType;
	private bool bCaptureMonster;
	private float fLevel = 1.0f;
	private float fSpawnTime = -1.0f;
	private Vector3 positionSpawn;

	private MonsterInformation monsterInformation = new MonsterInformation();
	private int nHP = 1;
	private int nHPMax = 1;

	public int nSpawnEffect = -1;
	public float fSpawnEffectTime;
	public int nDeathEffect = -1;
	public float fDeathEffectTime;

	private bool bActive;
	private bool bSpawnRequested;
	// Set when killed by damage: CharacterManager is told once the death clip has played.
	private bool bKilled;
	private Constants.CHARACTER_STATE characterState = Constants.CHARACTER_STATE.CHARACTER_STATE_IDLE;
	private string stringAnimationName = "idle";

	private AttackInformation currentAttack;
	private float fAttackTime;
	private bool bAttackMoved;
	private bool[] bAttackHitDone;
	private bool[] bAttackEffectDone;
	private bool[] bAttackSoundDone;

	// Pause between two attacks, and before the first one after spawning.
	private float fAttackCoolTime = 1.5f;
	private float fNextAttackTime;

	public void InitCharacterWithID(int characterID)
	{
		nID = characterID;
	}

	public int GetCharacterID()
	{
		return nID;
	}

	public void SetCharacterName(string characterName)
	{
		stringName = characterName;
	}

	public void SetGroupNumber(int groupNumber)
	{
		nGroupNumber = groupNumber;
	}

	public int GetGroupNumber()
	{
		return nGroupNumber;
	}

	public void SetSpawnPosition(Vector3 position)
	{
		positionSpawn = position;
	}

	public Vector3 GetSpawnPosition()
	{
		return positionSpawn;
	}

	public int GetSpawnEffect()
	{
		return nSpawnEffect;
	}

	public float GetSpawnEffectTime()
	{
		return fSpawnEffectTime;
	}

	/// <summary>
	/// Type 0 and 1 are plain monsters, 2 a mid-boss and 3 a boss. HP is the information's HP times the level.
	/// </summary>
	public void SetInfoAndLevel(MonsterInformation info, float level, int type, bool captureMonster)
	{
		if(null == info)
		{
			NL.Log("EnemyObject no monster information for " + stringName);
			info = new MonsterInformation();
		}
		monsterInformation = info;
		fLevel = level;
		nMonsterType = type;
		bCaptureMonster = captureMonster;

		nHPMax = Mathf.Max(1, (int)(monsterInformation.nHP * fLevel));
		nHP = nHPMax;
	}

	public int GetMonsterType()
	{
		return nMonsterType;
	}

	/// <summary>
	/// A time of 0 or more spawns the monster that long after the stage began, even before the hero reaches
	/// its group. Time attack respawns its monsters itself, so there the time is not used.
	/// </summary>
	public void SetSpawnTime(float time)
	{
		fSpawnTime = time;

		if(0 <= fSpawnTime && Constants.GAME_TYPE.TIMEATTACK != GameInformationStorage.GetSharedInstance().GetGameType())
		{
			CharacterManager.GetSharedInstance().StartCoroutine(SpawnAtTime(fSpawnTime));
		}
	}

	private IEnumerator SpawnAtTime(float time)
	{
		yield return new WaitForSeconds(time);
		ActivateMonster();
	}

	/// <summary>
	/// EnemyObject's own flag: only an active monster fights and can be hit.
	/// </summary>
	public void SetActive(bool active)
	{
		bActive = active;
	}

	public bool IsActive()
	{
		return bActive;
	}

	public bool IsDead()
	{
		return Constants.CHARACTER_STATE.CHARACTER_STATE_DEATH == characterState;
	}

	public bool IsDown()
	{
		return Constants.CHARACTER_STATE.CHARACTER_STATE_DOWN == characterState;
	}

	public bool IsStandingUp()
	{
		return Constants.CHARACTER_STATE.CHARACTER_STATE_STANDING_UP == characterState;
	}

	/// <summary>
	/// Spawns the monster with its spawn effect and sound: a negative effect time shows the effect first and
	/// the monster that much later; otherwise the monster comes first and the effect after the time.
	/// The coroutines run on CharacterManager, since this object is still inactive.
	/// </summary>
	public void ActivateMonster()
	{
		if(bSpawnRequested || IsDead())
		{
			return;
		}
		bSpawnRequested = true;

		if(0 > fSpawnEffectTime)
		{
			ShowSpawnEffect();
			CharacterManager.GetSharedInstance().StartCoroutine(SpawnAfter(Mathf.Abs(fSpawnEffectTime)));
		}
		else
		{
			gameObject.SetActive(true);
			CharacterManager.GetSharedInstance().StartCoroutine(ShowSpawnEffectAfter(fSpawnEffectTime));
		}
	}

	private IEnumerator SpawnAfter(float time)
	{
		yield return new WaitForSeconds(time);
		gameObject.SetActive(true);
	}

	private IEnumerator ShowSpawnEffectAfter(float time)
	{
		yield return new WaitForSeconds(time);
		ShowSpawnEffect();
	}

	private void ShowSpawnEffect()
	{
		if(null != EffectManager.GetSharedInstance())
		{
			EffectManager.GetSharedInstance().ShowEffectWithTypeAndPosition(nSpawnEffect, positionSpawn, -1);
		}
		CharacterManager.GetSharedInstance().PlaySpawnMonsterSound(nMonsterType);
	}

	/// <summary>
	/// Whoever shows the monster (ActivateMonster, or CharacterManager's time-attack respawn) activates its
	/// object; it then stands at its spawn point, ready to fight.
	/// </summary>
	void OnEnable()
	{
		if(IsDead())
		{
			return;
		}

		transform.position = positionSpawn;
		bActive = true;
		fNextAttackTime = Time.time + fAttackCoolTime;
		currentAttack = null;
		characterState = Constants.CHARACTER_STATE.CHARACTER_STATE_IDLE;
		PlayAnimation("idle");
	}

	private void PlayAnimation(string animationName)
	{
		stringAnimationName = animationName;
		GetComponent<Animation>().CrossFade(stringAnimationName);
	}

	private bool IsAnimationFinished()
	{
		return GetComponent<Animation>()[stringAnimationName].length <= GetComponent<Animation>()[stringAnimationName].time;
	}

	private void SetActionIdle()
	{
		currentAttack = null;
		characterState = Constants.CHARACTER_STATE.CHARACTER_STATE_IDLE;
		if(!stringAnimationName.Equals("idle"))
		{
			PlayAnimation("idle");
		}
	}

	public void MakeCharacterFalldown()
	{
		if(IsDead())
		{
			return;
		}

		currentAttack = null;
		characterState = Constants.CHARACTER_STATE.CHARACTER_STATE_DOWN;
		PlayAnimation("knockdown_01");
	}

	private void MakeCharacterStandup()
	{
		characterState = Constants.CHARACTER_STATE.CHARACTER_STATE_STANDING_UP;
		PlayAnimation("getup_01");
	}

	/// <summary>
	/// Marks the monster dead. Its death clip is played by the caller; CharacterManager is told only of a
	/// monster killed by damage.
	/// </summary>
	public void SetCharacterStateToDie()
	{
		bKilled = false;
		bActive = false;
		currentAttack = null;
		characterState = Constants.CHARACTER_STATE.CHARACTER_STATE_DEATH;
	}

	/// <summary>
	/// A hit from the hero. The monster may evade it. A status effect (2 knocks down, any other staggers) takes
	/// hold when it is at least the monster's crowd-control level, or when the attack ignores the level
	/// difference (skills). The push moves the monster away from the hero.
	/// </summary>
	public void SetAttackDamage(int damage, Transform attacker, int statusEffect, bool isCritical, bool ignoreLevelDifference, float shakeDuration, float shakeRange, int shakeDirection, float pushDistance)
	{
		if(IsDead() || !bActive)
		{
			return;
		}

		if(monsterInformation.nEvasion > Random.Range(0, 100))
		{
			return;
		}

		nHP -= damage;

		if(null != EffectManager.GetSharedInstance())
		{
			EffectManager.GetSharedInstance().ShowHitEffect(transform, false);
		}

		if(null != DamageLabelManager.GetSharedInstance() && null != Camera.main)
		{
			DamageLabelManager.GetSharedInstance().OutDamage(Camera.main.WorldToScreenPoint(transform.position), damage, isCritical);
		}

		transform.position = CharacterManager.GetSharedInstance().GetSafeCharacterPosition(transform.position, new Vector3(pushDistance, 0, 0));

		if(0 >= nHP)
		{
			Die();
			return;
		}

		if(ignoreLevelDifference || monsterInformation.nCCLevel <= statusEffect)
		{
			if(2 == statusEffect)
			{
				MakeCharacterFalldown();
			}
			else
			{
				// A stagger cuts the attack; a damage clip already playing starts again.
				currentAttack = null;
				characterState = Constants.CHARACTER_STATE.CHARACTER_STATE_IDLE;
				PlayAnimation("damage_01");
			}
		}
	}

	/// <summary>
	/// Death by damage: a death clip, the death effect after its time, and black souls for the hero (as many
	/// as the monster's level, at least one).
	/// </summary>
	private void Die()
	{
		nHP = 0;
		SetCharacterStateToDie();
		bKilled = true;

		Animation animation = GetComponent<Animation>();
		PlayAnimation(Constants.GetRandomSelectedOption(animation, "death_01", "death_02", "death_01"));

		if(0 <= nDeathEffect)
		{
			CharacterManager.GetSharedInstance().StartCoroutine(ShowDeathEffectAfter(fDeathEffectTime, transform.position));
		}

		if(null != EffectManager.GetSharedInstance())
		{
			EffectManager.GetSharedInstance().CreateBlackSoul(transform.position);
			EffectManager.GetSharedInstance().ShowGetBlackSoulEffect(CharacterManager.GetSharedInstance().GetPlayerGameObject().transform);
		}
		GameStageManager.GetSharedInstance().SetAddingBlackSoulInGame(Mathf.Max(1, (int)fLevel));
	}

	private IEnumerator ShowDeathEffectAfter(float time, Vector3 position)
	{
		yield return new WaitForSeconds(time);
		if(null != EffectManager.GetSharedInstance())
		{
			EffectManager.GetSharedInstance().ShowEffectWithTypeAndPosition(nDeathEffect, position, -1);
		}
	}

	private bool IsLookingRight()
	{
		return 1.0f > Mathf.Abs(90.0f - transform.eulerAngles.y);
	}

	private bool IsLookingLeft()
	{
		return 1.0f > Mathf.Abs(270.0f - transform.eulerAngles.y);
	}

	private void LookAtDirection(float directionX)
	{
		if(0 < directionX && !IsLookingRight())
		{
			transform.rotation = Quaternion.Euler(0, 90, 0);
		}
		else if(0 > directionX && !IsLookingLeft())
		{
			transform.rotation = Quaternion.Euler(0, 270, 0);
		}
	}

	private static bool IsFireballAttack(AttackInformation attack)
	{
		if(null == attack.listAttackTimes)
		{
			return false;
		}
		foreach(AttackTimeInformation attackTime in attack.listAttackTimes)
		{
			if(0 <= attackTime.nFireballType)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// A random attack whose range (melee, or fireball for an attack that shoots) holds the distance; -1 when
	/// none does.
	/// </summary>
	private int ChooseAttack(float distance)
	{
		if(null == monsterInformation.listAttacks)
		{
			return -1;
		}

		List<int> listCandidates = new List<int>();
		for(int i = 0; i < monsterInformation.listAttacks.Count; i++)
		{
			if(IsFireballAttack(monsterInformation.listAttacks[i]))
			{
				if(monsterInformation.fMinAttackRangeFireball <= distance && monsterInformation.fMaxAttackRangeFireball >= distance)
				{
					listCandidates.Add(i);
				}
			}
			else if(monsterInformation.fMinAttackRangeMelee <= distance && monsterInformation.fMaxAttackRangeMelee >= distance)
			{
				listCandidates.Add(i);
			}
		}

		if(0 == listCandidates.Count)
		{
			return -1;
		}
		return listCandidates[Random.Range(0, listCandidates.Count)];
	}

	private void StartAttack(int attackIndex)
	{
		currentAttack = monsterInformation.listAttacks[attackIndex];
		int count = null == currentAttack.listAttackTimes ? 0 : currentAttack.listAttackTimes.Count;
		bAttackHitDone = new bool[count];
		bAttackEffectDone = new bool[count];
		bAttackSoundDone = new bool[count];
		bAttackMoved = false;
		fAttackTime = Time.time;

		characterState = Constants.CHARACTER_STATE.CHARACTER_STATE_ATTACK;
		PlayAnimation("attack_0" + (attackIndex + 1));
	}

	/// <summary>
	/// The hero as a target: shown, alive, and not down, rising, dashing or safe after getting up.
	/// </summary>
	private static bool IsHittable(PlayerObject player)
	{
		return null != player && player.gameObject.activeSelf && !player.IsDead() && !player.IsDown() && !player.IsStandingUp() && !player.IsDash() && !player.GetFlagIgnoreDamageAtGetUp();
	}

	/// <summary>
	/// Runs the attack's timeline, every time in seconds since the attack began: the step forward at the
	/// attack's move timing, and per time entry its effect, its sound, and one hit on the hero in its window
	/// (or one fireball shot at it from its begin time). The attack ends with its clip.
	/// </summary>
	private void ProcessAttack()
	{
		float attackExecutedTime = Time.time - fAttackTime;

		if(!bAttackMoved && currentAttack.fMoveTiming <= attackExecutedTime)
		{
			bAttackMoved = true;
			if(0 != currentAttack.fMoveDistance)
			{
				float moveX = IsLookingLeft() ? -currentAttack.fMoveDistance : currentAttack.fMoveDistance;
				transform.position = CharacterManager.GetSharedInstance().GetSafeCharacterPosition(transform.position, new Vector3(moveX, 0, 0));
			}
		}

		for(int i = 0; i < bAttackHitDone.Length; i++)
		{
			AttackTimeInformation attackTime = currentAttack.listAttackTimes[i];

			if(0 <= attackTime.nEffectType && !bAttackEffectDone[i] && attackTime.fEffectTime <= attackExecutedTime)
			{
				bAttackEffectDone[i] = true;
				if(null != EffectManager.GetSharedInstance())
				{
					EffectManager.GetSharedInstance().ShowEffectWithType(attackTime.nEffectType, transform, false);
				}
			}

			if(!string.IsNullOrEmpty(attackTime.stringSound) && !bAttackSoundDone[i] && attackTime.fSoundTime <= attackExecutedTime)
			{
				bAttackSoundDone[i] = true;
				if(null != AudioManager.GetSharedInstance())
				{
					AudioManager.GetSharedInstance().PlaySoundWithName(attackTime.stringSound);
				}
			}

			// A blow lands within its window; a fireball is shot once its begin time is reached.
			if(!bAttackHitDone[i] && attackTime.fBeginTime <= attackExecutedTime && (0 <= attackTime.nFireballType || attackTime.fEndTime >= attackExecutedTime))
			{
				bAttackHitDone[i] = HitPlayer(attackTime);
			}
		}

		if(IsAnimationFinished())
		{
			fNextAttackTime = Time.time + fAttackCoolTime;
			SetActionIdle();
		}
	}

	/// <summary>
	/// True once the entry is spent: its fireball shot, or its blow landed. Damage is the entry's damage times
	/// the level; a critical hit (the information's chance) does its critical percentage of that.
	/// </summary>
	private bool HitPlayer(AttackTimeInformation attackTime)
	{
		PlayerObject player = CharacterManager.GetSharedInstance().GetPlayerObject();
		if(!IsHittable(player))
		{
			return false;
		}

		int damage = Mathf.Max(1, (int)(attackTime.nDamage * fLevel));
		if(monsterInformation.nCritical > Random.Range(0, 100))
		{
			damage = Mathf.Max(1, (int)(damage * (monsterInformation.nCriticalDamage * 0.01f)));
		}

		if(0 <= attackTime.nFireballType)
		{
			FireballManager fireballManager = FireballManager.GetSharedInstance();
			if(null != fireballManager && attackTime.nFireballType < fireballManager.listFireballs.Count)
			{
				fireballManager.ShootFireball(attackTime.nFireballType, transform, player.transform.position, damage, attackTime.fFireballRadius, attackTime.fFireballSpeed);
			}
			return true;
		}

		Vector3 diff = player.transform.position - transform.position;

		// nAttackDirection 0 hits in front, 1 behind, 2 both sides; any other value nobody.
		if(2 != attackTime.nAttackDirection)
		{
			bool bInFront = (IsLookingRight() && 0 < diff.x) || (IsLookingLeft() && 0 > diff.x);
			if(0 == attackTime.nAttackDirection)
			{
				if(!bInFront)
				{
					return false;
				}
			}
			else if(1 == attackTime.nAttackDirection)
			{
				if(bInFront)
				{
					return false;
				}
			}
			else
			{
				return false;
			}
		}

		if(attackTime.fSightRangeZ <= Mathf.Abs(diff.z))
		{
			return false;
		}

		if(attackTime.fMaxAttackRangeMelee < diff.magnitude || attackTime.fMinAttackRangeMelee > diff.magnitude)
		{
			return false;
		}

		float pushDistance = attackTime.fPushDistance * (diff.x > 0 ? 1 : -1);
		player.SetAttackDamage(damage, transform.position, currentAttack.nStatusEffect, pushDistance);
		return true;
	}

	/// <summary>
	/// Walks toward a place just short of the hero on x and level with it on z, at the monster's speed.
	/// </summary>
	private void MoveTowardPlayer(Vector3 diff)
	{
		float stopDistance = monsterInformation.fMaxAttackRangeMelee * 0.8f;
		Vector3 gap = new Vector3(diff.x - (0 < diff.x ? stopDistance : -stopDistance), 0, diff.z);
		if(Mathf.Abs(diff.x) < stopDistance)
		{
			gap.x = 0;
		}

		float step = monsterInformation.fMoveSpeed * Time.deltaTime;
		if(step >= gap.magnitude || 0.01f > gap.magnitude)
		{
			SetActionIdle();
			return;
		}

		Vector3 position = CharacterManager.GetSharedInstance().GetSafeCharacterPosition(transform.position, gap / gap.magnitude * step);
		if(0.0001f > (position - transform.position).magnitude)
		{
			SetActionIdle();
			return;
		}
		transform.position = position;

		if(Constants.CHARACTER_STATE.CHARACTER_STATE_RUN != characterState)
		{
			characterState = Constants.CHARACTER_STATE.CHARACTER_STATE_RUN;
			PlayAnimation("run");
		}
	}

	void Update()
	{
		// Dead, down and standing up each wait for their clip to end: death is then reported (once), down
		// leads to standing up, and standing up to idle.
		if(IsDead())
		{
			if(bKilled && IsAnimationFinished())
			{
				bKilled = false;
				CharacterManager.GetSharedInstance().MonsterIsDead(this, nGroupNumber);
			}
			return;
		}
		else if(IsDown())
		{
			if(IsAnimationFinished())
			{
				MakeCharacterStandup();
			}
			return;
		}
		else if(IsStandingUp())
		{
			if(IsAnimationFinished())
			{
				SetActionIdle();
			}
			return;
		}

		if(!bActive || null == CharacterManager.GetSharedInstance())
		{
			return;
		}

		// A stagger holds the monster until its clip ends.
		if(stringAnimationName.Contains("damage"))
		{
			if(!IsAnimationFinished())
			{
				return;
			}
			SetActionIdle();
		}

		if(null != currentAttack)
		{
			ProcessAttack();
			return;
		}

		PlayerObject player = CharacterManager.GetSharedInstance().GetPlayerObject();
		if(null == player || !player.gameObject.activeSelf || player.IsDead())
		{
			SetActionIdle();
			return;
		}

		Vector3 diff = player.transform.position - transform.position;
		LookAtDirection(diff.x);

		if(fNextAttackTime <= Time.time && monsterInformation.fFindRangeZ > Mathf.Abs(diff.z))
		{
			int attackIndex = ChooseAttack(diff.magnitude);
			if(0 <= attackIndex)
			{
				StartAttack(attackIndex);
				return;
			}
		}

		MoveTowardPlayer(diff);
	}
}
