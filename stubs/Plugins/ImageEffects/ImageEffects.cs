// Stand-in for the camera image-effect plug-ins the game puts on its camera: the mobile bloom
// effect (CFastBloom) and Keijiro's ColorSuite colour grading. Nothing is rendered here: each
// keeps its inspector fields and logs when it is switched on or off, which is the only thing the
// game does with them (the graphics options enable and disable them).
using UnityEngine;

public class CFastBloom : MonoBehaviour
{
    [Range(0f, 1.5f)] public float threshold = 0.25f;

    void OnEnable() { Debug.Log("[ImageEffect] CFastBloom on (no renderer: nothing drawn)"); }
    void OnDisable() { Debug.Log("[ImageEffect] CFastBloom off"); }
}

public class ColorSuite : MonoBehaviour
{
    // Colour saturation
    public float saturation = 1f;
    // Vignette
    [Range(0f, 1f)] public float vignette = 0f;

    void OnEnable() { Debug.Log("[ImageEffect] ColorSuite on (no renderer: nothing drawn)"); }
    void OnDisable() { Debug.Log("[ImageEffect] ColorSuite off"); }
}
