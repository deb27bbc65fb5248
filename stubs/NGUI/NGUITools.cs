// Stand-in for NGUI's helpers: BetterList (a growable array whose buffer is read directly),
// NGUIMath and NGUITools, with the members the game calls.
using System;
using UnityEngine;

public class BetterList<T>
{
	public T[] buffer = new T[8];
	public int size = 0;

	public T this[int i] { get { return buffer[i]; } set { buffer[i] = value; } }

	public void Add(T item)
	{
		if (size == buffer.Length) Array.Resize(ref buffer, size * 2);
		buffer[size++] = item;
	}

	public void Clear() { size = 0; }
}

public static class NGUIMath
{
	/// <summary>Turns a rectangle in texture pixels, measured from the top left, into UVs measured from the bottom left.</summary>
	public static Rect ConvertToTexCoords(Rect rect, int width, int height)
	{
		if (width == 0 || height == 0) return rect;
		return new Rect(rect.x / width, 1f - (rect.y + rect.height) / height, rect.width / width, rect.height / height);
	}
}

public static class NGUITools
{
	/// <summary>Premultiplies the colour by its alpha, for atlases drawn with premultiplied alpha.</summary>
	public static Color ApplyPMA(Color c)
	{
		return new Color(c.r * c.a, c.g * c.a, c.b * c.a, c.a);
	}
}
