using UnityEngine;
using System.Collections.Generic;
using System.Text;
using WebProtocol;

/// <summary>
/// The title screen. It logs the player in to the game server: Authorized, then the device's own
/// data is sent up (RegistOldUser the first time, UpdateGuestData after offline play), then
/// GetUserInfo brings the account's data down. GuestMode becomes "false" when that works; when the
/// server can't be reached the failure popup shows and the game goes on offline (GuestMode "true").
/// After at least TITLE_TIME seconds it goes through the loading scene to the prologue on a first
/// start, else to the menu. Escape opens and closes the exit popup, which holds the title while it is open.
/// </summary>
public class TitleSceneManager : MonoBehaviour
{
	private const float TITLE_TIME = 2f;

	//============================================================
	// Public Variables
	//============================================================
	public bool _isBackbutton;

	//============================================================
	// Private & Protected Variables
	//============================================================
	private AdPopupManager _adPopupManager;
	private TitleScenePopupManager _popupManager;

	private string _lastGuestMode;
	private bool _isFirstStart;
	private bool _isLoginEnded;
	private bool _isSceneChanging;
	private float _startTime;

	private void Awake()
	{
		NL.Log( "TitleSceneManager Awake" );

		_adPopupManager = transform.FindChild( "AdPopup" ).GetComponent<AdPopupManager>();
		_popupManager = transform.FindChild( "Popup" ).GetComponent<TitleScenePopupManager>();
		_popupManager._eventHandler += ProcessPopupConfirm;
	}

	private void Start()
	{
		_startTime = Time.time;

		// GuestMode is empty until a title has decided it once, so it also marks the first start.
		_lastGuestMode = DefineManager.Instance().GetDefine( DefineType.GuestMode ).ToString();
		_isFirstStart = _lastGuestMode == string.Empty;

		AudioManager.GetSharedInstance().PlayBGM( "FW_PreGame_Extended_Version" );

		Login();
	}

	private void Update()
	{
		if( Input.GetKeyDown( KeyCode.Escape ) )
		{
			_isBackbutton = !_isBackbutton;
			if( _isBackbutton )
				_adPopupManager.OpenAdPopup( AdPopupManager.ADPopupType.Title );
			else
				_adPopupManager.Close();
		}

		if( _isLoginEnded && !_isBackbutton && !_isSceneChanging && Time.time - _startTime >= TITLE_TIME )
		{
			_isSceneChanging = true;

			SceneManager.Instance._nextScene = _isFirstStart ? SceneManager.SceneType.SCENE_PROLOGUE : SceneManager.SceneType.SCENE_MENU;
			SceneManager.Instance.LoadScene( SceneManager.SceneType.SCENE_LOAD );
		}
	}

	//============================================================
	// Login
	//============================================================
	private void Login()
	{
		NL.Log( "TitleSceneManager Login" );

		WebServerManagerInstance.Instance().AsyncProcess( () =>
		{
			WebProtocol.ToServer.Authorized req = new WebProtocol.ToServer.Authorized();
			req._gameVersion = Application.version;
			req._platformType = PlatformType.Guest;
			return req;
		},
		(WebProtocol.Response res) =>
		{
			WebProtocol.ToClient.Authorized authorized = res as WebProtocol.ToClient.Authorized;
			if( authorized == null || authorized.code != 0 )
			{
				_popupManager.SetPopupMessage( TitleScenePopupManager.TitlePopupType.Failed_Connect );
				return;
			}

			// The attendance day runs 1 to 10 and starts over.
			if( authorized.dailyCount > 0 )
			{
				DefineManager.Instance().SetDefine( DefineType.DailyReward, (authorized.dailyCount - 1) % 10 + 1 );
			}
			DefineManager.Instance().SetDefine( DefineType.IsDailyReward, authorized.isNewAttend ? "true" : "false" );
			MissionManager.Instance().SetServerMission( authorized.easy_mission, authorized.normal_mission, authorized.hard_mission );

			if( _lastGuestMode == "false" )
			{
				GetUserInfo();
			}
			else
			{
				SendLocalData();
			}
		} );
	}

