/*
 * Data carried by HyperGardenGameEvent, such as a score or completion stage.
 */
using System;

[Serializable]
public struct HyperPayload
{
    public float data;
    public string MinigameName;
    public VegetableType Vegetable;
    public CompletionStage Completion;
}
