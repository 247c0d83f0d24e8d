/*
 * Drives the options panel of the menu scene. Awake caches child widgets by hierarchy path and
 * wires their click handlers. Open finds the parent's MenuSceneManager, fills the localized text,
 * and syncs the BGM and SE toggle sprites and the flag marker with the current AudioManager and
 * Constants state. A language button switches Constants.SystemLanguage, reloads the script data,
 * relabels this panel and the menu scene, moves the marker and stores the choice through
 * DefineManager. Open must run before any language or close click, because those handlers use
 * _menuSceneManager, which is only assigned there.
 */
using UnityEngine;
using System;

public class OptionPanelManager : MonoBehaviour {
	/// <summary>
	/// Assigned in Open from the parent transform and null until then, so the language and close
	/// handlers depend on Open having run at least once.
	/// </summary>
	private MenuSceneManager _menuSceneManager;
	
	private UILabel _userIdLabel;
	private UIButton _prologueButton;
	private UIButton _BGMButton;
	private UIButton _SEButton;
	
	/// <summary>
	/// Marks the chosen language by copying that flag button's localPosition onto this sprite; the
	/// sprite is never reparented, so it must share a parent space with the buttons.
	/// </summary>
	private UISprite _selectedLanguage;
	private UIButton _languageBra;
	private UIButton _languageChn;
	private UIButton _languageEng;
	private UIButton _languageEsp;
	private UIButton _languageJpn;
	private UIButton _languageKor;
	private UIButton _languageRus;
	private UIButton _languageTpe;
	
	private UIButton _closeButton;
	
	/// <summary>
	/// Mirrors visibility for callers of IsActive; set by Open and cleared by both Close and the
	/// close button.
	/// </summary>
	private bool _isActive = false;
	
	void Awake() {
		// Every lookup uses an exact child name or path; if a child is renamed or moved, FindChild
		// returns null and the GetComponent call throws, so these strings must follow the prefab
		// hierarchy.
		_userIdLabel = transform.FindChild("Label (User_Id)").GetComponent<UILabel>();	
		_prologueButton = transform.FindChild("Button (prologe)").GetComponent<UIButton>();
		_BGMButton = transform.FindChild("Button (BGM)").GetComponent<UIButton>();
		_SEButton = transform.FindChild("Button (SE)").GetComponent<UIButton>();
		
		_selectedLanguage = transform.FindChild("LanguageObjects/Sprite (Flag Select)").GetComponent<UISprite>();
		_languageBra = transform.FindChild("LanguageObjects/Button (bra)").GetComponent<UIButton>();
		_languageChn = transform.FindChild("LanguageObjects/Button (chn)").GetComponent<UIButton>();
		_languageEng = transform.FindChild("LanguageObjects/Button (eng)").GetComponent<UIButton>();
		_languageEsp = transform.FindChild("LanguageObjects/Button (esp)").GetComponent<UIButton>();
		_languageJpn = transform.FindChild("LanguageObjects/Button (jpn)").GetComponent<UIButton>();
		_languageKor = transform.FindChild("LanguageObjects/Button (kor)").GetComponent<UIButton>();
		_languageRus = transform.FindChild("LanguageObjects/Button (rus)").GetComponent<UIButton>();
		_languageTpe = transform.FindChild("LanguageObjects/Button (tpe)").GetComponent<UIButton>();
		
		_closeButton = transform.FindChild("Button (close)").GetComponent<UIButton>();
		
		// Subscribed once in Awake, which Unity calls once per component, so each click runs each
		// handler once.
		UIEventListener.Get(_prologueButton.gameObject).onClick += ProcessPrologueButton;
		UIEventListener.Get(_BGMButton.gameObject).onClick += ProcessBGMButton;
		UIEventListener.Get(_SEButton.gameObject).onClick += ProcessSEButton;
		
		// All eight flag buttons share one handler, which tells them apart by the clicked
		// GameObject's name.
		UIEventListener.Get(_languageBra.gameObject).onClick += ProcessLanguageButton;
		UIEventListener.Get(_languageChn.gameObject).onClick += ProcessLanguageButton;
		UIEventListener.Get(_languageEng.gameObject).onClick += ProcessLanguageButton;
		UIEventListener.Get(_languageEsp.gameObject).onClick += ProcessLanguageButton;
		UIEventListener.Get(_languageJpn.gameObject).onClick += ProcessLanguageButton;
		UIEventListener.Get(_languageKor.gameObject).onClick += ProcessLanguageButton;
		UIEventListener.Get(_languageRus.gameObject).onClick += ProcessLanguageButton;
		UIEventListener.Get(_languageTpe.gameObject).onClick += ProcessLanguageButton;
				
		UIEventListener.Get(_closeButton.gameObject).onClick += ProcessCloseButton;
	}
	
