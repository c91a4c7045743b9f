using UnityEngine;
using UnityEngine.InputSystem;

/// <summary> Gestion de l'interraction avec des IInteractable </summary>
[DisallowMultipleComponent]
[RequireComponent(typeof(PlayerHub))]
public class PlayerInteract : MonoBehaviour
{
    [SerializeField]
    private float detectionDistance = 3f;
    [SerializeField]
    private Vector3 detectionSize = new Vector3(0.5f, 1f, 0.5f);
    [SerializeField]
    private string detectionLayer = "Interactable";
    // Variables
    private int detectionMask;
    private IInteractable previousInteractable;
    private IInteractable interactable;
    private PlayerHub _hub;

    /// <summary> Initialize les variables </summary>
    private void Awake()
    {
        // The mask is resolved once here, so changing detectionLayer at runtime has no effect.
        detectionMask = LayerMask.GetMask(detectionLayer);
        _hub = GetComponent<PlayerHub>();

        // Interaction input reaches this component only through the hub event, not directly from
        // PlayerInput.
        _hub.InteractEvent += Interact;
    }

    /// <summary> Interraction avec l'objet detecté </summary>
    private void Interact()
    {
        // While another component owns the interact button (lobby, carried pickup), detection
        // still runs but interaction is suppressed.
        if (_hub.OverrideInteract)
        {
            return;
        }

        if (interactable == null)
        {
            return;
        }

        interactable.Interact(_hub);
    }

    /// <summary> Met a jour l'objet détecté </summary>
    private void Update()
    {
        // Select and UnSelect fire only on change, so each interactable sees exactly one UnSelect
        // per Select.
        interactable = GetInteractable();

        if (interactable != previousInteractable)
        {
            if (previousInteractable != null)
            {
                previousInteractable.UnSelect();
            }

            previousInteractable = interactable;

            if (previousInteractable != null)
            {
                previousInteractable.Select();
            }
        }
    }

    /// <summary> Detect the current IInteractable object if avaiable </summary>
    private IInteractable GetInteractable()
    {
        // Init
        var position = transform.position;
        var forward = transform.forward;
        // The box is oriented to the player's facing so its half extents follow the player's
        // rotation.
        var orientation = Quaternion.LookRotation(forward);

        // Detects overlaps with the Box
        var overlaps = Physics.OverlapBox(position, detectionSize, orientation, detectionMask);

        // Objects already inside the box win over anything ahead; only the first overlap is used,
        // in whatever order the physics query returns.
        if (overlaps.Length > 0)
        {
            // May return null if the collider on the layer has no IInteractable, which reads as
            // nothing detected.
            return overlaps[0].GetComponent<IInteractable>();
        }

        // Detects overlaps with the BoxCast
        if (Physics.BoxCast(position, detectionSize, forward, out RaycastHit raycastOverlap, orientation, detectionDistance, detectionMask))
        {
            return raycastOverlap.transform.GetComponent<IInteractable>();
        }

        // No interractable detected
        return null;
    }
}
