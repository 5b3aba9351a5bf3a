using Newtonsoft.Json;
using Xunit;

// Rules of the game's own data that races and the garage rest on.
public class DataRulesTests
{
    [Fact]
    public void TimeslipReadBackEqualsWhatWasWritten()
    {
        Timeslip slip = new Timeslip { reactionTime = 0.412f, sixtyFootTime = 1.0731f, quarterMileTime = 10.9876f, trap1320MPH = 128.33f, won = true };

        Timeslip read = new Timeslip(slip.Serialize());

        Assert.Equal(slip.Serialize(), read.Serialize());
        Assert.Equal(10.9876f, read.quarterMileTime);
        Assert.True(read.won);
        Assert.False(read.disqualified);
    }

    [Fact]
    public void WearLowersConditionRunByRunAndABlownEngineCostsARebuild()
    {
        PartsDegredation wear = new PartsDegredation(VehicleClass.Street, PowerAdderType.Turbo);
        Assert.Equal(0, wear.EngineCost);

        float before = wear.Tires.Condition;
        wear.AddRun();
        float afterOne = wear.Tires.Condition;
        wear.AddRun();
        Assert.True(afterOne < before && wear.Tires.Condition < afterOne);

        wear = JsonConvert.DeserializeObject<PartsDegredation>(JsonConvert.SerializeObject(wear));
        Assert.Equal(2, wear.Tires.Runs);

        wear.BlownEngine();
        Assert.Equal(5000, wear.EngineCost);
    }
}
