/*
 * Runs the vehicle-selection screen. On enable it picks a vehicle list: vehicles affordable with
 * current cash when the player owns none, otherwise the current category's list. ShowDelayed
 * clears the labels, puts up a loading fade and sets a target frame. Update then calls ShowCurrent
 * once that frame has passed. ShowCurrent replaces the displayed model and its upside-down copy,
 * fills stats and prices, and switches between the normal, prestige and shark panel layouts.
 * NextVehicle and PreviousVehicle wrap the index and go through the same delayed path.
 */
using UnityEngine;
using System.Collections.Generic;

public class CarListScreen : MonoBehaviour {
	/// <summary>
	/// Static and set from outside this class. OnEnable compares it with previousCategory to decide
	/// whether the list and index must be rebuilt.
	/// </summary>
	public static VehicleCategory currentCategory;
	public Transform vehiclePosition;
	private static VehicleCategory previousCategory;
	private List<Vehicle> vehicles;
	private int currentVehicleIndex;
	private bool loadedOnce;
	public GameObject currentVehicle;
	public GameObject currentVehicleReflection;
	public GameObject rightHolderNormal, rightHolderPrestige, bottomHolderNormal, bottomHolderPrestige;
	public GameObject prestigeDescription;
	public GameObject sharkDescription;
	public GameObject buyNowPrestige, prestigeGarage;
	public BarMeter powerBar, weightBar, strengthBar, gripBar;
	public UILabel costCash, costGold, weight, grip, power, strength, carName, owner;
	/// <summary>
	/// show is the pending-display request. ShowCurrent clears it, so each ShowDelayed call builds
	/// the vehicle once.
	/// </summary>
	int showAtFrame;
	bool show;

	public GameObject firstCarHint;

	public static CarListScreen Instance;
	
	void Start() {
		// Assigned unconditionally, so the most recently started instance is the one exposed.
		Instance = this;
	}

	public void Back() {
		if(GameState.OwnedVehicles.Count == 0)
			UIController.Instance.MainScreen();
		else
			UIController.Instance.ShowDealership();
	}
	
	void OnEnable() {
		// Any exception in this block is caught and discarded. If it is thrown before ShowDelayed,
		// no display is requested.
		try {
			// With no owned vehicles the list is rebuilt on every enable from what current cash
			// can buy. Otherwise the category's list and selected index are kept until the category
			// changes; the price list counts as no category list loaded.
			if(GameState.OwnedVehicles.Count == 0) {
				firstCarHint.SetActive(true);
				// Cash is truncated to an int, so 1500.75 is passed as 1500.
				vehicles = Vehicle.VehiclesByPrice((int)GameState.Cash);
				currentVehicleIndex = 0;
				previousCategory = currentCategory;
				loadedOnce = false;
			} else {
				firstCarHint.SetActive(false);
				if(previousCategory != currentCategory || !loadedOnce) {
					vehicles = Vehicle.VehiclesByCategory(currentCategory);
					currentVehicleIndex = 0;
					previousCategory = currentCategory;
					loadedOnce = true;
				}
			}
			
			ShowDelayed();
		} catch(System.Exception) {

		}
	}
	
	void ClearLabels() {
		costCash.text = "---";
		costGold.text = "---";
		weight.text = "---";
		grip.text = "---";
		power.text = "---";
		strength.text = "---";
		carName.text = string.Empty;
		owner.text = string.Empty;
	}
	
	private void ShowDelayed() {
		ClearLabels();
		UIController.Instance.ShowFade("Loading vehicle...");
		UIController.Instance.screenFade.depth = -50;
		// Set on frame 100, showAtFrame becomes 102. Because Update tests with a strict
		// greater-than, ShowCurrent first runs on frame 103, and the fade is up in the frames
		// between.
		showAtFrame = Time.frameCount + 2;
		show = true;
	}
	
	void Update() {
		if(Time.frameCount > showAtFrame && show)
			ShowCurrent();
	}

