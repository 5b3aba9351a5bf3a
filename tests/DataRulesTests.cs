/*
 * Checks rules of the game's data in this same process: part wear per run and its JSON round trip,
 * how far a stage-five blower reaches, that tunes from the table are copies with generic
 * fallbacks, and the track level of a generated championship. All tests sit in the "In-process
 * game" collection, so xUnit never runs them alongside other tests of that collection. That
 * matters because they set shared static state such as RaceEvent.CurrentEvents and
 * EngineHost.PrefsPath.
 */
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

// Rules of the game's own data that races and the garage rest on.
[Collection("In-process game")]
public class DataRulesTests
{
    [Fact]
    public void WearLowersConditionRunByRunAndABlownEngineCostsARebuild()
    {
        // A Street turbo car starts with no engine bill. Each AddRun must lower tire condition
        // again, so the check after two runs needs before > afterOne > the current value.
        PartsDegredation wear = new PartsDegredation(VehicleClass.Street, PowerAdderType.Turbo);
        Assert.Equal(0, wear.EngineCost);

        float before = wear.Tires.Condition;
        wear.AddRun();
        float afterOne = wear.Tires.Condition;
        wear.AddRun();
        Assert.True(afterOne < before && wear.Tires.Condition < afterOne);

        // The JSON round trip shows the run count is serialized, since Runs must still read 2 on
        // the copy.
        wear = JsonConvert.DeserializeObject<PartsDegredation>(JsonConvert.SerializeObject(wear));
        Assert.Equal(2, wear.Tires.Runs);

        // A blown engine on this Street turbo setup must set the rebuild cost to exactly 5000.
        wear.BlownEngine();
        Assert.Equal(5000, wear.EngineCost);
    }

    [Fact]
    public void AStageFiveBlowerOnAStreetCarAddsLessThanItsOwnPower()
    {
        PowerAdder blower = PowerAdder.Get(PowerAdderType.Blower, VehicleClass.Street, VehicleCategory.ModernStreet, 5);
        // At a base of 1000, the stage-five blower's MaxPotential must be at least stage four's
        // and at most 2000, so the blower adds no more than the 1000 the engine already has.
        Assert.InRange(blower.MaxPotential(1000), PowerAdder.Get(PowerAdderType.Blower, VehicleClass.Street, VehicleCategory.ModernStreet, 4).MaxPotential(1000), 2000);
    }

    [Fact]
    public void ATuneFromTheTableIsACopyWithTheVehiclesDefaultsAndATuneWithoutDataOrVehicleTakesTheGenericOnes()
    {
        float dial = TuneTable.CalculateDialIn(725);
        TuneTable first = TuneTable.GetTune(725);
        // The GetTune(710) call in between must not change the tune already handed out, nor the
        // dial-in worked out for 725. This is what shows that GetTune returns copies.
        TuneTable.GetTune(710);
        Assert.Equal(725, first.powerLevel);
        Assert.Equal(dial, TuneTable.CalculateDialIn(725));

        Assert.Equal(2.86f, TuneTable.GetTune(750, new Vehicle { category = VehicleCategory.Diesel }).firstRatio);   // the Diesel's own gearing
        // With empty data and no vehicle, the tune falls back to the generic first ratio of 3.664.
        Assert.Equal(3.664f, new TuneTable(string.Empty, null).firstRatio);
    }

    // On the save of a first start (the home territory picked), read in this process.
    [Fact]
    public void AChampionshipIsGeneratedBesideAListedLicenceTestThatGotNoTrack()
    {
        string dir = HostSession.NewDirectory();
        // The host is disposed before the test reads anything, so its save is complete on disk.
        using (var host = new HostSession(dir)) host.FirstStart();
        try
        {
            // Pointing PrefsPath at the save makes PlayerPrefs drop what it held and read this
            // file.
            EngineHost.PrefsPath = Path.Combine(dir, "player.prefs");
            // Exactly one event is listed, a Street licence test, which is the case the name
            // describes.
            RaceEvent.CurrentEvents = new List<RaceEvent> { new RaceEvent(VehicleClass.Street) { EventType = RaceEventType.LICENSE_TEST } };
            Assert.Equal(TrackLevel.PRO, RaceEvent.GenerateChampionship(VehicleClass.Street, 100).Track.Level);
        }
        finally { EngineHost.PrefsPath = null; }
    }
}
