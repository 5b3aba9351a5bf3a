/// <summary>
/// Any is 0 and the default; seven values follow, up to TopFuel at 7.
/// </summary>
public enum VehicleCategory
{
    Any,
    ModernStreet,
    RetroStreet,
    Diesel,
    Outlaw,
    ProMod,
    FunnyCar,
    TopFuel
}
