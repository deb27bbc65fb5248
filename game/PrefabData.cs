using DataEditor;

/// <summary>
/// A prefab of a project, loaded as an asset.
/// </summary>
public class PrefabData : EditableDataObject
{
	public EditableDataObjectAsset m_prefabAsset;
}
