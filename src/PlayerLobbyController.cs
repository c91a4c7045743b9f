using UnityEngine;
using UnityEngine.InputSystem;

public class PlayerLobbyController : MonoBehaviour
{
    [SerializeField]
    private ButtonMashUI ButtonUI;

    internal bool IsReady;

    internal System.Action StartRequested;
    internal System.Action PlayerStateChanged;

    private PlayerHub _hub;

    private bool _initDone;

    private void Awake()
    {
        _hub = GetComponent<PlayerHub>();

        // Interact marks the player ready and the hyper button cancels; both are ignored until
        // Start has run.
        _hub.InteractEvent += OnReady;
        _hub.HyperButtonEvent += OnCancel;

        // Claims the interact button so PlayerInteract does nothing in the lobby.
        _hub.OverrideInteract = true;
    }

    private void Start()
    {
        // Forces the not-ready state once; since IsReady already starts false, this raises no
        // event.
        GetReady(false);
        _initDone = true;
    }

    private void Update()
    {
        if (!IsReady)
        {
            ButtonUI.BtnName = "A";
            ButtonUI.BtnColor = Color.green;
        }
        else
        {
            ButtonUI.BtnName = "OK";
            ButtonUI.BtnColor = Color.clear;
        }
    }

    /// <summary> Player indicate if then ready or not </summary>
    private void GetReady(bool ready)
    {
        if (IsReady != ready)
        {
            IsReady = ready;
            // Keeps OverrideInteract equal to IsReady, so readiness hands the button back or takes
            // it away.
            _hub.OverrideInteract = ready;

            Debug.Log("Player " + GetComponent<PlayerInput>().playerIndex + " ready : " + ready);
            // Raised only on an actual change, so listeners never see duplicate notifications.
            PlayerStateChanged?.Invoke();
        }
    }

    /// <summary> Player indique qu'il est pret a partir </summary>
    private void OnReady()
    {
        if (!_initDone)
        {
            return;
        }
        GetReady(true);
    }

    /// <summary> Cancel the current ready state or remove the Player if not ready </summary>
    private void OnCancel()
    {
        if (!_initDone)
        {
            return;
        }

        AudioBridge.PlaySFX("Lobby_Cancel");

        // Back to is non ready state
        if (IsReady)
        {
            GetReady(false);
        }
        // Leave the game
        else
        {
            // A second cancel while not ready destroys the whole player object, removing it from
            // the lobby.
            Leave();
        }
    }

    /// <summary> Quitte le lobby </summary>
    internal void Leave()
    {
        Destroy(gameObject);
    }

    /// <summary> Demande le debut de la party </summary>
    private void OnPause(InputValue val)
    {
        // Ignores the release so one press requests the start only once.
        if (!val.isPressed)
        {
            return;
        }

        StartRequested?.Invoke();
    }
}
