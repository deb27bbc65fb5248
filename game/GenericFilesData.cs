using DataEditor;

/// <summary>
/// A group of files of a project, each loaded as an asset.
/// </summary>
public class GenericFilesData : EditableDataObject
{
	public EditableDataObjectAsset[] m_fileAssets;
}
