using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Handles playing sounds from a sound bank.
/// </summary>
public class CHonorAudioManager : MonoBehaviour 
{
	/// <summary>
	/// [Converteds from prefab to instance]
	/// The sound bank from which sounds will play.
	/// </summary>
	public CSoundBank m_mainSoundBank = null;
	
	/// <summary>
	/// [Converteds from prefab to instance]
	/// The sounds that are currently playing.
	/// </summary>
	private List<CAudioVoice> m_activeSounds = new List<CAudioVoice>();

	/// <summary>
	/// [Converteds from prefab to instance]
	/// The sounds we want to play.
	/// </summary>
	private List<string> m_pendingSounds = new List<string>();

	/// <summary>
	/// [Converteds from prefab to instance]
	/// Sounds we want to kill.
	/// </summary>
	private List<CAudioVoice> m_dyingSounds = new List<CAudioVoice>();

	/// <summary>
	/// [Converteds from prefab to instance]
	/// Dying music.
	/// </summary>
	private CAudioVoice m_dyingMusic = null;

	/// <summary>
	/// [Converteds from prefab to instance]
	/// Active music.
	/// </summary>
	private CAudioVoice m_activeMusic = null;

	/// <summary>
	/// [Converteds from prefab to instance]
	/// Name of the active music,
	/// </summary>
	private string m_activeMusicName = null;

	/// <summary>
	/// [Converteds from prefab to instance]
	/// Global flag an audio.
	/// </summary>
	private static CHonorAudioManager s_audioManager = null;

	/// <summary>
	/// [Converteds from prefab to instance]
	/// Singleton access for the audio manager
	/// </summary>
	public static CHonorAudioManager Singleton
	{
		get { return s_audioManager; }
	}

	/// <summary>
	/// [Converteds from prefab to instance]
	/// Creates the sound manager.
	/// </summary>
	public static void Create()
	{
		// Expects a prefab at Resources/Audio/AudioManager with this component on it.
		GameObject go_audio_prefab = (GameObject)Resources.Load("Audio/AudioManager");

		GameObject go_audio_instance = (GameObject)Instantiate(go_audio_prefab);
		go_audio_instance.SetActive(true);

		s_audioManager = go_audio_instance.GetComponent<CHonorAudioManager>();
	}

	/// <summary>
	/// [Converteds from prefab to instance]
	/// Shutdown the audio manager.
	/// </summary>
	public static void Shutdown()
	{
		// Only clears the static reference; the instantiated GameObject is left as is.
		s_audioManager = null;
	}

	/// <summary>
	/// [Converteds from prefab to instance]
	/// Plays a sound from an array
	/// </summary>
	/// <param name="sounds"></param>
	public void PlaySoundArray(List<string> sounds)
	{
		// Separate out any duplicates from what we addedest before.
		//  Don't re-add those;
		m_pendingSounds.Clear();
		// A working copy; entries matched to an active sound are removed so only new names are
		// left to start.
		m_pendingSounds.AddRange(sounds);
		
		// Search for old sounds and kill sounds that are no longer in the new ambience.
		for (int i = m_activeSounds.Count - 1; i >= 0; i--)
		{
			bool found = false;
			for (int j = 0; j < m_pendingSounds.Count; j++)
			{
				if (m_activeSounds[i].SoundName == m_pendingSounds[j])
				{
					found = true;
					// Removes only one match, so a name listed twice can keep two matching voices
					// playing, or start a second one.
					m_pendingSounds.RemoveAt(j);
					break;
				}
			}

			// Kill sounds that aren't in the list of pending sounds.
			if (!found)
			{
				m_mainSoundBank.KillSound(m_activeSounds[i]);
				m_activeSounds.RemoveAt(i);
			}
		}

		// Only names that matched no active sound get here, so sounds already playing continue
		// without a restart.
		for (int i = 0; i < m_pendingSounds.Count; i++)
		{
			AddSound(m_pendingSounds[i], false);
		}
	}

