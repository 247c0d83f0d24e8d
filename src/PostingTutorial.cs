/*
 * Runs a three-page tutorial panel. Back and Next move currentPage, and SetTutorialPageUI redraws
 * the label text, the sprites and the button visibility for that page. Close saves a PlayerPrefs
 * value and hides the panel. Because page 0 hides Back and page 2 hides Next, clicks keep
 * currentPage between 0 and 2.
 */
using UnityEngine;
using System.Collections.Generic;

public class PostingTutorial : MonoBehaviour {

	public UIPanel panelPostingTutorial;

	public UIImageButton buttonBack;
	public UIImageButton buttonNext;
	public UIImageButton buttonClose;

	public UISprite spriteInfo;
	public UISprite spriteInfoTitle;
	public UISprite spritePosting;
	public UISprite spriteChallenge;

	public UILabel labelInfo;

	private int currentPage = 0;

	/// <summary>
	/// Indexed by currentPage, so it needs at least three entries, one for each page.
	/// </summary>
	public List<string> postingTutorialMessages;

	// Use this for initialization
	void Start () {
		// Handlers are attached before the first draw, and the first draw shows page 0.
		UIEventListener.Get (buttonBack.gameObject).onClick += new UIEventListener.VoidDelegate (ProcessButtonBack);
		UIEventListener.Get (buttonNext.gameObject).onClick += new UIEventListener.VoidDelegate (ProcessButtonNext);
		UIEventListener.Get (buttonClose.gameObject).onClick += new UIEventListener.VoidDelegate (ProcessButtonClose);

		SetTutorialPageUI ();
	}

	private void SetTutorialPageUI () {
		// Replace turns a literal backslash followed by n in the stored text into a real line
		// break. The bracketed prefix is NGUI colour markup placed before the message.
		labelInfo.text = "[f0ebdc]" + postingTutorialMessages [currentPage].Replace ("\\n", "\n");
		
		// Page 0 shows only Next, page 1 shows Back and Next, and page 2 shows Back and Close.
		if (currentPage == 0) {
			SetButtonsActivation (false, true, false);
			
			spritePosting.gameObject.SetActive (false);
			spriteChallenge.gameObject.SetActive (true);

			spriteInfo.transform.localPosition = new Vector3 (0.0f, 55.0f, 0.0f);

			spriteInfo.spriteName = "Ui_Challenge";
			spriteInfoTitle.spriteName = "Txt_Challenge";
		}
		else if (currentPage == 1) {
			SetButtonsActivation (true, true, false);
			
			spritePosting.gameObject.SetActive (false);
			spriteChallenge.gameObject.SetActive (true);

			// Page 1 places the info sprite at y 40 instead of the 55 used on the other pages.
			spriteInfo.transform.localPosition = new Vector3 (0.0f, 40.0f, 0.0f);

			spriteInfo.spriteName = "Ui_Cafe";
			spriteInfoTitle.spriteName = "Txt_Cafe";
		}
		else if (currentPage == 2) {
			SetButtonsActivation (true, false, true);
			
			spritePosting.gameObject.SetActive (true);
			spriteChallenge.gameObject.SetActive (false);

			spriteInfo.transform.localPosition = new Vector3 (0.0f, 55.0f, 0.0f);
			
			spriteInfo.spriteName = "Ui_Posting";
			spriteInfoTitle.spriteName = "Txt_Posting";
		}

		// Resizes both sprites to the native size of the sprite names just assigned.
		spriteInfo.MakePixelPerfect ();
		spriteInfoTitle.MakePixelPerfect ();
	}

	private void SetButtonsActivation (bool btnBackActive, bool btnNextActive, bool btnCloseActive) {
		buttonBack.gameObject.SetActive (btnBackActive);
		buttonNext.gameObject.SetActive (btnNextActive);
		buttonClose.gameObject.SetActive (btnCloseActive);
	}

	private void ProcessButtonBack (GameObject sender) {
		// The click sound plays only when a shared AudioManager exists. The page change happens
		// either way.
		if (null != AudioManager.GetSharedInstance ()) {
			AudioManager.GetSharedInstance ().PlaySoundWithName (Constants.SOUND_BUTTON);
		}

		currentPage--;
		SetTutorialPageUI ();
	}

	private void ProcessButtonNext (GameObject sender) {
		if (null != AudioManager.GetSharedInstance ()) {
			AudioManager.GetSharedInstance ().PlaySoundWithName (Constants.SOUND_BUTTON);
		}

		currentPage++;
		SetTutorialPageUI ();
	}

	private void ProcessButtonClose (GameObject sender) {
		if (null != AudioManager.GetSharedInstance ()) {
			AudioManager.GetSharedInstance ().PlaySoundWithName (Constants.SOUND_BUTTON);
		}

		// Saves the string ok under the PlayerPrefs key tutorialPosting before the panel is
		// hidden.
		PlayerPrefs.SetString ("tutorialPosting", "ok");

		panelPostingTutorial.gameObject.SetActive (false);
	}
}
