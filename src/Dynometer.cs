/*
 * Produces a simulated dyno run for a Vehicle and draws it on graphs. Calculate samples the
 * vehicle's halved power curve and fuel richness from index 4 onward and adds random noise. It
 * then builds horsepower, torque (hp × 5252 / rpm) and negated AFR series, sets axis maxima and
 * returns a DynometerResults. The series are assigned to the graphs in the next FixedUpdate, which
 * then snapshots the run so the following run draws it as the previous curve. The factorial table,
 * Ni, Bernstein and Bezier2D evaluate Bézier curves from control points.
 */
using UnityEngine;
using System;
using System.Linq;

public class Dynometer : MonoBehaviour {
	private float[] basePowerCurve = new float[]{8.82f,29.41f,58.82f,88.24f,117.65f,147.06f,176.47f,205.88f,244.12f,282.35f,317.65f,341.18f,358.82f,364.71f,367.65f,352.94f,323.53f,276.47f,235.29f,205.88f};
	private float[] superChargedPowerCurve = new float[]{0f,0f,0f,0f,0f,0f,0f,2f,3f,6f,8f,10f,12f,15f,16.5f,19f,24f,32f,20f,-10f};
	private float[] turboPowerCurve = new float[]{0f,0f,0f,0f,0f,0f,0f,0f,0f,0f,0f,0f,5f,11f,20f,30f,35f,32f,20f,0f};
	private float[] nosPowerCurve = new float[]{0f,0f,0f,0f,0f,0f,0f,0f,0f,0f,0f,2f,18f,19f,19f,20f,23f,29f,20f,0f};
	public WMG_Axis_Graph graph;
	public WMG_Axis_Graph afrGraph;
	private WMG_List<Vector2> graphValuesHP = new WMG_List<Vector2>();
	private WMG_List<Vector2> graphValuesTQ = new WMG_List<Vector2>();
	private WMG_List<Vector2> graphValuesAFR = new WMG_List<Vector2>();
	public WMG_Series horsepower;
	public WMG_Series afr;
	public WMG_Series torque;
	public WMG_Series previousHorsepower;
	public WMG_Series previousTorque;
	private WMG_List<Vector2> graphValuesPreviousHP;
	private WMG_List<Vector2> graphValuesPreviousTQ;
	/// <summary>
	/// Holds 0! through 32!, so Bezier2D supports at most 33 control points.
	/// </summary>
	private double[] FactorialLookup;
	public Vehicle vehicle;
	private bool showResultsNextFrame;
	public int maxRPM;
	public int smoothPointCount = 50;

	public Dynometer() {
		CreateFactorialTable();
	}

	private void FixedUpdate() {
		// Applies the last Calculate result, with one x-axis label per point at the rounded RPM.
		if(showResultsNextFrame) {
			afrGraph.xAxis.axisLabels.Clear();
			foreach(Vector2 point in graphValuesAFR) {
				afrGraph.xAxis.axisLabels.Add(Utility.Round(point.x, 0).ToString());
			}

			afrGraph.xAxis.AxisNumTicks = afrGraph.xAxis.axisLabels.Count;
			afr.pointValues = graphValuesAFR;
			showResultsNextFrame = false;
			
			graph.xAxis.axisLabels.Clear();
			foreach(Vector2 point in graphValuesHP) {
				graph.xAxis.axisLabels.Add(Utility.Round(point.x, 0).ToString());
			}

			graph.xAxis.AxisNumTicks = graph.xAxis.axisLabels.Count;
			
			horsepower.pointValues = graphValuesHP;
			torque.pointValues = graphValuesTQ;
			// On the first run the previous series repeats the current data; after that it shows
			// the run that was displayed before.
			if(graphValuesPreviousHP != null) {
				previousHorsepower.pointValues = graphValuesPreviousHP;
				previousTorque.pointValues = graphValuesPreviousTQ;
			}
			
			else {
				previousHorsepower.pointValues = graphValuesHP;
				previousTorque.pointValues = graphValuesTQ;
			}
			
			graphValuesPreviousHP = CopyList(graphValuesHP);
			graphValuesPreviousTQ = CopyList(graphValuesTQ);
		}
	}

	private void ClearAndRefresh() {
		
	}

	private void Start() {
	}

