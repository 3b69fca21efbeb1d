// Stand-in for UnityStandardAssets.ImageEffects (Unity Standard Assets camera effects), written for the game's scripts.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    // Nothing is drawn here: each effect is a component the scripts switch on and off with `enabled`.
    public class Grayscale : MonoBehaviour { }
    public class EdgeDetection : MonoBehaviour { }
    public class ColorCorrectionCurves : MonoBehaviour { }
    public class SepiaTone : MonoBehaviour { }
    public class SunShafts : MonoBehaviour { }
    public class VignetteAndChromaticAberration : MonoBehaviour { }
    public class BloomOptimized : MonoBehaviour { }
    public class Fisheye : MonoBehaviour { }
    public class Vortex : MonoBehaviour { }
}
