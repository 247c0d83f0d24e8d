/*
 * Starts the game by creating shared singletons and choosing the system language from a define. It
 * then shows the Google Play logo on a white background. GoogleLogoFade swaps in the studio logo
 * on a transparent background and raises a flag, and Update uses that flag to fade the logo panel
 * before loading the title scene. Escape toggles a quit confirmation popup. While the popup is
 * open, the move to the title is held.
 */
using UnityEngine;
using System.Collections;

public class LogoSceneManager : MonoBehaviour
{
	//============================================================
	// Private & Protected Variables
	//============================================================
	private Camera _mainCamera;
	private UIPanel _panelLogo;
	
	private bool _isRalladorLogoFade;
	private bool _isGoogleLogoFade;

	private UISprite _logoSprite;

	private bool _isBackbutton;
	private GameObject _popupObject;
	private UILabel _popupLabel;
	private UIButton _yesButton;
	private UIButton _noButton;

	//============================================================
	// Use this for initialization
	//============================================================
	private void Awake()
	{
		NL.Log( "LogoSceneManager Awake" );
		Application.targetFrameRate = 60;
		
		// Calling these accessors here creates the shared instances before any later scene needs
		// them.
		DefineManager.Instance();
		GameInformationStorage.GetSharedInstance();

		// Maps the three-letter language define to a Language value. An unmatched code leaves
		// Constants.SystemLanguage unchanged.
		if( DefineManager.Instance().GetDefine(DefineType.Language) as string == "bra" )
			Constants.SystemLanguage = Language.Brazil;
		else if( DefineManager.Instance().GetDefine(DefineType.Language) as string == "chn" )
			Constants.SystemLanguage = Language.Chinese;
		else if( DefineManager.Instance().GetDefine(DefineType.Language) as string == "eng" )
			Constants.SystemLanguage = Language.English;
		else if( DefineManager.Instance().GetDefine(DefineType.Language) as string == "esp" )
			Constants.SystemLanguage = Language.Spain;
		else if( DefineManager.Instance().GetDefine(DefineType.Language) as string == "jpn" )
			Constants.SystemLanguage = Language.Japanese;
		else if( DefineManager.Instance().GetDefine(DefineType.Language) as string == "kor" )
			Constants.SystemLanguage = Language.Korean;
		else if( DefineManager.Instance().GetDefine(DefineType.Language) as string == "rus" )
			Constants.SystemLanguage = Language.Russia;
		else if( DefineManager.Instance().GetDefine(DefineType.Language) as string == "tpe" )
			Constants.SystemLanguage = Language.Taiwan;

		// Must follow the language choice, because the popup labels set below are read from this
		// data.
		ScriptManager.Instance.LoadLanguageData();
		
		AudioManager.GetSharedInstance();

		AdManager.GetSharedInstance();
	
		Application.targetFrameRate = 60;
		
		_mainCamera = transform.parent.GetComponent<Camera>();
		_panelLogo = transform.FindChild( "Panel (ralladorLogo)" ).GetComponent<UIPanel>();
		_logoSprite = transform.FindChild( "Panel (ralladorLogo)/Sprite (ralladorLogo)" ).GetComponent<UISprite>();
		_popupObject = transform.FindChild( "Panel (backbutton)" ).gameObject;
		_popupLabel = transform.FindChild( "Panel (backbutton)/Popup/UILabel (Title)" ).GetComponent<UILabel>();
		_yesButton = transform.FindChild( "Panel (backbutton)/Popup/Button (yes)" ).GetComponent<UIButton>();
		_noButton = transform.FindChild( "Panel (backbutton)/Popup/Button (no)" ).GetComponent<UIButton>();
		
		// The popup title and the yes and no texts are looked up by numeric label ID.
		_popupLabel.text = ScriptManager.Instance.GetLabel(214);
		_yesButton.transform.FindChild( "Label" ).GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(104);
		_noButton.transform.FindChild( "Label" ).GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(105);
		_logoSprite.spriteName = "Logo_GooglePlay";
		_logoSprite.MakePixelPerfect();
		// The white background belongs to the first logo; GoogleLogoFade later replaces it with
		// transparent black.
		_mainCamera.backgroundColor = Color.white;

		UIEventListener.Get( _yesButton.gameObject ).onClick += ProcessYesButton;
		UIEventListener.Get( _noButton.gameObject ).onClick += ProcessNoButton;
	}
	
	// Use this for initialization
	private void Start()
	{
		NL.Log( "LogoSceneManager Start" );
		
		// Started by name; RalladorLogoFade is never started here, so GoogleLogoFade alone starts
		// the panel fade.
		StartCoroutine( "GoogleLogoFade" );
	}
	
	//============================================================
	// RalladorLogoImage Fade Function
	//============================================================
	private IEnumerator RalladorLogoFade()
	{
		NL.Log( "LogoSceneManager RalladorLogoFade" );
		yield return new WaitForSeconds( 1.5f );
		
		_isRalladorLogoFade = true;
	}
	
	//============================================================
	// GoogleLogoImage Fade Function
	//============================================================
	private IEnumerator GoogleLogoFade()
	{
		NL.Log( "LogoSceneManager GoogleLogoFade" );

		// Timeline: 2 seconds of the Google Play logo, the swap, then 2 more seconds before the
		// fade flag is set.
		yield return new WaitForSeconds( 2f );
		_logoSprite.spriteName = "Logo_Drarolio";
		_logoSprite.MakePixelPerfect();
		_mainCamera.backgroundColor = new Color( 0, 0, 0, 0 );
		
		yield return new WaitForSeconds( 2 );
		_isRalladorLogoFade = true;
	}
	
	// Update is called once per frame
	private void Update()
	{
		// Alpha drops by Time.deltaTime each frame. Starting from 1 at 60 fps, that is about
		// 0.0167 per frame, so the fade takes about 60 frames, or one second.
		if( _isRalladorLogoFade )
		{
			if( _panelLogo.alpha <= 0 )
			{
				// While the popup is open, this check repeats every frame, so the title loads as
				// soon as the popup is closed by No or by Escape.
				if( !_isBackbutton )
				{
					NL.Log( "LogoSceneManager _isBackbutton is false" );

					// Clearing the flag first makes sure LoadScene is called only once.
					_isRalladorLogoFade = false;
					SceneManager.Instance.LoadScene( SceneManager.SceneType.SCENE_TITLE );
				}
			}
			else
			{
				_panelLogo.alpha -= Time.deltaTime;
			}
		}

		// Unity reports the Android back key as Escape, so the same key both opens and closes the
		// popup.
		if( Input.GetKeyDown( KeyCode.Escape ) )
		{
			if( !_isBackbutton )
			{
				_isBackbutton = true;
				_popupObject.SetActive( true );
			}
			else
			{
				_isBackbutton = false;
				_popupObject.SetActive( false );
			}
		}
	}
	
	private void ProcessYesButton( GameObject sender )
	{
		NL.Log( "LogoSceneManager ProcessYesButton" );

		_isBackbutton = false;
		_popupObject.SetActive( false );
		// Yes quits the application directly; No only hides the popup and lets the logo sequence
		// go on.
		Application.Quit();
	}
	
	private void ProcessNoButton( GameObject sender )
	{
		NL.Log( "LogoSceneManager ProcessNoButton" );

		_isBackbutton = false;
		_popupObject.SetActive( false );
	}
}
