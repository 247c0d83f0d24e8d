/*
 * Shows a combo popup that each hit refreshes with the count, the damage bonus and a sprite, and
 * that hides itself afterwards. IncreaseComboCount activates the object, writes the labels, pops
 * the sprite with a scale tween, and restarts the label animations and a 10-second coroutine.
 * Update counts down _lifeTimer alongside the coroutine, and EndCombo hides the popup at once.
 * Every path closes the popup by deactivating the object.
 */
using UnityEngine;
using System.Collections;

public class ComboManager : MonoBehaviour {	
	private int _comboCount;

	private UILabel _comboCountLabel;
	private UILabel _damageLabel;
	private UILabel _multipleLabel;
	private UISprite _comboSprite;

	/// <summary>
	/// Gates the Update countdown. It is set only when a hit activates a hidden popup, and it is
	/// cleared by EndCombo and by the countdown.
	/// </summary>
	private bool _isActive;

	private float _lifeTimer = 10.0f;

	private string _prevSpriteName = string.Empty;
	
	void Awake()
	{
		_comboCountLabel = transform.FindChild ("Label (Combo)").GetComponent<UILabel> ();
		_damageLabel = transform.FindChild ("Label (Damage)").GetComponent<UILabel> ();
		_comboSprite = transform.FindChild ("Sprite (Combo)").GetComponent<UISprite> ();
	}
	
	public void IncreaseComboCount(int count, int damageBonus, string spriteName)
    {
		// Every hit restarts the frame timer here and the coroutine below.
		_lifeTimer = 10.0f;
		// Activation has to come before StartCoroutine below, because Unity cannot start a
		// coroutine on an inactive object.
		if(gameObject.activeInHierarchy == false){
			_isActive = true;
			this.gameObject.SetActive(true);
		}

		_comboCount = count;
		_comboCountLabel.text = "[f0ebdc]" + _comboCount;
		_comboSprite.spriteName = spriteName;
		_comboSprite.MakePixelPerfect ();
		_damageLabel.text = "[f0ebdc]Damage " + damageBonus + "%";

		// A new sprite pops from 3x over 0.2 s and a repeated one from 1.3x over 0.1 s. Both ease
		// to 0.8, and EndTween then sets the scale to 1.
		if(_prevSpriteName != spriteName){
			_comboSprite.transform.localScale = new Vector3(3, 3, 3);
			TweenManager.GetSharedInstance().ScaleEase(_comboSprite.gameObject, TweenManager.EaseType.EaseOutBounce, new Vector3(0.8f, 0.8f, 0.8f), 0.2f, EndTween);
		}else{
			_comboSprite.transform.localScale = new Vector3(1.3f, 1.3f, 1.3f);
			TweenManager.GetSharedInstance().ScaleEase(_comboSprite.gameObject, TweenManager.EaseType.EaseOutBounce, new Vector3(0.8f, 0.8f, 0.8f), 0.1f, EndTween);
		}

		_prevSpriteName = spriteName;

		_damageLabel.GetComponent<Animation> ().GetComponent<Animation> ().Stop ();
		_damageLabel.GetComponent<Animation> ().GetComponent<Animation> ().Play ("ComboText_Damage");
		
		_comboCountLabel.GetComponent<Animation> ().GetComponent<Animation> ().Stop ();
		_comboCountLabel.GetComponent<Animation> ().GetComponent<Animation> ().Play ("ComboText_Num");

		// The coroutine is started by name so it can be stopped by name, which keeps a single
		// 10-second timer pending after each hit.
		StopCoroutine("EndScaleComboText");
		StartCoroutine("EndScaleComboText");
	}

	void EndTween()
	{
		_comboSprite.transform.localScale = Vector3.one;
	}
	
	IEnumerator EndScaleComboText()
	{
		yield return new WaitForSeconds(10);
		
		gameObject.SetActive(false);
	}
	
	public void EndCombo()
	{
		// With a zero count, the call leaves the popup and the animations as they are.
		if(_comboCount > 0){
			_comboCount = 0;
			_isActive = false;

			_comboCountLabel.GetComponent<Animation> ().GetComponent<Animation> ().Stop ();
			_damageLabel.GetComponent<Animation> ().GetComponent<Animation> ().Stop ();
			
			gameObject.SetActive(false);
		}
	}

	void Update()
	{
		// The frame timer here hides the popup 10 s after the last hit, as the coroutine does.
		if (_isActive) {
			_lifeTimer -= Time.deltaTime;

			if(_lifeTimer < 0.0f){
				_isActive = false;
				gameObject.SetActive(false);
			}
		}
	}
}
