using UnityEngine;

/// <summary> Gestion du ramassage des objets PickUp </summary>
[DisallowMultipleComponent]
[RequireComponent(typeof(PlayerHub))]
[RequireComponent(typeof(PlayerInteract))]
public class PlayerPickup : MonoBehaviour
{
    [SerializeField]
    [Tooltip("The attach point to bind to the pickups")]
    private Transform attachPoint;

    [HideInInspector]
    public PickUp currentPickup;

    private PlayerHub _hub;

    /// <summary> Initialize les composants </summary>
    private void Awake()
    {
        _hub = GetComponent<PlayerHub>();
    }

    /// <summary> Ramasse l'objet  </summary>
    public void PickUp(PickUp pickUp)
    {
        // Already a item ! Drop it
        if (currentPickup != null)
        {
            // Holding an item and picking another drops the first; this can silently fail during a
            // challenge, leaving both assigned.
            UnPickup();
        }

        // Pas d'item a ramasser
        if (pickUp == null)
        {
            return;
        }

        // Init
        currentPickup = pickUp;

        // Event
        currentPickup.SendMessage("OnPickup", _hub, SendMessageOptions.DontRequireReceiver);

        _hub.PlayerAnimation.RequestAnimation(GardenAction.Pickup, currentPickup);
        AudioBridge.PlaySFX(currentPickup.audioPick);
        
        _hub.OverrideInteract = true;
        // While carrying, the interact button only drops the item and no longer triggers
        // interactables.
        _hub.InteractEvent += UnPickup;

        currentPickup.Pick(this);
        AttachPickup();
    }

    /// <summary> Jette l'objet au sol </summary>
    public void UnPickup()
    {
        // Pas d'item a jeter
        if (currentPickup == null)
        {
            return;
        }

        // Items cannot be dropped during a challenge; the hub state and event subscription stay as
        // they are.
        if (_hub.PlayerChallenge.isChallenge)
        {
            return;
        }

        currentPickup.Drop(this);
        DetachPickup();

        _hub.OverrideInteract = false;
        // Unsubscribing here matches the single subscription in PickUp, so drop never runs twice
        // per press.
        _hub.InteractEvent -= UnPickup;

        _hub.PlayerAnimation.RequestAnimation(GardenAction.Drop, currentPickup);
        AudioBridge.PlaySFX(currentPickup.audioDrop);

        // Event
        currentPickup.SendMessage("OnUnPickup", _hub, SendMessageOptions.DontRequireReceiver);


        // Cleared last because the animation, audio and message above all still read
        // currentPickup.
        currentPickup = null;
    }

    /// <summary> Lie l'objet accroché avec le joueur </summary>
    private void AttachPickup()
    {
        if (currentPickup == null)
        {
            return;
        }

        var childTransform = currentPickup.attachPoint;

        childTransform.SetParent(attachPoint);
        // The item's own attach point is snapped onto the hand so its offset defines how it is
        // held.
        childTransform.SetLocalPositionAndRotation(Vector3.zero, Quaternion.identity);
    }

    /// <summary> Délie l'objet accroché avec le joueur </summary>
    private void DetachPickup()
    {
        if (currentPickup == null)
        {
            return;
        }

        // Returns the item to its stored parent rather than the scene root.
        currentPickup.attachPoint.SetParent(currentPickup.parent);
    }
}
