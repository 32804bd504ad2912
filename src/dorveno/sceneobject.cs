using System.Collections.Generic;
using UnityEngine;

namespace dorveno
{
    /// <summary>
    /// Base of every object in the battle that has role params: tanks, scenery, bonuses and the
    /// base. Role params write into a property store here, and a changed value raises
    /// OnPropertyChanged with its name ("hp", "hp.max", "move_speed", ...).
    /// </summary>
    public class sceneobject : MonoBehaviour
    {
        public SO_TYPE objTag;

        private RoleParams m_roleParams = new RoleParams();
        private Dictionary<string, int> m_arProperties = new Dictionary<string, int>();
        private bool m_bEnabled = true;

        public RoleParams RoleParams
        {
            get { return m_roleParams; }
        }

        public bool IsDestroyed { get; set; }

        /// <summary>
        /// Setting a different value shows or hides the object and calls OnEnabledChanged.
        /// </summary>
        public bool Enabled
        {
            get { return m_bEnabled; }
            set
            {
                if (m_bEnabled == value)
                    return;
                m_bEnabled = value;
                gameObject.SetActive(value);
                OnEnabledChanged();
            }
        }

        public sceneobject()
        {
            // Done here, not in Awake: subclasses add their params in their own Awake and
            // destroyableobject does not call base.Awake.
            m_roleParams.Init(this);
        }

        protected virtual void Awake()
        {
        }

        protected virtual void Start()
        {
        }

        protected virtual void OnPropertyChanged(string strName)
        {
        }

        protected virtual void OnEnabledChanged()
        {
        }

        /// <summary>
        /// Stores the value without raising OnPropertyChanged.
        /// </summary>
        public void SetPropertyValue(string strName, int iVal)
        {
            m_arProperties[strName] = iVal;
        }

        /// <summary>
        /// Stores the value and raises OnPropertyChanged when it differs from the stored one.
        /// Returns whether it changed.
        /// </summary>
        public bool TryChangePropertyInt(string strName, int iVal, EPropertyOp eOp)
        {
            int iOld;
            if (m_arProperties.TryGetValue(strName, out iOld) && iOld == iVal)
                return false;
            m_arProperties[strName] = iVal;
            OnPropertyChanged(strName);
            return true;
        }
    }
}
