/*
 * Shows a random tip, fades it out and then loads whichever scene SceneManager._nextScene names.
 * The FadeOn coroutine gives the sequence: 3 seconds of tip, a 0.5 second fade, one frame, then
 * LoadNextScene.
 */
using UnityEngine;
using System.Collections;

public class LoadingSceneManager : MonoBehaviour
{
	//============================================================
	// Private & Protected Variables
	//============================================================
	private bool _isLoad;
	private bool _isFade;

	private float timer;

	private UIPanel _panelTip;
	private UILabel _tipLabel;

	private void Awake()
	{
		_panelTip = transform.FindChild( "Panel" ).GetComponent<UIPanel>();
		_tipLabel = transform.FindChild( "Panel/Label (Tip)" ).GetComponent<UILabel>() ;
	}
	
	private void Start()
	{
		_tipLabel.text = ScriptManager.Instance.GetRandomTip();

		StartCoroutine( "FadeOn" );
	}

	private IEnumerator FadeOn()
	{
		yield return new WaitForSeconds( 3.0f );
		// Tweens the panel alpha to 0 over 0.5 seconds with no delay. The wait that follows
		// matches this duration, so the panel is deactivated only after it is invisible.
		TweenAlpha.Begin( _panelTip.gameObject, 0.5f, 0, 0f );
		
		yield return new WaitForSeconds( 0.5f );
		_panelTip.gameObject.SetActive( false );

		yield return new WaitForEndOfFrame();
		// Waits for the end of the frame so the deactivated panel is not drawn again before the
		// load starts.
		LoadNextScene();
	}

	private void LoadNextScene()
	{
		// Only prologue, menu and game are handled. Any other _nextScene value leaves this scene
		// showing with nothing further scheduled.
		if( SceneManager.Instance._nextScene == SceneManager.SceneType.SCENE_PROLOGUE )
		{
			SceneManager.Instance.LoadScene( SceneManager.SceneType.SCENE_PROLOGUE );
		}
		else if( SceneManager.Instance._nextScene == SceneManager.SceneType.SCENE_MENU )
		{
			SceneManager.Instance.LoadScene( SceneManager.SceneType.SCENE_MENU );
		}
		else if( SceneManager.Instance._nextScene == SceneManager.SceneType.SCENE_GAME )
		{
			SceneManager.Instance.LoadScene( SceneManager.SceneType.SCENE_GAME );
		}
	}
	
	private void Update ()
	{
	}
}
