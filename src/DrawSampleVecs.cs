using UnityEngine;

/// <summary>
/// Has empty Start and Update methods and does nothing.
/// </summary>
public class DrawSampleVecs : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
