using UnityEngine;

/// <summary>
/// One upgrade-list entry: a part with its price and stat changes for the current vehicle. Buy
/// charges it (cash, or gold when cash is short or the part is gold only) and installs it; a part
/// already owned is installed without a charge.
/// </summary>
public class DisplayModification : MonoBehaviour, IListItem {
	public UILabel name;
	public UILabel description;
	public UILabel cashCost;
	public UILabel goldCost;
	public UILabel power;
	public UILabel grip;
	public UILabel weight;
	public UILabel strength;
	public UILabel buttonLabel;
	public UITexture image;

	public Modification modification;

	public void IsActive(){
		RefreshState();
	}

	public void SetData(object dataObject){
		if(!(dataObject is Modification)){
			return;
		}
		modification = (Modification)dataObject;

		name.text = modification.name;
		description.text = modification.description;

		int cost = Utility.MemberDiscount(modification.cost);
		// "$0,0" groups thousands, so 2500 shows as "$2,500".
		cashCost.text = modification.goldOnly ? "---" : cost.ToString("$0,0");
		goldCost.text = Utility.CashCostToGoldCost(cost).ToString();

		// Stats are percentages of the car's totals; weight is taken off.
		power.text = Stat(modification.power, "+");
		grip.text = Stat(modification.grip, "+");
		weight.text = Stat(modification.weight, "-");
		strength.text = Stat(modification.strength, "+");

		if(image != null && !string.IsNullOrEmpty(modification.icon)){
			image.mainTexture = (Texture)Resources.Load(modification.icon);
		}

		RefreshState();
	}

	public void Buy(){
		Vehicle vehicle = GameState.CurrentVehicle;
		if(vehicle == null || modification == null){
			return;
		}

		if(vehicle.HasModificationInstalled(modification.id)){
			UIController.Instance.PopMessage("This part is already installed!", true);
			return;
		}

		if(!vehicle.HasModification(modification.id)){
			PurchaseStatus status = Purchase.Item(Utility.MemberDiscount(modification.cost), modification.goldOnly, false);
			if(status == PurchaseStatus.INSUFFICIENT_FUNDS){
				UIController.Instance.BuyGold(true);
				return;
			}
			if(status != PurchaseStatus.SUCCESS){
				UIController.Instance.PopMessage("There was an error :(", true);
				return;
			}
			if(GameState.LoggedIn){
				UIController.Instance.cloudManager.SubmitBalanceSnapshot();
			}
		}

		// Clears the part's group first, so one part per group stays installed; saves the car.
		vehicle.InstallModifications(new int[] { modification.id });
		vehicle.LoadUserData(GameState.CurrentVehicleKey);

		UIController.Instance.RefreshBalances();
		UIController.Instance.PopMessage(modification.name + " installed!", true);
		RefreshState();
	}

	void RefreshState(){
		if(modification == null || GameState.CurrentVehicle == null){
			return;
		}
		buttonLabel.text = GameState.CurrentVehicle.HasModificationInstalled(modification.id) ? "Installed" : GameState.CurrentVehicle.HasModification(modification.id) ? "Install" : "Buy";
	}

	static string Stat(float value, string sign){
		return value == 0f ? "---" : sign + value.ToString("0.#") + "%";
	}
}
