/// <summary>
/// Minigame result levels, reached at the thresholds in AbstractMiniGameManager.
/// </summary>
public enum CompletionStage
{
    Basic = 0,
    Super = 1,
    Hyper = 2,
}
