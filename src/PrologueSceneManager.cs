using UnityEngine;

/// <summary>
/// The prologue scene ("2.ScenePrologue"). Its skip button takes the player on to the menu
/// through the loading scene.
/// </summary>
public class PrologueSceneManager : MonoBehaviour
{
	private UIButton _skipButton;

	private void Awake()
	{
		_skipButton = transform.FindChild( "Button (skip)" ).GetComponent<UIButton>();
		UIEventListener.Get( _skipButton.gameObject ).onClick += ProcessSkipButton;
	}

	private void ProcessSkipButton( GameObject sender )
	{
		NL.Log( "PrologueSceneManager ProcessSkipButton" );

		AudioManager.GetSharedInstance().PlaySoundWithName( "button" );

		_skipButton.isEnabled = false;
		SceneManager.Instance._nextScene = SceneManager.SceneType.SCENE_MENU;
		SceneManager.Instance.LoadScene( SceneManager.SceneType.SCENE_LOAD );
	}
}
