/*
 * Drives the vehicle tuning screen. When it is enabled it loads the current vehicle's saved tune
 * into the TuningSlider controls, looks up the controller modifications that can be bought, and
 * shows or hides "block" overlays depending on whether those modifications are installed. The set
 * of pages is chosen by vehicle class and category, and the user steps through it with a one-based
 * index. Each page change writes the slider values back through SaveTune, except while the loading
 * flag is set during OnEnable. Purchases go through Purchase.Item (cash) or Purchase.ItemForGold,
 * then update GameState.CurrentVehicle, which nearly every method here reads or writes.
 */
using System;
using UnityEngine;

public class TuneScreen : ScreenController {
    /// <summary>
    /// Assigned in OnEnable and cleared nowhere in this class, so it still refers to this screen
    /// after the screen is disabled.
    /// </summary>
    public static TuneScreen Instance;
    public GameObject[] streetPages;
    /// <summary>
    /// ShowPage picks one of these sets. The page objects' names appear as navigation labels and
    /// are also compared against fixed strings such as "Data Log", "Clutch Setup" and "Drivetrain",
    /// so renaming a page changes behaviour.
    /// </summary>
    public GameObject[] topFuelPages,dieselPages,outlawPages,prestigePages;
	public GameObject[] buttons;
	/// <summary>
	/// LoadTune and SaveTune copy most of these to and from the vehicle's TuneTable, one slider per
	/// table field.
	/// </summary>
	public TuningSlider firstRatio,secondRatio,thirdRatio,fourthRatio,fifthRatio,sixthRatio,rearRatio,launchRPM,revLimiter,wheelieBarHeight,tirePSI,delayBox,fuelRate,ignitionTiming,rearRebound,rearCompression,rearTravel,rearStiffness,shiftLight;
    public UILabel clearTuneLabel;
    public Boolean reallyClearTune=false;
    public UILabel customeTuneCashCost,customeTuneGoldCost;
    public UILabel continualTuningCost,oneTimeTuneCost;
    // Mechanics
    public GameObject transmissionBlock,suspensionBlock,launchBlock,mechanicBlock,fuelBlock,timingBlock,boostControllerBlock;
    /// <summary>
    /// Shown in place of boostControllerBlock when the vehicle has no power adder.
    /// </summary>
    public GameObject boostControllerBlockNoPowerAdder;
    /// <summary>
    /// These are filled on every OnEnable. ApplyBlocks, ApplyMechanicBlock and the Buy methods read
    /// them, so those methods need OnEnable to have run first.
    /// </summary>
    private Modification transmissionModification,suspensionModification,launchModification;
    private Modification timingStage1Modification,timingStage2Modification,timingStage3Modification;
    private Modification fuelStage1Modification,fuelStage2Modification,fuelStage3Modification;
    private Modification stage1BoostControllerModification,stage2BoostControllerModification,stage3BoostControllerModification;
    public CurveControl fuelControl,timingControl,boostControl;
    public GameObject streetButtons,proModButtons,topFuelButtons;
    public UILabel previousLabel,nextLabel,currentLabel;
    public DataLoggerScreen dataLoggerScreen;
    public Boolean ShowGraphOnHide=false;
    public GameObject dynoGraph;
    public GameObject continualTuningBuyNow,continualTuningOnOff;
    public UILabel continualTuningOnOffLabel;
    public GameObject chassisTuningBuyNow,chassisTuningOnOff;
    public UILabel chassisTuningOnOffLabel;
    public GameObject timingCrewChiefBlock,fuelCrewChiefBlock,chassisCrewChiefBlock;

    /// <summary>
    /// One-based: page N is pages[N - 1]. It is not reset when the screen is enabled again; ShowPage
    /// lowers it to the last page of a set with fewer pages.
    /// </summary>
    public int currentPageIndex = 1;

