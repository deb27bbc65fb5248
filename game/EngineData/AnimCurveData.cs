using DataEditor;

namespace EngineData
{
	/// <summary>
	/// A value curve of a project.
	/// </summary>
	public class AnimCurveData : EditableDataObject
	{
	}
}
