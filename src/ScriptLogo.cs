/*
 * Drives the logo screen. Awake initialises DefineManager and creates the audio and storage
 * singletons. Start counts the launch in PlayerPrefs and, after half a second, begins the logo
 * sequence. Update fades the logo once the sequence flags it done, then loads the main scene. The
 * button handlers either replay the sequence once the user agreement is accepted or quit the
 * application.
 */
using UnityEngine;
using System.Collections;

public class ScriptLogo : MonoBehaviour {
	
	private const string STRING_LOGO_PREFIX = "logo";
	private const float ANIMATION_DURATION_LOGO_HIDE = 1.0f;
	
	private static ScriptLogo _instance;
	public GameObject gameObjectCamera;
	public GameObject popupData;
	public UISprite spriteLogo;
	
	private int nCurrentLogo;
	
	private bool tLogoDone = false;
	
	private float fAlphaChange;
	
	public string version;
	[HideInInspector]
	public Rect windowRect = new Rect (20, 20, 120, 50);
	
	public static ScriptLogo GetSharedInstance()
	{
		if(null == _instance)
		{
			GameObject go = new GameObject();
			go.name = "ScriptLogo";
			go.AddComponent<ScriptLogo>();
			_instance = go.GetComponent<ScriptLogo>();
		}
		
		return _instance;
	}
	
	void Awake()
	{
		DefineManager.Instance().Init();
		
		GameInformationStorage.GetSharedInstance();
		AudioManager.GetSharedInstance();
		SoundEffectManager.GetSharedInstance();
		
		fAlphaChange = 1.0f;
	}
	
	// Use this for initialization
	IEnumerator Start ()
	{
		PlayerPrefs.SetString("notice", "no");
		// GetInt returns 0 for a missing key, so the first launch stores 1.
		PlayerPrefs.SetInt("noticeCount", PlayerPrefs.GetInt("noticeCount") + 1);
		
		yield return new WaitForSeconds(0.5f);
		
		AudioManager.GetSharedInstance().PlaySoundWithName(Constants.SOUND_BUTTON);
		StartCoroutine(TLogoStart());
	}
	
	void ProcessButtonYes(GameObject sender)
	{
		if(null != AudioManager.GetSharedInstance())
		{
			AudioManager.GetSharedInstance().PlaySoundWithName(Constants.SOUND_BUTTON);
		}
		
		popupData.gameObject.SetActive(false);
		
		if(	DefineManager.Instance().GetDefine(DefineType.AcceptUserAgreement) as string == "Agreement")
		{
			StartCoroutine(TLogoStart());
		}
	}
	
	void ProcessButtonNo(GameObject sender)
	{
		if(null != AudioManager.GetSharedInstance())
		{
			AudioManager.GetSharedInstance().PlaySoundWithName(Constants.SOUND_BUTTON);
		}
		
		Application.Quit();
	}
	
	void ProcessButtonAgreeTerms(GameObject sender)
	{
		AudioManager.GetSharedInstance().PlaySoundWithName(Constants.SOUND_BUTTON);
		
		DefineManager.Instance().SetDefine(DefineType.AcceptUserAgreement, "Agreement");
		
		StartCoroutine(TLogoStart());
	}
	
	IEnumerator TLogoStart() {
		spriteLogo.gameObject.SetActive(true);
		// Keeps the logo fully visible for two seconds before Update starts fading it.
		yield return new WaitForSeconds(2);
		tLogoDone = true;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(tLogoDone)
		{
			float fDelayTime = Time.deltaTime;
			
			if(spriteLogo.alpha > 0.0f)
			{
				// With fAlphaChange at 1, alpha drops by one per second, so a fully opaque logo
				// fades out in about a second.
				spriteLogo.alpha -= fDelayTime * fAlphaChange;
			}
			else
			{				
				// Cleared before loading so the scene change is requested only once.
				tLogoDone = false;
				
				SceneManager.Instance.LoadScene(SceneManager.SceneType.SCENE_MAIN);
			}
		}
	}
}