	/// <summary>
	/// [Converteds from prefab to instance]
	/// Add a sound to the currently playing sounds.
	/// </summary>
	/// <param name="soundName"></param>
	public void AddSound(string soundName, bool randomPhase = false)
	{
		CAudioVoice voice = PlaySound(soundName);
		// The voice is tracked only if it has a source and a clip; otherwise it is neither tracked
		// nor faded in.
		if (voice != null && voice.AudioSource != null && voice.AudioSource.clip != null)
		{
			if (randomPhase)
			{
				voice.AudioSource.time = Random.Range(0f, voice.AudioSource.clip.length);
			}

			// A loop count of -1 marks a looping voice; it starts silent and fades in rather than
			// cutting in at full volume.
			if (voice.LoopCount == -1)
			{
				voice.AudioSource.volume = 0f;
				voice.StartFade(1, 0.01f);
			}
			
			m_activeSounds.Add(voice);
		}
		else
		{
			CIdolDebug.PrintWarning("Attempt to play the sound "+soundName+" returned null.");
		}
	}

	/// <summary>
	/// [Converteds from prefab to instance]
	/// Removes a sound from the playing sounds.
	/// </summary>
	/// <param name="soundName"></param>
	public void RemoveSound(string soundName)
	{
		for (int i = m_activeSounds.Count - 1; i >= 0; i--)
		{
			if (m_activeSounds[i].SoundName == soundName)
			{
				m_mainSoundBank.KillSound(m_activeSounds[i]);

				m_activeSounds.RemoveAt(i);
				// Stops after the newest matching voice, so duplicates of the same name need one
				// call each.
				break;
			}
		}
	}

	/// <summary>
	/// [Converteds from prefab to instance]
	/// Add the component upgrade sound.
	/// </summary>
	/// <param name="componentLevel"></param>
	public void AddComponentSound(int componentLevel)
	{
		switch (componentLevel)
		{
		case 1:
			Singleton.AddSound(HonorAudio.COMPONENT_LEVEL_01);
			break;
		case 2:
			Singleton.AddSound(HonorAudio.COMPONENT_LEVEL_02);
			break;
		case 3:
			Singleton.AddSound(HonorAudio.COMPONENT_LEVEL_03);
			break;
		case 4:
			Singleton.AddSound(HonorAudio.COMPONENT_LEVEL_04);
			break;
		case 5:
			Singleton.AddSound(HonorAudio.COMPONENT_LEVEL_05);
			break;
		case 6:
			Singleton.AddSound(HonorAudio.COMPONENT_LEVEL_06);
			break;
		case 7:
			Singleton.AddSound(HonorAudio.COMPONENT_LEVEL_07);
			break;
		case 8:
			Singleton.AddSound(HonorAudio.COMPONENT_LEVEL_08);
			break;
		case 9:
			Singleton.AddSound(HonorAudio.COMPONENT_LEVEL_09);
			break;
		case 10:
			Singleton.AddSound(HonorAudio.COMPONENT_LEVEL_10);
			break;
		}
	}

	/// <summary>
	/// [Converteds from prefab to instance]
	/// Rmove the component upgrade sound.
	/// </summary>
	/// <param name="componentLevel"></param>
	public void RemoveComponentSound(int componentLevel)
	{
		switch (componentLevel)
		{
		case 1:
			Singleton.RemoveSound(HonorAudio.COMPONENT_LEVEL_01);
			break;
		case 2:
			Singleton.RemoveSound(HonorAudio.COMPONENT_LEVEL_02);
			break;
		case 3:
			Singleton.RemoveSound(HonorAudio.COMPONENT_LEVEL_03);
			break;
		case 4:
			Singleton.RemoveSound(HonorAudio.COMPONENT_LEVEL_04);
			break;
		case 5:
			Singleton.RemoveSound(HonorAudio.COMPONENT_LEVEL_05);
			break;
		case 6:
			Singleton.RemoveSound(HonorAudio.COMPONENT_LEVEL_06);
			break;
		case 7:
			Singleton.RemoveSound(HonorAudio.COMPONENT_LEVEL_07);
			break;
		case 8:
			Singleton.RemoveSound(HonorAudio.COMPONENT_LEVEL_08);
			break;
		case 9:
			Singleton.RemoveSound(HonorAudio.COMPONENT_LEVEL_09);
			break;
		case 10:
			Singleton.RemoveSound(HonorAudio.COMPONENT_LEVEL_10);
			break;
		}
	}

