using UnityEngine;

// A CSoundSelect is a ScriptableObject -- it lives as an asset in a Unity project.  It contains a bunch of clips, a pitch range,
// volume offset, etc.  When you call Play(), it picks a random clip and random pitch in the array and plays using CAudioManager.

// By using CSoundSelect, you can:
// - Pick a fall sound from a variety of clips (example: four bounce sounds of increasing pitch).
// - Have a different sound for each prop in your game, but only use ONE footstep sound for the player (not OO sounds for each prop where OO is the number of props in the game)

// *You must create the .asset files as part of the asset CREATE process, and each one must have a unique name.
// Good names are of the format OBJECT + EVENT -- example: "GlassBreak" to signify the object doing the event "Break", etc.

public class CSoundSelect : ScriptableObject {
    public enum eSoundChannelType
    {
        kMusic,
        kAmbient,
        kSound
    };

    // audio params
    public AudioClip[] m_clips;             // a series of clips to work with
    /// <summary>
    /// Only used on the kSound channel; music and ambient always get -1, so they loop until
    /// stopped.
    /// </summary>
    public int m_loopCount;     // how many times to loop -- -1 for infinity
    /// <summary>
    /// Random.Range on floats includes both ends; with x == y the pitch is fixed.
    /// </summary>
    public Vector2 m_pitchMinMax = new Vector2(1.0f, 1.0f);          // the pitch shift, if any
    public float m_volumeModifer = 1.0f;                // volume modifier
    public eSoundChannelType m_channel = eSoundChannelType.kSound;

    /// <summary>
    /// An idx of -1 picks a random clip; any other value must be a valid index into m_clips.
    /// Returns null when there is no manager, or when PlaySound finds the pool exhausted.
    /// </summary>
    public CAudioVoice Play(int idx = -1)
    {
        CAudioVoice retVoice = null;

        // let the CAudioManager play it
        if (CAudioManager.Singleton != null)
        {
            CAudioManager.CPlayParams playParams = CAudioManager.CPlayParams.s_defaultParams;
            playParams.Clip = (idx == -1) ? RandomClip() : m_clips[idx];
            playParams.LoopCount = (m_channel == eSoundChannelType.kSound) ? m_loopCount : -1;
            playParams.Pitch = RandomPitch();
            playParams.VolumeModifier = m_volumeModifer;

            switch (m_channel)
            {
                case eSoundChannelType.kMusic:
                    retVoice = CAudioManager.Singleton.PlayMusic(playParams);
                    break;
                case eSoundChannelType.kAmbient:
                    retVoice = CAudioManager.Singleton.PlayAmbient(playParams);
                    break;
                case eSoundChannelType.kSound:
                    retVoice = CAudioManager.Singleton.PlaySound(playParams);
                    break;
            }
            if (retVoice != null)
            {
                retVoice.SoundName = name;
            }
        }
        return retVoice;
    }

    /// <summary>
    /// Same as Play(idx) but places the voice at pos; the other overload plays at Vector3.zero.
    /// </summary>
    public CAudioVoice Play(Vector3 pos, int idx = -1)
    {
        // let the CAudioManager play it
        CAudioVoice retVoice = null;
        if (CAudioManager.Singleton != null)
        {
            CAudioManager.CPlayParams playParams = CAudioManager.CPlayParams.s_defaultParams;
            playParams.Clip = (idx == -1) ? RandomClip() : m_clips[idx];
            playParams.LoopCount = (m_channel == eSoundChannelType.kSound) ? m_loopCount : -1;
            playParams.Pitch = RandomPitch();
            playParams.VolumeModifier = m_volumeModifer;
            playParams.SourcePosition = pos;

            switch (m_channel)
            {
                case eSoundChannelType.kMusic:
                    retVoice = CAudioManager.Singleton.PlayMusic(playParams);
                    break;
                case eSoundChannelType.kAmbient:
                    retVoice = CAudioManager.Singleton.PlayAmbient(playParams);
                    break;
                case eSoundChannelType.kSound:
                    retVoice = CAudioManager.Singleton.PlaySound(playParams);
                    break;
            }
            if (retVoice != null)
            {
                retVoice.SoundName = name;
            }
        }
        return retVoice;
    }

    private float RandomPitch()
    {
        return Random.Range(m_pitchMinMax.x, m_pitchMinMax.y);
    }

    private AudioClip RandomClip()
    {
        if (m_clips.Length > 0)
        {
            // The int overload excludes the upper bound, so every index from 0 to Length - 1 can
            // be chosen.
            return m_clips[Random.Range(0, m_clips.Length)];
        }
        else
        {
            return null;
        }
    }
}
