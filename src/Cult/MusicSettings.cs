/*
 * Holds serialized lists of audio clips grouped by musical layer, such as ambients, beats, arps
 * and voices, set in the inspector.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Cult
{
    public class MusicSettings : MonoBehaviour
    {
        public List<AudioClip> ambientsList;
        public List<AudioClip> actionsList;
        public List<AudioClip> beatsList;
        public List<AudioClip> arpsList;
        public List<AudioClip> midsList;
        public List<AudioClip> voicesList;
        public List<AudioClip> backgroundMusicList;
    }
}
