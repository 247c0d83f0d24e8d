/*
 * Runs a paged in-game tutorial window: at Start it saves and lowers the depth of every
 * highlightable HUD sprite, gathers owned skills whose tutorial has not been cleared, then picks a
 * stage from the PlayTutorial define. Each Back or Next press moves currentTutorialIndex by one,
 * and SetTutorialWindow redraws the page, restoring one sprite's saved depth and choosing which
 * buttons to show. Close records progress, either by advancing PlayTutorial or by marking skills
 * "clear" in PlayerPrefs, then shows the skill pages or hands control back to the GameUIManager
 * three parents up.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TutorialManager : MonoBehaviour
{
	public UIImageButton buttonBack;
	public UIImageButton buttonNext;
	public UIImageButton buttonClose;
	
	public UILabel labelInfo;
	public UISprite spriteInfo;
	public UISprite spriteSkillName;
	public UISprite spriteHPBar;
	public GameObject spriteCombo;

	public List<UISprite> pointSpriteList;
	public List<UISprite> skillIconSpriteList;

	TUTORIAL_TYPE currentTutorialType;
	int currentTutorialIndex;

	/// <summary>
	/// Indexed directly by currentTutorialIndex for the base pages, so base stages must stay within
	/// indices 0 to 7.
	/// </summary>
	string[] infoSpriteFilenames = { "Ui_MoveController", "Ui_MoveController02", "Btn_Attack01", "Btn_Attack02", "Ui_potion", "Ui_PlayerChange01", "Ui_Combo", "Ui_Pause" };
	/// <summary>
	/// Holds skill slots 0 to 5, where 0 to 2 come from the Amos list and 3 to 5 from the Andra
	/// list, in the order CheckeBuyingNewSkill found them.
	/// </summary>
	List<int> tutorialTargetSkillIndexList = new List<int>();
	public List<string> skillInfoTextList;

	/// <summary>
	/// These depth lists run parallel to pointSpriteList and skillIconSpriteList by index, because
	/// SetTutorialWindow restores a depth using the same index as the sprite.
	/// </summary>
	List<int> pointSpriteDepthList = new List<int>();
	List<int> skillIconSpriteDepthList = new List<int>();

	void Awake()
	{
		UIEventListener.Get(buttonBack.gameObject).onClick += ProcessButtonBack;
		UIEventListener.Get(buttonNext.gameObject).onClick += ProcessButtonNext;
		UIEventListener.Get(buttonClose.gameObject).onClick += ProcessButtonClose;
	}

	void Start()
	{
		GetPointSpritesDepth();
		GetSkillIconSpritesDepth();

		CheckeBuyingNewSkill();

		StartTutorial();
	}

	void GetPointSpritesDepth()
	{
		// The depths are saved before any are overwritten, since the -1 written below would
		// otherwise be what later gets restored.
		for (int i = 0; i < pointSpriteList.Count; ++i)
			pointSpriteDepthList.Add(pointSpriteList[i].GetComponent<UISprite>().depth);

		foreach (UISprite sprite in pointSpriteList)
			sprite.depth = -1;
	}

	void GetSkillIconSpritesDepth()
	{
		foreach (UISprite sprite in skillIconSpriteList)
		{
			skillIconSpriteDepthList.Add(sprite.GetComponent<UISprite>().depth);
			sprite.GetComponent<UISprite>().depth = -1;
		}
	}

	void StartTutorial()
	{
		// Assumes at least six skill icons and six point sprites: NINAN shows icons 0 to 2 and
		// every other character shows icons 3 to 5.
		if (GameInformationStorage.GetSharedInstance().GetCurrentCharacterType() == CHARACTER_TYPE.NINAN)
		{
			pointSpriteList[5].spriteName = "Ui_PlayerHp01";
			for (int i=0; i<6; ++i)
			{
				if (i < 3)
					skillIconSpriteList[i].gameObject.SetActive(true);
				else
					skillIconSpriteList[i].gameObject.SetActive(false);
			}
		}
		else
		{
			pointSpriteList[5].spriteName = "Ui_PlayerHp02";
			for (int i = 0; i < 6; ++i)
			{
				if (i < 3)
					skillIconSpriteList[i].gameObject.SetActive(false);
				else
					skillIconSpriteList[i].gameObject.SetActive(true);
			}
		}

		SetTutorialProgress();
	}

	void CheckeBuyingNewSkill()
	{
		for (int i = 0; i < 3; ++i)
		{
			// A skill qualifies when it is owned and its PlayerPrefs key is still empty; Unity
			// returns an empty string for a missing key, so it only drops out after Close writes
			// "clear". Contains keeps a slot from being added twice.
			if (GameInformationStorage.GetSharedInstance().GetAmosSkillList()[i] > 0 &&
				PlayerPrefs.GetString("tutorialSkill_" + i) == string.Empty &&
				!tutorialTargetSkillIndexList.Contains(i))
				tutorialTargetSkillIndexList.Add(i);
		}

		for (int i = 0; i < 3; ++i)
		{
			if (GameInformationStorage.GetSharedInstance().GetAndraSkillList()[i] > 0 &&
				PlayerPrefs.GetString("tutorialSkill_" + (i+3)) == string.Empty &&
				!tutorialTargetSkillIndexList.Contains(i+3))
				tutorialTargetSkillIndexList.Add(i+3);
		}
	}

	void SetTutorialProgress()
	{
		// Define 0, 1 and 2 start the first, second and third base stages at pages 0, 5 and 6. Any
		// other value falls through to the skill pages, or exits when no skills are pending.
		if (DefineManager.Instance().GetDefine(DefineType.PlayTutorial).Equals(0))
		{
			currentTutorialType = TUTORIAL_TYPE.BASE_TYPE_FIRST;
			currentTutorialIndex = 0;

			SetTutorialWindow();
		}
		else if (DefineManager.Instance().GetDefine(DefineType.PlayTutorial).Equals(1))
		{
			currentTutorialType = TUTORIAL_TYPE.BASE_TYPE_SECOND;
			currentTutorialIndex = 5;

			SetTutorialWindow();
		}
		else if (DefineManager.Instance().GetDefine(DefineType.PlayTutorial).Equals(2))
		{
			currentTutorialType = TUTORIAL_TYPE.BASE_TYPE_THIRD;
			currentTutorialIndex = 6;

			SetTutorialWindow();
		}
		else if (tutorialTargetSkillIndexList.Count > 0)
		{
			currentTutorialType = TUTORIAL_TYPE.SKILL_TYPE;
			currentTutorialIndex = 0;

			SetTutorialWindow();
		}
		else
			ExitTutorial();
	}

	void SetTutorialWindow()
	{
		SetActivationBtns();

		DeactiveAllPointSprite();

		if (currentTutorialType == TUTORIAL_TYPE.SKILL_TYPE)
		{
			gameObject.transform.FindChild("Label (SkillName)").gameObject.SetActive(true);
			// For skill pages currentTutorialIndex points into tutorialTargetSkillIndexList, not
			// at a slot. With slot k, the name label is 52+k and the body text is 180+k.
			gameObject.transform.FindChild("Label (SkillName)").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(52 + tutorialTargetSkillIndexList[currentTutorialIndex]);

			string spriteName = string.Empty;
			// Slots 0 to 2 map to Ch01_Skill01..03 and slots 3 to 5 to Ch02_Skill01..03; for
			// example, slot 4 gives "Ch02_Skill0" + (4-2) = "Ch02_Skill02".
			spriteName += (tutorialTargetSkillIndexList[currentTutorialIndex] < 3) ? "Ch01_Skill0" : "Ch02_Skill0";
			spriteName += (tutorialTargetSkillIndexList[currentTutorialIndex] < 3) ? (tutorialTargetSkillIndexList[currentTutorialIndex]+1).ToString() : (tutorialTargetSkillIndexList[currentTutorialIndex]-2).ToString();
			gameObject.transform.FindChild("Sprite (InfoImage)").GetComponent<UISprite>().spriteName = spriteName;
			gameObject.transform.FindChild("Sprite (InfoImage)").GetComponent<UISprite>().MakePixelPerfect();
			if (tutorialTargetSkillIndexList[currentTutorialIndex] < 3)
			{
				for (int i = 0; i < 3; ++i)
					skillIconSpriteList[i].gameObject.SetActive(true);
				for (int i = 3; i < 6; ++i)
					skillIconSpriteList[i].gameObject.SetActive(false);

				pointSpriteList[5].spriteName = "Ui_PlayerHp01";
			}
			else
			{
				for (int i = 0; i < 3; ++i)
					skillIconSpriteList[i].gameObject.SetActive(false);
				for (int i = 3; i < 6; ++i)
					skillIconSpriteList[i].gameObject.SetActive(true);

				pointSpriteList[5].spriteName = "Ui_PlayerHp02";
			}

			// Highlights the skill's icon and the HP bar by restoring their saved depths.
			skillIconSpriteList[tutorialTargetSkillIndexList[currentTutorialIndex]].depth = skillIconSpriteDepthList[tutorialTargetSkillIndexList[currentTutorialIndex]];
			pointSpriteList[5].depth = pointSpriteDepthList[5];

			// The bracketed hex is an NGUI colour tag that tints the label text.
			labelInfo.text = "[f0ebdc]" + ScriptManager.Instance.GetLabel(180 + tutorialTargetSkillIndexList[currentTutorialIndex]);
		}
		else
		{
			gameObject.transform.FindChild("Sprite (SkillName)").gameObject.SetActive(false);
			
			spriteInfo.spriteName = infoSpriteFilenames[currentTutorialIndex];
			spriteInfo.MakePixelPerfect();

			pointSpriteList[currentTutorialIndex].depth = pointSpriteDepthList[currentTutorialIndex];
			
			labelInfo.text = "[f0ebdc]" + ScriptManager.Instance.GetLabel(159 + currentTutorialIndex);

			// Page 6 plays the combo demo, and every other page stops it and hides both extra
			// sprites, so nothing carries over to the next page.
			if (currentTutorialIndex == 6)
				StartCoroutine("AddAnotherComboSprite");
			else
				DeleteAnotherComboSprite();
		}
	}

	/// <summary>
	/// Reveals the damage text after 0.6 seconds and the combo text 1.2 seconds after start. It is
	/// started by name so that StopCoroutine by the same name can cancel it.
	/// </summary>
	IEnumerator AddAnotherComboSprite()
	{
		yield return new WaitForSeconds(0.6f);
		spriteCombo.transform.FindChild("Sprite (Txt_Damage)").gameObject.SetActive(true);

		yield return new WaitForSeconds(0.6f);
		spriteCombo.transform.FindChild("Sprite (Txt_Combo)").gameObject.SetActive(true);
	}

	void DeleteAnotherComboSprite()
	{
		StopCoroutine("AddAnotherComboSprite");
		spriteCombo.transform.FindChild("Sprite (Txt_Damage)").gameObject.SetActive(false);
		spriteCombo.transform.FindChild("Sprite (Txt_Combo)").gameObject.SetActive(false);
	}

	void SetActivationBtns()
	{
		// The order of these checks matters. A single skill page, or base page 5 (a one-page
		// stage), matches first and gets only Close; otherwise the index-0 test would hide Close.
		// With three skills, index 0 shows Next, index 1 shows Back and Next, and index 2 shows
		// Back and Close.
		if ((currentTutorialType == TUTORIAL_TYPE.SKILL_TYPE && tutorialTargetSkillIndexList.Count == 1) || (currentTutorialType == TUTORIAL_TYPE.BASE_TYPE_SECOND && currentTutorialIndex == 5))
			SetActiveBtns(false, false, true);
		else if ((currentTutorialType == TUTORIAL_TYPE.BASE_TYPE_FIRST && currentTutorialIndex == 0) || (currentTutorialType == TUTORIAL_TYPE.BASE_TYPE_THIRD && currentTutorialIndex == 6) || (currentTutorialType == TUTORIAL_TYPE.SKILL_TYPE && currentTutorialIndex == 0))
			SetActiveBtns(false, true, false);
		else if ((currentTutorialType == TUTORIAL_TYPE.BASE_TYPE_FIRST && currentTutorialIndex == 4) || (currentTutorialType == TUTORIAL_TYPE.BASE_TYPE_THIRD && currentTutorialIndex == 7) || (currentTutorialType == TUTORIAL_TYPE.SKILL_TYPE && tutorialTargetSkillIndexList.Count - 1 == currentTutorialIndex))
			SetActiveBtns(true, false, true);
		else
			SetActiveBtns(true, true, false);
	}

	void SetActiveBtns(bool bIsActiveBackBtn, bool bIsActiveNextBtn, bool bIsActiveCloseBtn)
	{
		buttonBack.gameObject.SetActive(bIsActiveBackBtn);
		buttonNext.gameObject.SetActive(bIsActiveNextBtn);
		buttonClose.gameObject.SetActive(bIsActiveCloseBtn);
	}

	void DeactiveAllPointSprite()
	{
		// Every sprite goes to depth -1 so that only the one SetTutorialWindow restores afterwards
		// keeps its saved depth.
		foreach (UISprite sprite in pointSpriteList)
			sprite.depth = -1;
		foreach (UISprite sprite in skillIconSpriteList)
			sprite.depth = -1;
	}

	void ExitTutorial()
	{
		gameObject.SetActive(false);
		// Relies on the GameUIManager sitting exactly three levels above this transform.
		transform.parent.parent.parent.GetComponent<GameUIManager>().EndTutorial();
	}

	void CheckRemainSkillTutorial()
	{
		// Called after a base stage closes, so pending skill pages follow straight on in the same
		// session.
		if (tutorialTargetSkillIndexList.Count == 0)
			ExitTutorial();
		else
		{
			currentTutorialType = TUTORIAL_TYPE.SKILL_TYPE;
			currentTutorialIndex = 0;

			SetTutorialWindow();
		}
	}

	void ProcessButtonBack(GameObject sender)
	{
		AudioManager.GetSharedInstance().PlaySoundWithName("button");
		
		// There is no bounds check here; the index stays in range only because SetActivationBtns
		// hides Back on first pages and Next on last pages.
		currentTutorialIndex--;

		SetTutorialWindow();
	}

	void ProcessButtonNext(GameObject sender)
	{
		AudioManager.GetSharedInstance().PlaySoundWithName("button");
		
		currentTutorialIndex++;

		SetTutorialWindow();
	}

	void ProcessButtonClose(GameObject sender)
	{
		AudioManager.GetSharedInstance().PlaySoundWithName("button");
		
		// Each base stage sets PlayTutorial to the next stage number, so the next
		// SetTutorialProgress resumes from there, and a value of 3 skips straight to skills.
		if (currentTutorialType == TUTORIAL_TYPE.BASE_TYPE_FIRST)
		{
			DefineManager.Instance().SetDefine(DefineType.PlayTutorial, 1);
			CheckRemainSkillTutorial();
		}
		else if (currentTutorialType == TUTORIAL_TYPE.BASE_TYPE_SECOND)
		{
			DefineManager.Instance().SetDefine(DefineType.PlayTutorial, 2);
			CheckRemainSkillTutorial();
		}
		else if (currentTutorialType == TUTORIAL_TYPE.BASE_TYPE_THIRD)
		{
			DefineManager.Instance().SetDefine(DefineType.PlayTutorial, 3);
			CheckRemainSkillTutorial();
		}
		else
		{
			// Marks every pending skill at once, because Close appears only on the last or only
			// skill page.
			for (int i = 0; i < tutorialTargetSkillIndexList.Count; ++i)
				PlayerPrefs.SetString("tutorialSkill_" + tutorialTargetSkillIndexList[i], "clear");
			ExitTutorial();
		}
	}
}
