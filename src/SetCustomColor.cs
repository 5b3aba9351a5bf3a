using UnityEngine;

/// <summary>
/// Red, green and blue sliders (0..1) for the custom paint colour of the current garage car.
/// ValueChange is the sliders' change handler.
/// </summary>
public class SetCustomColor : MonoBehaviour
{
	public UISlider red;
	public UISlider green;
	public UISlider blue;

	// Set while UpdateSliders moves the sliders, so their change events do not repaint the car.
	bool updating;

	public void UpdateSliders(Color color)
	{
		updating = true;
		red.value = color.r;
		green.value = color.g;
		blue.value = color.b;
		updating = false;
	}

	public void ValueChange()
	{
		if (updating)
		{
			return;
		}
		UIController.Instance.SetColor(new Color(red.value, green.value, blue.value), false);
	}
}
