/// <summary>
/// The game's door to Everyplay (match recordings): whether it works on this device, the thumbnail
/// of the match for the end screen, and the news that a video was shared.
/// </summary>
public static class EveryplayHelper
{
	public static event GameEventManager.GameEvent VideoUploadComplete;

	static EveryplayHelper()
	{
		Everyplay.UploadDidComplete += HandleUploadDidComplete;
	}

	public static bool IsSupported
	{
		get { return Everyplay.IsSupported(); }
	}

	public static void TakeThumbnail()
	{
		if (IsSupported)
		{
			Everyplay.TakeThumbnail();
		}
	}

	private static void HandleUploadDidComplete(int videoId)
	{
		if (VideoUploadComplete != null)
		{
			VideoUploadComplete();
		}
	}
}
