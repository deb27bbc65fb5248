using DataEditor;
using EngineData;
using UnityEngine;
using Xunit;

public class SpriteTests : GameTest
{
	public SpriteTests()
	{
		MakeGlobals();
		Ptr<ProjectObject> project = null;
		CAssetManager.Singleton.LoadProject("Tests/SpriteProject", null, ref project, null);
		Engine.Frame(0.02f);
	}

	static T Data<T>(string id) where T : EditableDataObject
	{
		return (T)EditableDataObjectFactory.s_objectRegistry[id].m_obj;
	}

	static IMAnimatedSprite Play(string anim, float rate, Vector2 facing)
	{
		IMAnimatedSprite s = new GameObject(anim).AddComponent<IMAnimatedSprite>();
		s.PlayAnimWithFacing(Data<SpriteAnimData>(anim), facing, rate);
		return s;
	}

	[Fact]
	public void AnimatedSpriteStepsFramesWithLeadInLoopsFacingsAndDeltaBase()
	{
		IMAnimatedSprite s = Play("walk", 1f, new Vector2(-1, 0));
		int looped = 0, completed = 0;
		s.AnimationLoopedCB = () => looped++;
		s.AnimationCompleteCB = () => completed++;
		Assert.Equal(-1f, s.transform.localScale.x);
		Assert.Equal("a0", s.Sprite.spriteName);
		Assert.Equal(32, s.Sprite.width);
		string shown = "";
		for (int i = 0; i < 5; i++)
		{
			Engine.Frame(0.25f);
			shown += s.Sprite.spriteName;
			Assert.Equal(i < 4, s.Playing);
		}
		// 4 frames a second at 0.25 s a frame; the wrap resumes after the lead-in frame; two loops.
		Assert.Equal("a1a2a1a2a2", shown);
		Assert.Equal(2, looped);
		Assert.Equal(1, completed);
		// The last wrap keeps frame 2 on show, so frame 1 is not new.
		Assert.False(s.NewFrame(1));

		s.PlayAnim(Data<SpriteAnimData>("walk"), -1f);
		Assert.Equal("a2", s.Sprite.spriteName);
		Assert.Equal(1f, s.transform.localScale.x);
		s.gameObject.AddComponent<UIPanel>();
		Engine.Frame(0.25f);
		Assert.Equal("a1", s.Sprite.spriteName);
		s.SetFrame(0);
		Assert.Equal("a0", s.Sprite.spriteName);
		Assert.True(s.OnScreen());
		s.StopAnim();
		Assert.False(s.OnScreen());
		Assert.False(s.Sprite.enabled);
		Assert.Null(s.Sprite.spriteName);

		// A delta animation draws over frame 0 of its base animation, one depth below.
		IMAnimatedSprite d = Play("pulse", 1f, Vector2.up);
		d.Depth = 10;
		UISprite baseSprite = d.GetComponentsInChildren<UISprite>()[1];
		Assert.True(baseSprite.enabled);
		Assert.Equal(9, baseSprite.depth);
		Assert.Same(Data<TextureAtlasData>("atlasA").nguiAtlas, baseSprite.atlas);
		Assert.Same(Data<TextureAtlasData>("atlasB").nguiAtlas, d.Atlas);
		Engine.Frame(0.25f);
		Assert.Equal("b1", d.Sprite.spriteName);
		Assert.Equal("a0", baseSprite.spriteName);
	}

	[Fact]
	public void StaticSpriteShowsItsFrameAtNativeSize()
	{
		IMSprite s = new GameObject("icon").AddComponent<IMSprite>();
		s.Setup(Data<SpriteData>("iconSprite"));
		UISprite ui = s.GetComponent<UISprite>();
		Assert.Equal("icon", ui.spriteName);
		Assert.NotNull(ui.atlas.texture);
		// The 30x20 frame was trimmed out of a 40x30 image.
		Assert.Equal(40, ui.width);
		Assert.Equal(30, ui.height);
	}

	[Fact]
	public void TiledSpritePlacesOneChildPerCellAndReusesThem()
	{
		IMTiledSprite t = new GameObject("tiled").AddComponent<IMTiledSprite>();
		t.SetTiledSprite(Data<SpriteTiledData>("tiled"));
		t.SetTiledSprite(Data<SpriteTiledData>("tiled"));
		Assert.Equal(4, t.transform.childCount);
		UISprite[] cells = t.GetComponentsInChildren<UISprite>();
		Assert.Equal(4, cells.Length);
		// 64-pixel cells over a 100x100 image centred on the object, rows going down.
		Assert.Equal(new Vector3(-18, 18, 0), cells[0].transform.localPosition);
		Assert.Equal(new Vector3(32, 18, 0), cells[1].transform.localPosition);
		Assert.Equal(new Vector3(32, -32, 0), cells[3].transform.localPosition);
		Assert.Equal("t3", cells[3].gameObject.name);
		Assert.Equal(65, cells[0].height);
		Assert.Equal(36, cells[3].width);

		// Cells turned off for a smaller image show again for a larger one.
		SpriteTiledData data = Data<SpriteTiledData>("tiled");
		Int2[] offsets = data.m_offsets;
		data.m_offsets = new[] { offsets[0] };
		t.SetTiledSprite(data);
		Assert.False(cells[3].enabled);
		data.m_offsets = offsets;
		t.SetTiledSprite(data);
		Assert.All(cells, c => Assert.True(c.enabled));
	}

	[Fact]
	public void SorterOrdersBySortDepthGroupsByAtlasAndStepsByFive()
	{
		IMSpriteSorter.Singleton().m_startDepth = 10;
		IMAnimatedSprite s3 = Play("walk", 0.01f, Vector2.up), s1 = Play("walk", 0.01f, Vector2.up), s2 = Play("pulse", 0.01f, Vector2.up);
		float x = 0;
		foreach (IMAnimatedSprite s in new[] { s1, s2, s3 })
		{
			s.m_sortDepth = x;
			s.transform.position = new Vector3(x++ * 1000, 0, 0);
			s.AutoSort = true;
		}
		Engine.Frame(0.02f);
		// Apart: atlas A's run (s1, s3), then atlas B's.
		Assert.Equal(new[] { 10, 15, 20, 19 }, new[] { s1.Depth, s3.Depth, s2.Depth, s2.GetComponentsInChildren<UISprite>()[1].depth });

		// s2 over s3: s3 must draw above it, so atlas A starts a new run after atlas B's.
		s2.transform.position = s3.transform.position;
		Engine.Frame(0.02f);
		Assert.Equal(new[] { 10, 15, 20 }, new[] { s2.Depth, s3.Depth, s1.Depth });
	}
}
