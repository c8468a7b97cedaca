/*
 * Each public Play method passes its clip to PlaySound, which checks the mute flag in
 * PlayerSettings and then plays the clip as a one-shot on the AudioSource that RequireComponent
 * puts on this object. The only state kept between calls is that cached AudioSource. Letter
 * selection picks its clip by the letter's position, so the pitch of the sound follows how long
 * the selection has grown.
 */
using Fillwords.Models;
using Fillwords.Utils;
using UnityEngine;

namespace Fillwords.Controllers
{
    /// <summary>
    /// Plays the game's named sounds through one AudioSource, unless the player muted sound.
    /// </summary>
    [RequireComponent(typeof(AudioSource))]
    public class SoundController : Singleton<SoundController>
    {
        public AudioClip clickSound;
        public AudioClip startLevelSound;
        public AudioClip levelCompleteSound;
        public AudioClip levelProgressNextPackFinishSound;
        public AudioClip questCompleteSound;
        public AudioClip shuffleSound;
        public AudioClip selectWordSuccessSound;
        public AudioClip selectWordFailedSound;
        public AudioClip selectWordAlreadyFoundSound;
        /// <summary>
        /// One clip per letter position in the word, rising; positions past the end use the last.
        /// </summary>
        public AudioClip[] selectCharacterSounds;

        private AudioSource _audioSource;

        public void PlayClickSound()
        {
            PlaySound(clickSound);
        }

        public void PlayStartLevelSound()
        {
            PlaySound(startLevelSound);
        }

        public void PlayLevelCompleteSound()
        {
            PlaySound(levelCompleteSound);
        }

        public void PlayLevelProgressNextPackFinishSound()
        {
            PlaySound(levelProgressNextPackFinishSound);
        }

        public void PlayQuestCompleteSound()
        {
            PlaySound(questCompleteSound);
        }

        public void PlayShuffleSound()
        {
            PlaySound(shuffleSound);
        }

        public void PlaySelectCharacterSound(int index)
        {
            // The index is capped at the last clip, e.g. with 5 clips index 2 plays the third clip
            // and index 9 plays the fifth.
            PlaySound(selectCharacterSounds[Mathf.Min(index, selectCharacterSounds.Length - 1)]);
        }

        public void PlaySelectWordSuccessSound()
        {
            PlaySound(selectWordSuccessSound);
        }

        public void PlaySelectWordFailedSound()
        {
            PlaySound(selectWordFailedSound);
        }

        public void PlaySelectWordAlreadyFoundSound()
        {
            PlaySound(selectWordAlreadyFoundSound);
        }

        private void PlaySound(AudioClip clip)
        {
            // The mute flag is read on every call, so changing it affects the next sound at once,
            // while sounds already playing go on.
            if (PlayerSettings.Instance.IsSoundMuted)
            {
                return;
            }

            // Fetched lazily, since other objects' Awake may play a sound before this one's.
            if (_audioSource == null)
            {
                _audioSource = GetComponent<AudioSource>();
            }

            // PlayOneShot plays the clip over any sound still playing, so letters selected quickly
            // overlap rather than cut each other off.
            _audioSource.PlayOneShot(clip);
        }
    }
}
