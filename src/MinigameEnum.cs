/// <summary>
/// Identifiers of the two minigame scenes, numbered from zero.
/// </summary>
internal enum MinigameEnum
{
    GeyserBromantikScene = 0,
    InteractALaSuiteScene = 1,
}
