/*
 * Sets up and runs a single play session. Awake reads the game type from GameInformationStorage
 * and, for stage, wave or time attack play, loads the matching stage data, background prefab, one
 * far lightmap and BGM, then spawns the game UI and adds a CharacterManager. Update advances the
 * play clock only after those steps and StageDataLoadingCompleted have set their ready flags. As
 * the player passes position events, monster groups activate in order; clearing a group through
 * CheckSectorEvent opens the next sector and moves the position limits. In time attack,
 * GetRemainGameTimeStr counts down 120 seconds and ends the game at zero.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GameStageManager : MonoBehaviour {
	
	/// <summary>
	/// Assigned in Awake; the last instance to wake is the one GetSharedInstance returns.
	/// </summary>
	static GameStageManager sharedInstance = null;

	GameInformationStorage GIS;
	
	// stage data object
	GameStageDataObject stageData;

	// 준비
	private bool bCharacterReady = false;
	private bool bUIReady = false;
	/// <summary>
	/// Set only by StageDataLoadingCompleted; Update does nothing until this and the two flags
	/// above are true.
	/// </summary>
	private bool bReadyToProcess = false;

	// 현재 플레이중인 시간(0 : 초기화 후 1씩 증가, 1 == 1초)
	private float fStageDuration = 0;
	
	// 최대 범위. 몬스터 처치시마다 늘어나고 Stage Data에서 참조해옴.
	private float fPositionLimitMax = 100;

	/// <summary>
	/// Lower bound of the current sector, set only by CheckSectorEvent; it reaches
	/// fPositionLimitCurrentMin only when UpdateMinimumPosition is called.
	/// </summary>
	private float fPositionLimitMin;

	private float fPositionLimitCurrentMin;

	/// <summary>
	/// Used only as a base for TimeSpan arithmetic, so the countdown depends on the play clock and
	/// not on the wall clock.
	/// </summary>
	private DateTime gameStartTime = DateTime.Now;

	/// <summary>
	/// Set when a time attack player passes the first position event; until then the time attack
	/// clock stays stopped and the countdown shows the full 120 seconds.
	/// </summary>
	private bool bIsRegenStart;

	/// <summary>
	/// Time.time when ActivateMonsterGroup last ran, not an elapsed duration.
	/// </summary>
	private float fGroupBeginTime;

	private int nBlackSoulCollection;

	/// <summary>
	/// Restored to Time.timeScale by PauseGame(false), so a speed change must be stored here to
	/// survive a pause.
	/// </summary>
	public float fLastTimeScale = 1f;

	/// <summary>
	/// Indexed by stage number minus one, clamped to the shorter of this and the ambient array.
	/// </summary>
	public Color[] _colorFogArray = new Color[5] {	new Color(255.0f/255.0f,163.0f/255.0f,246.0f/255.0f), 
		new Color(255.0f/255.0f,37.0f/255.0f,0/255.0f), 
		new Color(70.0f/255.0f,150.0f/255.0f,220.0f/255.0f),
		new Color(152.0f/255.0f,226.0f/255.0f,246.0f/255.0f), 
		new Color(22.0f/255.0f,126.0f/255.0f,140.0f/255.0f) }; 

	public Color[] _ambientLightArray = new Color[5]{	new Color(120.0f/255.0f,97.0f/255.0f,240.0f/255.0f),
		new Color(140.0f/255.0f,50.0f/255.0f,15.0f/255.0f),
		new Color(42.0f/255.0f,178.0f/255.0f,205.0f/255.0f),
		new Color(25.0f/255.0f,179.0f/255.0f,242.0f/255.0f),
		new Color(57.0f/255.0f,117.0f/255.0f,199.0f/255.0f)};

	private LightmapData[] lightMapArray;

	public Constants.GAME_TYPE gameType;

	public bool bIsPauseState;

	public static GameStageManager GetSharedInstance()
	{
		return sharedInstance;
	}

	// Use this for initialization
	void Awake () 
	{
		gameStartTime = DateTime.Now;

		sharedInstance = this;

		Application.targetFrameRate = 60;

		// Get Game Information Storage
		GIS = GameInformationStorage.GetSharedInstance ();

		// Stage play is set up only when not multiplayer; otherwise gameType keeps its default and
		// stageData stays null, which CheckSectorEvent and CheckCharacterPositionEvent test for.
		if (GIS.GetGameType () == Constants.GAME_TYPE.STAGEGAME) {
			if (false == GIS.GetIsMultiGame ()) {
				gameType = Constants.GAME_TYPE.STAGEGAME;

				// Stored selections are zero-based; stage data and resource names use one-based
				// numbers.
				int nStageNumber = GIS.GetSelectedDungeonStage () + 1;
				int nDungeonNumber = GIS.GetSelectedDungeonIndex () + 1;

				// Get Stage Data Objects
				stageData = new GameStageDataObject ();
				stageData.Init ();
				stageData.LoadStageInformation (nStageNumber, nDungeonNumber);

				AudioManager.GetSharedInstance ().PlayBGM ("FW_InGame_Mastered");

				// Sector event 0 is in force from the start: its range becomes the current bounds
				// and it is marked used so CheckSectorEvent can clear it.
				if (0 < stageData.dictionaryStageSectorEvents.Count) {

					StageSectorEvent stageEvent = stageData.dictionaryStageSectorEvents [0];
					fPositionLimitCurrentMin = stageEvent.positionBegin;
					fPositionLimitMax = stageEvent.positionEnd;
					stageEvent.bAlreadyUsed = true;
				}
				
				string pBackgroundName = string.Empty;
				pBackgroundName = Constants.GetBackgroundNameWithDungeonAndStageNumber( nStageNumber, nDungeonNumber );
				GameObject go = (GameObject)Instantiate (Resources.Load (pBackgroundName));
				
				
				lightMapArray = LightmapSettings.lightmaps;
				// The lightmap array is cut to one slot and filled with the far map for this
				// stage, e.g. stage 2 dungeon 3 loads LightMap/Dungeon_v2-3/LightmapFar-0.
				Array.Resize (ref lightMapArray, 1);
				string lightMapName;
				lightMapName = "LightMap/Dungeon_v" + nStageNumber + "-" + nDungeonNumber + "/LightmapFar-0";
				LightmapData lightMapData = new LightmapData ();
				
				lightMapData.lightmapFar = Resources.Load (lightMapName) as Texture2D;
				lightMapData.lightmapNear = null;
				
				lightMapArray.SetValue (lightMapData, 0);
				LightmapSettings.lightmaps = lightMapArray;

				int fogArrayIndex = nStageNumber - 1;
				// Example: stage 7 gives index 6, clamped to 4 with five colours in each array.
				fogArrayIndex = Mathf.Clamp( fogArrayIndex, 0, Mathf.Min( _colorFogArray.Length, _ambientLightArray.Length ) - 1 );
				
				RenderSettings.fogColor = _colorFogArray[fogArrayIndex];
				RenderSettings.ambientLight = _ambientLightArray[fogArrayIndex];
			}
		
		} else if (GIS.GetGameType () == Constants.GAME_TYPE.WAVEGAME) {
			gameType = Constants.GAME_TYPE.WAVEGAME;
			// Wave and time attack use fixed negative stage numbers, so their resource names come
			// out like Dungeon_v-1--1.
			int nStageNumber = -1;
			int nDungeonNumber = -1;
			
			string pBackgroundName = Constants.GetBackgroundNameWithDungeonAndStageNumber( nStageNumber, nDungeonNumber );
			GameObject go = (GameObject)Instantiate (Resources.Load (pBackgroundName));
			
			// Get Stage Data Objects
			stageData = new GameStageDataObject ();
			stageData.Init ();
			stageData.LoadStageInformation (nStageNumber, nDungeonNumber);
			// The first wave's sector event is under way from the start, so clearing it opens the next wave.
			if (0 < stageData.dictionaryStageSectorEvents.Count)
				stageData.dictionaryStageSectorEvents [0].bAlreadyUsed = true;
			
			AudioManager.GetSharedInstance ().PlayBGM ("FW_InGame_Mastered");
			
			lightMapArray = LightmapSettings.lightmaps;
			Array.Resize (ref lightMapArray, 1);
			string lightMapName;
			lightMapName = "LightMap/Dungeon_v" + nStageNumber + "-" + nDungeonNumber + "/LightmapFar-0";
			LightmapData lightMapData = new LightmapData ();
			
			lightMapData.lightmapFar = Resources.Load (lightMapName) as Texture2D;
			lightMapData.lightmapNear = null;
			
			lightMapArray.SetValue (lightMapData, 0);
			LightmapSettings.lightmaps = lightMapArray;
			
			// Wave and time attack use a fixed right limit of 35 instead of a sector event's end.
			fPositionLimitMax = 35f;
		} else if (GIS.GetGameType () == Constants.GAME_TYPE.TIMEATTACK) {
			gameType = Constants.GAME_TYPE.TIMEATTACK;
			int nStageNumber = -2;
			int nDungeonNumber = -2;


			string pBackgroundName = string.Empty;
			string lightMapName = string.Empty;

			// 임시로 이벤트 타임때 특정 스테이지에서 특정 가스밤맵 적용
			if(DefineManager.Instance().GetDefine(DefineType.EventDungeon).ToString() == "true")
			{
				// The define must equal the exact string true for these names; otherwise the names
				// are built from the stage numbers as in the other modes.
				pBackgroundName = "BG/Dungeon/Dungeon_v-2--2_Event";
				lightMapName = "LightMap/Dungeon_v-2--2_Event/LightmapFar-0";
			}
			else
			{
				pBackgroundName = Constants.GetBackgroundNameWithDungeonAndStageNumber( nStageNumber, nDungeonNumber );
				lightMapName = "LightMap/Dungeon_v" + nStageNumber + "-" + nDungeonNumber + "/LightmapFar-0";
			}
			GameObject go = (GameObject)Instantiate (Resources.Load (pBackgroundName));

			stageData = new GameStageDataObject ();
			stageData.Init ();
			stageData.LoadStageInformation (nStageNumber, nDungeonNumber);
			
			AudioManager.GetSharedInstance ().PlayBGM ("FW_InGame_Mastered");
			
			lightMapArray = LightmapSettings.lightmaps;
			Array.Resize (ref lightMapArray, 1);

			LightmapData lightMapData = new LightmapData ();
			
			lightMapData.lightmapFar = Resources.Load (lightMapName) as Texture2D;
			lightMapData.lightmapNear = null;
			
			lightMapArray.SetValue (lightMapData, 0);
			LightmapSettings.lightmaps = lightMapArray;
			
			fPositionLimitMax = 35f;
		}
		
		// The play counter cycles 0 to 3: a stored 3 becomes 4 and wraps to 0. The define must
		// hold an integer string or int.Parse throws.
		int continualPlayCount = int.Parse( DefineManager.Instance().GetDefine(DefineType.ContinualPlay).ToString() );
		continualPlayCount++;
		if( continualPlayCount >= 4 )
		{
			continualPlayCount = 0;
		}
		DefineManager.Instance().SetDefine(DefineType.ContinualPlay, continualPlayCount);
		
		// The UI is spawned 2000 units up, away from the play area, and marked ready at once.
		GameObject UIGo = (GameObject)Instantiate( Resources.Load("Prefebs/3.Play/GameUI") , new Vector3( 0, 2000, 0 ), Quaternion.identity ); 
		UIGo.SetActive(true);
		bUIReady = true;

		gameObject.AddComponent<CharacterManager>();

		bCharacterReady = true;
	}
	
	void Start () {
		
	}

	public void SetLastTimeScale( float lastTimeScale )
	{
		fLastTimeScale = lastTimeScale;
	}

	public float GetLastTimeScale()
	{
		return fLastTimeScale;
	}

	public void SetPauseState( bool isPauseState )
	{
		bIsPauseState = isPauseState;
	}

	public bool GetPauseState()
	{
		return bIsPauseState;
	}


	public void SetAddingBlackSoulInGame( int value )
	{
		nBlackSoulCollection += value;
	}
	
	public int GetAddingBlackSoulInGame()
	{
		return nBlackSoulCollection;
	}

	public void StageDataLoadingCompleted()
	{
		bReadyToProcess = true;
	}

	public float GetPositionLimitMin()
	{
		return fPositionLimitMin;
	}

	public float GetPositionLimitCurrentMin()
	{
		return fPositionLimitCurrentMin;
	}

	public float GetPositionLimitMax()
	{
		return fPositionLimitMax;
	}

	public void UpdateMinimumPosition()
	{
		fPositionLimitCurrentMin = fPositionLimitMin;
	}

	void Update () {
		// Until all three ready flags are set the clock stays at zero.
		if (false == bCharacterReady || false == bUIReady || false == bReadyToProcess)
			return;

		// Time.deltaTime is scaled, so the clock also stops while PauseGame holds the time scale
		// at 0. In time attack it further waits for bIsRegenStart and stops while the player is
		// dead.
		if( GameInformationStorage.GetSharedInstance().GetGameType() != Constants.GAME_TYPE.TIMEATTACK ){
			fStageDuration += Time.deltaTime;

		} else {
			if( true == bIsRegenStart && false == CharacterManager.GetSharedInstance ().GetPlayerObject ().IsDead ()) {
				fStageDuration += Time.deltaTime;
			}
		}
	}
	
	/// <summary>
	/// Each input handler below forwards to CharacterManager and does nothing if that has no shared
	/// instance yet.
	/// </summary>
	void MoveCharacter( Vector2 vec )
	{
		if( null == CharacterManager.GetSharedInstance() )
			return ;
		
		CharacterManager.GetSharedInstance().MoveCharacter( vec );
	}
	
	void DashCharacter( Vector2 vec )
	{
		if( null == CharacterManager.GetSharedInstance() )
			return ;
		
		CharacterManager.GetSharedInstance().DashCharacter( vec );
	}
	
	void IdleAction()
	{
		if( null == CharacterManager.GetSharedInstance() )
			return ;
		
		CharacterManager.GetSharedInstance().IdleAction();
	}
	
	void Attack()
	{
		// 2F 꼬임으로인한 예외처리..
		if( null == CharacterManager.GetSharedInstance() )
			return ;
		
		CharacterManager.GetSharedInstance().Attack();
	}
	
	void AttackSpecial()
	{
		// 2F 꼬임으로인한 예외처리..
		if( null == CharacterManager.GetSharedInstance() )
			return ;
		
		CharacterManager.GetSharedInstance().AttackSpecial();
	}
	
	void Skill1()
	{
		// 2F 꼬임으로인한 예외처리..
		if( null == CharacterManager.GetSharedInstance() )
			return ;
		
		CharacterManager.GetSharedInstance().Skill1() ;
	}
	
	void Skill2()
	{
		// 2F 꼬임으로인한 예외처리..
		if( null == CharacterManager.GetSharedInstance() )
			return ;
		
		CharacterManager.GetSharedInstance().Skill2() ;
	}
	
	void Skill3()
	{
		// 2F 꼬임으로인한 예외처리..
		if( null == CharacterManager.GetSharedInstance() )
			return ;
		
		CharacterManager.GetSharedInstance().Skill3() ;
	}
	
	void Skill4()
	{
		// 2F 꼬임으로인한 예외처리..
		if( null == CharacterManager.GetSharedInstance() )
			return ;
		
		CharacterManager.GetSharedInstance().Skill4() ;
	}
	
	public GameStageDataObject GetGameStageDataObject()
	{
		return stageData;
	}

	public void PauseGame( bool pauseOn )
	{
		NL.Log ("GameStageManager PauseGame "+pauseOn);

		if (true == pauseOn) {
			Time.timeScale = 0;
		} else {
			Time.timeScale = fLastTimeScale;
		}
	}

	// 캐릭터 부활(원래 캐릭터는 태어났을 시에 UI에서 처리했으나 몬스터 부활까지 하기엔 코드가 복잡해지기때문에 게임매니저에서 따로 처리함)
	public void ContinueGame ()
	{
		NL.Log ("GameStageManager ContinueGame");

		// Order: close any open ad popup, run the UI resurrection, revive through
		// CharacterManager, then unpause, so the revived player resumes at fLastTimeScale.
		if( GameUIManager.GetSharedInstance()._adPopupManager.IsActive() )
		{
			GameUIManager.GetSharedInstance()._adPopupManager.Close();
		}

		GameUIManager.GetSharedInstance().PlayerResurrection();
		
		// 캐릭터 부활
		CharacterManager.GetSharedInstance().ContinueGame();
		
		// 게임 재개
		PauseGame(false);
	}

	/// <summary>
	/// Throws KeyNotFoundException if the group number has no stage data entry. Every listed
	/// monster in the group is hidden from navigation and, in time attack, regenerated by its list
	/// index, otherwise activated with the group recorded as the last one; the group is marked used
	/// even when no monster matches.
	/// </summary>
	public void ActivateMonsterGroup( int groupNumber )
	{
		fGroupBeginTime = Time.time;
		MonsterGroupObject monsterGroupObject = stageData.dictionaryMonsterGroupObjects [groupNumber];
		List<GameObject> MonsterList = CharacterManager.GetSharedInstance ().GetListOfMonsters ();
		for (int i = 0; i < MonsterList.Count; i++) {
			GameObject go = MonsterList [i];
			EnemyObject monster = go.GetComponent<EnemyObject> ();
				
			if (monster.GetGroupNumber () == groupNumber) {
				GameUIManager.GetSharedInstance ().SetNaviActive (false);
				if( GameInformationStorage.GetSharedInstance().GetGameType() == Constants.GAME_TYPE.TIMEATTACK )
				{
					CharacterManager.GetSharedInstance ().RegenMonsterInTimeAttack (i);
				}else{
					monster.ActivateMonster ();
					GameInformationStorage.GetSharedInstance().SetLastMonsterGroup( groupNumber );
				}
			}
		}
		monsterGroupObject.bAlreadyUsed = true;
	}

	/// <summary>
	/// Finds the first used, uncleared sector event whose clear group matches, marks it cleared and
	/// opens the next index. Example: events 0 to 2 with event 0 clearing on group 3; calling with
	/// 3 clears event 0 and opens event 1. With no match the loop leaves i at Count, the increment
	/// pushes it past the end and nothing opens.
	/// </summary>
	public void CheckSectorEvent( int groupNumber )
	{

		if (stageData == null)
			return;

		int i;

		// Events are read by index 0 to Count-1, so their keys must run contiguously from 0.
		for( i = 0; i < stageData.dictionaryStageSectorEvents.Count; i++ )
		{
		
			StageSectorEvent stageEvent = stageData.dictionaryStageSectorEvents[i];

			if( true == stageEvent.bAlreadyUsed && false == stageEvent.bCleared )
			{

				if( groupNumber == stageEvent.nClearGroup  ){
					stageEvent.bCleared = true;
					break;
				}
			}
		}

		i++;
		if( stageData.dictionaryStageSectorEvents.Count > i ){

			StageSectorEvent stageEvent = stageData.dictionaryStageSectorEvents[i];
			stageEvent.bAlreadyUsed = true;


			// Waves only show the wave banner; other modes move the bounds, with the new minimum
			// applied to the current minimum only through UpdateMinimumPosition.
			if( GameInformationStorage.GetSharedInstance ().GetGameType () == Constants.GAME_TYPE.WAVEGAME ) {
				GameUIManager.GetSharedInstance().RunWaveInfoAction();
			} else {

				fPositionLimitMax = stageEvent.positionEnd;
				fPositionLimitMin = stageEvent.positionBegin;
			}
		}
	}

	public void MonstersAreAllDead ()
	{
		// Play time is stored truncated, e.g. 83.7 seconds becomes 83.
		GameInformationStorage.GetSharedInstance().SetGameTime( (int)fStageDuration );

		GameUIManager.GetSharedInstance().ProcessStageClear();

		return ;
	}
	
	public int GetIntegerPlayingTime()
	{
		return (int)fStageDuration;
	}

	public double GetDoublePlayingTime()
	{
		return fStageDuration;
	}

	public DateTime GetGameStartTime()
	{
		return gameStartTime;
	}

	float GetPlayingFloatTime()
	{
		return fStageDuration;
	}

	public string GetRemainGameTimeStr() {

		string strMillisecond;


		if( true == GameUIManager.GetSharedInstance().GetIsGameOver() )
			return string.Empty;

		TimeSpan remainTimeObject;

		// Remaining time is 120 seconds minus the play clock, e.g. 83.5 played leaves 36.5, which
		// formats as 0:36:50 after the prefix.
		if( false == bIsRegenStart ){
			remainTimeObject = gameStartTime.AddSeconds( 120 ) - gameStartTime.AddSeconds( 0 );
		}else{
			remainTimeObject = gameStartTime.AddSeconds( 120 ) - gameStartTime.AddSeconds( GetPlayingFloatTime( ) );
		}

		// Keeps the first two digits of the millisecond value: 456 gives 45, and 0 becomes 00
		// further down.
		strMillisecond = (remainTimeObject.Milliseconds.ToString().Length > 2 ? remainTimeObject.Milliseconds.ToString().Remove(2) : remainTimeObject.Milliseconds.ToString());

		// Seconds under 10 get a leading zero, e.g. 5 shows as :05.
		string strSecond = (int.Parse(remainTimeObject.Seconds.ToString()) < 10 ? ":0" : ":");
	
		// At or below zero with the player alive, the game is flagged over, every monster is set
		// dead with a random death animation and the stage clear runs; the game over flag makes
		// later calls return empty at the top, so this runs once.
		if ( remainTimeObject.TotalSeconds <= 0 ) {

			if( false == CharacterManager.GetSharedInstance().GetPlayerObject().IsDead() ){
				GameUIManager.GetSharedInstance().SetIsGameOver( true );

				List<GameObject> MonsterList = CharacterManager.GetSharedInstance ().GetListOfMonsters ();
				for (int i = 0; i < MonsterList.Count; i++) {
					MonsterList[i].GetComponent<EnemyObject>().SetCharacterStateToDie();
					MonsterList[i].GetComponent<EnemyObject>().gameObject.GetComponent<Animation>().CrossFade(Constants.GetRandomSelectedOption(MonsterList[i].GetComponent<Animation>() ,  "death_01" , "death_02" , "death_01"));
				}

				MonstersAreAllDead();

			}

			return string.Empty;
		}

		strMillisecond = (strMillisecond == "0" ? "00" : strMillisecond);

		return "[f0ebdc]" + remainTimeObject.Minutes + strSecond + remainTimeObject.Seconds + ":" + strMillisecond;
	}	

	/// <summary>
	/// Walks position events in index order; an event's index is also the monster group it starts.
	/// Once the player's x passes an unused event, group i-1 must be all dead, otherwise the method
	/// returns without checking later events.
	/// </summary>
	public void CheckCharacterPositionEvent()
	{
		if (stageData == null)
			return;
		
		Dictionary<int, CharacterEventPosition> characterPositionEvents = stageData.dictionaryCharacterEventPositions;
		for( int i = 0; i < characterPositionEvents.Count; i++ )
		{
			CharacterEventPosition characterEventPosition = characterPositionEvents[i];
			if( ! characterEventPosition.bAlreadyUsed )
			{
				if( CharacterManager.GetSharedInstance().GetPlayerGameObject().transform.position.x > characterEventPosition.position.x )
				{
					
					if( 0 < i )
					{
						if( ! CharacterManager.GetSharedInstance().AreMonstersAllDeadInGroup(i-1) )
						{
							// 플레이어가 포지션을 지났으나 그전그룹 몬스터가 모두 죽지 않았으면 처리되지 않는다.
							return ;
						}
					}
					
					characterEventPosition.bAlreadyUsed = true;

					
					// Time attack activates only group 0 here and starts its clock at that point;
					// other modes activate each group as its position is passed.
					if( GameInformationStorage.GetSharedInstance().GetGameType() != Constants.GAME_TYPE.TIMEATTACK || 0 == i )
					{
						ActivateMonsterGroup( i );
					}

					if (GameInformationStorage.GetSharedInstance().GetGameType() == Constants.GAME_TYPE.TIMEATTACK && 0 == i) {
						bIsRegenStart = true;
					}

					Resources.UnloadUnusedAssets(); // 지나간 포지션 메모리 해제

				}
			}
		}
	}


	/// <summary>
	/// Uses potion slot 0 only when at least one remains and HP is below max; the stored count
	/// drops before healing.
	/// </summary>
	public void UseHPPotion()
	{
		PlayerObject playerObject = CharacterManager.GetSharedInstance().GetPlayerObject();
		int numberOfPortion = GameInformationStorage.GetSharedInstance().GetNumberOfPotions(0);
		if( 0 < numberOfPortion && playerObject.GetHP() < playerObject.GetHPMax() ){
			
			GameInformationStorage.GetSharedInstance().SetNumberOfPotions(0, numberOfPortion - 1);
			CharacterManager.GetSharedInstance().UseHPPotion();
		}	
	}

	/// <summary>
	/// Returns the Time.time stamp from ActivateMonsterGroup; subtract it from Time.time for
	/// elapsed time.
	/// </summary>
	public float GetGroupTime()
	{
		return fGroupBeginTime;
	}
}
