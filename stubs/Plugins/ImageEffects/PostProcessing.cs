// Stand-in for Unity's Post Processing Stack (v1) package: the PostProcessingBehaviour on the
// camera and the profile whose effect models the game switches on and off (colour grading and
// vignette). Nothing is rendered; each switch is kept and logged.
using UnityEngine;

namespace UnityEngine.PostProcessing
{
    /// <summary>
    /// One effect of a profile: on or off.
    /// </summary>
    public abstract class PostProcessingModel
    {
        bool m_Enabled;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                Debug.Log("[PostProcessing] " + GetType().Name + (value ? " on" : " off") + " (no renderer: nothing drawn)");
            }
        }
    }

    public sealed class ColorGradingModel : PostProcessingModel { }

    public sealed class VignetteModel : PostProcessingModel { }

    /// <summary>
    /// The set of effects a camera applies.
    /// </summary>
    public class PostProcessingProfile : ScriptableObject
    {
        public ColorGradingModel colorGrading = new ColorGradingModel();
        public VignetteModel vignette = new VignetteModel();
    }

    public class PostProcessingBehaviour : MonoBehaviour
    {
        public PostProcessingProfile profile;

        void Awake()
        {
            // A camera set up in code has no profile asset; it gets an empty one, every effect off.
            if (profile == null) profile = ScriptableObject.CreateInstance<PostProcessingProfile>();
        }
    }
}
