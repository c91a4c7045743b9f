/*
 * Tests that bring players to the garden through the base class's typed commands, then call plot
 * triggers, mini-game joins and manager fields directly and check player, plot and scene state.
 * Some tests set plot state or completion percentage by hand to skip ahead.
 */
using System.Linq;
using Minigames;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary> The rules, branches and error paths that the game rests on. </summary>
public class RuleTests : Play
{
    [Fact]
    public void PlotIgnoresAnEmptyHandTheWrongToolAndABusyPlot()
    {
        ToGarden(2);
        var plot = Find<PlotTrigger>("Plot1");
        // Player 0 holds nothing here, so no challenge may start.
        plot.Trigger(Hub(0));
        Assert.False(Hub(0).PlayerChallenge.isChallenge);
        Hub(0).PlayerPickup.PickUp(Find<PickUp>("Seed"));
        plot.Trigger(Hub(0));
        Assert.False(Hub(0).PlayerChallenge.isChallenge);

        // A shovel in player 1's hand does start a challenge, which keeps the plot busy for the
        // next call.
        Hub(1).PlayerPickup.PickUp(Find<PickUp>("Shovel"));
        plot.Trigger(Hub(1));
        Assert.True(Hub(1).PlayerChallenge.isChallenge);
        // A copy of the shovel is made so player 0 holds one while player 1 keeps the original.
        Hub(0).PlayerPickup.PickUp(Object.Instantiate(Find<PickUp>("Shovel")));
        plot.Trigger(Hub(0));
        Assert.False(Hub(0).PlayerChallenge.isChallenge);
        Assert.Equal(PlotState.Plow, plot.plotData.state);
    }

    [Fact]
    public void MiniGameStartsWhenAllHaveJoinedAndTheFirstGetsTheVegetable()
    {
        ToGarden(2);
        var plot = Find<PlotMG>("Plot1");
        Find<PlotTrigger>("Plot1").plotData.state = PlotState.Ready;
        Hub(0).PlayerPickup.PickUp(Find<PickUp>("Seed"));
        plot.Join(Hub(0));
        // A second join by the same player checks that duplicates are not counted as another
        // player.
        plot.Join(Hub(0));
        Do("wait 0.1");
        Assert.False(Hub(0).PlayerMovement.enabled);
        // Only one of two players has joined, so the mini-game scene must not load yet.
        Assert.DoesNotContain("GeyserBromantikScene", Host.Scenes);
        Do("0 hyper; wait 0.1");
        Assert.True(Hub(0).PlayerMovement.enabled);
        Do("0 interact; wait 0.1");
        Near(new Vector3(-2, 0, 1.5f), Find<PickUp>("Shovel").transform.position);

        plot.Join(Hub(1));
        // Both players are now in, so the scene loads; player 1 joined first and is expected to
        // get the carrot.
        plot.Join(Hub(0));
        Do("wait 0.1");
        Assert.Contains("GeyserBromantikScene", Host.Scenes);
        Do("wait 14");
        Assert.Equal("Basic Carrot(Clone)", Hub(1).PlayerPickup.currentPickup.name);
        Assert.Null(Hub(0).PlayerPickup.currentPickup);
        Assert.False(Hub(0).OverrideHyper);
    }

    [Fact]
    public void CompletionMovesOneStageAPress()
    {
        ToGarden(1);
        Find<PlotTrigger>("Plot1").plotData.state = PlotState.Ready;
        Find<PlotMG>("Plot1").Join(Hub(0));
        Do("wait 2");
        var game = Object.FindObjectOfType<GeyserBromantikManager>();
        // At 100, each press moves one stage: the first gives Super with the game running, the
        // second Hyper and ends it.
        game.CompletionPercentage = 100;
        Do("0 interact");
        Assert.Equal(CompletionStage.Super, game._completionStage);
        Assert.True(game.GameRunning);
        Do("0 interact");
        Assert.Equal(CompletionStage.Hyper, game._completionStage);
        Assert.Equal(100, game.CompletionPercentage);
        Assert.False(game.GameRunning);
    }

    [Fact]
    public void SpawnsWrapByIndexOrAreDrawnWithoutRepeats()
    {
        Do("ui Play; wait 1; join; join; join; join; join; wait 0.02; 0 interact; 1 interact; 2 interact; 3 interact; 4 interact; 0 pause; wait 0.6");
        // With fixed spawns, player 4 lands on player 0's spot.
        Near(Hub(0).transform.position, Hub(4).transform.position);

        Game.Setup();
        // The garden scene is rebuilt with FixedSpawns off, so the four positions must all differ.
        Host.RegisterScene("GardenScene", () =>
        {
            Game.GardenScene();
            Host.Set(Object.FindObjectOfType<GardenGameManager>(), "FixedSpawns", false);
        });
        Do("ui Play; wait 1; join; join; join; join; wait 0.02; 0 interact; 1 interact; 2 interact; 3 interact; 0 pause; wait 0.6");
        Assert.Equal(4, Enumerable.Range(0, 4).Select(i => Hub(i).transform.position).Distinct().Count());
    }
}