    /// <summary>
    /// While this is true, SaveTune returns at once. This stops the ShowPage call inside OnEnable
    /// from saving sliders before they are fully set up.
    /// </summary>
    public Boolean loading = false;
    void OnEnable () {
		loading = true;
        // set the boost controller name if need be
		foreach(GameObject page in streetPages){
			if(page.name == "Boost Control" || page.name == "Nitrous Jetting"){
				if(GameState.CurrentVehicle.PowerAdder!=null){
					if(GameState.CurrentVehicle.PowerAdder.Type == PowerAdderType.Nitrous){
                        page.name = "Nitrous Jetting";
					}
					else{
                        page.name = "Boost Control";
					}
				}
			}
		}
        if(GameState.CurrentVehicle.PowerAdder == null){
            Debug.Log("POWER ADDER WAS NULL @@@");
            boostControllerBlockNoPowerAdder.SetActive(true);
        }
        else{
            boostControllerBlockNoPowerAdder.SetActive(false);
        }

        Instance = this;
        // Runs before ShowPage so that the slider values and toggle buttons are current when the
        // first page appears.
        LoadTune();
        // All three button groups are hidden, and nothing in this class activates them again.
        streetButtons.SetActive(false);
        proModButtons.SetActive(false);
        topFuelButtons.SetActive(false);

        // 50000 in cash, converted to gold. This is the same amount BuyMechanicFuelTune charges.
        continualTuningCost.text = Utility.CashCostToGoldCost(50000).ToString();
        dataLoggerScreen.gameObject.SetActive(false);
        // Each of these branches calls ShowPage. Only Top Fuel and Funny Car first fill the data
        // logger with the last log. ShowPage then deactivates the data logger again unless the
        // page it shows is "Data Log" or "Clutch Setup".
        if(GameState.CurrentVehicle.Class == VehicleClass.Street){
        	ShowPage();
        }
        else if(GameState.CurrentVehicle.Class == VehicleClass.ProMod || GameState.CurrentVehicle.category == VehicleCategory.Outlaw){
        	ShowPage();
        }
        else if(GameState.CurrentVehicle.Class == VehicleClass.TopFuel || GameState.CurrentVehicle.Class == VehicleClass.FunnyCar){
            dataLoggerScreen.Populate(GameState.LastDataLog);
            dataLoggerScreen.ShowClutchTuning();
            dataLoggerScreen.gameObject.SetActive(true);

        	ShowPage();
        }
        // These three are looked up by name alone; the staged controllers below are looked up by
        // name plus the vehicle's class and category.
        transmissionModification = Modification.GetByName("Adjustable Transmission");
        suspensionModification = Modification.GetByName("Adjustable Suspension");
        launchModification = Modification.GetByName("Adjustable Computer");

        // diesel boost controllers are different
        if(GameState.CurrentVehicle.category == VehicleCategory.Diesel){
            stage1BoostControllerModification = Modification.GetByName("3-Way Boost Controller", GameState.CurrentVehicle.Class, GameState.CurrentVehicle.category);
            stage2BoostControllerModification = Modification.GetByName("6-Way Boost Controller", GameState.CurrentVehicle.Class, GameState.CurrentVehicle.category);
            stage3BoostControllerModification = Modification.GetByName("8-Way Boost Controller", GameState.CurrentVehicle.Class, GameState.CurrentVehicle.category);
        }
        else{
            stage1BoostControllerModification = Modification.GetByName("3-Way Nitrous/Boost Controller", GameState.CurrentVehicle.Class, GameState.CurrentVehicle.category);
            stage2BoostControllerModification = Modification.GetByName("6-Way Nitrous/Boost Controller", GameState.CurrentVehicle.Class, GameState.CurrentVehicle.category);
            stage3BoostControllerModification = Modification.GetByName("8-Way Nitrous/Boost Controller", GameState.CurrentVehicle.Class, GameState.CurrentVehicle.category);
        }

        timingStage1Modification = Modification.GetByName("3-Way Timing Controller", GameState.CurrentVehicle.Class, GameState.CurrentVehicle.category);
        timingStage2Modification = Modification.GetByName("6-Way Timing Controller", GameState.CurrentVehicle.Class, GameState.CurrentVehicle.category);
        timingStage3Modification = Modification.GetByName("8-Way Timing Controller", GameState.CurrentVehicle.Class, GameState.CurrentVehicle.category);

        fuelStage1Modification = Modification.GetByName("3-Way Fuel Controller", GameState.CurrentVehicle.Class, GameState.CurrentVehicle.category);
        fuelStage2Modification = Modification.GetByName("6-Way Fuel Controller", GameState.CurrentVehicle.Class, GameState.CurrentVehicle.category);
        fuelStage3Modification = Modification.GetByName("8-Way Fuel Controller", GameState.CurrentVehicle.Class, GameState.CurrentVehicle.category);



        // Must run after the lookups above, because it reads every modification field.
        ApplyBlocks();
        // The custom tune costs 5000 after the member discount. The gold figure is the conversion
        // of that discounted cash price, which is the same price BuyTune charges.
        customeTuneCashCost.text = Utility.MemberDiscount(5000).ToString("$0,0");
        customeTuneGoldCost.text = Utility.CashCostToGoldCost(Utility.MemberDiscount(5000)).ToString();

        // Diesel RPM sliders display half their value. For example, a launchRPM Value of 4000 is
        // labelled 2000. This only applies to sliders whose useDisplayMinMax is off.
        if(GameState.CurrentVehicle.category == VehicleCategory.Diesel){
            launchRPM.displayDivisor = 2;
            revLimiter.displayDivisor=2;
            shiftLight.displayDivisor=2;
        }
        else{
            launchRPM.displayDivisor = 1;
            revLimiter.displayDivisor=1;
            shiftLight.displayDivisor=1;
        }

        // Start initializes each slider only once, so these four are re-initialized here to redraw
        // their labels with the divisor just set.
        launchRPM.Initialize();
        revLimiter.Initialize();
        delayBox.Initialize();
        shiftLight.Initialize();

        loading=false;
	}

