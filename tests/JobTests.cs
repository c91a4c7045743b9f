/*
 * Each test plays the game through Do command strings and then checks scenes, on-screen texts,
 * music, the log and object state. The commands are menu clicks, joins, per-player gamepad actions
 * such as 0 interact or 1 move 1 0, key presses and waits in seconds. The first test, which does
 * nothing before its checks, shows that play starts at the title screen. Most timing checks come
 * in pairs, one just before and one just after the moment the game should change, so together they
 * bound a duration.
 */
using System.Linq;
using Minigames;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using Xunit;
using Object = UnityEngine.Object;

/// <summary> One test for each thing the game does, played from the start. </summary>
public class JobTests : Play
{
    [Fact]
    public void TitleScreenOpensPanelsPlaysAndExits()
    {
        // The title screen starts on the intro track with Play selected. Opening a panel selects a
        // control inside it, and closing the panel reselects the button that opened it.
        Assert.Equal("Music/TitleIntro", Music.clip.name);
        Assert.Equal("Play", Host.Selected.name);
        Do("ui ShowControls");
        Assert.Equal("ControlsPanel", Host.Selected.transform.parent.name);
        Do("ui ExitControls");
        Assert.Equal("Controls", Host.Selected.name);
        Do("ui ShowCredits");
        Assert.Equal("CreditsPanel", Host.Selected.transform.parent.name);
        Do("ui ExitCredits");
        Assert.Equal("Credits", Host.Selected.name);
        Do("ui Play; wait 1");
        Assert.Equal("LobbyScene", Scene);

        Game.Setup();
        // Exit is checked in two steps. At 0.3 s the music is below full volume but Quit has not
        // been called, and 0.3 s later it has, so quitting waits behind a fade lasting between 0.3
        // and 0.6 s.
        Do("ui ExitGame; wait 0.3");
        Assert.True(Music.volume < 1);
        Assert.False(Host.QuitCalled);
        Do("wait 0.3");
        Assert.True(Host.QuitCalled);
    }

    [Fact]
    public void LobbyReadiesCancelsAndStartsWhenAllAreReady()
    {
        // Two joins give two lobby players within 1 unit of x = 0 at height 1.5, and the log shows
        // a grunt played.
        Do("ui Play; wait 1; join; join; wait 0.1");
        var players = Object.FindObjectsByType<PlayerLobbyController>(FindObjectsSortMode.None);
        Assert.Equal(2, players.Length);
        Assert.All(players, p => Assert.InRange(p.transform.position.x, -1, 1));
        Assert.All(players, p => Assert.Equal(1.5f, p.transform.position.y));
        Assert.Contains("SFX plays Grunts once", Log.ToString());
        var label = players[0].GetComponentInChildren<TMP_Text>();

        // Player 0 readies with interact and its label reads OK, but the lobby stays loaded and no
        // everyone-ready message appears while player 1 is not ready.
        Do("0 interact; wait 0.1; 0 pause; wait 1");
        Assert.Equal("OK", label.text);
        Assert.Equal(Color.clear, players[0].GetComponentInChildren<ButtonMashUI>().BtnColor);
        Assert.Equal("LobbyScene", Scene);
        Assert.DoesNotContain("Everyone is ready", Log.ToString());

        // Hyper on a player who is not ready removes that player, which leaves only ready players
        // and logs everyone ready. Hyper on a ready player instead cancels readiness: the label
        // goes back to A and IsReady turns false.
        Do("1 hyper; wait 0.1");
        Assert.Single(Object.FindObjectsByType<PlayerLobbyController>(FindObjectsSortMode.None));
        Assert.Contains("Everyone is ready", Log.ToString());
        Do("0 hyper; wait 0.1");
        Assert.Equal("A", label.text);
        Assert.False(players[0].IsReady);

        // A second hyper on player 0, now unready, removes it as well.
        Do("0 hyper; wait 0.1");
        Assert.Empty(Object.FindObjectsByType<PlayerLobbyController>(FindObjectsSortMode.None));
        // Split then Skip(1) counts occurrences: one message gives two pieces, and one remains
        // after skipping. So removing the last player did not log the message again.
        Assert.Single(Log.ToString().Split("Everyone is ready").Skip(1));

        // The new join is driven as player 2. Readying and pausing loads the garden, and that
        // player's only device is gamepad 2.
        Do("join; wait 0.02; 2 interact; 2 pause; wait 1");
        Assert.Equal("GardenScene", Scene);
        Assert.Equal(Game.Gamepads[2], Assert.Single(Game.PlayerInfo.Players).GetDevices().Single());
    }

