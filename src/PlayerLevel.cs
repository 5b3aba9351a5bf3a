// EventMap names two Street thresholds by what they unlock: STREET_CHAMPION (Pro Street
// championship) and ATP_CHAMPION (Semi-Pro Street championship), as RaceEvent checks them.
public enum PlayerLevel
{
    NONE,
    AMATEUR,
    AMATEUR_STREET,
    AMATEUR_STREET_CHAMPION,
    ATP_CHAMPION = AMATEUR_STREET_CHAMPION,
    SEMI_PRO_STREET_CHAMPION,
    STREET_CHAMPION = SEMI_PRO_STREET_CHAMPION,
    PRO_STREET_CHAMPION,
    PRO_MOD_CHAMPION,
    FUNNY_CAR_CHAMPION,
    TOP_FUEL_CHAMPION
}
