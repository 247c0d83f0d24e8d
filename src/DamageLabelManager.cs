/*
 * Keeps a pool of thirty damage labels, made once in Awake under the main panel's center anchor,
 * and OutDamage gives the first idle one a position and value. Each call also passes the damage to
 * GameInformationStorage as a possible best.
 */
using UnityEngine;
using System.Collections.Generic;

public class DamageLabelManager : MonoBehaviour {

	private static DamageLabelManager sharedInstance = null;
	/// <summary>
	/// Returns null until some instance has run Awake; a later Awake replaces the instance.
	/// </summary>
	public static DamageLabelManager GetSharedInstance() { return sharedInstance; }

	List<DamageLabel> _damageLabelList;
	
	void Awake() {
		//Instance Setting
		sharedInstance = this;

		//List Setting
		_damageLabelList = new List<DamageLabel>();
		for(int i=0;i<30;i++)
		{
			GameObject labelObject = (GameObject)Instantiate(Resources.Load("Prefebs/3.Play/LabelDamage"), Vector3.zero, Quaternion.identity);
			labelObject.transform.parent = transform.FindChild("Camera/Anchor/PanelMain/CenterAnchor");
			labelObject.transform.localPosition = Vector3.zero;
			labelObject.transform.localScale = Vector3.one;
			labelObject.SetActive(false);
			_damageLabelList.Add(labelObject.GetComponent<DamageLabel>());
		}
	}

	public void OutDamage(Vector3 position, int damage, bool isCritical) {
		GameInformationStorage.GetSharedInstance().SetBestDamage(damage);

		// Turns a screen position into offsets from the screen center, raised 30 units; on a
		// 1280x720 screen, (640, 360) becomes (0, 30, -1).
		Vector3 outPosition = new Vector3(position.x-(Screen.width*0.5f), position.y-(Screen.height*0.5f)+30f, -1);
		// If all thirty labels are active, the damage is not shown.
		for(int i=0;i<_damageLabelList.Count;i++)
		{
			if(_damageLabelList[i]._isActive == false)
			{
				_damageLabelList[i].transform.localPosition = outPosition;
				_damageLabelList[i].SetDamage(damage, isCritical);
				return;
			}
		}
	}
}
