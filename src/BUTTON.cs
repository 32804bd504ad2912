/*
 * Prev loads the scene named selectcharacter; Start and Update do nothing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BUTTON : MonoBehaviour {
  
	void Start () {
		
	}

	void Update () {
		
	}
    public void Prev() { SceneManager.LoadScene("selectcharacter"); }

}
