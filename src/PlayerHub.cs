using System;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// The player's hub: receives the PlayerInput messages and gives access to the player's parts.
/// </summary>
[DisallowMultipleComponent]
public class PlayerHub : MonoBehaviour
{
    internal Vector2 InputMovement;

    internal event Action InteractEvent;
    internal event Action HyperButtonEvent;

    public bool MoveEnabled = true;
    public bool InteractEnabled = true;

    /// <summary> Set while another component owns the interact button. </summary>
    internal bool OverrideInteract;
    /// <summary> Set while another component owns the hyper button. </summary>
    internal bool OverrideHyper;
    /// <summary> Animation id kept by the plot the player waits at. </summary>
    internal int animationId;

    /// <summary> Movement is blocked while a challenge runs. </summary>
    internal bool ControlsEnabled => MoveEnabled && (PlayerChallenge == null || !PlayerChallenge.isChallenge);

    // A lobby player may lack some parts; they stay null.
    internal PlayerPickup PlayerPickup { get; private set; }
    internal PlayerChallenge PlayerChallenge { get; private set; }
    internal PlayerAnimation PlayerAnimation { get; private set; }
    internal PlayerMovement PlayerMovement { get; private set; }

    private void Awake()
    {
        PlayerPickup = GetComponent<PlayerPickup>();
        PlayerChallenge = GetComponent<PlayerChallenge>();
        PlayerAnimation = GetComponent<PlayerAnimation>();
        PlayerMovement = GetComponent<PlayerMovement>();
    }

    private void OnMove(InputValue value)
    {
        InputMovement = value.Get<Vector2>();
    }

    /// <summary> Raises InteractEvent on press only. </summary>
    private void OnInteract(InputValue value)
    {
        if (!InteractEnabled || !value.isPressed)
        {
            return;
        }

        InteractEvent?.Invoke();
    }

    /// <summary> Raises HyperButtonEvent on press only. </summary>
    private void OnHyperButton(InputValue value)
    {
        if (!InteractEnabled || !value.isPressed)
        {
            return;
        }

        HyperButtonEvent?.Invoke();
    }
}