	/// <summary>
	/// Sends what was played on this device without the server: all of it on the first login here
	/// (RegistOldUser), else what changed while playing offline (UpdateGuestData).
	/// </summary>
	private void SendLocalData()
	{
		NL.Log( "TitleSceneManager SendLocalData" );

		WebServerManagerInstance.Instance().AsyncProcess( () =>
		{
			if( _isFirstStart )
			{
				WebProtocol.ToServer.RegistOldUser regist = new WebProtocol.ToServer.RegistOldUser();
				regist._data = MakeLocalData();
				regist._gameVersion = Application.version;
				regist._platformType = PlatformType.Guest;
				return regist;
			}

			WebProtocol.ToServer.UpdateGuestData update = new WebProtocol.ToServer.UpdateGuestData();
			update._data = MakeLocalData();
			update._gameVersion = Application.version;
			update._platformType = PlatformType.Guest;
			return update;
		},
		(WebProtocol.Response res) =>
		{
			if( res == null || res.code != 0 )
			{
				_popupManager.SetPopupMessage( TitleScenePopupManager.TitlePopupType.Failed_Registration );
				return;
			}

			GetUserInfo();
		} );
	}

	private void GetUserInfo()
	{
		NL.Log( "TitleSceneManager GetUserInfo" );

		WebServerManagerInstance.Instance().AsyncProcess( () =>
		{
			return new WebProtocol.ToServer.GetUserInfo();
		},
		(WebProtocol.Response res) =>
		{
			WebProtocol.ToClient.GetUserInfo userInfo = res as WebProtocol.ToClient.GetUserInfo;
			if( userInfo == null || userInfo.code != 0 )
			{
				_popupManager.SetPopupMessage( TitleScenePopupManager.TitlePopupType.Failed_Connect );
				return;
			}

			ApplyUserInfo( userInfo );
			EndLogin( false );
		} );
	}

	/// <summary>
	/// The failure popup's confirm: the game goes on offline.
	/// </summary>
	private void ProcessPopupConfirm( object obj )
	{
		EndLogin( true );
	}

	private void EndLogin( bool isGuest )
	{
		NL.Log( "TitleSceneManager EndLogin guest " + isGuest );

		DefineManager.Instance().SetDefine( DefineType.GuestMode, isGuest ? "true" : "false" );
		_isLoginEnded = true;
	}

	//============================================================
	// The player's data, between the saved defines and the server's tables
	//============================================================
	private AllData MakeLocalData()
	{
		GameInformationStorage gis = GameInformationStorage.GetSharedInstance();
		DefineManager define = DefineManager.Instance();

		AllData data = new AllData();
		data.gold = gis.GetGold() ^ Constants.davinci;
		data.blackSoul = gis.GetBlackSoul() ^ Constants.davinci;
		data.redSoul = gis.GetRedSoul() ^ Constants.davinci;

		data.easyClear = int.Parse( define.GetDefine( DefineType.Dungeon_Easy ).ToString() );
		data.normalClear = int.Parse( define.GetDefine( DefineType.Dungeon_Normal ).ToString() );
		data.hardClear = int.Parse( define.GetDefine( DefineType.Dungeon_Hard ).ToString() );

		if( int.Parse( define.GetDefine( DefineType.StarterPack ).ToString() ) == 1 )
			data.paidPackage.Add( AllData.Package.Starter );
		if( int.Parse( define.GetDefine( DefineType.UpgradePack ).ToString() ) == 1 )
			data.paidPackage.Add( AllData.Package.Upgrade );

		ReadLevels( data.angel, gis.GetAngelList(), 10 );
		ReadLevels( data.sundries, gis.GetMiscList(), 10 );

		ReadCharacter( data.characters[0], gis.GetWeaponList( CharacterType.AMOS ), gis.GetAmosSkillList(), DefineType.SkinsAmosCharacter );
		ReadCharacter( data.characters[1], gis.GetWeaponList( CharacterType.ANDRA ), gis.GetAndraSkillList(), DefineType.SkinsAndraCharacter );

		return data;
	}

	private void ReadCharacter( Character character, List<int> weapon, List<int> skill, DefineType skin )
	{
		ReadLevels( character.weapon, weapon, 10 );
		ReadLevels( character.skill, skill, 3 );

		// The weapon skin's progress: 1000 owned, 2000 worn.
		int skinProgress = (int)DefineManager.Instance().GetDefine( skin );
		character.skin.Clear();
		if( skinProgress > 0 )
			character.skin[1] = skinProgress;
		character.weapon_skin = skinProgress == 2000 ? 1 : 0;
	}

