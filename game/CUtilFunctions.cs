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

	/// <summary>
	/// The key's text in its sheet, with {0}, {1}... replaced by the replacements in turn; a
	/// replacement given a sheet is itself localised in that sheet.
	/// </summary>
	public static string LocalizeString( string key, string sheet, string[] replacements, string[] replacementSheets = null )
	{
		string text = Language.Get(key, sheet);
		for ( int i = 0; i < replacements.Length; i++ )
		{
			string replacement = replacements[i];
			if ( replacementSheets != null && i < replacementSheets.Length && replacementSheets[i] != null )
			{
				replacement = Language.Get(replacement, replacementSheets[i]);
			}
			text = text.Replace("{" + i + "}", replacement);
		}
		return text;
	}

	public static string LocalizeString( string key, string sheet, string replacement, string replacementSheet = null )
	{
		return LocalizeString(key, sheet, new string[] { replacement }, new string[] { replacementSheet });
	}

	/// <summary>
	/// Days, hours and minutes, such as "1d 2h 5m"; leading zero days and hours are left out.
	/// </summary>
	public static string TimeStringDHM( System.TimeSpan time )
	{
		string text = time.Minutes + "m";
		if ( time.Days > 0 || time.Hours > 0 )
		{
			text = time.Hours + "h " + text;
		}
		if ( time.Days > 0 )
		{
			text = time.Days + "d " + text;
		}
		return text;
	}

	/// <summary>
	/// As TimeStringDHM with the seconds after, such as "5m 30s".
	/// </summary>
	public static string TimeStringDHMS( System.TimeSpan time )
	{
		return TimeStringDHM(time) + " " + time.Seconds + "s";
	}
}
