/*
 * Runs the vehicle upgrade shop, switching between a main screen and a list of modifications
 * filtered for the current vehicle, and sells three fixed modification bundles. Each bundle can be
 * bought once per vehicle, tracked by a DataStore integer keyed by the vehicle's resourceName plus
 * a bundle suffix. The Apply...Filter methods take no arguments and pass a type and subtype into
 * ApplyFilter. ApplyFilter scans the static Modification.Modifications table and hands the matches
 * to the ItemList.
 */
using UnityEngine;
using System.Collections;

public class UpgradeListHandler : MonoBehaviour {
	
	public ItemList list;
	public GameObject panelPrefab;
	public GameObject mainScreen;
	public GameObject bundles;
	public GameObject styleSubMenu;
	/// <summary>
	/// Set by the first instance to run Start; later instances leave it unchanged.
	/// </summary>
	public static UpgradeListHandler Instance;

    public UILabel beginnerCashCost;
    public UILabel beginnerGoldCost;

    public UILabel dabblerCashCost;
    public UILabel dabblerGoldCost;

    public UILabel proCashCost;
    public UILabel proGoldCost;
	
	private Hashtable cache = new Hashtable();
	
	// Use this for initialization
	void Start () {
		if(Instance == null)
		{
			Instance = this;
		}
		// Builds the engine list once, then BackToMain hides the list behind the main screen, so
		// the shop opens on its main screen.
		ApplyFilter(ModificationType.ENGINE, ModificationType.NONE);
		BackToMain();
	}

    void OnEnable()
    {
    }

    /// <summary>
    /// Flow shared by all three bundle purchases. Reject the purchase if this vehicle's flag is
    /// already 1, then charge the discounted price. On SUCCESS, install the listed modification
    /// ids, reload the vehicle's saved data, confirm, and only then set the flag to 1.
    /// </summary>
    public void PurchaseBeginner()
    {
        if(DataStore.GetInt(GameState.CurrentVehicle.resourceName + "_BundleBeginner", 0) == 1)
        {
            UIController.Instance.PopMessage("You already purchased this bundle for this vehicle!", true);
            return;
        }

        // The listed price goes through Utility.MemberDiscount before Purchase.Item receives it.
        PurchaseStatus status = Purchase.Item(Utility.MemberDiscount(9600));

        if (status == PurchaseStatus.SUCCESS)
        {
            int[] mods = new int[] { 0, 4, 8, 24, 43, 53 };
            GameState.CurrentVehicle.InstallModifications(mods);
            GameState.CurrentVehicle.LoadUserData(GameState.CurrentVehicleKey);
            UIController.Instance.PopMessage("Bundle installed!", true);
            // The flag is written only on the success path, so an insufficient-funds or error
            // result never blocks a later attempt.
            DataStore.SetInt(GameState.CurrentVehicle.resourceName + "_BundleBeginner", 1);
        }
        else if (status == PurchaseStatus.INSUFFICIENT_FUNDS)
        {
            // Insufficient funds calls UIController.BuyGold instead of showing the error message.
            UIController.Instance.BuyGold(true);
		}
		else
        {
            UIController.Instance.PopMessage("There was an error :(", true);
		}
    }

    /// <summary>
    /// Same flow as PurchaseBeginner, using the _BundleDabbler flag, its own price and ten
    /// modification ids.
    /// </summary>
    public void PurchaseDabbler()
    {
        if (DataStore.GetInt(GameState.CurrentVehicle.resourceName + "_BundleDabbler", 0) == 1)
        {
            UIController.Instance.PopMessage("You already purchased this bundle for this vehicle!", true);
            return;
        }

        PurchaseStatus status = Purchase.Item(Utility.MemberDiscount(17200));

        if (status == PurchaseStatus.SUCCESS)
        {
            int[] mods = new int[] { 1, 9, 12, 16, 20, 29, 44, 49, 52, 53 };
            GameState.CurrentVehicle.InstallModifications(mods);
            GameState.CurrentVehicle.LoadUserData(GameState.CurrentVehicleKey);
            UIController.Instance.PopMessage("Bundle installed!", true);
            DataStore.SetInt(GameState.CurrentVehicle.resourceName + "_BundleDabbler", 1);
        }
        else if (status == PurchaseStatus.INSUFFICIENT_FUNDS)
        {
            UIController.Instance.BuyGold(true);
		}
		else
        {
            UIController.Instance.PopMessage("There was an error :(", true);
		}
    }

