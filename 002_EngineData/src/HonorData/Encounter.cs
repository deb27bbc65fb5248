using DataEditor;
using HonorEnum;

namespace HonorData
{
    /// <summary>
    /// An encounter of a sector: its kind and what follows a victory.
    /// </summary>
    public class Encounter : EditableDataObject
    {
        public eEncounterType m_encounterType;
        public EncounterOutcome m_victory;
    }

    /// <summary>
    /// What follows an encounter's outcome: m_startResponse is the text key of the story's first
    /// response, or null when no story follows.
    /// </summary>
    public class EncounterOutcome : EditableDataObject
    {
        public string m_startResponse;
    }
}
