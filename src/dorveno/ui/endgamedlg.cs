/*
 * Runs the end-of-game dialog. The first OnEnable subscribes to E_HideShowDlg_Endgame and hides
 * the object. Later enables read the "continuewave" price, enable Continue only if the player can
 * pay both currencies, and start a red fade. FixedUpdate finishes the fade, shows the body and
 * pauses the game with Time.timeScale = 0. Continue charges the price and revives the player at
 * the spawn point. Exit shows an ad if one is ready and loads the "selectcharacter" scene. Both
 * buttons and OnDisable restore the time scale to 1.
 */
using dorveno;
using static dorveno.wboglobal;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace dorveno.ui
{

    public class endgamedlg : MonoBehaviour
    {
        /// <summary>
        /// Fade runs from fully transparent red to red at alpha 0.2.
        /// </summary>
        private Color clrFrom = new Color(1, 0, 0, 0);
        private Color clrTo = new Color(1, 0, 0, 0.2f);
        public GameObject buttonConinue;
        public GameObject GC_continue_price;
        public GameObject SC_continue_price;
        public GameObject body;
        bool runanim;
        private Image bg;
        private StaticData.prices m_continuePrice;

        private bool m_firstRun = true;

        private void Awake()
        {
            bg = GetComponent<Image>();
            bg.color = clrFrom;
            body.SetActive(false);
            runanim = false;
        }

        private void Start()
        {
        }

        void ShowOrHideMe(E_HideShowDlg_Endgame evt)
        {
            if (evt.isshow) gameObject.SetActive(true);
            else gameObject.SetActive(false);
        }

        private void OnDestroy()
        {
            if (Singleton<EventManager>.Instance != null)
            {
                Singleton<EventManager>.Instance.RemoveListener<E_HideShowDlg_Endgame>(ShowOrHideMe);
            }
        }

        private void OnEnable()
        {
            isActive = true;

            // Registration happens once, on the first enable, so the object must start active in
            // the scene.
            if (m_firstRun)
            {
                m_firstRun = false;
                Singleton<EventManager>.Instance.AddListener<E_HideShowDlg_Endgame>(ShowOrHideMe);
                gameObject.SetActive(false);
                return;
            }

            bg.color = clrFrom;
            body.SetActive(false);
            runanim = true;

            m_continuePrice = game.getPriceByName("continuewave");

            // Continue is disabled if either currency is short, even when that currency's price is
            // zero or less.
            if (!GData.isEnoughGoldCubes(m_continuePrice.price_ingoldcube.Value) ||
                !GData.isEnoughSilverCoins(m_continuePrice.price_insilvercoin.Value))
                buttonConinue.GetComponent<UI.ButtonContentAnimator>().interactable = false;
            else buttonConinue.GetComponent<UI.ButtonContentAnimator>().interactable = true;
            // A price of zero or less hides its label, so a silver-only price shows just the
            // silver label.
            if (m_continuePrice.price_ingoldcube.Value <= 0)
            {
                GC_continue_price.SetActive(false);
            }
            else
            {
                GC_continue_price.SetActive(true);
                GC_continue_price.transform.FindChild("Text").GetComponent<Text>().text =
                    m_continuePrice.price_ingoldcube.Value.ToString();
            }

            if (m_continuePrice.price_insilvercoin.Value <= 0)
            {
                SC_continue_price.SetActive(false);
            }
            else
            {
                SC_continue_price.SetActive(true);
                SC_continue_price.transform.FindChild("Text").GetComponent<Text>().text =
                    m_continuePrice.price_insilvercoin.Value.ToString();
            }
        }

        private void OnDisable()
        {
            isActive = false;
            runanim = false;
            // Unpauses the game, since FixedUpdate sets the time scale to 0 while the dialog is
            // shown.
            Time.timeScale = 1.0f;
            bg.color = clrFrom;
            body.SetActive(false);
        }

        private void FixedUpdate()
        {
            if (runanim)
            {
                if (bg.color != clrTo)
                {
                    // Moves 5·fixedDeltaTime of the remaining distance each step, until the colour
                    // counts as equal to clrTo.
                    bg.color = Color.Lerp(bg.color, clrTo, Time.fixedDeltaTime * 5.0f);
                }
                else
                {
                    body.SetActive(true);
                    // The body is shown before the pause; with timeScale at 0, FixedUpdate stops
                    // being called.
                    Time.timeScale = 0f;
                    runanim = false;
                }
            }
        }

        public static bool isActive { get; set; }

        public void btnContinueClick()
        {
            // Funds are checked again at click time, because the balance may have changed since
            // the dialog opened.
            if (GData.isEnoughGoldCubes(m_continuePrice.price_ingoldcube.Value) &&
                GData.isEnoughSilverCoins(m_continuePrice.price_insilvercoin.Value))
            {
                GData.RemoveGoldCubes(m_continuePrice.price_ingoldcube.Value);
                GData.RemoveSilverCoins(m_continuePrice.price_insilvercoin.Value);
                // Both charges are saved before the player is revived.
                GData.Save();
                game.mplayer.RoleParams.Revive();
                game.mplayer.gameObject.SetActive(true);
                game.mplayer.transform.position = game.Instance.spawnpoint.transform.position;
                // Clears the game's death flag so play resumes.
                game.playerdie = false;
                if (Time.timeScale != 1.0f)
                {
                    Time.timeScale = 1.0f;
                }
                gameObject.SetActive(false);
            }
        }

        public void btnExitClick()
        {
            // A Unity Ads ad is shown if one is ready; otherwise a ready interstitial is shown and
            // the next one is loaded.
            if (UnityEngine.Advertisements.Advertisement.IsReady())
            UnityEngine.Advertisements.Advertisement.Show();
            
            else if (GoogleMobileAd.IsInterstitialReady)
            {
                GoogleMobileAd.ShowInterstitialAd();
                GoogleMobileAd.LoadInterstitialAd();
            }
            if (Time.timeScale != 1.0f)
            {
                Time.timeScale = 1.0f;
            }
            // Unloads the current scene by build index, then loads the character selection scene.
            SceneManager.UnloadScene(SceneManager.GetActiveScene().buildIndex);
            SceneManager.LoadScene("selectcharacter");
        }
    }
}
