// Stand-in for the game's iOS native plugin: the device is not jailbroken and no outside music is playing.
public static class OBJCPlugin
{
	public static bool IsJailbroken() => false;
	public static bool IsMusicPlaying() => false;
}
