using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Floating text such as collected currency: a label that rises and fades out, then goes.
/// </summary>
public class CRisingFadingTextManager : MonoBehaviour
{
	public static CRisingFadingTextManager Singleton { get; private set; }

	void Awake()
	{
		Singleton = this;
	}

	/// <summary>
	/// Shows the lines, one under another, at the world position under parent; they rise by velocity
	/// (world units a second) and fade out over duration seconds. An icon sprite of the atlas, when
	/// named, is shown beside them.
	/// </summary>
	public void SpawnText(List<string> lines, Vector2 position, Transform parent, float duration, Vector2 velocity, Color color,
		UIAtlas iconAtlas, string iconName, int depth)
	{
		GameObject go = new GameObject("RisingText");
		go.transform.parent = parent;
		go.transform.localScale = Vector3.one;
		go.transform.position = new Vector3(position.x, position.y, parent.position.z);
		UILabel label = go.AddComponent<UILabel>();
		label.text = string.Join("\n", lines.ToArray());
		label.color = color;
		label.depth = depth;
		if (iconName != null)
		{
			UISprite icon = new GameObject("Icon").AddComponent<UISprite>();
			icon.transform.parent = go.transform;
			icon.atlas = iconAtlas;
			icon.spriteName = iconName;
			icon.depth = depth;
		}
		StartCoroutine(CR_RiseAndFade(go, duration, velocity));
	}

	IEnumerator CR_RiseAndFade(GameObject go, float duration, Vector2 velocity)
	{
		UIWidget[] widgets = go.GetComponentsInChildren<UIWidget>();
		for (float t = 0f; t < duration && go != null; t += Time.deltaTime)
		{
			go.transform.position += (Vector3)(velocity * Time.deltaTime);
			foreach (UIWidget w in widgets)
				w.alpha = 1f - t / duration;
			yield return null;
		}
		Destroy(go);
	}
}
