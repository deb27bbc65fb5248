using UnityEngine;

/// <summary>
/// Shared helpers for the UI scripts.
/// </summary>
public static class CUtilFunctions
{
	/// <summary>
	/// Shows the named sprite of the sprite's atlas; with setSize the sprite takes that sprite's size.
	/// </summary>
	public static void SetSprite( UISprite sprite, string spriteName, bool setSize = false )
	{
		if ( sprite == null )
		{
			return;
		}
		sprite.spriteName = spriteName;
		if ( setSize )
		{
			sprite.MakePixelPerfect();
		}
	}

	/// <summary>
	/// Copies the object beside the original: same parent, local position, rotation and scale.
	/// </summary>
	public static GameObject InstantiateSharedParent( GameObject original )
	{
		GameObject copy = (GameObject)Object.Instantiate(original);
		Transform t = copy.transform;
		t.parent = original.transform.parent;
		t.localPosition = original.transform.localPosition;
		t.localRotation = original.transform.localRotation;
		t.localScale = original.transform.localScale;
		return copy;
	}
}
