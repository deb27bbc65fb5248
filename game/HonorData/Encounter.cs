using DataEditor;
using HonorEnum;

namespace HonorData
{
    /// <summary>
    /// An encounter of a sector: its kind, the fight it starts (the key of its EngagementDef), the
    /// text key of its dialogue and what follows a victory. Its loot is its EncounterLoot children.
    /// </summary>
    public class Encounter : EditableDataObject
    {
        public eEncounterType m_encounterType;
        public EncounterOutcome m_victory;
        public int m_engagementDefKey;
        public string m_dialogue;

        /// <summary>Registered, so that a sector entry can point at it (SectorEntry.m_encounterPointer).</summary>
        public override bool Registerable { get { return true; } }
    }

    /// <summary>
    /// What an encounter's victory hands in: the kind of loot, the item's key and how many.
    /// </summary>
    public class EncounterLoot : EditableDataObject
    {
        public eLootType m_itemType;
        public int m_itemKey;
        public int m_number;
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
