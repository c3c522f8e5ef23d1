/*
 * Base for level-load markers. It is never dead, does nothing on Earn or Pray, skips the on-map
 * objects list, and on Die asks PersonManager to remove it.
 */
using System;
using UnityEngine;
using UnityEngine.PostProcessing;

namespace Cult
{
    public class Placement : OnMapObject
    {
        /// <summary>
        /// LevelInitializer waits until every collected Placement sets this to true.
        /// </summary>
        public bool worksFinished = false;

        [Serializable]
        public enum Owner
        {
            localPlayer,
            neutralPlayer,
            enemyPlayer
        }

        public override void Die()
        {
            CGC.i.PersonManager.RemoveOnMapObjectFromListWhenDead(this);
        }

        public override void Earn(PersonObject pObj)
        {
            
        }

        public override bool IsDead()
        {
            return false;
        }

        public override void Pray(PersonObject pObj)
        {
           
        }

        protected override void AddToOnMapObjectsList()
        {
        }
    }
}
