// Stand-in for UnityEngine.Renderer and Material: state without drawing.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		Dictionary<string, Vector2> m_offsets = new Dictionary<string, Vector2>();
		public Material() { }
		public Material(Material source) { name = source.name; m_offsets = new Dictionary<string, Vector2>(source.m_offsets); }
		public Vector2 GetTextureOffset(string propertyName)
		{
			Vector2 v;
			return m_offsets.TryGetValue(propertyName, out v) ? v : Vector2.zero;
		}
		public void SetTextureOffset(string propertyName, Vector2 offset) { m_offsets[propertyName] = offset; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		Material m_material;
		/// <summary>This renderer's own copy of the shared material, made when first read, as Unity does.</summary>
		public Material material
		{
			get
			{
				if (m_material == null) m_material = sharedMaterial != null ? new Material(sharedMaterial) : new Material();
				return m_material;
			}
			set { m_material = value; }
		}
	}

	public class MeshRenderer : Renderer { }
}
