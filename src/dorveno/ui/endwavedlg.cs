/*
 * Runs the dialog shown between waves of a dungeon run. It credits the finished wave's rewards and
 * the rewards gathered from enemies, counts the numbers up on screen and saves the player data. On
 * a normal wave, a ten-second countdown in FixedUpdate then starts the next wave. After the final
 * wave it shows the success panel, the kill and experience totals, and, on the first clear of that
 * dungeon only, a chest animation that pays out one-time rewards. OnEnable needs game.Instance,
 * StaticDb and wboglobal.GData to be ready, because it reads and writes all three.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using dorveno;
using System.Collections;

namespace dorveno.ui {
    public class endwavedlg : MonoBehaviour 
    {
        /// <summary>
        /// Time.time of the last countdown tick; FixedUpdate ticks again once a full second has
        /// passed since this value.
        /// </summary>
        private float m_oldTime;
        /// <summary>
        /// Set when the final wave ends; while it is true FixedUpdate does not count down, so the
        /// dialog stays open until the exit button is used.
        /// </summary>
        private bool m_lastWave;
        /// <summary>
        /// Seconds left on the countdown; OnEnable resets it to 10, matching the "10" it writes
        /// into counter.
        /// </summary>
        private int m_iCount = 10;
        /// <summary>
        /// The first OnEnable only registers the event listener and hides the object, so the reward
        /// logic runs only on later enables.
        /// </summary>
        private bool m_firstRun = true;

        /// <summary>
        /// Mirrors whether the dialog is enabled, for code elsewhere; set in OnEnable and cleared
        /// in OnDisable.
        /// </summary>
        public static bool isActive { get; set; }

        public GameObject dlgDungeonSuccess;
        public GameObject dlgTimerContainer;

        [Space(10)]
        public GameObject dlgGCReward_Wave;
        public GameObject dlgSCReward_Wave;
        public GameObject dlgEnergyReward_Wave;
        [Space(5)]
        public Text rwrdText_GC_Wave;
        public Text rwrdText_SC_Wave;
        public Text rwrdText_Energy_Wave;
        /// <summary>
        /// Wave reward totals summed in OnEnable and read by counterEffect for the count-up
        /// animation.
        /// </summary>
        int m_gc_reward;
        int m_sc_reward;
        int m_ec_reward;
        [Space(10)]
        public GameObject dlgGCReward_Enemys;
        public GameObject dlgSCReward_Enemys;
        public GameObject dlgEnergyReward_Enemys;
        [Space(5)]
        public Text rwrdText_GC_Enemys;
        public Text rwrdText_SC_Enemys;
        public Text rwrdText_Energy_Enemys;

        [Space(10)]
        public Text counter;

        [Space(15)]
        public Text wavestoEnd;

        [Space(10)]
        public Text enemyKills;

        [Space(15)]
        public GameObject rwrdChestContainer;
        public Text rwrdText_GC_Chest;
        public Text rwrdText_SC_Chest;
        
        public GameObject chestContainer;
        public Transform chest;
        public Image rays;
        public Transform explosion;
        public GameObject chestSfx;

        [Space(15)]
        public GameObject rwrdExperienceContainer;
        public Text experienceCount;

        void Start()
        {
           
        }

        /// <summary>
        /// Event handler for E_HideShowDlg_Endwave; showing the object fires OnEnable, which does
        /// all the reward work.
        /// </summary>
        void ShowOrHideMe(E_HideShowDlg_Endwave evt)
        {
            if (evt.isshow)
            {
                gameObject.SetActive(true);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }

        void OnDestroy()
        {
            // Guards against the event manager being destroyed first during scene teardown.
            if(EventManager.Instance != null)
                EventManager.Instance.RemoveListener<E_HideShowDlg_Endwave>(ShowOrHideMe);
        }

        void OnDisable()
        {
            isActive = false;
        }

        void OnEnable()
        {
            isActive = true;
            // The object must start active in the scene, or this listener is never registered and
            // the dialog can never be opened by the event.
            if (m_firstRun)
            {
                m_firstRun = false;

                EventManager.Instance.AddListener<E_HideShowDlg_Endwave>(ShowOrHideMe);
                gameObject.SetActive(false);
                return;
            }
            // currentWave appears to be already past the wave just played: rewards below use wave
            // - 1 and the last wave is wave == count + 1. With 5 waves and wave 3, wavestoEnd
            // shows 5 - 3 + 1 = 3.
            int wave = game.currentWave;
            int dungid = game.dungeonID;
            counter.text = "10";
            wavestoEnd.text = (game.Instance.getWaveCount(dungid) - wave+1).ToString();
            
            // Hide the last-wave-only panels first, so a normal wave never shows leftovers from an
            // earlier run.
            enemyKills.transform.parent.gameObject.SetActive(false);
            rwrdChestContainer.SetActive(false);
            chestContainer.SetActive(false);
            rwrdExperienceContainer.SetActive(false);

            // Last-wave branch: with 5 waves it runs when wave is 6. It records the win and win
            // streak, then unlocks dungeons.
            if (game.Instance.getWaveCount(dungid) + 1 == wave)
            {
                m_lastWave = true;
                wboglobal.GData.wininarow++;
                wboglobal.GData.incDungeonWins(dungid);
                wboglobal.GData.UnlockDungeons();
               
                dlgTimerContainer.SetActive(false);
                wavestoEnd.transform.parent.gameObject.SetActive(false);
                dlgDungeonSuccess.SetActive(true);

                enemyKills.transform.parent.gameObject.SetActive(true);
                // Sums the configured enemy count of every wave in this dungeon, so the figure is
                // the dungeon's total enemy count, not a live kill counter.
                enemyKills.text = StaticDb.Instance.waves.Where(w => w.Value.dungeonid.Value == dungid).Sum(w => w.Value.count.Value).ToString();

                rwrdExperienceContainer.SetActive(true);
                experienceCount.text = game.expcount.ToString();

                // The PlayerPrefs flag makes the chest and its one-time gold and silver rewards
                // happen only on the first clear of each dungeon.
                if (!PlayerPrefs.HasKey("enddungeon_" + dungid))
                {
                    PlayerPrefs.SetInt("enddungeon_" + dungid, 1);

                    //CHEST
                    if (StaticDb.Instance.dungeon[dungid].reward_goldcube_once.Value <= 0)
                    {
                        rwrdText_GC_Chest.transform.parent.gameObject.SetActive(false);
                    }
                    else
                    {
                        rwrdText_GC_Chest.transform.parent.gameObject.SetActive(true);
                        rwrdText_GC_Chest.text = StaticDb.Instance.dungeon[dungid].reward_goldcube_once.Value.ToString();
                        wboglobal.GData.AddGoldCubes(StaticDb.Instance.dungeon[dungid].reward_goldcube_once.Value);
                    }

                    if (StaticDb.Instance.dungeon[dungid].reward_silvercoin_once.Value <= 0)
                    {
                        rwrdText_SC_Chest.transform.parent.gameObject.SetActive(false);
                    }
                    else
                    {
                        rwrdText_SC_Chest.transform.parent.gameObject.SetActive(true);
                        rwrdText_SC_Chest.text = StaticDb.Instance.dungeon[dungid].reward_silvercoin_once.Value.ToString();
                        wboglobal.GData.AddSilverCoins(StaticDb.Instance.dungeon[dungid].reward_silvercoin_once.Value);
                    }

                    chestContainer.SetActive(true);
                    // The chest grows from zero to full size over 1 s; RunEffects fires 2.5 s
                    // after this, once the growth has finished.
                    chest.localScale = Vector3.zero;
                    chest.DOScale(Vector3.one, 1);
                    Invoke("RunEffects", 2.5f);
                }
                
            }

            // Reset before summing, because the dialog object is reused for every wave.
            m_gc_reward = 0;
            m_sc_reward = 0;
            m_ec_reward = 0;

            foreach (var item in StaticDb.Instance.waves)
            {
                // Only table rows for this dungeon and the wave just finished (wave - 1) count; if
                // several rows match, their rewards are added together.
                if (item.Value.dungeonid.Value == dungid && item.Value.number.Value == (wave - 1))
                {
                    m_gc_reward += item.Value.reward_ingoldcube.Value;
                    m_sc_reward += item.Value.reward_insilvercoin.Value;
                    m_ec_reward += item.Value.energy.Value;
                }
            }

            // Runs synchronously up to its first yield, so the reward texts are set to "--" and
            // then to the first step in this same frame.
            StartCoroutine(counterEffect());

            // Each reward row is shown and credited only when positive; a zero or negative total
            // hides the row and grants nothing.
            if (m_gc_reward <= 0)
            {
                dlgGCReward_Wave.SetActive(false);
            }
            else
            {
                dlgGCReward_Wave.SetActive(true);
                wboglobal.GData.AddGoldCubes(m_gc_reward);
            }

            if (m_sc_reward <= 0)
            {
                dlgSCReward_Wave.SetActive(false);
            }
            else
            {
                dlgSCReward_Wave.SetActive(true);
                wboglobal.GData.AddSilverCoins(m_sc_reward);
            }

            if (m_ec_reward <= 0)
            {
                dlgEnergyReward_Wave.SetActive(false);
            }
            else
            {
                dlgEnergyReward_Wave.SetActive(true);
                wboglobal.GData.AddEnergyCoins(m_ec_reward);
            }



            // Enemy rewards come from totals game.Instance built up during the wave; FixedUpdate
            // clears them when the countdown ends.
            if (game.Instance.reward_ingoldcube <= 0)
            {
                dlgGCReward_Enemys.SetActive(false);
            }
            else
            {
                dlgGCReward_Enemys.SetActive(true);
                wboglobal.GData.AddGoldCubes(game.Instance.reward_ingoldcube);
            }

            if (game.Instance.reward_insilvercoin <= 0)
            {
                dlgSCReward_Enemys.SetActive(false);
            }
            else
            {
                dlgSCReward_Enemys.SetActive(true);
                wboglobal.GData.AddSilverCoins(game.Instance.reward_insilvercoin);
            }

            if (game.Instance.reward_inenergy <= 0)
            {
                dlgEnergyReward_Enemys.SetActive(false);
            }
            else
            {
                dlgEnergyReward_Enemys.SetActive(true);
            }

            // Saves once, after every credit above, so all the rewards from this wave are stored
            // together.
            wboglobal.GData.Save();
         
            m_iCount = 10;
            // Starts the first one-second countdown tick from the moment the dialog opened.
            m_oldTime = Time.time;
        }

        /// <summary>
        /// Chest opening: it shrinks to a quarter size with a back-ease over 0.7 s, then grows to
        /// 3x over 0.4 s and hides; 0.35 s into that growth the explosion starts.
        /// </summary>
        void RunEffects()
        {
            explosion.localScale = Vector3.zero;
            rays.DOFade(0, 1);
            chest.DOScale(Vector3.one*0.25f, 0.7f).SetEase(Ease.InBack).OnComplete(()=> {
                chest.DOScale(Vector3.one*3, 0.4f).OnComplete(() => {
                    chest.gameObject.SetActive(false);
                });
                Invoke("Explosion", 0.35f);
            });
        }

        /// <summary>
        /// The explosion fades and scales to 3x over 0.4 s; when the scale finishes, the chest view
        /// is swapped for the chest reward panel.
        /// </summary>
        void Explosion()
        {
            explosion.gameObject.SetActive(true);
            chestSfx.SetActive(true);
            explosion.GetComponent<Image>().DOFade(0, 0.4f).SetEase(Ease.InQuart);
            explosion.DOScale(Vector3.one * 3, 0.4f).OnComplete(() => {
                chestContainer.SetActive(false);
                rwrdChestContainer.SetActive(true);
            });
        }

        /// <summary>
        /// Counts each currency up in turn (gold, then silver, then energy), with the wave and
        /// enemy values for that currency running side by side.
        /// </summary>
        IEnumerator counterEffect()
        {
            rwrdText_GC_Wave.text = "--";
            rwrdText_SC_Wave.text = "--";
            rwrdText_Energy_Wave.text = "--";

            rwrdText_GC_Enemys.text = "--";
            rwrdText_SC_Enemys.text = "--";
            rwrdText_Energy_Enemys.text = "--";

            // Each currency gets at most 30 ticks, 0.05 s apart, so at most about 1.5 s.
            float effectTime = 1.5f;
            float iteractions = 30;

            float wave_step = 0;
            float enemys_step = 0;

            float wave_reward_tmp = 0;
            float enemys_reward_tmp = 0;
            float nextTimer = 0;

            //GC
            wave_step = m_gc_reward / iteractions;
            enemys_step = game.Instance.reward_ingoldcube / iteractions;

            if (wave_step < 1) { wave_step = 1; }
            if (enemys_step < 1) { enemys_step = 1; }

            // If both values for a currency are zero or less, the loop is skipped and both texts
            // keep showing "--".
            if (m_gc_reward > 0 || game.Instance.reward_ingoldcube > 0)
            {
                while (nextTimer < effectTime)
                {

                    wave_reward_tmp += wave_step;
                    enemys_reward_tmp += enemys_step;

                    // Clamping keeps the last step from going past the real total; CeilToInt then
                    // shows a whole number.
                    if (wave_reward_tmp > m_gc_reward) { wave_reward_tmp = m_gc_reward; }
                    if (enemys_reward_tmp > game.Instance.reward_ingoldcube) { enemys_reward_tmp = game.Instance.reward_ingoldcube; }


                    rwrdText_GC_Wave.text = Mathf.CeilToInt(wave_reward_tmp).ToString();
                    rwrdText_GC_Enemys.text = Mathf.CeilToInt(enemys_reward_tmp).ToString();
                    nextTimer += (effectTime / iteractions);

                    // Ends early once both counters have reached their totals, so small rewards do
                    // not wait the full 1.5 s.
                    if ((wave_reward_tmp >= m_gc_reward || m_gc_reward <= 0) && (enemys_reward_tmp >= game.Instance.reward_ingoldcube || game.Instance.reward_ingoldcube <= 0))
                    {
                        break;
                    }

                    yield return new WaitForSeconds((effectTime / iteractions));
                }
            }



            //SC
            nextTimer = 0;
            wave_reward_tmp = 0;
            enemys_reward_tmp = 0;
            wave_step = m_sc_reward / iteractions;
            enemys_step = game.Instance.reward_insilvercoin / iteractions;

            if (wave_step < 1) { wave_step = 1; }
            if (enemys_step < 1) { enemys_step = 1; }

            if (m_sc_reward > 0 || game.Instance.reward_insilvercoin > 0)
            {
                while (nextTimer < effectTime)
                {

                    wave_reward_tmp += wave_step;
                    enemys_reward_tmp += enemys_step;

                    if (wave_reward_tmp > m_sc_reward) { wave_reward_tmp = m_sc_reward; }
                    if (enemys_reward_tmp > game.Instance.reward_insilvercoin) { enemys_reward_tmp = game.Instance.reward_insilvercoin; }


                    rwrdText_SC_Wave.text = Mathf.CeilToInt(wave_reward_tmp).ToString();
                    rwrdText_SC_Enemys.text = Mathf.CeilToInt(enemys_reward_tmp).ToString();
                    nextTimer += (effectTime / iteractions);

                    if ((wave_reward_tmp >= m_sc_reward || m_sc_reward <= 0) && (enemys_reward_tmp >= game.Instance.reward_insilvercoin || game.Instance.reward_insilvercoin <= 0))
                    {
                        break;
                    }

                    yield return new WaitForSeconds((effectTime / iteractions));
                }
            }



            //EC
            nextTimer = 0; wave_reward_tmp = 0;
            wave_reward_tmp = 0;
            enemys_reward_tmp = 0;
            wave_step = m_ec_reward / iteractions;
            enemys_step = game.Instance.reward_inenergy / iteractions;

            if (wave_step < 1) { wave_step = 1; }
            if (enemys_step < 1) { enemys_step = 1; }

            if (m_ec_reward > 0 || game.Instance.reward_inenergy > 0)
            {
                while (nextTimer < effectTime)
                {

                    wave_reward_tmp += wave_step;
                    enemys_reward_tmp += enemys_step;

                    if (wave_reward_tmp > m_ec_reward) { wave_reward_tmp = m_ec_reward; }
                    if (enemys_reward_tmp > game.Instance.reward_inenergy) { enemys_reward_tmp = game.Instance.reward_inenergy; }


                    rwrdText_Energy_Wave.text = Mathf.CeilToInt(wave_reward_tmp).ToString();
                    rwrdText_Energy_Enemys.text = Mathf.CeilToInt(enemys_reward_tmp).ToString();
                    nextTimer += (effectTime / iteractions);

                    if ((wave_reward_tmp >= m_ec_reward || m_ec_reward <= 0) && (enemys_reward_tmp >= game.Instance.reward_inenergy || game.Instance.reward_inenergy <= 0))
                    {
                        break;
                    }

                    yield return new WaitForSeconds((effectTime / iteractions));
                }
            }

            yield return null;


        }

        void FixedUpdate()
        {
            // activeSelf keeps the countdown from running while the dialog is hidden; on the last
            // wave there is no countdown.
            if (gameObject.activeSelf && !m_lastWave)
            {
                if ((m_oldTime + 1) <= Time.time)
                {
                    // One tick per second of game time: 10 ticks take the counter from 10 down to
                    // 0.
                    m_iCount--;
                    counter.text = m_iCount.ToString();
                    if (m_iCount == 0)
                    {
                        // Clear the per-wave enemy reward totals before the next wave starts, so
                        // they are not credited twice.
                        game.Instance.reward_insilvercoin = 0;
                        game.Instance.reward_ingoldcube = 0;
                        game.Instance.reward_inenergy = 0;

                        EventManager.Instance.TriggerEvent(new E_WaveStart());
                        // Hiding the dialog fires OnDisable, which clears isActive.
                        gameObject.SetActive(false);
                    }
                    m_oldTime = Time.time;
                }
            }
        }

        public void btnExitClick()
        {
            // Range(0, 100) with ints returns 0 to 99, so 31 of the 100 values pass and an ad
            // plays about 31% of the time. Unity Ads goes first, and the Google interstitial is
            // used only when Unity Ads is not ready.
            if (Random.Range(0, 100) <= 30)
            {
                if (Advertisement.IsReady())
                {
                    Advertisement.Show();
                }
                else
                {
                    if (GoogleMobileAd.IsInterstitialReady)
                    {
                        GoogleMobileAd.ShowInterstitialAd();
                        // Starts loading the next interstitial right after showing one, so it can
                        // be ready for a later exit.
                        GoogleMobileAd.LoadInterstitialAd();
                    }
                }
            }

            // Puts normal time scale back, in case the game was sped up or paused, before the
            // character select scene loads.
            if (Time.timeScale != 1)
            {
                Time.timeScale = 1;
            }

            SceneManager.UnloadScene(SceneManager.GetActiveScene().buildIndex);
            SceneManager.LoadScene("selectcharacter");
        }
    }
}
