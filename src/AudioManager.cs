using UnityEngine;

using CubedSnake.Managers;
using CubedSnake.Objects;

namespace CubedSnake {
    /// <summary>
    /// Music and sound effects, played by the AudioManagerScript that lives across scenes; one is
    /// made on first use when none exists.
    /// </summary>
    public static class AudioManager {
        private static MusicTitleObjectScript[] playlist;
        private static bool isMuted;

        /// <summary>
        /// The music titles in Resources "MusicTitles", loaded once.
        /// </summary>
        public static MusicTitleObjectScript[] Playlist {
            get {
                if (playlist == null) {
                    playlist = Resources.LoadAll<MusicTitleObjectScript>("MusicTitles");
                }

                return playlist;
            }
        }

        public static bool IsMuted {
            get {
                return isMuted;
            }
            set {
                isMuted = value;

                Script.SetMuted(value);
            }
        }

        private static AudioManagerScript Script {
            get {
                if (AudioManagerScript.Instance == null) {
                    new GameObject("AudioManager").AddComponent<AudioManagerScript>();
                }

                return AudioManagerScript.Instance;
            }
        }

        public static void PlayMusic(MusicTitleObjectScript musicTitle) {
            if (musicTitle != null) {
                Script.PlayMusic(musicTitle.AudioClip);
            }
        }

        public static void PlaySoundEffect(AudioClip audioClip) {
            if (audioClip != null) {
                Script.PlaySoundEffect(audioClip);
            }
        }
    }
}
