using DataEditor;

namespace HonorData
{
    /// <summary>
    /// A place on the sector's map.
    /// </summary>
    public class SectorEntry : EditableDataObject
    {
    }
}
