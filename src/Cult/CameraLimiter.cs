/*
 * Holds two marker objects whose positions bound the camera. In play mode, Awake hands them to the
 * mouse camera. The class is marked ExecuteInEditMode, so Awake also runs in the editor, where the
 * markers are collected but not passed on. The limiter properties read the first two list entries,
 * so they need at least two.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Cult
{
    [ExecuteInEditMode]
    public class CameraLimiter : MonoBehaviour
    {
        public enum Shape
        {
            Rectangle,
            TriangleFirstVariation,
            TriangleSecondVariation
        }

        public enum WhichTriangle
        {
            Upper,
            Lower
        }

        public Shape shape;
        public WhichTriangle whichTriangle;

        public Color correctAreaCubeColor = Color.green;
        public Color wrongAreaCubeColor = Color.red;

        private bool _initialized;
        private List<GameObject> _limiters = new List<GameObject>();

        /// <summary>
        /// The opposite-point properties give the other corners of the XZ rectangle spanned by the
        /// two limiters, at y 0. With limiters at (0, _, 0) and (10, _, 20), the first is (0, 0,
        /// 20) and the second (10, 0, 0).
        /// </summary>
        public Vector3 FirstLimiter => _limiters[0].transform.position;
        public Vector3 SecondLimiter => _limiters[1].transform.position;
        public Vector3 FirstOppositePoint => new Vector3(_limiters[0].transform.position.x, 0, _limiters[1].transform.position.z);
        public Vector3 SecondOppositePoint => new Vector3(_limiters[1].transform.position.x, 0, _limiters[0].transform.position.z);

        private void Awake()
        {
            TryToFindLimiters();
            if (Application.isPlaying)
                CGC.i.mouseCamera.SetCameraLimitings(_limiters);
        }

        /// <summary>
        /// Creates two children named limiter0 and limiter1, each tagged with CameraLimiterPoint
        /// and hidden in the hierarchy.
        /// </summary>
        private void AddLimiters()
        {
            for (int i = 0; i < 2; i++)
            {
                GameObject temp = new GameObject(string.Format("limiter{0}", i));
                temp.AddComponent<CameraLimiterPoint>();
                temp.transform.SetParent(transform);
                temp.hideFlags = HideFlags.HideInHierarchy;
                _limiters.Add(temp);
            }

            _initialized = true;
        }

        private void TryToFindLimiters()
        {
            // Collects every child as a limiter, only when the list is still empty.
            if (_limiters.Count == 0)
            {
                for (int i = 0; i < transform.childCount; i++)
                {
                    _limiters.Add(transform.GetChild(i).gameObject);
                }
            }
            _initialized = true;
        }
    }
}
