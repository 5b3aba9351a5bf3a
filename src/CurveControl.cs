/*
 * Refresh runs on every enable. It sets the slider count from the vehicle's tuning stage for this
 * curve and loads stored values, defaulting to 1s for boost and nitrous and 0.5s for timing and
 * fuel. It sets the display range from the power adder, or to −1..1, then rebuilds one slider per
 * value, each labelled with an RPM step from 1000 up to 19/17 of peak. OnDisable writes the slider
 * values back. Reset asks for confirmation before ResetNow sets fuel or timing sliders to 0.5.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Edits one tuning curve with a slider per RPM point. Values are stored as a "|"-separated string
/// under "&lt;vehicle key&gt;_&lt;curve&gt;_Values", written and read in the invariant culture.
/// </summary>
public class CurveControl : MonoBehaviour {

	public UILabel xAxisLabel;
	public UILabel titleLabel;
	public UILabel valueLabel;
	public UIGrid sliderGrid;
	public GameObject sliderPrefab;
	public CurveToControl curveToControl;
	int sliderCount;
	public float[] values;
	public float minXValue;
	public float maxXValue;
	int valueIncrement;
	public string valueAddition;
	public string xAxis;
	public float minValue, maxValue;
	
	private List<GameObject> sliders = new List<GameObject>();
	
	public void OnDisable() {
		// Each value gets a trailing "|", so sliders at 0.5, 0.75 and 1 save as "0.5|0.75|1|".
		string saveValues = string.Empty;
		
		foreach(GameObject slider in sliders) {
			TuningSlider s = slider.GetComponent<TuningSlider>();
			saveValues += s.Value.ToString(CultureInfo.InvariantCulture) + "|";
		}
		
		// Boost and nitrous are saved only when the vehicle has a power adder, and with no sliders
		// they are saved as eight 1s. Other curves are written only when at least one slider
		// exists.
		if(curveToControl == CurveToControl.Boost || curveToControl == CurveToControl.Nitrous){
			if(GameState.CurrentVehicle.PowerAdder != null) {
				if(saveValues == string.Empty) {
					saveValues = "1|1|1|1|1|1|1|1|";
				}
				
				DataStore.SetString(GameState.CurrentVehicle.key + "_" + curveToControl.ToString() + "_Values", saveValues);
			}
		} else{
			if(saveValues != string.Empty) {
				DataStore.SetString(GameState.CurrentVehicle.key + "_" + curveToControl.ToString() + "_Values", saveValues);		
			}		
		}
	}

	public void ResetNow() {
		UIController.Instance.HideYesNoBox();
		// Only fuel and timing are reset here. Nothing is stored until OnDisable saves the slider
		// values.
		if(curveToControl == CurveToControl.Fuel || curveToControl == CurveToControl.Timing){
			foreach(GameObject slider in sliders) {
				slider.GetComponent<TuningSlider>().Value = 0.5f;
			}
			if(curveToControl == CurveToControl.Timing)
				UIController.Instance.PopMessage("Timing curve reset!", true);
			if(curveToControl == CurveToControl.Fuel)
				UIController.Instance.PopMessage("Fuel curve reset!", true);
		}
	}
	
	public void CancelReset() {
		UIController.Instance.HideYesNoBox();
	}
	 
	public void Reset() {
		// Both callbacks go through methods that close the yes/no box first.
		EventDelegate yesDelegate = new EventDelegate();
		yesDelegate.Set(this, delegate() {
			ResetNow();
		});
		
		EventDelegate noDelegate = new EventDelegate();
		noDelegate.Set(this, delegate() {
			CancelReset();
		});
		
		UIController.Instance.ShowYesNoBox("Reset Now", "Cancel", yesDelegate, noDelegate, null, "Do you want to reset this to stock?");
	}
	
	public void Refresh() {
		// The tuning stage sets how many values are read and how many sliders are built. A stage
		// of 0 gives none.
		if(curveToControl == CurveToControl.Boost || curveToControl == CurveToControl.Nitrous)
			sliderCount = GameState.CurrentVehicle.boostTuningStage;
		else if(curveToControl == CurveToControl.Timing)
			sliderCount = GameState.CurrentVehicle.timingTuningStage;
		else
			sliderCount = GameState.CurrentVehicle.fuelTuningStage;
		string valuesString = DataStore.GetString(GameState.CurrentVehicle.key + "_" + curveToControl.ToString() + "_Values", "1|1|1|1|1|1|1|1|");
		// Timing and fuel replace the generic read with their own keys and 0.5 defaults.
		if(curveToControl == CurveToControl.Timing){
			valuesString = DataStore.GetString(GameState.CurrentVehicle.key + "_Timing_Values", ".5|.5|.5|.5|.5|.5|.5|.5|");
		}
		if(curveToControl == CurveToControl.Fuel){
			valuesString = DataStore.GetString(GameState.CurrentVehicle.key + "_Fuel_Values", ".5|.5|.5|.5|.5|.5|.5|.5|");
		}
		// For boost or nitrous with no power adder, maxValue and valueAddition keep whatever they
		// held before.
		minValue = 0f;
		
		
		if(curveToControl == CurveToControl.Boost || curveToControl == CurveToControl.Nitrous) {
			if(GameState.CurrentVehicle.PowerAdder != null) {	
				// Blower, Turbo and Centrifugal adders show PSI up to MaxPSI. Any other adder type
				// is shown as "Shot" up to AddedHorsepower.
				if(GameState.CurrentVehicle.PowerAdder.Type == PowerAdderType.Blower || GameState.CurrentVehicle.PowerAdder.Type == PowerAdderType.Turbo || GameState.CurrentVehicle.PowerAdder.Type == PowerAdderType.Centrifugal) {
					maxValue = GameState.CurrentVehicle.PowerAdder.MaxPSI;
					valueAddition = "PSI";
				} else {
					maxValue = GameState.CurrentVehicle.PowerAdder.AddedHorsepower;
					valueAddition = "Shot";
				}
			}
		} else if (curveToControl == CurveToControl.Timing) {
			valueAddition = "Timing Amount";
			minValue = -1;			
			maxValue = 1;
		} else if (curveToControl == CurveToControl.Fuel) {
			valueAddition = "Fuel Amount";
			minValue = -1;			
			maxValue = 1;
		}
		
		minXValue = 1000;
		float peak = GameState.CurrentVehicle.PowerCalculation.GetPeakRPM();
		// A peak of 6800 gives 6800 / 17 × 19 = 7600.
		maxXValue =  peak/17*19;
		
		string[] stringValues = valuesString.Split(new char[]{'|'});
		values = new float[sliderCount];
		// Only the first sliderCount entries are parsed, and extra stored entries are ignored.
		// Missing entries stay 0, and the empty piece after the trailing "|" is skipped.
		for(int i = 0; i < stringValues.Length && i < values.Length; i++) {
			if(stringValues[i] != string.Empty && stringValues[i] != null)
				values[i] = float.Parse(stringValues[i], CultureInfo.InvariantCulture);
		}
		
		// Old sliders are removed from the back and detached before destruction.
		for(int i = sliders.Count - 1; i >= 0; i--) {
			GameObject slider = sliders[i];
			sliders.RemoveAt(i);
			slider.transform.parent = null;
			NGUITools.Destroy(slider);
		}
		
		sliders.Clear();
		sliderCount = values.Length;
		
		xAxisLabel.text = xAxis;
		
		// From 1000 to 7600 across 8 sliders, the increment is 6600 / 7 = 942.86, truncated to
		// 942, so the labels read 1000, 1942, 2884, and so on.
		valueIncrement = (int)((maxXValue - minXValue) / (sliderCount -1));
		valueLabel.text = valueAddition;

        Debug.Log("Value increment: " + valueIncrement);
        Debug.Log("Min: " + minXValue);
        Debug.Log("Max: " + maxXValue);
        Debug.Log("Count: " + sliderCount);
		
		for(int i = 0; i < values.Length; i++) {
			GameObject slider = GameObject.Instantiate(sliderPrefab) as GameObject;
			TuningSlider tSlider = slider.GetComponent<TuningSlider>();
			tSlider.minRatio = 0;
			tSlider.maxRatio = 1;
			tSlider.useDisplayMinMax = true;
			if(curveToControl == CurveToControl.Boost || curveToControl == CurveToControl.Nitrous) {
                // Boost and nitrous move in 0.01 steps. Fuel and timing use 21 steps of 0.05
                // across 0..1.
                tSlider.step = 0.01f;
				tSlider.roundTo = -1;
			} else {
				tSlider.roundTo = 2;
				tSlider.roundToSlide = 1;
                tSlider.step = 0.05f;
				tSlider.minRatio = 0;
				tSlider.maxRatio = 1;
				tSlider.numberOfSteps = 21;
			}
			
			tSlider.lowerLabel.text = (minXValue + valueIncrement * i).ToString("0,0");

            // Diesel labels show half the RPM, so 1942 reads 971.
            if (GameState.CurrentVehicle.category == VehicleCategory.Diesel)
                tSlider.lowerLabel.text = ((minXValue + valueIncrement * i) / 2f).ToString("0,0");

			tSlider.Value = values[i];
			tSlider.displayMin = minValue;
			tSlider.displayMax = maxValue;	
			slider.transform.parent = sliderGrid.transform;
			slider.transform.localScale = new Vector3(1,1,1);
			
			// This position is overwritten when sliderGrid.Reposition lays out its children.
			slider.transform.localPosition = new Vector3(1,1,1);
			sliders.Add(slider);
		} 
		// Cell widths are set for 3 to 8 sliders. Any other count keeps the previous width.
		if(values.Length == 3) {
			sliderGrid.cellWidth = 350;
		} else if (values.Length == 4) {
			sliderGrid.cellWidth = 220;
		} else if (values.Length == 5) {
			sliderGrid.cellWidth = 170;
		} else if (values.Length == 6) {
			sliderGrid.cellWidth = 140;
		} else if (values.Length == 7) {
			sliderGrid.cellWidth = 115;
		} else if (values.Length == 8) {
			sliderGrid.cellWidth = 95;
		} 
		
		
		sliderGrid.Reposition();
		
		
	}
	
	public void OnEnable() {
		Refresh();
	}
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
