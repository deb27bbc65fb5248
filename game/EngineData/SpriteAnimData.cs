using DataEditor;

namespace EngineData
{
	/// <summary>
	/// A sprite animation: frames of its parent texture atlas, named facing by facing.
	/// </summary>
	public class SpriteAnimData : EditableDataObject
	{
		/// <summary>
		/// Delta frames draw over a base frame: frame 0 of the same facing, or of m_baseAnim.
		/// </summary>
		public enum AnimType
		{
			kNormal,
			kDeltaFromFirstFrame,
			kDeltaFromBase,
		};

		public string[] m_frames;
		public int m_numFacings = 1;
		/// <summary>Zero loops forever.</summary>
		public int m_numLoops;
		public float m_frameRate;
		public int m_leadInFrames;
		public AnimType m_animType;
		public SpriteAnimData m_baseAnim;

		override public bool Registerable { get { return true; } }

		public TextureAtlasData textureAtlasData { get { return m_parent as TextureAtlasData; } }

		public int numFramesPerFacing { get { return m_frames.Length / m_numFacings; } }

		public AtlasSpriteData GetFrame(int index)
		{
			return textureAtlasData.GetSprite(m_frames[index]);
		}

		public UISpriteData GetuiSpriteData(int index)
		{
			return textureAtlasData.GetuiSpriteData(GetFrame(index));
		}
	}
}
