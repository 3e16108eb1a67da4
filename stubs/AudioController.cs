// Stand-in for the audio toolkit's AudioController and AudioObject: no sound device; calls keep state and print one "audio:" line each.
using System;
using System.Globalization;

/// <summary>
/// The audio toolkit's static entry points, as the scripts call them. Nothing is heard: the
/// global volume (0 to 100), the music playlist and the music playing are kept, and every call
/// that changes them prints one line starting with "audio: ". The queries print nothing.
/// </summary>
public static class AudioController
{
	private static float globalVolume = 100f;
	private static string[] playlist = new string[0];
	private static string currentMusic;

	/// <summary>
	/// Back to a new program's state, for the host's next game in the same process.
	/// </summary>
	public static void Reset()
	{
		globalVolume = 100f;
		playlist = new string[0];
		currentMusic = null;
	}

	public static AudioObject Play(string audioID)
	{
		Print("Play " + audioID);
		return new AudioObject(audioID);
	}

	/// <summary>
	/// Stops the item; when it is the music playing, the music stops.
	/// </summary>
	public static void Stop(string audioID, float fadeOut)
	{
		Print("Stop " + audioID + " " + Number(fadeOut));
		if(currentMusic == audioID)
		{
			currentMusic = null;
		}
	}

	public static void StopMusic()
	{
		Print("StopMusic");
		currentMusic = null;
	}

	public static float GetGlobalVolume()
	{
		return globalVolume;
	}

	public static void SetGlobalVolume(float volume)
	{
		globalVolume = Math.Clamp(volume, 0f, 100f);
		Print("SetGlobalVolume " + Number(globalVolume));
	}

	public static void SetMusicPlaylist(string[] audioIDs)
	{
		playlist = audioIDs == null ? new string[0] : (string[])audioIDs.Clone();
		Print("SetMusicPlaylist " + string.Join(", ", playlist));
	}

	/// <summary>
	/// Starts the playlist's first track and returns it, or returns null for an empty playlist.
	/// </summary>
	public static AudioObject PlayMusicPlaylist()
	{
		if(playlist.Length == 0)
		{
			Print("PlayMusicPlaylist (empty playlist)");
			return null;
		}
		currentMusic = playlist[0];
		Print("PlayMusicPlaylist " + currentMusic);
		return new AudioObject(currentMusic);
	}

	public static bool IsPlaylistPlaying()
	{
		return currentMusic != null;
	}

	internal static string Number(float value)
	{
		return value.ToString(CultureInfo.InvariantCulture);
	}

	internal static void Print(string text)
	{
		Console.WriteLine("audio: " + text);
	}
}

/// <summary>
/// One playing item, as returned by Play and PlayMusicPlaylist.
/// </summary>
public class AudioObject
{
	private readonly string audioID;

	internal AudioObject(string audioID)
	{
		this.audioID = audioID;
	}

	public void FadeIn(float fadeInTime)
	{
		AudioController.Print("FadeIn " + audioID + " " + AudioController.Number(fadeInTime));
	}
}
