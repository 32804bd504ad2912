/*
 * Shows or hides this object on E_PlayerNearBase events. The listener is only removed in
 * OnDestroy, so it keeps working while the object is hidden and can show it again.
 */
using UnityEngine;

public class btnbase : MonoBehaviour {

	// Use this for initialization
	void Start () {
        Singleton<EventManager>.Instance.AddListener<E_PlayerNearBase>(PlayerNear);
    }

    void PlayerNear(E_PlayerNearBase evt)
    {
        if (evt.isnear)
        {
            gameObject.SetActive(true);
        }
        else
            gameObject.SetActive(false);
    }
    void OnDestroy()
    {
        if (Singleton<EventManager>.Instance != null)
        {
            Singleton<EventManager>.Instance.RemoveListener<E_PlayerNearBase>(PlayerNear);
        }
    }
}
