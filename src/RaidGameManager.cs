/*
 * Exposes the private static _raidGameManager field through GetSharedInstance.
 */
using UnityEngine;

public class RaidGameManager : MonoBehaviour
{	
	private static RaidGameManager _raidGameManager;
	public static RaidGameManager GetSharedInstance()
	{
		return _raidGameManager;
	}
}
