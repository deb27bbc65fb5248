using UnityEngine;

/// <summary>
/// One AudioSource wrapped with a small state machine for loop counting and per-frame fades. Its
/// state is driven by CAudioManager.Update through Frame.
/// </summary>
public class CAudioVoice {
	public enum ePlayState
	{
		kWaiting,
		kPlaying,
		kPaused,
		kStopping,
		kFading,
	};
	
	public enum eFadeDirection
	{
		kFadeUp,
		kFadeDown,
	};
	
	/// <summary>
	/// Both fades step by 0.3 per frame, so a kill reaches zero after 4 frames: 0.7, 0.4, 0.1, then
	/// -0.2.
	/// </summary>
	const float AMT_FADE_PER_FRAME_FOR_KILL = .3f;
	const float AMT_FADE_PER_FRAME_FOR_FADE = .3f;
	
	public	int		LoopCount { get; set; }
	public	AudioSource AudioSource { get; set; }
	float	m_lastVoiceTime;
	float	m_desiredNewVolume = 0.0f;
	float	m_currFadeVol = 1.0f;
	float	m_fadeAmt = 1.0f;
	float	m_origVolume = 1.0f;
	eFadeDirection m_fadeDir = eFadeDirection.kFadeDown;
	ePlayState		m_state = ePlayState.kWaiting;		
	public ePlayState PlayState { get { return m_state; } }
	public string	SoundName { get;  set; }
		
	public CAudioVoice()
	{
	}

	public void Init()
	{
		if (AudioSource == null)
		{
			return;
		}

		// Requires CAudioManager.Singleton to be set and already holding its cached defaults.
		AudioSource.loop = CAudioManager.Singleton.DefLoop;
		AudioSource.priority = CAudioManager.Singleton.DefPriority;
		AudioSource.volume = CAudioManager.Singleton.DefVolume;
		AudioSource.pitch = CAudioManager.Singleton.DefPitch;
		AudioSource.minDistance = CAudioManager.Singleton.DefMinDistance;
		AudioSource.maxDistance = CAudioManager.Singleton.DefMaxDistance;
		AudioSource.clip = null;
		LoopCount = 0;
		m_lastVoiceTime = 0.0f;
		m_currFadeVol = 1.0f;
		m_desiredNewVolume = 0.0f;
		m_origVolume = 1.0f;
		m_fadeAmt = AMT_FADE_PER_FRAME_FOR_FADE;
		m_state = ePlayState.kWaiting;
	}

	public void Frame()
	{
		switch(m_state)
		{
			case ePlayState.kPlaying:
				FramePlaying();
				break;
			case ePlayState.kStopping:
				FramePlaying();			// keep checking viability as we fade out
				FrameStopping();
			break;
			case ePlayState.kFading:
				FramePlaying();			// keep checking viability as we fade down
				FrameFading();
				break;
		}
	}
	
	public void Play()
	{
		// Any nonzero count, including -1 for endless play, turns on native looping; FramePlaying
		// switches it off when a positive count runs out.
		if (LoopCount > 0 || LoopCount < 0)
		{
			AudioSource.loop = true;	// we'll handle looping ourself
		} else
		{
			AudioSource.loop = false;	// we'll handle looping ourself
		}
		AudioSource.Play();
		// Captured after any volume the caller set, so fades scale relative to that volume.
		m_origVolume = AudioSource.volume;
		m_state = ePlayState.kPlaying;
	}

	public void Stop()
	{
		m_state = ePlayState.kStopping;
		if (AudioSource != null)
		{
			m_origVolume =AudioSource.volume;
		}
	}

	public void Pause()
	{
		AudioSource.Pause();
		m_state = ePlayState.kPaused;
	}
	
	public void Unpause()
	{
		AudioSource.Play();
		m_state = ePlayState.kPlaying;
	}

	public bool IsState(ePlayState desiredState)
	{
		return m_state == desiredState;
	}

	void FramePlaying()
	{
		// A loop is detected by the playback time going backwards. Negative counts never get here,
		// so they loop forever.
		if (LoopCount > 0)
		{
			if (AudioSource.time < m_lastVoiceTime && LoopCount > 0)
			{
				LoopCount--;	// we're doing more loops
			}
			if (LoopCount == 0)
			{
				AudioSource.loop = false;
			}
			m_lastVoiceTime = AudioSource.time;
		}
	}
	
	void FrameStopping()
	{
		m_currFadeVol -= AMT_FADE_PER_FRAME_FOR_KILL;						// fade over x frames
		if (m_currFadeVol <= 0.0f)
		{
			// we're all done, we're dead, clean up and make ready for reuse
			m_state = ePlayState.kWaiting;
			AudioSource.Stop();
			m_currFadeVol = 1.0f;		
		} 
		else 
		{
			AudioSource.volume = m_origVolume * m_currFadeVol;
		}
	}

	public void SetPitch(float pitch)
	{
		if (AudioSource != null)
		{
			AudioSource.pitch = pitch;
		}
	}

	/// <summary>
	/// Only starts from kPlaying; a paused, stopping or already fading voice ignores the request.
	/// newVolume is a fraction of the volume captured at Play, and only exactly 1.0 fades upward.
	/// </summary>
	public void StartFade(float newVolume, float fadeAmtOverride = -1.0f)
	{
		if (m_state == ePlayState.kPlaying)
		{
			// we want to fade in or out to a specific level
			m_state = ePlayState.kFading;
			if (newVolume == 1.0f)
			{
				m_fadeDir = eFadeDirection.kFadeUp;
			} else
			{
				m_fadeDir = eFadeDirection.kFadeDown;
			}
			m_desiredNewVolume = newVolume;
			// The fade starts from the current volume as a fraction of m_origVolume.
			m_currFadeVol = m_origVolume > 0.0f ? AudioSource.volume / m_origVolume : 0.0f;
			
			// figure out the fade amount
			if (fadeAmtOverride != -1.0f)
			{
				m_fadeAmt = fadeAmtOverride;
			} else
			{
				m_fadeAmt = AMT_FADE_PER_FRAME_FOR_FADE;
			}
		}
	}

	void FrameFading()
	{
		bool fadeComplete = false;
		if (m_fadeDir == eFadeDirection.kFadeDown)
		{
			m_currFadeVol -= m_fadeAmt;						// fade over x frames
			fadeComplete = m_currFadeVol <= m_desiredNewVolume;
		}
		else
		{
			m_currFadeVol += m_fadeAmt;						// fade over x frames
			fadeComplete = m_currFadeVol >= m_desiredNewVolume;
		}
		
		if (fadeComplete)
		{
			m_state = ePlayState.kPlaying;	// revert to playing
			AudioSource.volume = m_desiredNewVolume * m_origVolume;
		} 
		else 
		{
			AudioSource.volume = m_currFadeVol * m_origVolume;
		}
	}
}
