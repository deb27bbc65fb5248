/*
 * Wraps a native input plugin behind an opaque handle: Start creates the handle, Update copies the
 * head position, inclination angle and face-detected flag from the plugin into public fields,
 * Vibrate forwards a duration, and StopHeadTracking releases the handle. Every method that calls
 * into the plugin first checks that the handle is non-zero, so calls made before a successful
 * start or after a stop do nothing. The nested enums and struct describe camera settings and a
 * key/value parameter pair.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;

public class AmazonGameInput
{
    [DllImport("idolinputplugin")]
    private static extern IntPtr createKinesisFacade();
    [DllImport("idolinputplugin")]
    private static extern void getHeadPosition(IntPtr objKinesisFacade, out float x, out float y, out float z);
    [DllImport("idolinputplugin")]
    private static extern void getHeadInclinationAngle(IntPtr objKinesisFacade, out float angle);
    [DllImport("idolinputplugin")]
    private static extern void releaseKinesis(IntPtr objKinesisFacade);
    [DllImport("idolinputplugin")]
    private static extern void isFaceDetected(IntPtr objKinesisFacade, out bool face);
    [DllImport("idolinputplugin")]
    private static extern void vibrateDevice(IntPtr objKinesisFacade, int time);
    [DllImport("idolinputplugin")]
    private static extern void updateDepthStuff(IntPtr objKinesisFacade, out float x, out float y, out float z, out float sizeX, out float sizeY, out bool handPresent);

    public bool debugLogging = false;
    /// <summary>
    /// Opaque plugin handle. IntPtr.Zero means no facade is held, and each plugin call below is
    /// skipped in that state.
    /// </summary>
    private IntPtr m_kinesisFacade;

    public float m_xHeadPosition = 0.0f; // In Micrometers
    public float m_yHeadPosition = 0.0f;
    public float m_zHeadPosition = 0.0f;
    public float m_headAngle = 0.0f;  // In degrees
    public bool m_bFace = false;      // Whether or not a face is detected

    // Device tilt detection
    public int m_tiltType = 0;   // Whether or not the user tilted the device, if so, which way 0 - No Tilt, 1 - Left Tilt, 2 - Right Tilt
    public bool m_bTilted = false;

    // Depth things
    public float m_handX;
    public float m_handY;
    public float m_handZ;

    public float m_handSizeX;
    public float m_handSizeY;

    public bool m_bDepthValid;

    private const float MIN_X_HEAD_POS = -170000;
    private const float MAX_X_HEAD_POS = 170000;
    private const float MIN_Y_HEAD_POS = -130000;
    private const float MAX_Y_HEAD_POS = 130000;
    private const float MIN_Z_HEAD_POS = 150000;
    private const float MAX_Z_HEAD_POS = 300000;


    #region Camera Preferences
    public FlashMode defaultFlashMode = FlashMode.Default;
    public StereoPair defaultStereoPair = StereoPair.DEFAULT;
    #endregion

    /// <summary>
    /// Creates a facade only when none is held, and returns true only when that creation gives a
    /// non-zero handle. If a handle already exists, nothing is created, the failure message is
    /// logged and the call returns false; this is why Start clears the handle first.
    /// </summary>
    public bool StartHeadTracking()
    {
        if (m_kinesisFacade == IntPtr.Zero)
        {
            m_kinesisFacade = createKinesisFacade();
            if (m_kinesisFacade != IntPtr.Zero)
            {
                return true;
            }
        }
        CIdolDebug.Print("Failed to load head tracking plugin.");
        return false;
    }

    public void StopHeadTracking()
    {
        // Clearing the handle after release keeps later Update or Vibrate calls away from the
        // released facade and makes a second stop a no-op.
        if (m_kinesisFacade != IntPtr.Zero)
        {
            releaseKinesis(m_kinesisFacade);
            m_kinesisFacade = IntPtr.Zero;
        }
    }

    private void UpdateHT()
    {
        if (m_kinesisFacade != IntPtr.Zero)
        {
            // The out parameters write straight into the public fields. CIdolRawInput reads those
            // fields after each Update and forwards them only when m_bFace is true.
            getHeadPosition(m_kinesisFacade, out m_xHeadPosition, out m_yHeadPosition, out m_zHeadPosition);
            getHeadInclinationAngle(m_kinesisFacade, out m_headAngle);
            isFaceDetected(m_kinesisFacade, out m_bFace);
        }
    }

    private void UpdateHandDepth()
    {
        if (m_kinesisFacade != IntPtr.Zero)
        {
            float handX = 0;
            float handY = 0;
            float handZ = 0;

            float sizeX = 0;
            float sizeY = 0;

            bool handPresent = false;

            updateDepthStuff(m_kinesisFacade, out handX, out handY, out handZ, out sizeX, out sizeY, out handPresent);

            if (handPresent)
            {
                m_handX = handX;
                m_handY = handY;
                m_handZ = handZ;

                m_handSizeX = sizeX;
                m_handSizeY = sizeY;
            }
        }
    }

    public void Vibrate(int time)
    {
        if (m_kinesisFacade != IntPtr.Zero)
        {
            vibrateDevice(m_kinesisFacade, time);
        }
    }

    public bool Start()
    {
        // Forces the handle to zero so StartHeadTracking always attempts a fresh creation instead
        // of reporting failure because a handle already exists.
        m_kinesisFacade = new IntPtr(0);
        return StartHeadTracking();
    }

    public void Update()
    {
        UpdateHT();
    }

    private void OnDestroy()
    {
        StopHeadTracking();
    }

    #region CameraModeProperties
    public enum FlashMode
    {
        Default = 1,
        Off = 4,
        On = 8,
    }
    #endregion

    #region CameraParameterProperties
    /// <summary>
    /// Sequential layout keeps key and then parameterValue in declared order when the struct is
    /// marshaled to native code.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct GameInputParameter
    {
        public GameInputParameterKey key;
        public int parameterValue;
    };

    public enum GameInputParameterKey
    {
        StereoPairKey = 0,
        CameraModeKey = 1,
        FlashModeKey = 2,
    };

    public enum StereoPair
    {
        BOTTOM = 0,
        LEFT = 1,
        RIGHT = 2,
        TOP = 3,
        DEFAULT = 4,
    };
    #endregion


}
