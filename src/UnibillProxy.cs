/*
 * Connects the Unibill billing library to the game: it subscribes to Unibill's ready, completion
 * and failure events, starts purchases and restores, and turns each completed transaction into
 * game state and UI changes. Start must run first, because it attaches the handlers and
 * initialises Unibill. Once Unibill reports ready, owned items are restored automatically.
 * Completed items are looked up in Purchase.PurchasableItems, whose int array holds gold at index
 * 0, cash at 1 and a membership tier at 2 (1 silver, 2 gold). Other scripts reach this component
 * through the static Instance.
 */
using UnityEngine;
using Unibill;
using Unibill.Impl;

public class UnibillProxy : MonoBehaviour
{
    /// <summary>
    /// Set by the constructor, so it always points at the most recently constructed proxy.
    /// </summary>
    public static UnibillProxy Instance;

	public UnibillProxy()
	{
		// Assign ourself as the shared instance.
		Instance = this;
	}

	// Use this for initialization
	void Start ()
	{
		// Add event handlers that happen upon the initalization, purchases success, and fails.
		Unibiller.onBillerReady += this.HandleonBillerReady;
		Unibiller.onPurchaseCompleteEvent += this.HandleonPurchaseCompleteEvent;
		Unibiller.onPurchaseFailed += this.HandleonPurchaseFailed;

		// Initialise Unibill.
		Unibiller.Initialise( null );
	}

	private void HandleonPurchaseCancelled( PurchasableItem obj )
	{
		UIController.Instance.PurchaseCancelled();
	}

	private void HandleonPurchaseFailed( PurchaseFailedEvent obj )
	{
		// Only the UI is told; no game state is rolled back, so boughtSomething set by
		// PurchaseItem stays true.
		UIController.Instance.PurchaseFailed();
	}

	public void PurchaseItem( string itemID )
	{
		// This is set before the outcome is known, so it stays true even if the purchase fails.
		GameState.boughtSomething = true;

		Debug.Log( "Purchasing: " + itemID );

		UIController.Instance.PurchaseStart();

		// The outcome arrives later through HandleonPurchaseCompleteEvent or
		// HandleonPurchaseFailed, not as a return value.
		Unibiller.initiatePurchase( itemID, string.Empty );
	}

    public void RestorePurchases()
    {
		Unibiller.restoreTransactions();
    }

