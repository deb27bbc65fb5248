using DataEditor;
using EngineData;

namespace HonorStatic
{
    /// <summary>
    /// The look of a ship's room tiles; the gem reward of the room minigame plays its two animations.
    /// </summary>
    public class TileSetDef : EditableDataObject
    {
        public SpriteAnimData m_gemAnimData;
        public SpriteAnimData m_gemCollectionAnimData;
    }
}
