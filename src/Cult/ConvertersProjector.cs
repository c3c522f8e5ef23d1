/*
 * Projects a cult's converter symbol, using the ally material when the cult is the local player's
 * and the enemy material otherwise. A cult without the needed material hides the projector
 * instead.
 */
using UnityEngine;

namespace Cult {
    public class ConvertersProjector : MonoBehaviour {
        private Player _localPlayer;
        /// <summary>
        /// Looks up the local player once and caches it. The lookup repeats on each access while
        /// the cached reference is null or destroyed.
        /// </summary>
        public Player LocalPlayer => _localPlayer ? _localPlayer : (_localPlayer = CGC.i.PlayersControler.localPlayer);

        private Projector _projector;

        public bool IsActive => gameObject.activeSelf;

        private void Awake() {
            _projector = GetComponentInChildren<Projector>();
        }

        internal void Disable() {
            gameObject.SetActive(false);
        }

        internal void ShowCultSymbol(Cult cult) {
            CultObject cultObject = cult.cultObject;
            bool isAlly = cult == LocalPlayer.Cult;
            Material converterMaterial = isAlly ? cultObject.cultAllyConverterMaterial : cultObject.cultEnemyConverterMaterial;

            if (converterMaterial != null) {
                _projector.material = converterMaterial;
                gameObject.SetActive(true);
            }
            else {
                Disable();
            }
        }
    }
}
