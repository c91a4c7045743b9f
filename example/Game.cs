/*
 * Builds the whole game in code. Setup makes the shared ScriptableObject events and managers and
 * the prefabs, registers each scene builder with Host under its scene name, loads the title screen
 * and runs one frame. Each scene builder creates its GameObjects through the Obj, Add and Text
 * helpers and passes the shared assets into components as name-value pairs. Command then drives
 * the running game from typed lines: waiting, menu messages, joining virtual gamepads, keys,
 * per-pad input and Look, which prints the active hierarchy. Setup must run before Command,
 * because the pad list, events and prefabs are only filled there.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Minigames;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

/// <summary>
/// The Unity player's part: the assets, made once and shared by every scene as asset files are,
/// the scenes as their scene files would be, and the typed commands.
/// </summary>
public static class Game
{
    /// <summary>
    /// These stay null until Setup. Each one is then a single instance, named after its field, that
    /// every scene builder hands to its components, so a raise in one scene reaches listeners in
    /// another.
    /// </summary>
    public static HyperGardenGameEvent GameStart, GameEnd, AllMiniGameReady, MinigameStart, MinigameEnd, MinigameShow, MinigameHide, Score;
    public static PlayerInfoManager PlayerInfo;
    public static ScoreManager ScoreManager;
    public static VegetableManager Vegetables;
    public static RequestModel Request;
    public static MGData Geyser;
    public static GameObject LobbyPlayer, GardenPlayer, MinigamePlayer;
    /// <summary>
    /// Virtual pads created by the "join" command. A pad's index in this list is the number typed
    /// before a player command.
    /// </summary>
    public static readonly List<InputDevice> Gamepads = new List<InputDevice>();

    /// <summary>
    /// Layer names resolved with LayerMask.NameToLayer. "ActionTrigger" matches
    /// PlayerActionTrigger's default detectionLayer, so plots and the sell stand are found by its
    /// box checks.
    /// </summary>
    const string Interactable = "Interactable", ActionTrigger = "ActionTrigger";

    /// <summary> Makes the assets, registers the scenes and loads the title screen. </summary>
    public static void Setup()
    {
        Host.Reset();
        // Cleared together with the host reset, so pad numbering starts again at 0 and no device
        // from an earlier Setup remains.
        Gamepads.Clear();
        HyperGardenGameEvent Event(string name)
        {
            var e = ScriptableObject.CreateInstance<HyperGardenGameEvent>();
            e.name = name;
            return e;
        }
        GameStart = Event("GameStart");
        GameEnd = Event("GameEnd");
        AllMiniGameReady = Event("AllMiniGameReady");
        MinigameStart = Event("MinigameStart");
        MinigameEnd = Event("MinigameEnd");
        MinigameShow = Event("MinigameShow");
        MinigameHide = Event("MinigameHide");
        Score = Event("Score");
        // The same PlayerInfoManager, starting with an empty Players list, goes to LobbyManager,
        // GardenGameManager, every PlotMG and GeyserBromantikManager, so they all share one player
        // list.
        PlayerInfo = Host.Set(ScriptableObject.CreateInstance<PlayerInfoManager>(), "Players", new List<PlayerInfo>());
        ScoreManager = Host.Set(ScriptableObject.CreateInstance<ScoreManager>(), "GameStartEvent", GameStart, "ScoreEvent", Score);
        // Besides being registered as a resource under "ScoreManager", this instance is passed
        // directly to SellTrigger and VictoryManager.
        Host.AddResource("ScoreManager", ScoreManager);
        Request = Host.Set(ScriptableObject.CreateInstance<RequestModel>(), "vegetableType", VegetableType.Carrot);
        Geyser = Host.Set(ScriptableObject.CreateInstance<MGData>(), "minigame", MinigameEnum.GeyserBromantikScene);
        Vegetables = ScriptableObject.CreateInstance<VegetableManager>();
        // Carrot prefabs in stage order with score values 10, 25 and 50.
        Vegetables.vegetables[VegetableType.Carrot] = new List<GameObject>
        {
            Host.Prefab("Basic Carrot", g => Item<Vegetable>(g, "vegetableType", VegetableType.Carrot, "scoreValue", 10f)),
            Host.Prefab("Super Carrot", g => Item<Vegetable>(g, "vegetableType", VegetableType.Carrot, "scoreValue", 25f)),
            Host.Prefab("Hyper Carrot", g => Item<Vegetable>(g, "vegetableType", VegetableType.Carrot, "scoreValue", 50f)),
        };
        // The argument Player(g, false) is evaluated before GetComponentInChildren, so the
        // prompt's ButtonMashUI already exists when it is looked up for ButtonUI.
        LobbyPlayer = Host.Prefab("Lobby Player", g => Add<PlayerLobbyController>(Player(g, false), "ButtonUI", g.GetComponentInChildren<ButtonMashUI>()));
        // Only this prefab gets PlayerActionTrigger. It relies on the PlayerHub that Player adds,
        // and it lets the hyper button trigger plots and the stand.
        GardenPlayer = Host.Prefab("Player", g => Add<PlayerActionTrigger>(Player(g, true)));
        MinigamePlayer = Host.Prefab("Minigame Player", g => Player(g, false));

        Host.RegisterScene("TitleScreen", TitleScreen);
        Host.RegisterScene("LobbyScene", LobbyScene);
        Host.RegisterScene("GardenScene", GardenScene);
        // The minigame is registered under its enum name because MGData.sceneName is
        // minigame.ToString().
        Host.RegisterScene(MinigameEnum.GeyserBromantikScene.ToString(), GeyserBromantikScene);
        Host.RegisterScene("VictoryScene", VictoryScene);
        Host.Start("TitleScreen");
        // Advances the host by one frame time, the same call the "wait" command makes with its
        // seconds.
        Host.Run(Host.FrameTime);
    }

    static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0, params Type[] types)
    {
        var g = new GameObject(name, types);
        if (parent != null)
            g.transform.SetParent(parent);
        // Set after parenting, so x, y and z are relative to the parent, and world coordinates
        // when there is none.
        g.transform.localPosition = new Vector3(x, y, z);
        return g;
    }

    /// <summary>
    /// Adds the component, hands it and the name-value pairs to Host.Set, and returns the component
    /// typed as T.
    /// </summary>
    static T Add<T>(GameObject g, params object[] fields) where T : Component => Host.Set(g.AddComponent<T>(), fields);

    static TMP_Text Text(string name, Transform parent, string text, float y = 0) =>
        Add<TMP_Text>(Obj(name, parent, 0, y, 0, typeof(RectTransform)), "text", text);

    /// <summary> A player: input, hub, movement, animation, and a button prompt; the garden one can also pick up and do challenges. </summary>
    static GameObject Player(GameObject g, bool gardener)
    {
        g.AddComponent<PlayerInput>();
        g.AddComponent<PlayerHub>();
        g.AddComponent<PlayerMovement>();
        g.AddComponent<PlayerAnimation>();
        var prompt = Obj("Prompt", g.transform, 0, 2, 0, typeof(Canvas));
        // The prompt's parts: a background, a button image 0.1 above it and the label "A", in
        // green with 0.15 s mash and release intervals.
        var ui = Add<ButtonMashUI>(prompt,
            "BtnMashBackground", Add<Image>(Obj("Background", prompt.transform, 0, 0, 0, typeof(RectTransform))),
            "BtnForeground", Add<Image>(Obj("Button", prompt.transform, 0, 0.1f, 0, typeof(RectTransform))),
            "BtnNameText", Text("Label", prompt.transform, "A"),
            "BtnColor", Color.green, "BtnName", "A", "MashInterval", 0.15f, "ReleaseInterval", 0.15f);
        // Only the gardener can pick up and take challenges. Its hand sits 0.5 ahead, and its
        // challenge uses the same prompt UI built above.
        if (gardener)
        {
            g.AddComponent<PlayerInteract>();
            Add<PlayerPickup>(g, "attachPoint", Obj("Hand", g.transform, 0, 0, 0.5f).transform);
            Add<PlayerChallenge>(g, "ButtonMashUI", ui);
        }
        return g;
    }

    /// <summary> Something to pick up: outlined when in reach. </summary>
    static T Item<T>(GameObject g, params object[] fields) where T : Component
    {
        g.layer = LayerMask.NameToLayer(Interactable);
        var outline = Obj("Outlined", g.transform);
        // The outlined look starts hidden and the plain "Graphics" child shows. The PickUp
        // attaches at the item itself and plays the "Pickup" and "Drop" sounds.
        outline.SetActive(false);
        Add<PickUp>(g, "attachPoint", g.transform, "classicGraphics", Obj("Graphics", g.transform), "outlinedGraphics", outline,
            "audioPick", "Pickup", "audioDrop", "Drop");
        // The item-specific component is added last, with the caller's fields, and returned.
        return Add<T>(g, fields);
    }

    /// <summary> Every full scene holds an AudioManager and a Transition under a canvas that is kept. </summary>
    static void Common()
    {
        var audio = Obj("AudioManager");
        Add<AudioManager>(audio, "MusicSource", Obj("Music", audio.transform).AddComponent<AudioSource>(),
            "SFXSource", Obj("SFX", audio.transform).AddComponent<AudioSource>(), "FadeInTime", 0.5f, "FadeOutTime", 1f);
        // DontDestroy is on the transition canvas only. The Transition starts at local x -2500 and
        // gets 0.5 s and 0.25 s times.
        var canvas = Obj("TransitionCanvas", null, 0, 0, 0, typeof(Canvas), typeof(DontDestroy));
        Add<Transition>(Obj("Transition", canvas.transform, -2500, 0, 0, typeof(RectTransform)), "TransitionTime", 0.5f, "QuickTransitionTime", 0.25f);
    }

    static Selectable Button(string name, Transform parent, float y) => Obj(name, parent, 0, y, 0, typeof(RectTransform)).AddComponent<Selectable>();

    static void TitleScreen()
    {
        Common();
        var ui = Obj("Canvas", null, 0, 0, 0, typeof(Canvas));
        // Menu entries stack at y 100, 0, -100 and -200 under a title at 300. Exit is not passed
        // to the manager.
        var menu = Obj("Menu", ui.transform);
        Text("Title", menu.transform, "HYPER GARDEN", 300);
        var play = Button("Play", menu.transform, 100);
        var controls = Button("Controls", menu.transform, 0);
        var credits = Button("Credits", menu.transform, -100);
        Button("Exit", menu.transform, -200);
        var controlsPanel = Obj("ControlsPanel", ui.transform);
        Text("Text", controlsPanel.transform, "Stick: move - A: interact, mash - B: hyper - Start: ready");
        var controlsExit = Button("Back", controlsPanel.transform, -200);
        // Both panels start hidden, with only their Back buttons wired to the manager.
        controlsPanel.SetActive(false);
        var creditsPanel = Obj("CreditsPanel", ui.transform);
        Text("Text", creditsPanel.transform, "Made by the Hyper Garden team");
        var creditsExit = Button("Back", creditsPanel.transform, -200);
        creditsPanel.SetActive(false);
        // The "ui" command reaches this manager by sending the typed word as a message name.
        Add<TitleScreenManager>(Obj("TitleScreenManager"), "firstFocus", play, "ControlsBtn", controls, "ControlsExitBtn", controlsExit,
            "CreditsBtn", credits, "CreditsExitBtn", creditsExit, "MenuGameObject", menu, "ControlsGameObject", controlsPanel, "CreditsGameObject", creditsPanel);
    }

    static void LobbyScene()
    {
        Common();
        var lobby = Obj("Lobby");
        // Each JoinPlayer made by the "join" command spawns a LobbyPlayer here.
        Add<PlayerInputManager>(lobby, "playerPrefab", LobbyPlayer);
        Add<LobbyManager>(lobby, "InfoManager", PlayerInfo, "NextSceneName", "GardenScene");
        Text("Hint", Obj("Canvas", null, 0, 0, 0, typeof(Canvas)).transform, "Press a button to join, A: ready, B: cancel, Start: play");
    }

    static Transform[] Spawns(Transform parent, params float[] xz) =>
        Enumerable.Range(0, xz.Length / 2).Select(i => Obj("Spawn" + i, parent, xz[2 * i], 0, xz[2 * i + 1]).transform).ToArray();

    public static void GardenScene()
    {
        Common();
        var camera = Obj("Main Camera", null, 0, 10, -10);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        // Gets seven of the eight events; only Score is left out.
        Add<GardenGameManager>(Obj("GardenGameManager"), "PlayerManager", PlayerInfo, "FixedSpawns", true, "PlayerPrefab", GardenPlayer,
            "PlayerSpawns", Spawns(Obj("Spawns").transform, -2, 0, 2, 0, -2, -1.5f, 2, -1.5f),
            "GameStartEvent", GameStart, "GameEndEvent", GameEnd, "AllMiniGameReadyEvent", AllMiniGameReady, "MinigameStartEvent", MinigameStart,
            "MinigameEndEvent", MinigameEnd, "MinigameShowEvent", MinigameShow, "MinigameHideEvent", MinigameHide);
        var ui = Obj("Canvas", null, 0, 0, 0, typeof(Canvas)).transform;
        // A 120 s game that shares GameStart and GameEnd with GardenGameManager.
        Add<TimeManager>(Obj("TimeManager"), "GameTime", 120f, "StartGameEvent", GameStart, "EndGameEvent", GameEnd, "IntroText", Text("IntroText", ui, ""));
        Text("Timer", ui, "", 400).gameObject.AddComponent<TimerUI>();
        // Listens to the same Score event that ScoreManager was given.
        Add<BrollarUI>(Obj("Brollar", ui), "brollarText", Text("Text", ui, "", 350), "ScoreEvent", Score);
        Add<RequestManager>(Obj("RequestManager"), "requestModels", new[] { Request });
        Item<Shovel>(Obj("Shovel", null, -2, 0, 1.5f));
        Item<Seed>(Obj("Seed", null, 0, 0, 1.5f));
        Item<WateringCan>(Obj("WateringCan", null, 2, 0, 1.5f));
        // Two plots at x -2 and 2, named Plot1 and Plot2.
        foreach (var x in new[] { -2, 2 })
        {
            var plot = Obj("Plot" + (x < 0 ? 1 : 2), null, x, 0, 3.2f);
            plot.layer = LayerMask.NameToLayer(ActionTrigger);
            var selection = Obj("Selection", plot.transform);
            selection.SetActive(false);
            // One child per PlotState name, in enum order.
            var states = Enum.GetNames(typeof(PlotState)).Select(s => Obj(s, plot.transform)).ToArray();
            Add<PlotTrigger>(plot, "stateGameObjects", states, "selectionGo", selection, "waitDuration", 10f);
            var games = new NativeSerializableDictionary.SerializableDictionary<VegetableType, List<MGData>> { [VegetableType.Carrot] = new List<MGData> { Geyser } };
            // PlotMG is fetched, not added, so it must already be on the plot once PlotTrigger is
            // in place. Carrot maps to the Geyser minigame, AllMiniGameReady is the start event
            // and MinigameEnd the end event.
            Host.Set(plot.GetComponent<PlotMG>(), "PlayerManager", PlayerInfo, "VegetableManager", Vegetables, "miniGames", games, "MGStartEvent", AllMiniGameReady, "MGEndEvent", MinigameEnd);
        }
        var stand = Obj("SellStand", null, 0, 0, -3);
        stand.layer = LayerMask.NameToLayer(ActionTrigger);
        var standSelection = Obj("Selection", stand.transform);
        standSelection.SetActive(false);
        // The stand is another ActionTrigger target, selling through the shared ScoreManager.
        Add<SellTrigger>(stand, "scoreManager", ScoreManager, "selectionGo", standSelection);
        Obj("Sign", stand.transform, 0, 2, 0).AddComponent<Billboard>();
        Add<AnimBeatScalePulse>(Obj("Flower", null, 0, 0, 6), "ScaleMultiplier", new Vector3(0.2f, 0.2f, 0.2f));
    }

    static void GeyserBromantikScene()
    {
        // Placed 100 units along x, away from the garden. Common is not called here, so this scene
        // gets no AudioManager or Transition of its own.
        var root = Obj("GeyserBromantik", null, 100, 0, 0);
        var holder = Obj("Vegetables", root.transform, 0, 0, 3);
        var stages = new[] { "Basic", "Super", "Hyper" }.Select(n => Obj(n, holder.transform)).ToArray();
        // Only the Basic stage is active at the start.
        stages[1].SetActive(false);
        stages[2].SetActive(false);
        Add<MinigameJuice>(root, "vegetableHolder", holder.transform);
        // The spawns are children of the root, so their world x is shifted by 100. The game lasts
        // 10 s with a press value of 5.
        Add<GeyserBromantikManager>(root, "PlayerManager", PlayerInfo, "FixedSpawns", true, "PlayerPrefab", MinigamePlayer,
            "PlayerSpawns", Spawns(root.transform, -2, 0, 2, 0, -2, -1.5f, 2, -1.5f), "vegetables", stages, "timeLeft", 10f, "pressValue", 5f,
            "MiniGameStartEvent", MinigameStart, "MiniGameEndEvent", MinigameEnd);
        Add<CameraOutputSwitch>(Obj("Camera", root.transform, 0, 5, -5, typeof(Camera)), "FallbackTexture", new RenderTexture { name = "MinigameView" });
    }

    static void VictoryScene()
    {
        Common();
        var text = Text("Score", Obj("Canvas", null, 0, 0, 0, typeof(Canvas)).transform, "");
        var victory = Obj("Victory");
        // The PlayerInput on the victory object is the only input this scene gets.
        victory.AddComponent<PlayerInput>();
        Add<VictoryManager>(victory, "ScoreMgr", ScoreManager, "ScoreText", text);
    }

    /// <summary> Runs one typed command; says so when it is not one. </summary>
    public static void Command(string line)
    {
        // Splits on spaces and drops empty parts. For example, "0 move 1 -1" gives four words and
        // sends Move (1, -1) to pad 0.
        var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Parses with the invariant culture, so decimals always use a dot. A malformed number
        // makes float.Parse throw a FormatException.
        float F(int i) => float.Parse(w[i], CultureInfo.InvariantCulture);
        // Blank lines and lines starting with # are skipped before any parsing.
        if (w.Length == 0 || w[0].StartsWith("#"))
            return;
        if (w[0] == "wait" && w.Length == 2)
            Host.Run(F(1));
        else if (w[0] == "ui" && w.Length == 2 && UnityEngine.Object.FindObjectOfType<TitleScreenManager>() is TitleScreenManager title)
            title.SendMessage(w[1]);
        else if (w[0] == "join" && w.Length == 1)
        {
            // Names follow the list count, so the first pad is Gamepad0 and its number is 0. The
            // pad is kept even when no PlayerInputManager exists and ?. skips the join.
            var pad = new InputDevice("Gamepad" + Gamepads.Count);
            Gamepads.Add(pad);
            PlayerInputManager.instance?.JoinPlayer(pairWithDevice: pad);
        }
        else if (w[0] == "key" && w.Length == 2 && (w[1] == "f5" || w[1] == "f10"))
            Host.PressKey(w[1] == "f5" ? Keyboard.current.f5Key : Keyboard.current.f10Key);
        else if (w[0] == "look" && w.Length == 1)
            Look();
        else if (int.TryParse(w[0], out int n) && n >= 0 && n < Gamepads.Count && w.Length > 1)
        {
            // Maps to the message names PlayerHub handles. A "ui" line with no TitleScreenManager
            // falls through to this branch, fails int.TryParse and is reported as unknown.
            string action = w[1] switch { "interact" => "Interact", "hyper" => "HyperButton", "pause" => "Pause", _ => null };
            if (w[1] == "move" && w.Length == 4)
                Host.Send(Gamepads[n], "Move", new Vector2(F(2), F(3)));
            else if (action != null && w.Length == 2)
                Host.Send(Gamepads[n], action);
            else
                Console.WriteLine("unknown command: " + line);
        }
        else
            Console.WriteLine("unknown command: " + line);
    }

    /// <summary> The loaded scenes' active objects as a tree with positions, and UI texts. </summary>
    public static void Look()
    {
        // The scene list is copied before it is iterated.
        foreach (var scene in Host.Scenes.ToList())
        {
            Console.WriteLine("== " + scene);
            foreach (var root in Host.Roots(scene))
                Look(root.transform, "  ");
        }
    }

    static void Look(Transform t, string indent)
    {
        // An inactive object is skipped along with its whole subtree.
        if (!t.gameObject.activeSelf)
            return;
        var p = t.position;
        // World position with up to two decimals, for example " (100, 0, 3)".
        var line = indent + t.name + string.Format(CultureInfo.InvariantCulture, " ({0:0.##}, {1:0.##}, {2:0.##})", p.x, p.y, p.z);
        if (t.TryGetComponent(out TMP_Text text) && text.color.a > 0)
            line += " \"" + text.text + "\"";
        if (t.TryGetComponent(out Image image))
            line += " " + image.color;
        if (t.TryGetComponent(out Canvas canvas) && !canvas.enabled)
            line += " (hidden)";
        if (t.TryGetComponent(out Selectable selectable) && Host.Selected == selectable)
            line += " [selected]";
        Console.WriteLine(line);
        // A disabled canvas prints as (hidden) and its children are not listed.
        if (canvas == null || canvas.enabled)
            for (int i = 0; i < t.childCount; i++)
                Look(t.GetChild(i), indent + "  ");
    }
}
