/*
 * Serializable holder of two GameObject references, grouped for assignment in the inspector.
 */
using System;
using UnityEngine;

namespace Cult
{
    [Serializable]
    public class Szyki
    {
        public GameObject szykNormal;
        public GameObject szykRownyOkrag;
    }
}
