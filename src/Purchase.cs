/*
 * Spends in-game currency. Item checks the player's cash and gold balances in GameState and
 * deducts the price, converting a cash price to gold through Utility.CashCostToGoldCost when gold
 * is used. The overloads all lead into Item with a PaymentType, which does the balance check and
 * the spending. ItemForGold skips the conversion and spends gold directly. A static table maps
 * store product ids to three-integer arrays, and IAP logs a product id and reports completion.
 */
using System.Collections;
using UnityEngine;
public class Purchase
{
    /// <summary>
    /// Each product id maps to three integers: the first equals the gold amount where the id names
    /// one, the second the cash amount, and the third is non-zero for only a few ids.
    /// </summary>
    public static Hashtable PurchasableItems;
    static Purchase()
    {
        Purchase.PurchasableItems = new Hashtable();
        Purchase.PurchasableItems["com.rendavo.proseries.50goldb"] = new int[]
        {
            50,
            0,
            0
        };
        Purchase.PurchasableItems["com.rendavo.proseries.100gold"] = new int[]
        {
            100,
            0,
            0
        };
        Purchase.PurchasableItems["com.rendavo.proseries.250gold"] = new int[]
        {
            250,
            0,
            0
        };
        Purchase.PurchasableItems["com.rendavo.proseries.500gold"] = new int[]
        {
            500,
            0,
            0
        };
        Purchase.PurchasableItems["com.rendavo.proseries.750gold"] = new int[]
        {
            750,
            0,
            0
        };
        Purchase.PurchasableItems["com.rendavo.proseries.5000cash"] = new int[]
        {
            0,
            5000,
            0
        };
        Purchase.PurchasableItems["com.rendavo.proseries.silvermembership"] = new int[]
        {
            100,
            0,
            1
        };
        Purchase.PurchasableItems["com.rendavo.proseries.goldmembership"] = new int[]
        {
            400,
            0,
            2
        };
        Purchase.PurchasableItems["com.rendavo.proseries.tip"] = new int[]
        {
            0,
            0,
            0
        };
        Purchase.PurchasableItems["com.rendavo.proseries.4000gold"] = new int[]
        {
            4000,
            0,
            0
        };
        Purchase.PurchasableItems["com.rendavo.proseries.10000gold"] = new int[]
        {
            10000,
            0,
            0
        };
        Purchase.PurchasableItems["com.rendavo.proseries.prestigedriverone"] = new int[]
        {
            0,
            0,
            2
        };
        Purchase.PurchasableItems["com.rendavo.proseries.prestigedrivertwo"] = new int[]
        {
            0,
            0,
            0
        };
        Purchase.PurchasableItems["com.rendavo.proseries.prestigedriverthree"] = new int[]
        {
            0,
            0,
            0
        };
        Purchase.PurchasableItems["com.rendavo.proseries.prestigedriverfour"] = new int[]
        {
            0,
            0,
            0
        };
    }
    public Purchase()
    {
    }
    /// <summary>
    /// Logs the id and always returns COMPLETE without changing any balance.
    /// </summary>
    public static PurchaseStatus IAP(string id)
    {
        Debug.Log("IAP Purchase: " + id);
        return PurchaseStatus.COMPLETE;
    }
    /// <summary>
    /// Pays with cash when the cash balance covers cashCost and goldOnly is false. Otherwise it
    /// pays with gold if the gold balance covers the converted cost, and if not it returns
    /// INSUFFICIENT_FUNDS without spending anything.
    /// </summary>
    public static PurchaseStatus Item(int cashCost, bool goldOnly, bool isVehicle = false)
    {
        int goldCost = Utility.CashCostToGoldCost(cashCost, isVehicle);
        Debug.Log("Gold cost: " + goldCost);
        if (GameState.Cash >= cashCost && !goldOnly)
        {
            return Purchase.Item(cashCost, PaymentType.CASH, false);
        }
        if (GameState.Gold >= goldCost)
        {
            return Purchase.Item(cashCost, PaymentType.GOLD, true);
        }
        return PurchaseStatus.INSUFFICIENT_FUNDS;
    }
    /// <summary>
    /// Cash-first purchase for an item that is not a vehicle.
    /// </summary>
    public static PurchaseStatus Item(int cashCost)
    {
        return Purchase.Item(cashCost, false, false);
    }
    /// <summary>
    /// Spends a price already given in gold; a balance equal to the cost is enough.
    /// </summary>
    public static PurchaseStatus ItemForGold(int goldCost)
    {
        if (goldCost > GameState.Gold)
        {
            return PurchaseStatus.INSUFFICIENT_FUNDS;
        }
        GameState.SpendGold(goldCost);
        return PurchaseStatus.COMPLETE;
    }
    /// <summary>
    /// Checks the chosen balance against the price and spends only when it is enough; payment types
    /// other than CASH and GOLD return ERROR. The gold price is worked out up front but used only
    /// on the gold path.
    /// </summary>
    public static PurchaseStatus Item(int cashCost, PaymentType paymentType, bool isVehicle = false)
    {
        int goldCost = Utility.CashCostToGoldCost(cashCost, isVehicle);
        Debug.Log("Cash Balance: " + GameState.Cash);
        Debug.Log("Gold Balance: " + GameState.Gold);
        if (paymentType == PaymentType.CASH)
        {
            if (cashCost > GameState.Cash)
            {
                return PurchaseStatus.INSUFFICIENT_FUNDS;
            }
            GameState.SpendCash(cashCost);
            return PurchaseStatus.COMPLETE;
        }
        else
        {
            if (paymentType != PaymentType.GOLD)
            {
                return PurchaseStatus.ERROR;
            }
            if (goldCost > GameState.Gold)
            {
                return PurchaseStatus.INSUFFICIENT_FUNDS;
            }
            GameState.SpendGold(goldCost);
            return PurchaseStatus.COMPLETE;
        }
    }
}
