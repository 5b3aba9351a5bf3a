using UnityEngine;

/// <summary>
/// Stat bar: the fill sprite takes the given fraction (0..1) of the background's width.
/// </summary>
public class BarMeter : MonoBehaviour
{
	public UISprite fill;
	public UISprite background;

	public void SetValue(float value)
	{
		fill.width = Mathf.RoundToInt(background.width * Mathf.Clamp01(value));
	}
}
