using DataEditor;

namespace EngineData
{
	/// <summary>
	/// A single frame of its parent texture atlas.
	/// </summary>
	public class SpriteData : EditableDataObject
	{
		public string m_spriteName;

		override public bool Registerable { get { return true; } }

		public TextureAtlasData textureAtlasData { get { return m_parent as TextureAtlasData; } }

		public UISpriteData uiSpriteData
		{
			get { return textureAtlasData.GetuiSpriteData(textureAtlasData.GetSprite(m_spriteName)); }
		}
	}

	/// <summary>
	/// An image of m_imageWidth x m_imageHeight cut into cells of m_cellSize pixels: cell i is the
	/// frame m_cells[i] of the parent texture atlas, at the row and column m_offsets[i].
	/// </summary>
	public class SpriteTiledData : EditableDataObject
	{
		public string[] m_cells;
		public Int2[] m_offsets;
		public int m_cellSize;
		public int m_imageWidth;
		public int m_imageHeight;

		override public bool Registerable { get { return true; } }

		public TextureAtlasData textureAtlasData { get { return m_parent as TextureAtlasData; } }

		public AtlasSpriteData GetCellSprite(int index)
		{
			return textureAtlasData.GetSprite(m_cells[index]);
		}

		public UISpriteData GetuiSpriteData(int index)
		{
			return textureAtlasData.GetuiSpriteData(GetCellSprite(index));
		}
	}
}
