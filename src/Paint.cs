/// <summary>
/// Three values; NORMAL, being 0, is what an unset field holds.
/// </summary>
public enum Paint
{
    NORMAL,
    MATTE,
    CHROME
}
