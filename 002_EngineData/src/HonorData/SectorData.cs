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
    /// A place on the sector's map.
    /// </summary>
    public class SectorEntry : EditableDataObject
    {
    }
}
