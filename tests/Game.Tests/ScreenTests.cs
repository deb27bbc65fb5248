/*
 * Checks the shared UI that CUIManager drives: the modal and login dialogs with their buttons and
 * callbacks, the side notifications, the help button and highlights, the touch marker, the
 * no-connection window, and what CHonorUIRoot caches at start. Each test builds globals through
 * MakeUI and caches only the windows it needs. It then acts through Click and Engine frames and
 * reads windows back from CWindowManager.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ScreenTests : GameTest
{
	/// <summary>The UI as the start makes it, with the given windows cached as CHonorUIRoot.Init caches them.</summary>
	static CUIManager MakeUI(params string[] cached)
	{
		MakeGlobals();
		// Caches each named window, as the start would, so a test can use it without opening it
		// first.
		foreach (string name in cached) CWindowManager.Singleton.CacheWindow(name);
		return CUIManager.Singleton;
	}

	[Fact]
	public void ModalDialogShowsItsTextsRunsCallbacksAndKeepsForcedDialogsUp()
	{
		CUIManager ui = MakeUI("ModalDialog");
		List<string> ran = new List<string>();
		// A dialog with text only shows neither of its buttons nor a back button.
		ui.EnableDialog("Title", "Msg");
		ModalDialogScript d = ui.m_popup;
		Assert.True(ui.DialogEnabled() && ui.IsModalActive() && CWindowManager.Singleton.IsWindowOpen("ModalDialog"));
		Assert.Equal("Title Msg", d.m_title.text + " " + d.m_message.text);
		Assert.False(d.m_buttons[0].activeSelf || d.m_buttons[1].activeSelf || d.m_backButton.activeSelf);

		ui.EnableDialog("T", "M", "OK", () => ran.Add("ok"));
		Assert.Equal("OK", d.m_buttonLabels[0].text);
		// B0 runs the single button's callback and closes the dialog.
		Click(d, "B0");
		Assert.False(ui.DialogEnabled() || CWindowManager.Singleton.IsWindowOpen("ModalDialog"));

		// The two-button form uses B1 and B2 and hides B0. Clicking B2 runs the yes callback.
		ui.EnableDialog("T", "M", "No", "Yes", () => ran.Add("no"), () => ran.Add("yes"), true, () => ran.Add("back"));
		Assert.True(d.m_buttons[1].activeSelf && d.m_buttons[2].activeSelf && !d.m_buttons[0].activeSelf);
		Click(d, "B2");
		// This dialog has no callbacks, so Back closes it and records nothing. ran ends with ok
		// and yes only.
		ui.EnableDialog("T", "M", "No", "Yes", true);
		Click(d, "Back");
		ui.EnableDialog("T", "M", "Got it");
		Assert.Equal("Got it", d.m_buttonLabels[0].text);
		Assert.Equal(new[] { "ok", "yes" }, ran);

		// A forced update stays up: neither an ordinary dialog nor a forced reset replaces its
		// title.
		ui.EnableDialog("Update", "M", ModalDialogScript.eModalType.kForcedClientUpdate);
		ui.EnableDialog("Other", "M");
		ui.EnableDialog("Reset", "M", ModalDialogScript.eModalType.kForcedGameReset);
		Assert.Equal("Update", d.m_title.text);
		ui.DisableDialog();
		Assert.False(ui.DialogEnabled() || ui.IsModalActive());
		// A forced reset keeps out an ordinary dialog but is replaced by a forced update.
		ui.EnableDialog("Reset", "M", ModalDialogScript.eModalType.kForcedGameReset);
		ui.EnableDialog("Other", "M");
		Assert.True(ui.DialogEnabled(ModalDialogScript.eModalType.kForcedGameReset));
		ui.EnableDialog("Update", "M", ModalDialogScript.eModalType.kForcedClientUpdate);
		Assert.True(ui.DialogEnabled(ModalDialogScript.eModalType.kForcedClientUpdate));
		Assert.Equal("Update", d.m_title.text);

		ui.DisableDialog();
		// Loading and waiting each replace the title, and the waiting dialog shows no third
		// button.
		ui.EnableLoadingDialog();
		Assert.Equal("Loading", d.m_title.text);
		ui.EnableWaitingDialog();
		Assert.True(ui.IsModalActive() && d.m_title.text == "Waiting" && !d.m_buttons[2].activeSelf);
	}

	[Fact]
	public void LoginDialogFillsTwoOrThreeButtonsAndEachClosesItAndCallsBack()
	{
		CUIManager ui = MakeUI("LoginDialog");
		CLoginDialog d = (CLoginDialog)CWindowManager.Singleton.GetWindow("LoginDialog");
		List<string> ran = new List<string>();
		// With two labels, the two-button set and the exit show. B2 runs the second callback and
		// closes the dialog.
		ui.EnableLoginDialog("T", "M", "Google", "Guest", () => ran.Add("1"), () => ran.Add("2"), true, () => ran.Add("exit"));
		Assert.True(CWindowManager.Singleton.IsWindowOpen("LoginDialog") && d.m_twoButtonSet.activeSelf && !d.m_threeButtonSet.activeSelf && d.m_exitButton.activeSelf);
		Assert.Equal("Guest", d.m_buttonLabels[1].text);
		Click(d, "Two/B2");
		Assert.False(CWindowManager.Singleton.IsWindowOpen("LoginDialog"));

		// Three labels fill the three-button set, whose third label is m_buttonLabels[4]. A false
		// flag hides the exit.
		ui.EnableLoginDialog("T", "M", "A", "B", "C", () => ran.Add("1"), () => ran.Add("2"), () => ran.Add("3"), false, () => ran.Add("exit"));
		Assert.True(d.m_threeButtonSet.activeSelf && !d.m_twoButtonSet.activeSelf && !d.m_exitButton.activeSelf);
		Assert.Equal("C", d.m_buttonLabels[4].text);
		Click(d, "Three/B3");
		// With null button callbacks, Exit still runs its own callback.
		ui.EnableLoginDialog("T", "M", "A", "B", null, null, true, () => ran.Add("exit"));
		Click(d, "Exit");
		Assert.Equal(new[] { "2", "3", "exit" }, ran);
		Assert.False(d.gameObject.activeSelf);

		// A button or the exit may open the dialog again with new callbacks.
		OKPressedCallback again = () => ui.EnableLoginDialog("T", "M", "A", "B", () => ran.Add("again"), null, false);
		// The first B1 click runs again, which reopens the dialog with a recording callback, and
		// the second B1 click records. Exit then does the same, so exactly two entries follow the
		// first three.
		ui.EnableLoginDialog("T", "M", "A", "B", again, null, true, again);
		Click(d, "Two/B1");
		Click(d, "Two/B1");
		ui.EnableLoginDialog("T", "M", "A", "B", null, null, true, again);
		Click(d, "Exit");
		Click(d, "Two/B1");
		Assert.Equal(new[] { "again", "again" }, ran.GetRange(3, ran.Count - 3));
	}

	[Fact]
	public void NotificationsSlideInOnTheirSideAndHelpButtonAndHighlightToggle()
	{
		CUIManager ui = MakeUI("CommonUI");
		CNotificationUI top = ui.m_notifications[1], right = ui.m_notifications[2];
		// Slots 1 and 2 hold the top and right notifications, and slot 0 is empty.
		Assert.True(top.name == "Top" && right.name == "Right" && ui.m_notifications[0] == null);
		float x = right.transform.localPosition.x;
		ui.ShowNotification("Saved", eUIDirection.kRight);
		// After one second the right notification has slid 300 in from x, and the top one stays
		// empty. Three seconds more bring it back to x.
		Engine.Run(1f, 0.1f);
		Assert.Equal("Saved", right.m_message.text);
		Assert.Equal("", top.m_message.text);
		Assert.Equal(x - 300f, right.transform.localPosition.x, 3);
		Engine.Run(3f, 0.1f);
		Assert.Equal(x, right.transform.localPosition.x, 3);

		ui.HideHelpButton();
		Assert.False(ui.m_helpButton.gameObject.activeSelf);
		ui.ShowHelpButton();
		// Showing and enabling are separate, so the button can be shown while disabled.
		ui.EnableHelpButton(false);
		Assert.True(ui.m_helpButton.gameObject.activeSelf && !ui.m_helpButton.enabled);

		GameObject button = new GameObject("Button"), highlight = new GameObject("Highlight");
		highlight.transform.parent = button.transform;
		// ShowHighlight toggles the button's child named Highlight.
		CUIManager.ShowHighlight(button, false);
		Assert.False(highlight.activeSelf);
		CUIManager.ShowHighlight(button, true);
		Assert.True(highlight.activeSelf);
	}

	[Fact]
	public void TouchMarkerGrowsAndFollowsWhileHeldThenShrinksAndHides()
	{
		UISprite marker = MakeUI().m_touchIndicator;
		Engine.Frame(0.1f);
		Assert.False(marker.gameObject.activeSelf);

		// Holding at the right edge at half height for half a second shows the marker 64 wide, at
		// x equal to the camera's aspect and y 0.
		Engine.SetMousePosition(new Vector3(Screen.width, Screen.height / 2f, 0f));
		Engine.SetMouseButton(0, true);
		Engine.Run(0.5f, 0.1f);
		Assert.True(marker.gameObject.activeSelf);
		Assert.Equal(64, marker.width);
		Assert.Equal(CUIManager.CameraComponent.aspect, marker.transform.position.x, 3);
		Assert.Equal(0f, marker.transform.position.y, 3);

		// Once released, the marker shrinks to 6 and hides.
		Engine.SetMouseButton(0, false);
		Engine.Run(0.5f, 0.1f);
		Assert.False(marker.gameObject.activeSelf);
		Assert.Equal(6, marker.width);
	}

	[Fact]
	public void NoConnectionRetryRunsTheRetryCallbackAndCloseRemovesTheWindow()
	{
		MakeUI();
		int retries = 0;
		// The retry callback is set on a network manager added to the globals object.
		CHonorGlobals.Singleton.gameObject.AddComponent<CHonorNetworkManager>().m_retryConnection = () => retries++;
		CWindowManager.Singleton.OpenWindow("NoConnection");
		CWindow window = CWindowManager.Singleton.GetWindow("NoConnection");
		// Retry runs the callback once and closes the window, which also leaves the manager.
		Click(window, "Retry");
		Assert.Equal(1, retries);
		Assert.False(CWindowManager.Singleton.IsWindowOpen("NoConnection"));
		Assert.Null(CWindowManager.Singleton.GetWindow("NoConnection"));
		// The window object itself is destroyed only after a frame.
		Engine.Frame(0.1f);
		Assert.True(window == null);
	}

	[Fact]
	public void UIRootCachesTheCommonWindowsAndHidesTheBackdrop()
	{
		MakeGlobals();
		CHonorUIRoot root = CHonorUIRoot.Singleton;
		Assert.Null(CWindowManager.Singleton.GetWindow("ModalDialog"));
		// The common windows are cached only once the first frame has run.
		Engine.Frame(0.02f);
		foreach (string name in new[] { "CommonUI", "ModalDialog", "LoginDialog" })
			Assert.NotNull(CWindowManager.Singleton.GetWindow(name));
		Assert.Equal("Meter", CWindowManager.s_backgroundWindowName);
		Assert.False(root.BackdropCamera.gameObject.activeSelf);

		// GetRarityName wraps the localised name in a colour tag: rarity 2 gives Rare in 00BFFD,
		// and 7 gives Common in FFFFFF.
		Assert.Equal("[00BFFD]" + Language.Get("Rare"), CHonorUIRoot.GetRarityName(2));
		Assert.Equal("[FFFFFF]" + Language.Get("Common"), CHonorUIRoot.GetRarityName(7));
	}
}
