/*
 * Handles a colour-swatch click: "Custom" opens the custom picker, while other swatches apply
 * their widget colour to the body or rollbar. Every click marks mods changed and refreshes the
 * cost.
 */
using UnityEngine;

public class ChangeCarColor : MonoBehaviour {

	public UIWidget colorWidget;
	public bool isRollbar;

	void OnClick() {
		if(name == "Custom")
		{
			BodyShop.Instance.modsChanged = true;
			BodyShop.Instance.ShowCustomColor();
			BodyShop.Instance.HasCustomCarColor = true;
		}
		else
		{
			BodyShop.Instance.modsChanged = true;
			if(!isRollbar)
			{
				BodyShop.Instance.SetColor(colorWidget.color);
				BodyShop.Instance.HideCustomColor();
				BodyShop.Instance.HasCustomCarColor = false;
			}
			else
			{
				BodyShop.Instance.SetRollbarColor(colorWidget.color);
			}


		}

		BodyShop.Instance.RefreshCost();
		

	}
	
}
