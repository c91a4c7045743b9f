using UnityEngine;

/// <summary>
/// Drives the Animator's "Action" integer; only the latest request can stop it.
/// </summary>
[RequireComponent(typeof(Animator))]
public class PlayerAnimation : MonoBehaviour
{
    private Animator _animator;
    private int lastId;

    private void Awake()
    {
        _animator = GetComponent<Animator>();
    }

    /// <summary> Plays the action and returns the id of this request. </summary>
    internal int RequestAnimation(GardenAction action, Object requester)
    {
        _animator.SetInteger("Action", (int)action);
        lastId++;
        return lastId;
    }

    /// <summary> Back to None, unless a newer request replaced this one. </summary>
    internal void StopAnimation(int id)
    {
        if (id != lastId)
        {
            return;
        }

        _animator.SetInteger("Action", (int)GardenAction.None);
    }
}
