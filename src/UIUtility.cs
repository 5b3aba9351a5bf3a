/*
 * Recolors an NGUI UIButton to show an on or off state. It gives the default, hover, pressed and
 * disabled states one shared color, so hovering or pressing doesn't change the button's look.
 */
using UnityEngine;

public class UIUtility {
	
	public UIUtility () {
		
	}
	
	public static void SetState(UIButton button, bool on)
	{
		if(on)
		{
			// On is a light blue (94, 188, 255 on the 0 to 255 scale), and off below is mid grey
			// at 128 per channel.
			button.defaultColor = new Color(94f/255f, 188f/255f, 1f);
			button.hover = new Color(94f/255f, 188f/255f, 1f);
			button.pressed = new Color(94f/255f, 188f/255f, 1f);
			button.disabledColor = new Color(94f/255f, 188f/255f, 1f);

			button.UpdateColor(true, true);
		}else
		{
			button.defaultColor = new Color(128f/255f, 128f/255f, 128f/255f);
			button.hover = new Color(128f/255f, 128f/255f, 128f/255f);
			button.pressed = new Color(128f/255f, 128f/255f, 128f/255f);
			button.disabledColor = new Color(128f/255f, 128f/255f, 128f/255f);
			
			button.UpdateColor(true, true);
		}
		
	}
}
