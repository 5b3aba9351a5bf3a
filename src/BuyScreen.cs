/*
 * Chooses which membership purchase options the buy screen shows, each time it is enabled.
 */
using UnityEngine;

public class BuyScreen : MonoBehaviour {
	
	public GameObject buyGold;
	public GameObject buySilver;
	public GameObject alreadyGold;
	public GameObject alreadySilver;
	public GameObject buyVIP;
	public GameObject restoreButton;
	
	void OnEnable()
	{
		Refresh ();
		
	}
	
	public void Refresh()
	{
		// The restore button is switched on only in the non-VIP layout.
		if (UIController.Instance.EnableVIP)
		{
			buyGold.SetActive(false);
			buySilver.SetActive(false);
			alreadyGold.SetActive(false);
			alreadySilver.SetActive(false);
			
			buyVIP.SetActive(true);
		}
		else
		{
			buyGold.SetActive(true);
			buySilver.SetActive(true);
			alreadyGold.SetActive(false);
			alreadySilver.SetActive(false);
			
			buyVIP.SetActive(false);
			restoreButton.SetActive(true);
		}

		// Membership overrides the base layout: Gold members see only the already-Gold badge, and
		// Silver members see their badge plus the Gold offer. Both lose the restore button.
		if(GameState.MemberLevel == MemberLevel.Gold)
		{
			buyGold.SetActive(false);
			buySilver.SetActive(false);
			alreadyGold.SetActive(true);
			alreadySilver.SetActive(false);
			
			buyVIP.SetActive(false);
			
			restoreButton.SetActive(false);
		}
		
		if(GameState.MemberLevel == MemberLevel.Silver)
		{
			buyGold.SetActive(true);
			buySilver.SetActive(false);
			alreadyGold.SetActive(false);
			alreadySilver.SetActive(true);
			
			buyVIP.SetActive(false);
			
			restoreButton.SetActive(false);
		}
	}
}
