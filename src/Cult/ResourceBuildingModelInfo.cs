/*
 * Holds the model data a resource building needs: the worker spot transforms found under a parent
 * object, and material wrappers used for colour blending. The spots are read once in Awake. The
 * wrappers are built on demand and rebuilt when the first renderer's material no longer matches.
 * Three Odin inspector buttons place the spots in a circle and show or hide preview markers on
 * them.
 */
using System.Linq;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Cult
{
    public class ResourceBuildingModelInfo : ModelInfo
    {
        [SerializeField]
        private Renderer[] _renderersToColorInterpolation;
        [SerializeField]
        private Transform _holoLocatorsParent;

        private InterpolatingMaterial[] _intepolatingMaterials;

        [SerializeField]
        [Header("Placement Tool")]
        private float _range;
        [SerializeField]
        private Transform _buildingHoloLocator;

        internal Transform[] HoloLocators { get; private set; }

        internal InterpolatingMaterial[] InterpolatingMaterials
        {
            get
            {
                // Renderer.material gives each renderer its own material instance, so the wrappers
                // affect only this model. A changed first material rebuilds the whole array.
                if (_intepolatingMaterials == null || IsMaterialsChanged())
                {
                    _intepolatingMaterials = _renderersToColorInterpolation
                        .Select(rend => new InterpolatingMaterial(rend.material))
                        .ToArray();
                }

                return _intepolatingMaterials;
            }
        }

        private bool IsMaterialsChanged()
        {
            // Compares only the first wrapper with the first renderer's material, using
            // InterpolatingMaterial's Equals. An empty array never counts as changed.
            return _intepolatingMaterials.Length > 0
                   && !_intepolatingMaterials[0].Equals(_renderersToColorInterpolation[0].material);
        }

        private void Awake()
        {
            // GetComponentsInChildren returns the parent first and also includes deeper
            // descendants, so every transform under the parent, except the parent itself, becomes
            // a spot.
            HoloLocators = _holoLocatorsParent.GetComponentsInChildren<Transform>()
                .Skip(1) //The parent dummy is returned, skipping.
                .ToArray();
        }

        [Button(ButtonSizes.Medium)]
        private void PlaceHoloLocators()
        {
            Transform[] transforms = _holoLocatorsParent.GetComponentsInChildren<Transform>()
                .Skip(1) //The parent dummy is returned, skipping.
                .ToArray();

            int holoLocatorsCount = transforms.Length;
            // Spreads the spots evenly. Four spots give 90° steps: each is placed at _range along
            // local X, then rotated about this model's position by 0°, 90°, 180° or 270°.
            float angleStep = 360f / holoLocatorsCount;

            for (var i = 0; i < transforms.Length; i++)
            {
                Transform holoLocator = transforms[i];
                holoLocator.localPosition = Vector3.right * _range;
                holoLocator.localRotation = Quaternion.identity;
                holoLocator.RotateAround(transform.position, Vector3.up, angleStep * i);
            }
        }

        [Button(ButtonSizes.Medium)]
        private void ShowHoloLocators()
        {
            Transform prefab = _buildingHoloLocator;
            Transform[] parents = _holoLocatorsParent.GetComponentsInChildren<Transform>()
                .Skip(1) //The parent dummy is returned, skipping.
                .ToArray();

            foreach (Transform parent in parents)
            {
                CreateHoloLocator(prefab, parent);
            }
        }

        private void CreateHoloLocator(Transform prefab, Transform parent)
        {
            Transform instantiated = Instantiate(prefab, parent);
            instantiated.transform.localPosition = Vector3.zero;
        }

        [Button(ButtonSizes.Medium)]
        private void HideHoloLocators()
        {
            Transform[] transforms = _holoLocatorsParent.GetComponentsInChildren<Transform>()
                .Skip(1) //The parent dummy is returned, skipping.
                .ToArray();

            // Removes the first child of each spot, such as a marker made by ShowHoloLocators.
            // DestroyImmediate is used because this runs from an editor button outside play mode.
            for (int i = transforms.Length - 1; i >= 0; i--)
            {
                Transform transform = transforms[i];
                if (transform.childCount > 0)
                {
                    DestroyImmediate(transform.GetChild(0).gameObject);
                }
            }
        }
    }
}
