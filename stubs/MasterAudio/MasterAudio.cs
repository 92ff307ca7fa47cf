// Stand-in for the Master Audio plug-in (DarkTonic.MasterAudio, an audio device not available here): records what
// is played (counts per sound, the last sound, the playlist song) and keeps the volumes set; nothing is heard.
using System.Collections.Generic;

namespace DarkTonic.MasterAudio {
	public class SoundGroupVariation {
		public readonly string soundGroupName;
		readonly int mMixerRun;
		bool mStopped;

		internal SoundGroupVariation(string soundGroupName) {
			this.soundGroupName = soundGroupName;
			mMixerRun = MasterAudio.sMixerRun;
		}

		public bool IsPlaying { get { return !mStopped && mMixerRun == MasterAudio.sMixerRun; } }

		public void Stop() { mStopped = true; }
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
		public string CurrentSong { get; private set; }

		public void ChangePlaylist(string playlistName) {
			PlaylistName = playlistName;
			CurrentSong = null;
		}

		public void TriggerPlaylistClip(string clipName) {
			CurrentSong = clipName;
			UnityEngine.Debug.Log("MasterAudio: playing song " + clipName + " (playlist " + PlaylistName + ")");
		}
	}

	public class MasterAudio {
		// The mixer's playlists, as the game's audio set-up configured them.
		internal const string FIRST_PLAYLIST = "GameMusic";
		static readonly List<Playlist> sPlaylists = new List<Playlist> { new Playlist(FIRST_PLAYLIST, "bg_music") };
		static readonly Dictionary<string, float> sBusVolumes = new Dictionary<string, float>();
		internal static int sMixerRun;

		public static readonly Dictionary<string, int> PlayCounts = new Dictionary<string, int>();
		public static string LastSoundPlayed { get; private set; }
		public static float PlaylistMasterVolume { get; set; } = 1f;

		public static float GetBusVolume(string busName) {
			float volume;
			return sBusVolumes.TryGetValue(busName, out volume) ? volume : 1f;
		}

		public static void SetBusVolumeByName(string busName, float newVolume) {
			sBusVolumes[busName] = newVolume;
		}

		public static Playlist GrabPlaylist(string playlistName) {
			return sPlaylists.Find(p => p.playlistName == playlistName);
		}

		public static PlaySoundResult PlaySound(string sType, float volumePercentage = 1f) {
			int count;
			PlayCounts.TryGetValue(sType, out count);
			PlayCounts[sType] = count + 1;
			LastSoundPlayed = sType;
			return new PlaySoundResult { SoundPlayed = true, ActingVariation = new SoundGroupVariation(sType) };
		}

		public static bool PlaySoundAndForget(string sType, float volumePercentage = 1f) {
			return PlaySound(sType, volumePercentage).SoundPlayed;
		}

		public static void StopMixer() {
			// Stops every sound effect playing; the playlist goes on.
			sMixerRun++;
		}
	}
}
