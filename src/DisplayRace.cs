/*
 * Shows one race in a list. SetData fills the labels from a Race and prepares a hidden preview
 * model of the opponent's vehicle; IsActive places that model under vehiclePlaceholder and applies
 * the opponent's look. Models are cached per resource name in a static table shared by every item,
 * so items naming the same opponent reuse one GameObject, which moves to whichever item last
 * called IsActive. OnRaceNow hands the race to GameState and starts it.
 */
using System;
using UnityEngine;
using System.Collections;

public class DisplayRace : MonoBehaviour, IListItem {
	public UILabel name;
	public UILabel opponent;
	public UILabel payout;
	public UILabel opponentSetup;
	public UILabel location;
	public UILabel opponentSkill;
	public UILabel treeType;
	public UITexture image;
	
	public UIController uiController;
	
	public Race race;
	
	/// <summary>
	/// Maps opponentResourceName to an instantiated preview; each entry is created on first use and
	/// kept for every later item.
	/// </summary>
	public static System.Collections.Hashtable vehicleList = new System.Collections.Hashtable();
	
	public GameObject lockedScreen;
	
	public Transform vehiclePlaceholder;
	public GameObject vehicle;

	// Use this for initialization
	void Start () {
		
		
	}
	
	/// <summary>
	/// Only Race objects are handled; any other type is ignored.
	/// </summary>
	public void SetData(object dataObject){
		if(dataObject is Race){
			SetData((Race)dataObject);
		}
	}
	
	public void IsActive(){
		if(!vehicleList.Contains(race.opponentResourceName) || vehicleList[race.opponentResourceName]==null ){
			Debug.Log ("Instantiating: "+race.opponentResourceName);
			vehicleList[race.opponentResourceName] = Instantiate(Resources.Load(race.opponentResourceName)) as GameObject;
		}
		
		vehicle = (GameObject)vehicleList[race.opponentResourceName];
		
		
		if(vehicle != null){
			// A locked race shows the locked panel instead of the vehicle.
			vehicle.SetActive(!race.IsLocked);
			lockedScreen.SetActive(race.IsLocked);
			vehicle.transform.parent = vehiclePlaceholder;
			vehicle.transform.localPosition = Vector3.zero;
			vehicle.transform.localScale = new Vector3(1,1,1);
			vehicle.transform.localRotation = Quaternion.Euler(Vector3.zero);
			
			ApplyVehicleStyle apply = vehicle.GetComponent<ApplyVehicleStyle>();
			// The scoop shows when the power adder text contains BLOWN in any letter case; wheelie
			// bars show when the minimum power is above 800.
			if(race.opponentPoweradder.ToUpper().Contains("BLOWN")){
				apply.showScoop = true;
			}else{
				apply.showScoop = false;
			}
			if(race.opponentPowerMin>800f){
				apply.showWheelieBars = true;
			}else{
				apply.showWheelieBars = false;
			}
			
			apply.useAlternativeMaterial = true;
			
			// The style is built from the component, then its colour is replaced with the
			// opponent's.
			Style style = Style.Translate(apply, null);
			style.Color = race.opponentColor;
			apply.SetAccessories(style);
			
		}else{
			Debug.Log ("IsActive was called, but the vehicle was null");
		}
	}
	
	public void SetData(Race race){
		Debug.Log ("Populating race: "+race.id);
		this.race = race;
		
		name.text = race.name;
		opponent.text = race.opponentName.Trim();
		
		// A race whose id is below the career progress counts as beaten; its payout is halved and
		// clamped to 100..800, e.g. 1000 becomes 500 and 3000 becomes 800. A changed value no
		// longer equals payout, so later calls don't halve it again.
		if(race.id<GameState.CareerProgress && race.calculatedPayout==race.payout){
			Debug.Log ("Already beat this race.. adjusting payout from: "+race.payout);
			race.calculatedPayout = Mathf.Clamp(race.calculatedPayout/2,100,800);
			Debug.Log("To: "+race.calculatedPayout);
		}
		
		// The 0,0 format adds group separators, so 2500 shows as $2,500 in cultures that group
		// with commas.
		payout.text = "$"+race.calculatedPayout.ToString("0,0");
		location.text = race.LocationName;
		opponentSkill.text = "Professional";
		// Resulting labels: up to 0.92 Novice, up to 0.96 Contender, up to 0.97 Semi-Pro, higher
		// Professional; e.g. 0.95 shows Contender.
		if(race.opponentSkill<=.92f){
			opponentSkill.text = "Novice";
		}else if(race.opponentSkill<=.92f){
			opponentSkill.text = "Amateur";
		}else if(race.opponentSkill<=.96f){
			opponentSkill.text = "Contender";
		}else if(race.opponentSkill<=.97f){
			opponentSkill.text = "Semi-Pro";
		}else{
			opponentSkill.text = "Professional";
		}
		
		if(race.treeType==TreeType.PRO){
			treeType.text = "Pro Tree";
		}else{
			treeType.text = "Full Tree";
		}
		
		opponentSetup.text = race.opponentPoweradder+" on "+race.OpponentTires;
		
	        // Hides the model this item showed before, since the new race may use another one.
	        if(vehicle!=null){
			vehicle.SetActive(false);
		}
		
		if(!vehicleList.Contains(race.opponentResourceName) || vehicleList[race.opponentResourceName]==null ){
			vehicleList[race.opponentResourceName] = Instantiate(Resources.Load(race.opponentResourceName)) as GameObject;
		}
		
		vehicle = (GameObject)vehicleList[race.opponentResourceName];
		
		if(vehicle==null){
			Debug.Log ("Vehicle was null!");
			vehicleList[race.opponentResourceName] = Instantiate(Resources.Load(race.opponentResourceName)) as GameObject;
			vehicle = (GameObject)vehicleList[race.opponentResourceName];
			if(vehicle==null){
				Debug.Log ("Still null");
			}else{
				Debug.Log ("Not null");
			}
		}else{
			Debug.Log ("Vehicle was not null!");
		}
		
		
		// The preview stays hidden until IsActive.
		vehicle.SetActive(false);
		lockedScreen.SetActive(race.IsLocked);
		// Components are stripped only while the model is off layer 9; the block ends by setting
		// layer 9, so a cached model is stripped once. Unity's Destroy takes effect at the end of
		// the frame.
		if(vehicle.layer!=9){
			Destroy(vehicle.GetComponent<AxisCarController>());
			Destroy(vehicle.GetComponent<CarDynamics>());
			Destroy(vehicle.GetComponent<Drivetrain>());
			
			Utility.RemoveAllComponents(vehicle, true, true, false);
			Utility.SetLayer(vehicle,10);
			Destroy(vehicle.GetComponent<Rigidbody>());
			Utility.SetLayer(vehicle,9);
		}
		
	}
	
	public void OnRaceNow(){
		// Clearing currentEvent leaves this race as the only thing set up to run.
		GameState.currentEvent = null;
		GameState.currentRace = race;
		
		// Unity's integer Range excludes its maximum, so gate is 0 or 1.
		int gate = UnityEngine.Random.Range(0,2);
		
		Debug.Log("OnRaceNow()");
		
		UIController.Instance.StartRace(gate, true);
	}
}
