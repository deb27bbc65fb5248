using UnityEngine;

/// <summary>
/// A cargo pod floating in the 3D scene after a fight. s_pods holds the pods shown, one slot each.
/// </summary>
public class CCargoPod : MonoBehaviour
{
	public static GameObject[] s_pods = new GameObject[3];
}
