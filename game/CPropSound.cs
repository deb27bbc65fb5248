/*
 * Maps a prop event to one of four sound selects assigned in the inspector and plays it at a world
 * position through that select's channel; an empty slot plays nothing.
 */
using UnityEngine;

//------------------------------------------------------

[AddComponentMenu("Idol/Audio/PropSound")]

//------------------------------------------------------
public class CPropSound : MonoBehaviour {
	public enum ePropSoundMaterial
	{
		kNone,
		kMetal,
		kPlastic,
		kGlass,
		kWood,
	};
	
	public enum ePropSoundType
	{
		kIdle,
		kBreak,
		kExplode,
		kRepulse,
	};

	public CSoundSelect	IdleSound;
	public CSoundSelect BreakSound;
	public CSoundSelect	ExplodeSound;
	public CSoundSelect	RepulseSound;
	
	public ePropSoundMaterial m_soundMaterial;
	
	public void Update()
	{
	}

	/// <summary>
	/// A value outside the four listed cases plays nothing.
	/// </summary>
	public void PlaySound(ePropSoundType soundType, Vector3 pos)
	{
		switch (soundType)
		{
			case ePropSoundType.kIdle:		PlaySoundInternal(IdleSound, pos); break;
			case ePropSoundType.kBreak:		PlaySoundInternal(BreakSound, pos); break;
			case ePropSoundType.kExplode:	PlaySoundInternal(ExplodeSound, pos); break;
			case ePropSoundType.kRepulse:	PlaySoundInternal(RepulseSound, pos); break;
		}
	}
	
	void PlaySoundInternal(CSoundSelect sound, Vector3 pos)
	{
		if (sound != null)
		{
			sound.Play(pos);
		}
	}
}
