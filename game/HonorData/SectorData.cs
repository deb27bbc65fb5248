using DataEditor;

namespace HonorData
{
    /// <summary>
    /// A sector, the root of its project: its places on the star map are its children.
    /// </summary>
    public class SectorData : EditableDataObject
    {
        /// <summary>The sector that the star map's change-sector button goes to (a name under Encounters/); none hides the button.</summary>
        public string m_nextSector;
        /// <summary>The story's chapter that the sector belongs to; its officer bonuses are offered before its encounters.</summary>
        public int m_chapterNum;
    }

    /// <summary>
    /// A place on the sector's map.
    /// </summary>
    public class SectorEntry : EditableDataObject
    {
        public enum SectorEntryType
        {
            kStoryLocation,
            kExitLocation
        }

        public SectorEntryType m_entryType;
        /// <summary>The story mission played here; 0 for the public encounters, its children.</summary>
        public int m_storyMissionNumber;
        /// <summary>The entry's own encounter, such as a live event's boss.</summary>
        [EditableSerializeAttrFlags(EditableSerializeAttrFlags.eFlagType.kPointer)]
        public Encounter m_encounterPointer;
    }
}
