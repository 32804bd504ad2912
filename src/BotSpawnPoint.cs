/*
 * Awake replaces a null allowedWaves list with an empty one.
 */
using UnityEngine;
using System.Collections.Generic;

public class BotSpawnPoint : MonoBehaviour {

    public List<int> allowedWaves;

    void Awake()
    {
        if(allowedWaves == null)
            allowedWaves = new List<int>();
    }
}
