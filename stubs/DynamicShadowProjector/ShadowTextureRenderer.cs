// Stand-in for the Dynamic Shadow Projector plugin's ShadowTextureRenderer. Not the vendor's code: a plain
// stand-in written from the scripts' calls. It holds the settings only; nothing is rendered here.
using UnityEngine;

namespace DynamicShadowProjector
{
    public class ShadowTextureRenderer : MonoBehaviour
    {
        public enum TextureMultiSample
        {
            x1,
            x2,
            x4,
            x8
        }

        public int textureWidth;
        public int textureHeight;
        public TextureMultiSample multiSampling;
    }
}
