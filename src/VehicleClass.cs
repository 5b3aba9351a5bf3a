/// <summary>
/// Street is 0 and the default; None is 5, and NONE is the same value under a second name.
/// </summary>
public enum VehicleClass
{
    Street,
    ProMod,
    Outlaw,
    FunnyCar,
    TopFuel,
    None,
    NONE = None
}