    /// <summary>
    /// Same flow again, using the _BundlePro flag and twelve modification ids.
    /// </summary>
    public void PurchasePro()
    {
        if (DataStore.GetInt(GameState.CurrentVehicle.resourceName + "_BundlePro", 0) == 1)
        {
            UIController.Instance.PopMessage("You already purchased this bundle for this vehicle!", true);
            return;
        }

        PurchaseStatus status = Purchase.Item(Utility.MemberDiscount(33000));

        if (status == PurchaseStatus.SUCCESS)
        {
            int[] mods = new int[] { 3, 17, 7, 20, 34, 45, 48, 49, 50, 51, 52, 53 };
            GameState.CurrentVehicle.InstallModifications(mods);
            GameState.CurrentVehicle.LoadUserData(GameState.CurrentVehicleKey);
            UIController.Instance.PopMessage("Bundle installed!", true);
            DataStore.SetInt(GameState.CurrentVehicle.resourceName + "_BundlePro", 1);
        }
        else if (status == PurchaseStatus.INSUFFICIENT_FUNDS)
        {
            UIController.Instance.BuyGold(true);
        }
        else
        {
            UIController.Instance.PopMessage("There was an error :(", true);
        }
    }

    public void ShowBundles()
    {
    }

	public void ApplyEngineFilter() {
		ApplyFilter(ModificationType.ENGINE, ModificationType.NONE);
	}
	
	public void ApplyExhaustFilter() {
		ApplyFilter(ModificationType.EXHAUST,  ModificationType.NONE);
	}
	
	public void ApplyForcedInductionFilter() {
		ApplyFilter(ModificationType.FORCEDINDUCTION,  ModificationType.NONE);
	}
	
	public void ApplyChassisFilter() {
		ApplyFilter(ModificationType.CHASSIS,  ModificationType.NONE);
	}
	
	
	public void ApplyAppearanceFilter() {
		ApplyFilter(ModificationType.APPEARANCE,  ModificationType.NONE);
	}
	
	public void ApplyBodyStyleFilter() {
		ApplyFilter(ModificationType.APPEARANCE,  ModificationType.BODY_STYLE);
	}
	
	public void ApplyBodyAccessoriesFilter() {
		ApplyFilter(ModificationType.APPEARANCE,  ModificationType.BODY_ACCESSORIES);
	}
	
	public void ApplyWheelsFilter() {
		ApplyFilter(ModificationType.APPEARANCE,  ModificationType.WHEELS);
	}
	
	public void ApplyWheelColorFilter() {
		ApplyFilter(ModificationType.APPEARANCE,  ModificationType.WHEEL_COLORS);
	}
	
	public void ApplyBeadLockColorFilter() {
		ApplyFilter(ModificationType.APPEARANCE,  ModificationType.BEAD_LOCKS);
	}
	
	public void ShowStyleSubMenu()
	{
	}
	
	public void ApplyTuningFilter()
	{
		ApplyFilter(ModificationType.TUNING,  ModificationType.NONE);
	}
	
	public void ApplyDrivelineFilter()
    {
		ApplyFilter(ModificationType.DRIVELINE, ModificationType.NONE);
	}
	
	/// <summary>
	/// This filter shows modifications of type TIRES.
	/// </summary>
	public void ApplyMiscFilter()
    {
		ApplyFilter(ModificationType.TIRES,  ModificationType.NONE);
	}
	
