// Stand-in of the Standard Assets image effects: post effects are a renderer's work, so each only holds its values.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class Fisheye : MonoBehaviour
    {
        public float strengthX, strengthY;
    }

    public class SunShafts : MonoBehaviour
    {
        public float sunShaftIntensity;
    }

    public class VignetteAndChromaticAberration : MonoBehaviour
    {
        public float intensity, blur, chromaticAberration;
    }

    public class BloomOptimized : MonoBehaviour
    {
        public float threshold;
    }
}
