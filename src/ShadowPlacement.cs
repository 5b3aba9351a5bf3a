using UnityEngine;

/// <summary>
/// Marks a car's shadow; Utility.RemoveAllComponents keeps it when asked to.
/// </summary>
public class ShadowPlacement : MonoBehaviour
{
}
