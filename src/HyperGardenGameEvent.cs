/*
 * Event channel stored as an asset. Trigger invokes every subscriber of Event with a payload and
 * then logs the asset name. The parameterless Trigger sends a default payload, and
 * TriggerWithPayload sends the serialized TestPayload.
 */
using System;
using UnityEngine;


[CreateAssetMenu(fileName = "HyperEvent", menuName = "Hyper Garden/HyperEvent")]
public class HyperGardenGameEvent : ScriptableObject
{
    internal Action<HyperPayload> Event;
    [SerializeField] HyperPayload TestPayload;

    internal void Trigger(HyperPayload payload)
    {
        Event?.Invoke(payload);
        Debug.Log("Event Fired " + name);
    }

    internal void Trigger()
    {
        Trigger(default);
    }

    private void TriggerWithPayload()
    {
        Trigger(TestPayload);
    }
}
