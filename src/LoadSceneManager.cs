/*
 * Shows a random loading tip. Start resets the time scale, picks one tip from an XML resource into
 * a private string, and reports to the server. Update copies that string into the tip label every
 * frame. GetSharedInstance makes a persistent holder object only when neither a stored instance
 * nor an object with that name exists.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class LoadSceneManager : MonoBehaviour {
	public AsyncOperation asyncOper;
	
	private static LoadSceneManager sharedInstance = null;
	
	private string tipMassage = string.Empty;
	
	public static LoadSceneManager GetSharedInstance()
	{
		if(null == sharedInstance && null == GameObject.Find("LoadSceneManager"))
        {
            GameObject gameObject = new GameObject();
			gameObject.name = "LoadSceneManager";
			sharedInstance = gameObject.AddComponent<LoadSceneManager>();
			DontDestroyOnLoad(gameObject);
        }
		
		return sharedInstance;
	}
	
	// Use this for initialization
	void Start ()
	{
		Time.timeScale = 1;
		
		LoadTips();
		
		GameInformationStorage.GetSharedInstance().PostGoodsInfoToServer("http://203.0.113.10/tarak/CommonTable1111.php", 0, 0, 0, "LoadSceneManager.cs -> Start()");
	}
	
	// Update is called once per frame
	void Update ()
	{
		GameObject.Find("Label (Tip)").GetComponent<UILabel>().text = tipMassage;
	}
	
	private void LoadTips()
	{
		string xmlPath = "InformationXML/Tips";
		TextAsset textAsset = Resources.Load(xmlPath) as TextAsset;
		XmlDocument xmlDocument = new XmlDocument();
        xmlDocument.LoadXml(textAsset.text);
		
		xmlPath = "Tips";
        XmlNodeList rootNodeList = xmlDocument.GetElementsByTagName(xmlPath);
		
		//랜덤으로 할 것이니 리스트에 한번 담아둔다.
		List<string> listTips = new List<string>();
		foreach(XmlNode tips in rootNodeList)
		{
			foreach (XmlNode tipInfo in tips.ChildNodes)
			{
				listTips.Add(tipInfo.InnerText);
			}
		}
		
		// Random.Range with int bounds excludes the upper bound, so the index stays between 0 and
		// Count - 1; the chosen tip gets a fixed markup prefix.
		tipMassage = "[f0ebdc]" + listTips[Random.Range(0, listTips.Count)];
	}
}
