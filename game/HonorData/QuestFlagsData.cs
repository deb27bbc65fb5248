using System;
using DataEditor;

namespace HonorData
{
    /// <summary>
    /// The game's quest flags: a byte for each flag name.
    /// </summary>
    public class QuestFlagsData : EditableDataObject
    {
        public string[] m_flagNames;
        public byte[] m_questBytes;

        public void SetQuestByte(string flagName, byte value)
        {
            int index = Array.IndexOf(m_flagNames, flagName);
            if (index < 0)
            {
                CIdolDebug.PrintError("No quest flag " + flagName);
                return;
            }
            m_questBytes[index] = value;
        }
    }
}
