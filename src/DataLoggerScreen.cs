/*
 * Drives a tuning screen with two views: a data log that plots throttle and slip from the last
 * run's comma-separated samples, and a clutch setup view that shows each clutch timer as an
 * editable panel and graphs lockup against timing. Populate, LoadClutchTimers and
 * RefreshClutchGraph rebuild the point lists and set showResultsNextFrame. FixedUpdate then pushes
 * those lists and axis labels into the graphs and schedules a label auto-fit for a later frame.
 * Timer edits go through ModifyClutchTimer and then DoneModifyingTimer, which write back to
 * GameState.CurrentVehicle and rebuild the panels. The factorial table, the Bernstein basis and
 * Bezier2D evaluate a Bezier curve from a control polygon.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Threading;

public class DataLoggerScreen : MonoBehaviour {
	
	/// <summary>
	/// Holds 0! through 32! as doubles; filled by CreateFactorialTable from the constructor and
	/// read only through factorial.
	/// </summary>
	private double[] FactorialLookup;
	
	public WMG_Axis_Graph graph;
	public WMG_Series slip, lockup, throttle;
	
	public GameObject slipGraphHolder;
	public GameObject clutchGraphHolder;
	
	public GameObject noData;
	
	/// <summary>
	/// Start sets this only while it is empty, so the first instance to start keeps it.
	/// </summary>
	public static DataLoggerScreen Instance;
	
	public GameObject timerModifier;
	public GameObject changeTimer;
	
	public TuningSlider changeTimerLockup;
	public TuningSlider changeTimerTiming;
	
	public int changingTimerNumber;
	
	public TuneScreen tuneScreen;
	
	public TuningSlider[] lockupSliders;
	
	public WMG_Axis_Graph clutchSetupGraph;
	public WMG_Series clutchTimers;
	
	/// <summary>
	/// Point lists for the graphs; each rebuild replaces a list with a new one, and FixedUpdate
	/// hands it to its series.
	/// </summary>
	WMG_List<Vector2> graphValuesSlip = new WMG_List<Vector2>();
	WMG_List<Vector2> graphValuesLockup = new WMG_List<Vector2>();
	WMG_List<Vector2> graphValuesThrottle = new WMG_List<Vector2>();
	WMG_List<Vector2> graphValuesClutchTimers = new WMG_List<Vector2>();
	
	public GameObject timerModificationPanel;
	public GameObject timersPanel;
	
	/**
	 * I think the graph requires at least one frame before it will update, if you call SetData and
	 * ToggleClutchLockup script on the same frame.
	 **/
	bool showResultsNextFrame = false;
	int showResultsFrameTarget = 0;
	
	/// <summary>
	/// Time values from the first column of each log line, one per plotted point; FixedUpdate shows
	/// at most about 20 of them as axis labels.
	/// </summary>
	List<float> xLabels = new List<float>();
	List<float> xLabelsLockup = new List<float>();
	
	public int smoothPointCount = 50;
	
	/// <summary>
	/// Panels created by the last LoadClutchTimers call, which destroys them at the start of its
	/// next run.
	/// </summary>
	public GameObject[] currentTimerModifiers = new GameObject[0];
	
	public GameObject clutchTuning;
	
	public UILabel toggleText;
	
	public bool hasData;
	
	/// <summary>
	/// Builds the factorial table when the component object is constructed, so it exists before
	/// Start or any Bezier call.
	/// </summary>
	public DataLoggerScreen(){
		CreateFactorialTable();
	}
	
	// Use this for initialization
	void Start () {
		if(Instance==null){
			Instance = this;
			
		}
		// The log graph is shown only if hasData was already set before Start, for example in the
		// inspector; the assignments keep the flag matching the branch taken.
		if(!hasData){
			graph.gameObject.SetActive(false);
			hasData = false;
		}else{
			hasData = true;
			graph.gameObject.SetActive(true);
		}
		
	}
	
	public int maxRPM;
	/// <summary>
	/// Opens the edit panel for one timer and loads its current lockup and timing into the sliders;
	/// timerNumber must be a valid index into both vehicle arrays and is kept for
	/// DoneModifyingTimer.
	/// </summary>
	public void ModifyClutchTimer(int timerNumber){
		changingTimerNumber = timerNumber;
		timersPanel.SetActive(false);
		changeTimer.SetActive(true);
		changeTimerLockup.Value = GameState.CurrentVehicle.GetClutchLockup()[timerNumber];
		changeTimerTiming.Value = GameState.CurrentVehicle.GetClutchTiming()[timerNumber];
	}
	
	
	public void DoneModifyingTimer(){
		float[] lockup = GameState.CurrentVehicle.GetClutchLockup();
		float[] timings = GameState.CurrentVehicle.GetClutchTiming();
		// Only the edited index is overwritten; the other entries of both arrays are passed back
		// unchanged.
		lockup[changingTimerNumber] = changeTimerLockup.Value;
		timings[changingTimerNumber] = changeTimerTiming.Value;
		GameState.CurrentVehicle.SetClutchData(lockup, timings);
		timersPanel.SetActive(true);
		changeTimer.SetActive(false);
		// Rebuilds the panels and the clutch graph so they show the new values.
		LoadClutchTimers();
	}
	
	/// <summary>
	/// Each entry must hold at least three comma-separated numbers: time, throttle, slip. The x
	/// coordinate is a 1-based sample counter, and the time goes to xLabels; e.g. "0.25,0.8,-0.1"
	/// as the first line gives throttle (1, 0.8), slip (1, -0.1) and label 0.25. A line with fewer
	/// pieces or a non-number throws from the indexer or float.Parse.
	/// </summary>
	public void Populate(List<string> data){
		// The lists are reset before the null check, so a null log leaves the graph with empty
		// data.
		graphValuesLockup = new WMG_List<Vector2>();
		graphValuesSlip = new WMG_List<Vector2>();
		graphValuesThrottle = new WMG_List<Vector2>();
		xLabels = new List<float>();
		
		int index = 0;
		// Null means no log: the graph is hidden and the clutch data is not reloaded.
		if(data==null){
			graph.gameObject.SetActive(false);
			hasData = false;
			return;
		}
		
		hasData = true;
		graph.gameObject.SetActive(true);
		
		foreach(string s in data){
			string[] pieces = s.Split(',');
			index+=1;
			xLabels.Add(float.Parse(pieces[0]));
			graphValuesThrottle.Add(new Vector2(index, float.Parse( pieces[1])));
			graphValuesSlip.Add(new Vector2(index, float.Parse(pieces[2])));
			
		}
		
		Debug.Log ("Data values: "+graphValuesThrottle.Count);
		
		LoadClutchTimers();
		
		// The graph itself is updated later, in FixedUpdate.
		showResultsNextFrame = true;
		showResultsFrameTarget = Time.frameCount + 2;
		
	}
	
	/// <summary>
	/// The loop runs over the timing array while spacing and labels use the lockup array, so both
	/// must hold the same number of entries.
	/// </summary>
	public void LoadClutchTimers(){
		foreach(GameObject g in currentTimerModifiers){
			Destroy(g);
		}
		
		float[] lockupValues = GameState.CurrentVehicle.GetClutchLockup();
		float[] timerValues = GameState.CurrentVehicle.GetClutchTiming();
		
		currentTimerModifiers = new GameObject[timerValues.Length];
		// Spreads the panels over 930 units centred on zero: with 4 timers xIncrement is 232.5 and
		// offset starts at -465 + 116.25 = -348.75, giving centres -348.75, -116.25, 116.25 and
		// 348.75.
		float xIncrement = 930f/lockupValues.Length;
		float offset = (-xIncrement*(lockupValues.Length/2f))+xIncrement/2f;
		
		for(int i=0; i<timerValues.Length;i++){
			GameObject obj = Instantiate(timerModifier) as GameObject;
			// The scale is reset after parenting so each panel keeps unit scale under timersPanel.
			obj.transform.parent = timersPanel.transform;
			obj.transform.localScale = new Vector3(1,1,1);
			obj.transform.localPosition = new Vector3(offset, 0,0);
			obj.GetComponent<ClutchTimerSettings>().lockup.text = lockupValues[i].ToString("0.00");
			obj.GetComponent<ClutchTimerSettings>().timing.text = timerValues[i].ToString("0.00");
			obj.GetComponent<ClutchTimerSettings>().timerNumber = i;
			obj.GetComponent<ClutchTimerSettings>().timerTitle.text = "Timer "+(i+1);
			offset += xIncrement;
			currentTimerModifiers[i] = obj;
		}
		
		RefreshClutchGraph();
		
	}
	
	/// <summary>
	/// Plots each lockup value against its timer index; FixedUpdate uses the timing values as the
	/// x-axis labels.
	/// </summary>
	public void RefreshClutchGraph(){
		graphValuesClutchTimers = new WMG_List<Vector2>();
		float[] lockupValues = GameState.CurrentVehicle.GetClutchLockup();
		float[] timerValues = GameState.CurrentVehicle.GetClutchTiming();
		
		for(int i=0; i<lockupValues.Length; i++){
			graphValuesClutchTimers.Add(new Vector2(i, lockupValues[i]));
		}
		
		Debug.Log("Graph value count: "+graphValuesClutchTimers.Count);
		
		showResultsNextFrame = true;
		showResultsFrameTarget = Time.frameCount + 2;
	}
	
	public void ToggleScreen(){
		// A visible data log view, with or without data, switches to clutch tuning; otherwise the
		// log is shown.
		if(graph.gameObject.activeInHierarchy || noData.activeInHierarchy){
			Debug.Log ("Showing clutch tuning.");
			ShowClutchTuning();
		}else{
			Debug.Log ("Showing data log.");
			ShowDataLog();
		}
		
	}
	
	public void ShowClutchTuning(){
		tuneScreen.HideAll();
		LoadClutchTimers();
		slipGraphHolder.gameObject.SetActive(false);
		noData.SetActive(false);
		
		clutchTuning.SetActive(true);
		clutchGraphHolder.SetActive(true);
		
		tuneScreen.HighlightButton("ClutchSetup");
		
	}
	
	public void ShowDataLog(){
		// Populate sets hasData from the stored log, so the check below reflects the current log.
		Populate(GameState.LastDataLog);
		tuneScreen.HideAll();
		slipGraphHolder.gameObject.SetActive(true);
		
		clutchTuning.SetActive(false);
		clutchGraphHolder.SetActive(false);
		
		tuneScreen.HighlightButton("DataLogger");
		
		if(!hasData){
	   		graph.gameObject.SetActive(false);
			noData.SetActive(true);
			return;
	    }
		
		noData.SetActive(false);
		graph.gameObject.SetActive(true);
		
	}
	
	public void Close(){
		UIController.Instance.HideScreen("DataLogger");
		// When the Play screen is active, closing marks the vehicle's tune as changed.
		if(UIController.Instance.IsScreenActive("Play")){
			GameState.CurrentVehicle.tuneChanged = true;
		}
	}
	
	public long autoFitFrameTarget = 0L;
	
	/// <summary>
	/// Applies graph data left pending by Populate or RefreshClutchGraph. FixedUpdate runs on the
	/// physics timestep, so this can run zero or several times in one rendered frame.
	/// </summary>
	void FixedUpdate () {
		if(showResultsNextFrame) {
			showResultsNextFrame = false;
			
			graph.xAxis.axisLabels.Clear();
			// Keeps about 20 labels: 100 samples give a step of 5 and labels for samples 0, 5, ...
			// 95; under 40 samples the division gives 0 or 1, and every label is kept.
			int skipCount = Mathf.Max(1, xLabels.Count/20);
			for(int i=0; i<xLabels.Count; i+=skipCount){
				graph.xAxis.axisLabels.Add(xLabels[i].ToString("0.00"));
			}
			
			// The slip and throttle graph uses a fixed range of -3 to 3.
			graph.yAxis.AxisMaxValue = 3;
			graph.yAxis.AxisMinValue = -3;
			
			graph.xAxis.AxisNumTicks = graph.xAxis.axisLabels.Count; 
			
			graph.autoUpdateBarAxisValue = !(graph.autoUpdateBarAxisValue);
			
			slip.pointValues = graphValuesSlip;
			
			
			throttle.pointValues = graphValuesThrottle;
			
			
			clutchSetupGraph.xAxis.axisLabels.Clear();
			float[] values = GameState.CurrentVehicle.GetClutchTiming();
			for(int i=0; i<values.Length;i++){
				clutchSetupGraph.xAxis.axisLabels.Add(values[i].ToString("0.00"));
			}
			
			clutchSetupGraph.xAxis.AxisNumTicks = clutchSetupGraph.xAxis.axisLabels.Count;
			clutchSetupGraph.autoFitLabels = false;
			
			clutchTimers.pointValues = graphValuesClutchTimers;
			
			// This multiplies the current maximum, so it grows by 0.1% on each refresh.
			clutchSetupGraph.yAxis.AxisMaxValue = clutchSetupGraph.yAxis.AxisMaxValue*1.001f;
			
			//Schedule the autofit for the next frame (it just seems to work better)
			autoFitFrameTarget = Time.frameCount + 1;
		}
		
		// AutoFit runs once the target frame has passed. It resets the target to 0, which stays
		// below the frame count, so it also runs on each later call until a refresh sets a new
		// target.
		if(autoFitFrameTarget<Time.frameCount){
			AutoFit();
		}
		
	}
	void AutoFit(){
		clutchSetupGraph.autoFitLabels = true;
		autoFitFrameTarget = 0L;
	}
	
	void ClearAndRefresh(){
	}
	
	
	/// <summary>
	/// Copies the elements one by one into a new list; Vector2 is a struct, so the points are
	/// copied by value.
	/// </summary>
	WMG_List<Vector2> CopyList(WMG_List<Vector2> toCopy){
		WMG_List<Vector2> copy = new WMG_List<Vector2>();
		foreach(Vector2 v in toCopy){
			copy.Add(v);
		}
		return copy;
	}
	
	/// <summary>
	/// Valid for n from 0 to 32; any other n throws IndexOutOfRangeException.
	/// </summary>
	private double factorial(int n)
    {
        return FactorialLookup[n];
    }
	
	private void CreateFactorialTable()
    {
        // Entry n is n! for n = 0..32, which limits Bernstein and Bezier2D to degree 32, that is
        // 33 control points.
        double[] lookup = new double[33];
        lookup[0] = 1;
        lookup[1] = 1;
        lookup[2] = 2;
        lookup[3] = 6;
        lookup[4] = 24;
        lookup[5] = 120;
        lookup[6] = 720;
        lookup[7] = 5040;
        lookup[8] = 40320;
        lookup[9] = 362880;
        lookup[10] = 3628800;
        lookup[11] = 39916800;
        lookup[12] = 479001600;
        lookup[13] = 6227020800;
        lookup[14] = 87178291200;
        lookup[15] = 1307674368000;
        lookup[16] = 20922789888000;
        lookup[17] = 355687428096000;
        lookup[18] = 6402373705728000;
        lookup[19] = 121645100408832000;
        lookup[20] = 2432902008176640000;
        lookup[21] = 51090942171709440000.0;
        lookup[22] = 1124000727777607680000.0;
        lookup[23] = 25852016738884976640000.0;
        lookup[24] = 620448401733239439360000.0;
        lookup[25] = 15511210043330985984000000.0;
        lookup[26] = 403291461126605635584000000.0;
        lookup[27] = 10888869450418352160768000000.0;
        lookup[28] = 304888344611713860501504000000.0;
        lookup[29] = 8841761993739701954543616000000.0;
        lookup[30] = 265252859812191058636308480000000.0;
        lookup[31] = 8222838654177922817725562880000000.0;
        lookup[32] = 263130836933693530167218012160000000.0;

        this.FactorialLookup = lookup;
    }
	
	/// <summary> 
	/// Ni is a constant from the Bernstein polynomial
	/// </summary> 
	/// <param name="n">n element of [1,2,3,...] </param> 
	/// <param name="i">i element of [0,1,2,3,...]</param> 
	/// <returns>binomial coefficient of n over i</returns> 
	private double Ni(int n, int i)
    {
        // Computes n!/(i!(n-i)!) from the table, e.g. Ni(4, 2) = 24/(2*2) = 6; it needs 0 <= i <=
        // n <= 32, or the lookup throws.
        double ni;
        double a1 = this.factorial(n);
        double a2 = this.factorial(i);
        double a3 = this.factorial(n - i);
        ni = a1 / (a2 * a3);
        return ni;
    }
	
	/// <summary> 
	/// The Bernstein polynomial of n, i as a function of t
	/// </summary> 
	/// <param name="t">t element of [0.0 .. 1.0]</param> 
	/// <param name="n">n element of [1,2,3...]</param> 
	/// <param name="i">i element of [0,1,2,3,...]</param> 
	private double Bernstein(int n, int i, double t)
    {
        double basis;
        double ti; /* t^i */
        double tni; /* (1 - t)^(n - i) */
 
        // At the endpoints, where t^i or (1-t)^(n-i) would be 0^0, the factor is set to 1
        // directly.
        if (t == 0.0 && i == 0)
            ti = 1.0;
        else
            ti = System.Math.Pow(t, i);
 
        if (n == i && t == 1.0)
            tni = 1.0;
        else
            tni = System.Math.Pow((1 - t), (n - i));
 
        //Bernstein basis
        basis = Ni(n, i) * ti * tni;
        // Example: n = 2, i = 1, t = 0.5 gives 2 * 0.5 * 0.5 = 0.5.
        return basis;
    }
    
    
    
	
    /// <summary> 
    /// 2-D Bezier path. 
    /// </summary> 
    /// <param name="b">The control polygon given by pairs (b[0], b[1]) etc.</param> 
    /// <param name="cpts">Number of points to be found (evaluated along the path with t = 0 ... 1.0).</param> 
    /// <param name="p">The array of calculated points along the path given by (p[0], p[1]) etc.</param>
    public void Bezier2D(double[] b, int cpts, ref double[] p)
    {
        // b holds interleaved x,y pairs, so npts control points give a curve of degree npts-1; p
        // must hold at least 2*cpts values and is filled in the same interleaved order.
        int npts = b.Length / 2;
        int icount, jcount;
        double step, t;
        int i, j;
 
        // Calculate points on curve 
        icount = 0;
        t = 0;
        // With cpts = 3 the step is 0.5 and t takes 0, 0.5 and 1, so the first and last points
        // equal the first and last control points.
        step = (double)1.0 / (cpts - 1);
 
        for (i = 0; i != cpts; i++)
        {
            // Repeated addition of step can leave t just below 1; snapping it to exactly 1 makes
            // the final point land on the last control point.
            if ((1.0 - t) < 5e-6)
                t = 1.0;
 
            jcount = 0;
            // Each output pair is zeroed, then summed from the basis weights times the control
            // coordinates.
            p[icount] = 0.0;
            p[icount + 1] = 0.0;
 
            for (j = 0; j != npts; j++)
            {
                double basis = Bernstein(npts - 1, j, t);
                p[icount] += basis * b[jcount];
                p[icount + 1] += basis * b[jcount + 1];
                jcount = jcount + 2;
            }
 
            icount += 2;
            t += step;
        }
    }
	
}
