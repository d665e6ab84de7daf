// Stand-in for the Everyplay SDK: not supported on this machine (no recording, no replay); every other call does nothing.
public static class Everyplay
{
	public static bool IsSupported() => false;
	public static bool IsRecordingSupported() => false;
	public static bool IsRecording() => false;

	public static void Show() { }
	public static void StartRecording() { }
	public static void PauseRecording() { }
	public static void ResumeRecording() { }
	public static void StopRecording() { }
	public static void TakeThumbnail() { }
	public static void PlayLastRecording() { }

	public delegate void UploadDidCompleteDelegate(int videoId);
	/// <summary>Never raised: nothing is recorded or uploaded.</summary>
	public static event UploadDidCompleteDelegate UploadDidComplete;
}
