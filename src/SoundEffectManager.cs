/*
 * Loads named sound effect timings from an XML resource into a dictionary and hands them out
 * through a singleton that survives scene loads. Awake sets the shared instance and creates the
 * empty collections. Start then parses the XML, so lookups made before Start see an empty
 * dictionary. A separate list of monster names lets callers check whether their sound animation
 * events are already set, and clear that record.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class SoundEffectManager : MonoBehaviour {
	
	private static SoundEffectManager sharedInstance = null;
	/// <summary>
	/// Creates a GameObject only when no instance exists yet. AddComponent runs Awake at once,
	/// which sets sharedInstance and the collections before this method returns.
	/// </summary>
	public static SoundEffectManager GetSharedInstance()
	{
		if(null == sharedInstance)
        {
            GameObject gameObject = new GameObject();
			gameObject.name = "SoundEffectManager";
			sharedInstance = gameObject.AddComponent<SoundEffectManager>();
			DontDestroyOnLoad(gameObject);
        }
		
		return sharedInstance;
	}
	
	private Dictionary<string, SoundEffectInformation> dictionarySoundEffectInformation;
	private List<string> listMonsterSoundAnimEventSetInfo; //한 몬스터의 사운드 이벤트를 여러번 셋팅하지 않기 위해.
	
	void Awake () 
	{
		NL.Log("SoundEffectManager Awake");
		
		// Assigned unconditionally, so whichever instance wakes last becomes the shared one.
		sharedInstance = this;
		DontDestroyOnLoad(gameObject);
		
		dictionarySoundEffectInformation = new Dictionary<string, SoundEffectInformation>();
		listMonsterSoundAnimEventSetInfo = new List<string>();
	}
	
	// Use this for initialization
	void Start () 
	{
		SetSoundEffects();
	}
	
	private void SetSoundEffects() 
	{
        string xmlPath = "InformationXML/SoundEffects";

        TextAsset textAsset = Resources.Load(xmlPath) as TextAsset;
		if(null == textAsset)
		{
			NL.Log("No Sound Document");
			return;
		}
		
        XmlDocument xmlDocument = new XmlDocument();
        xmlDocument.LoadXml(textAsset.text);

        XmlNodeList soundEffectsNodeList = xmlDocument.GetElementsByTagName("SoundEffects");
		
		// Only the first SoundEffects element is read; any later ones are ignored.
		if(0 == soundEffectsNodeList.Count)
		{
			NL.Log("No Sound!");
			return;
		}
		
		var soundEffectsNodeInnertext = soundEffectsNodeList[0].ChildNodes;
		
		foreach(XmlNode soundEffect in soundEffectsNodeInnertext)
		{
			// Every child of SoundEffects must carry a Name attribute; that name becomes the
			// dictionary key.
			var nameAttribute = soundEffect.Attributes["Name"].Value;
			
			// When two entries share a Name, the first one loaded is kept and later ones are
			// skipped.
			if(dictionarySoundEffectInformation.ContainsKey(nameAttribute))
			{
				continue;
			}
			
			SoundEffectInformation soundEffectInfo = new SoundEffectInformation();
			soundEffectInfo.listAnimation = new List<AnimationInformation>();
			
			var soundEffectNodeInnertext = soundEffect.ChildNodes;
			
			foreach(XmlNode animation in soundEffectNodeInnertext)
			{
				AnimationInformation animationInfo = new AnimationInformation();
				
				if(null != animation.Attributes["AnimationName"])
				{
					animationInfo.animationName = animation.Attributes["AnimationName"].Value;
				}
				
				animationInfo.listSoundEffectTime = new List<TimeInformation>();
				
				
				var animationNodeInnertext = animation.ChildNodes;
				
				foreach(XmlNode sound in animationNodeInnertext)
				{
					TimeInformation timeInfo = new TimeInformation();
					
					// BeginTime and AnimationSound are required on each sound node. A missing or
					// unparsable value throws and stops the load. BeginTime is read with dot decimals
					// whatever the device's culture.
					timeInfo.fBeginTime = float.Parse(sound.Attributes["BeginTime"].Value, System.Globalization.CultureInfo.InvariantCulture);
					timeInfo.nAnimationSound = int.Parse(sound.Attributes["AnimationSound"].Value);
					animationInfo.listSoundEffectTime.Add(timeInfo);
				}
				soundEffectInfo.listAnimation.Add(animationInfo);
			}
			
			dictionarySoundEffectInformation.Add(nameAttribute, soundEffectInfo);
		}
	}
	
	/// <summary>
	/// Returns the dictionary itself, not a copy, so a caller's changes alter what the manager
	/// holds.
	/// </summary>
	public Dictionary<string, SoundEffectInformation> GetSoundEffectInformationDictionary()
	{
		return dictionarySoundEffectInformation;
	}
	
	public void SetMonsterSoundAnimEventInfo(string monsterName)
	{
		// Does not check for duplicates; adding a name twice stores it twice until the list is
		// cleared.
		listMonsterSoundAnimEventSetInfo.Add(monsterName);
	}
	
	public bool IsMonsterSoundAnimEventSetInfo(string monsterName)
	{
		return listMonsterSoundAnimEventSetInfo.Contains(monsterName);
	}
	
	public void ClearListMonsterSoundAnimEventLog()
	{
		listMonsterSoundAnimEventSetInfo.Clear();
	}
	
	public SoundEffectInformation GetSoundEffectInformationWithName(string name)
	{
		// An unknown name throws KeyNotFoundException here, before the return is reached.
		NL.Log("name : " + dictionarySoundEffectInformation[name] );
		return dictionarySoundEffectInformation[name];
	}
}
