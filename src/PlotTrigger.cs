/*
 * Moves a plot through its PlotState stages. In tool stages, a player holding the matching tool
 * starts a challenge and is stored as the plot's user; the challenge callback then advances the
 * state. A Waiting state advances by itself after waitDuration. In Ready, every interacting player
 * joins the PlotMG mini-game, which calls FinishReady to reset the plot. SetState shows the child
 * object whose index equals the state's numeric value.
 */
using UnityEngine;
using UnityEngine.Serialization;

[DisallowMultipleComponent]
[RequireComponent(typeof(Collider))]
[RequireComponent(typeof(PlotMG))]
public class PlotTrigger : MonoBehaviour, IActionTrigger
{
    [Header("Settings")]
    [SerializeField][Tooltip("The state GameObjects")] private GameObject[] stateGameObjects;
    [SerializeField][Tooltip("The selection GameObject")] private GameObject selectionGo;
    [SerializeField][Tooltip("The Wait phase Duration")] private float waitDuration;

    private PlotMG _plotMG;

    [HideInInspector]
    public PlotData plotData = new PlotData();
    /// <summary>
    /// True while one player's tool challenge is in progress; other players are refused until its
    /// callback clears player.
    /// </summary>
    bool IsUsed => player != null;

    private float waitTime;
    private PlayerHub player;
    private void Awake()
    {
        _plotMG = GetComponent<PlotMG>();
        // Shows the visuals for the starting state.
        SetState((int)plotData.state);
    }

    void Update()
    {
        if (plotData.state == PlotState.Waiting)
        {
            waitTime += Time.deltaTime;
            // With waitDuration 5, this advances after about 5 seconds spent in Waiting.
            if (waitTime >= waitDuration)
            {
                // Incrementing moves to the next declared PlotState value, so the enum order
                // defines the stage order.
                plotData.state++;
                SetState((int)plotData.state);
            }
        }
    }

    public void Trigger(PlayerHub hub)
    {
        switch (plotData.state)
        {
            case PlotState.Plow:
                ManagePlow(hub);
                break;
            case PlotState.Seed:
                ManageSeed(hub);
                break;
            case PlotState.Water:
                ManageWater(hub);
                break;
            case PlotState.Ready:
                ManageReady(hub);
                break;
        }
    }

    private void ManagePlow(PlayerHub hub)
    {
        PickUp pick = hub.PlayerPickup.currentPickup;
        // Needs a free plot and a held item; an item without a Shovel is ignored.
        if (IsUsed || pick == null)
            return;
        if (pick.TryGetComponent(out Shovel shovel))
        {
            player = hub;
            // The callback is subscribed before Use, so the challenge's completion reaches
            // FinishPlow.
            player.PlayerChallenge.Callback += FinishPlow;
            shovel.Use(this);
        }
    }

    private void FinishPlow()
    {
        // Unsubscribes first, then clears player, which frees the plot for the next stage.
        player.PlayerChallenge.Callback -= FinishPlow;
        plotData.state++;
        player = null;
        SetState((int)plotData.state);
    }

    private void ManageSeed(PlayerHub hub)
    {
        PickUp pick = hub.PlayerPickup.currentPickup;
        if (IsUsed || pick == null)
            return;
        if (pick.TryGetComponent(out Seed seed))
        {
            player = hub;
            player.PlayerChallenge.Callback += FinishSeed;
            seed.Use(this);
        }
    }

    private void FinishSeed()
    {
        player.PlayerChallenge.Callback -= FinishSeed;
        plotData.state++;
        player = null;
        SetState((int)plotData.state);
    }

    private void ManageWater(PlayerHub hub)
    {
        PickUp pick = hub.PlayerPickup.currentPickup;
        if (IsUsed || pick == null)
            return;
        if (pick.TryGetComponent(out WateringCan watering))
        {
            player = hub;
            player.PlayerChallenge.Callback += FinishWater;
            watering.Use(this);
        }
    }

    private void FinishWater()
    {
        player.PlayerChallenge.Callback -= FinishWater;
        plotData.state++;
        player = null;
        SetState((int)plotData.state);
    }

    private void ManageReady(PlayerHub hub)
    {
        // No tool or lock is checked here, so any number of players can join.
        _plotMG.Join(hub);
    }

    internal void FinishReady()
    {
        waitTime = 0;
        player = null;
        // A new PlotData takes each field's default, so state returns to the PlotState with value
        // 0.
        plotData = new PlotData();
        SetState((int)plotData.state);
    }
    
    public void Select()
    {
        if (selectionGo == null) return;
        selectionGo.SetActive(true);
    }

    public void UnSelect()
    {
        if (selectionGo == null) return;
        selectionGo.SetActive(false);
    }
    
    private void SetState(int index)
    {
        for (int i = 0; i < stateGameObjects.Length; i++)
        {
            // Exactly one object is active for an index inside the array; an index past its end
            // hides them all.
            stateGameObjects[i].SetActive(index == i);
        }
    }
}
