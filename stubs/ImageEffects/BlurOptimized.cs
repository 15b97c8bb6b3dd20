// Stand-in for Unity's Standard Assets image effects (UnityStandardAssets.ImageEffects): the blur holds
// its settings; nothing is rendered.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class PostEffectsBase : MonoBehaviour { }

    public class BlurOptimized : PostEffectsBase
    {
        public int downsample = 1;
        public float blurSize = 3f;
        public int blurIterations = 2;
    }
}
