namespace DataEditor
{
	/// <summary>
	/// Only a $type in project files: {refUniqueId} names a registered object that the factory's
	/// pointer fix-up puts in place.
	/// </summary>
	public class EditableDataObjectPointer
	{
	}

	/// <summary>
	/// Only a $type in project files: {tableName, id} names a row of a static data table.
	/// </summary>
	public class DatabasePointer
	{
	}
}
