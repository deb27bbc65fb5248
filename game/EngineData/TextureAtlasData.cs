using DataEditor;
using UnityEngine;

namespace EngineData
{
	/// <summary>
	/// A packed texture with the frames cut from it as AtlasSpriteData children. The sprite data
	/// beside the frames draws them through the NGUI atlas, which is built on first use.
	/// </summary>
	public class TextureAtlasData : EditableDataObject
	{
		public EditableDataObjectAsset m_texture;
		private UIAtlas m_nguiAtlas;

		override public bool Registerable { get { return true; } }

		public UIAtlas nguiAtlas
		{
			get
			{
				if (m_nguiAtlas == null)
				{
					m_nguiAtlas = new GameObject(m_nodeName).AddComponent<UIAtlas>();
					m_nguiAtlas.texture = m_texture != null ? m_texture.m_asset as Texture : null;
					foreach (AtlasSpriteData frame in GetChildrenOfType<AtlasSpriteData>())
						m_nguiAtlas.spriteList.Add(frame.ToUISpriteData());
				}
				return m_nguiAtlas;
			}
		}

		/// <summary>The frame of that name, or null.</summary>
		public AtlasSpriteData GetSprite(string spriteName)
		{
			foreach (AtlasSpriteData frame in GetChildrenOfType<AtlasSpriteData>())
				if (frame.m_spriteName == spriteName)
					return frame;
			return null;
		}

		/// <summary>The NGUI atlas entry of the frame, or null.</summary>
		public UISpriteData GetuiSpriteData(AtlasSpriteData frame)
		{
			return frame != null ? nguiAtlas.GetSprite(frame.m_spriteName) : null;
		}
	}

	/// <summary>
	/// One frame of a texture atlas: its rectangle in the texture, trimmed out of an image of
	/// m_originalWidth x m_originalHeight at (m_trimX, m_trimY) from that image's top left.
	/// </summary>
	public class AtlasSpriteData : EditableDataObject
	{
		public string m_spriteName;
		public int m_x, m_y, m_width, m_height;
		public int m_trimX, m_trimY;
		public int m_originalWidth, m_originalHeight;

		/// <summary>The NGUI entry; the trimmed margins are its padding.</summary>
		public UISpriteData ToUISpriteData()
		{
			UISpriteData sd = new UISpriteData();
			sd.name = m_spriteName;
			sd.x = m_x;
			sd.y = m_y;
			sd.width = m_width;
			sd.height = m_height;
			sd.paddingLeft = m_trimX;
			sd.paddingTop = m_trimY;
			sd.paddingRight = m_originalWidth - m_width - m_trimX;
			sd.paddingBottom = m_originalHeight - m_height - m_trimY;
			return sd;
		}
	}
}
