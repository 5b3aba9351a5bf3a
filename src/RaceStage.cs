/// <summary>
/// Both lanes staged (STAGED), then the tree's delay running (PENDING). PENDING sits above STAGED:
/// RaceTiming re-checks staging only while below STAGED, and starts the tree while PENDING.
/// </summary>
public enum RaceStage
{
    NONE,
    STAGED,
    PENDING
}