	/// <summary>
	/// Shows the main screen and hides the modification list; ApplyFilter does the reverse.
	/// </summary>
	public void BackToMain()
	{
		mainScreen.SetActive(true);
		list.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Makes two passes over Modification.Modifications: the first counts matches to size the array
	/// exactly, and the second copies them in. The two tests must stay identical, or the second
	/// pass overruns the array or leaves null slots.
	/// </summary>
	public void ApplyFilter(ModificationType type, bool refresh, ModificationType subType = ModificationType.NONE)
    {
		mainScreen.SetActive(false);
		list.gameObject.SetActive(true);

		int length = 0;

		VehicleCategory vehCategory = VehicleCategory.Any;

		// Only Outlaw and Diesel vehicles take the category branch; every other vehicle category
		// is handled as Any.
		if(GameState.CurrentVehicle.category == VehicleCategory.Outlaw || GameState.CurrentVehicle.category == VehicleCategory.Diesel)
			vehCategory = GameState.CurrentVehicle.category;

		for(int i = 0; i < Modification.Modifications.Length; i++){

			if(vehCategory != VehicleCategory.Any)
			{
				// Category branch: type and subType must match, and the modification's category
				// must equal the vehicle's or its class must be NONE. For example, a Diesel
				// vehicle sees a matching Diesel modification, and also a class-NONE one of any
				// category.
				if(Modification.Modifications[i].type == type && Modification.Modifications[i].subType == subType
				   && (Modification.Modifications[i].vehicleCategory == GameState.CurrentVehicle.category || Modification.Modifications[i].vehicleClass == VehicleClass.NONE))
					length++;
			}
			else
			{
				if(Modification.Modifications[i].type == type && Modification.Modifications[i].subType == subType)
				{
					// Any branch: type and subType must match, the modification's category must be
					// Any, and its class must equal the vehicle's Class, or be NONE when IsNitro
					// returns false. So a vehicle for which IsNitro is true sees only
					// class-matched items here.
					if((Modification.Modifications[i].vehicleClass == GameState.CurrentVehicle.Class || (Modification.Modifications[i].vehicleClass == VehicleClass.NONE && !GameState.CurrentVehicle.IsNitro()))
					   && Modification.Modifications[i].vehicleCategory == VehicleCategory.Any)
							length++;
				}
			}


		}
		
		
		
		Modification[] filter = new Modification[length];
		
		int count = 0;

		for(int i = 0; i < Modification.Modifications.Length; i++){

			if(vehCategory != VehicleCategory.Any)
			{
				if(Modification.Modifications[i].type == type && Modification.Modifications[i].subType == subType
				   && (Modification.Modifications[i].vehicleCategory == GameState.CurrentVehicle.category || Modification.Modifications[i].vehicleClass == VehicleClass.NONE)) {
					filter[count] = Modification.Modifications[i];
					count++;
				}
			}
			else
			{
				if(Modification.Modifications[i].type == type && Modification.Modifications[i].subType == subType) {
					if((Modification.Modifications[i].vehicleClass == GameState.CurrentVehicle.Class || (Modification.Modifications[i].vehicleClass == VehicleClass.NONE && !GameState.CurrentVehicle.IsNitro()))
					   && Modification.Modifications[i].vehicleCategory == VehicleCategory.Any) {
						filter[count] = Modification.Modifications[i];
						count++;
					}
				}
			}


		}

		// Passes the exactly sized match array, panelPrefab and the refresh flag to
		// ItemList.Instantiate.
		list.Instantiate(panelPrefab, filter, refresh);
	}
	
	/// <summary>
	/// Overload used by Start and every wrapper button; it always passes refresh as false.
	/// </summary>
	public void ApplyFilter(ModificationType type, ModificationType subType = ModificationType.NONE)
    {
		ApplyFilter(type, false, subType);
	}
	
	 
	 
}
