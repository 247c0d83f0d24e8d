/*
 * Runs the event-mode result panel. Awake caches the next button and two count labels, clears them
 * and wires the button to load the clear-bonus scene. Open stores both progress values, sets
 * localized captions, hides the button and starts a coroutine. That coroutine counts up the
 * current kill count, then the accrued count, and shows the button only after both finish.
 */
using UnityEngine;
using System.Collections;

public class EventModeResultManager : MonoBehaviour {
	
	private UIButton _resultNextButton;
	
	private UILabel _currentKillLabel;
	private UILabel _accrueKillLabel;
	
	private int _currentCount;
	private int _accrueCount;
	private int _amosProgress;
	private int _andraProgress;

	void Awake() {
		_resultNextButton = transform.FindChild("ButtonNext").GetComponent<UIButton>();

		_currentKillLabel = transform.FindChild("Label (CurrentCount)").GetComponent<UILabel>();
		_accrueKillLabel = transform.FindChild("Label (AccrueCount)").GetComponent<UILabel>();
		
		_currentKillLabel.text = string.Empty;
		_accrueKillLabel.text = string.Empty;

		UIEventListener.Get(_resultNextButton.gameObject).onClick += LoadMenuSceneButton;
	}
	
	public void Open(bool isDead, int amosProgress, int andraProgress) {
		_amosProgress = amosProgress;
		_andraProgress = andraProgress;

		gameObject.SetActive(true);
		SetLanguage();

		//button setting
		_resultNextButton.gameObject.SetActive(false);
		
		StartCoroutine(ShowModeScoreLabels(!isDead));
	}
	
	void SetLanguage() {
		transform.FindChild("Label (CurrentTxt)").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(246);
		transform.FindChild("Label (AccrueTxt)").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(247);
		_resultNextButton.transform.FindChild("Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(144);
	}
	
	IEnumerator ShowModeScoreLabels(bool isClear) {
		//label setting
		_currentCount = GameStageManager.GetSharedInstance().GetGameStageDataObject().dictionaryMonsterObjects.Count - CharacterManager.GetSharedInstance().GetLiveMonsterCounter() + 1;
		// The accrued count shown is the larger of the two progress values.
		_accrueCount = (_amosProgress > _andraProgress) ? _amosProgress : _andraProgress;
		
		yield return new WaitForSeconds(0.5f);
		
		yield return StartCoroutine(CountScore(_currentKillLabel, _currentCount, string.Empty));
		
		yield return StartCoroutine(CountScore(_accrueKillLabel, _accrueCount, string.Empty));

		_resultNextButton.gameObject.SetActive(true);
	}
	
	IEnumerator CountScore(UILabel scoreLabel, int score, string fontColorAndScoreSign) {
		int count = 0;
		// Each frame adds a hundredth of the score, at least 1, so a count takes about 100 frames;
		// 255 gives a step of 2.
		int deltaScorePerFrame = (score/100 == 0) ? 1 : score/100;
		
		while(count < score) {
			AudioManager.GetSharedInstance().PlayIncreaseNumberSound();
			// Any key press ends the count early; the exact score is still written below.
			if(Input.anyKeyDown) {
				break;
			}
			
			count += deltaScorePerFrame;
			scoreLabel.text = fontColorAndScoreSign + count.ToString("n0");
			yield return null;
		}

		AudioManager.GetSharedInstance().StopSoundWithName("Increase_Number");
		// Writes the exact score because steps can overshoot it; with 255 and a step of 2 the loop
		// stops at 256.
		scoreLabel.text = fontColorAndScoreSign + score.ToString("n0");
		yield return new WaitForSeconds(0.5f);
	}

	void LoadMenuSceneButton(GameObject sender) {
		AudioManager.GetSharedInstance().PlaySoundWithName("button");
		
		SceneManager.Instance.LoadScene(SceneManager.SceneType.SCENE_CLEAR_BONUS);
	}
}