    /// <summary>
    /// Charges the gold equivalent of 10000 in cash. It marks the chassis tune as bought and
    /// switches it on, and LoadTune then swaps the buy button for the on/off toggle. Every status
    /// other than SUCCESS leads to the buy-gold prompt.
    /// </summary>
    public void BuyMechanicChassisTune(){
        var status = Purchase.ItemForGold(Utility.CashCostToGoldCost(10000));
        if(status==PurchaseStatus.SUCCESS){
            GameState.CurrentVehicle.boughtMechanicChassisTune = true;
            GameState.CurrentVehicle.SetMechanicChassisTune(true);
            LoadTune();
            UIController.Instance.PopMessage("Tune applied!", true);
        }
        else{
            UIController.Instance.BuyGold("You didn't have enough gold to buy a tune!");
        }
    }

    /// <summary>
    /// Same flow as BuyMechanicChassisTune, but for the fuel tune, at the gold equivalent of 50000
    /// in cash.
    /// </summary>
    public void BuyMechanicFuelTune(){
        var status = Purchase.ItemForGold(Utility.CashCostToGoldCost(50000));
        if(status==PurchaseStatus.SUCCESS){
            GameState.CurrentVehicle.boughtMechanicFuelTune=true;
            GameState.CurrentVehicle.SetMechanicFuelTune(true);
            LoadTune();
            UIController.Instance.PopMessage("Tune applied!",true);
        }
        else{
            UIController.Instance.BuyGold("You didn't have enough gold to buy a tune!");
        }
    }

    /// <summary>
    /// The dyno graph's visibility after this screen hides follows ShowGraphOnHide.
    /// </summary>
    public void OnDisable () {
    	if(ShowGraphOnHide){
    		dynoGraph.SetActive(true);
    	}
    	else{
    		dynoGraph.SetActive(false);
    	}
    }

