using UnityEngine;

namespace Renlaro
{
    /// <summary>
    /// Plays the game's sound effects through the AudioSource beside it, unless the sound button,
    /// the SFX setting or the mute setting has silenced them.
    /// </summary>
    public class AudioManager : MonoBehaviour
    {
        public static AudioManager instance;

        void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// Plays the clip that Resources holds at path once, at volume times Data.SFXVolume.
        /// </summary>
        public void PlaySFX(string path, float volume = 1)
        {
            if (PlayerPrefs.GetInt("GameSounds", 1) == 0 || !Data.GameSFX || Data.MuteAllSound)
            {
                return;
            }
            GetComponent<AudioSource>().PlayOneShot(Resources.Load<AudioClip>(path), volume * Data.SFXVolume);
        }
    }
}
