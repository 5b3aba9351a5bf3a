using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;

public class DisplayResults : MonoBehaviour {
	public RaceTiming timing;
	public string failureString = string.Empty;
	public Timeslip[] timeslips;
	public int myLane, theirLane;

	public UILabel[] dialIn, rt, sixty, sixSixtyET, sixSixtyMPH, quarterET, quarterMPH, overUnder, runFPS;
	public UILabel wonLost, margin, them, totalWinnings, payout, sponsorBonus, xpEarned, spinTokensEarned, note, engineState, tiresState, repairCost, repairCostGold, myName, theirName, myCombo, theirCombo, et1320, mph1320, et660, mph660;
	public UIButton sendRep;
	public UILabel hideTimes;
	public GameObject hideTimesButton, repButtons, repSentLabel;
	public UILabel repSentLabelText;
	public UILabel overUnderLabel;
	public GameObject addFriendButton, reRaceButton;
	public UILabel timeStamp;
	public UITexture winLoseBackground;
	public GameObject nextRace, retry, backToMap, tune, ybLogo, bangShiftLogo, raceIQLogo, repair, sponsorWindow, watchVideo;
	public UILabel sponsorText;

	public CloudManager cloudManager;
	public int currentPageIndex = 0;

	private bool eventCompleted = false;

	public GameObject exclamation;
	public GameObject[] screens;
	public UILabel previousScreen;
	public UILabel currentScreen;
	public UILabel nextScreen;

	public void NextScreen () {
		if (currentPageIndex + 1 < screens.Length) {
			currentPageIndex++;
			ShowScreen();
		}
	}

	public void PreviousScreen () {
		if (currentPageIndex - 1 >= 0) {
			currentPageIndex--;
			ShowScreen();
		}
	}

	public void ShowScreen () {
		for (int screenIndex = 0; screenIndex < screens.Length; screenIndex++) {
			screens[screenIndex].SetActive(false);
		}
		previousScreen.gameObject.SetActive(true);
		nextScreen.gameObject.SetActive(true);

		if (currentPageIndex > 0) {
			previousScreen.text = screens[currentPageIndex - 1].name;
		} else {
			previousScreen.gameObject.SetActive(false);
		}

		if (currentPageIndex < screens.Length - 1) {
			nextScreen.text = screens[currentPageIndex + 1].name;
		} else {
			nextScreen.gameObject.SetActive(false);
		}

		currentScreen.text = screens[currentPageIndex].name;
		screens[currentPageIndex].SetActive(true);
	}

