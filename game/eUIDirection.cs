/// <summary>
/// A side of the screen or a direction of travel. Opposite directions are numeric negatives of each
/// other, so negating a value reverses it.
/// </summary>
public enum eUIDirection
{
	kLeft = -2,
	kDown = -1,
	kUp = 1,
	kRight = 2
}
