/*
 * Handlers for the battle screen's buttons. Opening the battle menu pauses the game by setting
 * timeScale to 0 and gives the menu a back reference to this UI. The other handlers raise
 * hide/show events for the home base, end-wave and begin-wave dialogs through the event manager,
 * passing true to show and false to hide. Start caps the frame rate at 50.
 */
using UnityEngine;

namespace UI.Battle
{
    public class BattleUi : MonoBehaviour
    {
        public GameFinalDlg m_finalDlgPref = null;
        public BattleMenuDlg m_battleMenu = null;
        public Transform hpBarsTransform = null;
        public Transform hpBarPattern = null;
        public Transform hpBarBossPattern = null;
        public training_ingame ingameTraining = null;
        public void OnShowBattleMenu()
        {
            // Time stays frozen until BattleMenuDlg sets timeScale back to 1 on OK or on exit.
            Time.timeScale = 0;
            m_battleMenu.BattleUi = this;
            m_battleMenu.gameObject.SetActive(true);
        }

        public void OnHomeBaseOpen()
        {
            Singleton<EventManager>.Instance.TriggerEvent(new E_HideShowDlg_Homebase(true));
        }

        public void OnHomeBaseClose()
        {
            Singleton<EventManager>.Instance.TriggerEvent(new E_HideShowDlg_Homebase(false));
        }

        public void OnEndWaveOpen()
        {
            Singleton<EventManager>.Instance.TriggerEvent(new E_HideShowDlg_Endwave(true));
        }

        public void OnEndWaveClose()
        {
            Singleton<EventManager>.Instance.TriggerEvent(new E_HideShowDlg_Endwave(false));
        }

        public void OnBeginWaveOpen()
        {
            Singleton<EventManager>.Instance.TriggerEvent(new E_HideShowDlg_Beginwave(true));
        }

        public void OnBeginWaveClose()
        {
            Singleton<EventManager>.Instance.TriggerEvent(new E_HideShowDlg_Beginwave(false));
        }
        // Use this for initialization
        void Start()
        {
            Application.targetFrameRate = 50;
        }
    }
}