    [Fact]
    public void GardenSpawnsPlayersAndCountsDown()
    {
        // The score is set before the round, so the 0 after the countdown shows the garden resets
        // it.
        Game.ScoreManager.score = 7;
        // 0.6 s after the pause, the intro reads READY ?, player 0 stands at x = -2, and player 1
        // stands at x = 2 using gamepad 1.
        Do("ui Play; wait 1; join; join; wait 0.02; 0 interact; 1 interact; 0 pause; wait 0.6");
        var intro = Find<TMP_Text>("IntroText");
        Assert.Equal("READY ?", intro.text);
        Assert.Equal("Music/GardenIntro", Music.clip.name);
        Near(new Vector3(-2, 0, 0), Hub(0).transform.position);
        Near(new Vector3(2, 0, 0), Hub(1).transform.position);
        Assert.Equal(Game.Gamepads[1], Hub(1).GetComponent<UnityEngine.InputSystem.PlayerInput>().devices[0]);
        // 3 appears 2 s after READY ?, then 2, 1 and the start message follow at 1 s steps, 5.6 s
        // after the pause in all (0.6 + 2 + 1 + 1 + 1).
        foreach (var text in new[] { "3", "2", "1", "HYPER GARDENING TIME !" })
        {
            Do(text == "3" ? "wait 2" : "wait 1");
            Assert.Equal(text, intro.text);
        }
        Assert.Equal(0, Game.ScoreManager.score);
        Assert.Equal("Brollar$ : 0 $", Find<TMP_Text>("Text").text);
    }

    [Fact]
    public void RoundClockEndsTheRound()
    {
        ToGarden(1);
        var timer = Find<TMP_Text>("Timer");
        var clock = Object.FindObjectOfType<TimeManager>();
        // 60.2 s minus 0.02 s leaves 60.18 s, which reads 1 and 01 with spaces as the separator.
        // 0.2 s later, 59.98 s reads 1 : 00. Both fit seconds rounded up and a separator that
        // differs between the two frames.
        clock.CurrentGameTimer = 60.2f;
        Do("wait 0.02");
        Assert.Equal("Worktime left : 1   01", timer.text);
        Do("wait 0.2");
        Assert.Equal("Worktime left : 1 : 00", timer.text);

        // From 0.1 s the clock reaches zero within 0.2 s, showing the finish text, playing the
        // whistle and stopping movement. The scene is still the garden at 1.5 s and is Victory by
        // 3 s.
        clock.CurrentGameTimer = 0.1f;
        Do("wait 0.2");
        Assert.Equal("Worktime left : 0 : 00", timer.text);
        Assert.Equal("FINISH !!", Find<TMP_Text>("IntroText").text);
        Assert.Contains("SFX plays sifflet once", Log.ToString());
        Assert.False(Hub(0).MoveEnabled);
        Do("wait 1.5");
        Assert.Equal("GardenScene", Scene);
        Do("wait 1.5");
        Assert.Equal("VictoryScene", Scene);
    }

    [Fact]
    public void StickMovesAndTurnsUnlessFrozen()
    {
        ToGarden(1);
        // Half a second of stick to the right ends at the origin. Facing must then be within about
        // 8 degrees of +x, since cos 8.1° ≈ 0.99.
        Do("0 move 1 0; wait 0.5; 0 move 0 0; wait 0.1");
        var player = Hub(0).transform;
        Near(new Vector3(0, 0, 0), player.position);
        Assert.True(Vector3.Dot(player.forward, new Vector3(1, 0, 0)) > 0.99f);

        // With MoveEnabled off, holding the stick down for 0.5 s leaves the player where it was.
        Hub(0).MoveEnabled = false;
        Do("0 move 0 -1; wait 0.5");
        Near(new Vector3(0, 0, 0), player.position);
    }

