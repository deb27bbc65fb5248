// Stand-in for the Everyplay SDK (gameplay video recording): it keeps the recording state
// (recording, paused, a last recording to play) and records nothing.
public static class Everyplay
{
	static bool s_recording;
	static bool s_paused;
	static bool s_hasRecording;

	public static bool IsSupported() { return true; }
	public static bool IsRecordingSupported() { return true; }
	public static bool IsRecording() { return s_recording; }
	public static bool IsPaused() { return s_paused; }

	public static void StartRecording() { s_recording = true; s_paused = false; }
	public static void PauseRecording() { if (s_recording) { s_recording = false; s_paused = true; } }
	public static void ResumeRecording() { if (s_paused) { s_paused = false; s_recording = true; } }

	public static void StopRecording()
	{
		s_hasRecording |= s_recording || s_paused;
		s_recording = false;
		s_paused = false;
	}

	/// <summary>Plays the last recording; there is nothing to show here.</summary>
	public static void PlayLastRecording()
	{
		if (s_hasRecording) UnityEngine.Debug.Log("Everyplay: playing the last recording");
	}
}
