/*
 * Makes a carryable physics object: interacting hands it to the player's PlayerPickup, which calls
 * Pick to freeze its Rigidbody while carried and Drop to return it to physics. Select and UnSelect
 * swap between plain and outlined graphics to show which item is targeted. The attach point's
 * original parent is recorded in Awake, so parent is not set before Awake runs.
 */
using UnityEngine;

[DisallowMultipleComponent]
[RequireComponent(typeof(Collider))]
[RequireComponent(typeof(Rigidbody))]
public class PickUp : MonoBehaviour, IInteractable
{
    [Header("Settings")]
    [Tooltip("The attach point to bind to the player")] public Transform attachPoint;
    [SerializeField] [Tooltip("The classic graphics")] private GameObject classicGraphics;
    [SerializeField] [Tooltip("The outlined graphics")] private GameObject outlinedGraphics;
        
    [Header("Sound")]
    [Tooltip("The sound on pick up")] public string audioPick;
    [Tooltip("The sound on drop")] public string audioDrop;
    
    [HideInInspector]
    public Transform parent;
    
    private Rigidbody _rb;
    
    private void Awake()
    {
        // Requires attachPoint to be assigned; keeps the attach point's parent as it was before
        // any pickup.
        parent = attachPoint.parent;
        _rb = GetComponent<Rigidbody>();
    }

    public void Interact(PlayerHub hub)
    {
        hub.PlayerPickup.PickUp(this);
    }

    public void Pick(PlayerPickup player)
    {
        // Turning collisions off and kinematic on keeps the carried item from being pushed by
        // physics or colliding with its carrier.
        _rb.detectCollisions = false;
        _rb.isKinematic = true;
        _rb.Sleep();
    }
    
    public void Drop(PlayerPickup player)
    {
        // Undoes Pick in reverse order, so the body is awake before physics takes over again.
        _rb.WakeUp();
        _rb.isKinematic = false;
        _rb.detectCollisions = true;
    }

    public void Select()
    {
        // Both graphics objects are needed; with either missing, the highlight is left unchanged.
        if (classicGraphics == null || outlinedGraphics == null) return;
        classicGraphics.SetActive(false);
        outlinedGraphics.SetActive(true);
    }

    public void UnSelect()
    {
        if (classicGraphics == null || outlinedGraphics == null) return;
        classicGraphics.SetActive(true);
        outlinedGraphics.SetActive(false);
    }
}
