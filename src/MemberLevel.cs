/// <summary>
/// Regular is 0 and so the default value; None is 1.
/// </summary>
public enum MemberLevel
{
    Regular,
    None,
    Silver,
    Gold
}
