/*
 * Follows the quality level stored in wboglobal.GData.m_qualityLevel and reconfigures a child
 * DynamicShadowProjector shadow-texture renderer to match. Update compares the stored level with
 * the last level it applied, so the setup runs only once per change. Because the cache starts at
 * -1, the first frame always applies. Levels 0 and 1 activate a 512x512 shadow texture with 4x and
 * 1x multisampling. Level 2 deactivates the renderer's object, and any other level leaves it as it
 * is.
 */
using UnityEngine;
using UnityEngine.UI;
using dorveno;

public class GameCamera : MonoBehaviour
{
    public GameCamera()
    {
    }

    private int oldQualityLevel = -1;
    void Awake()
    {
        Camera camera = GetComponent<Camera>();
        camera.depthTextureMode = DepthTextureMode.None;
    }

    void Update()
    {
        if (oldQualityLevel != wboglobal.GData.m_qualityLevel)
        {
            oldQualityLevel = wboglobal.GData.m_qualityLevel;

            Debug.Log("Set render quality:" + oldQualityLevel);

            // The child lookup passes true so it also finds inactive children. Level 2 deactivates
            // the renderer's object, and a later switch back to 0 or 1 must still locate it.
            if (oldQualityLevel == 0)
            {
                //render
                DynamicShadowProjector.ShadowTextureRenderer renderer = this.gameObject.GetComponentInChildren<DynamicShadowProjector.ShadowTextureRenderer>(true);
                renderer.gameObject.SetActive(true);
                renderer.textureWidth = 512;
                renderer.textureHeight = 512;
                renderer.multiSampling = DynamicShadowProjector.ShadowTextureRenderer.TextureMultiSample.x4;
            }

            if (oldQualityLevel == 1)
            {
                //render
                DynamicShadowProjector.ShadowTextureRenderer renderer = this.gameObject.GetComponentInChildren<DynamicShadowProjector.ShadowTextureRenderer>(true);
                renderer.gameObject.SetActive(true);
                renderer.textureWidth = 512;
                renderer.textureHeight = 512;
                renderer.multiSampling = DynamicShadowProjector.ShadowTextureRenderer.TextureMultiSample.x1;
            }

            if (oldQualityLevel == 2)
            {
                //render
                DynamicShadowProjector.ShadowTextureRenderer renderer = this.gameObject.GetComponentInChildren<DynamicShadowProjector.ShadowTextureRenderer>(true);
                renderer.gameObject.SetActive(false);
            }
        }
    }

  
}
