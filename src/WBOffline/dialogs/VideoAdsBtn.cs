/*
 * Runs a chain of rewarded-video buttons. When a rewarded ad is watched to the end, the button
 * pays its gold-cube and silver-coin reward, locks itself for 28800 seconds and passes its new
 * state to the next step. Each step saves its state and lock start time in PlayerPrefs under its
 * m_stepId, and Init restores them. The WaitVideoAds coroutine makes the button clickable once an
 * ad is ready, and UpdateTimer counts the lock down. Every assignment to State also calls
 * m_nextStep.OnChangeParentState, so one change can ripple down the whole chain.
 */
namespace WBOffline.dialogs
{
    using System;
    using System.Collections;
    using UnityEngine;
    using UnityEngine.Advertisements;
    using UnityEngine.UI;

    public class VideoAdsBtn : MonoBehaviour
    {
        /// <summary>
        /// Part of the PlayerPrefs keys for this step's state and lock time, so two buttons with
        /// the same id read and overwrite the same saved values.
        /// </summary>
        public int m_stepId;
        /// <summary>
        /// Next button in the chain; it receives every state this step saves, and can be null for
        /// the last step.
        /// </summary>
        public VideoAdsBtn m_nextStep;
        public Text m_timer;
        public Text m_rewardCobe;
        public Text m_rewardSilver;
        public Button m_button;
        public int m_addCubeForWatch;
        public int m_addSilverForWatch;

        /// <summary>
        /// Only TrySetState and Init change this; they go through State so the change is saved and
        /// passed down the chain.
        /// </summary>
        private EState m_state;
        /// <summary>
        /// Moment the current lock began; the countdown measures its 28800 seconds from this value.
        /// </summary>
        private DateTime m_lockStart;

        /// <summary>
        /// The setter writes the state to PlayerPrefs and saves at once, then tells the next step,
        /// which may change its own state and tell the one after it.
        /// </summary>
        public EState State
        {
            get
            {
                return this.m_state;
            }
            private set
            {
                m_state = value;
                Debug.Log("Save " + m_stepId.ToString() + "  State: " + m_state.ToString());
                PlayerPrefs.SetInt("adsbtnstate"+this.m_stepId.ToString(), (int) this.m_state);
                PlayerPrefs.Save();
                if (this.m_nextStep != null)
                {
                    this.m_nextStep.OnChangeParentState(this.m_state);
                }
            }
        }

        public void Start()
        {
            this.m_button.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnClick));
            this.m_rewardCobe.text = this.m_addCubeForWatch.ToString();
            this.m_rewardSilver.text = this.m_addSilverForWatch.ToString();
            // Runs last, after the listener and reward labels are set up, so restored states act
            // on a ready button.
            this.Init();
        }

        public void Init()
        {
            // With no saved time, the current time is the default, so a step loaded as TIME_LOCK
            // without a stored time counts a full lock from now.
            this.m_lockStart = DateTime.Parse(PlayerPrefs.GetString("adsbtntime"+this.m_stepId.ToString(), DateTime.Now.ToString()));
            // Assigned to the field, not to State, so TrySetState's TIME_LOCK branch sees the lock
            // already active and keeps the loaded start time instead of restarting it.
            this.m_state = (EState) PlayerPrefs.GetInt("adsbtnstate"+this.m_stepId.ToString(), (int) EState.READY);
            this.TrySetState(this.m_state);
        }

        public void OnClick()
        {
            // With no ad ready the click does nothing; the button is normally only clickable after
            // WaitVideoAds has seen an ad ready.
            if (Advertisement.IsReady("rewardedVideo"))
            {
                ShowOptions options = new ShowOptions
                {
                    resultCallback = delegate (ShowResult res)
                    {
                        // Only a finished ad pays and locks; skipped or failed results leave the
                        // state as it was.
                        if (res == ShowResult.Finished)
                        {
                            global::dorveno.wboglobal.GData.AddGoldCubes(this.m_addCubeForWatch);
                            global::dorveno.wboglobal.GData.AddSilverCoins(this.m_addSilverForWatch);
                            this.TrySetState(EState.TIME_LOCK);
                        }
                    }
                };
                Advertisement.Show("rewardedVideo", options);
            }
        }

        /// <summary>
        /// A ready parent puts this step into WAIT. A parent entering TIME_LOCK makes a waiting
        /// step READY. A waiting parent puts this step into WAIT. A child that is itself locked is
        /// not released by its parent locking.
        /// </summary>
        private void OnChangeParentState(EState state)
        {
            if (state == EState.READY)
            {
                this.TrySetState(EState.WAIT);
            }
            if ((state == EState.TIME_LOCK) && (this.State == EState.WAIT))
            {
                this.TrySetState(EState.READY);
            }
            if (state == EState.WAIT)
            {
                this.TrySetState(EState.WAIT);
            }
        }

        public void TrySetState(EState state)
        {
            if (state == EState.WAIT)
            {
                // Stops both the timer and the ad-polling coroutines, so a waiting step cannot
                // turn clickable or count down.
                StopAllCoroutines();
                m_timer.gameObject.SetActive(false);
                m_button.interactable=false;
                State = state;
            }
            if (state == EState.TIME_LOCK)
            {
                m_button.interactable=false;
                // The lock start is only reset on entry into the lock. A call while already
                // locked, as from Init, keeps the stored start time.
                if (State != EState.TIME_LOCK)
                {
                    m_lockStart = DateTime.Now;
                }
                // The start time is saved before State so the saved time and the saved state agree
                // when the app restarts.
                PlayerPrefs.SetString("adsbtntime"+this.m_stepId.ToString(), this.m_lockStart.ToString());
                PlayerPrefs.Save();
                State = state;
                StartCoroutine(UpdateTimer());
            }
            if (state == EState.READY)
            {
                this.m_timer.text = "...";
                this.m_timer.gameObject.SetActive(true);
                // The button stays disabled behind a "..." label until an ad is ready, and the
                // state is saved after the coroutine starts.
                StartCoroutine(WaitVideoAds());
                State = state;
            }
        }

        private IEnumerator WaitVideoAds()
        {
            while (true)
            {
                // Checks once per second. Once an ad is ready it hides the label and enables the
                // button, and the coroutine ends.
                if (Advertisement.IsReady("rewardedVideo"))
                {
                    m_timer.gameObject.SetActive(false);
                    m_button.interactable=true;
                    yield break;
                }
                yield return new WaitForSeconds(1f);
            }
        }

        private IEnumerator UpdateTimer()
        {
            m_timer.gameObject.SetActive(true);
            while (true)
            {
                // Seconds left of the lock: a lock started 100 seconds ago gives 28800 - 100 =
                // 28700. The coroutine leaves the lock once this value is negative.
                int waitTime = 28800 - (int)(DateTime.Now - this.m_lockStart).TotalSeconds;
                if (waitTime < 0)
                {
                    // Switches to READY, which starts polling for an ad and passes READY to the
                    // next step.
                    this.TrySetState(EState.READY);
                    yield break;
                }
                this.m_timer.text = global::dorveno.wboglobal.GData.Time2Str(waitTime);
                yield return new WaitForSeconds(1f);
            }
        }

        public enum EState
        {
            READY,
            WAIT,
            TIME_LOCK
        }
    }
}
