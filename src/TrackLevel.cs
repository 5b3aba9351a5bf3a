/// <summary>
/// STREET is 0 and the default; COUNTY, STATE and PRO are 1 to 3.
/// </summary>
public enum TrackLevel
{
    STREET,
    COUNTY,
    STATE,
    PRO
}
