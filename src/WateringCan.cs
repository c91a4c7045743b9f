/*
 * Watering can tool that stores its holder on pickup and requests a Water challenge on the given
 * plot when used.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class WateringCan : MonoBehaviour , ITool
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
        _hub.PlayerChallenge.RequestChallenge(GardenAction.Water, plot);
    }
}
