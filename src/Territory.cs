/// <summary>
/// NONE is 0 and the default; four more values follow, numbered 1 to 4.
/// </summary>
public enum Territory
{
    NONE,
    NORTH,
    SOUTH,
    EAST,
    WEST
}
