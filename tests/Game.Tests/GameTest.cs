using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from an empty scene and clocks at zero.</summary>
public abstract class GameTest : IDisposable
{
	protected GameTest() { Engine.Reset(); }
	public virtual void Dispose() { Engine.Reset(); }

	/// <summary>The first scene's root object, as the start makes it.</summary>
	protected static CHonorGlobals MakeGlobals()
	{
		return new GameObject("HonorGlobals").AddComponent<CHonorGlobals>();
	}
}
