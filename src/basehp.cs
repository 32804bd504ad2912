using UnityEngine;
using UnityEngine.UI;

public class basehp : MonoBehaviour {
    public Image baseHPBar;
    // Use this for initialization
    void OnEnable () {
        baseHPBar.fillAmount = 1f;
        playerbase pbase = FindObjectOfType<playerbase>();
        pbase.onChangeHP += updateBaseHP;
    }

    void updateBaseHP(float currHPprogress)
    {
        if (baseHPBar != null)
        {
            baseHPBar.fillAmount = currHPprogress;
        }
    }   
}
