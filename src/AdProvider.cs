/// <summary>
/// Enum with the single member Unity, which is also its default value.
/// </summary>
public enum AdProvider
{
    Unity
}
