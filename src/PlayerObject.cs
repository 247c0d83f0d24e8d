/*
 * Drives one playable hero in a Unity scene: it holds its combat stats, shows the chosen weapon
 * meshes, and runs a per-frame state machine over Constants.CHARACTER_STATE covering movement,
 * dashing, combo attacks, skills, knockdown, standing up and death. Public input methods such as
 * MoveCharacter, SetDashOn, Attack, AttackSpecial and Skill only set the state, a target position,
 * combo counters and the animation name. Update then advances that state each frame, firing
 * effects, sounds, slow motion, sliding moves and hit tests once the elapsed attack time reaches
 * each timing entry. InitCharacter or InitCharacterWithTypeAndID must run before any attack or
 * skill, because they load the attack and skill lists from GameInformationStorage. Incoming hits
 * arrive through SetAttackDamage, and most position changes pass through CharacterManager's
 * safe-position call and then the stage limit check.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerObject : MonoBehaviour 
{
	private GameInformationStorage GIS;

	/// <summary>
	/// Set to true whenever an attack or skill step is armed. Update clears it when it loads
	/// sliding parameters from the first timing entry still marked ready to move, so only that
	/// entry drives the step's slide.
	/// </summary>
	private bool bSlindingAttackReadyToSet;

	/// <summary>
	/// True for one second after the stand-up animation finishes. It is exposed through
	/// GetFlagIgnoreDamageAtGetUp for callers to consult.
	/// </summary>
	private bool bIgnoreDamageAtGetUp;

	private int nID;
	/// <summary>
	/// Index into GIS's attack and skill dictionaries, also passed to the effect manager. The value
	/// 0 takes the Amos branches for weapon bones, random damage spread and skill damage tables.
	/// </summary>
	private int nCharacterType;
	private CharacterType _characterType;
	/// <summary>
	/// The single state that the input methods and Update branch on. New actions are accepted only
	/// in idle or run (see IsAvailable).
	/// </summary>
	private Constants.CHARACTER_STATE characterState;
	private int nCritiacl;
	private int nCriticalDamage;
	private int nEvasion;
	/// <summary>
	/// Speed used for movement toward positionTarget. It equals fSpeed except during a dash, where
	/// it is fSpeed * fSpeedDashFactor (2.05 * 5.5 = 11.275 with the defaults). SetActionIdle and
	/// MakeCharacterFalldown reset it.
	/// </summary>
	private float fSpeedCurrent;

	[HideInInspector]
	public GameObject closestMonster;

	/// <summary>
	/// Both lists are indexed by nAttackType. Each entry's _attacklist holds the combo steps,
	/// indexed by nAttackCount.
	/// </summary>
	private List<CharacterAttackInformationList> listAttacks;
	private List<CharacterAttackInformationList> listSkills;

	/// <summary>
	/// Update moves the character toward this point while it is more than 0.01 away. Setting it to
	/// the current position stops movement.
	/// </summary>
	private Vector3 positionTarget;
	/// <summary>
	/// Index of the running attack or skill. bIsAttackNotSkill chooses which list it indexes and
	/// whether animation names start with "normal_0" or "skill_0".
	/// </summary>
	private int nAttackType;
	private bool bIsAttackNotSkill;
	private bool bAttackSpecialButtonDown;
	/// <summary>
	/// Time.time when the current step started. A new input within 1 second of it continues the
	/// combo, and Update measures all timing entries from it.
	/// </summary>
	private float fAttackTime;

	/// <summary>
	/// Search radius of FindClosestMonster. The second value is the x gap left in front of the
	/// monster when skill 0 slides toward it.
	/// </summary>
	private float fSkill1MaxDistance = 8.0f;
	private float fSkill1MonsterDistance = 1.0f;

	/// <summary>
	/// Sliding move of the current step: total distance on x (along the facing) and z, start time
	/// relative to fAttackTime, and duration.
	/// </summary>
	private float fSlidingAttackDistanceX;
	private float fSlidingAttackDistanceZ;
	private float fSlidingAttackBeginTime;
	private float fSlidingAttackDuration;

	private int nCurrentAttackType;

	/// <summary>
	/// Cooldown in seconds for each of the three skills. Skill hands it to CharacterManager when a
	/// skill starts.
	/// </summary>
	private float[] fSkillCoolTimeCounterMax;

	public float fSpeed = 2.05f;

	public int nHPMax = 10;
	public int nHP = 10;

	/// <summary>
	/// Defaults used by Awake until InitSkillCoolTime replaces them.
	/// </summary>
	private float kSkillCoolTimeMax1 = 5.0f;
	private float kSkillCoolTimeMax2 = 5.0f;
	private float kSkillCoolTimeMax3 = 5.0f;
	
	/// <summary>
	/// Percent chance of a repeated hit. When above 0, each landed hit rolls 0..99, and a roll at
	/// or below this value applies the same damage again with no push.
	/// </summary>
	private float nBonusAttackPercent;

	/// <summary>
	/// A value of 2 makes SetCharacterStats show the first weapon skin instead of a weapon. The
	/// value is also passed to the effect manager.
	/// </summary>
	public int nCharacterSkinType = 100;

	public List<GameObject> listWeapons;
	public List<GameObject> listEvolvedWeapons;
	public List<GameObject> listWeaponSkins;

	private string stringName = string.Empty;
	private string nickName = string.Empty;

	private bool bActive = true;

	private int nAttack = 1;

	private int nGoldBonus = 100;

	/// <summary>
	/// A dash multiplies speed by the first value and aims 3.3 units away horizontally, or 2.5
	/// units when it has a z component.
	/// </summary>
	private float fSpeedDashFactor = 5.5f;
	private float fDistanceDashHorizontal = 3.3f;
	private float fDistanceDashVertical = 2.5f;

	/// <summary>
	/// fDashHoldTime is counted down by Update, which skips the rest of its work until it runs out.
	/// fDashCoolTime blocks a new dash for 1 second. Both start at -1 so that neither is active.
	/// </summary>
	private float fDashHoldTime = -1;
	private float fDashHoldTimeDefault = 0.13f;
	private float fDashCoolTime = -1;

	/// <summary>
	/// Step index within the current attack or skill combo.
	/// </summary>
	private int nAttackCount = -1;

	private string stringAnimationName = "idle";

	private int nComboBonus = 100;

	/// <summary>
	/// The value 100 keeps the slide condition in Update false: 0 is never greater than 100, so
	/// nothing slides until an attack loads real distances.
	/// </summary>
	private float fSlidingAttackDistanceAlreadyMovedX = 100.0f;
	private float fSlidingAttackDistanceAlreadyMovedZ = 100.0f;

	private bool bIsEnemyPlayer;

	/// <summary>
	/// The transform is sent once every 11 frames in multiplayer, because the counter must exceed
	/// 10 before it resets.
	/// </summary>
	private int nFrameCount;
	private int nFrameMaxCount = 10;

	/// <summary>
	/// Hides every weapon, evolved weapon and skin object so that SetCharacterStats can show only
	/// the chosen one. It then turns the character to yaw 90, which IsLookingRight recognizes, and
	/// fills the cooldowns with their defaults.
	/// </summary>
	void Awake()
	{
		NL.Log("PlayerObject Awake");
		GIS = GameInformationStorage.GetSharedInstance();

		for(int i = 0; i < listWeapons.Count; i++)
		{
			listWeapons[i].gameObject.SetActive(false);
		}

		for(int i = 0; i < listEvolvedWeapons.Count; i++)
		{
			listEvolvedWeapons[i].gameObject.SetActive(false);
		}

		for(int i = 0; i < listWeaponSkins.Count; i++)
		{
			listWeaponSkins[i].gameObject.SetActive(false);
		}

		fSpeedCurrent = fSpeed;
		positionTarget = transform.position;
		transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles.x, 90, 0);

		fSkillCoolTimeCounterMax = new float[3];
		fSkillCoolTimeCounterMax[0] = kSkillCoolTimeMax1;
		fSkillCoolTimeCounterMax[1] = kSkillCoolTimeMax2;
		fSkillCoolTimeCounterMax[2] = kSkillCoolTimeMax3;
	}

	/// <summary>
	/// Each cooldown is the base time minus the per-level decrease times the skill level, taken
	/// from the Amos tables when _characterType is AMOS and from the Andra tables otherwise. For
	/// example, a base of 10, a decrease of 0.5 and level 4 give 8 seconds. Call this after
	/// InitCharacter, because it reads _characterType.
	/// </summary>
	public void InitSkillCoolTime(int skill1, int skill2, int skill3)
	{
		fSkillCoolTimeCounterMax[0] = _characterType == CharacterType.AMOS ? Constants.amosCoolTime[0] - Constants.amosIncreaseCoolTime[0] * skill1 : Constants.andraCoolTime[0] - Constants.andraIncreaseCoolTime[0] * skill1;
		fSkillCoolTimeCounterMax[1] = _characterType == CharacterType.AMOS ? Constants.amosCoolTime[1] - Constants.amosIncreaseCoolTime[1] * skill2 : Constants.andraCoolTime[1] - Constants.andraIncreaseCoolTime[1] * skill2;
		fSkillCoolTimeCounterMax[2] = _characterType == CharacterType.AMOS ? Constants.amosCoolTime[2] - Constants.amosIncreaseCoolTime[2] * skill3 : Constants.andraCoolTime[2] - Constants.andraIncreaseCoolTime[2] * skill3;
	}

	private void InitAttackObjects()
	{
		// The dictionary indexer throws if GIS holds no list for this type.
		listAttacks = GIS.dictionaryCharacterAttackList[nCharacterType];
	}
	
	private void InitSkillObjects()
	{
		listSkills = GIS.dictionaryCharacterSkillList[nCharacterType];
	}

	void Start()
	{

	}

	private float GetAngleFromEast(Vector3 heading)
	{
		Vector2 v1 = Vector2.zero;
		Vector2 v2 = new Vector2(heading.x, heading.z);
		
		float ang = Vector2.Angle(v1, v2);
		Vector3 cross = Vector3.Cross(v1, v2);
		
		if(cross.z > 0)
		{
			ang = 360 - ang;
		}
		
		return ang;
	}
	
	/// <summary>
	/// Turns the character only when the heading's x points against the current facing. A heading
	/// with x of 0 leaves the facing unchanged, and yaw 270 is the left-facing pose.
	/// </summary>
	private void RotateCharacterForDirection(Vector3 heading)
	{
		if(0 < heading.x && IsLookingLeft(transform))
		{
			transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles.x, 90, 0);
		}
		else if(0 > heading.x  && IsLookingRight(transform))
		{
			transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles.x, 270, 0);
		}
	}

	/// <summary>
	/// Gate for MoveCharacter, Attack, AttackSpecial and Skill: the character must be active and
	/// idle or running.
	/// </summary>
	public bool IsAvailable()
	{
		return bActive && (Constants.CHARACTER_STATE.CHARACTER_STATE_IDLE == characterState || Constants.CHARACTER_STATE.CHARACTER_STATE_RUN == characterState);
	}

	/// <summary>
	/// True only while the current clip has not reached its length and the state is attack, special
	/// attack or skill. Once the clip runs out this returns false although the state is unchanged,
	/// and Update's later branches move the character back to idle.
	/// </summary>
	private bool IsAttacking()
	{
		return (GetComponent<Animation>()[stringAnimationName].length > GetComponent<Animation>()[stringAnimationName].time &&
		        (characterState == Constants.CHARACTER_STATE.CHARACTER_STATE_ATTACK_SPECIAL || characterState == Constants.CHARACTER_STATE.CHARACTER_STATE_ATTACK || Constants.CHARACTER_STATE.CHARACTER_STATE_SKILL == characterState));
	}
	
	public void SetPositionTarget(Vector3 pos)
	{
		positionTarget = pos;
	}
	
	/// <summary>
	/// The heading is scaled by speed, not normalized. For example, (1,0,0) at 2.05 puts the target
	/// 2.05 units to the right.
	/// </summary>
	private void SetPositionTargetWithHeading(Vector3 heading, float speed)
	{
		positionTarget = transform.position + heading * speed;
	}

	/// <summary>
	/// AMOS maps to index 0 and every other type to 1, before the lists are loaded.
	/// </summary>
	public void InitCharacter(CharacterType type)
	{
		_characterType = type;
		nCharacterType = CharacterType.AMOS == _characterType ? 0 : 1;
		
		InitAttackObjects();
		InitSkillObjects();
	}
	
	/// <summary>
	/// The int is cast straight to CharacterType, so it must match that enum's values as well as
	/// the dictionary keys.
	/// </summary>
	public void InitCharacterWithTypeAndID(int type, int characterID)
	{
		nCharacterType = type;
		_characterType = (CharacterType)type;
		nID = characterID;
		
		InitAttackObjects();
		InitSkillObjects();
	}

	/// <summary>
	/// Sets attack and the other stats, and sets HP and max HP to the same value. It then shows the
	/// weapon: the list entry at the zero-based weapon index plus bone children whose names contain
	/// a tag built from the one-based number.
	/// </summary>
	public void SetCharacterStats(int attack, int hp, int ev, int cri, int criDamage, int weapon, int weaponLevel, int angel, int weaponSkin)
	{
		nAttack = attack;
		nHP = hp;
		nHPMax = hp;
		nEvasion = ev;
		nCritiacl = cri;
		nCriticalDamage = criDamage;

		// Skin type 1 still takes the weapon branch below, because only skin type 2 leaves it.
		if(weaponSkin == 2000)
		{
			nCharacterSkinType = 1;
		}
		
		// The number is padded to two digits: weapon 0 gives "01" and weapon 9 gives "10". This
		// makes tags like "W01_", or "W01C_" for a weaponLevel above 999.
		string addName = weapon < 9 ? "0" + (weapon + 1) : (weapon + 1).ToString();
		string weaponTypeName = string.Empty;
		
		if(2 != nCharacterSkinType)
		{
			if(999 < weaponLevel)
			{
				listEvolvedWeapons[weapon].SetActive(true);
				weaponTypeName = "W" + addName + "C_";
			}
			else
			{
				listWeapons[weapon].SetActive(true);
				weaponTypeName = "W" + addName + "_";
			}
			
			// Type 0 also searches the center and left weapon bones. Every type searches the right
			// bone.
			if(0 == nCharacterType)
			{
				for(int i = 0; i < transform.FindChild("C_W_bone_001").childCount; i++)
				{
					if(transform.FindChild("C_W_bone_001").GetChild(i).gameObject.name.Contains(weaponTypeName))
					{
						transform.FindChild("C_W_bone_001").GetChild(i).gameObject.SetActive(true);
					}
				}

				for(int i = 0; i < transform.FindChild("L_W_bone_001").childCount; i++)
				{
					if(transform.FindChild("L_W_bone_001").GetChild(i).gameObject.name.Contains(weaponTypeName))
					{
						transform.FindChild("L_W_bone_001").GetChild(i).gameObject.SetActive(true);
					}
				}
			}

			for(int i = 0; i < transform.FindChild("R_W_bone_001").childCount; i++)
			{
				if(transform.FindChild("R_W_bone_001").GetChild(i).gameObject.name.Contains(weaponTypeName))
				{
					transform.FindChild("R_W_bone_001").GetChild(i).gameObject.SetActive(true);
				}
			}
		}
		else
		{
			listWeaponSkins[0].SetActive(true);
		}
	}
	
	public int GetGoldBonus()
	{
		return nGoldBonus;
	}
	
	public CharacterType GetCharacterType()
	{
		return _characterType;
	}
	
	public int GetCharacterID()
	{
		return nID;
	}

	public void SetCharacterName(string characterName)
	{
		stringName = characterName;
	}
	
	public string GetCharacterName()
	{
		return stringName;
	}
	
	public void SetNickname(string nick)
	{
		nickName = nick;
	}
	
	public string GetNickname()
	{
		return nickName;
	}

	public void SetActive(bool active)
	{
		bActive = active;
	}

	public bool IsActive()
	{
		return bActive;
	}

	public void SetSpeed(float speed)
	{
		fSpeed = speed;
		fSpeedCurrent = fSpeed;
	}

	/// <summary>
	/// Does nothing unless IsAvailable passes. Repeated calls keep resetting the target one
	/// speed-length ahead along the heading, so the character walks while input continues.
	/// </summary>
	public void MoveCharacter(Vector3 heading)
	{
		if(!IsAvailable())
		{
			return;
		}
		
		if(IsDead() || IsDown() || IsStandingUp() || Constants.CHARACTER_STATE.CHARACTER_STATE_DASH == characterState)
		{
			return;
		}
		
		SetPositionTargetWithHeading(heading, fSpeedCurrent);
	}

	/// <summary>
	/// Unlike attacks, this does not call IsAvailable, so it can interrupt an attack or skill. Only
	/// death, knockdown, standing up or the 1-second cooldown block it. Attack effects under the
	/// character are removed first.
	/// </summary>
	public void SetDashOn(Vector3 direction)
	{
		if(IsDead() || IsDown() || IsStandingUp())
		{
			return;
		}
		
		if(0 < fDashCoolTime)
		{
			return;
		}

		KillEffects();

		fSlidingAttackDistanceX = 0;
		fSlidingAttackDistanceZ = 0;
		
		fDashCoolTime = 1.0f;
		
		string aniName = "dash_01_2";
		float distance = fDistanceDashHorizontal;
		fDashHoldTime = fDashHoldTimeDefault;
		
		// A non-zero z picks dash_02 or dash_03 and the shorter distance, swapped by facing. A
		// z-only move or a facing other than 90 or 270 keeps dash_01_2 at 3.3 units.
		if(0 < direction.z)
		{
			if(IsLookingLeft(transform))
			{
				aniName = "dash_02";
				distance = fDistanceDashVertical;
			}
			else if(IsLookingRight(transform))
			{
				aniName = "dash_03";
				distance = fDistanceDashVertical;
			}
		}
		else if(0 > direction.z)
		{
			if(IsLookingLeft(transform))
			{
				aniName = "dash_03";
				distance = fDistanceDashVertical;
			}
			else if(IsLookingRight(transform))
			{
				aniName = "dash_02";
				distance = fDistanceDashVertical;
			}
		}
		
		stringAnimationName = aniName;
		GetComponent<Animation>().CrossFade(stringAnimationName);
		gameObject.GetComponent<AudioSource>().Stop();
		characterState = Constants.CHARACTER_STATE.CHARACTER_STATE_DASH;
		
		fSpeedCurrent = fSpeed * fSpeedDashFactor;
		
		// direction is not normalized, so its length scales the dash distance.
		SetPositionTargetWithHeading(direction, distance);
	}

	/// <summary>
	/// Returns early while dead, while an attack clip is still playing, or in dash state. Code that
	/// ends a dash or interrupts an attack therefore sets characterState to idle before calling it.
	/// </summary>
	public void SetActionIdle()
	{
		if(characterState == Constants.CHARACTER_STATE.CHARACTER_STATE_DEATH || IsAttacking() || characterState == Constants.CHARACTER_STATE.CHARACTER_STATE_DASH)
		{
			return;
		}

		stringAnimationName = "idle";
		GetComponent<Animation>().CrossFade(stringAnimationName);
		gameObject.GetComponent<AudioSource>().Stop();
		positionTarget = gameObject.transform.position;
		fSpeedCurrent = fSpeed;
		
		characterState = Constants.CHARACTER_STATE.CHARACTER_STATE_IDLE;
	}

	/// <summary>
	/// Stops movement and plays the knockdown clip. Update calls MakeCharacterStandup when the clip
	/// ends, and after the get-up clip it grants one second of the ignore flag and returns to idle.
	/// </summary>
	public void MakeCharacterFalldown()
	{
		positionTarget = gameObject.transform.position;
		fSpeedCurrent = fSpeed;
		
		characterState = Constants.CHARACTER_STATE.CHARACTER_STATE_DOWN;

		stringAnimationName = "knockdown_01";
		GetComponent<Animation>().CrossFade(stringAnimationName);
		gameObject.GetComponent<AudioSource>().Stop();
	}

	public void MakeCharacterStandup()
	{
		characterState = Constants.CHARACTER_STATE.CHARACTER_STATE_STANDING_UP;
		
		stringAnimationName = "getup_01";
		GetComponent<Animation>().CrossFade(stringAnimationName);
		gameObject.GetComponent<AudioSource>().Stop();
	}

	/// <summary>
	/// Returns the entry's melee minimum and maximum distance as a min/max pair for the hit test in
	/// Update.
	/// </summary>
	public RangeAttribute GetAttackRange(CharacterAttackTimeInformation attackTimeInfo)
	{
		RangeAttribute range = new RangeAttribute(0, 2);
		range = new RangeAttribute(attackTimeInfo.fMinAttackRangeMelee, attackTimeInfo.fMaxAttackRangeMelee);
		
		return range;
	}

	/// <summary>
	/// Collects direct children whose names contain "Normal_" or "Skill_" into a list, then
	/// destroys each one.
	/// </summary>
	private void KillEffects()
	{
		List<GameObject> list = new List<GameObject>();
		for(int i = 0; i < transform.childCount; i++)
		{
			GameObject child = transform.GetChild(i).gameObject;
			if(child.name.Contains("Normal_") || child.name.Contains("Skill_"))
			{
				list.Add(child);
			}
		}
		
		foreach(var v in list)
		{	
			Destroy(v);
		}
	}
	
	/// <summary>
	/// Returns the current type and advances it, wrapping at the list size. With three attacks,
	/// successive calls return 0, 1, 2, 0.
	/// </summary>
	private int GetCurrentAttackTypeAndIncreaseByOne()
	{
		int current = nCurrentAttackType;
		
		nCurrentAttackType++;
		if(listAttacks.Count <= nCurrentAttackType)
		{
			nCurrentAttackType = 0;
		}
		
		return current;
	}

	/// <summary>
	/// Combo chaining: a first attack or one after a skill starts the next attack type at step 0.
	/// An input within 1 second of the previous step's start moves to the next step, and past the
	/// last step it moves to the next type at step 0. A later input also moves to the next type.
	/// Inputs while the clip plays are ignored through IsAttacking.
	/// </summary>
	public void Attack()
	{
		if(IsDead() || IsDown() || IsStandingUp())
		{
			return;
		}
		
		if(!IsAvailable() || IsAttacking())
		{
			return;
		}
		
		if(!bIsAttackNotSkill)
		{
			bIsAttackNotSkill = true;
			nAttackCount = 0;
			nAttackType = GetCurrentAttackTypeAndIncreaseByOne();
		}
		else
		{
			if(1.0f > Time.time - fAttackTime)
			{
				nAttackCount++;
				if(listAttacks[nAttackType]._attacklist.Count <= nAttackCount)
				{
					nAttackCount = 0;
					nAttackType = GetCurrentAttackTypeAndIncreaseByOne();
				}
			}
			else
			{
				nAttackCount = 0;
				nAttackType = GetCurrentAttackTypeAndIncreaseByOne();
			}
		}
		
		// Re-arms every timing entry of the chosen step so that Update fires each effect, sound,
		// move and hit once.
		foreach(var attackTimeInformation in listAttacks[nAttackType]._attacklist[nAttackCount].listAttackTimeObjects)
		{
			bSlindingAttackReadyToSet = true;
			attackTimeInformation.bReadyToAttack = true;
			attackTimeInformation.bReadyToMove = true;
			attackTimeInformation.bReadyToPlayEffect = true;
			attackTimeInformation.bReadyToPlaySound = true;
		}
		
		fSlidingAttackDistanceX = 0;
		fSlidingAttackDistanceZ = 0;
		fAttackTime = Time.time;
		
		characterState = Constants.CHARACTER_STATE.CHARACTER_STATE_ATTACK;
		
		// For example, type 0 and step 1 give "normal_01_2".
		stringAnimationName = GetAttackName(nAttackCount);
		GetComponent<Animation>().CrossFade(stringAnimationName);
		gameObject.GetComponent<AudioSource>().Stop();
	}

	/// <summary>
	/// Chains exactly like Attack, but marks the button as held and enters the special attack
	/// state. Update's special-state branch returns the character to idle once the clip has run out
	/// or the button flag is cleared.
	/// </summary>
	public void AttackSpecial()
	{
		if(IsDead() || IsDown() || IsStandingUp())
		{
			return;
		}
		
		if(!IsAvailable() || IsAttacking())
		{
			return;
		}
		
		bAttackSpecialButtonDown = true;
		
		if(!bIsAttackNotSkill)
		{
			bIsAttackNotSkill = true;
			nAttackCount = 0;
			nAttackType = GetCurrentAttackTypeAndIncreaseByOne();
		}
		else
		{
			if(1.0f > Time.time - fAttackTime)
			{
				nAttackCount++;
				if(listAttacks[nAttackType]._attacklist.Count <= nAttackCount)
				{
					nAttackCount = 0;
					nAttackType = GetCurrentAttackTypeAndIncreaseByOne();
				}
			}
			else
			{
				nAttackCount = 0;
				nAttackType = GetCurrentAttackTypeAndIncreaseByOne();
			}
		}
		
		foreach(var attackTimeInformation in listAttacks[nAttackType]._attacklist[nAttackCount].listAttackTimeObjects)
		{
			bSlindingAttackReadyToSet = true;
			attackTimeInformation.bReadyToAttack = true;
			attackTimeInformation.bReadyToMove = true;
			attackTimeInformation.bReadyToPlayEffect = true;
			attackTimeInformation.bReadyToPlaySound = true;
		}
		
		fSlidingAttackDistanceX = 0;
		fSlidingAttackDistanceZ = 0;
		fAttackTime = Time.time;
		
		characterState = Constants.CHARACTER_STATE.CHARACTER_STATE_ATTACK_SPECIAL;
		
		stringAnimationName = GetAttackName(nAttackCount);
		GetComponent<Animation>().CrossFade(stringAnimationName);
		gameObject.GetComponent<AudioSource>().Stop();
	}

	/// <summary>
	/// Attack runs before the flag is cleared. Its own guards still apply, so while the special
	/// attack state remains it returns without acting.
	/// </summary>
	public void AttackSpecialEnd(bool withinTime)
	{
		if(withinTime)
		{
			Attack();
		}
		bAttackSpecialButtonDown = false;
	}
	
	/// <summary>
	/// type indexes the three cooldowns, so it must be 0..2. The cooldown is read and set through
	/// CharacterManager under this character's name, and it starts before the skill runs. A
	/// different skill, or any skill after a normal attack, starts at step 0. The same skill within
	/// 1 second moves to its next step, wrapping to 0 within that skill.
	/// </summary>
	public void Skill(int type)
	{
		if(IsDead() || IsDown() || IsStandingUp())
		{
			return;
		}
		
		if(!IsAvailable() || IsAttacking())
		{
			return;
		}
		
		if(0 < CharacterManager.GetSharedInstance().GetPlayerSkillCoolTimer(type, stringName))
		{
			return;
		}
		
		CharacterManager.GetSharedInstance().SetPlayerSkillCoolTimer(type, fSkillCoolTimeCounterMax[type], stringName);
		
		if(bIsAttackNotSkill || type != nAttackType)
		{
			nAttackType = type;
			nAttackCount = 0;
		}
		else
		{
			if(1.0f > Time.time - fAttackTime)
			{
				nAttackCount++;
				if(listSkills[nAttackType]._attacklist.Count <= nAttackCount)
				{
					nAttackCount = 0;
				}
			}
			else
			{
				nAttackCount = 0;
			}
		}
		
		foreach(var attackTimeInformation in listSkills[nAttackType]._attacklist[nAttackCount].listAttackTimeObjects)
		{
			bSlindingAttackReadyToSet = true;
			attackTimeInformation.bReadyToAttack = true;
			attackTimeInformation.bReadyToMove = true;
			attackTimeInformation.bReadyToPlayEffect = true;
			attackTimeInformation.bReadyToPlaySound = true;
		}
		
		fSlidingAttackDistanceX = 0;
		fSlidingAttackDistanceZ = 0;
		// Clearing the flag makes the next Attack start a fresh chain and gives the animation name
		// the skill prefix. For example, type 1 and step 0 give "skill_02_1".
		bIsAttackNotSkill = false;
		fAttackTime = Time.time;
		
		characterState = Constants.CHARACTER_STATE.CHARACTER_STATE_SKILL;
		
		stringAnimationName = GetAttackName(nAttackCount);
		
		GetComponent<Animation>().CrossFade(stringAnimationName);
		gameObject.GetComponent<AudioSource>().Stop();
	}

	/// <summary>
	/// The evasion roll is 0..99, so nEvasion 25 avoids a hit on rolls 0..24, a 25% chance. The hit
	/// effect and sound play even for zero damage, but only positive damage lowers HP and triggers
	/// the damage UI. The push then moves the character along x through the safe-position and
	/// stage-limit checks.
	/// </summary>
	public void SetAttackDamage(int damage, Vector3 enemyPosition, int statusEffect, float pushDistance = 0)
	{
		int randomType = Random.Range(0, 100);
		if(nEvasion > randomType)
		{
			//miss no damage
			GameUIManager.GetSharedInstance().EvadeAttack();
			return;
		}

		if(null != EffectManager.GetSharedInstance())
		{
			EffectManager.GetSharedInstance().ShowHitEffect(transform, true);
		}

		if(null != AudioManager.GetSharedInstance())
		{
			AudioManager.GetSharedInstance().PlayDamageSound();
		}

		if(0 < damage)
		{
			nHP -= damage;

			GIS.SetDamagedCnt(false);

			GameUIManager.GetSharedInstance().CancelCombo();
			GameUIManager.GetSharedInstance().PlayWarningEffect();

			GameUIManager.GetSharedInstance().PlayDamagedEffect();
			
			EffectManager.GetSharedInstance().DestroyCharacterSkillEffect();
		}
		else
		{
			damage = 0;
		}
		
		Vector3 pos = CharacterManager.GetSharedInstance().GetSafeCharacterPosition(gameObject.transform.position, new Vector3(pushDistance, 0, 0));
		pos = CheckPositionForSectorEvent(pos);
		gameObject.transform.position = pos;
		
		// HP is floored at 0, and death makes the character inactive, which blocks every input
		// method.
		if(0 >= nHP)
		{
			nHP = 0;
			bActive = false;
			characterState = Constants.CHARACTER_STATE.CHARACTER_STATE_DEATH;
			
			stringAnimationName = "death_01";
			GetComponent<Animation>().CrossFade(stringAnimationName);
			gameObject.GetComponent<AudioSource>().Stop();
		}
		else
		{
			// statusEffect 2 knocks the character down even in the middle of an attack.
			if(2 == statusEffect)
			{
				fSlidingAttackDistanceX = 0;
				fSlidingAttackDistanceZ = 0;

				MakeCharacterFalldown();
			}
			else
			{
				// Only idle, running and normal attacks are interrupted by a hit. Dash, skill and
				// special-attack states keep playing and receive only the damage and the push.
				if(Constants.CHARACTER_STATE.CHARACTER_STATE_IDLE == characterState || Constants.CHARACTER_STATE.CHARACTER_STATE_RUN == characterState ||
				   Constants.CHARACTER_STATE.CHARACTER_STATE_ATTACK == characterState)
				{
					fSlidingAttackDistanceX = 0;
					fSlidingAttackDistanceZ = 0;

					// Setting the state to idle first makes IsAttacking return false, so
					// SetActionIdle does not return early when the hit lands in the middle of an
					// attack.
					characterState = Constants.CHARACTER_STATE.CHARACTER_STATE_IDLE;
					SetActionIdle();

					if(false == GetComponent<Animation>().IsPlaying("damage_01") || false == GetComponent<Animation>().IsPlaying("damage_back_01"))
					{
						// An enemy on the side opposite the facing selects the back animation. For
						// example, facing right (yaw 90) with the enemy at a smaller x gives a
						// negative enemyPosX, which selects damage_back_01.
						float enemyPosX = enemyPosition.x - gameObject.transform.position.x;
						if((IsLookingLeft(transform) && 0 < enemyPosX) || (IsLookingRight(transform) && 0 > enemyPosX))
						{
							stringAnimationName = "damage_back_01";
						}
						else
						{
							stringAnimationName = "damage_01";
						}

						// If the same damage clip is already playing, it is rewound to restart
						// instead of being cross-faded.
						if(GetComponent<Animation>().IsPlaying(stringAnimationName))
						{
							GetComponent<Animation>().Rewind();
						}
						else
						{
							GetComponent<Animation>().CrossFade(stringAnimationName);
							gameObject.GetComponent<AudioSource>().Stop();
						}
					}
				}
			}
		}
	}

	public void SetComboAttackRatio(int bonus)
	{
		nComboBonus = bonus;
	}
	
	public int GetHP()
	{
		return nHP;
	}
	
	public int GetHPMax()
	{
		return nHPMax;
	}

	public bool IsIdle()
	{
		return Constants.CHARACTER_STATE.CHARACTER_STATE_IDLE == characterState;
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
	
	public bool IsDash()
	{
		return Constants.CHARACTER_STATE.CHARACTER_STATE_DASH == characterState;
	}

	/// <summary>
	/// Refills HP for both players from GIS to this object's max HP and fills both HP bars. The
	/// state is set to idle before SetActionIdle so that its death guard does not return early.
	/// </summary>
	public void ReviveCharacter()
	{
		GIS.GetPlayerFirst().nHP = nHPMax;
		GIS.GetPlayerSecond().nHP = nHPMax;
		GameUIManager.GetSharedInstance().SetBothHPBarFullCharge();
		
		bActive = true;
		characterState = Constants.CHARACTER_STATE.CHARACTER_STATE_IDLE;
		
		EffectManager.GetSharedInstance().ShowRevivalEffect(gameObject.transform.position);
		
		SetActionIdle();
	}

	/// <summary>
	/// Builds the clip name from the one-based type and step. The single "0" means types from 10 on
	/// give three-digit numbers such as "normal_010_1".
	/// </summary>
	private string GetAttackName(int step)
	{
		int attackType = nAttackType + 1;
		step++;
		string name = (bIsAttackNotSkill ? "normal_0" : "skill_0") + attackType + "_" + step;
		
		return name;
	}

	/// <summary>
	/// Treats points closer than 0.01 as equal. Update uses this both to stop and to detect a
	/// blocked step.
	/// </summary>
	private bool IsEqual(Vector3 point1, Vector3 point2)
	{
		return point1.Equals(point2) || 0.01f > (point1 - point2).magnitude;
	}
	
	/// <summary>
	/// Yaw within 1 degree of 90 counts as facing +x. Any yaw outside both this and the 270 check
	/// counts as neither right nor left.
	/// </summary>
	private bool IsLookingRight(Transform tempTransform)
	{
		return 1.0f > Mathf.Abs(90.0f - tempTransform.eulerAngles.y);
	}
	
	private bool IsLookingLeft(Transform tempTransform)
	{
		return 1.0f > Mathf.Abs(270.0f - tempTransform.eulerAngles.y);
	}

	private void GameContinue()
	{
		GameUIManager.GetSharedInstance().GameContinue();
	}

	/// <summary>
	/// Clamps x to the stage limits. Above the maximum, x is set to the maximum. Below the minimum,
	/// a character already left of it may move only while facing right, otherwise it keeps its
	/// current x, and a character inside the range is stopped at the minimum. For example, with a
	/// minimum of 0, moving from 3 to -1 gives 0. When a new x passes the minimum and the current
	/// minimum differs, the stage manager is asked to update it.
	/// </summary>
	private Vector3 CheckPositionForSectorEvent(Vector3 pos)
	{
		float maxPosition = GameStageManager.GetSharedInstance().GetPositionLimitMax();
		float minPosition = GameStageManager.GetSharedInstance().GetPositionLimitMin();
		float currentMinPosition = GameStageManager.GetSharedInstance().GetPositionLimitCurrentMin();

		Vector3 newPos;
		if(maxPosition < pos.x)
		{
			newPos = new Vector3(maxPosition, pos.y, pos.z);
		}
		else if(minPosition > pos.x)
		{
			if(minPosition > gameObject.transform.position.x)
			{
				if(IsLookingRight(gameObject.transform))
				{
					newPos = pos;
				}
				else
				{
					newPos = new Vector3(gameObject.transform.position.x, pos.y, pos.z);
				}
			}
			else
			{
				newPos = new Vector3(minPosition, pos.y, pos.z);
			}
		}
		else
		{
			newPos = pos;
		}

		if(currentMinPosition != minPosition && minPosition < pos.x)
		{
			GameStageManager.GetSharedInstance().UpdateMinimumPosition();
		}

		return newPos;
	}
	
	/// <summary>
	/// Keeps the nearest active monster, not down or dead, that is strictly ahead on x and closer
	/// than 8 units. If none is found it is null. Any facing other than right searches to the left.
	/// </summary>
	private void FindClosestMonster() 
	{
		List<GameObject> monsters = CharacterManager.GetSharedInstance().GetListOfMonsters();
		GameObject closest = null;
		float distance = fSkill1MaxDistance;
		
		if(IsLookingRight(transform))
		{
			foreach(GameObject go in monsters)
			{
				EnemyObject enemy = go.GetComponent<EnemyObject>();
				if(!go.activeSelf || enemy.IsDown() || enemy.IsDead())
				{
					continue;
				}
				
				Vector3 diff = go.transform.position - transform.position;
				float curDistance = diff.magnitude;
				
				if(go.transform.position.x > transform.position.x)
				{
					if(distance > curDistance)
					{
						closest = go;
						distance = curDistance;
					}
				}
			}
		}
		else
		{
			foreach(GameObject go in monsters)
			{
				EnemyObject enemy = go.GetComponent<EnemyObject>();
				if(!go.activeSelf || enemy.IsDown() || enemy.IsDead())
				{
					continue;
				}

				Vector3 diff = go.transform.position - transform.position;
				float curDistance = diff.magnitude;
				if(go.transform.position.x < transform.position.x)
				{
					if(distance > curDistance)
					{
						closest = go;
						distance = curDistance;
					}
				}
			}
		}
		
		closestMonster = closest;
	}

	public string GetCurrentPlayerAnimationName()
	{
		return stringAnimationName;
	}

	/// <summary>
	/// Each call starts its own coroutine, so after repeated calls the flag clears one second after
	/// the earliest of them.
	/// </summary>
	public void IgnoreDamageForMomentAtGetUp()
	{
		bIgnoreDamageAtGetUp = true;
		StartCoroutine("NotIgnoreDamageAtGetUp");
	}

	private IEnumerator NotIgnoreDamageAtGetUp()
	{
		yield return new WaitForSeconds(1.0f);
		bIgnoreDamageAtGetUp = false;
	}

	public bool GetFlagIgnoreDamageAtGetUp()
	{
		return bIgnoreDamageAtGetUp;
	}






	/// <summary>
	/// Runs the state machine once per frame. Death, knockdown and standing up each wait for their
	/// clip to end and return early. Otherwise it finds the target monster, runs the dash timers,
	/// processes an active attack, ends a special attack, moves toward the target or settles into
	/// idle, and finally updates the camera and the network.
	/// </summary>
	void Update()
	{

		// The audio pitch follows Time.timeScale, so sounds slow down together with attack slow
		// motion.
		if (this.gameObject.transform.GetComponent<AudioSource> ().pitch != Time.timeScale) {

			this.gameObject.transform.GetComponent<AudioSource> ().pitch = Time.timeScale;

		}


		if(IsDead())
		{
			if(GetComponent<Animation>()[stringAnimationName].length <= GetComponent<Animation>()[stringAnimationName].time)
			{
				// The continue prompt opens only after the death clip ends and while no popup,
				// game over or in-app process is active.
				if(!GameUIManager.GetSharedInstance().IsShowingContinuePopup() && !GameUIManager.GetSharedInstance().GetIsGameOver() && !GameUIManager.GetSharedInstance().IsProcessingInApp())
				{
					GameContinue();
				}
			}
			
			closestMonster = null;
			
			return;
		}
		else if(IsDown())
		{
			if(GetComponent<Animation>()[stringAnimationName].length <= GetComponent<Animation>()[stringAnimationName].time)
			{
				MakeCharacterStandup();
			}
			
			closestMonster = null;
			
			return;
		}
		else if(IsStandingUp())
		{
			if(GetComponent<Animation>()[stringAnimationName].length <= GetComponent<Animation>()[stringAnimationName].time)
			{
				IgnoreDamageForMomentAtGetUp();
				SetActionIdle();
			}
			
			closestMonster = null;
			
			return;
		}

		FindClosestMonster();

		if(0 < fDashCoolTime)
		{
			fDashCoolTime -= Time.deltaTime;
		}

		// While the hold runs, the method returns before movement, the camera update and the
		// network send. The dash target is pursued only after about 0.13 seconds.
		if(0 < fDashHoldTime)
		{
			fDashHoldTime -= Time.deltaTime;

			return;
		}

		// A finished damage clip returns the character to idle.
		if(true == stringAnimationName.Contains("damage") && GetComponent<Animation>()[stringAnimationName].length <= GetComponent<Animation>()[stringAnimationName].time)
		{
			SetActionIdle();
		}

		if(true == IsAttacking())
		{
			float attackExecutedTime = Time.time - fAttackTime;
			
			CharacterAttackInformation attackInformation;
			
			if(bIsAttackNotSkill)
			{
				attackInformation = listAttacks[nAttackType]._attacklist[nAttackCount];
			}
			else
			{
				attackInformation = listSkills[nAttackType]._attacklist[nAttackCount];

				// On the first step of skill 0, entry 0 sets a 0.2 second slide toward the closest
				// monster. The slide covers the x gap minus 1 unit and the full z gap. For
				// example, a monster 5 units ahead and 0.6 in z gives a slide of 4 and 0.6.
				// Clearing entry 0's flag also keeps the generic loop from reloading it.
				if(0 == nAttackType && 0 == nAttackCount)
				{
				    if(attackInformation.listAttackTimeObjects[0].bReadyToMove)
				    {
						attackInformation.listAttackTimeObjects[0].bReadyToMove = false;
					
						if(null != closestMonster)
				        {
							Vector3 diff = closestMonster.transform.position - gameObject.transform.position;
							
							float distanceX = Mathf.Abs(diff.x);
							if(distanceX > fSkill1MonsterDistance)
							{
								fSlidingAttackDistanceX = distanceX - fSkill1MonsterDistance;
							}
							else
							{
								fSlidingAttackDistanceX = 0;
							}

							fSlidingAttackDistanceZ = diff.z;
							fSlidingAttackBeginTime = 0;
							fSlidingAttackDuration = 0.2f;
							fSlidingAttackDistanceAlreadyMovedX = 0;
							fSlidingAttackDistanceAlreadyMovedZ = 0;
						}
					}
				}
			}

			// The slide is spread over its duration. Each frame adds the target fraction of the
			// distance minus what has already moved. For example, a distance of 2 that begins at
			// 0.1 over 0.2 moves 1 unit at an elapsed time of 0.2 and reaches 2 at 0.3, after
			// which the condition fails.
			if(fSlidingAttackDistanceX > fSlidingAttackDistanceAlreadyMovedX || Mathf.Abs(fSlidingAttackDistanceZ) > Mathf.Abs(fSlidingAttackDistanceAlreadyMovedZ))
			{
				if(attackExecutedTime > fSlidingAttackBeginTime)
				{
					float movedX = 0;
					float movedZ = 0;

					if(0 < fSlidingAttackDuration)
					{
						float gap = attackExecutedTime - fSlidingAttackBeginTime;
						float factor = gap / fSlidingAttackDuration;
						
						if(fSlidingAttackDistanceX > fSlidingAttackDistanceAlreadyMovedX)
						{
							movedX = fSlidingAttackDistanceX * factor - fSlidingAttackDistanceAlreadyMovedX;
							fSlidingAttackDistanceAlreadyMovedX += movedX;
						}

						if(Mathf.Abs(fSlidingAttackDistanceZ) > Mathf.Abs(fSlidingAttackDistanceAlreadyMovedZ))
						{
							movedZ = fSlidingAttackDistanceZ * factor - fSlidingAttackDistanceAlreadyMovedZ;
							fSlidingAttackDistanceAlreadyMovedZ += movedZ;
						}
					}
					else
					{
						// A zero duration moves the whole distance in one frame, and the value 100
						// then stops further sliding.
						movedX = fSlidingAttackDistanceX;
						movedZ = fSlidingAttackDistanceZ;
						fSlidingAttackDistanceAlreadyMovedX = 100.0f;
						fSlidingAttackDistanceAlreadyMovedZ = 100.0f;
					}

					// x is measured along the facing, so it is flipped for a left-facing
					// character. z is not flipped.
					if(IsLookingLeft(transform))
					{
						movedX *= (-1);
					}
					
					Vector3 pos = CharacterManager.GetSharedInstance().GetSafeCharacterPosition(gameObject.transform.position, new Vector3(movedX, 0, movedZ));
					pos = CheckPositionForSectorEvent(pos);
					gameObject.transform.position = pos;
					
					// The target is moved along with the slide, so the movement branch does not
					// pull the character back once the attack ends.
					SetPositionTarget(pos);
					
					GameStageManager.GetSharedInstance().CheckCharacterPositionEvent();
				}
			}

			foreach(var attackTimeInformation in attackInformation.listAttackTimeObjects)
			{
				if(0 <= attackTimeInformation.nEffectType && attackTimeInformation.bReadyToPlayEffect && attackTimeInformation.fEffectTime <= attackExecutedTime)
				{
					attackTimeInformation.bReadyToPlayEffect = false;

					EffectManager.GetSharedInstance().ShowEffectWithType(attackTimeInformation.nEffectType, gameObject.transform, true, nCharacterType, nCharacterSkinType);
				}

				// Every timing entry writes the time scale, so with several entries the last one
				// in the list decides the scale for the frame. A paused stage is left alone.
				if(!GameStageManager.GetSharedInstance().GetPauseState())
				{
					if(attackTimeInformation.fCameraBeginTime <= attackExecutedTime && attackTimeInformation.fCameraEndTime >= attackExecutedTime)
					{
						Time.timeScale = attackTimeInformation.fCameraSpeed;
					}
					else
					{
						Time.timeScale = 1.0f;
					}
				}
				
				if(null != attackTimeInformation.stringSound && false == attackTimeInformation.stringSound.Equals(string.Empty) && attackTimeInformation.bReadyToPlaySound && attackTimeInformation.fSoundTime <= attackExecutedTime)
				{
					if(null != AudioManager.GetSharedInstance())
					{
						AudioManager.GetSharedInstance().PlaySoundWithName(attackTimeInformation.stringSound);
					}
					attackTimeInformation.bReadyToPlaySound = false;
				}
				
				// Loads the step's sliding move from this entry. The z progress is set to 100, so
				// only x slides.
				if(attackTimeInformation.bReadyToMove && bSlindingAttackReadyToSet)
				{
					bSlindingAttackReadyToSet = false;
					attackTimeInformation.bReadyToMove = false;
					
					fSlidingAttackDistanceZ = 0;
					fSlidingAttackDistanceX = attackTimeInformation.fMoveDistance;
					fSlidingAttackBeginTime = attackTimeInformation.fMoveTime;
					fSlidingAttackDuration = attackTimeInformation.fMoveDuration;
					fSlidingAttackDistanceAlreadyMovedX = 0;
					fSlidingAttackDistanceAlreadyMovedZ = 100.0f;
				}
				
				if(attackTimeInformation.bReadyToAttack)
				{
					if(characterState == Constants.CHARACTER_STATE.CHARACTER_STATE_ATTACK || characterState == Constants.CHARACTER_STATE.CHARACTER_STATE_ATTACK_SPECIAL || characterState == Constants.CHARACTER_STATE.CHARACTER_STATE_SKILL)
					{
						// The hit window is inclusive at both ends. The entry is disarmed inside
						// the monster loop, so every monster in range on this frame is hit, but
						// the entry hits nothing on later frames.
						if(attackExecutedTime >= attackTimeInformation.fBeginTime && attackExecutedTime <= attackTimeInformation.fEndTime)
						{

							RangeAttribute attackRange = GetAttackRange(attackTimeInformation);
							
							List<GameObject> monsters = CharacterManager.GetSharedInstance().GetListOfMonsters();

							for(int j = 0; j < monsters.Count; j++)
							{
								GameObject go = monsters[j];
								
								EnemyObject enemy = go.GetComponent<EnemyObject>();
								if(enemy.IsDown() || enemy.IsStandingUp())
								{
									continue;
								}
								
								if(enemy.IsDead() || false == enemy.IsActive())
								{
									continue;
								}
								
								Vector3 diff = go.transform.position - transform.position;
								
								// nAttackDirection 0 keeps monsters on the facing side, 1 keeps
								// those on the opposite side, 2 keeps both, and any other value
								// skips every monster.
								if(2 != attackTimeInformation.nAttackDirection)
								{
									if(0 == attackTimeInformation.nAttackDirection)
									{
										if(!((IsLookingRight(transform) && 0 < diff.x) || (IsLookingLeft(transform) && 0 > diff.x)))
										{
											continue;
										}
									}
									else if(1 == attackTimeInformation.nAttackDirection)
									{
										if(!((false == IsLookingRight(transform) && 0 < diff.x) || (false == IsLookingLeft(transform) && 0 > diff.x)))
										{
											continue;
										}
									}
									else
									{
										continue;
									}
								}
								
								// The z test is strict, and the range test below uses the full 3D
								// distance.
								if(attackTimeInformation.fSightRangeZ <= Mathf.Abs(diff.z))
								{
									continue;
								}

								if(attackRange.max < diff.magnitude || attackRange.min > diff.magnitude)
								{
									continue;
								}

								int characterDamage = nAttack;
								int criticalTypeRatio = Random.Range(0, 100);
								bool bCriticalAttack = false;
								bool bIgnoreLevelDifference = false;
								
								// The critical roll is 0..99 against nCritiacl. A critical
								// multiplies nAttack by nCriticalDamage percent: 100 attack at 150
								// gives 150.
								if(nCritiacl > criticalTypeRatio)
								{
									characterDamage = (int)(nAttack * (nCriticalDamage * 0.01f));
									bCriticalAttack = true;
								}
								
								if(Constants.CHARACTER_STATE.CHARACTER_STATE_SKILL == characterState)
								{
									bIgnoreLevelDifference = true;
									
									// Skill damage is scaled by a percent equal to the per-level
									// damage times the skill level plus the base. Amos reads its
									// base three entries further into skillBaseDamage. Amos then
									// adds a random -10..10, and Andra adds -20..20.
									if(0 == nCharacterType)
									{
										// "Player1" reads this device's own skill levels from GIS;
										// any other name uses the levels stored for its hero, the
										// first player's for Amos and the second player's for Andra.
										if("Player1" == stringName)
										{
											int skillLevelBonus = (int)(Constants.amosSkillLevelDamage[nAttackType] * GIS.GetAmosSkillList()[nAttackType] + Constants.skillBaseDamage[nAttackType + 3]);
											characterDamage = (int)(characterDamage * (skillLevelBonus * 0.01f)) + Random.Range(0, 21) - 10;
										}
										else
										{
											int skillLevelBonus = (int)(Constants.amosSkillLevelDamage[nAttackType] * GIS.GetFirstPlayerSkillLevel(nAttackType) + Constants.skillBaseDamage[nAttackType + 3]);
											characterDamage = (int)(characterDamage * (skillLevelBonus * 0.01f)) + Random.Range(0, 21) - 10;
										}
									}
									else
									{
										if("Player1" == stringName)
										{
											int skillLevelBonus = (int)(Constants.andraSkillLevelDamage[nAttackType] * GIS.GetAndraSkillList()[nAttackType] + Constants.skillBaseDamage[nAttackType]);
											characterDamage = (int)(characterDamage * (skillLevelBonus * 0.01f)) + Random.Range(0, 41) - 20;
										}
										else
										{
											int skillLevelBonus = (int)(Constants.andraSkillLevelDamage[nAttackType] * GIS.GetSecondPlayerSkillLevel(nAttackType) + Constants.skillBaseDamage[nAttackType]);
											characterDamage = (int)(characterDamage * (skillLevelBonus * 0.01f)) + Random.Range(0, 41) - 20;
										}
									}
								}
								else if(0 == nCharacterType)
								{
									// Normal attacks get the same random spread without any skill
									// scaling.
									characterDamage = characterDamage + Random.Range(0, 21) - 10;
								}
								else
								{
									characterDamage = characterDamage + Random.Range(0, 41) - 20;
								}

								// The combo bonus is a percent, and the result is never below 1.
								// For example, 104 at a combo bonus of 120 gives 124.
								characterDamage = (int)(characterDamage * (nComboBonus * 0.01f));
								characterDamage = 1 <= characterDamage ? characterDamage : 1;
								
								// The push points away from the player along x.
								float pushDistance = attackTimeInformation.fPushDistance * (diff.x > 0 ? 1 : -1);
								enemy.SetAttackDamage(characterDamage, transform, attackInformation.nStatusEffect, bCriticalAttack, bIgnoreLevelDifference, attackTimeInformation.fShakeEndTime - attackTimeInformation.fShakeBeginTime, attackTimeInformation.fShakeRange, attackTimeInformation.nShakeDirection, pushDistance);
								GameUIManager.GetSharedInstance().ShowHitCombo();
								attackTimeInformation.bReadyToAttack = false;
								
								if(0 < nBonusAttackPercent)
								{
									int randomAttack = Random.Range(0, 100);
									if(randomAttack <= nBonusAttackPercent)
									{
										enemy.SetAttackDamage(characterDamage, transform, attackInformation.nStatusEffect, bCriticalAttack, bIgnoreLevelDifference, attackTimeInformation.fShakeEndTime - attackTimeInformation.fShakeBeginTime, attackTimeInformation.fShakeRange, attackTimeInformation.nShakeDirection, 0);
										if(null != AudioManager.GetSharedInstance())
										{
											AudioManager.GetSharedInstance().PlaySoundWithName(attackTimeInformation.stringSound);
										}
									}
								}
							}
						}
					}
				}
			}
		}
		else if(characterState == Constants.CHARACTER_STATE.CHARACTER_STATE_ATTACK_SPECIAL)
		{
			// Returns the special attack to idle once the button flag is cleared or its clip has
			// ended.
			if(false == bAttackSpecialButtonDown || GetComponent<Animation>()[stringAnimationName].length <= GetComponent<Animation>()[stringAnimationName].time)
			{
				characterState = Constants.CHARACTER_STATE.CHARACTER_STATE_IDLE;
				SetActionIdle();
			}
		}
		else if(false == IsEqual(positionTarget, transform.position))
		{
			// Each frame covers the fraction speed * deltaTime of the remaining gap, not a fixed
			// distance. At 2.05 and 60 fps that is about 3.4% of the gap, so a target 2.05 units
			// ahead gives a step of about 0.07 units.
			float move = fSpeedCurrent * Time.deltaTime;
			Vector3 distance = positionTarget - gameObject.transform.position;
			distance *= move;
			Vector3 testPos = CharacterManager.GetSharedInstance().GetSafeCharacterPosition(gameObject.transform.position, distance);
			
			testPos = CheckPositionForSectorEvent(testPos);
			// A step shorter than 0.01, caused by a nearly reached target or a blocked position,
			// snaps the target to the current spot and goes idle. At 60 fps and normal speed this
			// happens once the gap is under about 0.29 units.
			if(true == IsEqual(testPos, transform.position))
			{
				gameObject.transform.position = testPos;
				SetPositionTarget(testPos);
				
				characterState = Constants.CHARACTER_STATE.CHARACTER_STATE_IDLE;
				
				SetActionIdle();
			}
			else
			{
				// After the boss scene transition the character snaps to the target once, if it
				// was not idle before the scene; then both flags are reset.
				if(true == GameUIManager.GetSharedInstance().GetFlagPassingBossScene())
				{
					if(false == CharacterManager.GetSharedInstance().GetIsNotMovingBeforeBossScene())
					{
						gameObject.transform.position = positionTarget;
					}

					GameUIManager.GetSharedInstance().SetFlagPassingBossScene(false);

					CharacterManager.GetSharedInstance().ResetMovingBeforeBossSceneFlag();
				}
				else
				{
					gameObject.transform.position = testPos;
				}
				
				// The facing follows the step direction. A dash keeps its state and animation,
				// while other moves switch to run.
				RotateCharacterForDirection(distance);
				
				if(characterState != Constants.CHARACTER_STATE.CHARACTER_STATE_DASH && false == stringAnimationName.Equals("run"))
				{
					stringAnimationName = "run";
					GetComponent<Animation>().CrossFade(stringAnimationName);
					gameObject.GetComponent<AudioSource>().Stop();

					characterState = Constants.CHARACTER_STATE.CHARACTER_STATE_RUN;
				}
			}
			GameStageManager.GetSharedInstance().CheckCharacterPositionEvent();
		}
		else if(false == IsIdle() && characterState != Constants.CHARACTER_STATE.CHARACTER_STATE_ATTACK_SPECIAL)
		{
			// The target has been reached and the character is not idle, so it settles into idle,
			// which also ends a dash.
			SetPositionTarget(transform.position);

			characterState = Constants.CHARACTER_STATE.CHARACTER_STATE_IDLE;

			SetActionIdle();
		}

		// The camera follows only the local player, not an enemy player.
		if(null != CameraManager.GetSharedInstance() && false == bIsEnemyPlayer)
		{
			CameraManager.GetSharedInstance().UpdateCameraPositionWithPlayerPosition(transform.position);
		}

		if(GIS.GetIsMultiGame() && !bIsEnemyPlayer)
		{
			nFrameCount++;
			if(nFrameCount > nFrameMaxCount)
			{
				nFrameCount = 0;
				SocketServerManager.GetSharedInstance().SendPlayerTransform(transform);
			}
		}
	}
	
	/// <summary>
	/// The result is capped at max HP, so 7 of 10 plus 5 gives 10. A negative amount is applied
	/// without a lower bound.
	/// </summary>
	public void IncreaseHP(int amount)
	{
		int hpCurrent = GetHP() + amount;
		
		if(GetHPMax() < hpCurrent)
		{
			hpCurrent = GetHPMax();
		}
		
		nHP = hpCurrent;
	}
	
	/// <summary>
	/// Re-arms every timing entry in the normal attack lists. Skill entries are left as they are.
	/// </summary>
	public void TurnOffAllEffects()
	{
		foreach(var attackList in listAttacks)
		{
			foreach(var attack in attackList._attacklist)
			{
				foreach(var attackTimeInformation in attack.listAttackTimeObjects)
				{
					bSlindingAttackReadyToSet = true;
					attackTimeInformation.bReadyToAttack = true;
					attackTimeInformation.bReadyToMove = true;
					attackTimeInformation.bReadyToPlayEffect = true;
					attackTimeInformation.bReadyToPlaySound = true;
				}
			}
		}
	}
	
	/// <summary>
	/// When true, Update neither moves the camera nor sends this transform to the socket server.
	/// </summary>
	public void SetIsEnemyPlayer(bool toggle)
	{
		bIsEnemyPlayer = toggle;
	}
	
	public bool GetIsEnemyPlayer()
	{
		return bIsEnemyPlayer;
}

	public float GetSpeed()
	{
		return fSpeed;
	}
}
