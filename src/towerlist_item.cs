/*
 * Drives one card of the tower strip on every physics step. The card whose elementID equals
 * GData.selectedTowerID publishes its database id, moves its tower view onto the shared podium and
 * grows it toward scale 120; every other card pulls its view back and shrinks it toward 70. Towers
 * the player owns get a constant rotation on the view's first child.
 */
using UnityEngine;
using dorveno;
using static dorveno.wboglobal;

public class towerlist_item : MonoBehaviour 
{
	public int elementID;
	public int elementDBID;

	public tower towerpref;
	public Transform go_towerpodium;
	private Transform towerview;

	// Use this for initialization
	void Start () 
	{
		towerview = transform.FindChild ("towerview");

		if (GData.IsPlayerHaveTower(elementDBID))
			towerview.transform.GetChild (0).gameObject.AddComponent<Utils.ConstRotation> ().yangle = 60;
	}

	void FixedUpdate () 
	{
		if(GData.selectedTowerID == elementID)
		{
			GData.selectedTowerDBID = elementDBID;

			// Lerp by deltaTime * 6 closes part of the remaining gap each step, so the scale eases
			// toward 120; the shrink uses a faster factor of 20.
			towerview.transform.localScale = Vector3.Lerp(towerview.localScale, new Vector3( 120, 120, 120), Time.deltaTime * 6);

			towerview.SetParent(go_towerpodium);
			towerview.transform.localPosition = Vector3.zero;
			towerview.GetComponent<RectTransform>().localPosition = Vector3.zero;

			if (GData.IsPlayerHaveTower (elementDBID) && towerview.transform.GetChild (0).gameObject.GetComponent<Utils.ConstRotation> () == null)
				towerview.transform.GetChild (0).gameObject.AddComponent<Utils.ConstRotation> ().yangle = 60;
		}
		else
		{
			towerview.transform.localScale = Vector3.Lerp(towerview.localScale, new Vector3( 70, 70, 70), Time.deltaTime * 20);

			towerview.SetParent(transform);
			towerview.transform.localPosition = Vector3.zero;
			towerview.GetComponent<RectTransform>().localPosition = Vector3.zero;
		}
	}
}
