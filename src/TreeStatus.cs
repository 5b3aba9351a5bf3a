/// <summary>
/// NONE is 0 and GREEN is 6, coming last after the three amber values.
/// </summary>
public enum TreeStatus
{
    NONE,
    PRESTAGED,
    STAGED,
    ONE_AMBER,
    TWO_AMBER,
    THREE_AMBER,
    GREEN
}
