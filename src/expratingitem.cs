/*
 * One row of the experience-rating reward list, bound to a StaticDb exprating_reward entry by
 * ratinrewardID. RedrawElements picks the panel to show. Claimed rewards show orderNumber, and
 * unclaimed ones show the experience required and a button enabled only once that amount is
 * reached. GetRewardClick grants the silver and gold amounts, records the id, saves and redraws in
 * reward mode. If imgFinger is set, it plays a fade on enable while entry 5 is affordable and
 * unclaimed.
 */
using UnityEngine;
using UnityEngine.UI;
using dorveno;
using DG.Tweening;

public class expratingitem : MonoBehaviour {

    /// <summary>
    /// A negative value hides every panel and the row itself.
    /// </summary>
    public int ratinrewardID = -1;

    public GameObject pnlNumber;
    public Text txtNumber;

    public GameObject pnlButton;
    public Button btnRewarRating;
    public Text needExpToReward;

    public GameObject pnlReward;
    public Text silverReward;
    public Text goldReward;

    public int orderNumber = -1;

    public Image imgFinger;
	
	void Start () {
        RedrawElements();	
	}

    void OnEnable()
    {
        RedrawElements();

        if (imgFinger == null)
        {
            return;
        }
        
        // Always checks entry 5, whatever this row's ratinrewardID is.
        if (wboglobal.GData.givedExpReward.Contains(5) == false && wboglobal.GData.expirience >= StaticDb.Instance.exprating_reward[5].needexp.Value)
        {
            imgFinger.gameObject.SetActive(true);

            // The finger turns transparent instantly, fades in over 0.5 s, then flashes toward
            // half alpha for 5 s before it is hidden.
            imgFinger.DOColor(new Color(1, 1, 1, 0), 0).OnComplete(() => {
                imgFinger.DOColor(Color.white, 0.5f).OnComplete(() =>
                {
                    imgFinger.DOColor(new Color(1, 1, 1, 0.5f), 5).SetEase(Ease.Flash, 10).OnComplete(() => {
                        imgFinger.gameObject.SetActive(false);
                    });
                });
                
              });

        }

    }


	/// <summary>
	/// Only GetRewardClick passes getnow true. The row then shows the amounts just granted instead
	/// of the order number, and hides the silver or gold line when that amount is zero or less.
	/// </summary>
	void RedrawElements(bool getnow = false)
    {
      

        if (ratinrewardID < 0)
        {
            pnlButton.SetActive(false);
            pnlNumber.SetActive(false);
            pnlReward.SetActive(false);

            this.gameObject.SetActive(false);
        }
        else
        {
            if (wboglobal.GData.givedExpReward.Contains(ratinrewardID) == true)
            {
               

                pnlButton.SetActive(false);
                pnlReward.SetActive(false);
                pnlNumber.SetActive(true);
                txtNumber.text = orderNumber.ToString();

                if (getnow == true)
                {
                    pnlReward.SetActive(true);

                    silverReward.text = StaticDb.Instance.exprating_reward[ratinrewardID].reward_silvercoin.Value.ToString() ;
                    goldReward.text = StaticDb.Instance.exprating_reward[ratinrewardID].reward_goldcube.Value.ToString();

                    if (StaticDb.Instance.exprating_reward[ratinrewardID].reward_goldcube.Value <= 0)
                    {
                        goldReward.transform.parent.gameObject.SetActive(false);
                    }

                    if (StaticDb.Instance.exprating_reward[ratinrewardID].reward_silvercoin.Value <= 0)
                    {
                        silverReward.transform.parent.gameObject.SetActive(false);
                    }

                    
                    pnlNumber.SetActive(false);
                }

            }
            else
            {
                pnlButton.SetActive(true);
                pnlNumber.SetActive(false);
                pnlReward.SetActive(false);

                int needExp = StaticDb.Instance.exprating_reward[ratinrewardID].needexp.Value;


                needExpToReward.text = needExp.ToString();

                // Equal experience enables the button; for example, a need of 100 with 100
                // experience can be claimed.
                if (needExp > wboglobal.GData.expirience)
                {
                    btnRewarRating.interactable = false;
                }
                else
                {
                    btnRewarRating.interactable = true;
                }
                
            }
        }


    }






    /// <summary>
    /// Depends on RedrawElements having disabled the button when experience is short or the reward
    /// was already claimed.
    /// </summary>
    public void GetRewardClick()
    {

        wboglobal.GData.AddSilverCoins(StaticDb.Instance.exprating_reward[ratinrewardID].reward_silvercoin.Value);
        wboglobal.GData.AddGoldCubes(StaticDb.Instance.exprating_reward[ratinrewardID].reward_goldcube.Value);
        wboglobal.GData.givedExpReward.Add(ratinrewardID);
        wboglobal.GData.Save();

        RedrawElements(true);

        if (imgFinger == null)
        {
            return;
        }
        // Kills the running finger sequence and hides the finger at once.
        imgFinger.DOKill();
        imgFinger.gameObject.SetActive(false);
    }
}