	public void OnEnable () {
		currentPageIndex = 0;
		eventCompleted = false;
		GameState.NotBusy();
		
		GameState.sessionRaceCount++;

		ShowScreen();

		if (GameState.CurrentVehicle != null && GameState.currentRace != null) {
			if (GameState.currentRace.type != RaceType.TESTNTUNE && !GameState.CurrentVehicle.isPrestige) {
				GameState.CurrentVehicle.PartsWear.AddRun();
				GameState.CurrentVehicle.SavePartsWear();
			}
			if (GameState.CurrentVehicle.PartsWear.Engine.Condition <= 0.90f || GameState.CurrentVehicle.PartsWear.Tires.Condition <= 0.90f) {
				Debug.Log("Setting active");
				exclamation.SetActive(true);
			}
			else {
				exclamation.SetActive(false);
			}
		}
		else {
			Debug.Log("CURRENT VEHICLE WAS NULL!");
		}
		// check for and add daily dyno run
		try {
			int tempToday = DateTime.Now.DayOfYear + DateTime.Now.Year * 1000;
			int tempLastOpenedSum = DataStore.GetInt("LastOpenedSum", DateTime.Now.DayOfYear - 1 + DateTime.Now.Year * 1000);

			if (tempToday > tempLastOpenedSum && GameState.currentEvent != null && GameState.currentEvent.EventType != RaceEventType.TEST) {
				GameState.AddDynoRuns(1);
				UIController.Instance.AddAward("You've earned your daily dyno run!");
				GameState.RacesToday = 0;
				GameState.NegativeRepAvailable = 10;
				DataStore.SetInt("LastOpenedSum", tempToday);
			}
		}
		catch {
			Debug.Log("Had an exception calculating daily dyno bonus");
		}
		
		if (GameState.currentRace.type != RaceType.MULTIPLAYER) {
			UIController.Instance.sessionRecord.SetActive(false);
		}
		else {
			UIController.Instance.sessionRecord.SetActive(true);
		}

		bool bonusEarned = false;
		if (GameState.sessionWinStreak > 0 && GameState.sessionWinStreak % GameState.streakBonusThreshold == 0) {
			List<string> uniqueOpponents = new List<string>();
			foreach (string opponentName in GameState.streakOpponents) {
				if (!uniqueOpponents.Contains(opponentName)) {
					uniqueOpponents.Add(opponentName);
				}
			}
			if (uniqueOpponents.Count >= GameState.streakRequiredOpponents) {
				UIController.Instance.AddAward("Win streak at " + GameState.sessionWinStreak + "!\r\n" + GameState.streakBonus + " Gold BONUS!");
				GameState.AddGold(GameState.streakBonus);
				bonusEarned = true;
				GameState.sessionWinStreak = 0;
				uniqueOpponents.Clear();
			}
			else {
				UIController.Instance.PopMessage("Win streak at " + GameState.sessionWinStreak + ", but you must race at least " + GameState.streakRequiredOpponents + " other racers to earn the gold bonus.", true);
			}
		}
		if (GameState.EnableAds) {
			if (UIController.Instance.adProvider == AdProvider.Unity) {
				// Try to show a video ad
				if (GameState.sessionRaceCount % 4 == 0 || GameState.sessionRaceCount % 2 == 0) {
					if (DataStore.GetInt("EnableVideoAds", 1) == 1) {
						if (Advertisement.IsReady()) {
							if (GameState.sessionRaceCount % 4 == 0 && Application.platform != RuntimePlatform.IPhonePlayer) {
								Advertisement.Show();
							} else if (GameState.sessionRaceCount % 3 == 0 && Application.platform == RuntimePlatform.IPhonePlayer) {
								Advertisement.Show();
							}
						}
					}
				}
			}
		}

		// null this on exit
		MultiplayerManager.Instance.currentRoomOptions = null;
		
		if (DataStore.GetInt("EnableVideoAds", 1) == 1) {
			if (!Advertisement.IsReady()) {
				// Remove the reward button
				watchVideo.SetActive(false);
			}
		}
		else {
			// Remove the reward button
			watchVideo.SetActive(false);
		}

		repButtons.SetActive(false);
		repSentLabel.SetActive(false);
		addFriendButton.SetActive(false);
		reRaceButton.SetActive(false);
		if (GameState.currentRace.type == RaceType.MULTIPLAYER && GameState.RacerName.ToUpper() != "GUEST") {
			GameState.RacesToday += 1;
			if (GameState.RacesToday == GameState.dailyRacesThreshold && !bonusEarned) {
				GameState.AddGold(GameState.dailyRacesBonus);
				UIController.Instance.AddAward(GameState.dailyRacesThreshold + " races today!\r\nYou get " + GameState.dailyRacesBonus + " Gold!");
			}
			repButtons.SetActive(GameState.EnableChat);
			string opponentId = ((MultiplayerRace)GameState.currentRace).opponentPlayerId.ToString();
			addFriendButton.SetActive(GameState.EnableChat && !GameState.HasFriend(opponentId) && opponentId != "0");
			if (MultiplayerManager.Instance.isHost && GameState.EnableChat) {
				retry.SetActive(false);
				nextRace.SetActive(false);
				backToMap.SetActive(false);
				reRaceButton.SetActive(true);
			}
		}

		if (GameState.currentRace.type == RaceType.MULTIPLAYER) {
			UIController.Instance.winLossRecord.text = GameState.sessionWins + "/" + GameState.sessionLosses;
			UIController.Instance.winStreak.text = GameState.sessionWinStreak.ToString();
			int racesToWin = GameState.streakBonusThreshold - (GameState.sessionWinStreak % GameState.streakBonusThreshold);
			int racesToEarn = Mathf.Max(GameState.dailyRacesThreshold - GameState.RacesToday, 0);
			UIController.Instance.streakStatus.text = "Win " + racesToWin + " more in a row to earn " + GameState.streakBonus + " gold!";
			if (GameState.RacesToday >= GameState.dailyRacesThreshold) {
				UIController.Instance.dailyRacesStatus.text = string.Empty;
			}
			else {
				UIController.Instance.dailyRacesStatus.text = "Race " + racesToEarn + " more in a row to earn " + GameState.dailyRacesBonus + " gold!";
			}
			UIController.Instance.sessionRecord.SetActive(true);
		}

		// Toggled member prompt
		if (GameState.RaceCount > 15 && GameState.RaceCount % 5 == 0 && DataStore.GetInt("NoToMembershipOffer", 0) != 1) {
			if (!GameState.IsMember) {
				UIController.Instance.ShowMemberPrompt();
			}
		}

		if (GameState.currentRace.type == RaceType.MULTIPLAYER) {
			MultiplayerManager.Instance.LeaveRace();
		}

		UIController.Instance.ShowAward(true);

		if (failureString != null && failureString != string.Empty) {
			UIController.Instance.ShowFailure(failureString);
		}
		
		#if UNITY_ANDROID || UNITY_EDITOR || UNITY_IPHONE
		if (Application.installMode != ApplicationInstallMode.Store) {
			overUnderLabel.text = "O / U";
		}
		#endif
		timeStamp.text = DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString();
	}

	public void Tune () {
		if (GameState.CurrentVehicle.category == VehicleCategory.FunnyCar || GameState.CurrentVehicle.category == VehicleCategory.TopFuel) {
			UIController.Instance.SetupDataLogger();
			UIController.Instance.ShowScreenSimple("DataLogger", false);
			UIController.Instance.footer.SetActive(false);
		}
		else {
			UIController.Instance.ShowScreen("Tune", false, false, true, false, true, false, true);
		}
	}