	public void Open() {
		// Looked up only on the first Open; the panel must be a direct child of the object that
		// holds MenuSceneManager.
		if(_menuSceneManager == null) {
			_menuSceneManager = transform.parent.GetComponent<MenuSceneManager>();
		}
		
		// Labels are rebuilt on every Open, so text and the authenticated user id stay current
		// even if they changed while the panel was hidden.
		SetLanguage();
		
		_isActive = true;
		gameObject.SetActive(true);
		
		// Sprites are set from the stored audio flags rather than kept from the last time the
		// panel was shown.
		if(AudioManager.GetSharedInstance().IsBGMOn())
			_BGMButton.normalSprite = "Btn_On";
		else
			_BGMButton.normalSprite = "Btn_Off";
		
		if(AudioManager.GetSharedInstance().IsSEOn())
			_SEButton.normalSprite = "Btn_On";
		else
			_SEButton.normalSprite = "Btn_Off";
		
		// Each known Language value maps to its flag button; for any other value the marker stays
		// wherever it was last placed.
		if(Constants.SystemLanguage == Language.Brazil)
			_selectedLanguage.transform.localPosition = _languageBra.transform.localPosition;
		else if(Constants.SystemLanguage == Language.Chinese)
			_selectedLanguage.transform.localPosition = _languageChn.transform.localPosition;
		else if(Constants.SystemLanguage == Language.English)
			_selectedLanguage.transform.localPosition = _languageEng.transform.localPosition;
		else if(Constants.SystemLanguage == Language.Spain)
			_selectedLanguage.transform.localPosition = _languageEsp.transform.localPosition;
		else if(Constants.SystemLanguage == Language.Japanese)
			_selectedLanguage.transform.localPosition = _languageJpn.transform.localPosition;
		else if(Constants.SystemLanguage == Language.Korean)
			_selectedLanguage.transform.localPosition = _languageKor.transform.localPosition;
		else if(Constants.SystemLanguage == Language.Russia)
			_selectedLanguage.transform.localPosition = _languageRus.transform.localPosition;
		else if(Constants.SystemLanguage == Language.Taiwan)
			_selectedLanguage.transform.localPosition = _languageTpe.transform.localPosition;
	}
	
