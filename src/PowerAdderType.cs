/// <summary>
/// None is 0 and the default; Blower to Centrifugal are 1 to 4.
/// </summary>
public enum PowerAdderType
{
    None,
    Blower,
    Nitrous,
    Turbo,
    Centrifugal
}
