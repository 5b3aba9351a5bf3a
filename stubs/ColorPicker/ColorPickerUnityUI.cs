// Stand-in for the colour picker asset: only the members the game's scripts call.
using UnityEngine;

public class ColorPickerUnityUI : MonoBehaviour
{
    /// <summary>The colour the player picked.</summary>
    public Color value = new Color(1f, 1f, 1f, 1f);
}