	public void SendRep () {
		repButtons.SetActive(false);
		repSentLabel.SetActive(true);
		repSentLabelText.text = "Rep sent!";
		CommunicationHandler.Instance.SendRepPointAdded(((MultiplayerRace)GameState.currentRace).opponentPlayerId.ToString());
	}

	public void AddFriend () {
		GameState.AddFriend(((MultiplayerRace)GameState.currentRace).opponentPlayerId.ToString(), MultiplayerManager.Instance.networkPlayerName, true);
		UIController.Instance.PopMessage("Friend added!", true);
		CommunicationHandler.Instance.communicationClient.AddFriends(new string[] { ((MultiplayerRace)GameState.currentRace).opponentPlayerId.ToString() });
		addFriendButton.SetActive(false);
	}

	public void TakeRep () {
		if (GameState.NegativeRepAvailable > 0) {
			repButtons.SetActive(false);
			repSentLabel.SetActive(true);
			GameState.NegativeRepAvailable -= 1;
			repSentLabelText.text = "Rep taken!";
			CommunicationHandler.Instance.SendRepPointRemoved(((MultiplayerRace)GameState.currentRace).opponentPlayerId.ToString());
		}
		else {
			UIController.Instance.PopMessage("You cannot send negative rep anymore today. You can only do that 10 times a day.", true);
		}
	}

	public void HandleResult () {
		failureString = string.Empty;
		if (GameState.currentRace.type == RaceType.TESTNTUNE || GameState.currentEvent == null) {   //if not in an event
			return;
		}
		Race eventRace = GameState.currentEvent.CurrentRace();
		eventRace.playerTimeslip = timeslips[RaceTiming.Instance.playerLaneIndex];
		eventRace.opponentTimeslip = timeslips[RaceTiming.Instance.opponentLaneIndex];

		GameState.currentEvent.RaceComplete(eventRace, timeslips[RaceTiming.Instance.playerLaneIndex].won, false);
		if (GameState.currentEvent.EventType == RaceEventType.TEST) {
			if (GameState.currentEvent.MetGoal()) {
				Debug.Log("MET GOAL!!!");
			}
			else if (GameState.currentRace != null && GameState.currentRace.type != RaceType.MULTIPLAYER || GameState.currentRace == null) {
				UIController.Instance.AddAward("You did not pass the test! Try again to earn your license!");
				UIController.Instance.ShowAward(false);
			}
		}
		if (GameState.currentEvent.IsComplete()) {
			eventCompleted = true;
			GameState.currentEvent.ApplyResult(false);
			if (GameState.currentEvent.EventType == RaceEventType.CHAMPIONSHIP_EVENT || GameState.currentEvent.EventType == RaceEventType.SMALL_EVENT) {
				if (!GameState.currentEvent.DidQualify) {
					failureString = "You did not qualify! Install \r\nsome mods and try again!";
				} else if (GameState.currentEvent.FinishPosition > 2) {
					failureString = "You were eliminated from the event!\r\n Install some mods and try again!";
				} else {
					if (GameState.currentEvent.FinishPosition == 2) {
						UIController.Instance.AddAward("Great racing! You finished\r\n2nd in the event.");
					}
					else {
						UIController.Instance.AddAward("Great racing!\r\nYou won the event!");
					}
				}
			}
		}
		payout.text = "+" + GameState.currentEvent.CashEarned.ToString("$0");
		xpEarned.text = "+" + GameState.currentEvent.XPEarned.ToString();
		spinTokensEarned.text = "+" + GameState.currentEvent.SpinTokensEarned.ToString();

		RaceEvent.Save();
	}

	public void NextRace () {
		UIController.Instance.ShowScreen("RaceInfo", true, false, true, true, false, true, true);
		UIController.Instance.raceInfoScreen.Populate(GameState.currentEvent);
	}

	public void ReRace () {
		UIController.Instance.hostScreen.raceType = ((MultiplayerRace)GameState.currentRace).multiplayerRaceType;
		UIController.Instance.hostScreen.recipientPlayerId = ((MultiplayerRace)GameState.currentRace).opponentPlayerId.ToString();
		UIController.Instance.hostScreen.forceHeadsUp = false;
		UIController.Instance.hostScreen.showRaceTypeOptions = true;
		UIController.Instance.ShowScreen("Host");
	}
	
	public void RetryRace () {
		if (GameState.currentRace.type == RaceType.TESTNTUNE) {
			StartTuning();
		}
		else {
			UIController.Instance.StartRace(UnityEngine.Random.Range(0,2), true);
		}
	}

	public void WatchVideo () {
		ShowOptions tempOptions = new ShowOptions();
		tempOptions.pause = true;
		tempOptions.resultCallback = (result) => {
			if (result == ShowResult.Finished) {
				int amount = UnityEngine.Random.Range(5, 11);
				GameState.AddGold(amount);
				UIController.Instance.AddAward("You earned " + amount + " gold!");
				watchVideo.SetActive(false);
			}
			else {
				UIController.Instance.PopMessage("No gold earned. Video failed or skipped.", true);
			}
		};
		Advertisement.Show(null, tempOptions);
	}

