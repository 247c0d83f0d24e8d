/*
 * Runs the result panel for wave and time-attack games. Open activates the panel, sets localized
 * captions and starts a coroutine. That coroutine reads the score parts from
 * GameInformationStorage, may raise the stored best, and reports the best to a leaderboard when
 * the player is signed in. It then shows five labels one after another, each counting up, and
 * finally the next button. The button moves the black souls earned in game into storage and loads
 * the clear-bonus scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class GameModeResultManager : MonoBehaviour {
	
	private GameUIManager gameUIManager;
	private UIButton _stageNextButton;
	
	/// <summary>
	/// Score parts set by the last ShowModeScoreLabels run.
	/// </summary>
	private int baseScore = 0;
	private int monsterScore = 0;
	private int stageScore = 0;
	private int timeScore = 0;
	private int finalScore = 0;


	void Awake() {
		// Expects a GameUIManager on the object three levels above this panel.
		gameUIManager = transform.parent.parent.parent.GetComponent<GameUIManager>();
		_stageNextButton = transform.FindChild("ButtonModeNext").GetComponent<UIButton>();
		UIEventListener.Get(_stageNextButton.gameObject).onClick += ButtonStageNextPressed;
		
		// Clears the score labels so no old values show before the count-up starts.
		transform.FindChild("Label (BaseScore)").GetComponent<UILabel>().text = string.Empty;
		transform.FindChild("Label (MonsterScore)").GetComponent<UILabel>().text = string.Empty;
		transform.FindChild("Label (StageScore)").GetComponent<UILabel>().text = string.Empty;
		transform.FindChild("Label (TimeScore)").GetComponent<UILabel>().text = string.Empty;
		transform.FindChild("Label (Score)").GetComponent<UILabel>().text = string.Empty;
	}
	
	public void Open(bool isDead) {
		gameObject.SetActive(true);
		SetLanguage();
		StartCoroutine(ShowModeScoreLabels(!isDead));
	}
	
	void SetLanguage() {
		_stageNextButton.transform.FindChild("Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(144);
		transform.FindChild("Label (MonsterTxt)").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(230);
		transform.FindChild("Label (TimeTxt)").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(232);
		transform.FindChild("Label (StageTxt)").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(231);
		transform.FindChild("Label (BaseTxt)").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(229);
		transform.FindChild("Label (ScoreTxt)").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(228);
	}
	
	void ButtonStageNextPressed(GameObject sender) {
		AudioManager.GetSharedInstance().PlaySoundWithName("button");
		// Adds the souls earned in this game to the stored total; zeroing the in-game counter next
		// keeps the same souls from being added again.
		GameInformationStorage.GetSharedInstance().AddBlackSoul(GameStageManager.GetSharedInstance().GetAddingBlackSoulInGame());
		GameStageManager.GetSharedInstance().SetAddingBlackSoulInGame(0);
		SceneManager.Instance.LoadScene(SceneManager.SceneType.SCENE_CLEAR_BONUS);
	}
	
	/// <summary>
	/// Callback for Social.ReportScore; only logs whether the report succeeded.
	/// </summary>
	void HandleAutherticated(bool success)
	{
		NL.Log("GameModeResultManager HandleAutherticated "+ success);
	}
	
	IEnumerator ShowModeScoreLabels(bool isClear) {
		GameObject baseScoreObj = transform.FindChild("Label (BaseScore)").gameObject;
		GameObject monsterScoreObj = transform.FindChild("Label (MonsterScore)").gameObject;
		GameObject stageScoreObj = transform.FindChild("Label (StageScore)").gameObject;
		GameObject timeScoreObj = transform.FindChild("Label (TimeScore)").gameObject;
		GameObject finalScoreObj = transform.FindChild("Label (Score)").gameObject;
		// The nickname label shows the user ID from storage.
		transform.FindChild("Label (Nickname)").GetComponent<UILabel>().text = GameInformationStorage.GetSharedInstance().GetUserID();

		// Only wave and time-attack games get captions and counts; any other game type skips
		// straight to showing the next button.
		if(GameInformationStorage.GetSharedInstance().GetGameType() == Constants.GAME_TYPE.WAVEGAME) {
			//UI Setting
			transform.FindChild("WaveScoreTitle").gameObject.SetActive(true);
			transform.FindChild("TimeAttackScoreTitle").gameObject.SetActive(false);
			
			baseScore = Constants.MinimumScore;
			monsterScore = GameInformationStorage.GetSharedInstance().GetMonsterScore();
			// The stage clear bonus counts only when the player survived, since isClear is the
			// negation of isDead.
			stageScore = isClear == true ? Constants.StageClearPoint : 0;
			timeScore = GameInformationStorage.GetSharedInstance().GetTimeScore();
			// The final score comes from storage as a whole, not from adding the parts above.
			finalScore = GameInformationStorage.GetSharedInstance().GetStageScore(isClear);
			
			//Cheak HighestScore
			if(finalScore > GameInformationStorage.GetSharedInstance().GetWaveScore()) {
				GameInformationStorage.GetSharedInstance().SetWaveScore(finalScore);
			}
			if (Social.localUser.authenticated) {
				// Reports the stored best, not this run's score.
				Social.ReportScore(GameInformationStorage.GetSharedInstance().GetWaveScore(), "WAVE_LEADERBOARD_ID", HandleAutherticated);
			}
			
			yield return new WaitForSeconds(0.5f);
			
			baseScoreObj.gameObject.SetActive(true);
			yield return StartCoroutine(CountScore(baseScore, baseScoreObj.GetComponent<UILabel>(), string.Empty));
			monsterScoreObj.gameObject.SetActive(true);
			yield return StartCoroutine(CountScore(monsterScore, monsterScoreObj.GetComponent<UILabel>(), string.Empty));
			stageScoreObj.gameObject.SetActive(true);
			yield return StartCoroutine(CountScore(stageScore, stageScoreObj.GetComponent<UILabel>(), string.Empty));
			timeScoreObj.gameObject.SetActive(true);
			// A negative time score gets a red color tag; the count loop never runs for it, so the
			// red value appears at once.
			yield return StartCoroutine(CountScore(timeScore, timeScoreObj.GetComponent<UILabel>(), (0 > timeScore) ? "[ff0000]" : string.Empty));
			finalScoreObj.gameObject.SetActive(true);
			yield return StartCoroutine(CountScore(finalScore, finalScoreObj.GetComponent<UILabel>(), string.Empty));
		}
		else if(GameInformationStorage.GetSharedInstance().GetGameType() == Constants.GAME_TYPE.TIMEATTACK) {
			transform.FindChild("WaveScoreTitle").gameObject.SetActive(false);
			transform.FindChild("TimeAttackScoreTitle").gameObject.SetActive(true);

			baseScore = Constants.MinimumScore;
			monsterScore = GameInformationStorage.GetSharedInstance().GetMonsterScore();
			stageScore = isClear == true ? Constants.StageClearPoint : 0;
			timeScore = GameInformationStorage.GetSharedInstance().GetTimeScore();
			finalScore = GameInformationStorage.GetSharedInstance().GetStageScore(isClear);

			//Cheak HighestScore
			if(finalScore > GameInformationStorage.GetSharedInstance().GetTimeAttackKillScore() &&
			   GameInformationStorage.GetSharedInstance().GetIsTimeAttackScoreSetting() == true) {
				GameInformationStorage.GetSharedInstance().SetTimeAttackKillScore(finalScore);
			}
			if (Social.localUser.authenticated) {
				// Reports the stored time-attack best, not this run's score.
				Social.ReportScore(GameInformationStorage.GetSharedInstance().GetTimeAttackKillScore(), "TIME_ATTACK_LEADERBOARD_ID", HandleAutherticated);
			}
			
			yield return new WaitForSeconds(0.5f);
			
			baseScoreObj.gameObject.SetActive(true);
			yield return StartCoroutine(CountScore(baseScore, baseScoreObj.GetComponent<UILabel>(), string.Empty));
			monsterScoreObj.gameObject.SetActive(true);
			yield return StartCoroutine(CountScore(monsterScore, monsterScoreObj.GetComponent<UILabel>(), string.Empty));
			stageScoreObj.gameObject.SetActive(true);
			yield return StartCoroutine(CountScore(stageScore, stageScoreObj.GetComponent<UILabel>(), string.Empty));
			timeScoreObj.gameObject.SetActive(true);
			yield return StartCoroutine(CountScore(timeScore, timeScoreObj.GetComponent<UILabel>(), (0 > timeScore) ? "[ff0000]" : string.Empty));
			finalScoreObj.gameObject.SetActive(true);
			yield return StartCoroutine(CountScore(finalScore, finalScoreObj.GetComponent<UILabel>(), string.Empty));
		}
		
		//button setting
		_stageNextButton.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Counts a label up by a hundredth of the score per frame, at least 1, then writes the exact
	/// value and waits half a second before the next label. A zero or negative score skips the
	/// loop.
	/// </summary>
	IEnumerator CountScore(int score, UILabel scoreLabel, string fontColorAndScoreSign) {
		int count = 0;
		int deltaScorePerFrame = (score/100 == 0) ? 1 : score/100;
		
		while(count < score) {
			AudioManager.GetSharedInstance().PlayIncreaseNumberSound();
			if(Input.anyKeyDown) {
				break;
			}
			
			count += deltaScorePerFrame;
			scoreLabel.text = fontColorAndScoreSign + count.ToString("n0");
			yield return null;
		}
		AudioManager.GetSharedInstance().StopSoundWithName("Increase_Number");
		scoreLabel.text = fontColorAndScoreSign + score.ToString("n0");
		yield return new WaitForSeconds(0.5f);
	}
	
	/// <summary>
	/// Counts a time in seconds up on a label as minutes, seconds and hundredths. It builds a
	/// TimeSpan by adding the count to the game start time and subtracting that start time again.
	/// The step per frame is a hundredth of the time, or 1 when the time is zero.
	/// </summary>
	IEnumerator CountTime(double time, UILabel timeLabel, string fontColor) {
		double count = 0;
		double deltaTimePerFrame = ((time/100) == 0) ? 1 : time/100;
		TimeSpan playTime = new TimeSpan(0);
		string millSeconds = string.Empty;
		string colon = string.Empty;
		
		while(count < time) {
			AudioManager.GetSharedInstance().PlayIncreaseNumberSound();
			if(Input.anyKeyDown) {
				break;
			}
			
			playTime = GameStageManager.GetSharedInstance().GetGameStartTime().AddSeconds(count) - GameStageManager.GetSharedInstance().GetGameStartTime();
			// The milliseconds are padded to three digits and cut to two, e.g. 456 becomes 45
			// and 7 becomes 00.
			millSeconds = playTime.Milliseconds.ToString("000").Remove(2);
			millSeconds = ("0" == millSeconds) ? "00" : millSeconds;
			// Pads single-digit seconds with a zero; 65.07 seconds shows as 1:05:07.
			colon = (playTime.Seconds.ToString().Length == 1) ? ":0" : ":";
			count += deltaTimePerFrame;
			timeLabel.text = fontColor + playTime.Minutes + colon + playTime.Seconds + ":" + millSeconds;
			yield return null;
		}
		
		AudioManager.GetSharedInstance().StopSoundWithName("Increase_Number");
		// After the loop ends or a key is pressed, formats the exact time the same way.
		playTime = GameStageManager.GetSharedInstance().GetGameStartTime().AddSeconds(time) - GameStageManager.GetSharedInstance().GetGameStartTime();
		colon = (playTime.Seconds.ToString().Length == 1) ? ":0" : ":";
		millSeconds = playTime.Milliseconds.ToString("000").Remove(2);
		millSeconds = ("0" == millSeconds) ? "00" : millSeconds;
		timeLabel.text = fontColor + playTime.Minutes + colon + playTime.Seconds + ":" + millSeconds;
		yield return new WaitForSeconds(0.5f);
	}
}
