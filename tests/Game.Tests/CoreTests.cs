/*
 * Covers small engine-side pieces, one test each: prop animation components, the tick manager, a
 * timer, the game object pool, and a billboard, a UV scroller and an ambient light changer. Tests
 * build GameObjects directly, step the engine with Engine.Frame or Engine.Run, and read back
 * animation times, tick counts, pool counts and render settings.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class CoreTests : GameTest
{
	/// <summary>A prop whose Animation plays its looping clip automatically, with the script first when scriptFirst.</summary>
	static Animation Prop<T>(string clipName, float length, bool scriptFirst) where T : MonoBehaviour
	{
		// Adding the script before or after the Animation component decides which of the two comes
		// first on the object, and the test below uses both orders.
		GameObject go = new GameObject("Prop");
		if (scriptFirst) go.AddComponent<T>();
		Animation anim = go.AddComponent<Animation>();
		anim.clip = new AnimationClip { length = length, wrapMode = WrapMode.Loop };
		anim.AddClip(anim.clip, clipName);
		if (!scriptFirst) go.AddComponent<T>();
		return anim;
	}

	[Fact]
	public void PropsPlayTheirClipsAtTheSpeedSetOnLoadFromTheTimeSetOnStart()
	{
		// The sun prop adds its script after the Animation, and the tumble prop adds its script
		// before it.
		Animation spin = Prop<AnimationSpeed_Sun>("SlowSpin", 10f, false);
		Animation tumble = Prop<AnimationOffset>("AstroidTumble", 4f, true);
		Engine.Frame(0.02f);
		// Read after one frame, before the two-second run.
		float start = tumble["AstroidTumble"].time;
		Assert.NotEqual(0.02f, start); // the random time that AnimationOffset's Start set, not a rewind
		Engine.Run(2f, 0.02f);
		Assert.True(spin.isPlaying && tumble.isPlaying);
		// One frame plus a 2 s run is 2.02 s, so at the sun's speed of 0.003 SlowSpin sits at
		// 0.00606. The tumble clip, at normal speed, has moved 2 s further round its 4 s loop.
		Assert.Equal(2.02f * 3.0E-3f, spin["SlowSpin"].time, 4);
		Assert.Equal(2f, Mathf.Repeat(tumble["AstroidTumble"].time - start, 4f), 3);
	}

	[Fact]
	public void TickManagerCountsPausesAndConverts()
	{
		MakeGlobals();
		Engine.Frame(0.02f);
		TickManager tm = TickManager.s_tickManager;
		List<int> ticks = new List<int>();
		// Ticks are counted from the first frame after the handler is set: two frames give 0 and
		// then 1.
		tm.SetTickHandler(ticks.Add);
		Engine.Frame(0.02f);
		Engine.Frame(0.02f);
		Assert.Equal(new[] { 0, 1 }, ticks.ToArray());

		// Pause zeroes both delta times and stops ticks. PauseAnim zeroes only the animation delta
		// while ticks go on, which brings TimeInTicks to 3.
		tm.Pause();
		Engine.Frame(0.02f);
		Assert.Equal(0f, TickManager.deltaTime);
		Assert.Equal(0f, TickManager.deltaTimeAnim);
		Assert.Equal(2, ticks.Count);
		tm.Unpause();
		tm.PauseAnim();
		Engine.Frame(0.02f);
		Assert.Equal(0.02f, TickManager.deltaTime, 4);
		Assert.Equal(0f, TickManager.deltaTimeAnim);
		Assert.Equal(3, TickManager.TimeInTicks);

		// Conversions use 30 ticks per second and round down: 1.99 s is 59.7 ticks, giving 59.
		Assert.Equal(59, TickManager.SecondsToTicks(1.99f));
		Assert.Equal(90, TickManager.SecondsToTicks(3));
		Assert.Equal(1f, TickManager.TicksToSeconds(30), 4);
		Assert.Equal(3, TickManager.SecondsToTicks(FixedInt.FromInt(3)) / 30);

		// A second TickManager destroys itself within a frame, which leaves the first as
		// s_tickManager.
		GameObject second = new GameObject("Second");
		second.AddComponent<TickManager>();
		Engine.Frame(0.02f);
		Assert.False(second);
		Assert.Same(tm, TickManager.s_tickManager);
	}

	[Fact]
	public void LockstepTicksRunFromFixedTimeAndResumeAfterPause()
	{
		MakeGlobals();
		Engine.Frame(0.02f);
		TickManager tm = TickManager.s_tickManager;
		// In lockstep mode, ticks follow fixed time at 30 per second, so one second gives 29 or 30
		// depending on where the steps fall.
		tm.m_lockstepGame = true;
		int count = 0;
		tm.SetTickHandler(n => count++);
		tm.ResetTicks();
		Engine.Run(1f, 0.02f);
		Assert.InRange(count, 29, 30);
		Assert.Equal(count / 30, TickManager.TimeInSecondsFixed.ToInt());

		// Ticks stop during the paused second and don't catch up after Unpause, so the next second
		// adds only 29 to 31.
		tm.Pause();
		Engine.Run(1f, 0.02f);
		int atPause = count;
		tm.Unpause();
		Engine.Run(1f, 0.02f);
		Assert.InRange(count - atPause, 29, 31);
	}

	[Fact]
	public void TimerCountsOnlyWhileRunning()
	{
		CTimer timer = new CTimer();
		// Update adds time only between Start and Stop. The 1 s before Start and the 5 s while
		// stopped are ignored, so 3 of 4 s gives 0.75, and one more second reaches 4 and sets
		// IsElapsed.
		timer.Init(4f);
		timer.Update(1f);
		Assert.Equal(0f, timer.TimeElapsed);
		timer.Start();
		timer.Update(3f);
		Assert.Equal(0.75f, timer.Percent);
		Assert.False(timer.IsElapsed);
		timer.Stop();
		timer.Update(5f);
		Assert.Equal(3f, timer.TimeElapsed);
		timer.Start();
		timer.Update(1f);
		Assert.True(timer.IsElapsed);
		// Reset stops the timer and clears its elapsed time.
		timer.Reset();
		Assert.False(timer.Running);
		Assert.Equal(0f, timer.TimeElapsed);
	}

	[Fact]
	public void PoolHandsOutPreloadedClonesAndTakesThemBack()
	{
		GameObject source = new GameObject("Missile");
		GameObject parent = new GameObject("Pool");
		GameObjectPoolManager pools = new GameObjectPoolManager();
		// Preloads two inactive clones under the parent, named by index.
		pools.PreloadObject(source, 2, parent.transform);
		Assert.Equal(2, pools.GetNumFreeObjects(source));
		Assert.Equal(2, parent.transform.childCount);
		Assert.Equal("Missile_1", parent.transform.GetChild(1).name);
		Assert.False(parent.transform.GetChild(0).gameObject.activeSelf);

		// The flag decides whether the handed-out clone is active. With both clones out, the pool
		// returns null.
		GameObject a = pools.GetNextObject(source, true);
		GameObject b = pools.GetNextObject(source, false);
		Assert.True(a.activeSelf);
		Assert.False(b.activeSelf);
		Assert.NotSame(a, b);
		Assert.Null(pools.GetNextObject(source, true));
		Assert.Equal(0, pools.GetNumFreeObjects(source));

		// A released object is deactivated and is the next one handed out.
		pools.ReleaseObject(a);
		Assert.False(a.activeSelf);
		Assert.Equal(1, pools.GetNumFreeObjects(source));
		Assert.Same(a, pools.GetNextObject(source, true));

		// UnloadAllObjects destroys the clones, which are gone after a frame, and the pool then
		// has none for this source.
		pools.UnloadAllObjects();
		Engine.Frame(0.02f);
		Assert.False(a);
		Assert.Null(pools.GetNextObject(source, true));
	}

	[Fact]
	public void BillboardScrollerAndAmbientLight()
	{
		GameObject cam = new GameObject("Camera");
		cam.AddComponent<Camera>();
		cam.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
		CBillboardObject billboard = new GameObject("Sign").AddComponent<CBillboardObject>();
		Engine.Frame(0.02f);
		// The sign takes the forward of the camera, which is turned 90 degrees about y.
		Assert.Equal(cam.transform.forward, billboard.transform.forward);

		GameObject quad = new GameObject("Quad");
		quad.AddComponent<Renderer>();
		quad.SetActive(false);
		// The scroller is added while the quad is inactive and is set up before the quad is
		// activated.
		CUVScroller scroller = quad.AddComponent<CUVScroller>();
		scroller.m_goToAnimate = quad;
		scroller.m_textureScrolls = new List<CUVScroller.TextureScroll> { new CUVScroller.TextureScroll { m_scrollSpeed = new Vector2(0.5f, -0.25f), m_textureName = "_MainTex" } };
		quad.SetActive(true);
		Engine.Frame(0.5f);
		Engine.Frame(2.4f);
		// Over 2.9 s the offset grows by (1.45, -0.725). x is expected at 0.45, one whole unit
		// less, while y is expected at the full -0.725.
		Vector2 offset = quad.renderer.material.GetTextureOffset("_MainTex");
		Assert.Equal(0.45f, offset.x, 3);
		Assert.Equal(-0.725f, offset.y, 3);

		Color before = RenderSettings.ambientLight;
		CAmbientLightChanger light = new GameObject("Light").AddComponent<CAmbientLightChanger>();
		light.m_desiredColor = Color.red;
		// Apply sets the desired ambient colour, and Repeal puts back the colour that was there
		// before.
		light.Apply();
		Assert.Equal(Color.red, RenderSettings.ambientLight);
		light.Repeal();
		Assert.Equal(before, RenderSettings.ambientLight);
	}
}
