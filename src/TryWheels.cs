/*
 * A body-shop button that applies a wheel set to the displayed vehicle and refreshes the shop
 * cost. It reads the wheel id from the name of its child "Texture".
 */
using UnityEngine;

public class TryWheels : MonoBehaviour
{

	void OnClick()
	{
		BodyShop.Instance.modsChanged = true;
		// Takes the two characters at index 1 and 2 of the texture name, so a name "a12" gives
		// "12"; a name shorter than three characters makes Substring throw.
		var newWheels = this.transform.Find("Texture").GetComponent<UITexture>().mainTexture.name.Substring(1,2);

		var vehicle = BodyShopCarDisplay.Instance.currentVehicle;
		vehicle.GetComponent<ApplyVehicleStyle>().style.Wheels = newWheels;
		vehicle.GetComponent<ApplyVehicleStyle>().style.newWheels = newWheels;
		vehicle.GetComponent<ApplyVehicleStyle>().SetupWheels();

		BodyShop.Instance.RefreshCost();
	}
}
