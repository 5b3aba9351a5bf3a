// Stand-in for the Graph Maker charting asset: only the members the game's scripts call.
// The graph is a renderer; here it only holds the data it would draw.
using System.Collections.Generic;
using UnityEngine;

public class WMG_List<T> : List<T>
{
}

public class WMG_Axis
{
    public float AxisMinValue;
    public float AxisMaxValue = 100f;
    public int AxisNumTicks = 5;
    public WMG_List<string> axisLabels = new WMG_List<string>();
}

public class WMG_Axis_Graph : MonoBehaviour
{
    public WMG_Axis xAxis = new WMG_Axis();
    public WMG_Axis yAxis = new WMG_Axis();
    public bool autoFitLabels;
    public bool autoUpdateBarAxisValue;
}

public class WMG_Series : MonoBehaviour
{
    public WMG_List<Vector2> pointValues = new WMG_List<Vector2>();
}
