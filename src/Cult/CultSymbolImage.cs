/*
 * Shows the local player's cult symbol in this object's Image, choosing the small, medium or big
 * sprite by size each time the object is enabled. The image is disabled when there is no local
 * player or the chosen sprite is missing, and unknown sizes fall back to the big sprite.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Cult
{
    /// <summary>
    /// Guarantees the Image that Awake fetches.
    /// </summary>
    [RequireComponent(typeof(Image))]
    public class CultSymbolImage : MonoBehaviour
    {
        public enum ESize
        {
            Small,
            Medium,
            Big
        }

        private Image _symbolImage;
        public ESize size;

        private void Awake()
        {
            _symbolImage = GetComponent<Image>();
        }

        private void OnEnable()
        {
            Sprite cultSymbol = null;
            if (CGC.i.PlayersControler.localPlayer == null)
            {
                _symbolImage.enabled = false;
                return;
            }
            switch (size)
            {
                case ESize.Big:
                    cultSymbol = CGC.i.PlayersControler.localPlayer.Cult.symbolBig;
                    break;
                case ESize.Medium:
                    cultSymbol = CGC.i.PlayersControler.localPlayer.Cult.symbolMedium;
                    break;
                case ESize.Small:
                    cultSymbol = CGC.i.PlayersControler.localPlayer.Cult.symbolSmall;
                    break;
                default:
                    cultSymbol = CGC.i.PlayersControler.localPlayer.Cult.symbolBig;
                    break;
            }

            if (cultSymbol != null)
            {
                _symbolImage.enabled = true;
                _symbolImage.sprite = cultSymbol;
            }
            else
            {
                _symbolImage.enabled = false;
            }
        }
    }
}
