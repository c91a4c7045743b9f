/*
 * Seed tool that records its holder on pickup and, when used on a plot, asks that holder's
 * challenge system for a Seed challenge. Use relies on OnPickup having set the holder.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class Seed : MonoBehaviour, ITool
{
    private PlayerHub _hub;
    
    public void OnPickup(PlayerHub hub)
    {
        _hub = hub;
    }

    public void OnUnPickup(PlayerHub hub)
    {
    }

    public void Use(PlotTrigger plot)
    {
        _hub.PlayerChallenge.RequestChallenge(GardenAction.Seed, plot);
        // Used unsubscribes itself on the first callback, so each Use listens for a single
        // challenge end.
        _hub.PlayerChallenge.Callback += Used;
    }

    private void Used()
    {
        _hub.PlayerChallenge.Callback -= Used;
    }
}
