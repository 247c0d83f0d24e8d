/*
 * Loads scenes by enum value through one shared component. Instance finds an existing SceneManager
 * or creates a persistent one. LoadScene maps the enum to a scene name and ignores unmapped values
 * and the scene already recorded as current. Otherwise it records the new scene and starts a
 * coroutine that loads it asynchronously, yielding each frame until the load is done.
 */
using UnityEngine;
using System.Collections;

public class SceneManager : MonoBehaviour {

	private static SceneManager _instance;
	
	public enum SceneType {
		SCENE_LOGO,
		SCENE_LOG_IN,
		SCENE_MAIN,
		SCENE_CHARACTER_SELECTION,
		SCENE_DUNGEON_SELECTION,
		SCENE_GAME,
		SCENE_CLEAR_BONUS,
		SCENE_MULTI,
		DURATION_VIEW_ANIMATION,
		SCENE_LOGO1,
		SCENE_TITLE,
		SCENE_PROLOGUE,
		SCENE_MENU,
		SCENE_LOAD,
	}

	/// <summary>
	/// Starts as SCENE_LOGO, the enum's first value, so a fresh instance ignores a request for that
	/// scene.
	/// </summary>
	public SceneType _currentScene;
    public SceneType _nextScene;
	
    public static SceneManager Instance {
        get {
            if (!_instance){
                _instance = FindObjectOfType(typeof(SceneManager)) as SceneManager;
				
            	if (!_instance) {
                    GameObject go = new GameObject();
                    go.name = "SceneManager";
                    _instance = go.AddComponent(typeof(SceneManager)) as SceneManager;
                    // Only a newly created instance is kept across scene loads; one found in the
                    // scene is not marked here.
                    DontDestroyOnLoad(go);
                }
            }

            return _instance;
        }
    }
	
    /// <summary>
    /// Returns an empty string for any value without a branch, such as DURATION_VIEW_ANIMATION, and
    /// LoadScene treats that as an error.
    /// </summary>
    private string SceneTypeToString(SceneType type)
    {
    	string retString = string.Empty;
    	
    	if(type == SceneType.SCENE_LOGO)
    	{
    		retString = "SceneLogo";
    	}
    	else if(type == SceneType.SCENE_LOG_IN)
    	{
    		retString = "SceneLogin";
    	}
    	else if(type == SceneType.SCENE_MAIN)
    	{
    		retString = "SceneMain";
    	}
    	else if(type == SceneType.SCENE_CHARACTER_SELECTION)
    	{
    		retString = "SceneCharacterSelection";
    	}
    	else if(type == SceneType.SCENE_DUNGEON_SELECTION)
    	{
    		retString = "SceneDungeonSelection";
    	}
    	else if(type == SceneType.SCENE_GAME)
    	{
    		retString = "SceneGame";
    	}
    	else if(type == SceneType.SCENE_CLEAR_BONUS)
    	{
    		retString = "SceneClearBonus";
    	}
    	else if(type == SceneType.SCENE_MULTI)
    	{
    		retString = "RaidLobbyScene";
    	}
		else if(type == SceneType.SCENE_LOGO1)
    	{
    		retString = "0.SceneLogo";
    	}
		else if(type == SceneType.SCENE_TITLE)
    	{
    		retString = "1.SceneTitle";
    	}
		else if(type == SceneType.SCENE_PROLOGUE)
    	{
    		retString = "2.ScenePrologue";
    	}
		else if(type == SceneType.SCENE_MENU)
    	{
    		retString = "3.SceneMenu";
    	}
		else if (type == SceneType.SCENE_LOAD)
		{
			retString = "9.SceneLoad";
		}
		
		return retString;
    }
    
    public void LoadScene(SceneType type)
    {
    	NL.Log("SceneManager LoadScene : " + type);
    	string sceneName = SceneTypeToString(type);
    	if (string.IsNullOrEmpty(sceneName))
    	{
    		NL.Error("Load scene error " + type);
    		return;
    	}
    	
    	if(type == _currentScene)
    	{
    		return;
    	}
    	
		// Must be set before the coroutine starts, because LoadSceneAsync reads its target from
		// this field rather than from a parameter.
		_currentScene = type;
		StartCoroutine("LoadSceneAsync");
    }
	private IEnumerator LoadSceneAsync()
	{
    	NL.Log("SceneManager LoadSceneAsync");
		AsyncOperation async = Application.LoadLevelAsync(SceneTypeToString(_currentScene));
		// Yields one frame at a time until Unity reports the load complete.
		while (!async.isDone)
		{
			yield return true;
		}
		
		yield return new WaitForSeconds(0.0f);
	}
}
