/// <summary>
/// Three values; FULL, being 0, is the default.
/// </summary>
public enum TreeType
{
    FULL,
    PRO,
    INSTANT
}
