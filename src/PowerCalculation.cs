/*
 * Builds a 20-point engine power curve with points rpmIncrement apart, and answers RPM lookups
 * against it. The full constructor scales a base shape by maxPower and adds power-adder gain
 * interpolated from per-RPM modifiers. It then applies the stored timing and fuel settings as
 * small percentage rewards and multiplies in part wear; the short constructor only scales the
 * shape and marks it flat. The peak RPM found from the finished curve sets the rpm-to-index
 * mapping shared by GetPower, GetAFR and GetPowerAdder, so those lookups assume construction has
 * finished. Several curve fields can refer to one array, so a write through one shows in the
 * others.
 */
using UnityEngine;
public class PowerCalculation
{
    /// <summary>
    /// Each curve holds one value per point, where point i stands for i × rpmIncrement RPM; after
    /// construction index 17 falls on the peak RPM and index 19 on maxRPM.
    /// </summary>
    private float[] _basePowerCurve = new float[0];
    private float[] _naturalPowerCurve = new float[0];
    private float[] _forcedPowerCurve = new float[0];
    private float[] _finalPowerCurve = new float[0];
    private float[] _perfectFuelCurve = new float[0];
    private float[] _perfectTimingCurve = new float[0];
    /// <summary>
    /// Interpolated boost pressure per curve point; it stays all zeros for nitrous or when there is
    /// no power adder.
    /// </summary>
    public float[] PowerAdderCurve = new float[0];
    private float _maxPower;
    /// <summary>
    /// -1 marks the maximum as not yet computed; MaxPowerCalculated fills it once and keeps it from
    /// then on.
    /// </summary>
    private float _maxPowerCalculated = -1f;
    private float _peakRPM;
    /// <summary>
    /// Tuning rewards are fractions of a point's power, so 0.05 allows at most a 5% gain per tuning
    /// step.
    /// </summary>
    private float maxTimingTuneReward = 0.05f;
    private float minTimingTunePenalty = 0.05f;
    private float maxFuelTuneReward = 0.05f;
    private float minFuelTunePenalty = 0.05f;
    private float maxTimingTuneRewardNitro = 0.05f;
    private float maxFuelTuneRewardNitro = 0.05f;
    /// <summary>
    /// Per point, the fuel value minus the ideal fuel value; GetAFR interpolates between these.
    /// </summary>
    public float[] fuelRichness = new float[0];
    private float cachedPower;
    private float cachedRichness;
    private float cachedRPM;
    private string powerHistory = string.Empty;
    public float rpmIncrement;
    public float maxRPM;
    /// <summary>
    /// When true, GetPower returns the stored point and does not blend toward the next one.
    /// </summary>
    private bool isFlat;
    /// <summary>
    /// Maps a precision from 0 to 1, spread over 16 evenly spaced entries, to a score; the score
    /// climbs quickly at first and flattens near 1.
    /// </summary>
    private float[] _tuningSensitivity = new float[]
    {
        0f,
        0.1f,
        0.2f,
        0.3f,
        0.39f,
        0.48f,
        0.56f,
        0.64f,
        0.72f,
        0.78f,
        0.84f,
        0.89f,
        0.93f,
        0.96f,
        0.99f,
        1f
    };
    private Vehicle vehicle;
    /// <summary>
    /// Simple curve: scales the base shape by staticPower and stores peakRPM as given. rpmIncrement
    /// is left at zero, but the curve is flat, so GetPower never divides by it; the natural, forced
    /// and final curves are one shared array.
    /// </summary>
    public PowerCalculation(float staticPower, float peakRPM, Vehicle vehicle = null)
    {
        this.vehicle = vehicle;
        // The diesel shape holds 0.1 for the first nine points and then matches the street shape
        // from point 9 on.
        if (vehicle != null && vehicle.category == VehicleCategory.Diesel)
        {
            this._basePowerCurve = new float[]
            {
                0.1f,
                0.1f,
                0.1f,
                0.1f,
                0.1f,
                0.1f,
                0.1f,
                0.1f,
                0.1f,
                1.42f,
                1.58f,
                1.7f,
                1.8f,
                1.9f,
                1.96f,
                1.98f,
                2f,
                1.96f,
                1.86f,
                1.7f
            };
        }
        else
        {
            this._basePowerCurve = new float[]
            {
                0.04f,
                0.14f,
                0.3f,
                0.44f,
                0.58f,
                0.74f,
                0.88f,
                1.06f,
                1.22f,
                1.42f,
                1.58f,
                1.7f,
                1.8f,
                1.9f,
                1.96f,
                1.98f,
                2f,
                1.96f,
                1.86f,
                1.7f
            };
        }
        this._peakRPM = peakRPM;
        this._naturalPowerCurve = new float[this._basePowerCurve.Length];
        for (int i = 0; i < this._basePowerCurve.Length; i++)
        {
            this._naturalPowerCurve[i] = this._basePowerCurve[i] * staticPower;
        }
        this._forcedPowerCurve = this._naturalPowerCurve;
        this._finalPowerCurve = this._forcedPowerCurve;
        this.isFlat = true;
    }
    /// <summary>
    /// Full curve. vehicle must be non-null, and powerModifiers must be non-null even without a
    /// power adder, because its length sizes psiValues; the caller's array is rewritten in place.
    /// Tuning values are read for GameState.CurrentVehicle, not for the vehicle argument.
    /// </summary>
    public PowerCalculation(float maxPower, float[] powerModifiers, bool modifiersByPercentage, float maxAdditionValue, float maxAdditionPercentage, PowerAdder powerAdder, Vehicle vehicle)
    {
        this.vehicle = vehicle;
        if (vehicle.category == VehicleCategory.Diesel)
        {
            this._basePowerCurve = new float[]
            {
                0.3f,
                0.35f,
                0.37f,
                0.45f,
                0.55f,
                0.7f,
                0.82f,
                0.95f,
                1.11f,
                1.3f,
                1.5f,
                1.66f,
                1.8f,
                1.9f,
                1.96f,
                2f,
                2f,
                1.92f,
                1.8f,
                1.6f
            };
        }
        else
        {
            this._basePowerCurve = new float[]
            {
                0.04f,
                0.1f,
                0.18f,
                0.3f,
                0.42f,
                0.58f,
                0.72f,
                0.92f,
                1.1f,
                1.3f,
                1.5f,
                1.66f,
                1.8f,
                1.9f,
                1.96f,
                2f,
                2f,
                1.92f,
                1.8f,
                1.6f
            };
        }
        this._maxPower = maxPower;
        this._naturalPowerCurve = new float[this._basePowerCurve.Length];
        this._forcedPowerCurve = new float[this._basePowerCurve.Length];
        this.fuelRichness = new float[this._basePowerCurve.Length];
        this._perfectTimingCurve = new float[this._basePowerCurve.Length];
        this._perfectFuelCurve = new float[this._basePowerCurve.Length];
        float[] psiValues = new float[powerModifiers.Length];
        this.PowerAdderCurve = new float[this._basePowerCurve.Length];
        // Lays out the points so index 17 lands on the peak RPM for maxPower and index 19 on
        // maxRPM; a peak of 6800 gives 400 RPM per point and a maxRPM of 7600.
        this.rpmIncrement = this.GetPeakRPM(maxPower) / 17f;
        this.maxRPM = this.rpmIncrement * 19f;
        for (int i = 0; i < this._basePowerCurve.Length; i++)
        {
            this._naturalPowerCurve[i] = this._basePowerCurve[i] * maxPower;
            this.fuelRichness[i] = 0f;
        }
        // Boost pressure is divided by this to give a fraction of natural power: 20 by default, 24
        // for a blower on a nitro vehicle, 27 for other blowers and 22 for centrifugal. For
        // example, 10 psi with a divisor of 20 adds 50%.
        float psiDivisor = 20f;
        if (powerAdder != null)
        {
            if (powerAdder.Type == PowerAdderType.Blower && vehicle.IsNitro())
            {
                psiDivisor = 24f;
            }
            else if (powerAdder.Type == PowerAdderType.Blower)
            {
                psiDivisor = 27f;
            }
            else if (powerAdder.Type == PowerAdderType.Centrifugal)
            {
                psiDivisor = 22f;
            }
            if (powerAdder.Type != PowerAdderType.Nitrous)
            {
                modifiersByPercentage = true;
                // Each modifier is scaled by MaxPSI, kept as pressure for PowerAdderCurve and
                // turned into a fraction of natural power.
                for (int j = 0; j < powerModifiers.Length; j++)
                {
                    float psi = powerAdder.MaxPSI * powerModifiers[j];
                    psiValues[j] = psi;
                    powerModifiers[j] = psi / psiDivisor;
                }
            }
            else
            {
                modifiersByPercentage = false;
                // Nitrous modifiers become absolute horsepower, and psiValues stays zero.
                for (int k = 0; k < powerModifiers.Length; k++)
                {
                    powerModifiers[k] = powerAdder.AddedHorsepower * powerModifiers[k];
                }
            }
        }
        else
        {
            powerModifiers = null;
        }
        if (powerModifiers != null)
        {
            float degradationLevel = vehicle.PartsWear.PowerAdder.DegradationLevel;
            // Modifier points sit evenly from 1000 RPM to maxRPM; with a maxRPM of 7600 and eight
            // modifiers they are about 942.9 RPM apart.
            float modifierRpmStep = (this.maxRPM - 1000f) / (powerModifiers.Length - 1);
            for (int point = 0; point < this._naturalPowerCurve.Length; point++)
            {
                float lowerModifier = 0f;
                float upperModifier = 0f;
                float lowerRpm = 0f;
                float upperRpm = 0f;
                float rpm = point * this.rpmIncrement;
                float lowerPsi = 0f;
                float upperPsi = 0f;
                float lowerPsiRpm = 0f;
                float upperPsiRpm = 0f;
                // Finds the first modifier point at or above this RPM, and the next loop finds the
                // last one at or below it. Below 1000 RPM there is no lower point, so the value
                // ramps up from zero at 0 RPM.
                for (int upper = 0; upper < powerModifiers.Length; upper++)
                {
                    if (upper * modifierRpmStep + 1000f >= point * this.rpmIncrement)
                    {
                        upperRpm = upper * modifierRpmStep + 1000f;
                        upperModifier = powerModifiers[upper];
                        upperPsiRpm = upper * modifierRpmStep + 1000f;
                        upperPsi = psiValues[upper];
                        break;
                    }
                }
                for (int lower = 0; lower < powerModifiers.Length; lower++)
                {
                    if (lower * modifierRpmStep + 1000f <= point * this.rpmIncrement)
                    {
                        lowerRpm = lower * modifierRpmStep + 1000f;
                        lowerModifier = powerModifiers[lower];
                        lowerPsiRpm = lower * modifierRpmStep + 1000f;
                        lowerPsi = psiValues[lower];
                    }
                    else
                    {
                        break;
                    }
                }
                // Blends linearly between the two neighbours; InverseLerp gives 0 when both RPMs
                // are equal, which returns the lower value. At 2000 RPM, with points at 1942.9 and
                // 2885.7, the weight is about 0.06.
                float modifier = lowerModifier + (upperModifier - lowerModifier) * Mathf.InverseLerp(lowerRpm, upperRpm, rpm);
                float psiAtRpm = lowerPsi + (upperPsi - lowerPsi) * Mathf.InverseLerp(lowerPsiRpm, upperPsiRpm, rpm);
                this.PowerAdderCurve[point] = psiAtRpm;
                // Absolute gain is doubled so it sits on the same scale as the curve, whose base
                // shape peaks at 2 × maxPower.
                float addedPower = modifier * 2f;
                // Below 3500 RPM the nitrous gain scales with RPM but never drops under a quarter:
                // at 1000 RPM it keeps 28.6%, and at 500 RPM it keeps 25%.
                if (powerAdder.Type == PowerAdderType.Nitrous && rpm < 3500f)
                {
                    addedPower = Mathf.Max(addedPower * (rpm / 3500f), addedPower / 4f);
                }
                if (modifiersByPercentage)
                {
                    // Boost gain replaces the absolute value with a fraction of this point's
                    // natural power.
                    addedPower = modifier * this._naturalPowerCurve[point];
                }
                addedPower *= degradationLevel;
                // A zero limit is replaced by 1E+08, so in effect it sets no cap.
                if (maxAdditionValue == 0f)
                {
                    maxAdditionValue = 1E+08f;
                }
                if (maxAdditionPercentage == 0f)
                {
                    maxAdditionPercentage = 1E+08f;
                }
                // The gain is capped by the absolute limit, doubled like the curve, and by the
                // percentage limit times this point's natural power.
                addedPower = Mathf.Min(new float[]
                {
                addedPower,
                maxAdditionValue * 2f,
                maxAdditionPercentage * this._naturalPowerCurve[point]
                });
                this._forcedPowerCurve[point] = this._naturalPowerCurve[point] + addedPower;
            }
        }
        else
        {
            // Without modifiers, the forced curve is the natural array itself, so later tuning and
            // wear also change _naturalPowerCurve.
            this._forcedPowerCurve = this._naturalPowerCurve;
        }
        // Settings are stored per vehicle key as a '|'-separated list; the default holds eight
        // middle values of .5.
        string timingValues = DataStore.GetString(GameState.CurrentVehicle.key + "_Timing_Values", ".5|.5|.5|.5|.5|.5|.5|.5|");
        string fuelValues = DataStore.GetString(GameState.CurrentVehicle.key + "_Fuel_Values", ".5|.5|.5|.5|.5|.5|.5|.5|");
        if (timingValues != string.Empty)
        {
            float optimalTiming = GameState.CurrentVehicle.OptimalBaseTiming();
            float[] timingSettings = Utility.StringToFloatArray(timingValues);
            // Timing points are spread from 1000 RPM to maxRPM like the modifiers; below 1000 RPM
            // the value ramps from zero at 0 RPM.
            float timingRpmStep = (this.maxRPM - 1000f) / (timingSettings.Length - 1);
            for (int point = 0; point < this._forcedPowerCurve.Length; point++)
            {
                float lowerTiming = 0f;
                float upperTiming = 0f;
                float lowerTimingRpm = 0f;
                float upperTimingRpm = 0f;
                float pointRpm = point * this.rpmIncrement;
                for (int upper = 0; upper < timingSettings.Length; upper++)
                {
                    if (upper * timingRpmStep + 1000f >= point * this.rpmIncrement)
                    {
                        upperTimingRpm = upper * timingRpmStep + 1000f;
                        upperTiming = timingSettings[upper];
                        break;
                    }
                }
                for (int lower = 0; lower < timingSettings.Length; lower++)
                {
                    if (lower * timingRpmStep + 1000f <= point * this.rpmIncrement)
                    {
                        lowerTimingRpm = lower * timingRpmStep + 1000f;
                        lowerTiming = timingSettings[lower];
                    }
                    else
                    {
                        break;
                    }
                }
                float timingSetting = lowerTiming + (upperTiming - lowerTiming) * Mathf.InverseLerp(lowerTimingRpm, upperTimingRpm, pointRpm);
                // Maps a setting in 0..1 to -1..1; for example, 0.7 becomes 0.4.
                float timing = Mathf.Abs(-2) * timingSetting - 1f;
                float timingReward = this.maxTimingTuneReward;
                // The score is 1 at the optimum and falls with relative distance from it, clamped
                // to -1..1 and scaled by the 5% reward. With an optimum of 0.4, a setting of 0.7
                // gives timing 0.4 and adds 5%, while a setting of 0.5 gives timing 0 and no
                // change.
                float timingBonus = Mathf.Clamp(1f - Mathf.Abs((timing - optimalTiming) / optimalTiming), -1f, 1f) * timingReward;
                float powerBefore = this._forcedPowerCurve[point];
                // With a mechanic tune the player's setting is ignored and a fixed 4.75% is added;
                // prestige vehicles always get the full 5%.
                if (vehicle.mechanicFuelTuneOn)
                {
                    this._forcedPowerCurve[point] += this._forcedPowerCurve[point] * (timingReward * 0.95f);
                }
                else if (vehicle.isPrestige)
                {
                    this._forcedPowerCurve[point] += this._forcedPowerCurve[point] * timingReward;
                }
                else
                {
                    this._forcedPowerCurve[point] += this._forcedPowerCurve[point] * timingBonus;
                }
                // Limits the loss from this step to 10% of the power before it.
                if (powerBefore * 0.9f > this._forcedPowerCurve[point])
                {
                    this._forcedPowerCurve[point] = powerBefore * 0.9f;
                }
                this._perfectTimingCurve[point] = optimalTiming;
            }
        }
        if (fuelValues != string.Empty)
        {
            float optimalFuel = GameState.CurrentVehicle.OptimalBaseFuel();
            float[] fuelSettings = Utility.StringToFloatArray(fuelValues);
            float fuelRpmStep = (this.maxRPM - 1000f) / (fuelSettings.Length - 1);
            for (int point = 0; point < this._forcedPowerCurve.Length; point++)
            {
                float lowerFuel = 0f;
                float upperFuel = 0f;
                float lowerFuelRpm = 0f;
                float upperFuelRpm = 0f;
                float pointRpm = point * this.rpmIncrement;
                for (int upper = 0; upper < fuelSettings.Length; upper++)
                {
                    if (upper * fuelRpmStep + 1000f >= point * this.rpmIncrement)
                    {
                        upperFuelRpm = upper * fuelRpmStep + 1000f;
                        upperFuel = fuelSettings[upper];
                        break;
                    }
                }
                lowerFuelRpm = 0f;
                // Unlike timing, the first fuel setting is held flat below 1000 RPM instead of
                // ramping up from zero.
                lowerFuel = fuelSettings[0];
                for (int lower = 0; lower < fuelSettings.Length; lower++)
                {
                    if (lower * fuelRpmStep + 1000f <= point * this.rpmIncrement)
                    {
                        lowerFuelRpm = lower * fuelRpmStep + 1000f;
                        lowerFuel = fuelSettings[lower];
                    }
                    else
                    {
                        break;
                    }
                }
                // The ideal fuel value rises with this point's power, which already includes the
                // timing step, so timing has to be applied first.
                float fuelOffset = Utility.Round(this._forcedPowerCurve[point] * 0.0001f, 1);
                float perfectFuel = Mathf.Clamp(optimalFuel + fuelOffset, -1f, 1f);
                // A zero ideal becomes -0.1 so the relative-distance division below never divides
                // by zero.
                if (perfectFuel == 0f)
                {
                    perfectFuel = -0.1f;
                }
                this._perfectFuelCurve[point] = perfectFuel;
                float fuelSetting = lowerFuel + (upperFuel - lowerFuel) * Mathf.InverseLerp(lowerFuelRpm, upperFuelRpm, pointRpm);
                float fuel = Mathf.Abs(-2) * fuelSetting - 1f;
                float fuelReward = this.maxFuelTuneReward;
                float fuelBonus = Mathf.Clamp(1f - Mathf.Abs((fuel - perfectFuel) / perfectFuel), -1f, 1f) * fuelReward;
                float powerBefore = this._forcedPowerCurve[point];
                if (vehicle.mechanicFuelTuneOn)
                {
                    this._forcedPowerCurve[point] += this._forcedPowerCurve[point] * (fuelReward * 0.95f);
                }
                else if (vehicle.isPrestige)
                {
                    this._forcedPowerCurve[point] += this._forcedPowerCurve[point] * fuelReward;
                }
                else
                {
                    this._forcedPowerCurve[point] = this._forcedPowerCurve[point] + this._forcedPowerCurve[point] * fuelBonus;
                }
                if (powerBefore * 0.9f > this._forcedPowerCurve[point])
                {
                    this._forcedPowerCurve[point] = powerBefore * 0.9f;
                }
                // Positive richness means the fuel value is above the ideal.
                this.fuelRichness[point] = fuel - perfectFuel;
            }
        }
        // The final curve is the same array as the forced one. The peak is read before wear is
        // applied, so MaxPowerCalculated and _peakRPM keep the unworn maximum.
        this._finalPowerCurve = this._forcedPowerCurve;
        this._peakRPM = this.GetPeakRPM(this.MaxPowerCalculated);
        // Point spacing is reset from the new peak so that index 17 maps back to it in the
        // lookups; maxRPM keeps its earlier value.
        this.rpmIncrement = this._peakRPM / 17f;
        // Wear scales every point by drivetrain degradation, plug degradation and engine condition
        // in turn; with factors of 0.9, 0.95 and 0.8, a point keeps 68.4% of its power.
        float wearFactor = vehicle.PartsWear.Drivetrain.DegradationLevel;
        for (int i = 0; i < this._finalPowerCurve.Length; i++)
        {
            this._finalPowerCurve[i] = this._finalPowerCurve[i] * wearFactor;
        }
        wearFactor = vehicle.PartsWear.Plugs.DegradationLevel;
        for (int i = 0; i < this._finalPowerCurve.Length; i++)
        {
            this._finalPowerCurve[i] = this._finalPowerCurve[i] * wearFactor;
        }
        wearFactor = vehicle.PartsWear.Engine.Condition;
        for (int i = 0; i < this._finalPowerCurve.Length; i++)
        {
            this._finalPowerCurve[i] = this._finalPowerCurve[i] * wearFactor;
        }
        // Seeds the cached power with the lowest-RPM point.
        this.cachedPower = this._finalPowerCurve[0];
    }
    /// <summary>
    /// Maps power linearly to a peak RPM: each 1200 of power above the category minimum adds 2300
    /// RPM, clamped to the category's RPM range, and a null vehicle uses the street limits. For
    /// example, 600 above the minimum adds 1150 RPM.
    /// </summary>
    public float GetPeakRPM(float power)
    {
        if (this.vehicle != null && this.vehicle.category == VehicleCategory.Diesel)
        {
            float dieselPowerRange = 1200f;
            float dieselRpmRange = 2300f;
            return Mathf.Clamp(Modification.MIN_DIESEL_RPM + dieselRpmRange * ((power - Modification.MIN_DIESEL_POWER) / dieselPowerRange), Modification.MIN_DIESEL_RPM, Modification.MAX_DIESEL_RPM);
        }
        float powerRange = 1200f;
        float rpmRange = 2300f;
        return Mathf.Clamp(Modification.MIN_STREET_RPM + rpmRange * ((power - Modification.MIN_STREET_POWER) / powerRange), Modification.MIN_STREET_RPM, Modification.MAX_STREET_RPM);
    }
    public float GetPeakRPM()
    {
        return this.GetPeakRPM(this.MaxPowerCalculated);
    }
    public float[] PerfectFuelCurve
    {
        get
        {
            return this._perfectFuelCurve;
        }
    }
    public float[] PerfectTimingCurve
    {
        get
        {
            return this._perfectTimingCurve;
        }
    }
    public float MaxPowerCalculated
    {
        get
        {
            // Computed once from the final curve; an empty curve leaves -1 and is scanned again on
            // every read.
            if (this._maxPowerCalculated == -1f)
            {
                for (int i = 0; i < this._finalPowerCurve.Length; i++)
                {
                    if (this._finalPowerCurve[i] > this._maxPowerCalculated)
                    {
                        this._maxPowerCalculated = this._finalPowerCurve[i];
                    }
                }
            }
            return this._maxPowerCalculated;
        }
    }
    public float MaxPowerHalved
    {
        get
        {
            return this.MaxPowerCalculated / 2f;
        }
    }
    /// <summary>
    /// Scores how close currentValue is to perfect. Distance is taken relative to |perfect| +
    /// maxValue, and the resulting 0..1 precision is looked up in _tuningSensitivity with linear
    /// blending. With perfect 0.4, maxValue 1 and current 0, precision is 0.714, position is 10.71
    /// and the score is about 0.876. Negative precision clamps to index 0 and scores 0.
    /// </summary>
    public float TuningPrecision(float minValue, float maxValue, float currentValue, float perfect)
    {
        float result = 0f;
        float lowerSensitivity = 0f;
        float range = Mathf.Abs(perfect) + maxValue;
        float precision = 1f - Mathf.Abs(perfect - currentValue) / range;
        float position = (this._tuningSensitivity.Length - 1) * precision;
        float fraction = position - Mathf.Floor(position);
        int lowerIndex = Mathf.Clamp((int)Mathf.Floor(position), 0, this._tuningSensitivity.Length - 1);
        int upperIndex = Mathf.Clamp((int)Mathf.Ceil(position), 0, this._tuningSensitivity.Length - 1);
        lowerSensitivity = this._tuningSensitivity[lowerIndex];
        result = lowerSensitivity + (this._tuningSensitivity[upperIndex] - lowerSensitivity) * fraction;
        return result;
    }
    public float[] FinalPowerCurve
    {
        // Returns the live array, not a copy; FinalPowerCurveHalved builds a new one.
        get
        {
            return this._finalPowerCurve;
        }
    }
    public float[] FinalPowerCurveHalved
    {
        get
        {
            float[] halved = new float[this._finalPowerCurve.Length];
            for (int i = 0; i < halved.Length; i++)
            {
                halved[i] = this._finalPowerCurve[i] / 2f;
            }
            return halved;
        }
    }
    /// <summary>
    /// The point index is rpm / peak × 17, and the value is blended toward the next point by the
    /// remainder over rpmIncrement; the last point and anything past it return the last value. With
    /// a peak of 6800, rpm 5000 gives index 12 and lies halfway to point 13.
    /// </summary>
    public float GetAFR(float rpm)
    {
        float result = this.cachedRichness;
        float current = 0f;
        float next = 0f;
        int index = Mathf.Clamp((int)(rpm / this._peakRPM * 17f), 0, this.fuelRichness.Length - 1);
        current = this.fuelRichness[index];
        next = current;
        if (index < this.fuelRichness.Length - 1)
        {
            next = this.fuelRichness[index + 1];
            float delta = next - current;
            float offset = rpm - index * this.rpmIncrement;
            result = current + delta * (offset / this.rpmIncrement);
        }
        else
        {
            result = this.fuelRichness[index];
        }
        this.cachedRichness = result;
        return result;
    }
    /// <summary>
    /// Same lookup as GetAFR, run over the interpolated boost-pressure curve.
    /// </summary>
    public float GetPowerAdder(float rpm)
    {
        float result = 0f;
        float current = 0f;
        float next = 0f;
        int index = Mathf.Clamp((int)(rpm / this._peakRPM * 17f), 0, this.PowerAdderCurve.Length - 1);
        current = this.PowerAdderCurve[index];
        next = current;
        if (index < this.PowerAdderCurve.Length - 1)
        {
            next = this.PowerAdderCurve[index + 1];
            float delta = next - current;
            float offset = rpm - index * this.rpmIncrement;
            result = current + delta * (offset / this.rpmIncrement);
        }
        else
        {
            result = this.PowerAdderCurve[index];
        }
        return result;
    }
    /// <summary>
    /// Same lookup as GetAFR over the final curve, but the blend is skipped when the curve is flat;
    /// Street-class vehicles get 10% more on every lookup.
    /// </summary>
    public float GetPower(float rpm)
    {
        float result = this.cachedPower;
        float current = 0f;
        float next = 0f;
        int index = Mathf.Clamp((int)(rpm / this._peakRPM * 17f), 0, this._finalPowerCurve.Length - 1);
        current = this._finalPowerCurve[index];
        next = current;
        if (index < this._finalPowerCurve.Length - 1 && !this.isFlat)
        {
            next = this._finalPowerCurve[index + 1];
            float delta = next - current;
            float offset = rpm - index * this.rpmIncrement;
            result = current + delta * (offset / this.rpmIncrement);
        }
        else
        {
            result = this._finalPowerCurve[index];
        }
        if (this.vehicle != null && this.vehicle.Class == VehicleClass.Street)
        {
            result *= 1.1f;
        }
        this.cachedPower = result;
        return result;
    }
}
