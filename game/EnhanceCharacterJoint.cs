/*
 * Empty component that requires a CharacterJoint on its GameObject.
 */
using UnityEngine;

[RequireComponent(typeof(CharacterJoint))]
public class EnhanceCharacterJoint : MonoBehaviour {

}
