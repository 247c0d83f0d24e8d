/*
 * Shows one floating damage number: SetDamage resets the label, starts a one-second rise of 100
 * units and a fade to transparent, then a coroutine hides it after one second. _isActive marks the
 * label as busy so the pool skips it until that coroutine clears it.
 */
using UnityEngine;
using System.Collections;

public class DamageLabel : MonoBehaviour {

	public bool _isActive;
	private UILabel _damageLabel;

	void Awake() {
		_damageLabel = transform.GetComponent<UILabel>();
	}
	
	public void SetDamage(int damage, bool isCritical) {
		_isActive = true;
		_damageLabel.alpha = 1;
		// Stops a pending hide from an earlier call, so a label reused mid-animation is not
		// switched off early by the old coroutine.
		StopCoroutine("StartCoroutine");

		TweenManager.GetSharedInstance().PositionEaseStop(gameObject);
		
		_damageLabel.MakePixelPerfect();
		_damageLabel.text = damage.ToString("n0");
		_damageLabel.color = isCritical == true ? Color.yellow : Color.white;
		
		gameObject.SetActive(true);
		TweenManager.GetSharedInstance().PositionEase(gameObject, TweenManager.EaseType.EaseOutCirc, new Vector3(transform.localPosition.x, transform.localPosition.y + 100.0f, transform.localPosition.z), 1.0f, true);
		TweenAlpha.Begin(_damageLabel.gameObject, 1.0f, 0);
		StartCoroutine("StartCoroutine");
	}

	IEnumerator StartCoroutine() {
		yield return new WaitForSeconds(1.0f);
		_isActive = false;
		TweenManager.GetSharedInstance().PositionEaseStop(_damageLabel.gameObject);
		gameObject.SetActive(false);
	}
}
