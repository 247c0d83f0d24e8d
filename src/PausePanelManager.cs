/*
 * Runs the in-game pause menu. Awake looks up the panel's labels and buttons by child path and
 * wires their clicks once. Open shows the panel, sets the BGM and SE toggle sprites from
 * AudioManager's current settings and fills the text labels. The toggle handlers change the audio
 * setting and the sprite together. Resume restores the saved time scale and unpauses the stage
 * through GameStageManager. Exit unpauses the stage and loads the loading scene with the menu as
 * the next scene.
 */
using UnityEngine;

public class PausePanelManager : MonoBehaviour 
{
	#region Field plus set/get
	
	private UILabel _titleLabel						;
	private UILabel _BGMLabel						;
	private UILabel _SELabel						;
	private UIButton _BGMButton						;
	private UIButton _SEButton						;
	private UIButton _resumeButton					;
	private UILabel _resumeLabel					;
	private UIButton _playExitButton				;
	private UILabel _playExitLabel					;
	
	/// <summary>
	/// Set true by Open and false by Close or a successful resume; exit leaves it unchanged.
	/// IsActive reports it.
	/// </summary>
	private bool _isActive							;
	
	#endregion
	
	#region Life Cycle
	
	/// <summary>
	/// Each lookup uses an exact child name or path such as "Button (resume)/Label". If a child is
	/// renamed, FindChild returns null and Awake fails on that line.
	/// </summary>
	void Awake() 
	{
		_titleLabel			= (transform.FindChild("Label (Pause)")).GetComponent<UILabel>()		;
		_BGMLabel			= (transform.FindChild("Label (BGM)")).GetComponent<UILabel>()			;
		_SELabel			= (transform.FindChild("Label (SE)")).GetComponent<UILabel>()			;
		_BGMButton			= (transform.FindChild("Button (bgm)")).GetComponent<UIButton>()			;
		_SEButton			= (transform.FindChild("Button (se)")).GetComponent<UIButton>()			;
		_resumeButton		= (transform.FindChild("Button (resume)")).GetComponent<UIButton>()		;
		_resumeLabel		= (transform.FindChild("Button (resume)/Label")).GetComponent<UILabel>()	;
		_playExitButton		= (transform.FindChild("Button (exit)")).GetComponent<UIButton>()		;
		_playExitLabel		= (transform.FindChild("Button (exit)/Label")).GetComponent<UILabel>()	;
		
		// Awake runs once per object, so each button gets a single click subscription however
		// often the panel is opened and closed.
		UIEventListener.Get(_BGMButton.gameObject).onClick += ProcessSetBGMOnOff					;
		UIEventListener.Get(_SEButton.gameObject).onClick += ProcessSEOnButton						;
		UIEventListener.Get(_resumeButton.gameObject).onClick += ProcessResumeButton				;
		UIEventListener.Get(_playExitButton.gameObject).onClick += ProcessPlayExitButton			;
	}
	
	
	/// <summary>
	/// Main process to active 'Pause menu' gameobject on screen.
	/// </summary>
	public void Open() 
	{
		_isActive = true                                                                                                                                        ;
		this.gameObject.SetActive(true)                                                                                                                         ;
		
		// The sprites are set from the stored audio flags on every Open, so the buttons match
		// settings changed while the panel was closed.
		if(AudioManager.GetSharedInstance().IsBGMOn())
		{
			_BGMButton.normalSprite = "Btn_On"                                                                                                                  ;
		}
		else
		{
			_BGMButton.normalSprite = "Btn_Off"                                                                                                                 ;
		}
		
		if(AudioManager.GetSharedInstance().IsSEOn())
		{
			_SEButton.normalSprite = "Btn_On"                                                                                                                   ;
		}
		else
		{
			_SEButton.normalSprite = "Btn_Off"                                                                                                                  ;
		}
		
		// The texts are fetched by index from ScriptManager on every Open rather than once in
		// Awake.
		_titleLabel.text		= ScriptManager.Instance.GetLabel(153)																						;
		_BGMLabel.text			= ScriptManager.Instance.GetLabel(14)																						;
		_SELabel.text			= ScriptManager.Instance.GetLabel(15)																						;
		_resumeLabel.text		= ScriptManager.Instance.GetLabel(154)																						;
		_playExitLabel.text		= ScriptManager.Instance.GetLabel(155)																						;
	}
	
