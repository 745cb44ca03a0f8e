/*
 * Plays four one-shot sound effects through a single AudioSource that it adds to its own object.
 * Instance is set in Awake, but the source and clips are only created in Start, so calls to the
 * Play methods or SetSoundVolume must come after that.
 */
using UnityEngine;

public class SoundMgr : MonoBehaviour {

	public static SoundMgr Instance;

	AudioSource m_asMain;

	AudioClip m_acSucceed;
	AudioClip m_acFail;
	AudioClip m_acCorrect;
	AudioClip m_acWrong;

	void Awake () 
	{
		Instance = this;
	}

	void Start () 
	{
		SetMainSound();	
	}

	void SetMainSound()
	{
		m_asMain = gameObject.AddComponent<AudioSource>();
		m_asMain.playOnAwake = false;
		m_asMain.loop = false;
		
		m_acSucceed = Resources.Load<AudioClip>("Audio/au_succeed");
		m_acFail = Resources.Load<AudioClip>("Audio/au_fail");
		m_acCorrect = Resources.Load<AudioClip>("Audio/au_right");
		m_acWrong = Resources.Load<AudioClip>("Audio/au_wrong");
	}

	public void PlaySucceed()
	{
		// Play restarts the shared source with the new clip, so a new effect cuts off the one
		// already playing.
		m_asMain.clip = m_acSucceed;
		m_asMain.Play();
	}

	public void PlayFail()
	{
		m_asMain.clip = m_acFail;
		m_asMain.Play();
	}

	public void PlayAnswerCorrect()
	{
		m_asMain.clip = m_acCorrect;
		m_asMain.Play();
	}

	public void PlayAnswerWrong()
	{
		m_asMain.clip = m_acWrong;
		m_asMain.Play();
	}

	public void SetSoundVolume(float Volume)
	{
		m_asMain.volume = Volume;
	}
}
