// Stand-in for Unity's physics components.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class Rigidbody : Component { }

	public class CharacterJoint : Component { }
}
