using UnityEngine;

public class CBillboardObject : MonoBehaviour 
{
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Runs each frame so the object keeps facing the same way as the main camera, and it
		// requires Camera.main to exist.
		transform.forward = Camera.main.transform.forward;
	}
}
