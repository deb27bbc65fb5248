using UnityEngine;

/// <summary>
/// A cargo pod floating in the 3D scene after a fight. s_pods holds the pods shown, one slot each;
/// a pod takes the first free slot when it wakes and gives it back when destroyed.
/// </summary>
public class CCargoPod : MonoBehaviour
{
	public static GameObject[] s_pods = new GameObject[3];

	void Awake()
	{
		int slot = System.Array.IndexOf(s_pods, null);
		if (slot >= 0)
			s_pods[slot] = gameObject;
	}

	void OnDestroy()
	{
		int slot = System.Array.IndexOf(s_pods, gameObject);
		if (slot >= 0)
			s_pods[slot] = null;
	}
}
