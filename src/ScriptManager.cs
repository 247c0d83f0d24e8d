using UnityEngine;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// The game's texts in the current language (Constants.SystemLanguage): numbered labels, boss
/// names, the daily missions and the loading tips. They come from "InformationXML/Script" and
/// "InformationXML/Tips"; a language with files of its own ("Script_kor", "Tips_kor") reads those,
/// any other falls back to the English ones.
/// </summary>
public class ScriptManager
{
	private static ScriptManager _instance;

	private Dictionary<int, string> _labels = new Dictionary<int, string>();
	private Dictionary<int, string> _monsterNames = new Dictionary<int, string>();
	private Dictionary<int, Dictionary<string, string>> _missions = new Dictionary<int, Dictionary<string, string>>();
	private List<string> _tips = new List<string>();

	public static ScriptManager Instance
	{
		get
		{
			if( _instance == null )
			{
				_instance = new ScriptManager();
				_instance.LoadLanguageData();
			}

			return _instance;
		}
	}

	/// <summary>
	/// Reads every text again for Constants.SystemLanguage.
	/// </summary>
	public void LoadLanguageData()
	{
		NL.Log( "ScriptManager LoadLanguageData " + Constants.SystemLanguage );

		_labels.Clear();
		_monsterNames.Clear();
		_missions.Clear();
		_tips.Clear();

		XmlDocument script = LoadXml( "InformationXML/Script" );
		if( script != null )
		{
			foreach( XmlNode node in script.GetElementsByTagName( "Label" ) )
			{
				_labels[int.Parse( node.Attributes["Index"].Value )] = node.InnerText;
			}

			foreach( XmlNode node in script.GetElementsByTagName( "Monster" ) )
			{
				_monsterNames[int.Parse( node.Attributes["Index"].Value )] = node.InnerText;
			}

			foreach( XmlNode node in script.GetElementsByTagName( "Mission" ) )
			{
				Dictionary<string, string> mission = new Dictionary<string, string>();
				foreach( XmlAttribute attribute in node.Attributes )
				{
					mission[attribute.Name] = attribute.Value;
				}
				_missions[int.Parse( mission["index"] )] = mission;
			}
		}

		// The same form LoadSceneManager reads: every child of every Tips element is one tip.
		XmlDocument tips = LoadXml( "InformationXML/Tips" );
		if( tips != null )
		{
			foreach( XmlNode tipList in tips.GetElementsByTagName( "Tips" ) )
			{
				foreach( XmlNode tip in tipList.ChildNodes )
				{
					if( tip.NodeType == XmlNodeType.Element )
					{
						_tips.Add( tip.InnerText );
					}
				}
			}
		}
	}

	public string GetLabel( int index )
	{
		string label;
		if( _labels.TryGetValue( index, out label ) )
		{
			return label;
		}

		NL.Error( "ScriptManager no label " + index );
		return string.Empty;
	}

	public string GetMonsterName( int index )
	{
		string name;
		if( _monsterNames.TryGetValue( index, out name ) )
		{
			return name;
		}

		NL.Error( "ScriptManager no monster name " + index );
		return string.Empty;
	}

	/// <summary>
	/// A daily mission by its index: "complete" (the goal), "icon", "title", "script",
	/// "rewardType" (black, gold or red), "reward" (the shown amount), "level" (easy, normal or
	/// hard) and "type" (what it counts: EnchantWeapon, EnchantAngel, BuyPotion, ClearStage,
	/// GetGold, GetBlackSoul or Combo).
	/// </summary>
	public Dictionary<string, string> GetMissionDictionary( int missionIndex )
	{
		return _missions[missionIndex];
	}

	/// <summary>
	/// One tip picked at random, in the tip colour.
	/// </summary>
	public string GetRandomTip()
	{
		if( _tips.Count == 0 )
		{
			return string.Empty;
		}

		return "[f0ebdc]" + _tips[Random.Range( 0, _tips.Count )];
	}

	private XmlDocument LoadXml( string path )
	{
		TextAsset textAsset = Resources.Load( path + "_" + LanguageCode( Constants.SystemLanguage ) ) as TextAsset;
		if( textAsset == null )
		{
			textAsset = Resources.Load( path ) as TextAsset;
		}
		if( textAsset == null )
		{
			NL.Error( "ScriptManager no data " + path );
			return null;
		}

		XmlDocument xmlDocument = new XmlDocument();
		xmlDocument.LoadXml( textAsset.text );
		return xmlDocument;
	}

	private static string LanguageCode( Language language )
	{
		switch( language )
		{
		case Language.Brazil:	return "bra";
		case Language.Chinese:	return "chn";
		case Language.Spain:	return "esp";
		case Language.Japanese:	return "jpn";
		case Language.Korean:	return "kor";
		case Language.Russia:	return "rus";
		case Language.Taiwan:	return "tpe";
		}

		return "eng";
	}
}
