/// <summary>
/// Six values numbered 0 to 5; HEADS_UP, being 0, is the default.
/// </summary>
public enum MultiplayerRaceType
{
    HEADS_UP,
    BRACKET,
    GRUDGE,
    INDEX590,
    INDEX890,
    INDEX1050
}
