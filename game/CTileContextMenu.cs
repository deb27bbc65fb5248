using UnityEngine;

/// <summary>
/// The menu shown on a room tile. Its shared setup is done once; CHonorUIRoot.Shutdown clears the
/// flag so a new UI root sets it up again.
/// </summary>
public class CTileContextMenu : MonoBehaviour
{
	public static bool s_initialized = false;
}
