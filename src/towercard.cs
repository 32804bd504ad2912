/*
 * Holds one slot card in the tower pack. Clicking a card that holds a tower removes it from the
 * pack, hides its image, asks the selector scene to resync its add/remove label, and sets towerID
 * to -1 so the card is empty. Clicks on empty cards do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class towercard : MonoBehaviour {

	public Image towerImage;
	public Text	 cardNumber;
	gartavio.scene_towerselector		m_mainscript;
	public int towerID = -1;

	// Use this for initialization
	void Start () {
		// This may stay null outside the selector scene, so OnClick checks it before use.
		m_mainscript = FindObjectOfType<gartavio.scene_towerselector>();
	}
	
    public void OnClick()
    {
		if (towerID < 0)
			return;
        // Only a tower that is still in the pack is removed; otherwise the card keeps its id.
        if (dorveno.wboglobal.GData.IsInPack(towerID))
        {
            dorveno.wboglobal.GData.RemoveTowerFromPack(towerID);
			towerImage.gameObject.SetActive(false);
			if (m_mainscript != null)
			{
				m_mainscript.CheckTower(towerID);
			}
			towerID = -1;
		}
    }
}
