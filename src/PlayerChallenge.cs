using System;
using UnityEngine;

/// <summary>
/// Button-mash challenge: counts interact presses up to pressCount, then invokes Callback.
/// </summary>
[RequireComponent(typeof(PlayerHub))]
public class PlayerChallenge : MonoBehaviour
{
    [SerializeField] private ButtonMashUI ButtonMashUI;
    [SerializeField] internal int pressCount = 5;

    internal bool isChallenge;
    /// <summary> Invoked once when a challenge ends; callers unsubscribe themselves. </summary>
    internal Action Callback;

    private PlayerHub hub;
    private int presses;
    private int animationId;

    private void Awake()
    {
        hub = GetComponent<PlayerHub>();

        // No prompt before a challenge.
        ButtonMashUI.Hide();
    }

    internal void RequestChallenge(GardenAction action, PlotTrigger plot)
    {
        if (isChallenge)
        {
            return;
        }

        isChallenge = true;
        presses = 0;
        animationId = hub.PlayerAnimation.RequestAnimation(action, this);
        ButtonMashUI.Show();

        hub.InteractEvent += OnMash;
    }

    private void OnMash()
    {
        presses++;
        if (presses < pressCount)
        {
            return;
        }

        hub.InteractEvent -= OnMash;
        hub.PlayerAnimation.StopAnimation(animationId);
        ButtonMashUI.Hide();

        // Cleared only now: handlers subscribed earlier (PlayerPickup.UnPickup) have already
        // seen this last press as part of the challenge.
        isChallenge = false;
        Callback?.Invoke();
    }
}
