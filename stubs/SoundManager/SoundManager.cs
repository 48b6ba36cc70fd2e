// Stand-in for the SoundManager plug-in: keeps what plays and what is muted, plays nothing aloud.
using UnityEngine;

public static class SoundManager {
	public static bool musicMuted { get; private set; }
	public static bool sfxMuted { get; private set; }
	public static string currentConnection { get; private set; }
	public static string lastSFX { get; private set; }

	public static void MuteMusic(bool mute) {
		musicMuted = mute;
	}

	public static void Mute(bool mute) {
		musicMuted = mute;
	}

	public static void MuteSFX(bool mute) {
		sfxMuted = mute;
	}

	public static void PlaySFX(AudioClip clip) {
		if (clip != null) {
			PlaySFX(clip.name);
		}
	}

	public static void PlaySFX(string name) {
		if (!sfxMuted) {
			lastSFX = name;
		}
	}

	public static void StopSFX() {
		lastSFX = null;
	}

	public static void Stop() {
		currentConnection = null;
	}

	public static void PlayConnection(string name, bool loop, int track) {
		currentConnection = name;
	}
}
