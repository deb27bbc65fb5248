using DataEditor;

namespace HonorData
{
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
        /// <summary>The story mission this place holds, counted from 1.</summary>
        public int m_storyMissionNumber;
    }
}
