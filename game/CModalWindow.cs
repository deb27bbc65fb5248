/// <summary>
/// A window shown over the others, such as a dialog, that the player answers before going on.
/// </summary>
public class CModalWindow : CWindow
{
}
