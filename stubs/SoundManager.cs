// Stand-in for an audio plugin's SoundManager: no sound device. It records the last clip asked for (lastClip,
// muted or not) and the mute state. Called members only.
public static class SoundManager
{
	public static string lastClip;
	static bool muted;

	public static void PlaySFX(string name, bool loop = false, float delay = 0f, float volume = float.MaxValue, float pitch = float.MaxValue)
	{
		lastClip = name;
	}

	public static void PlayConnection(string name, bool loop = false, int level = 0)
	{
		lastClip = name;
	}

	public static bool IsMuted()
	{
		return muted;
	}

	public static void Mute(bool mute)
	{
		muted = mute;
	}
}
