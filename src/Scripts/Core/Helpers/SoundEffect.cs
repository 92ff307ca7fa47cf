/*
 * Plays named MasterAudio sounds. Play fires and forgets, while the other method returns the play
 * result.
 */
using DarkTonic.MasterAudio;

public static class SoundEffect
{
	public static void Play(string soundName, float volume = 1f)
	{
		MasterAudio.PlaySoundAndForget(soundName, volume);
	}

	public static PlaySoundResult PlayAndReturnSoundResult(string soundName)
	{
		return MasterAudio.PlaySound(soundName);
	}
}
