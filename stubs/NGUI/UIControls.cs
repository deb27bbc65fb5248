// Stand-in for NGUI's UISlider and UIInput: a value from 0 to 1, and an input field's text. No
// keyboard is opened; the value is set by code.
using UnityEngine;

public class UISlider : MonoBehaviour
{
	[SerializeField] float mValue = 1f;

	public float value { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }
}

public class UIInput : MonoBehaviour
{
	[SerializeField] string mValue = "";

	public string value { get { return mValue; } set { mValue = value ?? ""; } }
}