    [Fact]
    public void PickUpOutlinesTakesAndDrops()
    {
        ToGarden(1);
        var shovel = Find<PickUp>("Shovel");
        // The shovel's first child is active before it is taken. After interact the shovel hangs
        // under Hand, the pickup sound plays and the animator's Action is Pickup.
        Assert.True(shovel.transform.GetChild(0).gameObject.activeSelf);
        Do("0 interact; wait 0.1");
        Assert.Equal("Hand", shovel.transform.parent.name);
        Assert.Contains("SFX plays Pickup once", Log.ToString());
        Assert.Equal((int)GardenAction.Pickup, Hub(0).GetComponent<Animator>().GetInteger("Action"));

        // After turning right for 0.25 s, interact drops the shovel unparented, half a unit in
        // front of the player.
        Do("0 move 1 0; wait 0.25; 0 move 0 0; 0 interact; wait 0.1");
        Assert.Null(shovel.transform.parent);
        Near(Hub(0).transform.position + Hub(0).transform.forward * 0.5f, shovel.transform.position);
    }

    [Fact]
    public void PlotGoesThroughPlowSeedWaterAndWaiting()
    {
        ToGarden(1);
        // Interact takes the tool and hyper starts the challenge. Four more interacts leave it
        // running with its canvas shown and the Plow animation; the fifth ends it, and the plot
        // moves to Seed.
        Do("0 interact; wait 0.1; 0 hyper; 0 interact; 0 interact; 0 interact; 0 interact; wait 0.1");
        var hub = Hub(0);
        Assert.True(hub.PlayerChallenge.isChallenge);
        Assert.True(hub.GetComponentInChildren<Canvas>().enabled);
        Assert.Equal((int)GardenAction.Plow, hub.GetComponent<Animator>().GetInteger("Action"));
        Assert.NotNull(hub.PlayerPickup.currentPickup);
        Do("0 interact; wait 0.1");
        Assert.False(hub.PlayerChallenge.isChallenge);
        Assert.False(hub.GetComponentInChildren<Canvas>().enabled);
        Assert.Equal((int)GardenAction.None, hub.GetComponent<Animator>().GetInteger("Action"));
        Assert.Equal(PlotState.Seed, Plot1);

        Game.Setup();
        ToGarden(1);
        Do(Cycle);
        Assert.Equal(PlotState.Waiting, Plot1);
        // The plot is still Waiting at 9.5 s and is Ready by 10.1 s, so growth takes between those
        // two times.
        Do("wait 9.5");
        Assert.Equal(PlotState.Waiting, Plot1);
        Do("wait 0.6");
        Assert.Equal(PlotState.Ready, Plot1);
    }

    [Fact]
    public void HarvestMiniGameGivesTheVegetableOfTheStageReached()
    {
        ToGarden(1);
        // Cycle, the growth time and one more second make the plot ready. The music clock is set
        // to 1.5 s so its value on return can be checked.
        Do(Cycle + "; wait 10.5; wait 1");
        Music.time = 1.5f;
        // Hyper loads the minigame scene additively, switches to its own music and fires
        // MinigameShow; the game is running 1 s later.
        Do("0 hyper; wait 0.6");
        Assert.Contains("GeyserBromantikScene", Host.Scenes);
        Assert.Equal("Music/MiniGame", Music.clip.name);
        Assert.Contains("Event Fired MinigameShow", Log.ToString());
        Do("wait 1");
        var game = Object.FindObjectOfType<GeyserBromantikManager>();
        Assert.True(game.GameRunning);

        // Two mashes reach Super while the watering can stays in hand. After 0.6 s, two more
        // mashes reach Hyper.
        Do(Mash + "; " + Mash);
        Assert.Equal(CompletionStage.Super, game._completionStage);
        Assert.Equal("WateringCan", Hub(0).PlayerPickup.currentPickup.name);
        Do("wait 0.6; " + Mash + "; " + Mash);
        Assert.Equal(CompletionStage.Hyper, game._completionStage);
        Assert.Matches("SFX plays (Charging/charging5|Grunts) once", Log.ToString());

        Do("wait 1.5");
        // 1.5 s later the minigame is unloaded and the garden loop resumes between 1.5 and 2 s,
        // close to the time set before. The player can move again, holds a Hyper Carrot clone, and
        // the plot is back to Plow.
        Assert.DoesNotContain("GeyserBromantikScene", Host.Scenes);
        Assert.Equal("Music/GardenLoop", Music.clip.name);
        Assert.InRange(Music.time, 1.5f, 2f);
        Assert.True(Hub(0).MoveEnabled);
        Assert.Equal("Hyper Carrot(Clone)", Hub(0).PlayerPickup.currentPickup.name);
        Assert.Equal(PlotState.Plow, Plot1);
        // The log is cleared so the next check sees only this interact: while the player holds the
        // carrot, interact plays no pickup sound.
        Log.GetStringBuilder().Clear();
        Do("0 interact; wait 0.1");
        Assert.DoesNotContain("SFX plays Pickup", Log.ToString());
    }

