/*
 * Shows the player's active tower pack as numbered cards. Start clones the template once per pack
 * slot, hides the template, then calls Redraw, which is public so it can run again. A negative
 * slot id clears the card's image and sets towerID to -1; any other id takes the matching tower's
 * sprite and id from the factory list.
 */
using UnityEngine;
using System.Linq;
using UnityEngine.UI;
using dorveno;
using static dorveno.wboglobal;

public class towerpack : MonoBehaviour
{
	public towercard cardTemplate;
	private towercard[] cards;

	void Start () 
	{
        cards = new towercard[GData.activeTowerPack.Count];
		
        for (int i = 0; i < GData.activeTowerPack.Count; i++)
		{
			cards [i] = Instantiate (cardTemplate, transform, false);
		}

		cardTemplate.gameObject.SetActive (false);

		Redraw ();
	}

	public void Redraw()
	{
		for (int i = 0; i < GData.activeTowerPack.Count; i++)
		{
			if (GData.activeTowerPack [i] < 0)
			{
				cards [i].towerImage.gameObject.SetActive (false);
				cards [i].towerID = -1;
			}
			else
			{
				LevelObjects.TowerItem ti = LevelObjects.Factory.Instance.m_towers.First(t => t.id.Equals(GData.activeTowerPack [i]));
				if (ti != null)
				{
					cards [i].towerImage.sprite = ti.img;
					cards [i].towerImage.gameObject.SetActive (true);
					cards [i].towerID = ti.id;
				}
			}

			// Card labels are 1-based, so slot 0 shows "1".
			cards [i].cardNumber.text = (i + 1).ToString ();
		}
	}
}
