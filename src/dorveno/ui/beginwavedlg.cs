/*
 * Counts down from 5 to 0, one step per second, before the first wave, then raises
 * E_FirstWaveStart and hides itself. Visibility follows E_HideShowDlg_Beginwave events. The first
 * OnEnable only subscribes and hides the object, so it must start active in the scene to receive
 * them. The static isActive reports whether the dialog is showing.
 */
namespace dorveno.ui
{
    using UnityEngine;
    using UnityEngine.UI;

    public class beginwavedlg : MonoBehaviour
    {
        public Text counter;
        private int m_iCount = 5;

        private bool m_firstRun = true;

        private void Start()
        {
            this.m_iCount = 5;
            // Start runs after the first OnEnable, so this only sets the initial values.
            this.oldTime = Time.time;
        }

        private float oldTime;

        void ShowOrHideMe(E_HideShowDlg_Beginwave evt)
        {
            if (evt.isshow) gameObject.SetActive(true);
            else gameObject.SetActive(false);
        }

        private void OnEnable()
        {
            isActive = true;
            // The first enable only registers the listener and turns the object off; each later
            // enable restarts the count at 5.
            if (m_firstRun)
            {
                m_firstRun = false;
                Singleton<EventManager>.Instance.AddListener<E_HideShowDlg_Beginwave>(ShowOrHideMe);
                gameObject.SetActive(false);
                return;
            }
            m_iCount = 5;
            oldTime = Time.time;
        }

        private void OnDisable()
        {
            isActive = false;
        }

        private void OnDestroy()
        {
            if (Singleton<EventManager>.Instance != null)
            {
                Singleton<EventManager>.Instance.RemoveListener<E_HideShowDlg_Beginwave>(ShowOrHideMe);
            }
        }

        private void FixedUpdate()
        {
            if (gameObject.activeSelf)
            {
                // FixedUpdate runs many times per second, but only a full second since oldTime
                // moves the count, so the label shows 4, 3, 2, 1, 0.
                if (oldTime + 1.0f <= Time.time)
                {
                    m_iCount--;
                    counter.text = m_iCount.ToString();
                    if (m_iCount <= 0)
                    {
                        // Raised once the count reaches 0, just before the dialog hides.
                        Singleton<EventManager>.Instance.TriggerEvent(new E_FirstWaveStart());
                        gameObject.SetActive(false);
                    }
                    oldTime = Time.time;
                }
            }
        }

        /// <summary>
        /// Shared by all instances and set in OnEnable and OnDisable.
        /// </summary>
        public static bool isActive { get; set; }
        
    }
}
