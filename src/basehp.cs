/*
 * Keeps a fill bar in step with the base's health. On enable it resets to full and subscribes to
 * the first playerbase's onChangeHP; on disable it unsubscribes.
 */
using UnityEngine;
using UnityEngine.UI;

public class basehp : MonoBehaviour {
    public Image baseHPBar;
    playerbase pbase;
    // Use this for initialization
    void OnEnable () {
        baseHPBar.fillAmount = 1f;
        pbase = FindObjectOfType<playerbase>();
        pbase.onChangeHP += updateBaseHP;
    }

    void OnDisable () {
        pbase.onChangeHP -= updateBaseHP;
    }

    void updateBaseHP(float currHPprogress)
    {
        if (baseHPBar != null)
        {
            baseHPBar.fillAmount = currHPprogress;
        }
    }   
}
