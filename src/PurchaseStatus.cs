/// <summary>
/// OK, SUCCESS and Success all equal COMPLETE (0); ERROR is 1 and INSUFFICIENT_FUNDS is 2.
/// </summary>
public enum PurchaseStatus
{
    COMPLETE,
    OK = COMPLETE,
    SUCCESS = COMPLETE,
    Success = COMPLETE,
    ERROR,
    INSUFFICIENT_FUNDS
}
