using UnityEngine;

namespace DataEditor
{
	/// <summary>
	/// A file of the project, named by its path under Resources with its extension; the asset
	/// manager loads it into m_asset.
	/// </summary>
	public class EditableDataObjectAsset
	{
		public string m_resourcename;
		[EditableSerializeAttrFlags(EditableSerializeAttrFlags.eFlagType.kIgnore)]
		public Object m_asset;
	}
}
