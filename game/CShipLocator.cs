using UnityEngine;

/// <summary>
/// A marked point on a ship's model: m_type is its kind (3 for hull points, where m_id 8 marks a
/// torpedo bay; 4 for the big wingtips), m_id its place.
/// </summary>
public class CShipLocator : MonoBehaviour
{
	public const int kNumTypes = 5;

	public int m_type;
	public int m_id;
}
