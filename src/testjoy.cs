/*
 * Each frame reads the "move" joystick value and stores its x and y in the fields whenever either
 * one changed since the last frame.
 */
using UnityEngine;

public class testjoy : MonoBehaviour {

    private float fHorizontalAxis = -5f;
    private float fVerticalAxis = -5f;
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        var h = Utils.Joystick.Joystick.GetValue("move").x;
        var v = Utils.Joystick.Joystick.GetValue("move").y;
        if (fHorizontalAxis != h || fVerticalAxis != v)
        {
            fVerticalAxis = v;
            fHorizontalAxis = h;
        }
    }
}
