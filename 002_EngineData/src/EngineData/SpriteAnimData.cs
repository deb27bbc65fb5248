using DataEditor;

namespace EngineData
{
	/// <summary>
	/// A sprite animation of a project.
	/// </summary>
	public class SpriteAnimData : EditableDataObject
	{
	}
}
