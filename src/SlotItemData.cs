/// <summary>
/// One slot machine prize. SlotMachine pays cash when cashPrize is set, else gold.
/// </summary>
public class SlotItemData
{
	public int cashPrize;
	public int goldPrize;

	public SlotItemData(int cashPrize, int goldPrize, int spinPrize)
	{
		this.cashPrize = cashPrize;
		this.goldPrize = goldPrize;
	}
}
