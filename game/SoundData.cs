/*
 * An editable data type for a single sound, holding one private wave-file asset reference.
 */
using UnityEngine;
using DataEditor;


public class SoundData : EditableDataObject
{
    private EditableDataObjectAsset m_waveFile = null;
}
