/*
 * Makes a button pulse while some experience-rating reward is both unclaimed and affordable. On
 * enable it checks each StaticDb exprating_reward entry missing from givedExpReward against the
 * player's expirience. If one qualifies, Flash starts a DOTween fade that restarts itself on
 * completion. A click kills the tween and restores full opacity.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using dorveno;


public class expratingbutton : MonoBehaviour {

    

    private Button m_btn;
    private CanvasGroup m_cg;


    void Awake()
    {
        
        m_cg = GetComponent<CanvasGroup>();

        m_btn = GetComponent<Button>();
        m_btn.onClick.AddListener(Click);
    }

    void OnEnable()
    {
        if (IsMayGetReward())
        {
            Flash();
        }

    }

    bool IsMayGetReward()
    {
        

        foreach (var element in StaticDb.Instance.exprating_reward)
        {
            if (wboglobal.GData.givedExpReward.Contains((int)element.Key) == true)
            {

            }
            else
            {
                if (wboglobal.GData.expirience >= element.Value.needexp.Value)
                {
                    return true;
                }
            }

        }


        return false;
    }


    void Flash()
    {
        m_cg.DOFade(0.5f, 4).SetEase(Ease.Flash, 10).OnComplete(Flash);
    }

    void Click()
    {
        m_cg.DOKill();
        m_cg.alpha = 1;
    }

    void Update()
    {
    }
}
