public enum RaceStage
{
    NONE,
    PENDING,
    STAGED
}
