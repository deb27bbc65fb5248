/// <summary>
/// A reference held by the caller and filled later, such as the project that CAssetManager.LoadProject loads.
/// </summary>
public class Ptr<T>
{
	public T m_ptr;
}
