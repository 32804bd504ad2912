/*
 * Holds references to a tank's parts. It tints the body and cannon through two shader colour
 * properties, reports whether the body renderer is on screen, and switches child particle systems
 * on or off.
 */
using UnityEngine;

namespace LevelObjects
{
    public class TankView : MonoBehaviour
    {
        public Transform m_cannon = null;
        public Transform m_body = null;
        public Renderer m_bodyRenderer = null;
        public Transform m_bulletSpawn = null;
        public AudioClip m_audioMove = null;
        public Transform m_addBulletEffect = null;

        public Color m_primaryColor = Color.white;
        public Color m_secondaryColor = Color.white;

        Renderer m_viewRenderer = null;

        /// <summary>
        /// This is false until Start has cached the body renderer, so it reads false before the
        /// first frame.
        /// </summary>
        public bool IsVisible
        {
            get
            {
	            if (m_viewRenderer == null)
		            return false;

	            return m_viewRenderer.isVisible;
            }
        }

        // Use this for initialization
        void Start()
        {
            m_viewRenderer = m_body.GetComponent<Renderer>();
        }

        public void SetColors( Color primary, Color secondary)
        {
            m_primaryColor = primary;
            m_secondaryColor = secondary;
            // Reading .material gives each renderer its own material instance, so this tint does
            // not change other objects that share the asset.
            m_body.GetComponent<MeshRenderer>().material.SetColor("_PrimaryColor", m_primaryColor);
            m_body.GetComponent<MeshRenderer>().material.SetColor("_SecondaryColor", m_secondaryColor);
            m_cannon.GetComponent<MeshRenderer>().material.SetColor("_PrimaryColor", m_primaryColor);
            m_cannon.GetComponent<MeshRenderer>().material.SetColor("_SecondaryColor", m_secondaryColor);
        }

	    /// <summary>
	    /// Only direct children are scanned. The whole GameObject of each particle system is
	    /// deactivated or activated, not just its emission.
	    /// </summary>
	    public void EnableParticles(bool bEnable)
	    {
		    int iCount = transform.childCount;
		    for ( int i = 0; i < iCount; i++)
		    {
				ParticleSystem ps = transform.GetChild(i).GetComponent<ParticleSystem>();
			    if ( ps != null )
			    {
				    ps.gameObject.SetActive(bEnable);
			    }
		    }

	    }
    }
}