    /// <summary>
    /// The three single-modification blocks use ShowBlock, which also toggles their siblings. The
    /// staged blocks only toggle themselves and stay shown until any one stage is installed.
    /// </summary>
    private void ApplyBlocks(){
        ApplyBlock(transmissionModification,transmissionBlock);
        ApplyBlock(suspensionModification,suspensionBlock);
        ApplyBlock(launchModification,launchBlock);

        ApplyPowerAdderBlock(new Modification[]{stage1BoostControllerModification, stage2BoostControllerModification,stage3BoostControllerModification}, boostControllerBlock);

        ApplyBlock(new Modification[]{fuelStage1Modification,fuelStage2Modification,fuelStage3Modification}, fuelBlock);
        ApplyBlock(new Modification[]{timingStage1Modification,timingStage2Modification,timingStage3Modification}, timingBlock);
    }

    /// <summary>
    /// The mechanic block is hidden only when all three of transmission, suspension and launch are
    /// owned. It uses HasModification rather than the HasModificationInstalled check that the other
    /// block methods use.
    /// </summary>
    public void ApplyMechanicBlock(){
            if(GameState.CurrentVehicle.HasModification(transmissionModification.id) && GameState.CurrentVehicle.HasModification(suspensionModification.id) && GameState.CurrentVehicle.HasModification(launchModification.id)){
                mechanicBlock.SetActive(false);
            }
            else{
                mechanicBlock.SetActive(true);
            }
    }

	void OnStart(){
		
	}
	
	/// <summary>
	/// Deactivates every page in all five sets, so that ShowPage can then activate exactly one
	/// page.
	/// </summary>
	public void HideAll(){
		foreach(GameObject page in streetPages){
			page.SetActive(false);			
		}
		foreach(GameObject page in topFuelPages){
			page.SetActive(false);			
		}
		foreach(GameObject page in dieselPages){
			page.SetActive(false);
		}
		foreach(GameObject page in outlawPages){
			page.SetActive(false);
		}
		foreach(GameObject page in prestigePages){
			page.SetActive(false);
		}
	}

    /// <summary>
    /// Shows the block which shows that an item is not purchased.
    /// </summary>
    /// <param name="shouldShow">If set to <c>true</c> should show.</param>
    /// <param name="block">Block.</param>
    private void ShowBlock(bool shouldShow, GameObject block){
        // Makes the block and its siblings mutually exclusive. With shouldShow true the block is
        // active and every other child of its parent is inactive; with false it is the other way
        // round. The block must have a parent transform.
        Transform parent = block.transform.parent;
        foreach(Transform t in parent){
            if(t.gameObject == block){
                t.gameObject.SetActive(shouldShow);
            }
            else{
                t.gameObject.SetActive(!shouldShow);
            }
        }
    }

