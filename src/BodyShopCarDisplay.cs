/*
 * Builds and places the body shop's preview vehicle. Enabling it shows a loading fade, calls
 * BodyShop.Initialize, which relies on BodyShop.Instance already being set, and schedules
 * ShowCurrent for Update. The built vehicle is then handed to BodyShop as currentBodyShopVehicle,
 * after Initialize had cleared it.
 */
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using Mad2D;

public class BodyShopCarDisplay : MonoBehaviour {
	public Transform vehiclePosition;
	
	List<Vehicle> vehicles;

	bool loadedOnce = false;

	public static VehicleCategory currentCategory;

	static VehicleCategory previousCategory;

	public GameObject currentVehicle;

	GameObject currentVehicleReflection;
	
	int showAtFrame;
	bool show = false;

	public static BodyShopCarDisplay Instance;
	
	void Start()
	{
		Instance = this;
	}
	
	void OnEnable()
	{

		ShowDelayed ();

		BodyShop.Instance.Initialize();
	}

	void ShowDelayed()
	{
		UIController.Instance.ShowFade("Loading vehicle...");
		UIController.Instance.screenFade.depth = -50;
		showAtFrame = Time.frameCount + 2;
		show = true;
	}

	void Update()
	{
		// The check needs frameCount above showAtFrame, so the build happens on the third frame
		// after ShowDelayed.
		if(Time.frameCount > showAtFrame && show)
		{
			ShowCurrent(true);
		}
	}
	
	/// <summary>
	/// Destroys the previous preview and the car list's vehicle and reflection, builds the current
	/// vehicle, and places it on the marker using its ground offset plus 0.5 along z.
	/// </summary>
	public void ShowCurrent(bool fade)
	{
		if(currentVehicle != null)
			Destroy(currentVehicle);
		
		if (CarListScreen.Instance != null)
		if(CarListScreen.Instance.currentVehicle != null)
		{
			Destroy(CarListScreen.Instance.currentVehicle);
			Destroy(CarListScreen.Instance.currentVehicleReflection);
		}
		
		currentVehicle = VehicleConfigurator.MakeVehicle(GameState.CurrentVehicle.key,true,true,true,false);
			
		currentVehicle.transform.position = vehiclePosition.position + VehicleConfigurator.GroundOffset(currentVehicle) + new Vector3(0.0f, 0.0f, 0.5f);
		currentVehicle.transform.rotation = vehiclePosition.rotation;
		currentVehicle.SetActive(true);

		if(fade)
			UIController.Instance.screenLoaded = true;

		show = false;

		BodyShop.Instance.currentBodyShopVehicle = currentVehicle;
	}
}
