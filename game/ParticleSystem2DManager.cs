/*
 * Declares an empty MonoBehaviour with no fields or methods.
 */
using UnityEngine;
using EngineData;

public class ParticleSystem2DManager : MonoBehaviour
{
}
