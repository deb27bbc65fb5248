/*
 * Marks a public field so that HashObject either skips it or saves it as a uniqueId pointer.
 */
using UnityEngine;
using System;

[AttributeUsage(AttributeTargets.Field)]
public class EditableSerializeAttrFlags : System.Attribute
{
    public eFlagType m_flagType;
    public EditableSerializeAttrFlags(eFlagType type)
    {
        m_flagType = type;
    }
    public enum eFlagType
    {

        kIgnore = 0,
        kPointer
    }
}
