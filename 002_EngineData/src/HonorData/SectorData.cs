using DataEditor;

namespace HonorData
{
    /// <summary>
    /// An encounter the player can travel to in a sector.
    /// </summary>
    public class Encounter : EditableDataObject
    {
    }

    /// <summary>
    /// A sector, the root of its project: its places on the star map are its children.
    /// </summary>
    public class SectorData : EditableDataObject
    {
    }

    /// <summary>
    /// A place on the sector's map.
    /// </summary>
    public class SectorEntry : EditableDataObject
    {
    }
}