	public void ShowCurrent() {
		if(currentVehicle != null) {
			Destroy(currentVehicle);
			Destroy(currentVehicleReflection);
		}
		// Removes any body-shop model so it does not share the scene with the one built here.
		if(BodyShop.Instance != null && BodyShop.Instance.currentBodyShopVehicle != null)
			Destroy(BodyShop.Instance.currentBodyShopVehicle);
		
		// vehicles must hold an entry at currentVehicleIndex. The car sits 0.5 beyond the anchor
		// on z, lifted by its ground offset.
		currentVehicle = VehicleConfigurator.MakeVehicle(vehicles[currentVehicleIndex].resourceName,false, true, true,true);
		currentVehicle.transform.position = vehiclePosition.position + VehicleConfigurator.GroundOffset(currentVehicle) + new Vector3(0,0,0.5f);
		currentVehicle.transform.rotation = vehiclePosition.rotation;
		currentVehicle.SetActive(true);
		
		currentVehicleReflection = VehicleConfigurator.MakeVehicle(vehicles[currentVehicleIndex].resourceName,false, true, false, false);
		// Negating both x and y scale turns the copy upside down, which is the same as a half-turn
		// about its local z axis.
		currentVehicleReflection.transform.localScale = new Vector3(-currentVehicleReflection.transform.localScale.x,-currentVehicleReflection.transform.localScale.y,currentVehicleReflection.transform.localScale.z);
		currentVehicleReflection.transform.position = vehiclePosition.position + VehicleConfigurator.GroundOffset(currentVehicleReflection);
		// The copy takes the car's x, its own ground-offset height, and the same 0.5 z shift as
		// the car, so it lines up beneath it.
		currentVehicleReflection.transform.position = new Vector3(currentVehicle.transform.position.x,currentVehicleReflection.transform.position.y,currentVehicleReflection.transform.position.z + 0.5f);
		currentVehicleReflection.transform.rotation = vehiclePosition.rotation;
		currentVehicleReflection.SetActive(true);
		
		UIController.Instance.screenLoaded = true;
		Vehicle v = vehicles[currentVehicleIndex];
		
		
		// InverseLerp maps into 0..1 and clamps. For example, basePower 300 in a stock range of
		// 200..400 gives 0.5. Strength uses a fixed 0..55 range and grip 0..9.
		Vector2 powerRange = v.StockPowerRange();
		Vector2 weightRange = v.StockWeightRange();
		
		// The normal layout applies only to non-prestige cars whose name does not contain "SHARK".
		// ToUpper makes the name test case-insensitive.
		if(!v.isPrestige  && !v.carName.ToUpper().Contains("SHARK")){
			
			powerBar.SetValue(Mathf.InverseLerp(powerRange.x, powerRange.y, v.basePower));
	        	weightBar.SetValue(Mathf.InverseLerp(weightRange.x, weightRange.y, v.baseWeight));
	        	strengthBar.SetValue(Mathf.InverseLerp(0, 55, v.baseStrength));
	        	gripBar.SetValue(Mathf.InverseLerp(0, 9, v.baseGrip));
	        	
	    		costCash.text = Utility.MemberDiscount(vehicles[currentVehicleIndex].cost).ToString("$0,0.00");
	        	costGold.text = Utility.CashCostToGoldCost(vehicles[currentVehicleIndex].cost, true).ToString("0,0");
	        	weight.text = vehicles[currentVehicleIndex].baseWeight.ToString("0,0");
	        	// Grip is shown times 100, so 1.25 reads "125".
	        	grip.text = (vehicles[currentVehicleIndex].baseGrip*100).ToString("0,0");
	        	strength.text = vehicles[currentVehicleIndex].baseStrength.ToString("0,0");
	        	power.text = vehicles[currentVehicleIndex].basePower.ToString("0,0");
			
			bottomHolderNormal.SetActive(true);
			rightHolderNormal.SetActive(true);
			
			bottomHolderPrestige.SetActive(false);
			prestigeGarage.SetActive(false);
			buyNowPrestige.SetActive(false);
					
		} else {
			
			// The prestige layout hides the stats panels. Price and stat labels keep the "---" set
			// by ClearLabels.
			bottomHolderNormal.SetActive(false);
			rightHolderNormal.SetActive(false);
			
			bottomHolderPrestige.SetActive(true);
			prestigeGarage.SetActive(true);
			buyNowPrestige.SetActive(true);
			
			sharkDescription.SetActive(false);
			prestigeDescription.SetActive(true);
			
			owner.text = vehicles[currentVehicleIndex].owner;
			carName.text = vehicles[currentVehicleIndex].carName;
			
		}

		// A shark car has already taken the prestige branch above. This block overrides some of
		// that layout: it brings back the normal bottom panel, hides the prestige buy button,
		// swaps the descriptions and fills both price labels.
		if(v.carName.ToUpper().Contains("SHARK")){
			bottomHolderNormal.SetActive(true);
			rightHolderNormal.SetActive(false);
			
			bottomHolderPrestige.SetActive(true);
			prestigeGarage.SetActive(true);
			buyNowPrestige.SetActive(false);
						
			sharkDescription.SetActive(true);
			prestigeDescription.SetActive(false);
			
			costCash.text = Utility.MemberDiscount(vehicles[currentVehicleIndex].cost).ToString("$0,0.00");
			costGold.text = Utility.CashCostToGoldCost(vehicles[currentVehicleIndex].cost, true).ToString("0,0");
			
			owner.text = vehicles[currentVehicleIndex].owner;
			carName.text = vehicles[currentVehicleIndex].carName;
		}
		
		// Cleared only after the whole build completes, together with publishing the shown
		// vehicle's resource name to UIController.
		show = false;
		UIController.Instance.vehicleResourceName = vehicles[currentVehicleIndex].resourceName;
	}

	public void NextVehicle() {
		// Wraps forward: with 5 vehicles, index 4 goes to 0.
		if(currentVehicleIndex + 1 == vehicles.Count)
			currentVehicleIndex = 0;
		else
			currentVehicleIndex++;
		
		ShowDelayed();
	}

	public void PreviousVehicle() {
		// Wraps backward: index 0 goes to the last entry.
		if(currentVehicleIndex == 0)
			currentVehicleIndex = vehicles.Count - 1;
		else
			currentVehicleIndex--;
		
		ShowDelayed();
	}
}
