/// <summary>
/// A cell of a grid, by row and column.
/// </summary>
public struct Int2
{
	public int r;
	public int c;
}
