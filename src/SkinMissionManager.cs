/*
 * Provides a SkinMissionManager that is created on first request and kept across scene loads, with
 * entry points for skin mission details and server posting.
 */
using UnityEngine;
using System.Collections;

public class SkinMissionManager : MonoBehaviour {

	private static SkinMissionManager sharedInstance = null;

	public static SkinMissionManager GetSharedInstance()
	{
		if(null == sharedInstance) 
		{
			GameObject go = new GameObject();
			go.name = "SkinMissionManager";
			sharedInstance = go.AddComponent<SkinMissionManager>();
			DontDestroyOnLoad(go);
		}
		return sharedInstance;
	}

	// Use this for initialization
	void Start () 
	{
	}
	
	public void SetSkinMissionInfo(string monsterName)
	{
	}

	void PostSkinInfoToServer(string url, int skinIndex, string skinType, int characterType, string callPos = "")
	{
	}
	
	IEnumerator WaitForSkinInfoFromServer(WWW www, string callPos = "")
	{
	    // Waits zero seconds, which still defers completion to a later frame.
	    yield return new WaitForSeconds(0);
	}

	
}
