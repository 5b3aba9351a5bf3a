/*
 * Wraps a UISlider so that its 0..1 position maps linearly onto minRatio..maxRatio and is exposed
 * as Value. Value is mirrored in a text label and in a fill sprite whose width is scaled against
 * the background width. Initialize runs on Start and can be called again after display settings
 * change. ValueChange performs the same redraw using the width that Initialize recorded. Increase
 * and Decrease move Value by one step.
 */
using System;
using UnityEngine;

public class TuningSlider : MonoBehaviour {
	public UISlider mySlider;
	public UILabel valueLabel;
	public UISprite fillTexture;
	public UISprite backgroundTexture;
    public UILabel lowerLabel;
	public string valueAddition = string.Empty;
    public Boolean useDisplayMinMax = false;
    public float displayMin,displayMax;

	public int roundTo = -1;
    public int roundToSlide = -1;
    public string labelFormat = "0.00";

    public float minRatio = 0.01f;
    public float maxRatio = 6.5f;
    public float step = 0.01f;
    public int numberOfSteps = -1;
    /// <summary>
    /// Divides Value for the label only; the stored Value is unchanged.
    /// </summary>
    public float displayDivisor = 1;
    private int fillTextureMax;

	// Use this for initialization
	void Start () {
		Initialize();
	}

	public void Initialize() {
        if(numberOfSteps>-1){
            mySlider.numberOfSteps = numberOfSteps;
        }
		// ValueChange reuses this width, so Initialize must run before it. Otherwise the fill
		// width is computed from zero.
		fillTextureMax = backgroundTexture.width;
        // The label is Value times the display range (not the range property) plus displayMin,
        // so Value 0.5 on 10..30 reads 20.00. displayDivisor is ignored on this path.
        if(useDisplayMinMax){
            var displayRange = Mathf.Abs(displayMin-displayMax);
            var val = (Value * displayRange)+displayMin;
            // A "0.000" format rounds to three decimals; any other format rounds to two.
            if (labelFormat=="0.000"){
                valueLabel.text = Utility.Round(val,3).ToString(labelFormat);
            }
            else{
                valueLabel.text = Utility.Round(val,2).ToString(labelFormat);
            }
        }
        else{
    		if (labelFormat=="0.000"){
    			valueLabel.text = Utility.Round(Value/displayDivisor,3).ToString(labelFormat);	
    		}
    		else{
    			valueLabel.text = Utility.Round(Value/displayDivisor,2).ToString(labelFormat);
    		}
        }
        valueLabel.text = valueLabel.text + valueAddition;

		// With a background 200 wide and the slider at 0.25, the fill is 50 wide.
		fillTexture.width = Mathf.RoundToInt(fillTextureMax * mySlider.value);
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    public float range {
        get {
            return maxRatio - minRatio;
        }
    }

	public void ValueChange() {
        if(useDisplayMinMax){
            var displayRange = Mathf.Abs(displayMin-displayMax);
            var val = (Value * displayRange)+displayMin;
            if (labelFormat=="0.000"){
                valueLabel.text = Utility.Round(val,3).ToString(labelFormat);
            }
            else{
                valueLabel.text = Utility.Round(val,2).ToString(labelFormat);
            }
        }
        else{
    		if (labelFormat=="0.000"){
    			valueLabel.text = Utility.Round(Value/displayDivisor,3).ToString(labelFormat);	
    		}
    		else{
    			valueLabel.text = Utility.Round(Value/displayDivisor,2).ToString(labelFormat);
    		}
        }
		fillTexture.width = Mathf.RoundToInt(fillTextureMax * mySlider.value);
		valueLabel.text = valueLabel.text + valueAddition;
	}
    /// <summary>
    /// Moves by step in Value units, not slider units. With step 0.01 on 0.01..6.5, the slider
    /// position moves by 0.01/6.49.
    /// </summary>
    public void Increase(){
        Value+=step;
    }
    public void Decrease(){
        Value-=step;
    }

    /// <summary>
    /// The getter maps position to minRatio + range × position, clamped to minRatio..maxRatio. The
    /// setter inverts this: on 0.01..6.5, a Value of 3.255 gives position 3.245/6.49 = 0.5.
    /// </summary>
    public float Value {
        get {
            return Mathf.Clamp(minRatio + (range * mySlider.value), minRatio, maxRatio) ;
        }
        set {
            mySlider.value = (value - minRatio)/(range);
        }
    }
}
