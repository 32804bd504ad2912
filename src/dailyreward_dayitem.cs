/*
 * Fills one day tile of a daily reward view from a StaticData.daily_reward. With view_reward set,
 * it shows the reward content: a vehicle image if the reward's vehicle is not yet owned, otherwise
 * the gold cube and silver coin amounts, each only when positive. With view_reward false, it shows
 * only the day number.
 */
using UnityEngine;
using UnityEngine.UI;

public class dailyreward_dayitem : MonoBehaviour {
	public int day;
	public Image imgItem;
	public GameObject daynumber;
	public GameObject rewardcontent;

	public Text txtGoldCubes;
	public Text txtSilverCoins;
	public Image imgVehicle;

	// Use this for initialization
	void Start () {
		
	}
	
	public void Init(StaticData.daily_reward reward,bool view_reward = true)
	{
		if (view_reward) {
			if(reward.vehicle.Value>0)
			{
				// An already owned vehicle is not shown again; the tile falls back to the same
				// currency display as a reward without a vehicle.
				if(dorveno.wboglobal.GData.IsPlayerHaveTank(reward.vehicle.Value))
				{
					imgVehicle.gameObject.SetActive(false);

					this.txtGoldCubes.text = reward.ingoldcubes.Value.ToString();
					this.txtSilverCoins.text = reward.insilvercoin.Value.ToString();

					// The parent is toggled, so the whole entry hides, not just its text.
					if(reward.ingoldcubes.Value>0)
						this.txtGoldCubes.transform.parent.gameObject.SetActive(true);
					else
						this.txtGoldCubes.transform.parent.gameObject.SetActive(false);

					if(reward.insilvercoin.Value>0)
						this.txtSilverCoins.transform.parent.gameObject.SetActive(true);
					else
						this.txtSilverCoins.transform.parent.gameObject.SetActive(false);
				}
				else
				{
					this.txtGoldCubes.transform.parent.gameObject.SetActive(false);
					this.txtSilverCoins.transform.parent.gameObject.SetActive(false);
					imgVehicle.gameObject.SetActive(true);
				}
			}
			else	
			{
				imgVehicle.gameObject.SetActive(false);

				this.txtGoldCubes.text = reward.ingoldcubes.Value.ToString();
				this.txtSilverCoins.text = reward.insilvercoin.Value.ToString();
				
				if(reward.ingoldcubes.Value>0)
					this.txtGoldCubes.transform.parent.gameObject.SetActive(true);
				else
					this.txtGoldCubes.transform.parent.gameObject.SetActive(false);
				
				if(reward.insilvercoin.Value>0)
					this.txtSilverCoins.transform.parent.gameObject.SetActive(true);
				else
					this.txtSilverCoins.transform.parent.gameObject.SetActive(false);
			}

			rewardcontent.SetActive(true);
			daynumber.SetActive(false);
		} else {
			rewardcontent.SetActive(false);
			daynumber.SetActive(true);
			// Needs a Text component on daynumber.
			daynumber.GetComponent<Text>().text = reward.day.Value.ToString();
		}
	}
}
