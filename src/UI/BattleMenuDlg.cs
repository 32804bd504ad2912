/*
 * The pause menu. OK restores normal time and hides the dialog. Exit first shows an ad if one is
 * ready, then restores time and loads the "selectcharacter" scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace UI
{
    public class BattleMenuDlg : MonoBehaviour
    {
        public Transform m_optionsDlgPref = null;
        public Canvas m_owner = null;

        public Battle.BattleUi BattleUi
        {
            get;
            set;
        }

        public void OnShowOptionsDlg()
        {
            m_optionsDlgPref.gameObject.SetActive(true);
        }

        public void OnPressOk()
        {
            if (Time.timeScale != 1)
                Time.timeScale = 1;

            gameObject.SetActive(false);
        }

        public void OnPressExitGame()
        {
            // A Unity Ads ad is preferred. The interstitial is used only as the fallback and is
            // reloaded right after it is shown, so the next exit can show one.
            if (UnityEngine.Advertisements.Advertisement.IsReady())
            {
                UnityEngine.Advertisements.Advertisement.Show();
            }
            else if (GoogleMobileAd.IsInterstitialReady)
            {
                GoogleMobileAd.ShowInterstitialAd();
                GoogleMobileAd.LoadInterstitialAd();
            }

            // timeScale persists across scene loads, so it must be reset here or the next scene
            // would start paused.
            if (Time.timeScale != 1)
                Time.timeScale = 1;

            SceneManager.LoadScene("selectcharacter");
        }
    }
}
