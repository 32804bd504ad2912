/*
 * Shows the player's expirience once in Start and hides itself when closed.
 */
using UnityEngine;
using dorveno;
using UnityEngine.UI;
public class expratingdlg : MonoBehaviour {

    public Text txtRating;

	void Start () {
        txtRating.text = wboglobal.GData.expirience.ToString();	
	}


    public void CloseClick()
    {
        gameObject.SetActive(false);
    }
}