	public void CloseSponsorWindow () {
		sponsorWindow.SetActive(false);
	}

	public void StartTuning () {
		UIController.Instance.StartRace(myLane, false);
	}
	
	public void PostScreenshot () {
	}
	
	public void Repair () {
		UIController.Instance.RepairNow();
		SetVehicleState();
	}

	public void SetVehicleState () {
		engineState.text = Mathf.RoundToInt(GameState.EngineStatePercentage * 100).ToString() + "%";
		tiresState.text = Mathf.RoundToInt(GameState.TireStatePercentage * 100).ToString() + "%";		
		repairCost.text = GameState.RepairCosts.ToString("$0");
		if (!GameState.currentRace.isTutorial && GameState.CurrentVehicle != null) {
			repairCostGold.text = Utility.CashCostToGoldCost(GameState.RepairCosts).ToString();
		}
		else {
			repairCostGold.text = "$0.00";
		}
	}
	
	public void SubmitScore (int leaderboardId, long runId, float score) {
		cloudManager.SubmitScore(leaderboardId, runId, score);
	}

	public void SetAchievements (long runId) {
		float finishTime = timeslips[RaceTiming.Instance.playerLaneIndex].finishTime;
		float speed = timeslips[RaceTiming.Instance.playerLaneIndex].trap1320MPH;
		//Quarter mile only
		if (GameState.currentRace.DistanceInFeet() == GameState.QUARTER_MILE) {
			if (GameState.currentRace.type != RaceType.HIREDGUN) {
				//leaderboards
				SubmitScore(1, runId, finishTime);
				SubmitScore(2, runId, speed);
	
				//achievements
				if (GameState.CurrentVehicle.hasBlower) {
					SubmitScore(8, runId, finishTime);
				}
				else if (GameState.CurrentVehicle.hasTurbo) {
					SubmitScore(9, runId, finishTime);
				}
				else if (GameState.CurrentVehicle.hasNitrous) {
					SubmitScore(10, runId, finishTime);
				}
				else {
					SubmitScore(4, runId, finishTime);
				}
	
				if (GameState.CurrentVehicle.BlockType() == 1) {
					SubmitScore(11, runId, finishTime);
				}
	
				if (GameState.CurrentVehicle.tires == "Street Tires") {
					SubmitScore(3, runId, finishTime);
				} else if (GameState.CurrentVehicle.tires == "Drag Radials") {
					SubmitScore(13, runId, finishTime);
				} else if (GameState.CurrentVehicle.tires == "ET Streets") {
					SubmitScore(6, runId, finishTime);
				} else if (GameState.CurrentVehicle.tires.Contains("10.5")) {
					SubmitScore(5, runId, finishTime);
				} else if (GameState.CurrentVehicle.tires.Contains("Full Slicks")) {
					SubmitScore(7, runId, finishTime);
				}
			}
			SubmitScore(12, runId, GameState.RaceCount);
		}
	}

	public void HandleStreak (bool won) {
		if (MultiplayerManager.Instance.networkPlayerName.ToUpper() != "GUEST" && GameState.RacerName.ToUpper() != "GUEST") {
			repButtons.SetActive(true);
			if (!won) {
				GameState.sessionLosses++;
				GameState.sessionWinStreak = 0;
				GameState.streakOpponents.Clear();
			}
			else {
				GameState.sessionWins++;
				GameState.sessionWinStreak++;
				GameState.streakOpponents.Add(MultiplayerManager.Instance.networkPlayerName.ToUpper());
			}
		}

		if (GameState.RacerName.ToUpper() == "GUEST") {
			UIController.Instance.signInPrompt.SetActive(true);
			UIController.Instance.streakData.SetActive(false);
		}
		else {
			UIController.Instance.signInPrompt.SetActive(false);
			UIController.Instance.streakData.SetActive(true);
		}
	}

