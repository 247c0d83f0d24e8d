using UnityEngine;
using System.Collections;

/// <summary>
/// The prologue scene ("2.ScenePrologue"). It plays the prologue's animation; when that is over,
/// or at a tap on its skip button, it takes the player on to the menu through the loading scene.
/// </summary>
public class PrologueSceneManager : MonoBehaviour
{
	private const string PROLOGUE_CLIP = "Prologue";

	private UIButton _skipButton;

	private void Awake()
	{
		_skipButton = transform.FindChild( "Button (skip)" ).GetComponent<UIButton>();
		UIEventListener.Get( _skipButton.gameObject ).onClick += ProcessSkipButton;
	}

	private IEnumerator Start()
	{
		Animation prologue = GetComponent<Animation>();
		prologue.Play( PROLOGUE_CLIP );
		while( prologue.isPlaying )
			yield return null;

		if( _skipButton.isEnabled )
			GoToMenu();
	}

	private void ProcessSkipButton( GameObject sender )
	{
		NL.Log( "PrologueSceneManager ProcessSkipButton" );

		AudioManager.GetSharedInstance().PlaySoundWithName( "button" );

		GoToMenu();
	}

	private void GoToMenu()
	{
		_skipButton.isEnabled = false;
		SceneManager.Instance._nextScene = SceneManager.SceneType.SCENE_MENU;
		SceneManager.Instance.LoadScene( SceneManager.SceneType.SCENE_LOAD );
	}
}
