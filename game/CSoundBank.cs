/*
 * Keeps a list of sound selects and plays them by list index or by name; Load must run first to
 * build the name dictionary. Each select's own channel decides whether it goes to music, ambient
 * or the pool.
 */
using UnityEngine;
using System.Collections.Generic;

public class CSoundBank : ScriptableObject {
	public List<CSoundSelect> m_sounds = new List<CSoundSelect>();
	Dictionary<string, CSoundSelect> m_soundDict;
	
	public void Load()
	{
		// Rebuilt on each call; two selects with the same name make Add throw.
		m_soundDict = new Dictionary<string, CSoundSelect>();
		for(int i=0; i<m_sounds.Count; i++)
		{
			m_soundDict.Add(m_sounds[i].name, m_sounds[i]);
		}
	}
	
	public bool Contains(string soundName)
	{
		if(m_soundDict == null)
		{
			return false;
		}
		return m_soundDict.ContainsKey(soundName);
	}

	/// <summary>
	/// An index outside m_sounds throws.
	/// </summary>
	public void PlayMusic(int sound)
	{
		if (m_sounds[sound] == null)
		{
			return;
		}
		
		m_sounds[sound].Play();			// music and ambience only have one clip in the select too
	}

	public void PlayAmbient(int sound)
	{
		if (m_sounds[sound] == null)
		{
			return;
		}
		
		m_sounds[sound].Play();			// music and ambience only have one clip in the select too
	}
	
	/// <summary>
	/// grain is passed to the select as a clip index.
	/// </summary>
	public CAudioVoice Play(int sound, int grain)
	{
		if (m_sounds[sound] == null)
		{
			return null;
		}
		return m_sounds[sound].Play(grain);
	}
	
	public CAudioVoice Play(string soundName, int grain)
	{
		CSoundSelect soundSelect = GetSoundByName(soundName);
		if (soundSelect == null)
		{
			return null;
		}
		
		return soundSelect.Play(grain);
	}
	
	public CAudioVoice Play(string soundName)
	{
		CSoundSelect soundSelect = GetSoundByName(soundName);
		if (soundSelect == null)
		{
			return null;
		}
		
		return soundSelect.Play();
	}

	public void KillSound(CAudioVoice voice)
	{
		CAudioManager.Singleton.KillSound(voice);
	}

	/// <summary>
	/// A missing name or a call before Load throws inside the try; it is logged and null is
	/// returned.
	/// </summary>
	public CSoundSelect GetSoundByName(string soundName)
	{
		try
		{
			return m_soundDict[soundName];
		}
		catch (System.Exception e)
		{
			CIdolDebug.Print("Can't find a sound select with name: " + soundName + " in bank: " + this.name + ". " + e.Message);
		}

		return null;
	}
}
