/*
 * A step-by-step tutorial panel that pauses the game while it is shown. Enabling it saves
 * Time.timeScale, sets it to 0 and shows the first lesson. btnNext_Click advances through the
 * lessons and, on the last one, replaces Close and Next with btnLast. Disabling restores the saved
 * time scale and raises E_TrainingClose. An E_HideShowDlg_Training event can show or hide the
 * panel, and an empty or null lesson list makes it hide itself at the end of the frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class training : MonoBehaviour {

    public Transform content;
    public bool repeate;
    public Transform btnClose;
    public Transform btnNext;
    public Transform btnLast;

    /// <summary>
    /// OnEnable sets this true; nothing here sets it back.
    /// </summary>
    public static bool isActive { get; set; }

    private int prevLesson = -1;
    
    public List<Transform> lessons = new List<Transform>();

    // Use this for initialization
    void Awake () {

        // Every child of content starts hidden; OnEnable shows only the first lesson.
        for (int i = 0; i < content.childCount; i++)
        {
            content.GetChild(i).gameObject.SetActive(false);
        }
    }

    private bool m_firstRun = true;

    void OnEnable()
    {
        Debug.Log("Enable training!");
        isActive = true;

        // The show/hide listener is added on the first enable and kept while hidden, so the event
        // can reopen this panel; OnDestroy removes it.
        if (m_firstRun)
        {
            m_firstRun = false;
            Singleton<EventManager>.Instance.AddListener<E_HideShowDlg_Training>(ShowOrHideMe);
        }

        // Saved before any early exit, so OnDisable restores the same value even when the panel
        // hides itself at once.
        lastTimeScale = Time.timeScale;
        if (lessons == null)
        {
            // Hiding is deferred to the end of the frame instead of deactivating from inside
            // OnEnable.
            StartCoroutine("hide");
            return;
        }

        if (lessons.Count <= 0)
        {
            StartCoroutine("hide");
            return;
        }

        for (int i = 0; i < content.childCount; i++)
        {
            content.GetChild(i).gameObject.SetActive(false);
        }

        if (btnClose != null)
        {
            btnClose.gameObject.SetActive(true);
        }

        if (btnNext != null)
        {
            btnNext.gameObject.SetActive(true);
        }

        if (btnLast != null)
        {
            btnLast.gameObject.SetActive(false);
        }
        Time.timeScale = 0;
        // Reset on every enable, so reopening the panel always starts from the first lesson.
        currentLesson = 0;
        prevLesson = -1;
        if (lessons[currentLesson] != null)
        {
            lessons[currentLesson].gameObject.SetActive(true);
        }
    }

    

    IEnumerator hide()
    {
        yield return new WaitForEndOfFrame();
        
        gameObject.SetActive(false);
    }

    void ShowOrHideMe(E_HideShowDlg_Training evt)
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

    void OnDisable()
    {
        Debug.Log("Disable training!");

        // Restores the scale saved in OnEnable, which ends the pause for every way the panel is
        // closed.
        Time.timeScale = lastTimeScale;

        Singleton<EventManager>.Instance.TriggerEvent(new E_TrainingClose());
    }

    void OnDestroy()
    {
        // Removes the listener added on the first enable.
        if (Singleton<EventManager>.Instance != null)
        {
            Singleton<EventManager>.Instance.RemoveListener<E_HideShowDlg_Training>(ShowOrHideMe);
        }
    }


    private float lastTimeScale;

    int currentLesson;

    public void btnNext_Click()
    {
        currentLesson++;
        // Past the end, repeate wraps back to the first lesson; otherwise the panel closes, which
        // also unpauses it through OnDisable.
        if (currentLesson >= lessons.Count)
        {
            if (repeate)
            {
                currentLesson = 0;
            }
            else
            {
                gameObject.SetActive(false);
                return;
            }

        }

        // On the last lesson only btnLast stays visible.
        if (currentLesson == lessons.Count - 1)
        {
            btnClose.gameObject.SetActive(false);
            btnNext.gameObject.SetActive(false);
            btnLast.gameObject.SetActive(true);
        }

        // Hides the lesson just left; for example, moving to lesson 3 hides lesson 2.
        prevLesson = currentLesson - 1;
        if (prevLesson >= 0)
        {
            lessons[prevLesson].gameObject.SetActive(false);
        }
        lessons[currentLesson].gameObject.SetActive(true);

    }

    public void btnClose_Click()
    {
        // Closing through deactivation lets OnDisable restore the time scale and raise
        // E_TrainingClose.
        gameObject.SetActive(false);
    }
}
