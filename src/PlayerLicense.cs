/// <summary>
/// Eight values, from NONE (0, the default) to OUTLAW (7).
/// </summary>
public enum PlayerLicense
{
    NONE,
    AMATUER_STREET,
    SEMI_PRO_STREET,
    PRO_STREET,
    PRO_MOD,
    PRO_FUNNY_CAR,
    PRO_TOP_FUEL,
    OUTLAW
}
