/*
 * A Drive file entry that also carries a loaded AudioClip, which JsonIgnore keeps out of JSON.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace UnityGoogleDrive.Data
{
    public class AudioFile : File
    {
        [JsonIgnore]
        public AudioClip AudioClip { get; set; }
    }
}