	/// <summary>
	/// range.x and range.y bound the noise as a fraction of each point. For example, (-0.02, 0.02)
	/// turns a point of 300 into a value between 294 and 306.
	/// </summary>
	public DynometerResults Calculate(Vector2 range) {
		vehicle.overridePower = 0;
		vehicle.ClearPowerCalculation();
		float[] powerCurve = (float[])vehicle.PowerCalculation.FinalPowerCurveHalved.Clone();
		float[] ratioAFR = (float[])vehicle.PowerCalculation.fuelRichness.Clone();
		// Both arrays interleave rpm and value pairs. With a curve of length 20 there are 32
		// slots, but the loop fills points 4 to 18 (30 slots), leaving a final zero pair that the
		// positive check below drops.
		double[] graphValuesHP = new double[((powerCurve.Length-4)*2)];
		double[] graphValuesAFR = new double[((ratioAFR.Length-4)*2)];
		int point = 4;
		int i = 0;
		while(point < powerCurve.Length - 1) {
			// For example, point 4 with an rpmIncrement of 500 is plotted at 2500 rpm.
			graphValuesHP[i] = (point + 1) * vehicle.PowerCalculation.rpmIncrement;
			graphValuesHP[i + 1] = powerCurve[point] + (powerCurve[point] * UnityEngine.Random.Range(range.x, range.y));
			graphValuesAFR[i] = (point + 1) * vehicle.PowerCalculation.rpmIncrement;
			graphValuesAFR[i + 1] = -ratioAFR[point];
			point++;
			i+=2;
		}

		this.graphValuesHP = new WMG_List<Vector2>();
		this.graphValuesAFR = new WMG_List<Vector2>();

		float maxHPCache = 0f;
		float maxTQCache = 0f;
		float correctionFactor = 1f;

		// For diesels only the horsepower x values are halved; the AFR x values are not.
		if(vehicle != null && vehicle.category == VehicleCategory.Diesel)
			correctionFactor = 2;
		
		for(int a = 0; a < graphValuesHP.Length; a += 2) {
			// The axis maximum gets 10% headroom above the highest point.
			if(graphValuesHP[a+1] * 1.1f > maxHPCache) {
				maxHPCache = (float)graphValuesHP[a+1] * 1.1f;
			}
			// Only positive horsepower points are kept, and AFR points are added in step with
			// them.
			if((float)graphValuesHP[a+1] > 0f) {
				this.graphValuesHP.Add (new Vector2((float)graphValuesHP[a] / correctionFactor, (float)graphValuesHP[a+1]));
				this.graphValuesAFR.Add (new Vector2((float)graphValuesAFR[a], (float)graphValuesAFR[a+1]));
			}
		}

		// Raises the axis maximum to fit the previous run as well, so both curves stay on the
		// graph.
		if(graphValuesPreviousHP != null && graphValuesPreviousHP.Count > 0) {
			for(int a = 0; a < graphValuesPreviousHP.Count; a++) {
				if(graphValuesPreviousHP[a].y * 1.1f > maxHPCache) {
					maxHPCache = graphValuesPreviousHP[a].y * 1.1f;
					maxHPCache += 1;
				}
			}
		}

		this.graphValuesTQ = new WMG_List<Vector2>();
		
		for(int a = 0; a < this.graphValuesHP.Count; a ++) {
			// Torque is computed from x as plotted, which is the halved RPM for diesels. For
			// example, 300 hp at 5252 gives 300.
			maxTQCache = Mathf.Max(maxTQCache, this.graphValuesHP[a].y * 5252 / this.graphValuesHP[a].x * 1.1f);
		
			this.graphValuesTQ.Add(new Vector2(this.graphValuesHP[a].x, this.graphValuesHP[a].y * 5252 / this.graphValuesHP[a].x));
		}

		// Diesels scale the y axis to torque, capped at 2000; everything else scales to
		// horsepower.
		if(vehicle != null && vehicle.category == VehicleCategory.Diesel) graph.yAxis.AxisMaxValue = Mathf.Min(maxTQCache, 2000);
		else graph.yAxis.AxisMaxValue = maxHPCache;
		afrGraph.yAxis.AxisMaxValue *= (UnityEngine.Random.Range(0f, 1f) > 0.5f) ? 1.001f : 0.999f;
		DynometerResults results = new DynometerResults();
		// Assigning readings makes the DynometerResults setter derive the torque readings.
		Vector2[] tempVect = new Vector2[this.graphValuesHP.Count];
		for(int a = 0; a < this.graphValuesHP.Count; a++) {
			tempVect[a] = this.graphValuesHP[a];
		}

		results.readings = tempVect;
		showResultsNextFrame = true;
		return results;
	}

	private WMG_List<Vector2> CopyList(WMG_List<Vector2> toCopy) {
		WMG_List<Vector2> returnList = new WMG_List<Vector2>();
		foreach(Vector2 vect in toCopy) {
			returnList.Add (vect);
		}

		return returnList;
	}

	/// <summary>
	/// n must be between 0 and 32, or the lookup throws.
	/// </summary>
	private double factorial(int n) {
		return FactorialLookup[n];
	}

