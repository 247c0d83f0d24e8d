/*
 * Sets up and runs the characters of one stage: two player heroes the user swaps between, their
 * angel companions, the stage's monsters, and in multiplayer games a remote opponent. Awake builds
 * all of these from GameInformationStorage and from the stage data held by GameStageManager. After
 * that, input handlers pass moves, attacks and skills to whichever hero is current. A monster
 * stays in one list from load until it dies. MonsterIsDead then removes it and decides what comes
 * next: in time-attack games it respawns waiting monsters, and otherwise it opens the next sector
 * or starts a boss cutscene. Update counts down skill cool-downs and moves the AudioManager
 * object, and other scripts reach this instance through GetSharedInstance once Awake has run.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using RallaDorNetworks;

public class CharacterManager : MonoBehaviour
{
    /// <summary>
    /// Heroes by slot: key 0 is the user's chosen character type and key 1 is the other type. Both
    /// stay instantiated for the whole stage, so SwapPlayers only hides one and shows the other.
    /// </summary>
    private Dictionary<int, GameObject> dictionaryPlayers;
    /// <summary>
    /// The current hero's GameObject. SwapPlayers updates it together with objectPlayer, and every
    /// input method acts on objectPlayer.
    /// </summary>
    private GameObject gameObjectPlayer;
    private PlayerObject objectPlayer;
    /// <summary>
    /// Key into dictionaryPlayers for the current hero; Update reads it every frame.
    /// </summary>
    private int nCurrentPlayer = 0;
    /// <summary>
    /// Angel that follows the hero named Player1, while angelSecond follows Player2 or Friend.
    /// After a swap only one of them is active.
    /// </summary>
    private Angel angelFirst;
    private Angel angelSecond;
    /// <summary>
    /// Last time-attack spawn point handed out by GetRegenMonsterPosisionIndex. It starts at 0, so
    /// the first call returns 1 when there are at least two points.
    /// </summary>
    private int nRegenPosIndex;
    /// <summary>
    /// Monsters still alive, in stage-data order; null until InitMonsters runs. MonsterIsDead
    /// removes entries, so after the first kill a list index no longer matches the monster's ID.
    /// </summary>
    private List<GameObject> listMonsters = null;
    /// <summary>
    /// Time-attack monsters whose spawn effect has already played but which are still inactive
    /// during their delay. MonsterIsDead skips them, so no second coroutine is started for them.
    /// </summary>
    private List<GameObject> listRegenPendingMonsters = new List<GameObject>();
    /// <summary>
    /// Downward ray and its hit result, shared by GetSafeCharacterPosition and CheckRaycast. Each
    /// call overwrites the origin, while the direction stays the Vector3.down set in Awake.
    /// </summary>
    private Ray rayCharacter;
    private RaycastHit hitPoint;
    /// <summary>
    /// Holds the group number of the cleared group that led into the boss cutscene, not a monster
    /// ID.
    /// </summary>
    private int lastKilledMonsterBeforeBoss;
    private bool bBeNotMovingBeforeBossScene = false;
    /// <summary>
    /// Set only when GIS reports a multiplayer game; SetEnemyPlayerTransform moves it.
    /// </summary>
    private GameObject gameObjectEnemyPlayer = null;
    private GameInformationStorage GIS;

    /// <summary>
    /// The stage's initial monster count as read in InitMonsters; kills do not lower it.
    /// </summary>
    private int _monsterCounter = 0;
    public CharacterManager()
    {

    }

    /// <summary>
    /// Remaining cool-down seconds for the three skills of the Player1 hero, and in the next array
    /// for the other hero. The -1 set in Awake means the skill is not cooling down.
    /// </summary>
    private float[] skillCoolTimeCounterFirstPlayer = new float[3];
    private float[] skillCoolTimeCounterSecondPlayer = new float[3];

    /// <summary>
    /// Set in Awake, so GetSharedInstance returns null before this component wakes, and a later
    /// instance replaces an earlier one.
    /// </summary>
    static private CharacterManager sharedInstance = null;
    public static CharacterManager GetSharedInstance()
    {
        return sharedInstance;
    }
    // Use this for initialization
    void Awake()
    {
        sharedInstance = this;

        GIS = GameInformationStorage.GetSharedInstance();

        rayCharacter = new Ray(Vector3.zero, Vector3.down);

        // -1 marks each skill as ready; Update only counts down values above zero.
        for (int i = 0; i < 3; ++i)
        {
            skillCoolTimeCounterFirstPlayer[i] = -1;
            skillCoolTimeCounterSecondPlayer[i] = -1;
        }

        // Heroes are created before monsters and the enemy player. The GIS player slots, and the
        // UI faces when the UI manager exists, are filled during this call.
        InitCharacters();
        InitMonsters();

        if (GIS.GetIsMultiGame() == true)
        {
            gameObjectEnemyPlayer = CreateEnemyPlayerWithType();
        }

        // The kill count and the best combo and damage values are cleared after setup, so each
        // stage counts from zero.
        GIS.ResetNumberOfMonstersKilled();
        GIS.SetDamagedCnt(true);

        GIS.SetBestComboCnt(0, true);
        GIS.SetBestDamage(0, true);
    }

    /// <summary>
    /// Loads a hero prefab by type, using Amos for unknown types, places it at the stage's spawn
    /// point or at the origin, and configures it from GIS. Names follow the ID: 0 gives Player1, 1
    /// gives Player2 and anything else gives Friend. Those names drive SwapPlayers and the
    /// cool-down arrays. The GameObject is returned inactive.
    /// </summary>
    private GameObject CreatePlayerWithType(int characterType, int characterID)
    {
        string path;
        switch (characterType)
        {
            case (int)DefineManager.CharacterType.AMOS:
                {
                    path = "Characters/Amos";
                }
                break;

            case (int)DefineManager.CharacterType.ANDRA:
                {
                    path = "Characters/Andra";
                }
                break;

            default:
                {
                    path = "Characters/Amos";
                }
                break;
        }

        GameObject characterObject = (GameObject)Instantiate(Resources.Load(path));
        if (GameStageManager.GetSharedInstance().GetGameStageDataObject() == null)
        {
            characterObject.transform.position = Vector3.zero;
        }
        else
        {
            characterObject.transform.position = GameStageManager.GetSharedInstance().GetGameStageDataObject().positionSpawnPlayer;
        }
        characterObject.SetActive(false);
        PlayerObject playerObject = characterObject.GetComponent<PlayerObject>();
        playerObject.InitCharacterWithTypeAndID(characterType, characterID);
        playerObject.SetPositionTarget(characterObject.transform.position);
        playerObject.SetCharacterName((characterID == 0) ? "Player1" : (characterID == 1) ? "Player2" : "Friend");
        playerObject.SetActive(true);
        playerObject.SetIsEnemyPlayer(false);

        // Stats, skills and the GIS first/second registration follow the character type, not the
        // ID: Amos always registers as the first player and Andra as the second. A type that
        // matches neither case gets a model but no stats, skills or angel.
        switch (characterType)
        {
            case (int)DefineManager.CharacterType.AMOS:
                {
                    CharacterInformation amos = GIS.GetCharacterInformation(CharacterType.AMOS);
                    // The weapon argument is the equipped weapon index, followed by that index's
                    // entry of the weapon list. Amos passes the equipped angel in the slot where
                    // Andra passes the current pet type.
                    playerObject.SetCharacterStats(amos.nAttack, amos.nHP, amos.nEvasion, amos.nCritical, amos.nCriticalDamage, GIS.GetEuipmenetWeapon(CharacterType.AMOS), GIS.GetWeaponList(CharacterType.AMOS)[GIS.GetEuipmenetWeapon(CharacterType.AMOS)], GIS.GetEuipmenetAngel(), (int)DefineManager.Instance().GetDefine(DefineType.SkinsAmosCharacter));
                    playerObject.SetNickname(GIS.GetUserRalladorNickname());
                    playerObject.InitSkillCoolTime(GIS.GetAmosSkillList()[0], GIS.GetAmosSkillList()[1], GIS.GetAmosSkillList()[2]);
                    GIS.SetFristPlayerSkills(GIS.GetAmosSkillList()[0], GIS.GetAmosSkillList()[1], GIS.GetAmosSkillList()[2]); // For Causion: multi
                    GIS.SetPlayerFirst(playerObject);

                    // The hero with ID 0 gets an active angel stored in angelFirst. The ID 1
                    // hero's angel is stored inactive in angelSecond, ready for SwapPlayers.
                    InitAngel(GIS.GetEuipmenetAngel(), characterObject.transform, characterID == 0, characterID == 0, false);
                }
                break;
            case (int)DefineManager.CharacterType.ANDRA:
                {
                    CharacterInformation andra = GIS.GetCharacterInformation(CharacterType.ANDRA);
                    playerObject.SetCharacterStats(andra.nAttack, andra.nHP, andra.nEvasion, andra.nCritical, andra.nCriticalDamage, GIS.GetEuipmenetWeapon(CharacterType.ANDRA), GIS.GetWeaponList(CharacterType.ANDRA)[GIS.GetEuipmenetWeapon(CharacterType.ANDRA)], GIS.GetCurrentPetType(), (int)DefineManager.Instance().GetDefine(DefineType.SkinsAndraCharacter));
                    playerObject.SetNickname(GIS.GetUserRalladorNickname());
                    playerObject.InitSkillCoolTime(GIS.GetAndraSkillList()[0], GIS.GetAndraSkillList()[1], GIS.GetAndraSkillList()[2]);
                    GIS.SetSecondPlayerSkills(GIS.GetAndraSkillList()[0], GIS.GetAndraSkillList()[1], GIS.GetAndraSkillList()[2]); // For Causion: multi
                    GIS.SetPlayerSecond(playerObject);

                    InitAngel(GIS.GetEuipmenetAngel(), characterObject.transform, characterID == 0, characterID == 0, false);
                }
                break;
        }

        characterObject.AddComponent<AnimSoundEventListener>();

        return characterObject;
    }

    private void InitCharacters()
    {
        dictionaryPlayers = new Dictionary<int, GameObject>();
        GameObject playerGameObject = null;

        // The current character type, cast to int, becomes slot 0.
        int myPlayerType = (int) GIS.GetCurrentCharacterType();
        
        playerGameObject = CreatePlayerWithType(myPlayerType, 0);
        {
            // Only the user's chosen hero is shown; the second one stays inactive until it is
            // swapped in.
            playerGameObject.SetActive(true);
            dictionaryPlayers.Add(0, playerGameObject);

            gameObjectPlayer = playerGameObject;
            objectPlayer = playerGameObject.GetComponent<PlayerObject>();
        }

        // Picks the other type: type 0 gives 1, and type 1 or any other value gives 0.
        int anotherPlayerType = (myPlayerType == 0) ? 1 : 0;   // only AMOS and ANDRA !!
        playerGameObject = CreatePlayerWithType(anotherPlayerType, 1);
        dictionaryPlayers.Add(1, playerGameObject);
		
        // Faces are refreshed only if the UI manager is already present; SwapPlayers calls it
        // without this check.
        if (null != GameUIManager.GetSharedInstance())
        {
            GameUIManager.GetSharedInstance().UpdateStatFaces();
        }


    }

    /// <summary>
    /// Only non-enemy angels are stored. The main-character angel goes to angelFirst and any other
    /// to angelSecond. An enemy angel follows its target but is not kept here.
    /// </summary>
    private void InitAngel(int angelType, Transform targetTransform, bool angelActivation, bool areMainCharacter, bool areEnemyCharacter)
    {
        // The prefab path is the angel type number appended to the folder, e.g. type 3 loads
        // Angel/Angel3.
        string path = "Angel/Angel" + angelType;
        GameObject angelObject = (GameObject)Instantiate(Resources.Load(path));
        angelObject.SetActive(angelActivation);
        if (!areEnemyCharacter)
        {
            if (areMainCharacter)
            {
                angelFirst = angelObject.GetComponent<Angel>();
                angelFirst.SetTargetTransform(targetTransform);
            }
            else
            {
                angelSecond = angelObject.GetComponent<Angel>();
                angelSecond.SetTargetTransform(targetTransform);
            }
        }
        else
        {
            angelObject.GetComponent<Angel>().SetTargetTransform(targetTransform);
        }
    }

    /// <summary>
    /// Creates every stage monster up front, inactive and parked under one parent object named
    /// Monster. Missing stage data leaves the list empty and the counter at zero.
    /// </summary>
    private void InitMonsters()
    {
        listMonsters = new List<GameObject>();

        GameStageDataObject gameStageDataObject = GameStageManager.GetSharedInstance().GetGameStageDataObject();
        if (gameStageDataObject == null)
        {
			return;
        }
        _monsterCounter = gameStageDataObject.dictionaryMonsterObjects.Count;

        // Parking spot far from the play area. The real spawn position is stored separately
        // through SetSpawnPosition.
        Vector3 tempSpawnPosition = new Vector3(-1000.0f, -1000.0f, -1000.0f);
        GameObject monsterParent = new GameObject();
        monsterParent.name = "Monster";
        for (int i = 0; i < gameStageDataObject.dictionaryMonsterObjects.Count; ++i)
        {
            MonsterObject monsterObject = gameStageDataObject.dictionaryMonsterObjects[i];

            string path = "Monsters/" + monsterObject.stringName;
            GameObject monster = (GameObject)Instantiate(Resources.Load(path));

            monster.transform.parent = monsterParent.transform;
            monster.SetActive(false);

            EnemyObject enemyObject = monster.GetComponent<EnemyObject>();
            enemyObject.SetActive(false);
            monster.AddComponent<AnimSoundEventListener>();
            // The ID is the index in the stage data, which GetEnemyObjectWithID searches for
            // because list positions shift after kills.
            enemyObject.InitCharacterWithID(i);
            enemyObject.transform.position = tempSpawnPosition;
            enemyObject.SetSpawnPosition(monsterObject.position);
            enemyObject.SetCharacterName(monsterObject.stringName);
            enemyObject.SetGroupNumber(monsterObject.nGroupNumber);
            enemyObject.SetInfoAndLevel(GIS.GetMonsterInformationWithName(monsterObject.stringName), monsterObject.fLevel, monsterObject.nType, monsterObject.bCaptureMonster);
            enemyObject.SetSpawnTime(monsterObject.fTime);

            enemyObject.nSpawnEffect = monsterObject.nSpawnEffect;
            enemyObject.fSpawnEffectTime = monsterObject.fSpawnEffectTime;
            enemyObject.nDeathEffect = monsterObject.nDeathEffect;
            enemyObject.fDeathEffectTime = monsterObject.fDeathEffectTime;

            listMonsters.Add(monster);
        }
    }

    public GameObject GetPlayerGameObject()
    {
        return gameObjectPlayer;
    }

    public GameObject GetAngelFirstGameObject()
    {
        return angelFirst.gameObject;
    }

    public GameObject GetAngelSecondGameObject()
    {
        return angelSecond.gameObject;
    }

    public PlayerObject GetPlayerObject()
    {
        return objectPlayer;
    }

    /// <summary>
    /// Hands control to the next hero slot and carries over position, rotation and the angel. With
    /// two heroes, slot 0 becomes 1 and slot 1 wraps back to 0.
    /// </summary>
    public void SwapPlayers()
    {
        nCurrentPlayer = (++nCurrentPlayer >= dictionaryPlayers.Count) ? 0 : nCurrentPlayer;
        gameObjectPlayer.SetActive(false);

        // The outgoing hero's effects, audio clip and its Skill_, Normal_ or BlackSoul02 children
        // are cleared before it is hidden.
        objectPlayer.TurnOffAllEffects();
        gameObjectPlayer.GetComponent<AudioSource>().clip = null;

        // Destroy takes effect at the end of the frame, so childCount and the child indices stay
        // stable during this loop.
        for (int i = 0; i < gameObjectPlayer.transform.childCount; ++i)
        {
            if (gameObjectPlayer.transform.GetChild(i).name.Contains("Skill_") || gameObjectPlayer.transform.GetChild(i).name.Contains("Normal_") || gameObjectPlayer.transform.GetChild(i).name.Contains("BlackSoul02"))
            {
                Destroy(gameObjectPlayer.transform.GetChild(i).gameObject);
            }
        }

        // The incoming hero appears exactly where the outgoing one stood, and its movement target
        // is set to that same spot.
        GameObject gameObject = dictionaryPlayers[nCurrentPlayer];
        gameObject.transform.position = gameObjectPlayer.transform.position;
        gameObject.transform.rotation = gameObjectPlayer.transform.rotation;
        gameObjectPlayer = gameObject;
        objectPlayer = gameObject.GetComponent<PlayerObject>();
        objectPlayer.SetPositionTarget(gameObject.transform.position);

        EffectManager.GetSharedInstance().ShowCharacterSwapEffect(gameObject.transform.position);

        // The angel that matches the incoming hero's name takes over the other angel's position
        // and rotation before the other angel is hidden.
        if ("Player1" == objectPlayer.GetCharacterName())
        {
            angelFirst.transform.position = angelSecond.transform.position;
            angelFirst.transform.rotation = angelSecond.transform.rotation;
            angelSecond.gameObject.SetActive(false);
            angelFirst.gameObject.SetActive(true);
            angelFirst.SetTargetTransform(gameObjectPlayer.transform);
        }
        else if (("Player2" == objectPlayer.GetCharacterName()) || ("Friend" == objectPlayer.GetCharacterName()))
        {
            angelSecond.transform.position = angelFirst.transform.position;
            angelSecond.transform.rotation = angelFirst.transform.rotation;
            angelFirst.gameObject.SetActive(false);
            angelSecond.gameObject.SetActive(true);
            angelSecond.SetTargetTransform(gameObjectPlayer.transform);
        }
        gameObjectPlayer.SetActive(true);
        GameUIManager.GetSharedInstance().UpdateStatFaces();
    }

    /// <summary>
    /// Linear search by ID. Returns null once that monster has died, because dead monsters are
    /// removed from listMonsters.
    /// </summary>
    public GameObject GetEnemyObjectWithID(int characterID)
    {
        foreach (GameObject gameObject in listMonsters)
        {
            EnemyObject enemyObject = gameObject.GetComponent<EnemyObject>();
            if (enemyObject.GetCharacterID() == characterID)
            {
                return gameObject;
            }
        }
        return null;
    }

    /// <summary>
    /// Kills remove monsters from the list, so any remaining member of the group, even one not yet
    /// spawned, means the group is not cleared.
    /// </summary>
    public bool AreMonstersAllDeadInGroup(int groupNumber)
    {
        foreach (GameObject gameObject in listMonsters)
        {
            EnemyObject enemyObject = gameObject.GetComponent<EnemyObject>();
            if (enemyObject.GetGroupNumber() == groupNumber)
                return false;
        }
        return true;
    }

    /// <summary>
    /// Counts the group's monsters still in the list, whether spawned or not.
    /// </summary>
    public int GetRemainMonster(int groupNumber)
    {
        int nRemainMonsters = 0;
        foreach (GameObject gameObject in listMonsters)
        {
            EnemyObject enemyObject = gameObject.GetComponent<EnemyObject>();
            if (enemyObject.GetGroupNumber() == groupNumber)
                nRemainMonsters++;
        }
		return nRemainMonsters;
    }

    /// <summary>
    /// In multiplayer games every move of the local hero sends its transform to the socket server,
    /// so one message goes out per movement input.
    /// </summary>
    public void MoveCharacter(Vector2 vec)
    {
        objectPlayer.MoveCharacter(new Vector3(vec.x, 0, vec.y));
        if(GIS.GetIsMultiGame() == true && objectPlayer.GetIsEnemyPlayer() == false) {
            SocketServerManager.GetSharedInstance().SendPlayerTransform(objectPlayer.transform);
        }
    }

    public void DashCharacter(Vector2 vec)
    {
        objectPlayer.SetDashOn(new Vector3(vec.x, 0, vec.y));
    }

    /// <summary>
    /// Idle is refused while the hero is dead, knocked down or standing up, so those states are not
    /// replaced.
    /// </summary>
    public void IdleAction()
    {
        if (objectPlayer.IsDead() || objectPlayer.IsDown() || objectPlayer.IsStandingUp())
            return;

        objectPlayer.SetActionIdle();
    }

    public void Attack() // For Causion: Double-Attack
    {
        objectPlayer.Attack();
    }

    public void AttackEnd(bool withinTime)
    {
        objectPlayer.AttackSpecialEnd(withinTime);
    }

    public void AttackSpecial() // For Causion: Double-Attack
    {
        objectPlayer.AttackSpecial();
    }

    public void Skill1()
    {
        objectPlayer.Skill((int)DefineManager.SkillType.SKILL_1);
    }

    public void Skill2()
    {
        objectPlayer.Skill((int)DefineManager.SkillType.SKILL_2);
    }

    public void Skill3()
    {
        objectPlayer.Skill((int)DefineManager.SkillType.SKILL_3);
    }

    public void Skill4()  // duo skill
    { 
        objectPlayer.Skill((int)DefineManager.SkillType.SKILL_4);
    }   

    private void RevivePlayer()
    {
        NL.Log("CharacterManager RevivePlayer");
        objectPlayer.ReviveCharacter();
    }

    private void MakeAllMonstersFallDown()
    {
        NL.Log("CharacterManager MakeAllMonstersFallDown");
        foreach (GameObject gameObject in listMonsters)
        {
            if (gameObject.activeSelf == false)     continue;
            EnemyObject enemyObject = gameObject.GetComponent<EnemyObject>();
            if (enemyObject.IsDead())      continue;
            enemyObject.MakeCharacterFalldown();
        }
    }

    /// <summary>
    /// Revives the hero first, then knocks down every active monster that is not dead.
    /// </summary>
    public void ContinueGame()
    {
        NL.Log("CharacterManager ContinueGame");
        RevivePlayer();
        MakeAllMonstersFallDown();
    }

    public Dictionary<int, GameObject> GetDictionaryOfPlayers()
    {
        return dictionaryPlayers;
    }

    /// <summary>
    /// Counts every monster still in the list, including those not yet spawned.
    /// </summary>
    public int GetLiveMonsterCounter() {
        return listMonsters.Count;
    }

    public List<GameObject> GetListOfMonsters()
    {
        return listMonsters;
    }


    /// <summary>
    /// Cycles through 0 to numOfRegenPos inclusive; the caller passes the point count minus one.
    /// With 3 points (argument 2): 0 gives 1, 1 gives 2, and 2 wraps to 0.
    /// </summary>
    int GetRegenMonsterPosisionIndex(int numOfRegenPos)
    {
        if (nRegenPosIndex == numOfRegenPos)    nRegenPosIndex = 0;
        else    nRegenPosIndex++;
        return nRegenPosIndex;
    }

    /// <summary>
    /// Moves the monster to the next time-attack spawn point, then spawns it in one of two orders
    /// chosen by the sign of spawnEffectTime. For -1.5, the effect and sound play at once and the
    /// monster becomes active 1.5 seconds later. For 1.5, the monster becomes active at once and
    /// the effect and sound follow 1.5 seconds later.
    /// </summary>
    IEnumerator RegenNextMonsterAtTimeAttackMode(int monstersTurn, float spawnEffectTime)
    {
        // Kept by object: a kill during the wait below shifts the list's indices.
        GameObject monster = listMonsters[monstersTurn];
        listMonsters[monstersTurn].GetComponent<EnemyObject>().SetSpawnPosition(GameStageManager.GetSharedInstance().GetGameStageDataObject().GetTimeAttackMonsterPositionDictionary()[GetRegenMonsterPosisionIndex(GameStageManager.GetSharedInstance().GetGameStageDataObject().GetTimeAttackMonsterPositionDictionary().Count - 1)].position);
        // 몬스터 리젠 포인트 위치 변경


        if (spawnEffectTime < 0)    //fSpawnEffectTime이 음수인 경우 몬스터를 바로 스폰하고 그에 맞는 위치에 이펙트를 생성한다.
        {
            EffectManager.GetSharedInstance().ShowEffectWithTypeAndPosition(listMonsters[monstersTurn].GetComponent<EnemyObject>().GetSpawnEffect(), listMonsters[monstersTurn].GetComponent<EnemyObject>().GetSpawnPosition() , -1);
            PlaySpawnMonsterSound(listMonsters[monstersTurn].GetComponent<EnemyObject>().GetMonsterType());
            // While it waits, the monster is listed as pending, so kills in the meantime do not
            // start another coroutine for it.
            listRegenPendingMonsters.Add(monster);
            yield return new WaitForSeconds(Mathf.Abs(spawnEffectTime));
            listRegenPendingMonsters.Remove(monster);
            monster.SetActive(true);
        }
        else
        {
            listMonsters[monstersTurn].SetActive(true);
            yield return new WaitForSeconds(spawnEffectTime);
            EffectManager.GetSharedInstance().ShowEffectWithTypeAndPosition(monster.GetComponent<EnemyObject>().GetSpawnEffect(), monster.GetComponent<EnemyObject>().GetSpawnPosition(), -1);
            PlaySpawnMonsterSound(monster.GetComponent<EnemyObject>().GetMonsterType());

            //몬스터가 등장하고 fSpawnEffectTime후에 스폰이펙트가 나타난다.
        }
    }

    /// <summary>
    /// Types 0 and 1 are regular monsters, 2 is a mid boss and 3 is a boss; any other value plays
    /// no sound.
    /// </summary>
    public void PlaySpawnMonsterSound(int monsterType)
    {
        if (monsterType == 0 || monsterType == 1)
        {   //몬스터가 잡몹일떄
            AudioManager.GetSharedInstance().PlaySoundWithName(Constants.SOUND_REGEN_MONSTER_S);
        }
        else if (monsterType == 2) 
        {   //몬스터가 중간보스
            AudioManager.GetSharedInstance().PlaySoundWithName(Constants.SOUND_REGEN_MONSTER_M);
        }
        else if (monsterType == 3)
        {   //몬스터가 보스
            AudioManager.GetSharedInstance().PlaySoundWithName(Constants.SOUND_REGEN_MONSTER_L);
        }
    }

    /// <summary>
    /// Passes the monster's own spawn effect time, whose sign picks the spawn order in the
    /// coroutine.
    /// </summary>
    public void RegenMonsterInTimeAttack(int monsterIndex)
    {
        StartCoroutine(RegenNextMonsterAtTimeAttackMode(monsterIndex, listMonsters[monsterIndex].GetComponent<EnemyObject>().GetSpawnEffectTime()));
    }

    /// <summary>
    /// Counts the kill, removes and destroys the monster, then decides what follows. The list
    /// shrinks before any of the checks below, so a count of zero means every monster is gone.
    /// </summary>
    public void MonsterIsDead(EnemyObject go, int groupNumber)
    {
        GIS.IncreaseNumberOfMonstersKilled(go.GetMonsterType());
        listMonsters.Remove(go.gameObject);
        Destroy(go.gameObject);

        if (GIS.GetGameType() == Constants.GAME_TYPE.TIMEATTACK)
        {
            // In time attack, an empty list ends the stage; otherwise this kill lets waiting
            // monsters be spawned.
            if (listMonsters.Count == 0)
            {
                GameStageManager.GetSharedInstance().MonstersAreAllDead();
            }
            else
            {
                // Only the first nine list entries, or fewer if the list is shorter, are checked,
                // so at most nine monsters are respawned per kill. Entries that are already active,
                // or still waiting out their spawn delay, are left alone.
                for (int i = 0; i < (listMonsters.Count < 9 ? listMonsters.Count : 9); i++)
                {
                    if (!listMonsters[i].activeSelf && !listRegenPendingMonsters.Contains(listMonsters[i]))
                    {
                        RegenMonsterInTimeAttack(i);
                    }
                }
            }
        }
        else // 타임어택이 아닐땐 기존 처리로 진행
        {
            if (listMonsters.Count == 0)
            {
                GameStageManager.GetSharedInstance().MonstersAreAllDead();
            }
            else
            {
                // Clearing a group checks the next group number for a mid boss or boss. Example:
                // clearing group 2 looks for type 2 or 3 in group 3, and the first match found is
                // used for the cutscene.
                bool bBossCamera = AreMonstersAllDeadInGroup(groupNumber);

                if (bBossCamera == true)
                {
                    bool bBossScene = false;
                    int nMonsterListIndex = 0;
                    for (int i = 0; i < listMonsters.Count; ++i)
                    {
                        if (groupNumber + 1 == listMonsters[i].GetComponent<EnemyObject>().GetGroupNumber())
                        {
                            if (listMonsters[i].GetComponent<EnemyObject>().GetMonsterType() == 2 || listMonsters[i].GetComponent<EnemyObject>().GetMonsterType() == 3)
                            {
                                bBossScene = true;
                                nMonsterListIndex = i;

                                lastKilledMonsterBeforeBoss = groupNumber;
                                break;
                            }
                        }
                    }

                    // With no boss ahead, or when GetCurrentStageForDifficulty returns -1 for the
                    // current difficulty, the cutscene is skipped and navigation and sector events
                    // run instead.
                    if (bBossScene == false || (bBossScene == true && GIS.GetCurrentStageForDifficulty((int)GIS.GetStageDifficulty()) == -1))
                    {
                        GameUIManager.GetSharedInstance().SetNaviActive(true);
                        GameStageManager.GetSharedInstance().CheckCharacterPositionEvent();
                        GameStageManager.GetSharedInstance().CheckSectorEvent(groupNumber);
                        bBossScene = false;
                    }
                    else
                    {
                        RunBossMonsterAction(listMonsters[nMonsterListIndex]);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Plays a boss intro with a separate copy of the boss prefab and hides the hero and both
    /// angels meanwhile; the real boss stays in listMonsters. The copy's behaviour script is
    /// disabled so that it only plays its animation.
    /// </summary>
    void RunBossMonsterAction(GameObject bossMonster)
    {
        GameObject bossMonsterObject = null;
        // Records whether the hero was idle before the scene so movement can be restored
        // afterwards. The flag is read through GetIsNotMovingBeforeBossScene and cleared with
        // ResetMovingBeforeBossSceneFlag.
        bBeNotMovingBeforeBossScene = (GetPlayerObject().IsIdle() ? true : false);

        GetPlayerGameObject().SetActive(false);
        GetAngelFirstGameObject().SetActive(false);
        GetAngelSecondGameObject().SetActive(false);
        string stringObjectName = string.Empty;
        string stringMonsterName = string.Empty;
        int nMonsterType = bossMonster.GetComponent<EnemyObject>().GetMonsterType();

        // The boss is identified by a substring of its GameObject name. Each branch picks the
        // matching prefab, display name and behaviour component together.
        if (bossMonster.name.Contains("Furybear"))
        {
            stringObjectName = "Furybear";
            stringMonsterName = ScriptManager.Instance.GetMonsterName(8);
            bossMonsterObject = (GameObject)Instantiate(Resources.Load("Monsters/" + stringObjectName));
            bossMonsterObject.GetComponent<Hellbear>().enabled = false;
        }
        else if (bossMonster.name.Contains("Lilith"))
        {
            stringObjectName = "Lilith";
            stringMonsterName = ScriptManager.Instance.GetMonsterName(21);
            bossMonsterObject = (GameObject)Instantiate(Resources.Load("Monsters/" + stringObjectName));
            bossMonsterObject.GetComponent<Lilith>().enabled = false;
        }
        else if (bossMonster.name.Contains("Nebiros"))
        {
            stringObjectName = "Nebiros";
            stringMonsterName = ScriptManager.Instance.GetMonsterName(30);
            bossMonsterObject = (GameObject)Instantiate(Resources.Load("Monsters/" + stringObjectName));
            bossMonsterObject.GetComponent<Nebiros>().enabled = false;
        }
        else if (bossMonster.name.Contains("Asmotte"))
        {
            stringObjectName = "Asmotte";
            stringMonsterName = ScriptManager.Instance.GetMonsterName(1);
            bossMonsterObject = (GameObject)Instantiate(Resources.Load("Monsters/" + stringObjectName));
            bossMonsterObject.GetComponent<Asmotte>().enabled = false;
        }
        else if (bossMonster.name.Contains("HellKeeper"))
        {
            stringObjectName = "HellKeeper";
            stringMonsterName = ScriptManager.Instance.GetMonsterName(13);
            bossMonsterObject = (GameObject)Instantiate(Resources.Load("Monsters/" + stringObjectName));
            bossMonsterObject.GetComponent<HellKeeper>().enabled = false;
        }
        else if (bossMonster.name.Contains("Marbas"))
        {
            stringObjectName = "Marbas";
            stringMonsterName = ScriptManager.Instance.GetMonsterName(25);
            bossMonsterObject = (GameObject)Instantiate(Resources.Load("Monsters/" + stringObjectName));
            bossMonsterObject.GetComponent<Marbas>().enabled = false;
        }
        else if (bossMonster.name.Contains("Adramalrek"))
        {
            stringObjectName = "Adramalrek";
            stringMonsterName = ScriptManager.Instance.GetMonsterName(0);
            bossMonsterObject = (GameObject)Instantiate(Resources.Load("Monsters/" + stringObjectName));
            bossMonsterObject.GetComponent<Adramalrek>().enabled = false;
        }
        else if (bossMonster.name.Contains("Sytry"))
        {
            stringObjectName = "Sytry";
            stringMonsterName = ScriptManager.Instance.GetMonsterName(39);
            bossMonsterObject = (GameObject)Instantiate(Resources.Load("Monsters/" + stringObjectName));
            bossMonsterObject.GetComponent<Sytry>().enabled = false;
        }
        else if (bossMonster.name.Contains("FallenBishop"))
        {
            stringObjectName = "FallenBishop";
            stringMonsterName = ScriptManager.Instance.GetMonsterName(51);
            bossMonsterObject = (GameObject)Instantiate(Resources.Load("Monsters/" + stringObjectName));
            bossMonsterObject.GetComponent<FallenBishop>().enabled = false;
        }
        else if (bossMonster.name.Contains("Leraje"))
        {
            stringObjectName = "Leraje";
            stringMonsterName = ScriptManager.Instance.GetMonsterName(50);
            bossMonsterObject = (GameObject)Instantiate(Resources.Load("Monsters/" + stringObjectName));
            bossMonsterObject.GetComponent<Leraje>().enabled = false;
        }

        // The copy is placed at the camera's x on the ground plane, turned 270 degrees about y,
        // and plays the clip named after the boss plus _scene, e.g. Lilith_scene.
        bossMonsterObject.transform.localPosition = new Vector3(GameObject.Find("Camera").gameObject.transform.localPosition.x, 0.0f, 0.0f);
        bossMonsterObject.transform.localRotation = Quaternion.Euler(new Vector3(0, 270, 0));
        bossMonsterObject.GetComponent<Animation>().Play(stringObjectName + "_scene");

        // The UI manager runs the cutscene from here on, and the hero's audio clip is cleared as
        // it is during a swap.
        GameUIManager.GetSharedInstance().RunBossCamera(bossMonsterObject, stringObjectName, stringMonsterName, nMonsterType);
        GetPlayerGameObject().GetComponent<AudioSource>().clip = null;
    }

    /// <summary>
    /// Read after the cutscene; ResetMovingBeforeBossSceneFlag clears it.
    /// </summary>
    public bool GetIsNotMovingBeforeBossScene()
    {
        return bBeNotMovingBeforeBossScene;
    }

    public void ResetMovingBeforeBossSceneFlag()
    {
        bBeNotMovingBeforeBossScene = false;
    }

    public int GetLastKilledMonsterBeforeBossScene()
    {
        return lastKilledMonsterBeforeBoss;
    }

    /// <summary>
    /// Finds ground under a moved position by casting down from 5 units above and returning the hit
    /// point. It tries the full x/z offset first, then z only, then x only. After that it tries up
    /// to 20 rays that keep the x offset while z steps 0.1 toward zero. If nothing is hit,
    /// originalPosition is returned unchanged.
    /// </summary>
    public Vector3 GetSafeCharacterPosition(Vector3 originalPosition, Vector3 difference)
    {
        //---------------------
        // 몬스터 포지션 우회를 처리하고 난뒤 곧 바로 캐릭터의 이동처리를 사용하기 때문에,타이밍 상 z값의 경우 스테이지마다 다른 값이 들어가게 된다.
        // 고로 y값만 캐릭터의 위치에 따라가도록 처리한다.
        //---------------------
        float fDiffX = difference.x;
        float fDiffZ = difference.z;

        rayCharacter.origin = originalPosition + new Vector3(fDiffX, 5, fDiffZ);
        if (Physics.Raycast(rayCharacter, out hitPoint))
        {
            return hitPoint.point;
        }
        else
        {
            rayCharacter.origin = originalPosition + new Vector3(0, 5, fDiffZ);
            if (Physics.Raycast(rayCharacter, out hitPoint))
            {
                return hitPoint.point;
            }
            else
            {
                rayCharacter.origin = originalPosition + new Vector3(fDiffX, 5, 0);
                if (Physics.Raycast(rayCharacter, out hitPoint))
                {
                    return hitPoint.point;
                }
            }
        }

        // This loop ignores the z offset and moves the original z toward zero. Example: for z = 2
        // the rays start at z = 2, 1.9 and so on down to 0.1, at most 1.9 units away.
        for (int i = 0; i < 20; ++i)
        {
            if (originalPosition.z > 0)
            {
                rayCharacter.origin = originalPosition + new Vector3(fDiffX, 5, 0 - i * 0.1f);
            }
            else
            {
                rayCharacter.origin = originalPosition + new Vector3(fDiffX, 5, 0 + i * 0.1f);
            }

            if (Physics.Raycast(rayCharacter, out hitPoint))
            {
                return hitPoint.point;
            }
        }
        return originalPosition;
    }

    /// <summary>
    /// True if anything lies below the given point. The origin is used as given, without the 5-unit
    /// lift.
    /// </summary>
    public bool CheckRaycast(Vector3 position)
    {
        rayCharacter.origin = position;
        return Physics.Raycast(rayCharacter, out hitPoint);
    }

    /// <summary>
    /// True when no active monster reports IsActive; inactive, unspawned monsters never count.
    /// </summary>
    public bool NoMonsterShowing()
    {
        foreach (GameObject gameObject in listMonsters)
        {
            if (gameObject.activeSelf == false)     continue;

            EnemyObject enemyObject = gameObject.GetComponent<EnemyObject>();
            if (enemyObject.IsActive())
            {
                return false;
            }
        }
        return true;
    }


    /// <summary>
    /// Any name other than Player1 selects the second array, and type indexes one of the three
    /// entries.
    /// </summary>
    public void SetPlayerSkillCoolTimer(int type, float val, string playerName)
    {
        if (playerName == "Player1")
            skillCoolTimeCounterFirstPlayer[type] = val;
        else
            skillCoolTimeCounterSecondPlayer[type] = val;
    }

    public float GetPlayerSkillCoolTimer(int type, string playerName)
    {

        if (playerName == "Player1")
            return skillCoolTimeCounterFirstPlayer[type];
        else
            return skillCoolTimeCounterSecondPlayer[type];
    }

    /// <summary>
    /// Collects active monsters whose screen x lies outside 0 to Screen.width. With a width of
    /// 1920, screen x 100 gives -860, which is inside the ±960 band, so that monster is skipped.
    /// Only x is checked.
    /// </summary>
    public List<GameObject> GetUnvisibleMonsterList()
    {
        List<GameObject> unvisibleMonsterList = new List<GameObject>();
        foreach (GameObject monster in listMonsters)
        {
            if (monster.activeSelf == false)   continue;

            if ((Camera.main.WorldToScreenPoint(monster.transform.localPosition).x - Screen.width * 0.5f) > -Screen.width * 0.5f 
                && (Camera.main.WorldToScreenPoint(monster.transform.localPosition).x - Screen.width * 0.5f) < Screen.width * 0.5f)     continue;

            unvisibleMonsterList.Add(monster);
        }
        return unvisibleMonsterList;
    }

    /// <summary>
    /// Heals the current hero by a fixed 10.
    /// </summary>
    public void UseHPPotion()
    {
        objectPlayer.IncreaseHP(10);
    }

    // Update is called once per frame
    void Update()
    {
        // Only positive values are lowered, so a timer ends slightly below zero: 0.01 minus a
        // 0.016 frame gives -0.006. The -1 ready value is left unchanged.
        for (int i = 0; i < 3; ++i)
        {
            if (skillCoolTimeCounterFirstPlayer[i] > 0)
            {
                skillCoolTimeCounterFirstPlayer[i] -= Time.deltaTime;
            }

            if (skillCoolTimeCounterSecondPlayer[i] > 0)
            {
                skillCoolTimeCounterSecondPlayer[i] -= Time.deltaTime;
            }
        }

        // While the current hero is visible, the audio object follows its x only, unless
        // GetIsNewVersion is true. During the boss cutscene the hero is hidden, so the audio
        // object follows the boss camera object instead.
        if (dictionaryPlayers[nCurrentPlayer].gameObject.activeSelf)
        {
            if( GameInformationStorage.GetSharedInstance().GetIsNewVersion() == false) {
                AudioManager.GetSharedInstance().gameObject.transform.position = new Vector3(dictionaryPlayers[nCurrentPlayer].gameObject.transform.position.x, AudioManager.GetSharedInstance().gameObject.transform.position.y, AudioManager.GetSharedInstance().gameObject.transform.position.z);
            }
        }
        else
        {
            if (null != GameUIManager.GetSharedInstance().GetBossCameraObject())
            {
                AudioManager.GetSharedInstance().gameObject.transform.position = GameUIManager.GetSharedInstance().GetBossCameraObject().transform.position;
            }
        }
    }

    /// <summary>
    /// Builds the remote opponent from the enemy status in GIS. It is flagged as an enemy but named
    /// Player1 with ID 0, and it moves at twice the prefab speed. Its HP is nHp times angelatk
    /// times Constants.nPvphpValue, truncated to int, and its angel is created but not stored.
    /// </summary>
    private GameObject CreateEnemyPlayerWithType()
    {
        string path;
        EnemyPlayerStatus currentPlayerStatus = GIS.GetEnemyPlayerStatus();
        switch (currentPlayerStatus.characterType)
        {
            case (int)DefineManager.CharacterType.ANDRA:
                {
                    path = "Characters/Andra";
                }
                break;

            default:
                {
                    path = "Characters/Amos";
                }
                break;
        }

        GameObject characterObject = (GameObject)Instantiate(Resources.Load(path));
        characterObject.transform.position = Vector3.zero;
        characterObject.name = "Enemy" + characterObject.name;

        PlayerObject playerObject = characterObject.GetComponent<PlayerObject>();
        playerObject.InitCharacterWithTypeAndID(currentPlayerStatus.characterType, 0);
        playerObject.SetPositionTarget(characterObject.transform.position);
        playerObject.SetCharacterName("Player1");
        playerObject.SetActive(true);
        playerObject.SetIsEnemyPlayer(true);
        playerObject.SetSpeed(playerObject.GetSpeed() * 2);
        // The weapon level is fixed at 1 here, where local heroes pass their weapon list entry.
        playerObject.SetCharacterStats(currentPlayerStatus.nAttack, (int)(currentPlayerStatus.nHp * currentPlayerStatus.angelatk * Constants.nPvphpValue), currentPlayerStatus.nEvation, currentPlayerStatus.nCritical, currentPlayerStatus.nCriticalDamage, currentPlayerStatus.nWeapon, 1, currentPlayerStatus.angel, currentPlayerStatus.nWeaponSkin);

        InitAngel(currentPlayerStatus.angel, characterObject.transform, true, true, true);
        // Andra's skills are read from entries 0 to 2 of the status array, and any other type's
        // from entries 3 to 5.
        if (currentPlayerStatus.characterType == (int)DefineManager.CharacterType.ANDRA)
        {
            playerObject.InitSkillCoolTime(currentPlayerStatus.skill[0], currentPlayerStatus.skill[1], currentPlayerStatus.skill[2]);
        }
        else
        {
            // For Causion: multi
            playerObject.InitSkillCoolTime(currentPlayerStatus.skill[3], currentPlayerStatus.skill[4], currentPlayerStatus.skill[5]);
        }

        characterObject.AddComponent<AnimSoundEventListener>();

        return characterObject;
    }

    private void InitEnemyAngel()
    {
        string path = "Angel/Angel" + GIS.GetEnemyPlayerStatus().angel;
        GameObject angelObject = (GameObject)Instantiate(Resources.Load(path));
        angelObject.SetActive(true);
        angelObject.GetComponent<Angel>().SetTargetTransform(gameObjectEnemyPlayer.transform);
    }

    /// <summary>
    /// Applies a position and rotation received as JSON. Table "0" holds x, y and z for the
    /// position, which becomes the movement target, and rx, ry, rz and rw for the rotation, which
    /// is set at once.
    /// </summary>
    public void SetEnemyPlayerTransform(string json)
    {
        Hashtable lists = JSONPaser.Decoding(json);
        Hashtable list = (Hashtable)lists["0"];
        gameObjectEnemyPlayer.GetComponent<PlayerObject>().SetPositionTarget(new Vector3(float.Parse(list["x"].ToString()), float.Parse(list["y"].ToString()), float.Parse(list["z"].ToString())));
        gameObjectEnemyPlayer.transform.rotation = new Quaternion(float.Parse(list["rx"].ToString()), float.Parse(list["ry"].ToString()), float.Parse(list["rz"].ToString()), float.Parse(list["rw"].ToString()));
    }
}
