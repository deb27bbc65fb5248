using DataEditor;

namespace HonorData
{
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
