// Plain stand-in for UnityEngine's renderers (part of the engine this project's scripts run in): data holders that draw nothing; `material(s)` hands out per-renderer copies like the engine.
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off,
        On,
        TwoSided,
        ShadowsOnly
    }

    public enum LightProbeUsage
    {
        Off,
        BlendProbes,
        UseProxyVolume,
        CustomProvided
    }

    public enum ReflectionProbeUsage
    {
        Off,
        BlendProbes,
        BlendProbesAndSkybox,
        Simple
    }
}

namespace UnityEngine
{
    using UnityEngine.Rendering;

    public class Renderer : Component
    {
        // Runtime-only record of the material copies this renderer made (a copied renderer starts with none, like in the engine).
        private sealed class OwnCopies
        {
            public readonly List<Material> list = new List<Material>();
        }

        private Material[] _sharedMaterials = new Material[0];
        private OwnCopies _own = new OwnCopies();

        public bool enabled = true;
        public ShadowCastingMode shadowCastingMode = ShadowCastingMode.On;
        public bool receiveShadows = true;
        public bool allowOcclusionWhenDynamic = true;
        public LightProbeUsage lightProbeUsage = LightProbeUsage.BlendProbes;
        public ReflectionProbeUsage reflectionProbeUsage = ReflectionProbeUsage.BlendProbes;
        public int sortingOrder;
        public int sortingLayerID;
        public string sortingLayerName = "Default";

        /// <summary>
        /// True whenever the renderer is enabled and its object is active, with no camera involved,
        /// unlike the engine, where it is true only while some camera renders the object.
        /// </summary>
        public bool isVisible => enabled && gameObject != null && gameObject.activeInHierarchy;

        // World-space box of the object: its mesh bounds if it has one, otherwise a unit box, scaled by the transform.
        public Bounds bounds
        {
            get
            {
                MeshFilter filter = GetComponent<MeshFilter>();
                Bounds local = filter != null && filter.sharedMesh != null ? filter.sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.one);
                return new Bounds(transform.TransformPoint(local.center), Vector3.Scale(local.size, transform.lossyScale));
            }
        }

        public Material sharedMaterial
        {
            get { return _sharedMaterials.Length > 0 ? _sharedMaterials[0] : null; }
            set { SetSlots(new[] { value }, false); }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])_sharedMaterials.Clone(); }
            set { SetSlots(value, false); }
        }

        public Material material
        {
            get { return _sharedMaterials.Length > 0 ? Instance(0) : null; }
            set { SetSlots(new[] { value }, true); }
        }

        public Material[] materials
        {
            get
            {
                for (int i = 0; i < _sharedMaterials.Length; i++)
                {
                    Instance(i);
                }
                return (Material[])_sharedMaterials.Clone();
            }
            set { SetSlots(value, true); }
        }

        private void SetSlots(Material[] value, bool owned)
        {
            _sharedMaterials = value != null ? (Material[])value.Clone() : new Material[0];
            if (owned)
            {
                _own.list.AddRange(_sharedMaterials);
            }
        }

        // The first read of `material` replaces the shared material by this renderer's own copy.
        private Material Instance(int index)
        {
            Material shared = _sharedMaterials[index];
            if (shared != null && !_own.list.Contains(shared))
            {
                Material copy = new Material(shared);
                copy.name = shared.name + " (Instance)";
                _sharedMaterials[index] = copy;
                _own.list.Add(copy);
            }
            return _sharedMaterials[index];
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
        public bool updateWhenOffscreen;
        public bool skinnedMotionVectors = true;
        public Transform rootBone;
        public Transform[] bones = new Transform[0];
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
        public bool flipY;
    }

    public class LineRenderer : Renderer
    {
        private readonly List<Vector3> _positions = new List<Vector3>();

        public Color startColor = Color.white;
        public Color endColor = Color.white;
        public float startWidth = 1f;
        public float endWidth = 1f;
        public float widthMultiplier = 1f;
        public bool useWorldSpace = true;
        public bool loop;

        public int positionCount
        {
            get { return _positions.Count; }
            set
            {
                while (_positions.Count < value)
                {
                    _positions.Add(Vector3.zero);
                }
                if (_positions.Count > value)
                {
                    _positions.RemoveRange(value, _positions.Count - value);
                }
            }
        }

        public void SetPosition(int index, Vector3 position)
        {
            _positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            return _positions[index];
        }

        public void SetPositions(Vector3[] positions)
        {
            for (int i = 0; i < positions.Length && i < _positions.Count; i++)
            {
                _positions[i] = positions[i];
            }
        }

        public int GetPositions(Vector3[] positions)
        {
            int count = System.Math.Min(positions.Length, _positions.Count);
            _positions.CopyTo(0, positions, 0, count);
            return count;
        }
    }

    public class TrailRenderer : Renderer
    {
        public float time = 5f;
        public bool emitting = true;
        public float startWidth = 1f;
        public float endWidth = 1f;
        public Color startColor = Color.white;
        public Color endColor = Color.white;

        /// <summary>
        /// Empty in this stub, so nothing is removed, unlike the engine, whose Clear removes all
        /// the points of the trail.
        /// </summary>
        public void Clear()
        {
        }
    }

    public class ParticleSystemRenderer : Renderer
    {
    }
}
