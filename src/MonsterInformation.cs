/*
 * Monster stats: HP, speed, find range, melee and fireball attack ranges, critical, evasion, CC
 * level and an attack list left null.
 */
using System.Collections.Generic;

public class MonsterInformation
{
	public int nHP = 100;
	public float fMoveSpeed = 1f;
	public float fFindRangeZ = 0.5f;

	public float fMaxAttackRangeMelee = 1f;
	public float fMaxAttackRangeFireball = 3f;

	public int nCritical;
	public int nCriticalDamage;
	public int nEvasion;
	public float fMinAttackRangeMelee;
	public float fMinAttackRangeFireball;

	public int nCCLevel;

	public List<AttackInformation> listAttacks;
}
