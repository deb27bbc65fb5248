using DataEditor;

namespace HonorData
{
    /// <summary>
    /// A kind of tile a room is laid out with.
    /// </summary>
    public class TileDef : EditableDataObject
    {
        public enum TileType
        {
            kFloor,
            kComponentBase,
            kConduit,
            kComponent,
            /// <summary>Where power enters a room.</summary>
            kOutlet
        }

        public TileType m_tileType;

        public override bool Registerable
        {
            get { return true; }
        }
    }

    /// <summary>
    /// One cell of a room layout.
    /// </summary>
    public class RoomTile
    {
        [EditableSerializeAttrFlags(EditableSerializeAttrFlags.eFlagType.kPointer)]
        public TileDef tile;
    }

    /// <summary>
    /// A room layout by name: rows by columns of tiles, null where the room has no tile.
    /// </summary>
    public class RoomData : EditableDataObject
    {
        public string m_name;
        public RoomTile[,] m_roomTiles;

        public override bool Registerable
        {
            get { return true; }
        }
    }
}
