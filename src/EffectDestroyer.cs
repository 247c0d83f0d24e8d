using UnityEngine;
using System.Collections;

/// <summary>
/// On every effect object: plays the effect's sound after its delay and destroys the effect once its time
/// is over, giving its place back to EffectManager's count of live hit effects.
/// </summary>
public class EffectDestroyer : MonoBehaviour
{
	public float fLifeTime = 2.0f;

	private float fBeginTime;

	void Awake()
	{
		fBeginTime = Time.time;
	}

	void Update()
	{
		if(fLifeTime <= Time.time - fBeginTime)
		{
			if(null != EffectManager.GetSharedInstance())
			{
				EffectManager.GetSharedInstance().KillingHitEffect();
			}
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// EffectManager adds the AudioSource before it calls this.
	/// </summary>
	public void PlayEffectSound(float beginTime, AudioClip clip)
	{
		StartCoroutine(PlaySoundAfter(beginTime, clip));
	}

	private IEnumerator PlaySoundAfter(float beginTime, AudioClip clip)
	{
		yield return new WaitForSeconds(beginTime);

		AudioSource audioSource = GetComponent<AudioSource>();
		audioSource.clip = clip;
		audioSource.Play();
	}
}