    [Fact]
    public void SellStandSellsVegetablesOnly()
    {
        ToGarden(1);
        // A stage-2 carrot is put straight into the hand. The walk goes down, right and down to
        // the stand, where hyper sells it for 50.
        var carrot = Object.Instantiate(Game.Vegetables.GetPrefab(VegetableType.Carrot, 2)).GetComponent<PickUp>();
        Hub(0).PlayerPickup.PickUp(carrot);
        Do("0 move 0 -1; wait 0.6; 0 move 1 0; wait 0.5; 0 move 0 -1; wait 0.15; 0 move 0 0; wait 0.1; 0 hyper; wait 0.1");
        Assert.Equal("Brollar$ : 50 $", Find<TMP_Text>("Text").text);
        // The test uses == rather than Assert.Null, because only Unity's operator treats a
        // destroyed object as null.
        Assert.True(carrot == null);
        Assert.Null(Hub(0).PlayerPickup.currentPickup);

        // The shovel is not sold: hyper leaves it in hand and the score at 50.
        Hub(0).PlayerPickup.PickUp(Find<PickUp>("Shovel"));
        Do("0 hyper; wait 0.1");
        Assert.Equal("Shovel", Hub(0).PlayerPickup.currentPickup.name);
        Assert.Equal(50, Game.ScoreManager.score);
    }

    [Fact]
    public void RequestsArriveUpToTheLimitAndComplete()
    {
        ToGarden(1);
        // After 100 s, three Carrot completions succeed and a fourth fails, so no more than three
        // such requests were open.
        Do("wait 100");
        var requests = Object.FindObjectOfType<RequestManager>();
        Assert.All(Enumerable.Range(0, 3), _ => Assert.True(requests.CompleteRequest(VegetableType.Carrot)));
        Assert.False(requests.CompleteRequest(VegetableType.Carrot));
    }

    [Fact]
    public void VictoryShowsTheScoreAndStartsANewRound()
    {
        ToGarden(1);
        // 7 is added and the clock is run out. The 3.5 s wait covers the 3 s to Victory, where the
        // score is padded to three digits.
        Game.ScoreManager.AddScore(7);
        Object.FindObjectOfType<TimeManager>().CurrentGameTimer = 0.1f;
        Do("wait 3.5");
        Assert.Equal("007 BRO$", Find<TMP_Text>("Score").text);
        Assert.Equal("Music/MiniGame", Music.clip.name);
        Do("0 pause; wait 1");
        Assert.Equal("TitleScreen", Scene);

        // The 6 s wait covers the 5.6 s countdown. The second round ends at 000, so the score does
        // not carry over between rounds.
        Do("ui Play; wait 1; join; wait 0.02; 1 interact; 1 pause; wait 6");
        Assert.Equal("HYPER GARDENING TIME !", Find<TMP_Text>("IntroText").text);
        Object.FindObjectOfType<TimeManager>().CurrentGameTimer = 0.1f;
        Do("wait 3.5");
        Assert.Equal("000 BRO$", Find<TMP_Text>("Score").text);
    }

    [Fact]
    public void AudioManagerSurvivesHandsIntroToLoopAndFollowsTheBeat()
    {
        // The title intro ends between 3.9 and 4.1 s and hands over to a looping track.
        Do("wait 3.9");
        Assert.Equal("Music/TitleIntro", Music.clip.name);
        Do("wait 0.2");
        Assert.Equal("Music/TitleLoop", Music.clip.name);
        Assert.True(Music.loop);
        // With the clock at 1.1 s, the bridge reports beat 2 at 20 % through it. Precision 2
        // compares the values after rounding to two decimals.
        Music.time = 1.1f;
        Do("wait 0.02");
        Assert.Equal(2, AudioBridge.BeatNumber);
        Assert.Equal(0.2f, AudioBridge.CurrentBeatPercent, 2);

        ToGarden(1);
        // After the scene loads there is still exactly one AudioManager.
        Assert.Single(Object.FindObjectsByType<AudioManager>(FindObjectsSortMode.None));
        var flower = Find<AnimBeatScalePulse>("Flower").transform;
        // 25 frames of 0.02 s sample half a second of the flower's scale, which must rise above
        // 1.15 and fall below 1.05.
        var scales = Enumerable.Range(0, 25).Select(_ => { Do("wait 0.02"); return flower.localScale.x; }).ToList();
        Assert.True(scales.Max() > 1.15f && scales.Min() < 1.05f);

        // StopMusic(true) fades the music: it is near half volume at 0.5 s and has stopped by 1.1
        // s.
        AudioBridge.StopMusic(true);
        Do("wait 0.5");
        Assert.InRange(Music.volume, 0.4f, 0.6f);
        Do("wait 0.6");
        Assert.False(Music.isPlaying);
    }

