// Stand-in for Unity's post-processing stack: profiles, colour grading and volumes. Nothing is
// drawn; enabled volumes join a list of active ones that can be read.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Rendering.PostProcessing {
    public class PostProcessProfile : ScriptableObject {
        private readonly List<PostProcessEffectSettings> settings = new List<PostProcessEffectSettings>();

        public T AddSettings<T>() where T : PostProcessEffectSettings, new() {
            T setting = CreateInstance<T>();
            settings.Add(setting);
            return setting;
        }

        public T GetSetting<T>() where T : PostProcessEffectSettings => settings.OfType<T>().FirstOrDefault();
    }

    public class PostProcessEffectSettings : ScriptableObject {
    }

    public class ParameterOverride<T> {
        public T value;

        public void Override(T x) {
            value = x;
        }
    }

    public enum Tonemapper { None, Custom }

    public class ColorGrading : PostProcessEffectSettings {
        public ParameterOverride<Tonemapper> tonemapper = new ParameterOverride<Tonemapper>();
        public ParameterOverride<float> toneCurveGamma = new ParameterOverride<float>();
        public ParameterOverride<float> postExposure = new ParameterOverride<float>();
        public ParameterOverride<Color> colorFilter = new ParameterOverride<Color>();
        public ParameterOverride<float> saturation = new ParameterOverride<float>();
        public ParameterOverride<float> contrast = new ParameterOverride<float>();
    }

    public class PostProcessVolume : MonoBehaviour {
        private static readonly List<PostProcessVolume> active = new List<PostProcessVolume>();

        public bool isGlobal;
        public float priority;
        public float weight;
        public PostProcessProfile sharedProfile;

        /// <summary>
        /// The enabled volumes, in the order they were enabled.
        /// </summary>
        public static IReadOnlyList<PostProcessVolume> activeVolumes => active;

        private void OnEnable() => active.Add(this);

        private void OnDisable() => active.Remove(this);

        /// <summary>
        /// The settings are read when a volume is listed, so there is nothing to refresh here.
        /// </summary>
        public static void DispatchVolumeSettingsChangedEvent() {
        }
    }
}
