/// <summary>
/// Two values: CASH is 0 and the default, and GOLD is 1.
/// </summary>
public enum PaymentType
{
    CASH,
    GOLD
}
