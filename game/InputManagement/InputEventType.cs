namespace InputManagement
{
    /// <summary>
    /// The kinds of input event. The values index the input manager's arrays, so they run from 0
    /// up to kCount.
    /// </summary>
    public enum InputEventType
    {
        kLPress,
        kLRelease,
        kLDrag,
        kRPress,
        kRRelease,
        kRDrag,
        kZoom,
        kZoomLeftSide,
        kZoomRightSide,
        kHeadTrack,
        kPullback,
        kHeadTilt,
        kCount
    }
}
