/*
 * Runs the body shop screen, where the player chooses a paint finish, a custom color, wheels,
 * wheel colors, bead locks, exhausts and a hood on a preview vehicle. It keeps a running gold
 * invoice and then installs or buys the chosen mods on the saved vehicle. Selections are written
 * into the preview's ApplyVehicleStyle. CostOfMods prices them against what
 * GameState.CurrentVehicle already owns, and ApplyStyleMods turns them into installs, purchases
 * and a save. Initialize runs before the preview exists and clears currentBodyShopVehicle, which
 * the car display fills in a few frames later; Update then handles the delayed paint refresh, the
 * roll bar button check and custom color polling.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class BodyShop : MonoBehaviour {
	//handle to the UI stuff
	public GameObject mainButtons;
	public GameObject paintScreen;
	public GameObject wheelScreen;
	public GameObject wrapScreen;
	public GameObject bodyScreen;
	
	public GameObject currentBodyShopVehicle;	//handle to the current vehicle in the shop.
	
	public string invoiceString = string.Empty;
	
	public GameObject backButton;
	public GameObject invoice;
	public GameObject invoiceFree;
	
	public GameObject wheelTiles;
	public GameObject wheelColorTiles;
	public GameObject beadLockTiles;
	
	public UIButton matteButton;
	public UIButton chromeButton;
	public UIButton normalButton;
	public UIButton rollbarButton;
		
	public UIButton wheelsButton;
	public UIButton frontWheelColorsButton;
	public UIButton backWheelColorsButton;
	public UIButton beadLocksButton;
	
	/// <summary>
	/// Set when a selection differs from what is installed. It makes ToggleMainUtilityButtons show
	/// an invoice and makes Back ask before leaving.
	/// </summary>
	public bool modsChanged = false;
	/// <summary>
	/// Holds a Paint value as an int. It decides which paint mod CostOfMods prices and which one
	/// ApplyStyleMods installs.
	/// </summary>
	public int paintType = (int)Paint.NORMAL;
	/// <summary>
	/// While true, SetColor sends colors to the roll bar instead of the body.
	/// </summary>
	public bool workingRollbar = false;
	
	/// <summary>
	/// Records which of the two wheel-color tabs was opened last.
	/// </summary>
	public bool isFrontWheelColor = true;
	
	public UILabel invoiceLabel;
	public UILabel cost;
	
	public static BodyShop Instance;
	
	/// <summary>
	/// The frame on which Update calls RefreshPaintNow. RefreshPaint sets it.
	/// </summary>
	int refreshPaintTargetFrame;

	
	public void ShowCustomColor()
	{
		UIController.Instance.colorPicker.SetActive(true);
	}
	
	
	/// <summary>
	/// Also hides the wrap color picker by deactivating the object two levels above it.
	/// </summary>
	public void HideCustomColor()
	{
		UIController.Instance.colorPicker.SetActive(false);
		// messy!!!! :(
		UIController.Instance.wrapColorPicker.transform.parent.parent.gameObject.SetActive(false);
	}
	
	
	/// <summary>
	/// Keeps the first instance as the shared Instance; a later one does not replace it.
	/// </summary>
	void Start()
	{
		if(null == Instance)
		{
			Instance = this;
		}
		
	}

	/// <summary>
	/// Shows or hides the back button. The invoice appears only when showing and modsChanged is
	/// set: the paid invoice when CostOfMods is above zero, the free one otherwise. Calling
	/// CostOfMods here also rewrites invoiceLabel.
	/// </summary>
	public void ToggleMainUtilityButtons(bool show)
	{
		backButton.SetActive(show);

		invoice.SetActive(false);
		invoiceFree.SetActive(false);

		if (show && modsChanged)
		{
			if (CostOfMods() > 0)
			{
				invoice.SetActive(true);
				invoiceFree.SetActive(false);
			}
			else
			{
				invoice.SetActive(false);
				invoiceFree.SetActive(true);
			}
		}
	}
	
	public void HideAll()
	{
		UIController.Instance.colorPicker.SetActive(false);
		paintScreen.SetActive(false);
		wheelScreen.SetActive(false);
		wrapScreen.SetActive(false);
		bodyScreen.SetActive(false);
		mainButtons.SetActive(false);
	}
	
	/// <summary>
	/// Returns to the main screen and clears modsChanged, so the next visit starts without the
	/// leave prompt.
	/// </summary>
	public void ReallyGoBack()
	{
		UIController.Instance.HideYesNoBox();
		UIController.Instance.MainScreen();
		invoice.SetActive(false);
		invoiceFree.SetActive(false);
		modsChanged = false;
	}
	
	public void CancelGoBack()
	{
		UIController.Instance.HideYesNoBox();
	}

	
	/// <summary>
	/// On the main button set it leaves at once when nothing changed, and otherwise asks first: Yes
	/// leads to ReallyGoBack and No only closes the box. On any sub-screen it closes the color
	/// pickers and returns to the main button set instead.
	/// </summary>
	public void Back()
	{
		if(mainButtons.activeInHierarchy)
		{
			if(!modsChanged)
			{
				ReallyGoBack ();
			}
			else
			{
				EventDelegate no = new EventDelegate();
				no.Set(this,delegate() { CancelGoBack(); });
				
				EventDelegate yes = new EventDelegate();
				yes.Set(this,delegate() { ReallyGoBack(); } );
				
				UIController.Instance.ShowYesNoBox("Yes","No",yes,no,null,"To install your mods tap \"Install Mods\". Are you sure you want to leave without installing your mods?");
			}
		}
		else
		{
			HideCustomColor();
			ShowMain();
		}
	}
	
	/// <summary>
	/// Prices the current selection in gold and writes an itemised invoice to invoiceString and
	/// invoiceLabel. Each mod is charged only when it is selected and the vehicle does not own it
	/// yet (HasModification), so owned mods cost nothing to reinstall. Example: with matte at a
	/// gold cost of 10 and unowned wheels at 5, the label lists Matte Paint: 10 and Wheels: 5, then
	/// Total: 15.
	/// </summary>
	public int CostOfMods()
	{
		invoiceString = string.Empty;
		
		Modification beadLocks = Modification.GetByName("BeadLocks");
		Modification wheelColorFront = Modification.GetByName("FrontWheelColor");
		Modification wheelColorBack = Modification.GetByName("RearWheelColor");
		Modification sideExit = Modification.GetByName("Side Exit");
		Modification zoomies = Modification.GetByName("Zoomies");
		Modification cowlHood = Modification.GetByName("Cowl Hood");
		Modification proModHood = Modification.GetByName("Pro Mod Scoop");
		Modification customPaint = Modification.GetByName("Custom Paint");
		
		// Diesels price the hood exit and single stack in place of the side exit and zoomies.
		if(GameState.CurrentVehicle.category == VehicleCategory.Diesel)
		{
			sideExit = Modification.GetByName("Hood Exit", VehicleClass.Street, VehicleCategory.Diesel);
			zoomies = Modification.GetByName("Single Stack", VehicleClass.Street, VehicleCategory.Diesel);
		}

		// With no preview vehicle yet, as right after Initialize, the cost is zero and
		// invoiceLabel keeps its old text.
		if (currentBodyShopVehicle == null)
			return 0;
		
		int cost = 0;
		
		// Only the selected finish is priced; normal paint costs nothing.
		if(paintType == (int)Paint.MATTE && !GameState.CurrentVehicle.HasModification(Modification.GetByName("Matte Paint").id))
		{
			cost += Utility.CashCostToGoldCost(Modification.GetByName("Matte Paint").cost);	
			invoiceString += "Matte Paint: " + Utility.CashCostToGoldCost(Modification.GetByName("Matte Paint").cost).ToString() + "\n";
		}
		
		if(paintType == (int)Paint.CHROME && !GameState.CurrentVehicle.HasModification(Modification.GetByName("Chrome Paint").id))
		{
			cost += Utility.CashCostToGoldCost(Modification.GetByName("Chrome Paint").cost);	
			invoiceString += "Chrome Paint: " + Utility.CashCostToGoldCost(Modification.GetByName("Chrome Paint").cost).ToString() + "\n";
		}	
		
		// Custom Paint is charged when a custom color was picked and the mod is not owned.
		if(HasCustomCarColor && !GameState.CurrentVehicle.HasModification(customPaint.id))
		{
			cost += Utility.CashCostToGoldCost(customPaint.cost);	
			
			invoiceString += "Custom Paint: " + Utility.CashCostToGoldCost(customPaint.cost).ToString() + "\n";
		}	
		
		ApplyVehicleStyle applyStyle = currentBodyShopVehicle.GetComponent<ApplyVehicleStyle>();
		
		// The wheel choice is a one-based number string. It comes from Wheels, then from
		// newWheels, and defaults to "01".
		string wheelModNumber = applyStyle.style.Wheels;
		
		if(wheelModNumber == string.Empty)
			wheelModNumber = applyStyle.style.newWheels;
		
		if(wheelModNumber == string.Empty)
			wheelModNumber = "01";
		
		// Converts to the zero-based mod name: "03" gives "Wheel 2", and the default "01" gives
		// "Wheel 0". When no mod has that name, nothing is added.
		int wheelModIndex = int.Parse(wheelModNumber) - 1;
		Modification wheelMod = Modification.GetByName("Wheel " + wheelModIndex.ToString());

		if(wheelMod != null && !GameState.CurrentVehicle.HasModification(wheelMod.id))
		{
			cost += Utility.CashCostToGoldCost(wheelMod.cost);
			
			invoiceString += "Wheels: " + Utility.CashCostToGoldCost(wheelMod.cost).ToString() + "\n";
		}
		
		//check for frontWheelColors
		if(applyStyle.style.hasColoredFronts && !GameState.CurrentVehicle.HasModification(Modification.GetByName("FrontWheelColor").id))
		{
			cost += Utility.CashCostToGoldCost(wheelColorFront.cost);
			
			invoiceString += "Front Color: " + Utility.CashCostToGoldCost(wheelColorFront.cost).ToString() + "\n";
		}
		
		//check for hood scoop
		if(applyStyle.style.Hood == "Cowl" && !GameState.CurrentVehicle.HasModification(cowlHood.id))
		{
			cost += Utility.CashCostToGoldCost(cowlHood.cost);
			invoiceString += "Cowl Hood: " + Utility.CashCostToGoldCost(cowlHood.cost).ToString() + "\n";
		}

		if(applyStyle.style.Hood == "Scoop" && !GameState.CurrentVehicle.HasModification(proModHood.id))
		{
			cost += Utility.CashCostToGoldCost(proModHood.cost);
			invoiceString += "Hood Scoop: " + Utility.CashCostToGoldCost(proModHood.cost).ToString() + "\n";
		}
		
		//check for side exhaust
		if(applyStyle.style.HasSideExit && !GameState.CurrentVehicle.HasModification(sideExit.id))
		{
			cost += Utility.CashCostToGoldCost(sideExit.cost);
			invoiceString += "Side Exits: " + Utility.CashCostToGoldCost(sideExit.cost).ToString() + "\n";
		}
		
		//check for zoomies
		if(applyStyle.style.HasZoomies && !GameState.CurrentVehicle.HasModification(zoomies.id))
		{
			cost += Utility.CashCostToGoldCost(zoomies.cost);
			invoiceString += "Zoomies: " + Utility.CashCostToGoldCost(zoomies.cost).ToString() + "\n";
		}
		
		//check for rear wheel color
		if(applyStyle.style.hasColoredRears && !GameState.CurrentVehicle.HasModification(Modification.GetByName("RearWheelColor").id))
		{
			cost += Utility.CashCostToGoldCost(wheelColorBack.cost);
			
			invoiceString += "Rear Color: " + Utility.CashCostToGoldCost(wheelColorBack.cost).ToString() + "\n";
		}
		
		//check for bead locks
		if(applyStyle.style.hasBeadLocks && !GameState.CurrentVehicle.HasModification(Modification.GetByName("BeadLocks").id))
		{
			cost += Utility.CashCostToGoldCost(beadLocks.cost);
			
			invoiceString += "Bead Locks: " + Utility.CashCostToGoldCost(beadLocks.cost).ToString() + "\n";
		}
		else
			Debug.Log("Didn't add in beadlock cost");

		// The total line is appended after all items, so an empty selection yields just the
		// separator and Total: 0.
		invoiceString += "--------------\nTotal: " + cost.ToString();
		invoiceLabel.text = invoiceString;
		return cost;
	}
	
	public void HideAllWheelTiles()
	{
		wheelTiles.SetActive(false);
		beadLockTiles.SetActive(false);
		wheelColorTiles.SetActive(false);
	}
	
	/// <summary>
	/// Each wheel tab method hides all tile sets, lights only its own button and shows its tiles.
	/// The two color tabs share wheelColorTiles and differ only in isFrontWheelColor.
	/// </summary>
	public void Wheels()
	{
		HideAllWheelTiles();
		UIUtility.SetState(wheelsButton,true);
		UIUtility.SetState(frontWheelColorsButton,false);
		UIUtility.SetState(backWheelColorsButton,false);
		UIUtility.SetState(beadLocksButton,false);
		wheelTiles.SetActive(true);
	}
	
	public void FrontWheelColors()
	{
		HideAllWheelTiles();
		UIUtility.SetState(wheelsButton,false);
		UIUtility.SetState(frontWheelColorsButton,true);
		UIUtility.SetState(backWheelColorsButton,false);
		UIUtility.SetState(beadLocksButton,false);
		isFrontWheelColor = true;
		wheelColorTiles.SetActive(true);
	}
	
	public void BackWheelColors()
	{
		HideAllWheelTiles();
		UIUtility.SetState(wheelsButton,false);
		UIUtility.SetState(frontWheelColorsButton,false);
		UIUtility.SetState(backWheelColorsButton,true);
		UIUtility.SetState(beadLocksButton,false);
		isFrontWheelColor = false;
		wheelColorTiles.SetActive(true);
	}
	
	public void BeadLocks()
	{
		HideAllWheelTiles();
		UIUtility.SetState(wheelsButton,false);
		UIUtility.SetState(frontWheelColorsButton,false);
		UIUtility.SetState(backWheelColorsButton,false);
		UIUtility.SetState(beadLocksButton,true);
		beadLockTiles.SetActive(true);
	}
	
	
	/// <summary>
	/// Switches color editing to the roll bar. paintType is kept, so the finish chosen earlier is
	/// still priced.
	/// </summary>
	public void Rollbar()
	{
		HideCustomColor();
		
		UIUtility.SetState(matteButton,false);
		UIUtility.SetState(normalButton,false);
		UIUtility.SetState(chromeButton,false);
		UIUtility.SetState(rollbarButton,true);
		workingRollbar = true;
	}
	
	
	/// <summary>
	/// Each finish method writes the finish to both the style and the ApplyVehicleStyle component,
	/// lights its own button, and sets modsChanged when the choice differs from the installed
	/// finish. NormalPaint does this by checking whether matte or chrome is installed. The repaint
	/// is deferred through RefreshPaint, while the cost updates at once.
	/// </summary>
	public void MattePaint()
	{
		HideCustomColor();
		workingRollbar = false;
		
		if(currentBodyShopVehicle != null)
		{
			currentBodyShopVehicle.GetComponent<ApplyVehicleStyle>().style.isExtraGloss = false;
			currentBodyShopVehicle.GetComponent<ApplyVehicleStyle>().style.isMatte = true;
			currentBodyShopVehicle.GetComponent<ApplyVehicleStyle>().isExtraGloss = false;
			currentBodyShopVehicle.GetComponent<ApplyVehicleStyle>().isMatte = true;
		}
			
		UIUtility.SetState(matteButton,true);
		UIUtility.SetState(normalButton,false);
		UIUtility.SetState(chromeButton,false);
		UIUtility.SetState(rollbarButton,false);
	
		paintType = (int)Paint.MATTE;
		
		if(!GameState.CurrentVehicle.HasModificationInstalled(Modification.GetByName("Matte Paint").id))
		{
			modsChanged = true;
		}

		RefreshPaint ();
		RefreshCost();
		
		return;
	}
		
	
	/// <summary>
	/// An owned mod is installed directly. Otherwise it is bought, and BuyModification clears its
	/// group on success. Returns false only when the purchase fails.
	/// </summary>
	public bool InstallModification(Modification modification)
	{
		if(GameState.CurrentVehicle.HasModification(modification.id))
		{
			GameState.CurrentVehicle.InstallModification(modification.id);
			return true;
		}
		else
		{
			return BuyModification(modification);
		}
	}


	// false if we failed and something went wrong
	public bool BuyModification(Modification modification)
	{
		// The charge is the member-discounted raw cost, with goldOnly passed through. The invoice
		// instead shows CashCostToGoldCost of the same cost.
		PurchaseStatus result = Purchase.Item(Utility.MemberDiscount(modification.cost), modification.goldOnly, false);
		
		if (result == PurchaseStatus.SUCCESS)
		{
			// On success, any installed mod from the same group is removed before the new one is
			// added, so a bought mod replaces the old one.
			if(modification.group != ModificationGroup.NONE)
			{
				GameState.CurrentVehicle.UninstallGroup(modification.group);
			}

			if(GameState.CurrentVehicle != null)
			{
				GameState.CurrentVehicle.AddModification(modification.id, true);
			}
							
			if(GameState.LoggedIn)
			{
				UIController.Instance.cloudManager.SubmitBalanceSnapshot();
			}
			return true;
		}
		else
		{
			// Only insufficient funds prompts the player; other failures return false without a
			// message.
			if(result == PurchaseStatus.INSUFFICIENT_FUNDS)
			{								
				UIController.Instance.BuyGold("You don't have enough gold for all the modifications you tried to buy.\n\nBuy gold to buy them and finish your car!");
			}
		}
		return false;
	}
	
	
	public void ChromePaint()
	{
		HideCustomColor();
		workingRollbar = false;
		
		if(currentBodyShopVehicle != null)
		{
			currentBodyShopVehicle.GetComponent<ApplyVehicleStyle>().style.isExtraGloss = true;
			currentBodyShopVehicle.GetComponent<ApplyVehicleStyle>().style.isMatte = false;
			currentBodyShopVehicle.GetComponent<ApplyVehicleStyle>().isExtraGloss = true;
			currentBodyShopVehicle.GetComponent<ApplyVehicleStyle>().isMatte = false;
		}

		UIUtility.SetState(matteButton,false);
		UIUtility.SetState(normalButton,false);
		UIUtility.SetState(chromeButton,true);
		UIUtility.SetState(rollbarButton,false);
		
		paintType = (int)Paint.CHROME;
		
		if(!GameState.CurrentVehicle.HasModificationInstalled(Modification.GetByName("Chrome Paint").id))
		{
			modsChanged = true;
		}
		
		RefreshPaint ();
		RefreshCost();
		
		return;
	}
	
	/// <summary>
	/// Runs CostOfMods, which also rewrites the invoice label, and shows the total.
	/// </summary>
	public void RefreshCost()
	{
		cost.text = CostOfMods().ToString();
	}


	// since we rebuild the vehicle and we use a reflection camera, add a one frame delay here before updating the color/gloss/matte
	// this allows the reflection camera to recalculate and it wont be black
	public void RefreshPaint()
	{
		// Update checks frame numbers for equality, so RefreshPaintNow runs once, on exactly this
		// frame. A second call before then only moves the target.
		refreshPaintTargetFrame = Time.frameCount + 2;
	}

	/// <summary>
	/// Reapplies the style's stored color through SetColor; does nothing without a preview vehicle.
	/// </summary>
	public void RefreshPaintNow()
	{
		if (currentBodyShopVehicle == null)
			return;
		
		SetColor (currentBodyShopVehicle.GetComponent<ApplyVehicleStyle>().style.Color);
	}

	public void NormalPaint()
	{
		HideCustomColor();
		workingRollbar = false;
		
		
		if(currentBodyShopVehicle != null)
		{
			currentBodyShopVehicle.GetComponent<ApplyVehicleStyle>().style.isExtraGloss = false;
			currentBodyShopVehicle.GetComponent<ApplyVehicleStyle>().style.isMatte = false;
			currentBodyShopVehicle.GetComponent<ApplyVehicleStyle>().isExtraGloss = false;
			currentBodyShopVehicle.GetComponent<ApplyVehicleStyle>().isMatte = false;
		}
		
		paintType = (int)Paint.NORMAL;
		
		UIUtility.SetState(matteButton,false);
		UIUtility.SetState(normalButton,true);
		UIUtility.SetState(chromeButton,false);
		UIUtility.SetState(rollbarButton,false);
		
		if(GameState.CurrentVehicle.HasModificationInstalled(Modification.GetByName("Chrome Paint").id) || GameState.CurrentVehicle.HasModificationInstalled(Modification.GetByName("Matte Paint").id))
		{
			modsChanged = true;
		}

		RefreshPaint ();

		RefreshCost();
		
		return ;
	}
	
	/// <summary>
	/// While true, Custom Paint is priced and bought, and Update copies carColorPicker's value to
	/// the preview.
	/// </summary>
	public bool HasCustomCarColor = false;
	
	public ColorPickerUnityUI carColorPicker;
	
	/// <summary>
	/// Cleared by Initialize so that Update checks the roll bar button once for each new preview.
	/// </summary>
	public bool setRollBarButton = false;
	
	/// <summary>
	/// Resets the shop for a new visit, before the preview vehicle exists. The starting finish
	/// comes from what is installed, and chrome wins over matte because it is checked last. The
	/// matching finish method is then called to light its button. modsChanged is cleared before
	/// that call, so only a real difference from the installed finish can set it again.
	/// </summary>
	public void Initialize()
	{
		currentBodyShopVehicle = null;
		setRollBarButton = false;
		
		ShowMain();
		 
		RefreshCost();
			
		modsChanged = false;
				
		paintType = (int)Paint.NORMAL;
		
		HasCustomCarColor = false;
		
		workingRollbar = false;
		
		invoiceString = string.Empty;
		invoiceLabel.text = invoiceString;
		
		if(GameState.CurrentVehicle.HasModificationInstalled(Modification.GetByName("Matte Paint").id))
			paintType = (int)Paint.MATTE;
		
		if(GameState.CurrentVehicle.HasModificationInstalled(Modification.GetByName("Chrome Paint").id))
			paintType = (int)Paint.CHROME;
		
		if(paintType == (int)Paint.NORMAL)
			NormalPaint();
		else if(paintType == (int)Paint.MATTE)
			MattePaint();
		else
			ChromePaint();

		ToggleMainUtilityButtons(true);

		// The diesel-only textures are hidden first and shown again only for diesels.
		hoodExitTexture.SetActive(false);
		singleStackTexture.SetActive(false);
		
		if(GameState.CurrentVehicle.category == VehicleCategory.Diesel)
		{
			hoodExitTexture.SetActive(true);
			singleStackTexture.SetActive(true);
		}
		
	}
	
	/// <summary>
	/// Turns the current selection into installed mods on the saved vehicle. Each item is installed
	/// if owned and bought otherwise. A failed purchase clears success, but the remaining items are
	/// still tried and the vehicle is saved either way. Only full success reloads the vehicles and
	/// returns to the main screen; otherwise the player stays here.
	/// </summary>
	public void ApplyStyleMods()
	{
		bool success = true;
		Instance.modsChanged = true;

		Modification beadLocks = Modification.GetByName("BeadLocks");
		Modification wheelColorFront = Modification.GetByName("FrontWheelColor");
		Modification wheelColorBack = Modification.GetByName("RearWheelColor");
		Modification sideExit = Modification.GetByName("Side Exit");
		Modification zoomies = Modification.GetByName("Zoomies");
		Modification cowlHood = Modification.GetByName("Cowl Hood");
		Modification proModHood = Modification.GetByName("Pro Mod Scoop");
		Modification customPaint = Modification.GetByName("Custom Paint");

		if(GameState.CurrentVehicle.category == VehicleCategory.Diesel)
		{
			sideExit = Modification.GetByName("Hood Exit", VehicleClass.Street, VehicleCategory.Diesel);
			zoomies = Modification.GetByName("Single Stack", VehicleClass.Street, VehicleCategory.Diesel);
		}

		ApplyVehicleStyle applyStyle = currentBodyShopVehicle.GetComponent<ApplyVehicleStyle>();
		
		string wheelModNumber = applyStyle.style.Wheels;
		
		if(wheelModNumber == string.Empty)
			wheelModNumber = applyStyle.style.newWheels;
		
		if(wheelModNumber == string.Empty)
			wheelModNumber = "01";
		
		// Normal paint needs no purchase and only removes both special finishes.
		if(paintType  == (int)Paint.NORMAL)
		{
			GameState.CurrentVehicle.RemoveModification(Modification.GetByName("Matte Paint").id);
			GameState.CurrentVehicle.RemoveModification(Modification.GetByName("Chrome Paint").id);
			
			currentBodyShopVehicle.GetComponent<ApplyVehicleStyle>().style.isExtraGloss = false;
			currentBodyShopVehicle.GetComponent<ApplyVehicleStyle>().style.isMatte = false;
			currentBodyShopVehicle.GetComponent<ApplyVehicleStyle>().isExtraGloss = false;
			currentBodyShopVehicle.GetComponent<ApplyVehicleStyle>().isMatte = false;
		}
		else if(paintType  == (int)Paint.MATTE)
		{
			// Chrome is removed only after matte was installed or bought, so a failed purchase
			// does not strip chrome.
			success = InstallModification(Modification.GetByName("Matte Paint"));
			if(success)
				GameState.CurrentVehicle.RemoveModification(Modification.GetByName("Chrome Paint").id);

			currentBodyShopVehicle.GetComponent<ApplyVehicleStyle>().style.isExtraGloss = false;
			currentBodyShopVehicle.GetComponent<ApplyVehicleStyle>().style.isMatte = true;
			currentBodyShopVehicle.GetComponent<ApplyVehicleStyle>().isExtraGloss = false;
			currentBodyShopVehicle.GetComponent<ApplyVehicleStyle>().isMatte = true;
		}
		else if(paintType == (int)Paint.CHROME)
		{
			// An unowned chrome finish removes matte in BuyModification, on success only.
			if(GameState.CurrentVehicle.HasModification(Modification.GetByName("Chrome Paint").id))
				GameState.CurrentVehicle.RemoveModification(Modification.GetByName("Matte Paint").id);
			success = InstallModification (Modification.GetByName("Chrome Paint"));
			
			currentBodyShopVehicle.GetComponent<ApplyVehicleStyle>().style.isExtraGloss = true;
			currentBodyShopVehicle.GetComponent<ApplyVehicleStyle>().style.isMatte = false;
			currentBodyShopVehicle.GetComponent<ApplyVehicleStyle>().isExtraGloss = true;
			currentBodyShopVehicle.GetComponent<ApplyVehicleStyle>().isMatte = false;
		}

		if (HasCustomCarColor)
		{
			// success is written second so the custom paint purchase is still attempted after an
			// earlier failure; with success first, && would skip it.
			success = InstallOrBuyModification(customPaint) && success;
		}

		// This is the same one-based string as in CostOfMods. Index 0, from "01", means stock
		// wheels and only clears the wheel group.
		int wheelModIndex = int.Parse(wheelModNumber) - 1;

		if(wheelModIndex == 0)
		{
			GameState.CurrentVehicle.UninstallGroup(ModificationGroup.WHEELS);
		}
		else
		{
			Modification wheelMod = Modification.GetByName("Wheel " + wheelModIndex.ToString());
		
			// The chosen wheel replaces the current one: an owned one here, a bought one in
			// BuyModification, which clears the group on success only.
			if(GameState.CurrentVehicle.HasModification(wheelMod.id))
			{
				GameState.CurrentVehicle.UninstallGroup(wheelMod.group);
				GameState.CurrentVehicle.InstallModification(wheelMod.id);
			}
			else
			{
				if(!BuyModification(wheelMod))
				{
					success = false;
				}
			}
			}
			
			//check for beadLocks
			if(applyStyle.style.hasBeadLocks && !GameState.CurrentVehicle.HasModification(beadLocks.id))
			{
				// The bead lock color is stored whether or not this purchase succeeds. Without
				// bead locks selected, it is set to magenta.
				if(!BuyModification(beadLocks))
				{
					success = false;
				}

			GameState.CurrentVehicle.beadLockColor = applyStyle.style.beadLockColor;		
		}
		else if(applyStyle.style.hasBeadLocks && GameState.CurrentVehicle.HasModification(beadLocks.id))
		{
			GameState.CurrentVehicle.beadLockColor = applyStyle.style.beadLockColor;	
		}
		else
		{
			GameState.CurrentVehicle.beadLockColor = Color.magenta;	
		}
		
		//check for frontWheelColors
		if(applyStyle.style.hasColoredFronts && !GameState.CurrentVehicle.HasModification(wheelColorFront.id))
			{
				// As with bead locks, the front color is stored even if the purchase fails. With
				// no colored fronts, it is set to white.
				if(!BuyModification(wheelColorFront))
				{
					success = false;
				}

			GameState.CurrentVehicle.frontWheelColor = applyStyle.style.frontWheelColor;	
		}
		else if(applyStyle.style.hasColoredFronts && GameState.CurrentVehicle.HasModification(wheelColorFront.id))
		{
			GameState.CurrentVehicle.frontWheelColor = applyStyle.style.frontWheelColor;	
		}
		else
		{
			GameState.CurrentVehicle.frontWheelColor = Color.white;	
		}
		
		//check for rear wheel color
		if(applyStyle.style.hasColoredRears && !GameState.CurrentVehicle.HasModification(wheelColorBack.id))
			{
				// Rear colors follow the same pattern as the fronts.
				if(!BuyModification(wheelColorBack))
				{
					success = false;
				}
			GameState.CurrentVehicle.rearWheelColor = applyStyle.style.rearWheelColor;	
		}
		else if(applyStyle.style.hasColoredRears && GameState.CurrentVehicle.HasModification(wheelColorBack.id))
		{
			GameState.CurrentVehicle.rearWheelColor = applyStyle.style.rearWheelColor;	
		}
		else
		{
			GameState.CurrentVehicle.rearWheelColor = Color.white;	
		}
	
		//check for side exhaust
		if(!applyStyle.style.HasSideExit && !applyStyle.style.HasZoomies)
			GameState.CurrentVehicle.UninstallGroup(sideExit.group);
		// With neither side exits nor zoomies chosen, the side exit's group was cleared just
		// above. Otherwise each chosen one is installed or bought, replacing others in its group.
		if(applyStyle.style.HasSideExit && !InstallOrBuyModification(sideExit))
		{
			success = false;
		}
		
		//check for zoomies
		if(applyStyle.style.HasZoomies && !InstallOrBuyModification(zoomies))
		{
			success = false;
		}
		
		//check for hood scoop
		if(applyStyle.style.Hood == "Cowl" && !InstallOrBuyModification(cowlHood))
		{
			success = false;
		}

		if(applyStyle.style.Hood == "Scoop" && !InstallOrBuyModification(proModHood))
		{
			success = false;
		}
		
		// A stock hood clears the cowl hood's group. Any Hood value other than Cowl, Scoop or
		// Stock leaves hood mods unchanged.
		if(applyStyle.style.Hood == "Stock")
		{
			GameState.CurrentVehicle.UninstallGroup(cowlHood.group);
		}
		// Colors and the save are applied even when a purchase failed.
		GameState.CurrentVehicle.color = applyStyle.Color;		
		GameState.CurrentVehicle.rollBarColor = applyStyle.RollBarColor;
		GameState.CurrentVehicle.Save();

		invoice.SetActive(false);
		invoiceFree.SetActive(false);
		
		if (success)
		{
			UIController.Instance.LoadVehicles();
			UIController.Instance.MainScreen();
		}
			
		// Reset whatever the outcome, so Update stops polling the picker and Custom Paint drops
		// out of later invoices until it is picked again.
		HasCustomCarColor = false;
	}
	
	/// <summary>
	/// The mod replaces any other in its group: an owned one here, a bought one in BuyModification,
	/// which clears the group on success only. Returns false only when the purchase fails.
	/// </summary>
	public bool InstallOrBuyModification(Modification mod)
	{
		if(GameState.CurrentVehicle.HasModification(mod.id))
		{
			GameState.CurrentVehicle.UninstallGroup(mod.group);
			GameState.CurrentVehicle.InstallModification(mod.id);
			return true;
		}
		else
		{
			return (BuyModification(mod));
		}
	}

	public void SetColor(Color color)
	{
		SetColor(color, true);
	}

	/// <summary>
	/// Sends the color to the body, or to the roll bar while workingRollbar is set. Does nothing
	/// when the preview has no ApplyVehicleStyle.
	/// </summary>
	public void SetColor(Color color, bool updateSliders)
	{
		GameObject body = currentBodyShopVehicle;
		
		if(body.GetComponent<ApplyVehicleStyle>() != null)
		{
			if(!workingRollbar)
			{
				body.GetComponent<ApplyVehicleStyle>().SetColor(color);
			}
			else
			{
				body.GetComponent<ApplyVehicleStyle>().SetRollbarColor(color);
			}
		}
	}

	
	/// <summary>
	/// Always colors the roll bar, whatever workingRollbar says.
	/// </summary>
	public void SetRollbarColor(Color color)
	{
		GameObject body = currentBodyShopVehicle;
		if(body.GetComponent<ApplyVehicleStyle>() != null)
		{
			body.GetComponent<ApplyVehicleStyle>().SetRollbarColor(color);
		}
	}
	
	void Update()
	{
		if (currentBodyShopVehicle != null)
		{
			// Decided once per Initialize: the roll bar button is shown only when the preview has
			// a roll bar.
			if (!setRollBarButton)
			{
				if (currentBodyShopVehicle.GetComponent<ApplyVehicleStyle>().rollBar == null)
				{
					rollbarButton.gameObject.SetActive(false);
				}
				else
				{
					rollbarButton.gameObject.SetActive(true);
				}

				setRollBarButton = true;
			}
		}
		
		if(Time.frameCount == refreshPaintTargetFrame)
			RefreshPaintNow ();
		
		// While a custom color is active, the picker is polled every frame and applied only when
		// it differs. Because SetColor follows workingRollbar, the roll bar receives it while that
		// tab is active.
		if(HasCustomCarColor)
		{
			// see if we need to update our color
			Color c = carColorPicker.value;
			if (c != currentBodyShopVehicle.GetComponent<ApplyVehicleStyle>().Color)
			{
				this.SetColor(c);
			}
		}
	}

	/// <summary>
	/// Initialize shows these only for diesels.
	/// </summary>
	public GameObject hoodExitTexture;
	public GameObject singleStackTexture;
	
	
	/////
	// Screen show/hide
	/////		

	public void ShowPaint()
	{
		// Each Show method hides the back button and invoice, hides every screen and the color
		// picker, then opens one screen.
		ToggleMainUtilityButtons(false);
		HideAll();
		paintScreen.SetActive(true);
	}
	
	public void ShowWheels()
	{
		ToggleMainUtilityButtons(false);
		HideAll();
		wheelScreen.SetActive(true);
		// Opens on the wheels tab.
		Wheels();
	}
	
	public void ShowWrap()
	{
		// Diesels get a message, and the screen stays as it was.
		if (GameState.CurrentVehicle != null && GameState.CurrentVehicle.category == VehicleCategory.Diesel)
		{
			UIController.Instance.PopMessage("Wraps are not available for diesels yet!", true);
			return ;
		}
			
		ToggleMainUtilityButtons(false);
		HideAll();
		wrapScreen.SetActive(true);
	}
	
	public void ShowBody()
	{
		// Nitro vehicles get a message instead of the body screen.
		if (GameState.CurrentVehicle.IsNitro())
		{
			UIController.Instance.PopMessage("Not available on nitro classes!", true);
		}
		else
		{
			ToggleMainUtilityButtons(false);
			HideAll();
			bodyScreen.SetActive(true);
		}
	}
	
	public void ShowMain()
	{
		// Shows the back button and, when modsChanged is set, the invoice, then restores the main
		// button set.
		ToggleMainUtilityButtons(true);
		HideAll();
		mainButtons.SetActive(true);
	}

}
