using UnityEngine;

/// <summary>
/// Added to every hero and monster: plays the sounds SoundEffectManager's timing data gives for the
/// object's clips (keyed by the object's name), each when the playing clip reaches its begin time.
/// </summary>
public class AnimSoundEventListener : MonoBehaviour
{
	private SoundEffectInformation soundEffectInformation;
	private string stringLastAnimationName = string.Empty;
	private float fLastTime;

	void Update()
	{
		// The data is read in SoundEffectManager's Start, so it is looked up until found.
		if(null == soundEffectInformation)
		{
			string name = gameObject.name.Replace("(Clone)", "");
			SoundEffectManager.GetSharedInstance().GetSoundEffectInformationDictionary().TryGetValue(name, out soundEffectInformation);
			if(null == soundEffectInformation)
			{
				return;
			}
		}

		Animation animation = GetComponent<Animation>();
		foreach(AnimationInformation animationInformation in soundEffectInformation.listAnimation)
		{
			if(!animation.IsPlaying(animationInformation.animationName))
			{
				continue;
			}

			float time = animation[animationInformation.animationName].time;
			// A new clip, or the same clip started again, counts from its beginning.
			if(stringLastAnimationName != animationInformation.animationName || time < fLastTime)
			{
				stringLastAnimationName = animationInformation.animationName;
				fLastTime = -1.0f;
			}

			foreach(TimeInformation timeInformation in animationInformation.listSoundEffectTime)
			{
				if(fLastTime < timeInformation.fBeginTime && timeInformation.fBeginTime <= time)
				{
					PlaySound(timeInformation.nAnimationSound);
				}
			}
			fLastTime = time;
			return;
		}
		stringLastAnimationName = string.Empty;
	}

	private void PlaySound(int soundIndex)
	{
		if(null == AudioManager.GetSharedInstance())
		{
			return;
		}

		var gameSound = AudioManager.GetSharedInstance().GetGameSoundWithIndex(soundIndex);
		if(null == gameSound)
		{
			return;
		}

		// The object's own AudioSource plays it, so the action that cuts the clip (Stop) cuts the sound.
		AudioSource audioSource = GetComponent<AudioSource>();
		audioSource.clip = gameSound.clip;
		audioSource.Play();
	}
}
