/*
 * A body-shop button whose inspector flags pick which style parts it changes: exhaust, hood,
 * spoiler, or several at once in that order. Each part can be set to this button's value or
 * cleared with its clear flag, and the change is applied to the displayed vehicle. Every click
 * then marks the shop changed and refreshes the cost.
 */
using UnityEngine;

public class TryBodyMod : MonoBehaviour
{
	public string hoodName;
	public bool isExhaust;
	public bool isHood;
	public bool isSpoiler;
	public bool zoomies;
	public bool sideExit;
	public string spoiler;

	public bool clearExhaust;
	public bool clearHoods;
	public bool clearSpoiler;



	void OnClick()
	{
		var vehicle = BodyShopCarDisplay.Instance.currentVehicle;
		// Clearing turns off both exhaust types. Otherwise sideExit takes precedence over zoomies;
		// with neither set, the flags stay as they were, but the exhausts are still rebuilt.
		if ( isExhaust )
		{
			if (clearExhaust)
			{
				vehicle.GetComponent<ApplyVehicleStyle>().style.HasZoomies = false;
				vehicle.GetComponent<ApplyVehicleStyle>().style.HasSideExit = false;
			}
			else
			{
				if ( sideExit )
				{
					vehicle.GetComponent<ApplyVehicleStyle>().style.HasZoomies = false;
					vehicle.GetComponent<ApplyVehicleStyle>().style.HasSideExit = true;
				}
				else if ( zoomies )
				{
					vehicle.GetComponent<ApplyVehicleStyle>().style.HasZoomies = true;
					vehicle.GetComponent<ApplyVehicleStyle>().style.HasSideExit = false;
				}
			}

			vehicle.GetComponent<ApplyVehicleStyle>().ResetExhausts();

		}
		
		if ( isHood )
		{
			if (clearHoods)
				vehicle.GetComponent<ApplyVehicleStyle>().style.Hood = string.Empty;
			else
				vehicle.GetComponent<ApplyVehicleStyle>().style.Hood = hoodName;

			// Calls SetColor again with the vehicle's current colour after the hood changes, so
			// the paint is applied to the new hood as well.
			vehicle.GetComponent<ApplyVehicleStyle>().SetColor(vehicle.GetComponent<ApplyVehicleStyle>().Color);
		}

		// Only the stored spoiler name changes here; no refresh method is called on the vehicle.
		if ( isSpoiler )
		{
			if ( clearSpoiler )
				vehicle.GetComponent<ApplyVehicleStyle>().style.Spoiler = string.Empty;
			else
				vehicle.GetComponent<ApplyVehicleStyle>().style.Spoiler = spoiler;
		}
		
		BodyShop.Instance.modsChanged = true;
		BodyShop.Instance.RefreshCost();
	}
}
