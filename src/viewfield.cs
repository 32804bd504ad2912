using UnityEngine;

public class viewfield : MonoBehaviour {

    public System.Action<Collision> onCollision;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Logs the collider and forwards every contact frame to onCollision, which must be assigned
    /// first.
    /// </summary>
    void OnCollisionStay(Collision col)
    {
        Debug.Log(col.collider.name);
        onCollision(col);
    }
}
