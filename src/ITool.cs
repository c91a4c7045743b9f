/// <summary>
/// Held tools used on plots and notified on pickup and drop.
/// </summary>
public interface ITool
{
    void Use(PlotTrigger plot);
    void OnPickup(PlayerHub hub);
    void OnUnPickup(PlayerHub hub);
}
