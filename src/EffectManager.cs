/*
 * Spawns visual effects from prefab lists and, when a sound entry exists, adds an AudioSource and
 * asks the effect's EffectDestroyer to play a clip from AudioManager after a delay. Awake
 * registers the shared instance and fills the effect-to-sound table from an XML resource, so the
 * show methods rely on that table being loaded first. Effects are found by index in listEffects or
 * by exact name in listWeaponSkinEffects, then placed at a point or parented to a transform. Hit
 * effects are throttled by a counter that ShowHitEffect raises and KillingHitEffect lowers.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;

public class EffectManager : MonoBehaviour {

	/// <summary>
	/// Set in Awake; the most recently awakened instance is the one returned.
	/// </summary>
	public static EffectManager sharedInstance = null;

	public GameObject effectPotion;
	public GameObject effectRevival;
	public GameObject effectCharacterSwap;
	public GameObject blackSoul;

	public List<GameObject> listEffects;
	public List<GameObject> listWeaponSkinEffects;

	/// <summary>
	/// Outstanding hit effect count, raised only by IsItOKToShowEffect and lowered only by
	/// KillingHitEffect, never below zero.
	/// </summary>
	private int nEffectCount;
	private int kEffectMax = 5; // 최대 이펙트 수

	/// <summary>
	/// Effect-to-sound table filled once by SetEffectSound; lookups take the first entry whose
	/// effectType matches, so later duplicates are ignored.
	/// </summary>
	private List<GameSoundEffectInformation> gameEffectSoundInfoList = new List<GameSoundEffectInformation>();

	public static EffectManager GetSharedInstance(){
		return sharedInstance;
	}

	void Awake () {
		sharedInstance = this;
		SetEffectSound ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Uses the skin prefab with exactly this name when one exists, else the base prefab at
	/// originEffType; the sound is always chosen by originEffType, so a skin variant plays its base
	/// effect's sound.
	/// </summary>
	public void ShowWeaponSkinEffectWithNameAndPosition( int originEffType, string name, Vector3 pos, float angle = -1 ){
		GameObject go = null;
		if( null != GetWeaponSkinEffectGameObjectWithName( name ) ){
			go = GetWeaponSkinEffectGameObjectWithName( name );
		}
		else{
			go = GetEffectGameObject(originEffType);
		}
		
		GameObject clone = Instantiate (go, pos, Quaternion.identity) as GameObject;
		clone.AddComponent<AudioSource> ();
		NL.Log ("GetEffectGameObject : "+clone.name);
		foreach( GameSoundEffectInformation gameEffect in gameEffectSoundInfoList ){
			if( originEffType == gameEffect.effectType ){
				AudioClip audioClip = AudioManager.GetSharedInstance().GetGameSoundWithIndex(gameEffect.soundType).clip;
				clone.GetComponent<EffectDestroyer>().PlayEffectSound( gameEffect.beginTime, audioClip );	
				break;
			}
		}
	
		// A negative angle (the default -1) leaves the prefab at identity rotation; 0 or more sets
		// only the yaw, e.g. 90 gives local Euler (0, 90, 0).
		if( 0 <= angle ){
			clone.transform.localEulerAngles = new Vector3 (0, angle, 0);
		}
	}


	// 적당한 위치에 이펙트 보여줌
	public void ShowEffectWithTypeAndPosition( int type, Vector3 pos, float angle = -1 )
	{
		// Out-of-range types are ignored before anything is instantiated, e.g. type 5 when the
		// list holds five effects.
		if( listEffects.Count <= type || 0 > type )
			return;
		
		GameObject go = GetEffectGameObject(type);
		
		GameObject clone = Instantiate( go, pos, Quaternion.identity ) as GameObject;
		clone.AddComponent<AudioSource> ();
		foreach( GameSoundEffectInformation gameEffect in gameEffectSoundInfoList ){
			if( type == gameEffect.effectType ){
				AudioClip audioClip = AudioManager.GetSharedInstance().GetGameSoundWithIndex(gameEffect.soundType).clip;
				clone.GetComponent<EffectDestroyer>().PlayEffectSound( gameEffect.beginTime, audioClip );	
				break;
			}
		}
		
		if( 0 <= angle ){
			clone.transform.localEulerAngles = new Vector3 (0, angle, 0);
		}
	}
		
	// 이펙트 보여줌
	public void ShowEffectWithType( int type, Transform parent, bool isPlayerEff, int characterType = 0, int weaponSkinType = 100 )
	{
		if( listEffects.Count <= type || 0 > type )
			return;


		GameObject go = null;
		go = GetEffectGameObject(type);
		
		// The clone is parented and placed at the parent's origin; its sound comes from the same
		// lookup as the position-based variant.
		go = Instantiate (go) as GameObject;
		go.AddComponent<AudioSource> ();
		go.transform.parent = parent;
		go.transform.localPosition = Vector3.zero;
		foreach( GameSoundEffectInformation gameEffect in gameEffectSoundInfoList ){
			if( type == gameEffect.effectType ){
				AudioClip audioClip = AudioManager.GetSharedInstance().GetGameSoundWithIndex(gameEffect.soundType).clip;
				go.GetComponent<EffectDestroyer>().PlayEffectSound( gameEffect.beginTime, audioClip );	
				break;
			}
		}

		// When the parent's world yaw is within one degree of 270 (e.g. 269.5), the effect is
		// turned to world yaw 180; any other facing keeps the prefab's rotation.
		if (1 > Mathf.Abs (270 - parent.transform.eulerAngles.y)) {
			go.transform.eulerAngles = new Vector3 (0, 180, 0);
		}
	}

	// 타격이펙트 보여줌
	public void ShowHitEffect( Transform target, bool isPlayerDamaged )
	{
		// Once the counter has reached its limit no hit effect is spawned until KillingHitEffect
		// lowers it.
		if( false == IsItOKToShowEffect() )
			return;


		int type = 0;
		int nSkin = CharacterManager.GetSharedInstance ().GetPlayerObject ().nCharacterSkinType;
		if (nSkin != 100) {
			nSkin = 100;
		}

		if (isPlayerDamaged) {
			// Random.Range with ints excludes the upper bound, so player hits pick type 56, 57 or
			// 58 and other hits pick 0, 1 or 2.
			type = UnityEngine.Random.Range( 56, 59 );
			ShowEffectWithTypeAndPosition( type, target.position, -1 );

		} else {
			type = UnityEngine.Random.Range( 0, 3 );

			if( nSkin != 100 ){
				string name = listEffects [type].name;
				name = name + "_Skin" + nSkin;
				ShowWeaponSkinEffectWithNameAndPosition(type, name, target.position, -1);

			}else{
				ShowEffectWithTypeAndPosition( type, target.position, -1 );
			}
		}

	}



	public void ShowGetBlackSoulEffect( Transform target )
	{

		// Existing soul effects on the target are destroyed first so the new one does not stack;
		// Destroy is deferred to the end of the frame, so indexing through the children while
		// deleting stays valid.
		if (null != target && null != target.FindChild ("Eff_BlackSoul02(Clone)")) {
			for (int j = 0; j < target.childCount; j++) {
				if (target.GetChild (j).name.Contains ("Eff_BlackSoul02")) {
					Destroy (target.GetChild (j).gameObject);			
				}
			}
		}
		GameObject BlackSoulEffect = Instantiate (Resources.Load ("Effects/EnemyEffect/Eff_BlackSoul02")) as GameObject;
		BlackSoulEffect.transform.parent = target;
		BlackSoulEffect.transform.localPosition = Vector3.zero;


	}



	bool IsItOKToShowEffect()
	{
		// With kEffectMax 5 the check passes while the count is 0 to 3, so at most four are
		// counted: at 3 it becomes 4 and returns true, at 4 it returns false.
		if( kEffectMax - 1 > nEffectCount ){	// 이펙트 보여주기전 죽인 적이 있다면..

			nEffectCount ++;
			return true;
		}

		return false;
	}
	
	public void KillingHitEffect()
	{
		if( 0 < nEffectCount )
		{
			nEffectCount --;
		}
		
	}

	private GameObject GetEffectGameObject( int type )
	{
		if( listEffects.Count <= type || 0 > type )
			return null;
		
		return listEffects[type];
	}

	/// <summary>
	/// Linear search for an exact name match; returns the first match or null.
	/// </summary>
	private GameObject GetWeaponSkinEffectGameObjectWithName(string name){
		
		foreach( GameObject go in listWeaponSkinEffects ){
			if( go.name == name ){
				
				return go;
			}
		}
		
		return null;

	}

	/// <summary>
	/// Only for the listed base effects it builds a name such as base + "_Andra_Skin" + skin;
	/// characterType 0 means Amos and any other value Andra. If that name is absent it returns null
	/// instead of falling back; every other type returns the base prefab.
	/// </summary>
	private GameObject GetWeaponSkinEffectGameObject( int type, int characterType, int weaponSkinType )
	{
	
		if (GetEffectGameObject (type).name == "Normal_01_1" || GetEffectGameObject (type).name == "Normal_01_2" || GetEffectGameObject (type).name == "Normal_01_3" || GetEffectGameObject (type).name == "Normal_01_4" || GetEffectGameObject (type).name == "Normal_02_3" || GetEffectGameObject (type).name == "Normal_02_4" || GetEffectGameObject (type).name == "Skill_01_1" || GetEffectGameObject (type).name == "Skill_02_1" || GetEffectGameObject (type).name == "Skill_03_1") {

			GameObject go = null;
			string CharacterName = (characterType == 0) ? "Amos" : "Andra";
			string weaponSkinEffectName = GetEffectGameObject(type).name + "_" + CharacterName + "_Skin"+ weaponSkinType;
			
			foreach( GameObject gameObject in listWeaponSkinEffects ){
				if(gameObject.name == weaponSkinEffectName){
					go = gameObject;
					break;
				}
			}
			
			return go;
		}
		
		return GetEffectGameObject(type);
	}

	// 캐릭터 사망시 검은영혼 생성
	public void CreateBlackSoul( Vector3 pos)
	{
		GameObject clone = Instantiate (blackSoul, pos, Quaternion.identity) as GameObject;
	}

	// 포션 효과 
	public void ShowPotionEffect( Vector3 pos )
	{
		GameObject go = Instantiate (effectPotion, pos, Quaternion.identity) as GameObject;
	}

	// 부활 효과 
	public void ShowRevivalEffect( Vector3 pos )
	{
		GameObject go = Instantiate (effectRevival, pos, Quaternion.identity) as GameObject;
	}

	// 캐릭터 교체 효과 
	public void ShowCharacterSwapEffect( Vector3 pos )
	{
		GameObject go = Instantiate (effectCharacterSwap, pos, Quaternion.identity) as GameObject;
	}

	// 캐릭터 스킬 이펙트 제거
	public void DestroyCharacterSkillEffect()
	{
		// Removes each direct child of the player whose name contains Skill_0; deeper descendants
		// are not searched.
		GameObject playerGo = CharacterManager.GetSharedInstance().GetPlayerGameObject();
		for( int i = 0; i < playerGo.transform.childCount; i++ ){
			if( playerGo.transform.GetChild(i).gameObject.name.Contains("Skill_0") ){
				Destroy( playerGo.transform.GetChild(i).gameObject );
			}
		}
	}

	/// <summary>
	/// Called from Awake; reads the first GameSoundEffect element and adds one entry per child node
	/// from its EffectType, SoundType and BeginTime attributes. A missing or non-numeric attribute
	/// throws and stops the load, keeping the entries added so far.
	/// </summary>
	private void SetEffectSound(){

		string resourcePath = "InformationXML/GameEffectSound";
		TextAsset textAsset = (TextAsset)Resources.Load( resourcePath );
		if( null == textAsset ){
			NL.Log("No GameEffectSound Document");
			return ;
		}
		
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(textAsset.text);
		
		XmlNodeList nodeListEffect = doc.GetElementsByTagName("GameSoundEffect");
		if( 0 == nodeListEffect.Count ){
			NL.Log("No EffectSound!");
			return ;
		}
		
		XmlNodeList nodeList = nodeListEffect[0].ChildNodes;
		foreach( XmlNode node in nodeList )
		{
			GameSoundEffectInformation gameEffectSoundData = new GameSoundEffectInformation();
			
			gameEffectSoundData.effectType = int.Parse(node.Attributes["EffectType"].Value);
			gameEffectSoundData.soundType = int.Parse(node.Attributes["SoundType"].Value);
			// Invariant culture keeps a value like 0.5 parsing the same on devices whose locale
			// uses a comma as decimal separator.
			gameEffectSoundData.beginTime = float.Parse(node.Attributes["BeginTime"].Value, System.Globalization.CultureInfo.InvariantCulture);
						
			gameEffectSoundInfoList.Add(gameEffectSoundData);
		}
	}

}
