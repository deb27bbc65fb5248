/*
 * An editable data type for sound banks that adds nothing to its base class.
 */
using UnityEngine;
using DataEditor;

public class SoundBankData : EditableDataObject
{
}
