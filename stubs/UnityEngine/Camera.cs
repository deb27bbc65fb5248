// Stand-in for UnityEngine.Camera: view settings without drawing, and the projection maths that maps
// viewport and screen points into the world.
using System;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		/// <summary>The normalized part of the screen that the camera draws into.</summary>
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		public int cullingMask = -1;
		public bool isOrthoGraphic;
		public float orthographicSize = 5f;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public float depth;

		/// <summary>The first live camera in the scene.</summary>
		public static Camera main { get { return (Camera)FindObjectOfType(typeof(Camera)); } }

		/// <summary>Width over height of the camera's part of the screen.</summary>
		public float aspect
		{
			get
			{
				float h = Screen.height * rect.height;
				return h > 0f ? Screen.width * rect.width / h : 1f;
			}
		}

		/// <summary>x and y in 0..1 across the camera's rect; z is the distance in front of the camera.</summary>
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float halfHeight = isOrthoGraphic ? orthographicSize : position.z * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			Vector3 local = new Vector3((position.x * 2f - 1f) * halfHeight * aspect, (position.y * 2f - 1f) * halfHeight, position.z);
			return transform.position + transform.rotation * local;
		}
	}
}
