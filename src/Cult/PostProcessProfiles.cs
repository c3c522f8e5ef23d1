/*
 * Serializable pair of post-processing profiles, one for the player and one for the enemy.
 */
using System;
using UnityEngine.Rendering.PostProcessing;

namespace Cult
{
    [Serializable] public class PostProcessProfiles
    {
        public PostProcessProfile postProcessProfilePlayer;
        public PostProcessProfile postProcessProfileEnemy;
    }
}
