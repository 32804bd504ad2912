using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;

/// <summary>
/// In-game help shown by lesson id, pausing play until closed.
/// </summary>
public class training_ingame : MonoBehaviour {
    [Serializable]
    public class Lesson
    {
        [SerializeField]
        public int id;
        [SerializeField]
        public Transform data;
    }


    public Transform content;

    public List<Lesson> lessons = new List<Lesson>();
    public Transform btnClose;

    
    public bool goodRun;
    Transform m_lastactive;
    float m_lastTimeScale;

    // Use this for initialization
    void Awake () {


        for (var i = 0; i < content.childCount; i++)
        {
            content.GetChild(i).gameObject.SetActive(false);
        }
    }

    void Start()
    {
        // Starts hidden unless ShowHelp already ran before Start.
        if (gameObject.activeSelf == true && goodRun == false)
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the lesson of that id and pauses; an id that matches no lesson leaves the time scale
    /// as it is.
    /// </summary>
    public void ShowHelp(int id)
    {
        goodRun = true;

        Lesson lesson = lessons.Where(l => l.id == id).FirstOrDefault();
        Transform tr = lesson != null ? lesson.data : null;

        if (tr != null)
        {
            // A second call while a lesson is shown keeps the scale stored by the first one.
            if (gameObject.activeSelf == false || m_lastactive == null)
                m_lastTimeScale = Time.timeScale;
            Time.timeScale = 0;

            if (gameObject.activeSelf == false)
                gameObject.SetActive(true);

            if (m_lastactive != null)
                m_lastactive.gameObject.SetActive(false);
            tr.gameObject.SetActive(true);

            m_lastactive = tr;
        }
    }

    public void btnClose_Click()
    {
        // Requires a successful ShowHelp first; m_lastactive is otherwise null.
        m_lastactive.gameObject.SetActive(false);

        gameObject.SetActive(false);

        Time.timeScale = m_lastTimeScale;
    }
}
