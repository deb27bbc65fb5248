// The start: does the engine's part and no more. It builds the first scene's root object with the
// game's own components and runs frames through the engine stand-in.
using System;
using System.Globalization;
using UnityEngine;

static class Program
{
	static int Main(string[] args)
	{
		float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 3f;

		new GameObject("Main Camera").AddComponent<Camera>();
		GameObject root = new GameObject("HonorGlobals");
		root.AddComponent<CHonorGlobals>();

		Engine.Run(seconds);
		Debug.Log("Ran " + Time.frameCount + " frames, " + TickManager.TimeInSeconds.ToString("F1", CultureInfo.InvariantCulture) + " s of game time, " + Time.time.ToString("F1", CultureInfo.InvariantCulture) + " s in all");
		return 0;
	}
}
