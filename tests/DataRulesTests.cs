using Newtonsoft.Json;
using Xunit;

// Rules of the game's own data that races and the garage rest on.
public class DataRulesTests
{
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
