// Stand-in for Unity's Standard Assets image effects (UnityStandardAssets.ImageEffects): the blur is
// switched on and off; nothing is rendered.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class PostEffectsBase : MonoBehaviour { }

    public class BlurOptimized : PostEffectsBase { }
}