	public void Populate (Timeslip[] timeslips) {
		payout.text = "---";
		totalWinnings.text = "---";
		xpEarned.text = "---";
		spinTokensEarned.text = "---";
		GameState.RaceCount++;
		sponsorWindow.SetActive(false);
		this.timeslips = timeslips;
		if ((timeslips.Length > 1 && timeslips[1].reactionTime < 0) || timeslips[0].reactionTime < 0) {
			margin.text = "Redlight";
		}
		else {
			margin.text = Utility.Round(timeslips[RaceTiming.Instance.playerLaneIndex].margin).ToString();
        }
		int opponentIndex;
		if (RaceTiming.Instance.playerLaneIndex == 0) {
			opponentIndex = 1;
		} else {
			opponentIndex = 0;
		}
        
        Debug.Log("1000 ET: " + timeslips[RaceTiming.Instance.playerLaneIndex].thousandFootTime);
        Debug.Log("1000 MPH: " + timeslips[RaceTiming.Instance.playerLaneIndex].trap1000MPH);

		myName.gameObject.SetActive(false);
		theirName.gameObject.SetActive(false);
		myCombo.gameObject.SetActive(false);
		theirCombo.gameObject.SetActive(false);
		PopulateSlip(timeslips[RaceTiming.Instance.playerLaneIndex], 0);
		repair.SetActive(GameState.currentRace.type != RaceType.HIREDGUN);
		if (timeslips.Length > 1) { 
			PopulateSlip(timeslips[opponentIndex],1);
		}

		if (!GameState.currentRace.isTutorial && GameState.currentRace.type != RaceType.TESTNTUNE && GameState.currentRace.type != RaceType.HIREDGUN) {
			bool foreclosureRace = false;
			if (GameState.currentRace.type == RaceType.MULTIPLAYER && GameState.currentRace.payout == 0) {
				foreclosureRace = true;
			}
			if (!foreclosureRace && RaceTiming.Instance.playerCarController.blewUp && !GameState.CurrentVehicle.isPrestige) { // player blew up
				GameState.CurrentVehicle.PartsWear.BlownEngine();
				GameState.CurrentVehicle.SavePartsWear();
			}
		}
		
		SetVehicleState();
		if (!GameState.currentRace.isTutorial && GameState.currentRace.type != RaceType.HIREDGUN) {
			engineState.text = Mathf.RoundToInt(GameState.EngineStatePercentage * 100).ToString() + "%";
			tiresState.text = Mathf.RoundToInt(GameState.TireStatePercentage * 100).ToString() + "%";
		}
		else {
			engineState.text = "--";
			tiresState.text = "--";
		}

		if (GameState.currentEvent != null && 
			(GameState.currentEvent.EventType != RaceEventType.TEST && GameState.currentEvent.EventType != RaceEventType.MULTIPLAYER)) { //is a championship
			Debug.Log("Race type: " + GameState.currentRace.type);
			if (timeslips[RaceTiming.Instance.playerLaneIndex].won || (!timeslips[RaceTiming.Instance.playerLaneIndex].won && GameState.currentRace.type == RaceType.QUALIFYING)) { //was victory
				HandleResult();
				if (eventCompleted) {
					backToMap.SetActive(true);
					retry.SetActive(false);
					nextRace.SetActive(false);
				} else {
					backToMap.SetActive(false);
					retry.SetActive(false);
					nextRace.SetActive(true);
				}
			} else { //is a championship, but not won
				HandleResult();
				note.text = RaceNote.RandomTip;

				if (eventCompleted) {
					backToMap.SetActive(true);
					retry.SetActive(false);
					nextRace.SetActive(false);
				} else {
					backToMap.SetActive(false);
					retry.SetActive(false);
					nextRace.SetActive(true); 
				}
			}
		}
		else if (GameState.currentEvent != null && GameState.currentEvent.EventType == RaceEventType.TEST) { //is a license test
			if (timeslips[RaceTiming.Instance.playerLaneIndex].won) { //won the last leg of the license test
				HandleResult();
			}
			else { //lost the last leg of the license test
				HandleResult();
				note.text = RaceNote.RandomTip;
				backToMap.SetActive(true);
				retry.SetActive(false);
				nextRace.SetActive(false);
			}
		}
		else { //isn't an event and is a single race
			note.text = RaceNote.RandomTip;
		}

		#region NON ANOMALY WINNINGS DISPLAY
		if ((GameState.currentRace.type == RaceType.MULTIPLAYER || GameState.currentRace.type == RaceType.QUICK)) { // is multiplayer or quick race
			if (GameState.currentRace.type == RaceType.MULTIPLAYER) {
				myName.gameObject.SetActive(true);
				myCombo.gameObject.SetActive(true);
				theirCombo.gameObject.SetActive(true);
				theirName.gameObject.SetActive(true);
				myName.text = GameState.RacerName;
				myCombo.text = GameState.CurrentVehicle.FullComboString();
				theirName.text = MultiplayerManager.Instance.networkPlayerName;
				theirCombo.text = GameState.currentRace.opponentComboString;
			}
			if (!timeslips[RaceTiming.Instance.playerLaneIndex].won ||  // lost
			  (RaceTiming.Instance.disqualified[RaceTiming.Instance.playerLaneIndex] || // or cut lights
			   !isValidTime(Utility.VehicleClassName(GameState.CurrentVehicle.Class, false), timeslips[RaceTiming.Instance.playerLaneIndex].finishTime))) { // or invalid finish time
				if (RaceTiming.Instance.disqualified[RaceTiming.Instance.playerLaneIndex] || 
				    !isValidTime(Utility.VehicleClassName(GameState.CurrentVehicle.Class, false), timeslips[RaceTiming.Instance.playerLaneIndex].finishTime)) {
					margin.text = "DQ";
				}
				int cashLost = GameState.currentRace.calculatedPayout;
                if (GameState.MemberLevel == MemberLevel.Gold) {
                    cashLost = Mathf.RoundToInt((float)cashLost * 0.9f);
                }
				
				winLoseBackground.color = new Color(0.35f, 0.0f, 0.0f);
				wonLost.text = "You lost!";
				sponsorBonus.text = "---";
				HandleStreak(false);
				if (timeslips[opponentIndex].finishTime == 0 || 
				    (GameState.currentRace.type == RaceType.MULTIPLAYER && 
				     (!isValidTime(((MultiplayerRace)GameState.currentRace).vehicleClass, timeslips[RaceTiming.Instance.playerLaneIndex].finishTime) ||
				      !isValidTime(((MultiplayerRace)GameState.currentRace).opponentClass, timeslips[RaceTiming.Instance.opponentLaneIndex].finishTime)))) {
					wonLost.text = "PUSH";
					payout.text = "$0";
					totalWinnings.text = "$0";
					GameState.AddCash(Utility.MemberDiscount(GameState.currentRace.calculatedPayout));
				}
				else if (cashLost <= GameState.Cash) {
					totalWinnings.text = "-" + cashLost.ToString("$0,0");
				}
				else {
					totalWinnings.text = "-" + Utility.CashCostToGoldCost(cashLost) + "g";
					payout.text = "-" + Utility.CashCostToGoldCost(cashLost) + "g";
				}
				
			} else { //won
				if (RaceTiming.Instance.disqualified[opponentIndex]) {
					margin.text = "DQ";
				}
				wonLost.text = "You won!";
				winLoseBackground.color = new Color(0.0f, 0.35f, 0.0f);
				HandleStreak(true);
				sponsorBonus.text = "---";
				totalWinnings.text = GameState.currentRace.calculatedPayout.ToString("$0,0");
				if (timeslips.Length == 2 && timeslips[opponentIndex] != null && timeslips[opponentIndex].finishTime > 0) {
					payout.text = GameState.currentRace.calculatedPayout.ToString("$0,0");
					GameState.AddCash(GameState.currentRace.calculatedPayout + Utility.MemberDiscount(GameState.currentRace.calculatedPayout));
				}
				else {
					margin.text = "PUSH";
					payout.text = "---";
					GameState.AddCash(Utility.MemberDiscount(GameState.currentRace.calculatedPayout));
				}
			}
		} else if (!timeslips[RaceTiming.Instance.playerLaneIndex].won && GameState.currentRace.type != RaceType.TESTNTUNE) { //player lost and it wasn't a test
			wonLost.text = "You lost!";
			winLoseBackground.color = new Color(0.35f, 0.0f, 0.0f);
			sponsorBonus.text = "---";
		} else if (GameState.currentRace.type == RaceType.TESTNTUNE) { //tuning pass
			wonLost.text = "Nice run!";
			sponsorBonus.text = "---";
			payout.text = GameState.currentRace.payout.ToString("$0,0");
			totalWinnings.text = GameState.currentRace.payout.ToString("$0,0");
			GameState.AddCash(GameState.currentRace.payout);
		} else if (timeslips[RaceTiming.Instance.playerLaneIndex].won) { // won
			int winnings = 0;
			if (GameState.currentRace.id == GameState.CareerProgress) GameState.CareerProgress++;
			wonLost.text = "You won!";
			winLoseBackground.color = new Color(0.0f, 0.35f, 0.0f);
			if (GameState.currentRace.sponsorName != null) {
				sponsorWindow.SetActive(true);
				DataStore.SetInt("Sponsor_" + GameState.currentRace.sponsorName, GameState.currentRace.sponsorBonus);
				if (GameState.currentRace.sponsorName == "YellowBullet.com") {
					ybLogo.SetActive(true);
					bangShiftLogo.SetActive(false);
					raceIQLogo.SetActive(false);
				}
				if (GameState.currentRace.sponsorName == "BangShift.com") {
					ybLogo.SetActive(false);
					bangShiftLogo.SetActive(true);
					raceIQLogo.SetActive(false);
				}
				if (GameState.currentRace.sponsorName == "RaceIQ.com") {
					ybLogo.SetActive(false);
					bangShiftLogo.SetActive(false);
					raceIQLogo.SetActive(true);
				}
				sponsorText.text = GameState.currentRace.sponsorName + " will now pay you a bonus of " + GameState.currentRace.sponsorBonus.ToString("$0") + " for each race win!";
			}
			else { 
				sponsorWindow.SetActive(false);
			} 
			int actualSponsorBonus = DataStore.GetInt("Sponsor_YellowBullet.com") + DataStore.GetInt("Sponsor_BangShift.com") + DataStore.GetInt("Sponsor_RaceIQ.com");
			if (actualSponsorBonus > 0) {
				if (GameState.MemberLevel == MemberLevel.Gold) {
					actualSponsorBonus = Mathf.RoundToInt(actualSponsorBonus * 1.15f);
				}
				else if (GameState.MemberLevel == MemberLevel.Silver) {
					actualSponsorBonus = Mathf.RoundToInt(actualSponsorBonus * 1.1f);
				}
				winnings += actualSponsorBonus;
				sponsorBonus.text = actualSponsorBonus.ToString("$0");
			}
			else { 
				sponsorBonus.text = "---";
			}
			winnings += GameState.currentRace.calculatedPayout;
			totalWinnings.text = winnings.ToString("$0,0");
			GameState.AddCash(winnings);
		}
		#endregion
		if (GameState.currentRace.type == RaceType.TESTNTUNE) {
			Debug.Log("1");
			backToMap.SetActive(false);
			retry.SetActive(true);
			nextRace.SetActive(false);
		}
		else if (GameState.currentEvent != null && GameState.currentEvent.EventType == RaceEventType.SINGLE_RACE) {
			Debug.Log("2");
			retry.SetActive(false);
			nextRace.SetActive(false);
			backToMap.SetActive(true);
		}
		else if (GameState.currentRace.type == RaceType.MULTIPLAYER) {
			Debug.Log("2");
			retry.SetActive(false);
			nextRace.SetActive(false);
			backToMap.SetActive(true);
		}

		// SUBMIT TO THE CLOUD
		if (GameState.LoggedIn) {
			int opponentplayerId = 0;
			int raceId = 0;
			if (GameState.currentRace is MultiplayerRace) {
				opponentplayerId = ((MultiplayerRace)GameState.currentRace).opponentPlayerId;
				raceId = ((MultiplayerRace)GameState.currentRace).raceId;
			}
			if (timeslips[RaceTiming.Instance.playerLaneIndex].sixSixtyFootTime > 0.7f && timeslips[RaceTiming.Instance.playerLaneIndex].finishTime > 0 && !UIController.Instance.requireKey) {
				cloudManager.SubmitRun(timeslips[RaceTiming.Instance.playerLaneIndex], opponentplayerId, raceId, (int)GameState.currentRace.type, GameState.currentRace.isBracket,
                                       GameState.currentRace.DistanceInFeet(), GameState.CurrentVehicle.FullComboString(), RunSubmitted);
			}
		}
	}

