using UnityEngine;

/// <summary> Triggers the IActionTrigger in front of the player with the hyper button </summary>
[DisallowMultipleComponent]
[RequireComponent(typeof(PlayerHub))]
public class PlayerActionTrigger : MonoBehaviour
{
    [SerializeField]
    private float detectionDistance = 3f;
    [SerializeField]
    private Vector3 detectionSize = new Vector3(0.5f, 1f, 0.5f);
    [SerializeField]
    private string detectionLayer = "ActionTrigger";
    // Variables
    private int detectionMask;
    private IActionTrigger previousTrigger;
    private IActionTrigger trigger;
    private PlayerHub _hub;

    /// <summary> Initialize the variables </summary>
    private void Awake()
    {
        detectionMask = LayerMask.GetMask(detectionLayer);
        _hub = GetComponent<PlayerHub>();

        _hub.HyperButtonEvent += Trigger;
    }

    /// <summary> Triggers the detected object </summary>
    private void Trigger()
    {
        // PlotMG owns the hyper button while the player waits at a plot.
        if (_hub.OverrideHyper)
        {
            return;
        }

        if (trigger == null)
        {
            return;
        }

        trigger.Trigger(_hub);
    }

    /// <summary> Updates the detected object </summary>
    private void Update()
    {
        trigger = GetTrigger();

        if (trigger != previousTrigger)
        {
            if (previousTrigger != null)
            {
                previousTrigger.UnSelect();
            }

            previousTrigger = trigger;

            if (previousTrigger != null)
            {
                previousTrigger.Select();
            }
        }
    }

    /// <summary> Detects the current IActionTrigger if available </summary>
    private IActionTrigger GetTrigger()
    {
        var position = transform.position;
        var forward = transform.forward;
        var orientation = Quaternion.LookRotation(forward);

        // Objects inside the box first
        var overlaps = Physics.OverlapBox(position, detectionSize, orientation, detectionMask);

        if (overlaps.Length > 0)
        {
            return overlaps[0].GetComponent<IActionTrigger>();
        }

        // Then objects ahead
        if (Physics.BoxCast(position, detectionSize, forward, out RaycastHit raycastOverlap, orientation, detectionDistance, detectionMask))
        {
            return raycastOverlap.transform.GetComponent<IActionTrigger>();
        }

        return null;
    }
}