	/// <summary>
	/// [Converteds from prefab to instance]
	/// Plays a sound from the main sound bank.
	/// </summary>
	/// <param name="soundName"></param>
	/// <returns></returns>
	public CAudioVoice PlaySound(string soundName)
	{
		if (m_mainSoundBank != null)
		{
			return m_mainSoundBank.Play(soundName);
		}

		CIdolDebug.PrintErrorConsole("The main sound bank was null.");
		return null;
	}

	/// <summary>
	/// [Converteds from prefab to instance]
	/// Kills the sound.
	/// </summary>
	/// <param name="audioVoice"></param>
	public void KillSound(CAudioVoice audioVoice)
	{
		if (m_mainSoundBank != null && audioVoice != null)
		{
			m_mainSoundBank.KillSound(audioVoice);
		}
	}

	/// <summary>
	/// [Converteds from prefab to instance]
	/// Update the audio manager
	/// </summary>
	public void Update()
	{
		//	Remove faded out loops
		for (int i = m_activeSounds.Count - 1; i >= 0; i--)
		{
			// Voices that have stopped playing are dropped from the list without calling
			// KillSound.
			if (m_activeSounds[i].AudioSource.isPlaying == false)
			{
				m_activeSounds.RemoveAt(i);
			}
		}

		//	Kill out dying sounds after we fade out.
		for (int i = m_dyingSounds.Count - 1; i >= 0; i--)
		{
			if (m_dyingSounds[i].PlayState == CAudioVoice.ePlayState.kPlaying)
			{
				m_dyingSounds[i].Stop();
				m_dyingSounds.RemoveAt(i);
			}
		}
	}

	/// <summary>
	/// [Converteds from prefab to instance]
	/// Sets whether music is enabled or not.
	/// </summary>
	/// <param name="enabled"></param>
	public void SetMusicEnabled(bool enabled)
	{
		// Music here means looping voices (loop count -1); SetSFXEnabled handles every other
		// voice.
		if (enabled)
		{
			CAudioManager.Singleton.MusicVol = 1.0f;
			for (int i = 0; i < m_activeSounds.Count; i++ )
			{
				if (m_activeSounds[i].LoopCount == -1)
				{
					m_activeSounds[i].AudioSource.volume = 1.0f;
				}
			}
		}
		else
		{
			CAudioManager.Singleton.MusicVol = 0.0f;
			for (int i = 0; i < m_activeSounds.Count; i++)
			{
				if (m_activeSounds[i].LoopCount == -1)
				{
					m_activeSounds[i].AudioSource.volume = 0;
				}
			}
		}
	}

	/// <summary>
	/// [Converteds from prefab to instance]
	/// Sets whether the sound will play or not.
	/// </summary>
	/// <param name="enabled"></param>
	public void SetSFXEnabled(bool enabled)
	{
		if(enabled)
		{
			CAudioManager.Singleton.SoundVol = 1.0f;
			for (int i = 0; i < m_activeSounds.Count; i++ )
			{
				if (m_activeSounds[i].LoopCount != -1)
				{
					m_activeSounds[i].AudioSource.volume = 1.0f;
				}
			}
		}
		else
		{
			CAudioManager.Singleton.SoundVol = 0.0f;
			for (int i = 0; i < m_activeSounds.Count; i++)
			{
				if (m_activeSounds[i].LoopCount != -1)
				{
					m_activeSounds[i].AudioSource.volume = 0;
				}
			}
		}
	}
}