	public void RunSubmitted (CloudRequest response) {
		try {
			if (response.HasData && response.Response[0] != null && response.Response[0].ContainsKey("RunId")) {
				long runId = long.Parse(response.Response[0]["RunId"].ToString());
				SetAchievements(runId);
			}
		}
		catch (Exception e) {
			Debug.Log("Exception: " + e.Message);
		}
	}

	IEnumerator StopRecording (float waitTime) {
		yield return new WaitForSeconds(waitTime);
    }

    string FormatNote(string noteText, int count) {
        noteText = noteText.Replace("#", count.ToString());
        if (count > 1) {
            noteText = noteText.Replace("[p]", "s");
        } else {
            noteText = noteText.Replace("[p]", string.Empty);
        }
        return noteText;
    }

    public void HideTimes() {
        if (hideTimes.text == "-") {
            ClearTimes(0);
            ClearTimes(1);
            hideTimes.text = "+";
        } else {
            PopulateSlip(timeslips[RaceTiming.Instance.playerLaneIndex],0);
            hideTimes.text = "-";
        }
    }

    bool isValidTime(string vehicleClass, float time) {
        bool valid = true;
        string className = vehicleClass.ToUpper().Replace(" ", string.Empty);
        int distance = GameState.currentRace.DistanceInFeet();
        if (className == "PROMOD" || className == "STREET") {
            if ((distance == GameState.SIX_SIXTY_FEET && time < 2f) || (distance == GameState.THOUSAND_FEET && time < 4f) || (distance == GameState.QUARTER_MILE && time < 5f)) {
                valid = false;
            }
        }
        if (className == "TOPFUEL" || className == "FUNNYCAR") {
            if ((distance == GameState.SIX_SIXTY_FEET && time < 2f) || (distance == GameState.THOUSAND_FEET && time < 3.4f) || (distance == GameState.QUARTER_MILE && time < 3.6f)) {
                valid = false;
            }
        }
        return valid;
    }

