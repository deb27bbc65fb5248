using UnityEngine;

/// <summary>
/// A position and rotation outside the scene, for logical objects such as the game's cameras.
/// Setting forward or up turns the rotation as Unity's Transform does.
/// </summary>
public class CIdolTransform
{
	public Vector3 position = Vector3.zero;
	public Quaternion rotation = Quaternion.identity;

	public Vector3 forward
	{
		get { return rotation * Vector3.forward; }
		set { rotation = Quaternion.LookRotation(value); }
	}

	public Vector3 up
	{
		get { return rotation * Vector3.up; }
		set { rotation = Quaternion.FromToRotation(Vector3.up, value); }
	}
}
