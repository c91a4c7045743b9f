/*
 * Shovel tool that remembers its holder on pickup and requests a Plow challenge on the given plot
 * when used.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class Shovel : MonoBehaviour, ITool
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
        _hub.PlayerChallenge.RequestChallenge(GardenAction.Plow, plot);
    }
}
