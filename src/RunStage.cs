/// <summary>
/// NONE is 0 and RACEOVER is 10, so numeric comparisons of these values follow declaration order.
/// </summary>
public enum RunStage
{
    NONE,
    PRESTAGED,
    STAGED,
    TREESTARTED,
    COUNTDOWN,
    STARTED,
    SIXTY,
    SIXSIXTY,
    THOUSAND,
    FINISHED,
    RACEOVER
}
