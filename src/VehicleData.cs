/*
 * Holds a string key and a Vehicle object on a game object.
 */
using UnityEngine;

public class VehicleData : MonoBehaviour {

    public string Key;

    public Vehicle Data
    {
        get;
        set;
    }
}
