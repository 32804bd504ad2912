using UnityEngine;

namespace UI.MiniMap
{
    /// <summary>
    /// Marks a map object on the scene's minimap View: it hands itself to the View on enable,
    /// disable and destroy, and when it has moved.
    /// </summary>
    public class SimpleElement : MonoBehaviour
    {
        /// <summary>
        /// Cast to int it indexes View.m_arPrefabs.
        /// </summary>
        public enum EType
        {
            PLAYER,
            ENEMY,
            TOWER,
            BASE
        }

        public EType m_eType;
        public int m_iLayerId;
        public Color m_color = Color.white;

        private View m_view;
        private Vector3 m_vOldPos;

        void OnEnable()
        {
            if (m_view == null)
                m_view = FindObjectOfType<View>();
            if (m_view != null)
            {
                m_view.OnEnableTile(this);
                m_vOldPos = transform.position;
            }
        }

        void OnDisable()
        {
            if (m_view != null)
                m_view.OnDisableTile(this);
        }

        void OnDestroy()
        {
            if (m_view != null)
                m_view.OnDestroyTile(this);
        }

        void Update()
        {
            if (m_view != null && transform.position != m_vOldPos)
            {
                m_vOldPos = transform.position;
                m_view.UpdatePos(this);
            }
        }
    }
}
