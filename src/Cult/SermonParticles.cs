/*
 * Serializable set of starting and ending effect objects, each with a separate enemy variant.
 */
using System;
using UnityEngine;

namespace Cult
{
    [Serializable] public class SermonParticles
    {
        public GameObject startingEffect;
        public GameObject startingEffectEnemy;
        public GameObject endingEffect;
        public GameObject endingEffectEnemy;
    }
}
