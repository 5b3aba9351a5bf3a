using UnityEngine;

/// <summary>
/// The width the UI spans on the current screen; MatchClipping keeps its panel's clip width to it.
/// </summary>
public class ScreenWidth : MonoBehaviour
{
    public static float Current
    {
        get { return Screen.width; }
    }
}
