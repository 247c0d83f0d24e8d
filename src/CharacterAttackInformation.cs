/*
 * Character attack data with timed entries, plus a holder whose list starts empty rather than
 * null.
 */
using System.Collections.Generic;

public class CharacterAttackInformation
{
	public int nStatusEffect;

	public List<CharacterAttackTimeInformation> listAttackTimeObjects;
}
public class CharacterAttackInformationList
{
	public List<CharacterAttackInformation> _attacklist = new List<CharacterAttackInformation>();
}