	/// <summary>
	/// Reads every label from ScriptManager, so after a language change it must run after
	/// LoadLanguageData. The id label shows the platform's local user id only when authenticated;
	/// otherwise it shows a localized placeholder.
	/// </summary>
	private void SetLanguage() {
		// These labels are found by path on each call instead of being cached in Awake like the
		// buttons.
		transform.FindChild("Label (Id)").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(242);
		
		if(Social.localUser.authenticated) {
			_userIdLabel.text = Social.localUser.id;	
		}
		else {
			_userIdLabel.text = ScriptManager.Instance.GetLabel(243);
		}
		
		transform.FindChild("Label (Option)").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(13);
		transform.FindChild("Label (Prologue)").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(101);
		transform.FindChild("Label (BGM)").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(14);
		transform.FindChild("Label (SE)").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(15);
		transform.FindChild("Label (Language)").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(103);
		transform.FindChild("Button (prologe)/Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(102);
	}	
			
	/// <summary>
	/// Plays the click sound, then hands off to SceneManager to load the prologue; this panel's
	/// state is not changed first.
	/// </summary>
	private void ProcessPrologueButton(GameObject sender) {
		AudioManager.GetSharedInstance().PlaySoundWithName("button");
		SceneManager.Instance.LoadScene(SceneManager.SceneType.SCENE_PROLOGUE);
	}
	
	/// <summary>
	/// Reads the current BGM flag and writes its opposite, so the sprite always follows
	/// AudioManager. Switching on restarts the same named track every time, and switching off stops
	/// all BGM. The click sound plays before the toggle, so it follows the old setting.
	/// </summary>
	private void ProcessBGMButton(GameObject sender) {
		AudioManager.GetSharedInstance().PlaySoundWithName("button");
		
		if(AudioManager.GetSharedInstance().IsBGMOn()) {
			AudioManager.GetSharedInstance().SetBGMOn(false);
			AudioManager.GetSharedInstance().StopAllBGM();	
			_BGMButton.normalSprite = "Btn_Off";
		}
		else {
			AudioManager.GetSharedInstance().SetBGMOn(true);
			AudioManager.GetSharedInstance().PlayBGM("FW_PreGame_Extended_Version");
			_BGMButton.normalSprite = "Btn_On";
		}
	}
	
	/// <summary>
	/// Same toggle pattern as BGM but only flips the flag; the click sound plays before the flip,
	/// so it is governed by the previous SE setting.
	/// </summary>
	private void ProcessSEButton(GameObject sender) {
		AudioManager.GetSharedInstance().PlaySoundWithName("button");
		
		if(AudioManager.GetSharedInstance().IsSEOn()) {
			AudioManager.GetSharedInstance().SetSEOn(false);
			_SEButton.normalSprite = "Btn_Off";
		}
		else {
			AudioManager.GetSharedInstance().SetSEOn(true);	
			_SEButton.normalSprite = "Btn_On";
		}
	}
	
	/// <summary>
	/// A branch runs only when the name contains that language's code and the language is not
	/// already selected, so clicking the current flag just plays the click sound. Example: pressing
	/// "Button (kor)" while English is active fails the bra, chn, eng, esp and jpn checks and runs
	/// the kor branch.
	/// </summary>
	private void ProcessLanguageButton(GameObject sender) {
		AudioManager.GetSharedInstance().PlaySoundWithName("button");
		
		if(sender.name.Contains("bra") && Constants.SystemLanguage != Language.Brazil) {
			Constants.SystemLanguage = Language.Brazil;
			
			// Script data must be reloaded before SetLanguage and ReloadLangue, or they would read
			// labels from the previous language.
			ScriptManager.Instance.LoadLanguageData();
		
			SetLanguage();
			_menuSceneManager.ReloadLangue();
			_selectedLanguage.transform.localPosition = _languageBra.transform.localPosition;
			
			// The stored code is the same three-letter code that appears in the button's name.
			DefineManager.Instance().SetDefine(DefineType.Language, "bra");
		}
		else if(sender.name.Contains("chn") && Constants.SystemLanguage != Language.Chinese) {
			Constants.SystemLanguage = Language.Chinese;
			
			ScriptManager.Instance.LoadLanguageData();
		
			SetLanguage();
			_menuSceneManager.ReloadLangue();
			_selectedLanguage.transform.localPosition = _languageChn.transform.localPosition;
			
			DefineManager.Instance().SetDefine(DefineType.Language, "chn");
		}
		else if(sender.name.Contains("eng") && Constants.SystemLanguage != Language.English) {
			Constants.SystemLanguage = Language.English;
			
			ScriptManager.Instance.LoadLanguageData();
		
			SetLanguage();
			_menuSceneManager.ReloadLangue();
			_selectedLanguage.transform.localPosition = _languageEng.transform.localPosition;
			
			DefineManager.Instance().SetDefine(DefineType.Language, "eng");
		}
		else if(sender.name.Contains("esp") && Constants.SystemLanguage != Language.Spain) {
			Constants.SystemLanguage = Language.Spain;
			
			ScriptManager.Instance.LoadLanguageData();
		
			SetLanguage();
			_menuSceneManager.ReloadLangue();
			_selectedLanguage.transform.localPosition = _languageEsp.transform.localPosition;
			
			DefineManager.Instance().SetDefine(DefineType.Language, "esp");
		}
		else if(sender.name.Contains("jpn") && Constants.SystemLanguage != Language.Japanese) {
			Constants.SystemLanguage = Language.Japanese;
			
			ScriptManager.Instance.LoadLanguageData();
		
			SetLanguage();
			_menuSceneManager.ReloadLangue();
			_selectedLanguage.transform.localPosition = _languageJpn.transform.localPosition;
			
			DefineManager.Instance().SetDefine(DefineType.Language, "jpn");
		}
		else if(sender.name.Contains("kor") && Constants.SystemLanguage != Language.Korean) {
			Constants.SystemLanguage = Language.Korean;
			
			ScriptManager.Instance.LoadLanguageData();
		
			SetLanguage();
			_menuSceneManager.ReloadLangue();
			_selectedLanguage.transform.localPosition = _languageKor.transform.localPosition;
			
			DefineManager.Instance().SetDefine(DefineType.Language, "kor");
		}
		else if(sender.name.Contains("rus") && Constants.SystemLanguage != Language.Russia) {
			Constants.SystemLanguage = Language.Russia;
			
			ScriptManager.Instance.LoadLanguageData();
		
			SetLanguage();
			_menuSceneManager.ReloadLangue();
			_selectedLanguage.transform.localPosition = _languageRus.transform.localPosition;
			
			DefineManager.Instance().SetDefine(DefineType.Language, "rus");
		}
		else if(sender.name.Contains("tpe") && Constants.SystemLanguage != Language.Taiwan) {
			Constants.SystemLanguage = Language.Taiwan;
			
			ScriptManager.Instance.LoadLanguageData();
		
			SetLanguage();
			_menuSceneManager.ReloadLangue();
			_selectedLanguage.transform.localPosition = _languageTpe.transform.localPosition;
			
			DefineManager.Instance().SetDefine(DefineType.Language, "tpe");
		}
	}
			
	/// <summary>
	/// Unlike Close, this path turns the menu scene's effect camera back on before hiding the
	/// panel, so only a user-driven close restores that camera.
	/// </summary>
	private void ProcessCloseButton(GameObject sender) {
		AudioManager.GetSharedInstance().PlaySoundWithName("button");
		
		_menuSceneManager._effectCamera.gameObject.SetActive(true);
		
		_isActive = false;
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Returns the flag, not gameObject.activeSelf; the two agree as long as visibility changes
	/// only through Open, Close and the close button.
	/// </summary>
	public bool IsActive() {
		return _isActive;
	}
	
	/// <summary>
	/// Hides the panel without a sound and without touching the effect camera.
	/// </summary>
	public void Close() {
		_isActive = false;
		gameObject.SetActive(false);	
	}
}
