/*
 * Presents a sale kit offer. On start it spawns a particle-free preview of the chosen tank under
 * tankview and fills in the gold and silver amounts. It then polls the IAP service every 0.3
 * seconds until it is initialized, and shows the store price for salePack. Buying goes through
 * salePack, and destruction of the window triggers a daily reward event.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class tankkit : MonoBehaviour
{

	public int saleID;
	public int tank_dbid = 50;
	public int gold_count = 500;
	public int silver_count = 500;
	public GameObject tankview;

	[Space(10)]

	public string salePack;
	public string salePackIOS;

	[Space(10)]

	public Text txtGold;
	public Text txtSilver;
	public Text price;
	public Text txtTimer;

	IEnumerator Start () {
		
		// The tank prefab is looked up by tank_dbid in the factory's m_tanks and parented under
		// tankview with a reset local transform.
		var tmptankview  = GameObject.Instantiate<LevelObjects.TankView>(LevelObjects.Factory.Instance.m_tanks [tank_dbid]);
		tmptankview.transform.SetParent(tankview.transform);
		tmptankview.transform.localPosition = Vector3.zero;
		tmptankview.transform.localScale = Vector3.one;
		tmptankview.transform.localRotation = Quaternion.identity;

		tmptankview.EnableParticles(false);

		if (txtGold != null) {
			txtGold.text = gold_count.ToString();
		}
		if (txtSilver != null) {
			txtSilver.text = silver_count.ToString();
		}

		// The default price text is shown first, so the label is filled while the store is not
		// ready yet.
		if (price) {			
			price.text =  "1.99$";
		}

		while(true)
		{
			if (Utils.IAP.Instance.IsInitialized())
			{
				Debug.Log("Sale pack ID:" + salePack);
				if (price) {
					price.text = Utils.IAP.Instance.GetPrice(salePack);
					// If the store returns an empty price, the default text is restored.
					if(string.IsNullOrEmpty(price.text))
					{
						price.text = "1.99$";
					}
				}

				break;
			}
			yield return new WaitForSeconds(0.3f);
		}
	}

	public void buyKIT()
	{
		Utils.IAP.Instance.BuyProductID(salePack);
	}
		
	public void closeWindow()
	{
		UnityEngine.GameObject.Destroy(gameObject);
	}

	/// <summary>
	/// Runs on every destruction, including closeWindow and a scene unload, so the daily reward
	/// event follows any removal of the window.
	/// </summary>
	void OnDestroy()
	{
		Singleton<EventManager>.Instance.TriggerEvent(new E_ShowDailyReward());
	}
}
