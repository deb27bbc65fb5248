using DataEditor;

namespace EngineData
{
	/// <summary>
	/// A colour curve of a project.
	/// </summary>
	public class ColorCurveData : EditableDataObject
	{
	}
}
