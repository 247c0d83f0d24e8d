/*
 * Drives the raid lobby through a small step machine. Awake starts at the Connect step, and Start
 * publishes the shared instance and wires the connect, back and PvP buttons. ServerConnect asks
 * SocketServerManager to connect, and ServerConnectComplete moves to the Lobby step and reveals
 * the PvP button. Pressing PvP sends this player's stats as JSON and hides the button.
 * SetEnemyPlayerData decodes JSON of the same shape for the opponent and passes it to
 * GameInformationStorage.
 */
using UnityEngine;
using System.Collections;

public class RaidLobbyController : MonoBehaviour
{
	public UIPanel _connectpanel;
	public GameObject _connectbutton;
	public GameObject _backbutton;
	public GameObject _pvpbutton;
	/// <summary>
	/// Set in Start, so GetSharedInstance prints a notice and returns null if it is called before
	/// this object's Start has run.
	/// </summary>
	private static RaidLobbyController _raidLobbyController = null;

	private enum LobbyStep
	{
		Connect,
		Lobby,
		Room,
	}
	
	private LobbyStep _lobbystep ;
	public string _testnickname;
	
	public static RaidLobbyController GetSharedInstance ()
	{
		if (_raidLobbyController == null)			print ("RaidLobby Null");
		return _raidLobbyController;
	}


	void Awake ()
	{
		_lobbystep = LobbyStep.Connect;
	}

	void Update ()
	{
		
	}

	// Use this for initialization
	void Start ()
	{
		// GetComponent on this object returns this same component, so the static field ends up
		// referring to this instance.
		_raidLobbyController = GetComponent<RaidLobbyController> ();
		
		UIEventListener.Get (_connectbutton).onClick += ServerConnect;
		UIEventListener.Get (_backbutton).onClick += BackButton;
		UIEventListener.Get (_pvpbutton).onClick += PvPConnect;
		// The PvP button stays hidden until ServerConnectComplete reports the connection.
		_pvpbutton.SetActive (false);

	}
	
	void ServerConnect (GameObject sender)
	{
		SocketServerManager.GetSharedInstance ().ConnectServer ();
	}

	public void ServerConnectComplete ()
	{
		_connectbutton.SetActive (false);

		// Only this step is changed here. Awake sets Connect, and no shown code sets Room.
		_lobbystep = LobbyStep.Lobby;
		_pvpbutton.SetActive(true);
		
	}
	
	void PvPConnect ( GameObject sender )
	{
		SocketServerManager.GetSharedInstance ().PvPSearch (MyInfomationJSONEncode ());
		// Hiding the button stops a second search request until something shows the button again.
		_pvpbutton.SetActive (false);

	}
	
	void BackButton (GameObject sender)
	{
		switch (_lobbystep) {
		case LobbyStep.Connect:
			{
				break;
			}
			
		case LobbyStep.Lobby:
			{
				
				
				break;
			}
			
		case LobbyStep.Room:
			
			break;
		}
	}
	
	public void Playgame ()
	{
		

	}
	
	void OnDestroy ()
	{
	
		
	}

	//Server로 자신의 정보를 Encode하여 보내야 한다.
	string MyInfomationJSONEncode ()
	{
		
		// Stats are looked up for the currently selected character type.
		CharacterInformation ch_info = GameInformationStorage.GetSharedInstance ().GetCharacterInformation (GameInformationStorage.GetSharedInstance ().GetCurrentCharacterType ());
		
		System.Collections.Hashtable _data = new System.Collections.Hashtable ();
		
		// These keys, including the spellings SelectChracterType, evation and angle, must match
		// the keys SetEnemyPlayerData reads, or decoding on the other side fails.
		_data.Add ("SelectChracterType", GameInformationStorage.GetSharedInstance ().GetCurrentCharacterType ());
		
		_data.Add ("attack", ch_info.nAttack);
		
		_data.Add ("hp", ch_info.nHP);
		
		_data.Add ("evation", ch_info.nEvasion);
		
		_data.Add ("critical", ch_info.nCritical);
		_data.Add ("criticaldamage", ch_info.nCriticalDamage);
		
		_data.Add ("weapon", ch_info.nWeaponType);
		
		_data.Add ("weaponSkin", ch_info.nWeaponSkinType);
		
		
		// Six skill slots, 0 to 5, matching the six-element skill array built when decoding.
		_data.Add ("skill0", GameInformationStorage.GetSharedInstance ().GetSkill (0));
		_data.Add ("skill1", GameInformationStorage.GetSharedInstance ().GetSkill (1));
		_data.Add ("skill2", GameInformationStorage.GetSharedInstance ().GetSkill (2));
		_data.Add ("skill3", GameInformationStorage.GetSharedInstance ().GetSkill (3));
		_data.Add ("skill4", GameInformationStorage.GetSharedInstance ().GetSkill (4));
		_data.Add ("skill5", GameInformationStorage.GetSharedInstance ().GetSkill (5));
		
		
		_data.Add ("angle", GameInformationStorage.GetSharedInstance ().GetCurrentPetType ());
		_data.Add ("angleatk", GameInformationStorage.GetSharedInstance ().GetAngelAtk ());
		
		System.Collections.Hashtable hash = new System.Collections.Hashtable ();
		
		// The player data is nested under the key "0", which is the key SetEnemyPlayerData looks
		// up.
		hash.Add ("0", _data);
		
		
		return JSONPaser.Encoding (hash);
		
	}

	
	public void SetEnemyPlayerData (string js)
	{
		System.Collections.Hashtable decoded = JSONPaser.Decoding (js);
		
		// If "0" is missing, the cast yields null and the first lookup below throws
		// NullReferenceException.
		System.Collections.Hashtable values = (System.Collections.Hashtable)decoded ["0"];
		
		EnemyPlayerStatus status;
		status = new EnemyPlayerStatus ();
		// Each value goes through ToString and then int.Parse. A missing key throws
		// NullReferenceException, and text that is not an integer throws FormatException.
		status.characterType = int.Parse (values ["SelectChracterType"].ToString ());
		
		status.nAttack = int.Parse (values ["attack"].ToString ());
		status.nHp = int.Parse (values ["hp"].ToString ());
		status.nEvation = int.Parse (values ["evation"].ToString ());
		status.nCritical = int.Parse (values ["critical"].ToString ());
		status.nCriticalDamage = int.Parse (values ["criticaldamage"].ToString ());
		status.nWeapon = int.Parse (values ["weapon"].ToString ());
		status.nWeaponSkin = int.Parse (values ["weaponSkin"].ToString ());
		status.skill = new int[6];
		// Reads skill0 to skill5, the same six keys the encoder writes.
		for (int i = 0; i < 6; i++) {
			status.skill [i] = int.Parse (values ["skill" + i].ToString ());
		}
		status.angel = int.Parse (values ["angle"].ToString ());
		status.angelatk = int.Parse (values ["angleatk"].ToString ());
		
		// Passes the fully parsed status to GameInformationStorage. Nothing is stored if any parse
		// above throws.
		GameInformationStorage.GetSharedInstance ().SetEnemyPlayerStatus (status);
		
	}



}
