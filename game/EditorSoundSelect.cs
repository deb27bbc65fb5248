/*
 * Describes a playable sound as editor data: clip assets, loop count, pitch range, volume scale
 * and output channel. Each Play starts from the audio manager's default play parameters. It picks
 * a clip by index or at random, draws a pitch from the range, and passes everything to the
 * manager's music, ambient or sound call. While the audio manager singleton is absent, nothing
 * plays and null is returned.
 */
using UnityEngine;
using DataEditor;

public class EditorSoundSelect : EditableDataObject
{
    public EditableDataObjectAsset[] m_soundAssets = null;  // EditorSoundSelect assets filled in by Unity.
    public int m_loopCount = 0;
    public Vector2 m_pitchMinMax = new Vector2(1.0f, 1.0f);
    public float m_volumeModifer = 1.0f;

    public enum eSoundChannelType : int { kMusic = 0, kAmbient = 1, kSound = 2 }
    public eSoundChannelType m_channel = eSoundChannelType.kSound;

    /// <summary>
    /// An index outside the array throws, and an asset that is not an AudioClip fails the cast.
    /// </summary>
    public AudioClip m_clips(int index) { return (AudioClip)m_soundAssets[index].m_asset; }

    public override bool Registerable { get { return true; } }

    public float pitchMin { get { return m_pitchMinMax.x; } set { m_pitchMinMax.x = value; } }
    public float pitchMax { get { return m_pitchMinMax.y; } set { m_pitchMinMax.y = value; } }

    /// <summary>
    /// An idx of -1 picks a random clip; any other value must be a valid index into m_soundAssets.
    /// </summary>
    public CAudioVoice Play(int idx = -1)
    {
        CAudioVoice av = null;
        if (CAudioManager.Singleton != null)
        {
            CAudioManager.CPlayParams playParams = CAudioManager.CPlayParams.s_defaultParams;
            playParams.Clip = idx == -1 ? RandomClip() : m_clips(idx);
            // Only the sound channel uses m_loopCount; music and ambient are always given -1.
            playParams.LoopCount = (m_channel == eSoundChannelType.kSound ? m_loopCount : -1);
            playParams.Pitch = RandomPitch();
            playParams.VolumeModifier = m_volumeModifer;

            switch (m_channel)
            {
                case eSoundChannelType.kMusic:
                    av = CAudioManager.Singleton.PlayMusic(playParams);
                    break;
                case eSoundChannelType.kAmbient:
                    av = CAudioManager.Singleton.PlayAmbient(playParams);
                    break;
                case eSoundChannelType.kSound:
                    av = CAudioManager.Singleton.PlaySound(playParams);
                    break;
				default:
					break;
            }
        }
        return av;
    }

    /// <summary>
    /// Same as Play above, but it also passes a world position for the sound source.
    /// </summary>
    public CAudioVoice Play(Vector3 pos, int idx = -1)
    {
        CAudioVoice av = null;
        if (CAudioManager.Singleton != null)
        {
            CAudioManager.CPlayParams playParams = CAudioManager.CPlayParams.s_defaultParams;
            playParams.Clip = idx == -1 ? RandomClip() : m_clips(idx);
            playParams.LoopCount = (m_channel == eSoundChannelType.kSound ? m_loopCount : -1);
            playParams.Pitch = RandomPitch();
            playParams.VolumeModifier = m_volumeModifer;
            playParams.SourcePosition = pos;

            switch (m_channel)
            {
                case eSoundChannelType.kMusic:
                    av = CAudioManager.Singleton.PlayMusic(playParams);
                    break;
                case eSoundChannelType.kAmbient:
                    av = CAudioManager.Singleton.PlayAmbient(playParams);
                    break;
                case eSoundChannelType.kSound:
                    av = CAudioManager.Singleton.PlaySound(playParams);
                    break;
				default:
					break;
            }
        }
        return av;
    }

    private float RandomPitch()
    {
        // The float overload of Random.Range includes both ends, so the default (1, 1) always
        // gives a pitch of 1.
        return Random.Range(m_pitchMinMax.x, m_pitchMinMax.y);
    }

    private AudioClip RandomClip()
    {
        if (m_soundAssets.Length <= 0)
        {
            // The null clip is still passed on to the audio manager.
            return null;
        }
        // The int overload of Random.Range excludes the upper bound, so three assets give an index
        // of 0, 1 or 2.
        return m_clips(Random.Range(0, m_soundAssets.Length));
    }
}
