/*
 * Runs five step-by-step menu tutorials, each with a root object, a list of step objects and a
 * list of step texts. A Play method records which tutorial is active and does nothing if its
 * PlayerPrefs flag is already "ok"; otherwise it shows the step for the shared tutorCount. The
 * next button increments tutorCount and calls the same Play method again. When tutorCount passes
 * the last step, the tutorial hides itself, resets tutorCount to 0 and stores its flag, so it
 * won't play again until the flags are reset.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuTutorialManager : MonoBehaviour {

	private static MenuTutorialManager sharedInstance = null;
	
	public static MenuTutorialManager GetSharedInstance()
	{
		return sharedInstance;
	}

	public UIPanel panelMenuTutorial;
	
	public GameObject tutorDifficulty;
	public GameObject tutorEquip;
	public GameObject tutorFriend;
	public GameObject tutorStage;
	public GameObject tutorSwap;
	
	public List<GameObject> listDifficultyTutors;
	public List<GameObject> listEquipTutors;
	public List<GameObject> listFriendTutors;
	public List<GameObject> listStageTutors;
	public List<GameObject> listSwapTutors;
	
	public List<string> listDifficultyTutorStr;
	public List<string> listEquipTutorStr;
	public List<string> listFriendTutorStr;
	public List<string> listStageTutorStr;
	public List<string> listSwapTutorStr;
	
	public UILabel labelTutor;
	public UIImageButton buttonNext;
	
	/// <summary>
	/// Shared across all five tutorial types and reset only when one finishes, so starting another
	/// type part-way through begins at the current step index.
	/// </summary>
	private int tutorCount;
	private MENU_TUTORIAL_TYPE tutorType;
	
	void Awake () {
		sharedInstance = this;
		
		tutorCount = 0;
	}
	
	void Start () {
		UIEventListener.Get(buttonNext.gameObject).onClick += ProcessButtonNext;
	}
	
	void ProcessButtonNext(GameObject sender)
	{	
		if(null != AudioManager.GetSharedInstance())
		{
			AudioManager.GetSharedInstance().PlaySoundWithName(Constants.SOUND_BUTTON);
		}
		
		// Advances before redrawing; the Play method for the current type then shows the new step,
		// or finishes once the count reaches its list size.
		tutorCount++;
		
		switch(tutorType)
		{
		case MENU_TUTORIAL_TYPE.DIFFICULTY_TYPE:
			PlayDifficultyTutorial();
			break;
		case MENU_TUTORIAL_TYPE.EQUIP_TYPE:
			PlayEquipTutorial();
			break;
		case MENU_TUTORIAL_TYPE.FRIEND_TYPE:
			PlayFriendTutorial();
			break;
		case MENU_TUTORIAL_TYPE.STAGE_TYPE:
			PlayStageTutorial();
			break;
		case MENU_TUTORIAL_TYPE.SWAP_TYPE:
			PlaySwapTutorial();
			break;
		}
	}
	
	/// <summary>
	/// Each Play method sets tutorType even when it returns early for a finished tutorial, so the
	/// next button then routes to that type.
	/// </summary>
	public void PlayDifficultyTutorial() {
		tutorType = MENU_TUTORIAL_TYPE.DIFFICULTY_TYPE;
		
		if(GetIsFinishTutor(tutorType)) 
		{
			return;
		}
		
		this.gameObject.SetActive(true);
		tutorDifficulty.SetActive(true);
		
		// Only step objects 0 and 1 are ever toggled here: count 0 shows the first, and any later
		// count below the list size shows the second while the label text still follows the count.
		if(0 == tutorCount) {
			listDifficultyTutors[0].SetActive(true);
			labelTutor.text = "[f0ebdc]" + listDifficultyTutorStr[tutorCount];
		} else if(tutorCount < listDifficultyTutors.Count) {
			listDifficultyTutors[0].SetActive(false);
			listDifficultyTutors[1].SetActive(true);
			labelTutor.text = "[f0ebdc]" + listDifficultyTutorStr[tutorCount];
		} else {
			tutorDifficulty.SetActive(false);
			panelMenuTutorial.gameObject.SetActive(false);
			tutorCount = 0;
			
			SetIsFinishTutor(MENU_TUTORIAL_TYPE.DIFFICULTY_TYPE);
		}
	}
	
	public void PlayEquipTutorial() {
		tutorType = MENU_TUTORIAL_TYPE.EQUIP_TYPE;

		if(GetIsFinishTutor(tutorType)) 
		{
			return;
		}
		
		this.gameObject.SetActive(true);
		tutorEquip.SetActive(true);
		
		// Hides every step first so only the one at tutorCount stays visible.
		DeactiveTutorList(listEquipTutors);
				
		// Example with three equip steps: presses take tutorCount through 0, 1 and 2, showing each
		// step; the third press makes it 3, which ends the tutorial.
		if(tutorCount < listEquipTutors.Count) {
			listEquipTutors[tutorCount].SetActive(true);
			labelTutor.text = "[f0ebdc]" + listEquipTutorStr[tutorCount];
		} else {
			tutorEquip.SetActive(false);
			panelMenuTutorial.gameObject.SetActive(false);
			tutorCount = 0;
			
			SetIsFinishTutor(MENU_TUTORIAL_TYPE.EQUIP_TYPE);
		}
	}
	
	public void PlayFriendTutorial() {
		tutorType = MENU_TUTORIAL_TYPE.FRIEND_TYPE;
		
		if(GetIsFinishTutor(tutorType)) 
		{
			return;
		}
		
		this.gameObject.SetActive(true);
		tutorFriend.SetActive(true);
		
		DeactiveTutorList(listFriendTutors);
		
		if(tutorCount < listFriendTutors.Count) {
			listFriendTutors[tutorCount].SetActive(true);
			
			// The second friend step also appends the text at index 3, so listFriendTutorStr needs
			// at least four entries.
			if(1 == tutorCount)
			{
				labelTutor.text = "[f0ebdc]" + listFriendTutorStr[tutorCount] + "\n" + listFriendTutorStr[3];
			}
			else
			{
				labelTutor.text = "[f0ebdc]" + listFriendTutorStr[tutorCount];
			}	
		} else {
			tutorFriend.SetActive(false);
			panelMenuTutorial.gameObject.SetActive(false);
			tutorCount = 0;
			
			SetIsFinishTutor(MENU_TUTORIAL_TYPE.FRIEND_TYPE);
		}
	}
	
	public void PlayStageTutorial() {
		tutorType = MENU_TUTORIAL_TYPE.STAGE_TYPE;
		
		if(GetIsFinishTutor(tutorType)) 
		{
			return;
		}
		
		this.gameObject.SetActive(true);
		tutorStage.SetActive(true);
		
		DeactiveTutorList(listStageTutors);
		
		if(tutorCount < listStageTutors.Count) {
			listStageTutors[tutorCount].SetActive(true);
			labelTutor.text = "[f0ebdc]" + listStageTutorStr[tutorCount];
		} else {
			tutorStage.SetActive(false);
			panelMenuTutorial.gameObject.SetActive(false);
			tutorCount = 0;
			
			SetIsFinishTutor(MENU_TUTORIAL_TYPE.STAGE_TYPE);
		}
	}
	
	public void PlaySwapTutorial() {
		tutorType = MENU_TUTORIAL_TYPE.SWAP_TYPE;
		
		if(GetIsFinishTutor(tutorType)) 
		{
			return;
		}
		
		this.gameObject.SetActive(true);
		tutorSwap.SetActive(true);
		
		DeactiveTutorList(listSwapTutors);
		
		if(tutorCount < listSwapTutors.Count) {
			listSwapTutors[tutorCount].SetActive(true);
			labelTutor.text = "[f0ebdc]" + listSwapTutorStr[tutorCount];
		} else {
			tutorSwap.SetActive(false);
			panelMenuTutorial.gameObject.SetActive(false);
			tutorCount = 0;
			
			SetIsFinishTutor(MENU_TUTORIAL_TYPE.SWAP_TYPE);
		}
	}
	
	//해당 TutorList 들을 끈다.
	void DeactiveTutorList(List<GameObject> listTutors)
	{
		foreach(var tutor in listTutors)
		{
			tutor.SetActive(false);
		}	
	}
	
	/// <summary>
	/// Marks a tutorial finished by storing "ok" under its own PlayerPrefs key; GetIsFinishTutor
	/// reads the same keys.
	/// </summary>
	void SetIsFinishTutor(MENU_TUTORIAL_TYPE tutorType)
	{
		switch(tutorType)
		{
		case MENU_TUTORIAL_TYPE.DIFFICULTY_TYPE:
			PlayerPrefs.SetString("difficultyTutor", "ok");
			break;
		case MENU_TUTORIAL_TYPE.EQUIP_TYPE:
			PlayerPrefs.SetString("equipTutor", "ok");
			break;
		case MENU_TUTORIAL_TYPE.FRIEND_TYPE:
			PlayerPrefs.SetString("friendTutor", "ok");
			break;
		case MENU_TUTORIAL_TYPE.STAGE_TYPE:
			PlayerPrefs.SetString("stageTutor", "ok");
			break;
		case MENU_TUTORIAL_TYPE.SWAP_TYPE:
			PlayerPrefs.SetString("swapTutor", "ok");
			break;
		}
	}
	
	/// <summary>
	/// Returns true only when the stored value is exactly "ok"; a missing key reads as PlayerPrefs'
	/// default empty string and counts as not finished.
	/// </summary>
	bool GetIsFinishTutor(MENU_TUTORIAL_TYPE tutorType)
	{
		bool ret = false;
		
		switch(tutorType)
		{
		case MENU_TUTORIAL_TYPE.DIFFICULTY_TYPE:
			if("ok" != PlayerPrefs.GetString("difficultyTutor")) {
				ret = false;
			} else {
				ret = true;
			}
			break;
		case MENU_TUTORIAL_TYPE.EQUIP_TYPE:
			if("ok" != PlayerPrefs.GetString("equipTutor")) {
				ret = false;
			} else {
				ret = true;
			}
			break;
		case MENU_TUTORIAL_TYPE.FRIEND_TYPE:
			if("ok" != PlayerPrefs.GetString("friendTutor")) {
				ret = false;
			} else {
				ret = true;
			}
			break;
		case MENU_TUTORIAL_TYPE.STAGE_TYPE:
			if("ok" != PlayerPrefs.GetString("stageTutor")) {
				ret = false;
			} else {
				ret = true;
			}
			break;
		case MENU_TUTORIAL_TYPE.SWAP_TYPE:
			if("ok" != PlayerPrefs.GetString("swapTutor")) {
				ret = false;
			} else {
				ret = true;
			}
			break;
		}
		return ret;
	}
	
	/**
	 * 아직 튜토리얼을 하지 않은것들로 셋팅한다.
	 * 테스트용이다.
	 */
	public void ResetAllTutorFlag()
	{
		// Empty values fail the "ok" check in GetIsFinishTutor, so each tutorial plays again on
		// its next call.
		PlayerPrefs.SetString("difficultyTutor", string.Empty);
		PlayerPrefs.SetString("equipTutor", string.Empty);
		PlayerPrefs.SetString("friendTutor", string.Empty);
		PlayerPrefs.SetString("stageTutor", string.Empty);
		PlayerPrefs.SetString("swapTutor", string.Empty);
	}
}