	public void Close()
	{
		_isActive = false                                                                                                                                       ;
		this.gameObject.SetActive(false)                                                                                                                        ;
	}
	/// <summary>
	/// Handling click event.
	/// *Process BGM ON/OFF.
	/// 
	/// </summary>
	/// <param name="go">sender game component.</param>
	void ProcessSetBGMOnOff(GameObject go)
	{
		// The click sound plays before the toggle, so it still plays when BGM is being switched
		// off.
		AudioManager.GetSharedInstance().PlaySoundWithName("button")																								;
		if(AudioManager.GetSharedInstance().IsBGMOn())
		{
			// Switching off sets the flag and then stops all music. Switching on always restarts
			// the "FW_InGame_Mastered" track, whatever was playing before.
			AudioManager.GetSharedInstance().SetBGMOn(false)																													;
			AudioManager.GetSharedInstance().StopAllBGM()																														;
			_BGMButton.normalSprite = "Btn_Off"																																	;
		}
		else
		{
			AudioManager.GetSharedInstance().SetBGMOn(true)																														;
			AudioManager.GetSharedInstance().PlayBGM("FW_InGame_Mastered")																										;
			_BGMButton.normalSprite = "Btn_On"																																	;
		}
	}
	
	/// <summary>
	/// Handling click event
	/// * Process SE ON/OFF.
	/// </summary>
	/// <param name="go">sender game component.</param>
	void ProcessSEOnButton(GameObject go)
	{
		AudioManager.GetSharedInstance().PlaySoundWithName("button")																						;
        if(AudioManager.GetSharedInstance().IsSEOn())
        {
            // Unlike BGM, this only changes the flag and sprite; no sound is stopped or started
            // here.
            AudioManager.GetSharedInstance().SetSEOn(false)																									;
            _SEButton.normalSprite = "Btn_Off"																												;
        }
        else
        {
            AudioManager.GetSharedInstance().SetSEOn(true)																									;
            _SEButton.normalSprite = "Btn_On"																												;
        }
	}
	
	/// <summary>
	/// Handling click event
	/// * Close pause panel and restore pause state(continue event).
	/// </summary>
	/// <param name="go">sender game component.</param>
	void ProcessResumeButton(GameObject go)
	{
		AudioManager.GetSharedInstance().PlaySoundWithName("button")																							;
        // When no CharacterManager instance exists, the click only plays its sound and the panel
        // stays open.
        if(null != CharacterManager.GetSharedInstance())
        {
            // The time scale comes from GameStageManager's last saved value rather than a fixed 1,
            // and it is restored before the pause state is cleared.
            Time.timeScale = GameStageManager.GetSharedInstance().GetLastTimeScale()																				;
            GameStageManager.GetSharedInstance().SetPauseState(false)																								;
            GameStageManager.GetSharedInstance().PauseGame(false)																									;
            _isActive = false                                                                                                                                   ;
            // Same effect as Close: the flag is cleared and the panel is hidden.
            this.gameObject.SetActive(false)                                                                                                                    ;
        }
	}
	
	/// <summary>
	/// Handling click event
	/// * Back to main menu.
	/// </summary>
	/// <param name="go">sender game component.</param>
	void ProcessPlayExitButton(GameObject go)
	{
		AudioManager.GetSharedInstance().PlaySoundWithName("button")																								;
		// Music is stopped and the stage is unpaused before leaving. The menu is stored as
		// _nextScene, and the loading scene is what actually gets loaded.
		AudioManager.GetSharedInstance().StopAllBGM()                                                                                                           ;
		GameStageManager.GetSharedInstance().PauseGame(false)																									;
		SceneManager.Instance._nextScene = SceneManager.SceneType.SCENE_MENU                                                                                    ;
		SceneManager.Instance.LoadScene(SceneManager.SceneType.SCENE_LOAD)                                                                                      ;
	}
	
	#endregion
	
	#region Public Methods
	
	/// <summary>
	/// Lets other code check whether the pause menu is showing, based on the flag kept by Open,
	/// Close and resume.
	/// </summary>
	public bool IsActive()
	{
		return _isActive																														;
	}
	#endregion
}
