/// <summary>
/// One row of a static data table, built by EditableDataObjectFactory.CreateTable.
/// </summary>
public class DatabaseObject
{
	public int key;
}
