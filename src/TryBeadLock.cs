/*
 * A body-shop button that sets the bead-lock option on the vehicle being shown, using this
 * button's texture colour. The "none" variant turns bead locks off and also sets the hood to
 * "Cowl" and the zoomies flag on, then resets the exhausts. Either way the hood colour and wheels
 * are applied again, and the shop is marked changed so its cost is recalculated.
 */
using UnityEngine;

public class TryBeadLock : MonoBehaviour
{
	public UITexture colorTexture;
	public bool isNone;
	void OnClick()
	{
		var vehicle = BodyShopCarDisplay.Instance.currentVehicle;
		if ( !isNone)
		{
			vehicle.GetComponent<ApplyVehicleStyle>().style.hasBeadLocks = true;
			vehicle.GetComponent<ApplyVehicleStyle>().style.beadLockColor = colorTexture.color;
		}
		else
		{
			vehicle.GetComponent<ApplyVehicleStyle>().style.hasBeadLocks = false;
			vehicle.GetComponent<ApplyVehicleStyle>().style.beadLockColor = Color.magenta;
			vehicle.GetComponent<ApplyVehicleStyle>().style.Hood = "Cowl";
			vehicle.GetComponent<ApplyVehicleStyle>().style.HasZoomies = true;
			vehicle.GetComponent<ApplyVehicleStyle>().ResetExhausts();
			Debug.Log("reset style");
		}
		vehicle.GetComponent<ApplyVehicleStyle>().SetHoodColor();
		vehicle.GetComponent<ApplyVehicleStyle>().SetupWheels();

		BodyShop.Instance.modsChanged = true;
		BodyShop.Instance.RefreshCost();
	}
}
