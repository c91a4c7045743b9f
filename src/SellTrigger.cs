/*
 * Selling point: when a player holds an item with a Vegetable component, its score value is added,
 * the item is released from the player and its attach point object is destroyed. Any other held
 * item is ignored.
 */
using UnityEngine;

[DisallowMultipleComponent]
[RequireComponent(typeof(Collider))]
public class SellTrigger : MonoBehaviour, IActionTrigger
{
    [Header("Settings")]
    [SerializeField] [Tooltip("The Score Manager")] private ScoreManager scoreManager;
    [SerializeField][Tooltip("The selection GameObject")] private GameObject selectionGo;
    
    public void Trigger(PlayerHub hub)
    {
        PickUp pick = hub.PlayerPickup.currentPickup;
        if (pick == null)
            return;
        if (pick.TryGetComponent(out Vegetable vegetable))
        {
            scoreManager.AddScore(vegetable.scoreValue);
            // Releases the item from the player before the destroy, which takes effect at the end
            // of the frame.
            hub.PlayerPickup.UnPickup();
            Destroy(pick.attachPoint.gameObject);
        }
    }
        
    public void Select()
    {
        // The highlight is optional; without a selection object, nothing changes.
        if (selectionGo == null) return;
        selectionGo.SetActive(true);
    }

    public void UnSelect()
    {
        if (selectionGo == null) return;
        selectionGo.SetActive(false);
    }
}