	private void HandleonPurchaseCompleteEvent( PurchaseEvent obj )
	{
        // Restored transactions only reapply membership and never grant gold or cash again.
        if (obj.IsNewPurchase == false) // Restore
        {
            Debug.Log("Restoring purchase: " + obj.PurchasedItem.Id);

            if (Purchase.PurchasableItems.Contains(obj.PurchasedItem.Id))
            {
                int[] purchaseData = (int[])Purchase.PurchasableItems[obj.PurchasedItem.Id];

                // Silver
                if (purchaseData[2] == 1 && !GameState.IsMember)
                {
                    // This branch runs only for non-members, so restoring a silver item never
                    // downgrades an existing gold member.
                    Debug.Log("Membership Restore! Silver!");
                    GameState.IsMember = true;
                    GameState.MemberLevel = MemberLevel.Silver;
                    UIController.Instance.PurchaseSucceeded("Thank you for becoming a member and supporting Pro Series!\n\nYou're the best!");
                    UIController.Instance.HideMemberPrompt();
                }
                // Gold
                else if (purchaseData[2] == 2 && GameState.MemberLevel != MemberLevel.Gold)
                {
                    // A gold restore runs unless the player is already gold, which upgrades a
                    // silver member.
                    Debug.Log("Membership Restore! Gold!");
                    GameState.IsMember = true;
                    GameState.MemberLevel = MemberLevel.Gold;
                    UIController.Instance.PurchaseSucceeded("Thank you for becoming a member and supporting Pro Series!\n\nYou're the best!");
                    UIController.Instance.HideMemberPrompt();
                }
            }

            UIController.Instance.HideWaiting();
            return;
        }

		Debug.Log( "Purchase complete!" );

		if( Purchase.PurchasableItems.Contains(obj.PurchasedItem.Id) )
		{
			// Prestige items skip the currency table entirely and are handed to the UI by id.
			if (obj.PurchasedItem.Id.Contains("prestige"))
			{
				UIController.Instance.BuyPrestigeVehicleComplete(obj.PurchasedItem.Id);
			}
			else
			{
				int[] purchaseData = (int[]) Purchase.PurchasableItems[ obj.PurchasedItem.Id ];
                
                // Silver
                if(purchaseData[2] == 1)
                {
                    Debug.Log("Membership Purchase! Silver!");
                    GameState.IsMember = true;
                    GameState.MemberLevel = MemberLevel.Silver;
                    UIController.Instance.HideMemberPrompt();
                    // The "amb" key limits the bonus gold and thank-you message to the first
                    // membership bought; every tier sets it, so a later upgrade grants no gold.
                    if (DataStore.GetString("amb", string.Empty) == string.Empty)
                    {
                        GameState.AddGold(purchaseData[0]);
                        UIController.Instance.PurchaseSucceeded("Thank you for becoming a member and supporting Pro Series!\n\nYou're the best!");
                    }
                    DataStore.SetString("amb", "1");
                }
                // VIP
                else if (purchaseData[2] == 2 && obj.PurchasedItem.Id.Contains("vipmembership"))
                {
                    // This branch must come before the generic tier 2 branch, since VIP items also
                    // have tier 2 and would otherwise never get an expiration.
                    Debug.Log("VIP Purchase!");
                    GameState.IsMember = true;
                    GameState.MemberLevel = MemberLevel.Gold;
                    GameState.VIPExpiration = System.DateTime.Now.AddMinutes(5).Ticks;
                    UIController.Instance.HideMemberPrompt();
                    if (DataStore.GetString("amb", string.Empty) == string.Empty)
                    {
                        GameState.AddGold(purchaseData[0]);
                        UIController.Instance.PurchaseSucceeded("Thank you for becoming a member and supporting Pro Series!\n\nYou're the best!");
                    }
                    DataStore.SetString("amb", "1");
                }
                // Gold
                else if (purchaseData[2] == 2)
                {
                    Debug.Log("Membership Purchase! Gold!");
                    GameState.IsMember = true;
                    GameState.MemberLevel = MemberLevel.Gold;
                    UIController.Instance.HideMemberPrompt();
                    if (DataStore.GetString("amb", string.Empty) == string.Empty)
                    {
                        GameState.AddGold(purchaseData[0]);
                        UIController.Instance.PurchaseSucceeded("Thank you for becoming a member and supporting Pro Series!\n\nYou're the best!");
                    }
                    DataStore.SetString("amb", "1");
                }
                else
                {
                    // For example, an entry of {100, 500, 0} adds 100 gold and 500 cash.
                    GameState.AddGold(purchaseData[0]);
                    GameState.AddCash(purchaseData[1]);
                    UIController.Instance.PurchaseSucceeded(null);
                }
			}
            // Ads are turned off for every listed item, prestige vehicles included.
            GameState.EnableAds = false;
		}
		else
		{
			Debug.Log( "Item was not in list: " + obj.PurchasedItem.Id );
		}

		// Reached for unlisted items too, so the waiting indicator is always cleared.
		UIController.Instance.HideWaiting();
	}

	private void HandleonBillerReady( UnibillState obj )
	{
		if( obj == UnibillState.CRITICAL_ERROR )
		{
			Debug.Log( "Unibill error: " + Unibiller.Errors );
		}
		else
		{
			Debug.Log( "Unibill is ready!" );
			// Owned items come back through HandleonPurchaseCompleteEvent with IsNewPurchase
			// false.
			RestorePurchases();
		}
    }
}
