/// <summary>
/// Garden plot stages, numbered from Plow to Ready.
/// </summary>
public enum PlotState
{
    Plow = 0,
    Seed = 1,
    Water = 2,
    Waiting = 3,
    Ready = 4,
}
