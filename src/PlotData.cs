/*
 * Serializable plot progress: its growth stage and the vegetable type it produces, reset by
 * PlotTrigger.
 */
using System;

[Serializable]
public class PlotData
{
    public PlotState state;
    public VegetableType vegetableType;
}
