/*
 * Plays voice clips through the AudioSource on its own GameObject and registers itself with CGC.i
 * in Awake. playClip can throttle a clip. With a nonzero timeToPlayAgain, the clip is recorded in
 * lastClips, and a coroutine removes it after that many seconds; further calls for the same clip
 * return early while it is recorded. Any call that gets through stops the current clip and starts
 * the new one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

namespace Cult
{
    public class AudioEffectSingleton : MonoBehaviour
    {
        public GameObject musicbox;
        private AudioSource talking;
        public GameObject rain;

        /// <summary>
        /// Clips currently inside their no-repeat window; each entry is removed by its own
        /// removeFromLastClip coroutine.
        /// </summary>
        private List<AudioClip> lastClips = new List<AudioClip>();

        public float lastBattleCryTime = 0f;

        IEnumerator removeFromLastClip(AudioClip clip, float timeToPlayAgain)
        {
            yield return new WaitForSeconds(timeToPlayAgain);

            lastClips.Remove(clip);
            yield break;
        }

        public void PlaySpeakerSound(string soundName)
        {
        }


        /// <summary>
        /// Only swaps the clip while nothing is playing; it does not start playback.
        /// </summary>
        public void AddAudioSourceToOutput(AudioClip clip, string group)
        {
            if (!talking.isPlaying) // Запрещаем спикерам перезаписывать реплики друг друга
            {
                talking.clip = clip;
            }
        }

        public void playClip(AudioClip c, float timeToPlayAgain = 0f)
        {
            // A value of 0 turns throttling off. Example: playClip(c, 3) plays c, and any
            // playClip(c, 3) within the next 3 seconds returns without sound.
            if (timeToPlayAgain != 0f)
            {
                if (!lastClips.Contains(c))
                {
                    lastClips.Add(c);
                    StartCoroutine(removeFromLastClip(c, timeToPlayAgain));
                }
                else
                {
                    return;
                }
            }
            // Stopping first means the new clip always replaces the one speaking.
            if (talking.isPlaying)
            {
                talking.Stop();
            }
            talking.clip = c;
            talking.Play();
        }

        void Awake()
        {
            CGC.i.AudioEffectSingleton = this;
            // Needs an AudioSource on the same GameObject; fetching it in Awake makes it ready
            // before other objects' Start methods call playClip.
            talking = GetComponent<AudioSource>();
        }

    }
}
