/*
 * Checks the small UI components one at a time on bare GameObjects. Time advances with
 * Engine.Frame for one step, or with Engine.Run over a span in fixed 0.1 steps. MakeAtlas supplies
 * a one-sprite atlas for the sprite and list tests, and each test builds and inspects its own
 * objects.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class UiWidgetTests : GameTest
{
	/// <summary>An atlas of a 100x100 texture holding one 100x50 sprite named "bar" at its top.</summary>
	static UIAtlas MakeAtlas()
	{
		UIAtlas atlas = new GameObject("Atlas").AddComponent<UIAtlas>();
		// The sprite is 100x50 in a 100x100 texture, so it covers half the texture's height, a UV
		// span of 0.5.
		atlas.texture = new Texture { width = 100, height = 100 };
		atlas.spriteList.Add(new UISpriteData { name = "bar", width = 100, height = 50 });
		return atlas;
	}

	[Fact]
	public void SlidingPanelSlidesReversesJumpsAndCallsBackOnArrival()
	{
		GameObject go = new GameObject("Panel");
		CSlidingUI slider = go.AddComponent<CSlidingUI>();
		// The slide distance is read from the y scale of a separate transform, here 200.
		slider.m_sliderDistance = new GameObject("Distance").transform;
		slider.m_sliderDistance.localScale = new Vector3(0, 200, 1);
		List<GameObject> arrived = new List<GameObject>();
		slider.m_callback = arrived.Add;
		// A first frame lets the panel settle at its end position, 0, before any toggle.
		Engine.Frame(0.1f);

		// Toggling heads for -200. After one second the panel is halfway at -100, still in
		// transit, and has not called back.
		slider.ToggleHideShow();
		Engine.Run(1f, 0.1f);
		Assert.Equal(-100f, go.transform.localPosition.y, 3);
		Assert.Empty(arrived);
		Assert.Equal(CSlidingUI.eSlidePosition.kInTransit, slider.CurrentSlidePosition());

		// A second toggle reverses mid-way. 1.5 seconds covers the 100 back to 0, where the
		// callback fires once with the panel.
		slider.ToggleHideShow();
		Engine.Run(1.5f, 0.1f);
		Assert.Equal(0f, go.transform.localPosition.y, 3);
		Assert.Equal(new[] { go }, arrived);
		Assert.Equal(CSlidingUI.eSlidePosition.kEndPosition, slider.CurrentSlidePosition());

		// JumpPanel(false) moves straight to the start position, -200, and still calls back.
		slider.JumpPanel(false);
		Assert.Equal(-200f, go.transform.localPosition.y, 3);
		Assert.Equal(2, arrived.Count);
		Assert.Equal(CSlidingUI.eSlidePosition.kStartPosition, slider.CurrentSlidePosition());
	}

	[Fact]
	public void CollapsingSpriteShrinksAndCropsThenClears()
	{
		GameObject go = new GameObject("Bar");
		CUICollapseSprite sprite = go.AddComponent<CUICollapseSprite>();
		sprite.atlas = MakeAtlas();
		CUtilFunctions.SetSprite(sprite, "bar", true);
		Engine.Frame(0.1f);
		UIGeometry g = sprite.geometry;
		// Full height is 50 with a UV span of 0.5.
		Assert.Equal(50f, g.verts[1].y - g.verts[0].y, 3);
		Assert.Equal(0.5f, g.uvs[1].y - g.uvs[0].y, 3);

		int collapsed = 0;
		// After half a second, height and UV span are both halved, to 25 and 0.25, so the crop
		// keeps pace with the shrink.
		sprite.Collapse(50f, 0f, () => collapsed++);
		Engine.Run(0.5f, 0.1f);
		Assert.Equal(25f, g.verts[1].y - g.verts[0].y, 3);
		Assert.Equal(0.25f, g.uvs[1].y - g.uvs[0].y, 3);
		Assert.Equal(0, collapsed);

		// Another second ends the collapse at height 1, not 0, and the callback runs once.
		Engine.Run(1f, 0.1f);
		Assert.Equal(1f, g.verts[1].y - g.verts[0].y, 3);
		Assert.Equal(1, collapsed);

		// ClearCollapse brings back the full 50 on the next frame.
		sprite.ClearCollapse();
		Engine.Frame(0.1f);
		Assert.Equal(50f, g.verts[1].y - g.verts[0].y, 3);
	}

	[Fact]
	public void EventReceiverForwardsEventsDetectsHoldAndTakesOneDropPerDrag()
	{
		CUIEventReceiver receiver = new GameObject("Receiver").AddComponent<CUIEventReceiver>();
		List<string> events = new List<string>();
		receiver.m_clickedCallback = r => events.Add("click");
		receiver.m_doubleClickedCallback = r => events.Add("double");
		receiver.m_hoverCallback = (over, r) => events.Add("hover " + over);
		receiver.m_pressCallback = (down, r) => events.Add("press " + down);
		receiver.m_holdCallback = r => events.Add("hold");
		receiver.m_dragCallback = (delta, r) => events.Add("drag " + delta.x);
		receiver.m_dropCallback = (dropped, r) => events.Add("drop " + dropped.name);
		Engine.Frame(0.1f);

		GameObject go = receiver.gameObject;
		UICamera.Notify(go, "OnClick", null);
		UICamera.Notify(go, "OnDoubleClick", null);
		UICamera.Notify(go, "OnHover", true);
		UICamera.Notify(go, "OnDrag", new Vector2(3, 0));
		UICamera.Notify(go, "OnPress", true);
		// Hold is not reported on the first frame after the press, only on the second.
		Engine.Frame(0.1f);
		Assert.False(receiver.IsHeld);
		Engine.Frame(0.1f);
		Assert.True(receiver.IsHeld);
		UICamera.Notify(go, "OnPress", false);
		Engine.Frame(0.1f);
		// Each event is forwarded once in arrival order, and hold fires once between press and
		// release.
		Assert.Equal(new[] { "click", "double", "hover True", "drag 3", "press True", "hold", "press False" }, events);

		events.Clear();
		CDragDropUI dragged = new GameObject("Part").AddComponent<CDragDropUI>();
		UICamera.Notify(dragged.gameObject, "OnPress", true);
		UICamera.Notify(dragged.gameObject, "OnDragStart", null);
		Assert.Same(dragged, CDragDropUI.ObjectDragging);
		// Two drops from the same drag reach the callback only once, and ObjectDragging is null
		// afterwards.
		UICamera.Notify(go, "OnDrop", dragged.gameObject);
		UICamera.Notify(go, "OnDrop", dragged.gameObject);
		Assert.Equal(new[] { "drop Part" }, events);
		Assert.Null(CDragDropUI.ObjectDragging);
	}

	[Fact]
	public void ItemListShowsCappedItemsAtOffsetsAndReusesThem()
	{
		GameObject root = new GameObject("List");
		// The root stays inactive while the template and list fields are set, and is activated
		// before Init.
		root.SetActive(false);
		CUIItemList list = root.AddComponent<CUIItemList>();
		GameObject template = new GameObject("Item");
		template.transform.parent = root.transform;
		template.transform.localPosition = new Vector3(10, 5, 0);
		template.AddComponent<UILabel>();
		template.AddComponent<UISprite>().atlas = MakeAtlas();
		list.m_item = template.AddComponent<CUIListItem>();
		// At most two items show, each one 40 below the one before, starting from the template's
		// (10, 5).
		list.m_maxVisible = 2;
		list.m_itemOffset = new Vector2(0, -40);
		root.SetActive(true);
		list.Init(item => ((CUIListItem)item).SetLabel(item.m_storedData + " label"));

		Assert.True(list.AddItem("a"));
		Assert.True(list.AddItem("b"));
		Assert.True(list.AddItem("c"));
		// Adding b again is refused as a duplicate. c is accepted but not shown beyond the cap.
		Assert.False(list.AddItem("b"));
		Assert.Equal(2, list.NumDisplayed);
		CUIListItem[] shown = root.GetComponentsInChildren<CUIListItem>();
		Assert.Equal(new[] { "a label", "b label" }, System.Array.ConvertAll(shown, i => i.GetComponent<UILabel>().text));
		// The second slot is (10, 5 - 40, 0) = (10, -35, 0).
		Assert.Equal(new Vector3(10, -35, 0), shown[1].transform.localPosition);

		// Removing a moves b to the first slot at (10, 5) and shows c.
		list.RemoveItem("a");
		shown = root.GetComponentsInChildren<CUIListItem>();
		Assert.Equal(new object[] { "b", "c" }, System.Array.ConvertAll(shown, i => i.m_storedData));
		Assert.Equal(new Vector3(10, 5, 0), shown[0].transform.localPosition);

		shown[0].SetSprite("bar", true);
		Assert.Equal(100, shown[0].m_sprite.width);
		Assert.Equal(50, shown[0].m_sprite.height);

		// Reset hides every item. Four children after adding b again show that the earlier item
		// objects are kept rather than destroyed.
		list.Reset();
		Assert.Empty(root.GetComponentsInChildren<CUIListItem>());
		Assert.True(list.AddItem("b"));
		Assert.Equal(4, root.transform.childCount);
	}

	[Fact]
	public void WidgetDepthFollowsReferenceAfterUpstreamSettles()
	{
		GameObject panel = new GameObject("Panel");
		panel.AddComponent<UIPanel>().depth = 2;
		// Children are created as C, B, A, so C depends on B and B depends on A, the reverse of
		// creation order.
		GameObject[] objs = { new GameObject("C"), new GameObject("B"), new GameObject("A") };
		foreach (GameObject o in objs) o.transform.parent = panel.transform;
		UIWidget a = objs[2].AddComponent<UIWidget>();
		a.depth = 5;
		CWidgetDepthDependency b = objs[1].AddComponent<CWidgetDepthDependency>();
		CWidgetDepthDependency c = objs[0].AddComponent<CWidgetDepthDependency>();
		b.SetRefWidget(a);
		c.SetRefWidget(b.GetComponent<UIWidget>());

		// A dependency takes its reference's depth plus one, one link per frame: b gets 6 at once,
		// while c stays 0 until b has settled, then becomes 7.
		Engine.Frame(0.1f);
		Assert.Equal(6, b.GetComponent<UIWidget>().depth);
		Assert.Equal(0, c.GetComponent<UIWidget>().depth);
		Engine.Frame(0.1f);
		Assert.Equal(7, c.GetComponent<UIWidget>().depth);
		// A raycast depth of 2007 combines panel depth 2 and widget depth 7 as 2 * 1000 + 7.
		Assert.Equal(2007, c.GetComponent<UIWidget>().raycastDepth);

		a.depth = 10;
		// Turning b off and on makes it read a again; a is now 10, so b becomes 11.
		b.enabled = false;
		b.enabled = true;
		Engine.Frame(0.1f);
		Assert.Equal(11, b.GetComponent<UIWidget>().depth);
	}

	[Fact]
	public void TweenResetterRestartsTweenOnEnableAndDisablesWithoutOne()
	{
		GameObject go = new GameObject("Glow");
		UIWidget w = go.AddComponent<UIWidget>();
		TweenAlpha tween = go.AddComponent<TweenAlpha>();
		tween.from = 0f;
		go.AddComponent<CTweenResetter>();
		// Alpha rises from 0, reaching 0.5 at half a second, so after 1.2 seconds the tween has
		// ended at 1 and disabled itself.
		Engine.Run(0.5f, 0.1f);
		Assert.Equal(0.5f, w.alpha, 3);
		Engine.Run(0.7f, 0.1f);
		Assert.False(tween.enabled);
		Assert.Equal(1f, w.alpha, 3);

		// Reactivating the object restarts the tween from its start value at once.
		go.SetActive(false);
		go.SetActive(true);
		Assert.True(tween.enabled);
		Assert.Equal(0f, w.alpha, 3);

		// With no tween on its object, the resetter disables itself.
		CTweenResetter bare = new GameObject("Bare").AddComponent<CTweenResetter>();
		Assert.False(bare.enabled);
	}
}
