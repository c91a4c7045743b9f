/// <summary>
/// Phases of a game session; the minigame manager starts in INTRO.
/// </summary>
public enum GameStatus
{
    INTRO = 0,
    GARDENING = 1,
    MINIGAME = 2,
    RESULTS = 3,
}
