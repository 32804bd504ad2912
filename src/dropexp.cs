using UnityEngine;
using dorveno;

/// <summary>
/// Experience drop left by an enemy. The player's tank picks it up: the count goes to the
/// battle's and the save's experience, and the drop is gone.
/// </summary>
public class dropexp : MonoBehaviour
{
    private int m_count;
    private bool m_taken = false;

    public void Init(int count)
    {
        m_count = count;
    }

    void OnTriggerEnter(Collider col)
    {
        // Destroy waits for the end of the frame, so a second collider of the tank could touch it again.
        if (m_taken)
            return;
        if (col.GetComponent<player>() == null && (col.transform.parent == null || col.transform.parent.GetComponent<player>() == null))
            return;

        m_taken = true;
        game.expcount += m_count;
        wboglobal.GData.expirience += m_count;
        wboglobal.GData.Save();
        Destroy(gameObject);
    }
}
