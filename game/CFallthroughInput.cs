using UnityEngine;

#region FallthroughInput
// This is a class intended to be added to any Gameobject that neeeds a backup input
// If the associated NGUI element fails to catch the input, this class will catch it and send it to Input Manager.
public class CFallthroughInput : MonoBehaviour
{
    #region Fallthrough Input
    public void OnFallthroughClick()
    {
    }

    public void OnFallthroughRelease()
    {
        // DispatchEvents clears this flag after every dispatch, so it must be set again for each
        // press or release.
        CIdolInputManager.Singleton.m_eventAllowedByUI[(int)InputManagement.InputEventType.kLRelease] = true;
    }

    public void OnFallthroughMouseOver()
    {

    }

    public void OnFallthroughMouseOut()
    {
    }

    public void OnFallthroughPress()
    {
        // Only kLPress and kLRelease check these flags, and only while RespectUIInput is true.
        CIdolInputManager.Singleton.m_eventAllowedByUI[(int)InputManagement.InputEventType.kLPress] = true;
    }

    public void OnFallthroughDoubleClick()
    {
    }
    #endregion
}
#endregion
