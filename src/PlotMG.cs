/*
 * Runs the harvest mini-game for a ready plot. Players join through PlotTrigger; each join freezes
 * movement, takes over the interact and hyper buttons, and registers a leave action reachable from
 * the hyper button and from ClearEvent. When the joined count reaches the number of registered
 * players, a random mini-game for the plot's vegetable starts through MGStartEvent. MGEndEvent
 * then calls FinishMG, which spawns a vegetable whose prefab depends on the completion value,
 * hands it to the first joiner, releases everyone and resets the plot.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using Random = UnityEngine.Random;

[DisallowMultipleComponent]
[RequireComponent(typeof(PlotTrigger))]
public class PlotMG : MonoBehaviour
{
    [Header("Settings")] 
    [SerializeField] private PlayerInfoManager PlayerManager;
    [SerializeField] private VegetableManager VegetableManager;

    [Header("MG Settings")]
    [SerializeField] private NativeSerializableDictionary.SerializableDictionary<VegetableType, List<MGData>> miniGames = new NativeSerializableDictionary.SerializableDictionary<VegetableType, List<MGData>>();
    
    [Header("MG Events")]
    [SerializeField] private HyperGardenGameEvent MGStartEvent;
    [SerializeField] private HyperGardenGameEvent MGEndEvent;
    /// <summary>
    /// Multicast of every joined player's leave action; FinishMG invokes it to release everyone at
    /// once.
    /// </summary>
    private System.Action ClearEvent;

    private PlotTrigger _plot;
    /// <summary>
    /// Players in join order; players[0] receives the harvested vegetable.
    /// </summary>
    private List<PlayerHub> players = new List<PlayerHub>();
    /// <summary>
    /// Each joined player's leave action, so Leave can run it and drop it.
    /// </summary>
    private Dictionary<PlayerHub, System.Action> playersLeave = new Dictionary<PlayerHub, System.Action>();
    
    private void Awake()
    {
        _plot = GetComponent<PlotTrigger>();
    }

    private void FinishMG(HyperPayload payload)
    {
        // Completion becomes the quality index; GetPrefab clamps it, so with three prefabs 5 gives
        // the last one and -1 the first.
        int completion = (int)payload.Completion;
        VegetableType type = _plot.plotData.vegetableType;

        GameObject vegetable = VegetableManager.GetPrefab(type, completion);
        // Only the first player to join receives the harvest; with nobody left, no vegetable is
        // spawned.
        if (players.Count > 0)
        {
            GameObject go = GameObject.Instantiate(vegetable);
            PickUp pick = go.GetComponent<PickUp>();
            players[0].PlayerPickup.PickUp(pick);
        }

        // Unsubscribed here so a later mini-game end does not reach this plot until it starts
        // again.
        MGEndEvent.Event -= FinishMG;
        // Runs every player's leave action, which also removes each player's hyper-button handler.
        // Null when every player has already left by the hyper button.
        ClearEvent?.Invoke();
        _plot.FinishReady();
        ClearPlayers();
    }

    
    private MGData GetMiniGame()
    {
        VegetableType type = _plot.plotData.vegetableType;
        List<MGData> list = miniGames.GetValue(type);
        if (list == null || list.Count <= 0)
            return null;
        // Random.Range with int bounds excludes the upper bound, so every entry in the list can be
        // picked.
        int index = Random.Range(0, list.Count);
        return list[index];
    }
    
    
    public void Join(PlayerHub player)
    {
        // A second join is ignored, so a player never gets two leave actions.
        if (players.Contains(player))
            return;
        player.animationId = player.PlayerAnimation.RequestAnimation(GardenAction.Ready, this);
        players.Add(player);
        OverrideControls(player);
        CheckIfMGStart();
    }

    public void Leave(PlayerHub player)
    {
        // The leave action removes itself and calls Leave again. In that inner call the Remove on
        // players succeeds, so the outer call's Remove returns false and FreeControls runs once.
        if(playersLeave.ContainsKey(player))
        {
            playersLeave[player]?.Invoke();
            playersLeave.Remove(player);
        }
        player.PlayerAnimation.StopAnimation(player.animationId);
        if (players.Remove(player))
        {
            FreeControls(player);
        }
    }


    private void CheckIfMGStart()
    {
        // Starts once every registered player has joined; with two players, the second Join
        // triggers it.
        if (players.Count >= PlayerManager.Players.Count)
        {
            MGData data = GetMiniGame();
            // A vegetable type with no mini-game set up starts nothing.
            if (data == null)
                return;
            HyperPayload payload = new HyperPayload() { Vegetable = _plot.plotData.vegetableType, MinigameName = data.sceneName };
            // Subscribed before the start event is raised, so FinishMG hears the end of this
            // mini-game.
            MGEndEvent.Event += FinishMG;
            MGStartEvent.Trigger(payload);
        }
    }

    private void OverrideControls(PlayerHub player)
    {
        player.OverrideInteract = true;
        player.OverrideHyper = true;
        player.PlayerMovement.enabled = false;
        // Delegate removal matches the method and its captured closure, so each removal below
        // undoes the matching addition after it. The player is dropped from playersLeave before
        // Leave, so Leave does not invoke this action again.
        void leaveAction()
        {
            playersLeave.Remove(player);
            ClearEvent -= leaveAction;
            player.HyperButtonEvent -= leaveAction;
            Leave(player);
        };
        ClearEvent += leaveAction;
        player.HyperButtonEvent += leaveAction;
        playersLeave.Add(player, leaveAction);
    }
    private void FreeControls(PlayerHub player)
    {
        // A player still holding an item keeps the interact button for dropping it.
        player.OverrideInteract = player.PlayerPickup.currentPickup != null;
        player.OverrideHyper = false;
        player.PlayerMovement.enabled = true;
    }

    /// <summary>
    /// Runs any leave actions and Leave calls still pending, then empties both collections.
    /// </summary>
    private void ClearPlayers()
    {
        Debug.Log("");
        foreach (var action in playersLeave.Values)
        {
            action?.Invoke();
        }
        playersLeave.Clear();
        foreach (var player in players)
        {
            Leave(player);
        }
        players.Clear();
    }
}
