using UnityEngine;

/// <summary>
/// One row on the slot machine reel, showing the prize it holds.
/// </summary>
public class SlotItem : MonoBehaviour
{
	public SlotItemData itemData;
	public UILabel prizeLabel;
	public GameObject cashIcon;
	public GameObject goldIcon;

	public void Populate(SlotItemData data)
	{
		itemData = data;
		bool cash = data.cashPrize > 0;
		// "0,0" groups thousands, so 10000 shows as "$10,000".
		prizeLabel.text = cash ? "$" + data.cashPrize.ToString("0,0") : data.goldPrize.ToString() + " Gold";
		if (cashIcon != null)
		{
			cashIcon.SetActive(cash);
		}
		if (goldIcon != null)
		{
			goldIcon.SetActive(!cash);
		}
	}
}