    void ClearTimes(int index) {
        dialIn[index].text = "---";
        rt[index].text = "---";
        sixty[index].text = "---";
        sixSixtyET[index].text = "---";
        sixSixtyMPH[index].text = "---";
        quarterET[index].text = "---";
        quarterMPH[index].text = "---";
        overUnder[index].text = "---";
        runFPS[index].text = "---";
        margin.text = "---";
    }

    void PopulateSlip(Timeslip timeslip, int index) {
        hideTimesButton.gameObject.SetActive(false);
        if (timeslip.finishTime == 0) {
            ClearTimes(index);
        } else {
            if (GameState.currentRace is MultiplayerRace && ((MultiplayerRace)GameState.currentRace).multiplayerRaceType == MultiplayerRaceType.GRUDGE && index != 0) {
                hideTimes.gameObject.SetActive(true);
                ClearTimes(index);
            } else {
                if (GameState.currentRace.isBracket || 
                   (GameState.currentRace is MultiplayerRace && 
                   (((MultiplayerRace)GameState.currentRace).multiplayerRaceType == MultiplayerRaceType.BRACKET || 
                    ((MultiplayerRace)GameState.currentRace).multiplayerRaceType == MultiplayerRaceType.INDEX1050 || 
                    ((MultiplayerRace)GameState.currentRace).multiplayerRaceType == MultiplayerRaceType.INDEX590 || 
                    ((MultiplayerRace)GameState.currentRace).multiplayerRaceType == MultiplayerRaceType.INDEX890))) {
                    dialIn[index].text = Utility.Round(timeslip.dialTime).ToString();
                    if (timeslip.dialTime < 0 && !dialIn[index].text.Contains("-")) {
                        dialIn[index].text = "-" + dialIn[index].text;
                    }
                    if (timeslip.overUnderTime < 0) { 
                        overUnder[index].text = "-" + Utility.Round(timeslip.overUnderTime).ToString().Replace("-", string.Empty);
                    } else {
                        overUnder[index].text = Utility.Round(timeslip.overUnderTime).ToString();
                    }
                    if (overUnder[index].text == "-0") {
                        overUnder[index].text = "-0.0001";
                    }
                } else {
                    overUnder[index].text = "---";
                    dialIn[index].text = "---";
                }
                if (timeslip.reactionTime < 0) {
                    rt[index].text = "-" + Utility.Round(timeslip.reactionTime).ToString().Replace("-", string.Empty);
                } else {
                    rt[index].text = Utility.Round(timeslip.reactionTime).ToString();
                }
                sixty[index].text = Utility.Round(timeslip.sixtyFootTime).ToString();

                if (GameState.currentRace.type == RaceType.MULTIPLAYER) {
                    try {
                        runFPS[0].text = Utility.VehicleClassName(GameState.CurrentVehicle.Class, false);
                        runFPS[1].text = ((MultiplayerRace)GameState.currentRace).opponentClass;
                        runFPS[0].gameObject.SetActive(true);
                        runFPS[1].gameObject.SetActive(true);
                    }
                    catch (System.Exception) {}
                }
                else {
                    runFPS[0].gameObject.SetActive(false);
                    runFPS[1].gameObject.SetActive(false);
                }

                if (GameState.currentRace.DistanceInFeet() == GameState.QUARTER_MILE) {
                    et1320.text = "1/4 ET:";
                    mph1320.text = "1/4 MPH:";
                    et660.text = "1/8 ET:";
                    mph660.text = "1/8 MPH:";
                    sixSixtyET[index].text = Utility.Round(timeslip.sixSixtyFootTime).ToString();
                    sixSixtyMPH[index].text = Utility.Round(timeslip.trap660MPH).ToString();
                    if (timeslip.quarterMileTime > 0) {
                        quarterET[index].text = Utility.Round(timeslip.quarterMileTime).ToString();
                    } else {
                        quarterET[index].text = Utility.Round(timeslip.finishTime).ToString();
                    }
                    quarterMPH[index].text = Utility.Round(timeslip.trap1320MPH).ToString();
                } else if (GameState.currentRace.DistanceInFeet() == GameState.HALF_MILE) {
                    et1320.text = "1/2 ET:";
                    mph1320.text = "1/2 MPH:";
                    et660.text = "1/4 ET:";
                    mph660.text = "1/4 MPH:";
                    sixSixtyET[index].text = Utility.Round(timeslip.quarterMileTime).ToString();
                    sixSixtyMPH[index].text = Utility.Round(timeslip.trap1320MPH).ToString();
                    quarterET[index].text = Utility.Round(timeslip.halfMileTime).ToString();
                    quarterMPH[index].text = Utility.Round(timeslip.trapHalfMileMPH).ToString();
                } else if (GameState.currentRace.DistanceInFeet() == GameState.MILE) {
                    et1320.text = "1/8 ET:";
                    mph1320.text = "1/8 MPH:";
                    et660.text = "330 ET:";
                    mph660.text = "330 MPH:";
                    sixSixtyET[index].text = Utility.Round(timeslip.threeThirtyFootTime).ToString();
                    sixSixtyMPH[index].text = Utility.Round(timeslip.trap330MPH).ToString();
                    quarterET[index].text = Utility.Round(timeslip.sixSixtyFootTime).ToString();
                    quarterMPH[index].text = Utility.Round(timeslip.trap660MPH).ToString();
                } else if (GameState.currentRace.DistanceInFeet() == GameState.THOUSAND_FEET) {
                    et1320.text = "1000 ET:";
                    mph1320.text = "1000 MPH:";
                    sixSixtyET[index].text = Utility.Round(timeslip.sixSixtyFootTime).ToString();
                    sixSixtyMPH[index].text = Utility.Round(timeslip.trap660MPH).ToString();					
                    quarterET[index].text = Utility.Round(timeslip.thousandFootTime).ToString();
                    quarterMPH[index].text = Utility.Round(timeslip.trap1000MPH).ToString();
                } else {
                    et1320.text = "1/8 ET:";
                    mph1320.text = "1/8 MPH:";
                    et660.text = "330 ET:";
                    mph660.text = "330 MPH:";
                    sixSixtyET[index].text = Utility.Round(timeslip.threeThirtyFootTime).ToString();
                    sixSixtyMPH[index].text = Utility.Round(timeslip.trap330MPH).ToString();
                    quarterET[index].text = Utility.Round(timeslip.sixSixtyFootTime).ToString();
                    quarterMPH[index].text = Utility.Round(timeslip.trap660MPH).ToString();
                }
            }
        }
    }
}
