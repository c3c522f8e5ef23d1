/*
 * Spawns colored floating texts from a pool, can hide them from every player except one, and
 * despawns them after destroyAfterTime. It registers itself with CGC on Awake.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Cult
{
    public class FloatingTextManager : Photon.PunBehaviour
    {
        [SerializeField]
        Vector3 _offset;

        public float flyingSpeed = 0.3f;
        public float destroyAfterTime = 1f;

        void Awake()
        {
            CGC.i.FloatingTextManager = this;
        }

        [PunRPC]
        void RpcCreateText(Vector3 pos, string text, int playerId, float r, float g, float b, float a)
        {
            CreateText(pos, text, playerId, r, g, b, a);
        }

        /// <summary>
        /// A playerId of -1, the default, makes the text visible to every player.
        /// </summary>
        internal void SyncCreateText(Vector3 pos, string message, Color color, int playerId = -1)
        {
            CreateText(pos, message, playerId, color.r, color.g, color.b, color.a);
        }

        private void CreateText(Vector3 pos, string message, int playerId, float r, float g, float b, float a)
        {
            Color c = new Color(r, g, b, a);
            var floatingTextObject = CGC.i.poolManager.Spawn(GameFlowController.i.PrefabsManager.Other.FloatingText, pos, Quaternion.identity);
            Text t = floatingTextObject.GetComponent<Text>();
            t.text = message;
            t.color = c;
            // Sets the local position to the spawn point plus _offset after spawning, replacing
            // the position passed to Spawn.
            floatingTextObject.transform.localPosition = pos + _offset;

            //hide texts that belong to another player
            if (playerId != -1 && CGC.i.PlayersControler.localPlayer.playerId != playerId)
            {
                t.enabled = false;
            }

            // Schedules the return to the pool right away, so each text lives for
            // destroyAfterTime.
            CGC.i.poolManager.Despawn(floatingTextObject, destroyAfterTime);
        }
    }
}
