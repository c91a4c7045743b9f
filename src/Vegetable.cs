/*
 * Harvested item that holds its type and the score value SellTrigger adds when it is sold; as a
 * tool, its Use does nothing on a plot.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class Vegetable : MonoBehaviour, ITool
{
    [Tooltip("The Vegetable Type")] public VegetableType vegetableType;
    [Tooltip("The score value")] public float scoreValue;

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
    }
}