	private void ApplyUserInfo( WebProtocol.ToClient.GetUserInfo userInfo )
	{
		WebProtocol.ToClient.GetUserInfo.UserInfo data = userInfo._data;
		GameInformationStorage gis = GameInformationStorage.GetSharedInstance();
		DefineManager define = DefineManager.Instance();

		int gold = data.gold - ( gis.GetGold() ^ Constants.davinci );
		if( gold > 0 ) gis.AddGold( gold ); else if( gold < 0 ) gis.UseGold( -gold );
		int blackSoul = data.blackSoul - ( gis.GetBlackSoul() ^ Constants.davinci );
		if( blackSoul > 0 ) gis.AddBlackSoul( blackSoul ); else if( blackSoul < 0 ) gis.UseBlackSoul( -blackSoul );
		int redSoul = data.redSoul - ( gis.GetRedSoul() ^ Constants.davinci );
		if( redSoul > 0 ) gis.AddRedSoul( redSoul ); else if( redSoul < 0 ) gis.UseRedSoul( -redSoul );

		define.SetDefine( DefineType.Dungeon_Easy, Mathf.Max( 1, data.easyClear ).ToString() );
		define.SetDefine( DefineType.Dungeon_Normal, data.normalClear.ToString() );
		define.SetDefine( DefineType.Dungeon_Hard, data.hardClear.ToString() );
		define.SetDefine( DefineType.DungeonOpen, data.hardClear > 0 ? 2 : ( data.normalClear > 0 ? 1 : 0 ) );

		define.SetDefine( DefineType.StarterPack, data.paidPackage.Contains( AllData.Package.Starter ) ? 1 : 0 );
		define.SetDefine( DefineType.UpgradePack, data.paidPackage.Contains( AllData.Package.Upgrade ) ? 1 : 0 );

		if( data.lastCharacter > 0 ) gis.SetCurrentCharacterType( (CharacterType)( data.lastCharacter - 1 ) );
		int equippedAngel = data.lastAngel > 0 ? data.lastAngel - 1 : gis.GetEuipmenetAngel();
		define.SetDefine( DefineType.Angel, JoinLevels( data.angel, 10, "{0}" ) + ", " + equippedAngel );
		define.SetDefine( DefineType.Potion, JoinLevels( data.sundries, 10, "{0}" ) );

		WriteCharacter( userInfo._characters[0], CharacterType.AMOS, DefineType.WeaponAmos, DefineType.SkillAmos, DefineType.SkinsAmosCharacter );
		WriteCharacter( userInfo._characters[1], CharacterType.ANDRA, DefineType.WeaponAndra, DefineType.SkillAndra, DefineType.SkinsAndraCharacter );

		gis.ReloadData();
	}

	private void WriteCharacter( WebProtocol.ToClient.GetUserInfo.UserCharacter character, CharacterType type, DefineType weapon, DefineType skill, DefineType skin )
	{
		// A character the answer left out keeps what this device has.
		if( character == null )
			return;

		int equippedWeapon = character.last_weapon > 0 ? character.last_weapon - 1 : GameInformationStorage.GetSharedInstance().GetEuipmenetWeapon( type );
		DefineManager.Instance().SetDefine( weapon, JoinLevels( character.weapon, 10, "{0:0000}" ) + ", " + equippedWeapon );
		DefineManager.Instance().SetDefine( skill, JoinLevels( character.skill, 3, "{0}" ) );

		int skinProgress;
		character.skin.TryGetValue( 1, out skinProgress );
		DefineManager.Instance().SetDefine( skin, skinProgress );
	}

	/// <summary>
	/// The first count levels of a list, into a table by one-based index; zeros are left out.
	/// </summary>
	private void ReadLevels( Dictionary<int, int> table, List<int> list, int count )
	{
		table.Clear();
		for( int i = 0; i < count && i < list.Count; i++ )
		{
			if( list[i] > 0 )
				table[i + 1] = list[i];
		}
	}

	/// <summary>
	/// A table by one-based index as a list define's numbers, missing ones as 0.
	/// </summary>
	private string JoinLevels( Dictionary<int, int> table, int count, string format )
	{
		StringBuilder builder = new StringBuilder();
		for( int i = 0; i < count; i++ )
		{
			int level;
			table.TryGetValue( i + 1, out level );

			if( i > 0 )
				builder.Append( ", " );
			builder.Append( string.Format( format, level ) );
		}
		return builder.ToString();
	}
}
