namespace dorveno.ui
{
    using UnityEngine;

    /// <summary>
    /// Home base dialog, shown and hidden by E_HideShowDlg_Homebase. The object must start active: the
    /// first enable registers the listener and hides the dialog, as in beginwavedlg.
    /// </summary>
    public class homebasedlg : MonoBehaviour
    {
        private bool m_firstRun = true;

        void ShowOrHideMe(E_HideShowDlg_Homebase evt)
        {
            if (evt.isshow) gameObject.SetActive(true);
            else gameObject.SetActive(false);
        }

        private void OnEnable()
        {
            isActive = true;
            if (m_firstRun)
            {
                m_firstRun = false;
                Singleton<EventManager>.Instance.AddListener<E_HideShowDlg_Homebase>(ShowOrHideMe);
                gameObject.SetActive(false);
            }
        }

        private void OnDisable()
        {
            isActive = false;
        }

        private void OnDestroy()
        {
            if (Singleton<EventManager>.Instance != null)
            {
                Singleton<EventManager>.Instance.RemoveListener<E_HideShowDlg_Homebase>(ShowOrHideMe);
            }
        }

        public static bool isActive { get; set; }
    }
}
