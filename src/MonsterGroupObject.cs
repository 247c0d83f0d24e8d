/*
 * Holds one stage's spawn and scene data and fills it from an XML text asset in Resources. Init
 * creates the five empty dictionaries and must run before LoadStageInformation, which would
 * otherwise hit null dictionaries. LoadStageInformation picks a file and walks its Stage{subStage}
 * elements. It stores monsters under running indices and gathers those indices per group, adds
 * sector events, event and regen positions, and overwrites the spawn position, fog, ambient light
 * and BGM name. It then tells GameStageManager that loading is done. The three Is… getters return
 * an entry while its used or cleared flag is false, and null once it is set.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
/// <summary>
/// Plain holder for a renderer together with the rim colour, rim power and shader values kept
/// alongside it.
/// </summary>
public class SkinnedMeshRendererWithRimColor
{
	public Renderer	  _renderer;
	public Color _rimColor;
	public float _rimPower;
	public Shader _shader;	
}
/// <summary>
/// One monster entry built from a MonsterObject XML element; a field left at its -1 default means
/// the matching attribute was absent.
/// </summary>
public class MonsterObject
{
	public string stringName 		= string.Empty;
	public int    nGroupNumber;
	public int    nType;
	/// <summary>
	/// Stays 0 unless the element carries a boss attribute.
	/// </summary>
	public int    nBoss;
	public int    nConcept    = -1;	//< 컨셉(딜러, 탱커, 서포터, 마법사)
	/// <summary>
	/// Kept at 1.0 only in time attack mode when the element has no level attribute; the other
	/// modes always compute a level.
	/// </summary>
	public float  fLevel      =  1.0f;
	public int    nStand      = -1;
	public int    nPercent    = -1;	//< 확률
	public int    nEventId    = -1;	//< 이벤트 출현몹
	public string stringStyleType = "A";	// A는 기본값, B는 부활하는 몬스터
	public int    nSpawnEffect = -1;	// 몬스터 등장 이펙트
	public float  fSpawnEffectTime = 0;
	public int    nDeathEffect = -1;	// 몬스터 사망 이펙트
	public float  fDeathEffectTime = 0;
	public bool	  bCaptureMonster = false;
	/// <summary>
	/// Parsed from a "x y z" attribute with invariant culture.
	/// </summary>
	public Vector3 position;
	//! 스테이지 시작후 지정한 시간 만큼 지나면 이 몬스터 그룹은 강제로 소환(Spawn)
	public float  fTime = -1.0f;
}

//! 몬스터 그룹에 대한 정보
public class MonsterGroupObject
{
	public int			nGroupNumber;		//< 몬스터 그룹 ID
	public float		fTimeStart;			//< 시작 시간
	public float		fDuration;			//< 몬스터 생성 길이 속도
	/// <summary>
	/// Holds keys into GameStageDataObject.dictionaryMonsterObjects, not the monsters themselves;
	/// it is null until Init runs.
	/// </summary>
	public List<int>	listMonsters;
	
	//! 몬스터 그룹이 이미 생성 되었는지 확인하기 위한 Position
	public bool			bAlreadyUsed;	
	
	// init
	public void Init()
	{
		listMonsters = new List<int>();
	}
}

//! 배경으로 설치해논 Collider Event
//! 남은 몬스터 개수를 건수로 이벤트 

public class StageSectorEvent
{
	//! 지정한 그룹의 몬스터를 다 잡았을 때만 지나갈 수 있음.
	public float 	positionBegin;
	/// <summary>
	/// Monster group number read from the cleargroup attribute.
	/// </summary>
	public int   	nClearGroup;
	/// <summary>
	/// Once true, IsStageSectorEventCleared returns null for this event.
	/// </summary>
	public bool  	bCleared;
	//! 스테이지 시작 위치부터 끝까지의 영역의 100%를 의미함
	public float	positionEnd		= 100f;
	//! 이 이벤트 영역이 이미 지나갔는지 확인하기 위한 Position
	public bool		bAlreadyUsed	= false;
}

/// <summary>
/// Position keyed by the group attribute in dictionaryCharacterEventPositions.
/// </summary>
public class CharacterEventPosition
{
	public Vector3 position;
	/// <summary>
	/// Once true, IsCharacterEventPositionUsed returns null for this entry.
	/// </summary>
	public bool    bAlreadyUsed;
}
/// <summary>
/// Position keyed by the positionNum attribute; it is read only from
/// CharacterRegenPositionAtTimeAttack elements.
/// </summary>
public class CharacterRegenPositionAtTimeAttack
{
	public Vector3 position;
}

//! 스테이지별로 변화하는 스테이지에 대한 정보
//! 예: 몬스터 정보는 스테이지마다 다를 수 있다.
public class GameStageDataObject
{
	//! 몬스터 정보
	public Dictionary<int, MonsterObject>		dictionaryMonsterObjects 	  = null;
	//! 몬스터 그룹 정보 
	public Dictionary<int, MonsterGroupObject>	dictionaryMonsterGroupObjects = null;
	//! StageSectorEvent 정보
	public Dictionary<int, StageSectorEvent>	dictionaryStageSectorEvents	= null;
	//! CharacterEventPosition 정보
	public Dictionary<int, CharacterEventPosition>	dictionaryCharacterEventPositions		= null;
	//! CharacterRegenPositionAtTimeAttack 정보
	public Dictionary<int, CharacterRegenPositionAtTimeAttack>	dictionaryCharacterRegenPositionsAtTimeAttack		= null;
	//! 캐릭터 생성될 best position
	public Vector3								positionSpawnPlayer		= Vector3.zero;
	//! Stage에서 Fog는 보이는 색
	public Color								colorFog				= new Color( 152f / 255f, 36f / 255f, 1f / 255f , 1f );
	//! Ambient는 평상시 라이트
	public Color								ambientLight			= new Color( 152f/255f, 36f/255f, 1f/255f, 1f);
	//! BGMName
	public string 								stringBGMName			= null;
	
	/// <summary>
	/// Replaces every dictionary, so calling it again discards previously loaded stage data and
	/// restarts the monster indices at 0.
	/// </summary>
	public void Init ()
	{
		dictionaryMonsterObjects = new Dictionary<int, MonsterObject>();
		dictionaryMonsterGroupObjects = new Dictionary<int, MonsterGroupObject>();
		dictionaryStageSectorEvents = new Dictionary<int, StageSectorEvent>();
		dictionaryCharacterEventPositions    = new Dictionary<int, CharacterEventPosition>();
		dictionaryCharacterRegenPositionsAtTimeAttack = new Dictionary<int, CharacterRegenPositionAtTimeAttack>();
	}
	
	//! 스테이지 파일로부터 스테이지 정보를 가져옴.
	public void LoadStageInformation(int stage, int subStage)
	{
		string stringFileName   = string.Empty;
		
		// The define is compared as the text "true"; when it matches, stage and subStage are not
		// used in the path, which becomes "StageInformation/stage-2_-2_Event".
		if(DefineManager.Instance().GetDefine(DefineType.EventDungeon).ToString() == "true"){
			stringFileName = "StageInformation/stage" + "-2" + "_" + "-2" + "_Event";
		}else
			stringFileName   = "StageInformation/stage" + stage + "_" + subStage;

		// Resources.Load returns null when no asset exists at the path, which is what triggers the
		// fallback below.
		TextAsset textAssetDataFile = (TextAsset)Resources.Load(stringFileName);
		//! 만약 해당 스테이지 파일이 없는 경우(즉, 마지막 스테이지보다 큰 경우)
		if(null == textAssetDataFile)
		{
			stringFileName   = "StageInformation/stage1_1";
			textAssetDataFile = (TextAsset)(Resources.Load(stringFileName));
		}

		//! XML관련 처리
		System.Xml.XmlDocument xmlDocument = new System.Xml.XmlDocument();
		xmlDocument.LoadXml (textAssetDataFile.text);
		// The element name still comes from subStage even in the event dungeon case, e.g. subStage
		// 3 reads "Stage3".
		stringFileName   = "Stage" + subStage;
		//! Xml의 해당 스테이지를 읽어옴
		System.Xml.XmlNodeList xmlStageNodes = xmlDocument.GetElementsByTagName (stringFileName);
		// Every matching element is processed and its entries accumulate in the same dictionaries.
		foreach (System.Xml.XmlNode xmlElement in xmlStageNodes)
		{
			//! 해당 스테이지 정보를 읽음
			System.Xml.XmlNodeList xmlChildNodes = xmlElement.ChildNodes;		
			foreach (System.Xml.XmlNode xmlChild in xmlChildNodes)
			{
				//! MonsterObject 정보를 채움
				if(xmlChild.Name.Equals("MonsterObject"))
				{
					MonsterObject monsterObject = new MonsterObject();
					// group, position and name are read without null checks, so each MonsterObject
					// element must carry all three.
					int nGroupNumber = int.Parse(xmlChild.Attributes["group"].Value);
					monsterObject.nGroupNumber = nGroupNumber;
					string [] positions = xmlChild.Attributes["position"].Value.Split(" ".ToCharArray());
					// Split uses single spaces, so "1.5 0 2" gives three parts; invariant culture
					// keeps "." as the decimal point whatever the device locale is.
					Vector3   position	= new Vector3(float.Parse(positions[0], CultureInfo.InvariantCulture), float.Parse(positions[1], CultureInfo.InvariantCulture), float.Parse(positions[2], CultureInfo.InvariantCulture));
					monsterObject.position = position;

					string stringName		= xmlChild.Attributes["name"].Value;
					monsterObject.stringName = stringName;

					// 스테이지 레벨.
					if( Constants.GAME_TYPE.TIMEATTACK == GameInformationStorage.GetSharedInstance().GetGameType() )
					{
						if( null != xmlChild.Attributes["level"] )
						{
							float fLevel		= float.Parse(xmlChild.Attributes["level"].Value, CultureInfo.InvariantCulture);
							monsterObject.fLevel	= fLevel;
						}
					}
					else
					{
						// Only time attack reads a level from XML; wave and normal games derive it
						// as below.
						if( Constants.GAME_TYPE.WAVEGAME == GameInformationStorage.GetSharedInstance().GetGameType() )
						{
							// Level grows linearly with the group number: group 3 yields
							// waveLevelBaseVal + 3 * waveLevelMultipleVal.
							monsterObject.fLevel = Constants.waveLevelBaseVal + Constants.waveLevelMultipleVal * nGroupNumber;
						}
						else
						{
							// Flattens stage and substage at nine substages per stage, e.g. stage
							// 2 subStage 4 asks for level index 13.
							monsterObject.fLevel = GameInformationStorage.GetSharedInstance().GetStageLevel( (stage-1)*9 + subStage );
						}
					}
					if(null != xmlChild.Attributes.GetNamedItem("boss"))
					{
						int nBoss = int.Parse(xmlChild.Attributes["boss"].Value);
						monsterObject.nBoss = nBoss;
					}
					if(null != xmlChild.Attributes["SpawnEffect"])
					{
						int nEffect = int.Parse(xmlChild.Attributes["SpawnEffect"].Value);
						monsterObject.nSpawnEffect = nEffect;
						
						// The effect time is read only when SpawnEffect is present; otherwise it
						// stays 0.
						if(null != xmlChild.Attributes["SpawnEffectTime"])
						{
							float fEffectTime = float.Parse(xmlChild.Attributes["SpawnEffectTime"].Value, CultureInfo.InvariantCulture);
							monsterObject.fSpawnEffectTime = fEffectTime;
						}
					}
					if(null != xmlChild.Attributes["DeathEffect"])
					{
						int nEffect = int.Parse(xmlChild.Attributes["DeathEffect"].Value);
						monsterObject.nDeathEffect = nEffect;
						
						if(null != xmlChild.Attributes["DeathEffectTime"])
						{
							float fEffectTime = float.Parse(xmlChild.Attributes["DeathEffectTime"].Value, CultureInfo.InvariantCulture);
							monsterObject.fDeathEffectTime = fEffectTime;
						}
					}
					if(null != xmlChild.Attributes["CaptureMonster"])
					{
						int nCapture = int.Parse(xmlChild.Attributes["CaptureMonster"].Value);
						// Only the value 1 sets the flag; any other integer leaves it false.
						monsterObject.bCaptureMonster = ( nCapture == 1 ) ? true : false;
					}					
					if(null != xmlChild.Attributes["percent"])
					{
						int nPercent = int.Parse(xmlChild.Attributes["percent"].Value);
						monsterObject.nPercent = nPercent;
					}
					// For stage -2 every monster gets time 0 and any time attribute is ignored.
					if(stage == -2)
					{
						monsterObject.fTime = 0;
					}
					else
					{
						//! Attributes안에 시간 정보가 명시되어 있으면 강제 소환 시간으로 지정
						if(null != xmlChild.Attributes["time"])
						{
							float fTime = float.Parse(xmlChild.Attributes["time"].Value, CultureInfo.InvariantCulture);
							monsterObject.fTime = fTime;
						}
					}
					
					if(null != xmlChild.Attributes["type"])
					{
						int nType = int.Parse(xmlChild.Attributes["type"].Value);
						monsterObject.nType = nType;
					}
					if(null != xmlChild.Attributes["concept"])
					{
						int nConcept = int.Parse(xmlChild.Attributes["concept"].Value);
						monsterObject.nConcept = nConcept;
					}
					
					if(null != xmlChild.Attributes["stand"])
					{
						int nStand = int.Parse(xmlChild.Attributes["stand"].Value);
						monsterObject.nStand = nStand;
					}
					if(null != xmlChild.Attributes["eventid"])
					{
						int nEventId = int.Parse(xmlChild.Attributes["eventid"].Value);
						monsterObject.nEventId = nEventId;
					}
					if(null != xmlChild.Attributes["styletype"])
					{
						monsterObject.stringStyleType = xmlChild.Attributes["styletype"].Value;
					}
					MonsterGroupObject monsterGroupObject = null;
					if(true == dictionaryMonsterGroupObjects.ContainsKey(nGroupNumber))
					{
						monsterGroupObject = dictionaryMonsterGroupObjects[nGroupNumber];
					}
					if(null == monsterGroupObject)
					{
						//! 해당 그룹이 맵에 없으면 새로 생성
						monsterGroupObject = new MonsterGroupObject();
						monsterGroupObject.Init();
						monsterGroupObject.nGroupNumber = nGroupNumber;
					}
					// The monster's key is the dictionary's Count before insertion, so monsters
					// get 0, 1, 2… in document order; the index must go into the group list before
					// Add, because Add raises Count.
					monsterGroupObject.listMonsters.Add(dictionaryMonsterObjects.Count);
					dictionaryMonsterObjects.Add(dictionaryMonsterObjects.Count, monsterObject);
					
					// For an existing group this reassigns the same reference; only a new group
					// actually needs the Add.
					if(dictionaryMonsterGroupObjects.ContainsKey(nGroupNumber))
					{
						//! 해당 그룹이 맵에 있으면 갱신
						dictionaryMonsterGroupObjects[nGroupNumber] = monsterGroupObject;
					}
					else
					{
						dictionaryMonsterGroupObjects.Add(nGroupNumber, monsterGroupObject);     
					}
				}
				//! StageSectorEvent 정보를 채움
				else if(xmlChild.Name.Equals("StageSectorEvent"))
				{
					// Only the first space-separated number of begin and end is used.
					int nClearGroup = int.Parse(xmlChild.Attributes["cleargroup"].Value);					
					string [] beginPositions = xmlChild.Attributes["begin"].Value.Split(" ".ToCharArray());
					string [] endpostions    = xmlChild.Attributes["end"].Value.Split(" ".ToCharArray());
					
					float fPositionBegin      = float.Parse(beginPositions[0], CultureInfo.InvariantCulture);
					float fPositionEnd      = float.Parse(endpostions[0], CultureInfo.InvariantCulture);
					
					// Orders the bounds so begin ≤ end, e.g. begin 80 and end 20 become 20 to 80.
					if(fPositionBegin>fPositionEnd){
						float temp = fPositionBegin;
						fPositionBegin=fPositionEnd;
						fPositionEnd=temp;
					}
					
					StageSectorEvent stageSectorEvent = new StageSectorEvent();
					stageSectorEvent.nClearGroup 		= nClearGroup;
					stageSectorEvent.positionBegin		= fPositionBegin;
					stageSectorEvent.positionEnd      = fPositionEnd;
					
					// Sector events are keyed by load order (0, 1, 2…), not by their clear group.
					dictionaryStageSectorEvents.Add(dictionaryStageSectorEvents.Count, stageSectorEvent);
				}
				//! CharacterEventPosition 정보를 채움
				else if(xmlChild.Name.Equals("CharacterEventPosition"))
				{
					
					CharacterEventPosition characterEventPosition = new CharacterEventPosition();
					string [] position = xmlChild.Attributes["position"].Value.Split(" ".ToCharArray());
					Vector3   positionEvent   = new Vector3(float.Parse(position[0], CultureInfo.InvariantCulture), float.Parse(position[1], CultureInfo.InvariantCulture), float.Parse(position[2], CultureInfo.InvariantCulture));
					int nGroup = int.Parse(xmlChild.Attributes["group"].Value);
					
					characterEventPosition.position = positionEvent;
					
					// Dictionary.Add throws ArgumentException if two elements share a group
					// number.
					dictionaryCharacterEventPositions.Add(nGroup, characterEventPosition);                        
				}
				//! CharacterRegenPositionAtTimeAttack 정보를 채움
				else if(xmlChild.Name.Equals("CharacterRegenPositionAtTimeAttack"))
				{
					
					CharacterRegenPositionAtTimeAttack characterRegenPositionAtTimeAttack = new CharacterRegenPositionAtTimeAttack();
					string [] position = xmlChild.Attributes["position"].Value.Split(" ".ToCharArray());
					Vector3   positionCharacterRegenPositionAtTimeAttack   = new Vector3(float.Parse(position[0], CultureInfo.InvariantCulture), float.Parse(position[1], CultureInfo.InvariantCulture), float.Parse(position[2], CultureInfo.InvariantCulture));
					int nPositionNum = int.Parse(xmlChild.Attributes["positionNum"].Value);
					
					characterRegenPositionAtTimeAttack.position = positionCharacterRegenPositionAtTimeAttack;
					
					// A repeated positionNum throws the same way as a repeated group above.
					dictionaryCharacterRegenPositionsAtTimeAttack.Add(nPositionNum, characterRegenPositionAtTimeAttack);                        
				}
				//! Player에서 시작하는 위치를 채움
				else if(xmlChild.Name.Equals("CharacterSpawnPosition"))
				{
					string [] positions 	 = xmlChild.Attributes["position"].Value.Split(" ".ToCharArray());
					// A later CharacterSpawnPosition element overwrites an earlier one.
					positionSpawnPlayer = new Vector3(float.Parse(positions[0], CultureInfo.InvariantCulture), float.Parse(positions[1], CultureInfo.InvariantCulture), float.Parse(positions[2], CultureInfo.InvariantCulture));
				}
				//! Fog Color
				else if(xmlChild.Name.Equals("FogColor"))
				{
					string [] positions		 = xmlChild.Attributes["color"].Value.Split(" ".ToCharArray());
					// Expects four components r g b a; Unity colours use 0–1, so 0.6 stands for
					// about 152/255.
					colorFog				 = new Color(float.Parse(positions[0], CultureInfo.InvariantCulture), float.Parse(positions[1], CultureInfo.InvariantCulture), float.Parse(positions[2], CultureInfo.InvariantCulture), float.Parse(positions[3], CultureInfo.InvariantCulture));
				}
				//! World light
				else if( xmlChild.Name.Equals( "AmbientLight" ) )
				{
					string [] positions		 = xmlChild.Attributes["color"].Value.Split(" ".ToCharArray());
					ambientLight			 = new Color(float.Parse(positions[0], CultureInfo.InvariantCulture), float.Parse(positions[1], CultureInfo.InvariantCulture), float.Parse(positions[2], CultureInfo.InvariantCulture), float.Parse(positions[3], CultureInfo.InvariantCulture));
				}
				//! BGMName
				else if( xmlChild.Name.Equals( "BGM" ) )
				{
					// Stays null when the file has no BGM element.
					stringBGMName			 = xmlChild.Attributes["name"].Value;
				}
				
			}
		}
		// Runs after all elements are parsed, even if no Stage element matched.
		GameStageManager.GetSharedInstance().StageDataLoadingCompleted();
	}

	//! 지정한 몬스터 그룹 정보를 얻음. 이미 사용된 그룹이면 null을 리턴.
	public MonsterGroupObject IsMonsterGroupObjectUsed(int groupNumber)
	{    
		// The dictionary indexer throws KeyNotFoundException for a group that was never loaded,
		// rather than returning null.
		MonsterGroupObject objectReturn	= dictionaryMonsterGroupObjects[groupNumber];
		if(false == objectReturn.bAlreadyUsed)
		{
			return objectReturn;
		}
		return null;
	}
	
	//! 지정한 StageSectorEvent 정보를 얻음. 이미 클리어된 경우 null을 리턴.
	public StageSectorEvent IsStageSectorEventCleared(int groupNumber)
	{    
		// The key is the sector event's load-order index, not its cleargroup value.
		StageSectorEvent objectReturn	= dictionaryStageSectorEvents[groupNumber];
		if(false == objectReturn.bCleared)
		{
			return objectReturn;
		}
		return null;
	}
	
	//! 캐릭터 이벤트 발생시 순간 이동할 위치
	public CharacterEventPosition IsCharacterEventPositionUsed(int groupNumber)
	{
		// Keyed by the group attribute; an unknown key throws like the getters above.
		CharacterEventPosition objectReturn	= dictionaryCharacterEventPositions[groupNumber];
		if(false == objectReturn.bAlreadyUsed)
		{
			return objectReturn;
		}
		return null;
	}
	
	//! 타임어택용 몬스터 위치 정보
	public Dictionary<int, CharacterRegenPositionAtTimeAttack> GetTimeAttackMonsterPositionDictionary()
	{
		// Returns the live dictionary, so a caller's changes alter this object's data.
		return dictionaryCharacterRegenPositionsAtTimeAttack;
	}	
}