    /// <summary>
    /// With no power adder, the controller block is hidden and the no-adder block is shown.
    /// Otherwise the controller block starts shown and is hidden if any of the given stages is
    /// installed.
    /// </summary>
    public void ApplyPowerAdderBlock(Modification[] modifications,GameObject block){
        if(GameState.CurrentVehicle.PowerAdder == null){
            Debug.Log("POWER ADDER WAS NULL!!");
            Debug.Log(GameState.CurrentVehicle.powerAdderStage);
            block.SetActive(false);
            boostControllerBlockNoPowerAdder.SetActive(true);
        }
        else{
            boostControllerBlockNoPowerAdder.SetActive(false);
            block.SetActive(true);
            foreach(Modification mod in modifications){
                if(GameState.CurrentVehicle.HasModificationInstalled(mod.id)){
                    block.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Null entries are skipped. The block is shown unless at least one non-null stage is
    /// installed, so owning only the 6-way controller is enough to hide it.
    /// </summary>
    public void ApplyBlock(Modification[] modifications, GameObject block){
        block.SetActive(true);
        foreach(Modification mod in modifications){
            if(mod != null){
                if(GameState.CurrentVehicle.HasModificationInstalled(mod.id)){
                    block.SetActive(false);
                }
            }
        }
    }


    /// <summary>
    /// Applies the block depending on whether or not the user has bought the item in question
    /// </summary>
    /// <param name="modification">Modification.</param>
    /// <param name="block">Block.</param>
    public void ApplyBlock(Modification modification, GameObject block){

        // Installed means the block is hidden and its siblings, the real controls, are shown. Not
        // installed means the reverse.
        if(GameState.CurrentVehicle.HasModificationInstalled(modification.id)){

            ShowBlock(false,block);

        }
        else{

            ShowBlock(true,block);

        }
    }
	
	/// <summary>
	/// There is no bound check here. ShowPage caps the index at the page count and hides nextLabel
	/// on the last page and previousLabel on page 1.
	/// </summary>
	public void NextPage(){
		currentPageIndex+=1;
		ShowPage();
	}
	public void PreviousPage(){
		currentPageIndex-=1;
		ShowPage();
	}
	
	/// <summary>
	/// The set is chosen by later overrides: street by default, top fuel for Top Fuel and Funny
	/// Car, then diesel, then outlaw or prestige. For example, a diesel-category Top Fuel car gets
	/// dieselPages, and a prestige Outlaw car gets prestigePages.
	/// </summary>
	public void ShowPage(){
		HideAll();

        GameObject[] pages = streetPages;

        if(GameState.CurrentVehicle.Class ==VehicleClass.TopFuel || GameState.CurrentVehicle.Class == VehicleClass.FunnyCar){
            pages = topFuelPages;
        }
        if(GameState.CurrentVehicle.category == VehicleCategory.Diesel){
            pages = dieselPages;
        }

        if(GameState.CurrentVehicle.category == VehicleCategory.Outlaw &&GameState.CurrentVehicle.isPrestige)
        {
            pages = prestigePages;
        }
        else if(GameState.CurrentVehicle.category == VehicleCategory.Outlaw){
            pages = outlawPages;
        }
		// Handles switching to a smaller set. For example, if the index was 6 and the chosen set
		// has 4 pages, page 4 is shown.
		currentPageIndex = Mathf.Min(currentPageIndex, pages.Length);

		// The labels show the neighbouring page names. With index 3, the previous label reads
		// pages[1] and the next label reads pages[3].
		if(currentPageIndex == 1){
			previousLabel.gameObject.SetActive(false);
		}
		else{
			previousLabel.gameObject.SetActive(true);
			previousLabel.text = pages[currentPageIndex-2].name;
		}
		if(currentPageIndex == pages.Length){
			nextLabel.gameObject.SetActive(false);
		}
		else{
			nextLabel.gameObject.SetActive(true);
			nextLabel.text = pages[currentPageIndex].name;
		}

		GameObject page = pages[currentPageIndex-1];
		page.SetActive(true);
		currentLabel.text = page.name;
        if(page.name == "Data Log"){
            dataLoggerScreen.gameObject.SetActive(true);
            dataLoggerScreen.ShowDataLog();
        }
        else if(page.name == "Clutch Setup"){
            dataLoggerScreen.gameObject.SetActive(true);
            dataLoggerScreen.ShowClutchTuning();
        }
        else{
            dataLoggerScreen.gameObject.SetActive(false);
        }
        // The chassis crew-chief overlay appears only on the Drivetrain, Launch and Suspension
        // pages, and only while the chassis tune is on. The fuel and timing overlays follow the
        // fuel tune on every page.
        if(GameState.CurrentVehicle.mechanicChassisTuneOn){
            if(page.name == "Drivetrain" || page.name == "Launch" || page.name == "Suspension"){
                chassisCrewChiefBlock.SetActive(true);
            }
            else{
                chassisCrewChiefBlock.SetActive(false);
            }
        }
        else{
            chassisCrewChiefBlock.SetActive(false);
        }
        if(GameState.CurrentVehicle.mechanicFuelTuneOn){
            fuelCrewChiefBlock.SetActive(true);
            timingCrewChiefBlock.SetActive(true);
        }
        else{
            fuelCrewChiefBlock.SetActive(false);
            timingCrewChiefBlock.SetActive(false);
        }
        // This message pops up each time a prestige car lands on either page, including when the
        // user returns to it.
        if(GameState.CurrentVehicle.isPrestige){
            if(page.name == "Timing" || page.name == "Fuel Rate"){
                UIController.Instance.PopMessage("You are in a prestige car. There is no need to tune timing or fuel rate in it!",true);
            }
        }
		// Saves on every page change. During OnEnable the loading flag turns this call into a
		// no-op.
		SaveTune();
	}

	/// <summary>
	/// Charged in cash; statuses other than success and insufficient funds show nothing. On success
	/// ApplyBlocks recomputes every block from the installed modifications. extraBlock is then hidden
	/// and its siblings shown, overriding what ApplyBlocks set for it.
	/// </summary>
	public void BuyModification(Modification modification, GameObject block, GameObject extraBlock = null){
		var status = Purchase.Item(modification.cost);
		if(status == PurchaseStatus.SUCCESS){
            if(GameState.CurrentVehicle!=null){
    			GameState.CurrentVehicle.AddModification(modification.id, true);
            }
			ApplyBlocks();
            if(extraBlock!=null){
                ShowBlock(false,extraBlock);
            }


		}
		else if(status == PurchaseStatus.INSUFFICIENT_FUNDS){
			UIController.Instance.PopMessage("You don't have enough funds to buy this. You'll need to exit or complete this race " +
				"and then tap the green \"+\" at the top right of the screen to buy gold",true);
		}
	}

	public void BuyTransmission(){
		BuyModification(transmissionModification, transmissionBlock);
	}

	public void BuySuspension(){
		BuyModification(suspensionModification, suspensionBlock);
	}

	public void BuyStage1BoostController(){
		// 3-way
        boostControllerBlockNoPowerAdder.SetActive(false);
        BuyModification(stage1BoostControllerModification, boostControllerBlock);
        boostControl.Refresh();
	}
	public void BuyStage1Timing(){
		// 3-way
		BuyModification(timingStage1Modification, timingBlock);
        // Refresh runs even when the purchase failed.
        timingControl.Refresh();
	}
	public void BuyStage1Fuel(){
		// 3-way
		BuyModification(fuelStage1Modification, fuelBlock);
        fuelControl.Refresh();
	}
	public void BuyLaunch(){
		// fuelBlock is passed as extraBlock, so a successful launch purchase also hides the fuel block
		// and shows its siblings.
		BuyModification(launchModification, launchBlock, fuelBlock);
	}

	/// <summary>
	/// Reloads the vehicle's stored user data under its current key, then pushes each TuneTable
	/// field into its slider. After that it shows either the buy button or the on/off toggle for
	/// each mechanic tune, labelling the toggle with the action it would take.
	/// </summary>
	public void LoadTune(){
        Debug.Log("Loading tune for: " + GameState.CurrentVehicleKey);
        GameState.CurrentVehicle.LoadUserData(GameState.CurrentVehicleKey);
        TuneTable tune = GameState.CurrentVehicle.tune;

        Debug.Log("REAR: " + tune.rearRatio);
        firstRatio.Value = tune.firstRatio;
        secondRatio.Value = tune.secondRatio;
        thirdRatio.Value = tune.thirdRatio;
        fourthRatio.Value = tune.fourthRatio;
        fifthRatio.Value = tune.fifthRatio;
        sixthRatio.Value = tune.sixthRatio;

        rearRatio.Value = tune.rearRatio;
        launchRPM.Value = tune.launchRPM;
        revLimiter.Value = tune.maxRPM;
        tirePSI.Value = tune.tirePSI;
        rearRebound.Value = tune.rearRebound;
        rearCompression.Value = tune.rearCompression;
        rearTravel.Value = tune.rearTravel;
        rearStiffness.Value = tune.rearStiffness;
        shiftLight.Value = tune.shiftLight;
        delayBox.Value = tune.delayBox;
        wheelieBarHeight.Value = tune.wheelieBarHeight;

        if(GameState.CurrentVehicle.boughtMechanicFuelTune){
            continualTuningBuyNow.SetActive(false);
            continualTuningOnOff.SetActive(true);
            if(GameState.CurrentVehicle.mechanicFuelTuneOn){
                continualTuningOnOffLabel.text = "Turn Off";
            }
            else{
                continualTuningOnOffLabel.text = "Turn On";
            }
        }
        else{
            continualTuningOnOff.SetActive(false);
            continualTuningBuyNow.SetActive(true);
        }
        if(GameState.CurrentVehicle.boughtMechanicChassisTune){
            chassisTuningBuyNow.SetActive(false);
            chassisTuningOnOff.SetActive(true);
            if(GameState.CurrentVehicle.mechanicChassisTuneOn){
                chassisTuningOnOffLabel.text = "Turn Off";
            }
            else{
                chassisTuningOnOffLabel.text = "Turn On";
            }
        }
        else{
            chassisTuningOnOff.SetActive(false);
            chassisTuningBuyNow.SetActive(true);
        }
	}
    /// <summary>
    /// Flips the fuel tune state, then reloads so the toggle label matches the new state.
    /// </summary>
    public void FuelTuningToggle(){
        if(!GameState.CurrentVehicle.mechanicFuelTuneOn){
            GameState.CurrentVehicle.SetMechanicFuelTune(true);
        }
        else{
            GameState.CurrentVehicle.SetMechanicFuelTune(false);
        }
        LoadTune();
    }
    /// <summary>
    /// Flips the chassis tune state, then reloads so the toggle label matches the new state.
    /// </summary>
    public void ChassisTuningToggle(){
        if(!GameState.CurrentVehicle.mechanicChassisTuneOn){
            GameState.CurrentVehicle.SetMechanicChassisTune(true);
        }
        else{
            GameState.CurrentVehicle.SetMechanicChassisTune(false);
        }
        LoadTune();
    }
    public void Close(){
		// Deactivating the screen runs OnDisable. SaveTune then saves normally, because loading is
		// false outside OnEnable.
		gameObject.SetActive(false);
		SaveTune();
       
        // The tune is marked as changed only when the "Play" screen is active at close time.
        if(UIController.Instance.IsScreenActive("Play")){
            GameState.CurrentVehicle.tuneChanged = true;
        }

        UIController.Instance.garageCamera.GetComponent<CameraRotate>().allowSwitching = true;
        UIController.Instance.garageCamera.GetComponent<CameraRotate>().disableSlide = false;
	}

    /// <summary>
    /// Activates only the street page whose name matches; it does not change currentPageIndex or
    /// the navigation labels. "Help" also refreshes the mechanic block. Buttons are tinted green on
    /// a name match and white otherwise, and each button needs a "Background" child with a
    /// UISprite.
    /// </summary>
    public override void ShowScreen (string name) {
        foreach(GameObject page in streetPages){
            if(name == "Help"){
                ApplyMechanicBlock();
            }
            if(page.name == name){
                page.SetActive(true);
            }
            else{
                page.SetActive(false);
            }
        }
        foreach(GameObject button in buttons){

            if(button.name == name){
                button.transform.Find("Background").gameObject.GetComponent<UISprite>().color = new Color(0,1,0);
            }
            else{
                button.transform.Find("Background").gameObject.GetComponent<UISprite>().color = new Color(1,1,1);
            }
        }
    }

    /// <summary>
    /// Applies the same green-or-white tint as ShowScreen without changing any page.
    /// </summary>
    public void HighlightButton(string name){
        foreach(GameObject button in buttons){
            if(button.name == name){
                button.transform.Find("Background").gameObject.GetComponent<UISprite>().color = new Color(0,1,0);
            }
            else{
                button.transform.Find("Background").gameObject.GetComponent<UISprite>().color = new Color(1,1,1);
            }
        }
    }

    public void BuyTune(){
    	// Buy a stock tune of the current build
    	var status = Purchase.Item(Utility.MemberDiscount(5000));
    	if(status==PurchaseStatus.SUCCESS){
			GameState.CurrentVehicle.tune = TuneTable.GetTune(GameState.CurrentVehicle.TotalPower,null);
			GameState.CurrentVehicle.Save();
			LoadTune();
            UIController.Instance.PopMessage("Tune has been applied. Good luck!",true);
		}
		else if( status == PurchaseStatus.INSUFFICIENT_FUNDS){
            UIController.Instance.BuyGold(true);
		}
        else{
            UIController.Instance.PopMessage("There was an error :(",true);
        }
    }

    /// <summary>
    /// Two taps are needed: the first only arms reallyClearTune and changes the label, and the
    /// second resets to LoadGenericDefaults and disarms.
    /// </summary>
    public void ClearTune(){
        if(reallyClearTune){
            // A fresh table with generic defaults replaces the current tune, and the label returns
            // to its unarmed text.
            TuneTable newTable = new TuneTable();
            newTable.LoadGenericDefaults();
            GameState.CurrentVehicle.tune = newTable;
            GameState.CurrentVehicle.Save();
            LoadTune();
            reallyClearTune = false;
            clearTuneLabel.text = "Stock Tune";
            UIController.Instance.PopMessage("Tune reverted to stock!",true);
        }
        else{
            UIController.Instance.PopMessage("Doing this will revert the tune back to stock!" +
                " After tapping \"OK\" you must tap the clear button again to confirm this is really what you want to do!",true);
            clearTuneLabel.text = "Tap again to confirm.";
            reallyClearTune = true;
        }
    }

    /// <summary>
    /// Builds a new TuneTable from the sliders. launchRPM and shiftLight are rounded to whole
    /// numbers, so 4012.6 becomes 4013. Fields not set here keep the TuneTable constructor's
    /// values.
    /// </summary>
    public void SaveTune(){
        if(loading){
            return;
        }
        TuneTable tune = new TuneTable();
        tune.firstRatio = firstRatio.Value;
        tune.secondRatio = secondRatio.Value;
        tune.thirdRatio = thirdRatio.Value;
        tune.fourthRatio = fourthRatio.Value;
        tune.fifthRatio = fifthRatio.Value;
        tune.sixthRatio = sixthRatio.Value;

        tune.rearRatio = rearRatio.Value;
        tune.launchRPM = Mathf.RoundToInt(launchRPM.Value);
        tune.maxRPM = revLimiter.Value;
        tune.tirePSI = tirePSI.Value;
        tune.rearRebound = rearRebound.Value;
        tune.rearCompression = rearCompression.Value;
        tune.rearTravel = rearTravel.Value;
        tune.rearStiffness = rearStiffness.Value;
        tune.shiftLight = Mathf.RoundToInt(shiftLight.Value);
        tune.wheelieBarHeight = wheelieBarHeight.Value;

        tune.delayBox = delayBox.Value;

        // If CurrentTune is null, this test still passes, so tuneName becomes null and the named
        // save below is skipped.
        if(GameState.CurrentVehicle.CurrentTune!=string.Empty){
            tune.tuneName = GameState.CurrentVehicle.CurrentTune;
        }

        GameState.CurrentVehicle.tune = tune;
        Debug.Log("Saving tune: " + GameState.CurrentVehicle.key);
        GameState.CurrentVehicle.Save();
        // The vehicle is always saved. The tune is also saved under its name only when that name
        // is neither null nor empty.
        if(tune.tuneName!=string.Empty && tune.tuneName != null){
            GameState.CurrentVehicle.SaveTune(tune.tuneName);
        }
    }

	// Update is called once per frame
	void Update () {
	
	}
}
