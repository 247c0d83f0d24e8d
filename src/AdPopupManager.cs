/*
 * Runs an ad confirmation popup that can be opened from the title, menu or in-game UI. OpenAdPopup
 * records which screen opened it, caches that screen's manager component, sets the quit button's
 * text, shows the popup and loads a banner ad. The cancel and quit button handlers, wired in
 * Awake, branch on that recorded type. Cancel hides the popup and hands control back to the same
 * manager. Quit either exits the application or returns to the menu through the loading scene.
 */
using UnityEngine;

public class AdPopupManager : MonoBehaviour
{
	public enum ADPopupType
	{
		Title,
		Menu,
		Play
	}
	
	//============================================================
	// Private & Protected Variables
	//============================================================
		
	private UIButton _cancelButton;
	private UIButton _quitButton;

	/// <summary>
	/// Set true on open and false by Close and both button handlers; IsActive reports it to
	/// callers.
	/// </summary>
	private bool _isActive;
	private TitleSceneManager _titleSceneManager;
	private MenuSceneManager _menuSceneManager;
	private GameUIManager _gameUIManager;

	/// <summary>
	/// Set by OpenAdPopup; the button handlers read it to decide which cached manager to use.
	/// </summary>
	private ADPopupType _type;
	
	//============================================================
	// Use this for initialization
	//============================================================
	private void Awake ()
	{
		// The child names must match the hierarchy exactly, or GetComponent is called on a null
		// Transform.
		_cancelButton = transform.FindChild( "Button (cancel)" ).GetComponent<UIButton>();
		_quitButton = transform.FindChild( "Button (quit)" ).GetComponent<UIButton>();
		
		UIEventListener.Get( _cancelButton.gameObject ).onClick += ProcessCancelButton;
		UIEventListener.Get( _quitButton.gameObject ).onClick += ProcessQueitButton;
	}
	
	
	private void Start ()
	{
		// Start runs after Awake, so the click listeners are already attached when the popup is
		// hidden and centred here.
		gameObject.SetActive( false );
		transform.localPosition = Vector3.zero;
		_isActive = false;
	}

	public void OpenAdPopup( ADPopupType type )
	{
		NL.Log( "AdPopupManager OpenAdPopup " + type );

		_type = type;

		// Only one manager reference is kept at a time. The lookup runs only when that reference
		// is null, so a second open of the same type reuses the cached component and the label
		// text already set.
		if( _type == ADPopupType.Title && _titleSceneManager == null )
		{
			_menuSceneManager = null;
			_gameUIManager = null;
			_titleSceneManager = transform.parent.GetComponent<TitleSceneManager>();

			_quitButton.transform.FindChild( "Label" ).GetComponent<UILabel>().text = "QUIT";
		}
		else if( _type == ADPopupType.Menu && _menuSceneManager == null )
		{
			_titleSceneManager = null;
			_gameUIManager = null;
			_menuSceneManager = transform.parent.GetComponent<MenuSceneManager>();

			_quitButton.transform.FindChild( "Label" ).GetComponent<UILabel>().text = "QUIT";
		}
		else if( _type == ADPopupType.Play && _gameUIManager == null )
		{
			_menuSceneManager = null;
			_titleSceneManager = null;
			// The GameUIManager is three levels above this popup in the hierarchy, unlike the
			// title and menu managers, which are its direct parent.
			_gameUIManager = transform.parent.parent.parent.GetComponent<GameUIManager>();

			_quitButton.transform.FindChild( "Label" ).GetComponent<UILabel>().text = "MENU";
		}

		gameObject.SetActive( true );
		_isActive = true;

		// Close, cancel and the Play quit path each destroy this banner.
		AdManager.GetSharedInstance().LoadBannerAd();
	}

	public void Close()
	{
		NL.Log( "AdPopupManager Close" );

		_isActive = false;
		gameObject.SetActive( false );

		AdManager.GetSharedInstance().DestroyBannerAd();

		// ContinueGame is called only when a shared CharacterManager instance is returned.
		if( CharacterManager.GetSharedInstance() != null )
		{
			CharacterManager.GetSharedInstance().ContinueGame();
		}
	}

	public bool IsActive()
	{
		return _isActive;
	}

	private void ProcessCancelButton( GameObject sender )
	{
		NL.Log( "AdPopupManager ProcessCancelButton" );

		AudioManager.GetSharedInstance().PlaySoundWithName( "button" );
		
		_isActive = false;
		
		gameObject.SetActive( false );
		AdManager.GetSharedInstance().DestroyBannerAd();

		if( _type == ADPopupType.Title )
		{
			_titleSceneManager._isBackbutton = false;
		}
		else if( _type == ADPopupType.Menu )
		{
			_menuSceneManager._isBackbutton = false;
		}
		else if( _type == ADPopupType.Play )
		{
			_gameUIManager._isBackbutton = false;
			// Restores the time scale that GameStageManager recorded before pausing, then clears
			// its pause state and resumes the game.
			Time.timeScale = GameStageManager.GetSharedInstance().GetLastTimeScale();
			GameStageManager.GetSharedInstance().SetPauseState( false );
			GameStageManager.GetSharedInstance().PauseGame( false );
		}
	}
	
	private void ProcessQueitButton( GameObject sender )
	{
		NL.Log( "AdPopupManager ProcessQueitButton" );

		AudioManager.GetSharedInstance().PlaySoundWithName( "button" );
		
		_isActive = false;
		
		// Title and Menu end the application, while Play returns to the menu instead.
		if( _type == ADPopupType.Title )
		{
			Application.Quit();
		}
		else if( _type == ADPopupType.Menu )
		{
			Application.Quit();
		}
		else if( _type == ADPopupType.Play )
		{
			_isActive = false;
			AdManager.GetSharedInstance().DestroyBannerAd();
			AudioManager.GetSharedInstance().StopAllBGM();
			GameStageManager.GetSharedInstance().PauseGame( false );

			// _nextScene must be set before SCENE_LOAD starts, because the loading scene reads it
			// to pick its destination.
			SceneManager.Instance._nextScene = SceneManager.SceneType.SCENE_MENU;
			SceneManager.Instance.LoadScene( SceneManager.SceneType.SCENE_LOAD );
		}
	}
}
