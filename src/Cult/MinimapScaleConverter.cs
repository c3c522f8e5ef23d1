/*
 * Converts between minimap positions and world XZ positions using one uniform scale: the minimap
 * image height divided by the world Z distance between the two corners. Offsets are measured from
 * the down-left corner by subtraction, and validation treats that corner as having the larger
 * world x and z. The scale is computed once, in the constructor, so RecalculateScale must be
 * called again after the corners or the image height change.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Cult
{
    public class MinimapScaleConverter
    {
        private MinimapLimiter _minimapLimiter;

        public MinimapScaleConverter(MinimapLimiter minimapLimiter)
        {
            _minimapLimiter = minimapLimiter;
            RecalculateScale();
        }

        private RectTransform _minimapTransform;
        private float _scaleMinimapToWorld;
        private float _scaleWorldToMinimap;

        private float MinimapHeight
        {
            get
            {
                if (_minimapTransform == null)
                {
                    _minimapTransform = CGC.i.MapControler.MapImage.GetComponent<RectTransform>();
                }

                return _minimapTransform.rect.height;
            }
        }

        private Vector3 MainCorner => _minimapLimiter.minimapDownLeftCorner.position;
        private Vector3 SecondaryCorner => _minimapLimiter.minimapUpRightCorner.position;

        /// <summary>
        /// Only the Z span is used, so both axes share one scale, and the corners must differ in z.
        /// For example, an image height of 200 and a Z span of 100 give 2 minimap units per world
        /// unit, and 0.5 the other way.
        /// </summary>
        internal void RecalculateScale()
        {
            Vector3 positionMin = _minimapLimiter.minimapUpRightCorner.position;
            var minimapWorldRangeZ = Mathf.Abs(MainCorner.z - positionMin.z);
            _scaleMinimapToWorld = MinimapHeight / minimapWorldRangeZ;
            _scaleWorldToMinimap = minimapWorldRangeZ / MinimapHeight;
        }

        public Vector3 ConvertMinimapPositionToWorldPosition(Vector2 minimapPosition)
        {
            minimapPosition *= _scaleWorldToMinimap;
            var x = MainCorner.x - minimapPosition.x;
            var z = MainCorner.z - minimapPosition.y;
            return new Vector3(x, 0, z);
        }

        /// <summary>
        /// Returns null unless the position lies strictly between the two corners on both x and z;
        /// ConvertWorldPositionToMinimapPosition does no bounds check itself.
        /// </summary>
        public Vector3? TryConvertWorldPositionToMinimapPosition(Vector3 worldPosition)
        {
            return ValidateWorldPosition(worldPosition) ? ConvertWorldPositionToMinimapPosition(worldPosition) : (Vector3?) null;
        }

        private bool ValidateWorldPosition(Vector3 worldPosition)
        {
            return worldPosition.x < MainCorner.x && worldPosition.z < MainCorner.z &&
                   worldPosition.x > SecondaryCorner.x && worldPosition.z > SecondaryCorner.z;
        }

        public Vector2 ConvertWorldPositionToMinimapPosition(Vector3 worldPosition)
        {
            var x = MainCorner.x - worldPosition.x;
            var z = MainCorner.z - worldPosition.z;
            return new Vector2(x, z) * _scaleMinimapToWorld;
        }
    }
}
