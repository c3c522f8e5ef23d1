// Plain stand-in for Unity's Post-processing Stack v1 (UnityEngine.PostProcessing) and v2 (UnityEngine.Rendering.PostProcessing):
// profiles and effect settings that keep what is set; nothing is rendered.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.PostProcessing
{
    [Serializable]
    public abstract class PostProcessingModel
    {
        [SerializeField]
        private bool m_Enabled;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }
    }

    [Serializable]
    public class ColorGradingModel : PostProcessingModel
    {
        [Serializable]
        public struct BasicSettings
        {
            public float postExposure;
            public float temperature;
            public float tint;
            public float hueShift;
            public float saturation;
            public float contrast;
        }

        [Serializable]
        public struct Settings
        {
            public BasicSettings basic;
        }

        [SerializeField]
        private Settings m_Settings;

        public Settings settings
        {
            get { return m_Settings; }
            set { m_Settings = value; }
        }
    }

    [Serializable]
    public class AntialiasingModel : PostProcessingModel
    {
        public enum FxaaPreset
        {
            ExtremePerformance,
            Performance,
            Default,
            Quality,
            ExtremeQuality,
        }

        [Serializable]
        public struct FxaaSettings
        {
            public FxaaPreset preset;
        }

        [Serializable]
        public struct Settings
        {
            public FxaaSettings fxaaSettings;
        }

        [SerializeField]
        private Settings m_Settings;

        public Settings settings
        {
            get { return m_Settings; }
            set { m_Settings = value; }
        }
    }

    public class PostProcessingProfile : ScriptableObject
    {
        public ColorGradingModel colorGrading = new ColorGradingModel();
        public AntialiasingModel antialiasing = new AntialiasingModel();
    }

    public class PostProcessingBehaviour : MonoBehaviour
    {
        public PostProcessingProfile profile;
    }
}

namespace UnityEngine.Rendering.PostProcessing
{
    [Serializable]
    public class ParameterOverride<T>
    {
        public bool overrideState;
        public T value;

        public void Override(T x)
        {
            overrideState = true;
            value = x;
        }
    }

    [Serializable]
    public sealed class FloatParameter : ParameterOverride<float>
    {
    }

    [Serializable]
    public sealed class BoolParameter : ParameterOverride<bool>
    {
    }

    public class PostProcessEffectSettings : ScriptableObject
    {
        public BoolParameter enabled = new BoolParameter();
    }

    public sealed class Bloom : PostProcessEffectSettings
    {
    }

    public sealed class AmbientOcclusion : PostProcessEffectSettings
    {
    }

    public sealed class ColorGrading : PostProcessEffectSettings
    {
        public FloatParameter postExposure = new FloatParameter();
        public FloatParameter contrast = new FloatParameter();
    }

    public sealed class PostProcessProfile : ScriptableObject
    {
        public List<PostProcessEffectSettings> settings = new List<PostProcessEffectSettings>();

        // Finds the profile's effect of type T; an effect the profile lacks gives false and null.
        public bool TryGetSettings<T>(out T outSetting) where T : PostProcessEffectSettings
        {
            foreach (PostProcessEffectSettings setting in settings)
            {
                T match = setting as T;
                if (match != null)
                {
                    outSetting = match;
                    return true;
                }
            }
            outSetting = null;
            return false;
        }
    }

    public sealed class PostProcessVolume : MonoBehaviour
    {
        /// <summary>
        /// This stub keeps profile as a plain field, so it is the assigned asset itself and edits
        /// to it reach every user of that asset. In the library, reading profile gives the volume
        /// its own copy of the shared profile.
        /// </summary>
        public PostProcessProfile profile;
    }
}