	private void CreateFactorialTable() {
		FactorialLookup = new double[33];
		FactorialLookup[0] = 1;
		FactorialLookup[1] = 1;
		FactorialLookup[2] = 2;
		FactorialLookup[3] = 6;
		FactorialLookup[4] = 24;
		FactorialLookup[5] = 120;
		FactorialLookup[6] = 720;
		FactorialLookup[7] = 5040;
		FactorialLookup[8] = 40320;
		FactorialLookup[9] = 362880;
		FactorialLookup[10] = 3628800;
		FactorialLookup[11] = 39916800;
		FactorialLookup[12] = 479001600;
		FactorialLookup[13] = 6227020800;
		FactorialLookup[14] = 87178291200;
		FactorialLookup[15] = 1307674368000;
		FactorialLookup[16] = 20922789888000;
		FactorialLookup[17] = 355687428096000;
		FactorialLookup[18] = 6402373705728000;
		FactorialLookup[19] = 121645100408832000;
		FactorialLookup[20] = 2432902008176640000;
		FactorialLookup[21] = 51090942171709440000d;
		FactorialLookup[22] = 1124000727777607680000d;
		FactorialLookup[23] = 25852016738884976640000d;
		FactorialLookup[24] = 620448401733239439360000d;
		FactorialLookup[25] = 15511210043330985984000000d;
		FactorialLookup[26] = 403291461126605635584000000d;
		FactorialLookup[27] = 10888869450418352160768000000d;
		FactorialLookup[28] = 304888344611713860501504000000d;
		FactorialLookup[29] = 8841761993739701954543616000000d;
		FactorialLookup[30] = 265252859812191058636308480000000d;
		FactorialLookup[31] = 8222838654177922817725562880000000d;
		FactorialLookup[32] = 263130836933693530167218012160000000d;
	}
	/// <summary>
	/// This is the binomial coefficient n!/(i!(n-i)!); for example, Ni(4,2) = 24/(2×2) = 6.
	/// </summary>
	private double Ni(int n, int i) {
		double ni;
		double a1 = factorial(n);
		double a2 = factorial(i);
		double a3 = factorial(n - i);
		ni = a1 / (a2 * a3);
		return ni;
	}

	/// <summary>
	/// Gives C(n,i) · t^i · (1-t)^(n-i).
	/// </summary>
	private double Bernstein(int n, int i, double t) {
	double basis;
	double ti; /* t^i */
	double tni; /* (1 - t)^i */

	/* Prevent problems with pow */

	if (t == 0.0 && i == 0)
		ti = 1.0;
	else
		ti = Math.Pow(t, i);

	// For i == n and t == 1 this is 0 to the power 0, which is forced to 1.
	if (n == i && t == 1.0)
		tni = 1.0;
	else
		tni = Math.Pow((1 - t), (n - i));

	//Bernstein basis
	basis = Ni(n, i) * ti * tni;
	return basis;
}

	/// <summary>
	/// b holds interleaved x,y control points, and p must have room for 2 × cpts values. The
	/// samples are spaced evenly in t from 0 to 1; cpts of 3 gives t = 0, 0.5 and 1.
	/// </summary>
	public void Bezier2D(double[] b, int cpts, ref double[] p) {
		int i, j;
		int npts = b.Length / 2;
		int icount,jcount;
		double step,t;

		// Calculate points on curve

		icount = 0;
		t = 0;
		step = 1.0/(cpts-1);

		for (i = 0; i != cpts; i++) {
			// Snaps t to 1 when the accumulated steps land just below it, so the last sample is
			// the end point.
			if ((1.0 - t) < 5e-6)
				t = 1.0;
			 
			jcount = 0;
			p[icount] = 0.0;
			p[icount+1] = 0.0;
			
			for (j = 0; j != npts; j++) {
				double basis = Bernstein(npts-1,j,t);
				p[icount] += basis * b[jcount];
				p[icount+1] += basis * b[jcount+1];
				jcount += 2;
			}

			icount += 2;
			t += step;
		}
	}
}

/// <summary>
/// Setting readings rebuilds readingsTQ as hp × 5252 / rpm; setting readingsTQ directly replaces
/// that data on its own.
/// </summary>
public class DynometerResults {
	private Vector2[] _readings;
	private Vector2[] _readingsTQ;
	public Vector2[] readings {
		get {
			return _readings;
		}

		set {
			_readings = value;
			_readingsTQ = new Vector2[_readings.Length];
			for(int a = 0; a < _readings.Length; a++) {
				_readingsTQ[a] = new Vector2(_readings[a].x, _readings[a].y * 5252 / _readings[a].x);
			}
		}
	}

	public Vector2[] readingsTQ {
		get {
			return _readingsTQ;
		}

		set {
			_readingsTQ = value;
		}
	}

	public Vector2 MaxHP {
		get {
			return GetMax(readings);
		}
	}

	public Vector2 MaxTQ {
		get {
			return GetMax(readingsTQ);
		}
	}

	/// <summary>
	/// Starts from zero, so an empty or all-negative input gives (0,0). On ties the first point is
	/// kept.
	/// </summary>
	private Vector2 GetMax(Vector2[] input) {
		Vector2 max = new Vector2(0,0);
		foreach(Vector2 h in input) {
			if(h.y > max.y) {
				max = new Vector2(h.x, h.y);
			}
		}

		return max;
	}

	/// <summary>
	/// An empty input gives 0/0, which is NaN.
	/// </summary>
	private float GetAverage(Vector2[] input) {
		float average = 0f;
		foreach(Vector2 h in input) {
			average+=h.y;
		}

		return average / input.Length;
	}

	public float AverageHP {
		get {
			return GetAverage(readings);
		}
	}

	public float AverageTQ {
		get {
			return GetAverage(readingsTQ);
		}
	}
}
