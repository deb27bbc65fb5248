using System;
using System.Collections.Generic;

namespace DataEditor
{
	/// <summary>
	/// An object of a data-editor project. The factory builds it from JSON, sets m_parent to the
	/// object that holds it, and registers it under uniqueId when Registerable so pointers can find it.
	/// </summary>
	public class EditableDataObject
	{
		public string uniqueId;
		public string m_nodeName;
		public List<EditableDataObject> children = new List<EditableDataObject>();
		// Set on load and never saved: saving it would walk back up the tree forever.
		[EditableSerializeAttrFlags(EditableSerializeAttrFlags.eFlagType.kIgnore)]
		public EditableDataObject m_parent;

		public virtual bool Registerable { get { return false; } }

		public List<T> GetChildrenOfType<T>()
		{
			List<T> found = new List<T>();
			foreach (EditableDataObject child in children)
				if (child is T)
					found.Add((T)(object)child);
			return found;
		}

		/// <summary>The first direct child of the type, or null.</summary>
		public EditableDataObject GetChild(Type type)
		{
			List<EditableDataObject> found = GetChildren(type);
			return found.Count > 0 ? found[0] : null;
		}

		public List<EditableDataObject> GetChildren(Type type)
		{
			return children.FindAll(child => type.IsInstanceOfType(child));
		}
	}
}
