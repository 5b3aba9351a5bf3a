/// <summary>
/// Four values, Boost to Fuel, numbered 0 to 3 in order.
/// </summary>
public enum CurveToControl
{
    Boost,
    Nitrous,
    Timing,
    Fuel
}
