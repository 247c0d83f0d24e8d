/*
 * Data for one attack: movement values, a status effect and its timed entries.
 */
using System.Collections.Generic;

public class AttackInformation
{
	public float fMoveDistance;
	public float fMoveTiming;

	public int nStatusEffect;

	public List<AttackTimeInformation> listAttackTimes;
}
