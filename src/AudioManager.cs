using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays the game's music and sound effects by name, one AudioSource a sound on this object, kept
/// across scene loads. Music (BGM) and effects (SE) can each be switched off; the choice is saved.
/// </summary>
public class AudioManager : MonoBehaviour
{
	private const string KEY_BGM_ON = "Audio_BGM";
	private const string KEY_SE_ON = "Audio_SE";
	private const string SOUND_PATH = "Sound/";

	private static AudioManager _sharedInstance;

	private Dictionary<string, AudioSource> _sounds = new Dictionary<string, AudioSource>();
	private Dictionary<int, AudioSource> _gameSounds = new Dictionary<int, AudioSource>();
	private AudioSource _bgm;

	public static AudioManager GetSharedInstance()
	{
		if( _sharedInstance == null )
		{
			GameObject go = new GameObject( "AudioManager" );
			_sharedInstance = go.AddComponent<AudioManager>();
			DontDestroyOnLoad( go );
		}

		return _sharedInstance;
	}

	public bool IsBGMOn()
	{
		return PlayerPrefs.GetInt( KEY_BGM_ON, 1 ) == 1;
	}

	public bool IsSEOn()
	{
		return PlayerPrefs.GetInt( KEY_SE_ON, 1 ) == 1;
	}

	/// <summary>
	/// Saves the music switch; the caller stops or starts the music.
	/// </summary>
	public void SetBGMOn( bool isOn )
	{
		PlayerPrefs.SetInt( KEY_BGM_ON, isOn ? 1 : 0 );
	}

	public void SetSEOn( bool isOn )
	{
		PlayerPrefs.SetInt( KEY_SE_ON, isOn ? 1 : 0 );
	}

	/// <summary>
	/// Plays the named track in a loop in place of the one playing; nothing while music is off.
	/// </summary>
	public void PlayBGM( string name )
	{
		if( !IsBGMOn() )
			return;

		AudioSource source = GetSound( name );
		if( _bgm == source && _bgm.isPlaying )
			return;

		StopAllBGM();
		_bgm = source;
		_bgm.loop = true;
		_bgm.Play();
	}

	public void StopAllBGM()
	{
		if( _bgm != null )
		{
			_bgm.Stop();
			_bgm = null;
		}
	}

	/// <summary>
	/// Plays the named effect once; nothing while effects are off.
	/// </summary>
	public void PlaySoundWithName( string name )
	{
		if( !IsSEOn() )
			return;

		GetSound( name ).Play();
	}

	public void StopSoundWithName( string name )
	{
		AudioSource source;
		if( _sounds.TryGetValue( name, out source ) )
		{
			source.Stop();
		}
	}

	public void PlayDamageSound()
	{
		PlaySoundWithName( "Damage" );
	}

	/// <summary>
	/// The counting sound of a rising number; the caller stops it with
	/// StopSoundWithName("Increase_Number").
	/// </summary>
	public void PlayIncreaseNumberSound()
	{
		if( !IsSEOn() )
			return;

		AudioSource source = GetSound( "Increase_Number" );
		source.loop = true;
		source.Play();
	}

	/// <summary>
	/// The source of a numbered game sound (the sound types of the effect table), for effects that
	/// play its clip themselves.
	/// </summary>
	public AudioSource GetGameSoundWithIndex( int index )
	{
		AudioSource source;
		if( !_gameSounds.TryGetValue( index, out source ) || source == null )
		{
			source = CreateSource( "GameSound" + index );
			_gameSounds[index] = source;
		}

		return source;
	}

	private AudioSource GetSound( string name )
	{
		AudioSource source;
		if( !_sounds.TryGetValue( name, out source ) || source == null )
		{
			source = CreateSource( name );
			_sounds[name] = source;
		}

		return source;
	}

	private AudioSource CreateSource( string name )
	{
		AudioSource source = gameObject.AddComponent<AudioSource>();
		source.playOnAwake = false;
		source.clip = Resources.Load( SOUND_PATH + name, typeof(AudioClip) ) as AudioClip;
		return source;
	}
}
