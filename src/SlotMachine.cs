/*
 * Runs a one-row prize reel: Spin spends a token, fills a column of prize rows at random and
 * starts them falling, and Update then moves the reel in two phases. While spinning, rows drop at
 * a speed that starts to decay after a random time, and rows that leave the bottom are refilled
 * and moved back to the top. Once slow enough, the snap phase slides the row nearest startPosition
 * onto it, and SpinComplete pays that row's prize and starts the arrow flash. The spinning and
 * snapClosest flags hold the phase, and Spin and Close refuse to act while either is set.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

public class SlotMachine : MonoBehaviour
{
	
	/// <summary>
	/// Parallel to slotItemScripts: entry i of each refers to the same row, and both lists grow
	/// together only in MakeItems.
	/// </summary>
	public List<GameObject> items = new List<GameObject>();
	public List<SlotItem> slotItemScripts = new List<SlotItem>();
	public List<SlotItemData> slotItemData = new List<SlotItemData>();

	public GameObject itemPrefab;

	public UIPanel gamePanel;
	public UILabel spinBalanceLabel;
	public GameObject itemPanel;

	/// <summary>
	/// The y position a row must reach to be the winning row; rowSpacing is the vertical gap
	/// between rows, and itemBuffer is how many rows exist.
	/// </summary>
	public int startPosition = -33;
	public int rowSpacing = 250;
	public int itemBuffer = 5;
	public float maxSpinTime = 10f;
	public float minSpinTime = 3f;
	public int snapMaxSpeed = 20;
	public float snapCurrentSpeed = 20;
	public int verticalMaxSpeed = 1;
	public float verticalCurrentSpeed = 1;
	public float currentSpinTime;

	float startSpinTime;

	public bool spinning;
	public bool snapClosest;
	public bool arrowFlashing;
	public float arrowFlashStartTime;

	public GameObject hint;

	public UITexture arrow1,arrow2;

	public Color standardArrowColor = Color.red;
	public Color flashArrowColor = Color.yellow;
	public float arrowFlashDuration = 3;
	public int arrowFlashFrameDelay = 20;

	public SlotItemData itemWon;
	public int firstItemIndex;

	/// <summary>
	/// Shows the item panel again, which Spin hides when the player is out of tokens, and refreshes
	/// the token count.
	/// </summary>
	void OnEnable()
	{
		itemPanel.SetActive(true);
		spinBalanceLabel.text = GameState.SpinTokens.ToString();
	}

	void Start ()
	{

		// Fills a default pool only when none was set in the inspector. Spin draws uniformly by
		// index, so repeated entries are weights: the 1000 value appears 4 times in these 20
		// entries, a 1 in 5 chance for each row draw.
		if ( slotItemData.Count == 0)
		{
			slotItemData.Add(new SlotItemData(1000,0,0));
			slotItemData.Add(new SlotItemData(2000,0,0));
			slotItemData.Add(new SlotItemData(2000,0,0));
			slotItemData.Add(new SlotItemData(500,0,0));
			slotItemData.Add(new SlotItemData(500,0,0));
			slotItemData.Add(new SlotItemData(2000,0,0));
			slotItemData.Add(new SlotItemData(1000,0,0));
			slotItemData.Add(new SlotItemData(1000,0,0));
			slotItemData.Add(new SlotItemData(3000,0,0));
			slotItemData.Add(new SlotItemData(4000,0,0));
			slotItemData.Add(new SlotItemData(5000,0,0));
			slotItemData.Add(new SlotItemData(10000,0,0));
			slotItemData.Add(new SlotItemData(1000,0,0));

			//gold prizes
			slotItemData.Add(new SlotItemData(0,5,0));
			slotItemData.Add(new SlotItemData(0,10,0));
			slotItemData.Add(new SlotItemData(0,12,0));
			slotItemData.Add(new SlotItemData(0,14,0));
			slotItemData.Add(new SlotItemData(0,16,0));
			slotItemData.Add(new SlotItemData(0,18,0));
			slotItemData.Add(new SlotItemData(0,20,0));

		}
	}

	/// <summary>
	/// Tops the reel up to itemBuffer rows, each placed rowSpacing above the previous one; Spin
	/// lays them out again at once, so these first positions are only temporary.
	/// </summary>
	void MakeItems()
	{
		if ( items.Count < itemBuffer)
		{
			while (items.Count < itemBuffer)
			{
				var newItem = (GameObject)Instantiate(itemPrefab);
				newItem.transform.parent = gamePanel.transform;
				if ( items.Count > 0)
					newItem.transform.localPosition = new Vector3(0,items[items.Count-1].transform.localPosition.y+rowSpacing,0);
				else
					newItem.transform.localPosition = new Vector3(0,startPosition+rowSpacing,0);
				items.Add(newItem);
				slotItemScripts.Add(newItem.GetComponent<SlotItem>());
			}
		}

	}

	public void BuySpins()
	{
		// On OK this grants one token and refreshes the dialog state; on INSUFFICIENT_FUNDS it
		// opens the gold purchase and closes the machine; any other status does nothing.
		var status = Purchase.Item(Utility.MemberDiscount(10000),false,false);
		if ( status == PurchaseStatus.OK)
		{
			if ( GameState.LoggedIn)
			{
				UIController.Instance.cloudManager.SubmitBalanceSnapshot();
			}
			GameState.AddSpinTokens(1);
			itemPanel.SetActive(true);
			spinBalanceLabel.text = GameState.SpinTokens.ToString();
			UIController.Instance.HideYesNoBox();
		}
		else if ( status == PurchaseStatus.INSUFFICIENT_FUNDS)
		{
			UIController.Instance.BuyGold(true);
			Close ();
		}
	}

	public void Close()
	{
		// Hiding the object mid-spin would stop Update, so SpinComplete would never run and no
		// prize would be paid.
		if ( spinning || snapClosest)
			return;
		UIController.Instance.HideYesNoBox();
		this.gameObject.SetActive(false);
	}

	public void Spin()
	{
		if ( spinning || snapClosest)
			return;

		// With no tokens, offers a purchase through the yes/no box and hides the reel panel
		// instead of spinning.
		if ( GameState.SpinTokens <= 0)
		{

			var noAction = new EventDelegate();
			noAction.Set(this,()=>{Close();});

			var buyAction = new EventDelegate();
			buyAction.Set(this,()=>{BuySpins();});
			
			UIController.Instance.ShowYesNoBox("Buy Now","No Thanks",buyAction,noAction, null, "You are out of spins! You can buy an extra for $10,000.");

			itemPanel.SetActive(false);

			return;
		}

		GameState.RemoveSpinTokens(1);

		MakeItems();
		// Cleared so the snap phase picks up the new winning row on its first frame.
		itemWon = null;


		int itemCount = 0;

		for( int i = 0;i < items.Count; i++)
		{
			var item = items[i];

			var slot = slotItemScripts[i];
			// Random.Range with int bounds excludes the upper bound, so any pool index from 0 to
			// Count-1 can be drawn.
			SlotItemData data = slotItemData[UnityEngine.Random.Range(0,slotItemData.Count)];
			slot.Populate(data);
			
			item.transform.parent = gamePanel.transform;
			item.transform.localScale = new Vector3(1,1,1);
			// Rows go upward from startPosition in index order; with the defaults -33 and 250 and
			// five rows they sit at -33, 217, 467, 717 and 967.
			if (itemCount == 0)
				item.transform.localPosition = new Vector3(0,startPosition,0);
			else
				item.transform.localPosition = new Vector3(0,items[itemCount-1].transform.localPosition.y+rowSpacing,0);

			itemCount ++;
		}


		hint.SetActive(false);
		startSpinTime = Time.time;
		verticalCurrentSpeed = verticalMaxSpeed;
		currentSpinTime = UnityEngine.Random.Range(minSpinTime, maxSpinTime);
		snapCurrentSpeed = snapMaxSpeed;
		spinning = true;
		arrowFlashStartTime = 0;
		arrowFlashing = false;
		spinBalanceLabel.text = GameState.SpinTokens.ToString();
	}

	/// <summary>
	/// Pays at most one prize: cash when cashPrize is positive, otherwise gold when goldPrize is
	/// positive.
	/// </summary>
	private void SpinComplete()
	{
		arrowFlashStartTime = Time.time;
		arrowFlashing = true;

		if( itemWon.cashPrize > 0)
		{
			GameState.AddCash(itemWon.cashPrize);
		}
		else if ( itemWon.goldPrize > 0)
		{
			GameState.AddGold(itemWon.goldPrize);
		}

		UIController.Instance.Flash(true);
	}

	void Update()
	{
		// Switches both arrows between the two colours on every frame until arrowFlashDuration
		// seconds have passed, then leaves them on the standard colour.
		if (arrowFlashing)
		{
			if ( Time.time - arrowFlashStartTime > arrowFlashDuration){
				arrowFlashing = false;
				arrow1.color = standardArrowColor;
				arrow2.color = standardArrowColor;
			}
			else if (  arrow1.color == standardArrowColor)
			{
				arrow1.color = flashArrowColor;
				arrow2.color = flashArrowColor;
			}
			else
			{
				arrow1.color = standardArrowColor;
				arrow2.color = standardArrowColor;
			}
		}

		if ( snapClosest )
		{
			GameObject snapTarget = null;
			// Picks the row whose y is nearest startPosition; on a tie the earlier row in the list
			// is kept, because the comparison is strict.
			foreach (var item in items)
			{
				if ( snapTarget == null)
					snapTarget = item;
				else if ( Mathf.Abs(snapTarget.transform.localPosition.y-startPosition) > Mathf.Abs(item.transform.localPosition.y-startPosition))
					snapTarget = item;
			}

			// The winner is fixed on the first snap frame and kept on later frames; Spin resets it
			// to null.
			if ( itemWon == null)
				itemWon = snapTarget.GetComponent<SlotItem>().itemData;

			int direction = 1;

			// A positive distance means the target is above startPosition, so direction 1 moves
			// every row down; a negative distance moves them up.
			float snapDistance = snapTarget.transform.localPosition.y-startPosition;
			if ( snapDistance < 0)
				direction = -1;

			// The speed is applied per frame, not scaled by deltaTime, and it decays only slightly
			// each frame, by a fraction of deltaTime*0.01.
			snapCurrentSpeed = Mathf.Lerp(snapCurrentSpeed,0,Time.deltaTime*0.01f);
			for( int i = 0; i < items.Count; i++)
			{

				items[i].transform.localPosition = 
					new Vector3(
						items[i].transform.localPosition.x,
						items[i].transform.localPosition.y-(direction*snapCurrentSpeed),
						items[i].transform.localPosition.z);
			}

			//if the center item is close enough or has slowed down, snap to correct place
			if ( snapCurrentSpeed < 1 || Mathf.Abs(snapDistance) < 10)
			{
				// Every row moves by the target's remaining offset, so the spacing holds.
				float snapOffset = snapTarget.transform.localPosition.y-startPosition;
				foreach (var item in items)
					item.transform.localPosition = new Vector3(item.transform.localPosition.x,item.transform.localPosition.y-snapOffset,item.transform.localPosition.z);
				snapClosest = false;
				SpinComplete();
			}
		}

		if ( spinning )
		{
			// Once the random spin time has passed, the speed eases toward zero by a deltaTime
			// fraction each frame.
			if ( Time.time - startSpinTime > currentSpinTime)
			{
				verticalCurrentSpeed = Mathf.Lerp(verticalCurrentSpeed,0,Time.deltaTime);
			}

			// The speed is checked before the rows move, so the snap phase starts on the frame
			// after speed falls below 40.
			if ( verticalCurrentSpeed < 40)
			{
				spinning = false;
				snapClosest = true;
				snapCurrentSpeed = snapMaxSpeed;
			}
			// A row more than one rowSpacing below startPosition gets a new random prize and moves
			// rowSpacing above row i-1, which wraps to the last row. Because rows are in index
			// order upward, that row is the one now on top, so the rows cycle without gaps.
			for(int i = items.Count-1; i >= 0; i--)
			{
				var item = items[i];
				if ( item.transform.localPosition.y < startPosition-rowSpacing)
				{
					firstItemIndex = i;

					if ( firstItemIndex >= items.Count)
						firstItemIndex = 0;

					int nextItemIndex = i-1;
					if ( nextItemIndex < 0)
						nextItemIndex = items.Count-1;
					
					slotItemScripts[i].Populate(slotItemData[UnityEngine.Random.Range(0,slotItemData.Count)]);
					item.transform.localPosition = new Vector3(0,items[nextItemIndex].transform.localPosition.y+rowSpacing,0);
				}
			}

			// Every row drops by the same amount, so the order of the walk does not change the
			// spacing; the wrap makes sure each row is visited exactly once.
			int itemIndex = firstItemIndex;
			for(int i = 0; i < items.Count; i++)
			{
				var item = items[itemIndex];

				item.transform.localPosition = 
					new Vector3(
						item.transform.localPosition.x,
						item.transform.localPosition.y-(verticalCurrentSpeed * Time.deltaTime),
						item.transform.localPosition.z);

				itemIndex++;
				if ( itemIndex >= items.Count)
					itemIndex = 0;
			}
		}
	}
}
