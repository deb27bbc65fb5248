/*
 * Plays game audio through a fixed pool of AudioSource objects, plus one dedicated music voice and
 * one dedicated ambient voice. The first instance to wake becomes the static singleton and builds
 * the pool once, under a persistent parent object; later instances return early from Update,
 * StopAllSounds and the Play methods. Play requests take a free voice, configure it and track it
 * in the active list, and each Update ticks active voices and returns finished ones to the free
 * stack. Voices restore their settings from defaults cached off the template AudioSource, so
 * InitDefaults must run before any voice is reset.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CAudioManager : MonoBehaviour {
	/*
	 * 
	 * 
	 * This is the main entry into the audio system
	 * 
	 * 
	 */
	
	public GameObject		m_sourceObject;					// The sound object
	/// <summary>
	/// Copy of the template whose AudioSource becomes the first pooled voice; Shutdown skips it
	/// while destroying voices and destroys it separately.
	/// </summary>
	GameObject				m_instSourceObject = null;
	/// <summary>
	/// Persistent container for the 63 other pool objects and the music and ambient objects.
	/// </summary>
	GameObject				m_parentGameObject = null;

	/// <summary>
	/// Voices that are playing or paused; Update moves each back to m_freeVoices once it stops.
	/// </summary>
	List<CAudioVoice>		m_activeVoices = null;
	/// <summary>
	/// Voices ready for PlaySound; when this is empty PlaySound returns null.
	/// </summary>
	Stack<CAudioVoice>		m_freeVoices = null;
	CAudioVoice				m_musicVoice = null;
	CAudioVoice				m_ambientVoice = null;
	/// <summary>
	/// Static, so a listener found or added by one manager is reused rather than added again.
	/// </summary>
	static	AudioListener	mListener = null;

	float					m_musicVol = 1.0f;
	/// <summary>
	/// Volume modifier of the current music clip, kept so the MusicVol setter can rescale playing
	/// music without the clip's params.
	/// </summary>
	float					m_musicVolModifier = 1.0f;
	float					m_soundVol = 1.0f;
	/// <summary>
	/// Pool size: the template copy plus 63 new instances, not counting the music and ambient
	/// voices, so 66 AudioSources in all.
	/// </summary>
	static				int	s_maxVoices = 64;
	bool					m_defLoop;
	int						m_defPriority = 128;
	float					m_defVolume = 1.0f;
	float					m_defPitch = 1.0f;
	float					m_defMinDistance;
	float					m_defMaxDistance = 100.0f;
	
	public bool DefLoop
	{
		get { return m_defLoop; }
	}
	public int DefPriority
	{
		get { return m_defPriority; }
	}
	public float DefVolume
	{
		get { return m_defVolume; }
	}
	public float DefPitch
	{
		get { return m_defPitch; }
	}
	public float DefMinDistance
	{
		get { return m_defMinDistance; }
	}
	public float DefMaxDistance
	{
		get { return m_defMaxDistance; }
		// A new value reaches a voice only when CAudioVoice.Init next runs on it.
		set { m_defMaxDistance = value; }
	}

	static CAudioManager s_audioManager = null;
	public static CAudioManager Singleton
	{
		get { return s_audioManager; }
	}

	/// <summary>
	/// The first manager to wake claims the singleton and builds the pool; later ones build no pool
	/// and fail the singleton checks elsewhere.
	/// </summary>
	void Awake()
	{
		if (s_audioManager != null)
		{
			return;
		}
		s_audioManager = this;
		s_audioManager.Init();
	}

	public float SoundVol
	{
		get { return m_soundVol; }
		// Saved under "SVol" and read back by Init; only sounds and ambience started afterwards
		// pick up the new level.
		set { m_soundVol = value; PlayerPrefs.SetFloat("SVol", value); }
	}
	
	public float MusicVol
	{
		get { return m_musicVol; }
		// The music voice keeps the per-clip modifier and default volume that PlayMusic multiplies
		// in.
		set { m_musicVol = value; if (m_musicVoice!=null) { m_musicVoice.AudioSource.volume = m_musicVol * m_musicVolModifier * DefVolume; } PlayerPrefs.SetFloat("MVol", value); }
	}

	/// <summary>
	/// Saved volumes load first, then the template is copied, a listener is ensured and defaults
	/// are cached before any voice is initialized, since CAudioVoice.Init reads them through
	/// Singleton.
	/// </summary>
	void Init()
	{
		m_soundVol = PlayerPrefs.GetFloat("SVol", m_soundVol);
		m_musicVol = PlayerPrefs.GetFloat("MVol", m_musicVol);

		// The AudioSource template is loaded only when the inspector left it empty; either way it
		// is instantiated once here.
		if (m_sourceObject == null)
		{
			m_sourceObject = (GameObject)Resources.Load("Audio/AudioSourceObject");
			if (m_sourceObject == null)
			{
				CIdolDebug.Print("Unable to find AudioSourceObject");
				return;
			}
		}
		
		m_instSourceObject = Instantiate(m_sourceObject) as GameObject;
		DontDestroyOnLoad(m_instSourceObject);
		
		// Uses an existing AudioListener, otherwise attaches one to the main camera or, failing
		// that, to any camera; with no camera at all none is added.
		if (mListener == null)
		{
			mListener = FindObjectOfType(typeof(AudioListener)) as AudioListener;
			if (mListener == null)
			{
    			//get the first camera we can find
    			Camera firstCamera = Camera.main;		// all in one shot
				
				// Main seems to fail on android sometimes, not sure why
				if (firstCamera == null)
				{
					// manually find the main camera then
					
					firstCamera = FindObjectOfType(typeof(Camera)) as Camera;
				}
				
    			if (firstCamera != null)
    			{
        			mListener = firstCamera.gameObject.AddComponent<AudioListener>();
    			}
			}
		}

		AudioSource tsource = m_instSourceObject.GetComponent<AudioSource>();
		// The pools and the music and ambient voices are only built when the template carries an
		// AudioSource.
		if (tsource != null)
		{
			InitDefaults(tsource);
			
			m_freeVoices = new Stack<CAudioVoice>(s_maxVoices);
			m_activeVoices = new List<CAudioVoice>(s_maxVoices);
			
			List<GameObject> newGameObjects = new List<GameObject>(s_maxVoices);
			
			GameObject	mvGameObject = null;
			GameObject	avGameObject = null;
			// The template copy's AudioSource is pooled as voice 0, so the loop below creates only
			// 63 new objects.
			CAudioVoice voice = new CAudioVoice();
			voice.AudioSource = tsource;
			m_freeVoices.Push(voice);
			voice.AudioSource.gameObject.SetActive(false);
			
			// Starts at 1 because voice 0 is the template copy; each new voice is reset, pushed
			// and deactivated until PlaySound takes it.
			for (int i = 1; i < s_maxVoices; ++i)
			{
				GameObject newGameObject = (GameObject)Instantiate(m_sourceObject);
				DontDestroyOnLoad(newGameObject);
				
				AudioSource source = newGameObject.GetComponent<AudioSource>();
				voice = new CAudioVoice();
				voice.AudioSource = source;
				voice.Init();
				m_freeVoices.Push(voice);
				voice.AudioSource.gameObject.SetActive(false);
				newGameObjects.Add(newGameObject);
			}
			
			// Music and ambient live outside the stack, so PlaySound never hands them out and a
			// full pool cannot block them.
			if (m_musicVoice == null) {
				GameObject newGameObject = (GameObject)Instantiate(m_sourceObject);
				DontDestroyOnLoad(newGameObject);
				newGameObject.name = "MusicVoice";
				
				AudioSource source = newGameObject.GetComponent<AudioSource>();
				voice = new CAudioVoice();
				voice.AudioSource = source;
				voice.Init();
				voice.AudioSource.gameObject.SetActive(false);
				m_musicVoice = voice;
				mvGameObject = newGameObject;
			}
			if (m_ambientVoice == null) {
				GameObject newGameObject = (GameObject)Instantiate(m_sourceObject);
				DontDestroyOnLoad(newGameObject);
				newGameObject.name = "AmbientVoice";
				
				AudioSource source = newGameObject.GetComponent<AudioSource>();
				voice = new CAudioVoice();
				voice.AudioSource = source;
				voice.Init();
				voice.AudioSource.gameObject.SetActive(false);
				m_ambientVoice = voice;
				avGameObject = newGameObject;
			}
			

			m_parentGameObject = new GameObject();
			m_parentGameObject.name = "AudioManagerVoices";
			
			DontDestroyOnLoad(m_parentGameObject);
			
			// s_maxVoices-1 matches the 63 objects made in the loop; the template copy is not
			// reparented.
			for (int i = 0; i < s_maxVoices-1; ++i)
			{
				newGameObjects[i].transform.parent = m_parentGameObject.transform;
			}
			
			if (mvGameObject != null) {
				mvGameObject.transform.parent = m_parentGameObject.transform;
			}
			
			if (avGameObject != null) {
				avGameObject.transform.parent = m_parentGameObject.transform;
			}
		}
	}

	/// <summary>
	/// Stops everything, then destroys the voices on the free stack, the music, ambient and
	/// template objects and the container; m_sourceObject is cleared so the teardown block does not
	/// repeat.
	/// </summary>
	public void Shutdown()
	{
		StopAllSounds();
	
		if (m_sourceObject != null)
		{
			CAudioVoice voice = m_freeVoices.Pop();
			while (voice != null)
			{
				// The template copy is skipped here and destroyed once below.
				if (voice.AudioSource.gameObject != m_instSourceObject)
				{
					Destroy(voice.AudioSource.gameObject);
				}
				if (m_freeVoices.Count > 0)
				{
					voice = m_freeVoices.Pop();
				}
				else
				{
					voice = null;
				}
			}

			if (m_musicVoice != null) {
				Destroy(m_musicVoice.AudioSource.gameObject);
				m_musicVoice = null;
			}

			if (m_ambientVoice != null) {
				Destroy(m_ambientVoice.AudioSource.gameObject);
				m_ambientVoice = null;
			}
			
			Destroy(m_instSourceObject);
			m_instSourceObject = null;
			
			if (m_parentGameObject != null)
			{
				Destroy(m_parentGameObject);
			}
			m_parentGameObject = null;
			m_sourceObject = null;
		}
	}
	
	/// <summary>
	/// These cached values are what CAudioVoice.Init writes back into a voice on every reset.
	/// </summary>
	void InitDefaults(AudioSource copyFrom)
	{
		// cache the defaults for easy resetting later	
		m_defLoop = copyFrom.loop;
		m_defPriority = copyFrom.priority;
		m_defVolume = copyFrom.volume;
		m_defPitch = copyFrom.pitch;
		m_defMinDistance = copyFrom.minDistance;
		m_defMaxDistance = copyFrom.maxDistance;
	}

	/// <summary>
	/// Fades and loop counting in CAudioVoice advance only through the Frame calls made here.
	/// </summary>
	public void Update()
	{
		if (this != s_audioManager)
		{
			return;
		}
		
		//
		// go through active list and destroy/convert dead voices
		//
		for (int voiceIndex = m_activeVoices.Count-1; voiceIndex >= 0; --voiceIndex)
		{
			if (m_activeVoices[voiceIndex].AudioSource.isPlaying == false &&
			    m_activeVoices[voiceIndex].IsState(CAudioVoice.ePlayState.kPaused) == false)
			{
				CAudioVoice voice = m_activeVoices[voiceIndex];
				voice.Init();
				m_activeVoices.RemoveAt(voiceIndex);
				m_freeVoices.Push(voice);
				voice.AudioSource.gameObject.SetActive(false);
			}
			else
			{
				m_activeVoices[voiceIndex].Frame();
			}
		}

		// handle the "special" sounds - Music and Ambience
		if (m_musicVoice != null)
		{
			if (m_musicVoice.AudioSource.isPlaying == false &&
			    m_musicVoice.IsState(CAudioVoice.ePlayState.kPaused) == false)
			{
				// only delete it if we're stopped and it's not waiting to be played
				if (m_musicVoice.IsState(CAudioVoice.ePlayState.kWaiting) == false)
				{
					m_musicVoice.Init();
				}
			}
			else
			{
				m_musicVoice.Frame();
			}
		}
		
		if (m_ambientVoice != null)
		{
			if (m_ambientVoice.AudioSource.isPlaying == false &&
			    m_ambientVoice.IsState(CAudioVoice.ePlayState.kPaused) == false)
			{
				m_ambientVoice.Init();
			}
			else
			{
				m_ambientVoice.Frame();
			}
		}
	}
	
	public void StopMusic()
	{
		if (m_musicVoice != null)
		{
			m_musicVoice.Stop();
		}
	}
	
	public void StopAmbient()
	{
		if (m_ambientVoice != null)
		{
			m_ambientVoice.Stop();
		}
	}
	
	/// <summary>
	/// Pool voices are cut off at once with AudioSource.Stop and recycled by the next Update, while
	/// music and ambient go through Stop and fade out.
	/// </summary>
	public void StopAllSounds()
	{
		if (this != s_audioManager)
		{
			return;
		}
		
		for (int voiceIndex = m_activeVoices.Count-1; voiceIndex >= 0; --voiceIndex)
		{
			if (m_activeVoices[voiceIndex].AudioSource.isPlaying)
			{
				m_activeVoices[voiceIndex].AudioSource.Stop();
			}
		}

		StopMusic();
		StopAmbient();
	}
	
	/// <summary>
	/// A struct, so assigning s_defaultParams to a local copies it and edits never touch the shared
	/// default.
	/// </summary>
	public struct CPlayParams
	{
		public AudioClip Clip { get; set; }
		public Vector3 SourcePosition { get; set; }
		public float VolumeModifier { get; set; }
		public int LoopCount { get; set; }
		public float Pitch { get; set; }
		
		public CPlayParams(AudioClip clip, Vector3 sourcePosition, float volume, int loopCount, float pitch)
			: this()
		{
			Clip = clip;
			SourcePosition = sourcePosition;
			VolumeModifier = volume;
			LoopCount = loopCount;
			Pitch = pitch;
		}
		
		public static CPlayParams s_defaultParams = new CPlayParams(null, Vector3.zero, 1.0f, 0, 1.0f);
	}
	
	/// <summary>
	/// Reuses the single music voice, so each call replaces the current music. KillSound only marks
	/// the voice stopping, and Init right after resets it, so the old clip is cut rather than
	/// faded.
	/// </summary>
	public CAudioVoice PlayMusic(CPlayParams playParams)
	{
		if (this != s_audioManager)
		{
			return null;
		}
		
		CAudioVoice voice = m_musicVoice;
		
		if (voice != null)
		{
			if (voice.AudioSource.clip != null)
			{
				KillSound(voice);
			}
			
			voice.Init();
			voice.AudioSource.gameObject.SetActive(true);
			voice.AudioSource.loop = false;
			voice.AudioSource.clip = playParams.Clip;
			// Example: MusicVol 0.5, modifier 0.8 and DefVolume 1.0 give 0.4.
			voice.AudioSource.volume = m_musicVol * playParams.VolumeModifier * DefVolume;
			m_musicVolModifier = playParams.VolumeModifier;
			voice.AudioSource.pitch = playParams.Pitch;
			voice.AudioSource.gameObject.transform.position = playParams.SourcePosition;
			voice.LoopCount = playParams.LoopCount;
			
			voice.Play();
			return voice;
		}
		return null;
	}

	public CAudioVoice PlayAmbient(CPlayParams playParams)
	{
		if (this != s_audioManager)
		{
			return null;
		}
		
		CAudioVoice voice = m_ambientVoice;
		
		if (voice != null)
		{
			if (voice.AudioSource.clip != null)
			{
				KillSound(voice);
			}
			
			voice.Init();
			voice.AudioSource.gameObject.SetActive(true);
			voice.AudioSource.loop = false;
			voice.AudioSource.clip = playParams.Clip;
			// Ambient is scaled by the sound volume, not the music volume, and its modifier is not
			// stored, so changing SoundVol leaves playing ambience unchanged.
			voice.AudioSource.volume = m_soundVol * playParams.VolumeModifier * DefVolume;
			voice.AudioSource.pitch = playParams.Pitch;
			voice.AudioSource.gameObject.transform.position = playParams.SourcePosition;
			voice.LoopCount = playParams.LoopCount;
			
			voice.Play();
			return voice;
		}
		return null;
	}
	
	/// <summary>
	/// Callers may keep the returned voice to kill or fade it; once Update recycles it, the same
	/// object can be handed to another sound.
	/// </summary>
	public CAudioVoice PlaySound(CPlayParams playParams)
	{
		if (this != s_audioManager)
		{
			return null;
		}
		
		if (m_freeVoices.Count == 0)
		{
			CIdolDebug.Print("Out of available voices");
			return null;
		}
		
		CAudioVoice voice = m_freeVoices.Pop();
		
		if (voice != null)
		{
			voice.AudioSource.gameObject.SetActive(true);
			voice.Init();
			voice.AudioSource.loop = false;
			voice.AudioSource.clip = playParams.Clip;
			voice.AudioSource.volume = m_soundVol * playParams.VolumeModifier * DefVolume;
			voice.AudioSource.pitch = playParams.Pitch;
			voice.AudioSource.gameObject.transform.position = playParams.SourcePosition;
			voice.LoopCount = playParams.LoopCount;

			voice.Play();
			
			// Without this, Update would never tick or recycle the voice.
			m_activeVoices.Add(voice);
			return voice;
		}
		return null;
	}
	
	/// <summary>
	/// Starts a fade-out rather than stopping at once: at 0.3 per frame the fade level goes 0.7,
	/// 0.4, 0.1, then the source stops on the fourth Update. A null voice is ignored.
	/// </summary>
	public void KillSound(CAudioVoice voice)
	{
		if (voice != null)
		{
			voice.Stop();
		}
	}
	
	/// <summary>
	/// Only pooled voices are paused; music and ambient keep playing. Update keeps paused voices
	/// alive because of their kPaused state.
	/// </summary>
	public void PauseAllSounds()
	{
		for (int voiceIndex = 0; voiceIndex < m_activeVoices.Count; ++voiceIndex)
		{
			m_activeVoices[voiceIndex].Pause();
		}
	}
	
	public void UnpauseAllSounds()
	{
		for (int voiceIndex = 0; voiceIndex < m_activeVoices.Count; ++voiceIndex)
		{
			m_activeVoices[voiceIndex].Unpause();
		}
	}

	/// <summary>
	/// Null before Init has built the music voice or after Shutdown.
	/// </summary>
	public CAudioVoice GetMusicVoice() { return m_musicVoice; }
}
