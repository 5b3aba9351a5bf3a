/*
 * Lets the player sell the current vehicle. OnEnable shows the sale value and turns off garage
 * camera sliding. SellCar rejects ineligible vehicles and otherwise opens a yes/no box, and only
 * the yes branch calls SellCarForReal. SellCarForReal credits the cash, removes the vehicle and
 * picks the next owned one. It then deletes the sold car's stored data, reloads the vehicles and
 * hides the panel.
 */
using UnityEngine;

public class ManageGarageScreen : MonoBehaviour
{
    public GameObject garageScreen;
    public UILabel sellCarLabel;

    void OnEnable()
    {
        if (GameState.CurrentVehicle != null)
        {
            // The "$0,0" format adds group separators, so 12500 shows as "$12,500".
            sellCarLabel.text = "Sell current car for: " + GameState.CurrentVehicle.SaleValue().ToString("$0,0");
            UIController.Instance.garageCamera.disableSlide = true;
        }
    }

    public void SellCar()
    {
        // Outlaw-category vehicles can't be sold unless their owner string contains a specific
        // marker.
        if (GameState.CurrentVehicle.category == VehicleCategory.Outlaw && !GameState.CurrentVehicle.owner.Contains("Dravavex"))
        {
            UIController.Instance.PopMessage("You cannot sell Prestige vehicles.", true);
            return;
        }

        EventDelegate yesDelegate = new EventDelegate();
        yesDelegate.Set(this, delegate()
        {
            UIController.Instance.HideYesNoBox();
            SellCarForReal();
        });


        EventDelegate noDelegate = new EventDelegate();
        noDelegate.Set(this, delegate()
        {
            UIController.Instance.HideYesNoBox();
        });

        UIController.Instance.ShowYesNoBox("Yes!", "No Thanks", yesDelegate, noDelegate, null, "Are you sure you want to sell your car? You will get " + GameState.CurrentVehicle.SaleValue().ToString("$0,0") + " for it.");

    }

    public void SellCarForReal()
    {
        // The key is captured first because CurrentVehicleKey is reassigned below, and DeleteKey
        // still needs the sold car's key.
        string soldCarKey = GameState.CurrentVehicleKey;
        GameState.AddCash(GameState.CurrentVehicle.SaleValue());
        GameState.RemoveOwnedVehicle(GameState.CurrentVehicle.key);
        // The first remaining owned vehicle becomes current. With none left, the key becomes null.
        if (GameState.OwnedVehicles.Count > 0)
        {
            GameState.CurrentVehicleKey = GameState.OwnedVehicles[0];
        }
        else
        {
            GameState.CurrentVehicleKey = null;
        }
        DataStore.DeleteKey(soldCarKey);
        UIController.Instance.PopMessage("Vehicle has been sold!", true);
        UIController.Instance.LoadVehicles();
        HideScreen();
    }

    public void HideScreen()
    {     
        garageScreen.SetActive(false);
    }
}