    [Fact]
    public void DebugKeysReloadTheGardenAndReturnToTheLobby()
    {
        ToGarden(1);
        var manager = Object.FindObjectOfType<GardenGameManager>();
        // useSavedTime is set before F5 to check that the reload still starts the intro near 0 s.
        // The old manager is gone, and player 0 is back at x = -2.
        Object.FindObjectOfType<AudioManager>().useSavedTime = true;
        Do("key f5; wait 1");
        Assert.Equal("GardenScene", Scene);
        Assert.True(manager == null);
        Assert.Equal("Music/GardenIntro", Music.clip.name);
        Assert.InRange(Music.time, 0, 1);
        Near(new Vector3(-2, 0, 0), Hub(0).transform.position);

        Object.FindObjectOfType<AudioManager>().useSavedTime = true;
        // F10 returns to the lobby, and useSavedTime ends up false even though it was set true
        // just before.
        Do("key f10; wait 1");
        Assert.Equal("LobbyScene", Scene);
        Assert.False(Object.FindObjectOfType<AudioManager>().useSavedTime);
    }

    [Fact]
    public void SmallParts()
    {
        Do("ui Play; wait 1");
        // After the load there is one Transition, and its canvas is among the DontDestroyOnLoad
        // roots.
        Assert.Single(Object.FindObjectsByType<Transition>(FindObjectsSortMode.None));
        Assert.Contains(Host.Roots("DontDestroyOnLoad"), g => g.name == "TransitionCanvas");

        Do("join; wait 0.1");
        var prompt = Object.FindObjectOfType<ButtonMashUI>();
        var background = prompt.transform.GetChild(0).GetComponent<Image>();
        // Ten samples 0.04 s apart must see the prompt background both on and off, so it changes
        // state within 0.4 s.
        var seen = Enumerable.Range(0, 10).Select(_ => { Do("wait 0.04"); return background.enabled; }).Distinct().Count();
        Assert.Equal(2, seen);
        // Hide takes effect within one frame: the canvas is disabled 0.02 s later.
        prompt.Hide();
        Do("wait 0.02");
        Assert.False(prompt.GetComponent<Canvas>().enabled);

        Do("0 interact; 0 pause; wait 1");
        var sign = Find<Billboard>("Sign").transform;
        var toCamera = Camera.main.transform.position - sign.position;
        // The sign's forward vector points at the main camera.
        Near(toCamera.normalized, sign.forward);
        Do("wait 10");
        // Loading the minigame scene by hand shows that its camera renders into MinigameView while
        // the main camera has no target texture.
        UnityEngine.SceneManagement.SceneManager.LoadScene("GeyserBromantikScene", UnityEngine.SceneManagement.LoadSceneMode.Additive);
        Do("wait 0.02");
        Assert.Equal("MinigameView", Find<Camera>("Camera").targetTexture.name);
        Assert.Null(Camera.main.targetTexture);

        var carrots = Game.Vegetables.vegetables[VegetableType.Carrot];
        // GetPrefab clamps the stage: 5 gives index 2 and -1 gives index 0.
        Assert.Same(carrots[2], Game.Vegetables.GetPrefab(VegetableType.Carrot, 5));
        Assert.Same(carrots[0], Game.Vegetables.GetPrefab(VegetableType.Carrot, -1));
        // The expected strings are built with the current culture, so the decimal separator
        // matches wherever the test runs. 2.46 becomes 2.5, and 3 keeps one decimal.
        Assert.Equal(3.0.ToString("F1"), NumberToStringUtils.GetStringWithDecimalFromValue(3f));
        Assert.Equal(2.5.ToString(), NumberToStringUtils.GetStringWithDecimalFromValue(2.46f));
    }
}
