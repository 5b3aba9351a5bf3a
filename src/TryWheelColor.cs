/*
 * A body-shop button that colours the front or rear wheels of the displayed vehicle with the
 * colour of its child "Texture". BodyShop.isFrontWheelColor decides which pair is changed, and the
 * "none" variant turns that pair's colouring off and stores white. The wheels are then rebuilt and
 * the shop cost is refreshed.
 */
using UnityEngine;

public class TryWheelColor : MonoBehaviour
{
	public bool isNone;
	void OnClick()
	{
		// Expects a child named "Texture" that carries a UITexture; without one, Find returns null
		// and the click throws.
		var colorTexture = this.transform.Find("Texture").GetComponent<UITexture>();
		var vehicle = BodyShopCarDisplay.Instance.currentVehicle;
		if ( BodyShop.Instance.isFrontWheelColor)
		{
			if ( !isNone)
			{
				vehicle.GetComponent<ApplyVehicleStyle>().style.hasColoredFronts = true;
				vehicle.GetComponent<ApplyVehicleStyle>().style.frontWheelColor = colorTexture.color;
			}
			else
			{
				vehicle.GetComponent<ApplyVehicleStyle>().style.hasColoredFronts = false;
				vehicle.GetComponent<ApplyVehicleStyle>().style.frontWheelColor = Color.white;
			}
		}
		else
		{
			if ( !isNone)
			{
				vehicle.GetComponent<ApplyVehicleStyle>().style.hasColoredRears = true;
				vehicle.GetComponent<ApplyVehicleStyle>().style.rearWheelColor = colorTexture.color;
			}
			else
			{
				vehicle.GetComponent<ApplyVehicleStyle>().style.hasColoredRears = false;
				vehicle.GetComponent<ApplyVehicleStyle>().style.rearWheelColor = Color.white;
			}
		}

		vehicle.GetComponent<ApplyVehicleStyle>().SetupWheels();

		BodyShop.Instance.modsChanged = true;
		BodyShop.Instance.RefreshCost();
	}

}
