using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays music and sound effects by name at the master volumes kept in PlayerPrefs "MusicVolume" and
/// "SFXVolume" (full volume until they are first set).
/// </summary>
public class AudioManager : MonoBehaviour
{
	public float mMasterBGMVolume = 1f;
	public float mMasterSEVolume = 1f;

	private AudioSource mBGMSource;
	private AudioSource mSESource;
	private Dictionary<string, AudioClip> mClips = new Dictionary<string, AudioClip>();

	private static AudioManager instance = null;
	public static AudioManager GetInstance()
	{
		if (instance == null)
		{
			instance = FindObjectOfType(typeof(AudioManager)) as AudioManager;
			if (instance == null)
			{
				instance = new GameObject("AudioManager").AddComponent<AudioManager>();
				DontDestroyOnLoad(instance.gameObject);
			}
		}
		return instance;
	}

	void Awake()
	{
		mBGMSource = gameObject.AddComponent<AudioSource>();
		mSESource = gameObject.AddComponent<AudioSource>();
		if (!PlayerPrefs.HasKey("MusicVolume"))
		{
			PlayerPrefs.SetFloat("MusicVolume", 1f);
			PlayerPrefs.SetFloat("SFXVolume", 1f);
		}
		SetVolumeFromPlayerPrefs();
	}

	private AudioClip GetClip(string inName)
	{
		if (!mClips.ContainsKey(inName))
		{
			mClips[inName] = new AudioClip();
			mClips[inName].name = inName;
		}
		return mClips[inName];
	}

	public void PlayBGM(string inName, bool inbLoop)
	{
		mBGMSource.clip = GetClip(inName);
		mBGMSource.loop = inbLoop;
		mBGMSource.volume = mMasterBGMVolume;
		mBGMSource.Play();
	}

	public void StopBGM()
	{
		mBGMSource.Stop();
	}

	public void PlaySE(string inName)
	{
		PlaySE(inName, Vector3.zero, false);
	}

	public void PlaySE(string inName, Vector3 inPosition)
	{
		PlaySE(inName, inPosition, false);
	}

	public void PlaySE(string inName, bool inbLoop)
	{
		PlaySE(inName, Vector3.zero, inbLoop);
	}

	/// <summary>
	/// The board is flat, so the position does not change the sound. A looping effect takes the effect
	/// source over until the next one.
	/// </summary>
	public void PlaySE(string inName, Vector3 inPosition, bool inbLoop)
	{
		mSESource.volume = mMasterSEVolume;
		if (inbLoop)
		{
			mSESource.clip = GetClip(inName);
			mSESource.loop = true;
			mSESource.Play();
		}
		else
		{
			mSESource.PlayOneShot(GetClip(inName), mMasterSEVolume);
		}
	}

	public void SetVolumeFromPlayerPrefs()
	{
		mMasterBGMVolume = PlayerPrefs.GetFloat("MusicVolume");
		mMasterSEVolume = PlayerPrefs.GetFloat("SFXVolume");
		mBGMSource.volume = mMasterBGMVolume;
	}
}
