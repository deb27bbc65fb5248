using System.Collections.Generic;

namespace DataEditor
{
	/// <summary>
	/// The root of a project file. Its referenced projects are loaded with it, so pointers into
	/// them resolve.
	/// </summary>
	public class ProjectObject : EditableDataObject
	{
		public delegate void ProjectLoadedCallback(ProjectObject po, object o);

		public List<EditableDataObjectAsset> m_referencedProjects = new List<EditableDataObjectAsset>();
	}
}
