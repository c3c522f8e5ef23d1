// Plain stand-in for the DigitalRuby LightningBolt asset script: end points kept, no bolt drawn.
using UnityEngine;

namespace DigitalRuby.LightningBolt
{
    public class LightningBoltScript : MonoBehaviour
    {
        public GameObject StartObject;
        public GameObject EndObject;
        public Vector3 EndPosition;
    }
}
