using UnityEngine;

namespace CubedSnake.Managers
{
    /// <summary>
    /// Kept across scenes; plays the music looped on one AudioSource and the sound effects on
    /// another. AudioManager creates it on first use.
    /// </summary>
    public class AudioManagerScript : MonoBehaviour
    {
        private AudioSource musicAudioSource;
        private AudioSource soundEffectAudioSource;

        public static AudioManagerScript Instance { get; private set; }

        public void SetMuted(bool muted)
        {
            musicAudioSource.mute = muted;
            soundEffectAudioSource.mute = muted;
        }

        public void PlayMusic(AudioClip audioClip)
        {
            musicAudioSource.clip = audioClip;
            musicAudioSource.loop = true;
            musicAudioSource.Play();
        }

        public void PlaySoundEffect(AudioClip audioClip)
        {
            soundEffectAudioSource.PlayOneShot(audioClip);
        }

        private void Awake()
        {
            musicAudioSource = gameObject.AddComponent<AudioSource>();
            soundEffectAudioSource = gameObject.AddComponent<AudioSource>();

            SetMuted(AudioManager.IsMuted);
        }

        /// <summary>
        /// A second instance destroys itself, as AchievementsManagerScript does.
        /// </summary>
        private void OnEnable()
        {
            if (Instance == null)
            {
                Instance = this;

                DontDestroyOnLoad(gameObject);
            }
            else if (Instance != this)
            {
                Destroy(gameObject);
            }
        }

        private void OnDisable()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }
    }
}
