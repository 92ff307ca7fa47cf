// Stand-in for the Master Audio plug-in (DarkTonic.MasterAudio, an audio device not available here): the mixer's
// playlists, each sound played reported as played, the playlist's songs printed; nothing is heard.
using System.Collections.Generic;

namespace DarkTonic.MasterAudio {
	public class SoundGroupVariation {
		public void Stop() { } // nothing is heard, so there is nothing to stop
	}

	public class PlaySoundResult {
		public bool SoundPlayed { get; internal set; }
		public SoundGroupVariation ActingVariation { get; internal set; }
	}

	public class MusicSetting {
		public string songName;
	}

	public class Playlist {
		public string playlistName;
		public List<MusicSetting> MusicSettings = new List<MusicSetting>();

		internal Playlist(string playlistName, params string[] songNames) {
			this.playlistName = playlistName;
			foreach (string song in songNames) MusicSettings.Add(new MusicSetting { songName = song });
		}
	}

	public class PlaylistController {
		// The one playlist controller of the game's audio set-up, starting on the mixer's first playlist.
		public static readonly List<PlaylistController> Instances = new List<PlaylistController> { new PlaylistController { PlaylistName = MasterAudio.FIRST_PLAYLIST } };

		public string PlaylistName { get; private set; }

		public void ChangePlaylist(string playlistName) {
			PlaylistName = playlistName;
		}

		public void TriggerPlaylistClip(string clipName) {
			UnityEngine.Debug.Log("MasterAudio: playing song " + clipName + " (playlist " + PlaylistName + ")");
		}
	}

	public class MasterAudio {
		// The mixer's playlists, as the game's audio set-up configured them.
		internal const string FIRST_PLAYLIST = "GameMusic";
		static readonly List<Playlist> sPlaylists = new List<Playlist> { new Playlist(FIRST_PLAYLIST, "bg_music") };
		public static float PlaylistMasterVolume { get; set; } = 1f;

		public static void SetBusVolumeByName(string busName, float newVolume) { } // no bus is heard here

		public static Playlist GrabPlaylist(string playlistName) {
			return sPlaylists.Find(p => p.playlistName == playlistName);
		}

		public static PlaySoundResult PlaySound(string sType, float volumePercentage = 1f) {
			return new PlaySoundResult { SoundPlayed = true, ActingVariation = new SoundGroupVariation() };
		}

		public static bool PlaySoundAndForget(string sType, float volumePercentage = 1f) {
			return PlaySound(sType, volumePercentage).SoundPlayed;
		}

		public static void StopMixer() { } // nothing is heard, so there is nothing to stop
	}
}
