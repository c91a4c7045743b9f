/*
 * Runs the garden scene through ScriptableObject game events. It spawns the players registered in
 * the lobby and moves its status from intro to gardening, minigame and results. It loads each
 * minigame scene additively on top of the garden. Entering a minigame freezes the players, saves
 * the garden music position, switches tracks and triggers the show and start events on a timer.
 * Leaving one resumes the garden loop from the saved position, unloads the scene and frees the
 * players. Ending the game fades the music out and loads the victory scene after a delay, and F5
 * and F10 reload the scene or return to the lobby.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GardenGameManager : MonoBehaviour
{
    [SerializeField] private PlayerInfoManager PlayerManager;
    [SerializeField] private bool FixedSpawns;
    [SerializeField] private Transform[] PlayerSpawns;
    [SerializeField] private GameObject PlayerPrefab;

    private Transition _transition;
    private List<int> _spawnIndexes;

    private GameStatus Status;
    internal List<PlayerInput> Players = new List<PlayerInput>();

    [SerializeField] private HyperGardenGameEvent GameStartEvent;
    [SerializeField] private HyperGardenGameEvent GameEndEvent;

    [SerializeField] private HyperGardenGameEvent AllMiniGameReadyEvent;

    [SerializeField] private HyperGardenGameEvent MinigameStartEvent;
    [SerializeField] private HyperGardenGameEvent MinigameEndEvent;

    [SerializeField] private HyperGardenGameEvent MinigameShowEvent;
    [SerializeField] private HyperGardenGameEvent MinigameHideEvent;

    [SerializeField] private Image MiniGameIntroImage;

    string currentMinigame;

    #region Initialization
    void Awake()
    {
        // The transition may be absent, so every use below checks it for null.
        _transition = FindObjectOfType<Transition>();

        GameStartEvent.Event += StartGame;
        GameEndEvent.Event += EndGame;
        AllMiniGameReadyEvent.Event += StartMiniGame;
        MinigameEndEvent.Event += EndMiniGame;
    }

    // The events are assets that outlive the scene, so a reloaded garden must not leave this
    // destroyed manager listening.
    void OnDestroy()
    {
        GameStartEvent.Event -= StartGame;
        GameEndEvent.Event -= EndGame;
        AllMiniGameReadyEvent.Event -= StartMiniGame;
        MinigameEndEvent.Event -= EndMiniGame;
    }

    void Start()
    {
        _transition?.FadeOut(false);
        Status = GameStatus.INTRO;

        // The random spawn path draws from _spawnIndexes, so the list must be filled before
        // SpawnPlayers runs.
        ResetIndexes();
        SpawnPlayers();

        AudioBridge.PlayMusicWithIntro("Music/GardenIntro", "Music/GardenLoop", 130, 4);
    }

    #endregion
    void StartGame(HyperPayload payload)
    {
        Status = GameStatus.GARDENING;
    }

    void StartMiniGame(HyperPayload payload)
    {
        Status = GameStatus.MINIGAME;
        foreach (var player in Players)
        {
            player.GetComponent<PlayerHub>().MoveEnabled = false;
            player.GetComponent<PlayerHub>().InteractEnabled = false;
        }

        // The additive load keeps the garden scene and its players loaded underneath the minigame.
        // The name is kept so EndMiniGame can unload the same scene.
        SceneManager.LoadScene(payload.MinigameName, LoadSceneMode.Additive);
        currentMinigame = payload.MinigameName;

        // Saving first captures the garden loop's position before PlayMusic resets the time. It
        // also clears useSavedTime, so the minigame track starts from zero.
        FindObjectOfType<AudioManager>().SaveMusicTime();
        AudioBridge.PlayMusic("Music/MiniGame", 150, 4);

        // The image fades in over 0.25 s, holds, then fades out from 0.65 s to 1.15 s. Meanwhile
        // it scales from 0.7 to 0.95 and then grows to 1.15 by 1.5 s.
        if (MiniGameIntroImage != null)
        {
            MiniGameIntroImage.color = Color.clear;
            MiniGameIntroImage.transform.localScale = Vector3.one * 0.7f;
            MiniGameIntroImage.DOColor(Color.white, 0.25f);
            MiniGameIntroImage.DOColor(Color.clear, 0.5f).SetDelay(0.65f);
            MiniGameIntroImage.transform.DOScale(0.95f, 0.25f);
            MiniGameIntroImage.transform.DOScale(1.15f, 1.25f).SetDelay(0.25f);
        }

        // The show event fires at 0.5 s and the start event at 1.5 s, just as the intro image
        // finishes scaling.
        Sequence seq = DOTween.Sequence();
        seq.AppendInterval(0.5f);
        seq.AppendCallback(() =>
        {
            MinigameShowEvent.Trigger();
        });

        seq.AppendInterval(1f);
        seq.AppendCallback(() =>
        {
            MinigameStartEvent.Trigger();
        });
    }

    private void EndMiniGame(HyperPayload payload)
    {
        var audioManager = FindObjectOfType<AudioManager>();
        // Set before PlayMusic so that PlayCurrentMusic seeks the garden loop back to the time
        // saved in StartMiniGame, instead of playing the intro again.
        audioManager.useSavedTime = true;

        AudioBridge.PlayMusic("Music/GardenLoop", 130, 4);
        Status = GameStatus.GARDENING;

        MinigameHideEvent.Trigger();

        // Unloads by the name stored in StartMiniGame.
        SceneManager.UnloadSceneAsync(currentMinigame);

        foreach (var player in Players)
        {
            player.GetComponent<PlayerHub>().MoveEnabled = true;
            player.GetComponent<PlayerHub>().InteractEnabled = true;
        }
    }

    private void EndGame(HyperPayload payload)
    {
        Status = GameStatus.RESULTS;

        AudioBridge.StopMusic(true);

        var audioManager = FindObjectOfType<AudioManager>();
        // Clearing the flag makes the next garden session start its music from the beginning.
        audioManager.useSavedTime = false;

        AudioBridge.PlaySFX("sifflet");

        foreach (var player in Players)
        {
            player.GetComponent<PlayerHub>().MoveEnabled = false;
            player.GetComponent<PlayerHub>().InteractEnabled = false;
        }

        // The two-second wait leaves time for the sound and the music fade. Without a transition,
        // the victory scene loads as soon as the wait ends.
        Sequence seq = DOTween.Sequence();
        seq.AppendInterval(2f);
        seq.AppendCallback(() =>
        {
            if (_transition != null)
                _transition.FadeIn(true).onComplete = () =>
                {
                    SceneManager.LoadScene("VictoryScene");
                };
            else
                SceneManager.LoadScene("VictoryScene");
        });
    }

    void SpawnPlayers()
    {
        Players = new List<PlayerInput>();
        foreach (var player in PlayerManager.Players)
        {
            // When no spawn points are set, players appear at this manager's own position.
            Transform spawnTransform = transform;
            if (PlayerSpawns.Length > 0)
            {
                if (FixedSpawns)
                    spawnTransform = PlayerSpawns[player.PlayerIndex % PlayerSpawns.Length];
                else
                {
                    // Draws spawn points without replacement and refills the list once it is
                    // empty, so no point repeats until all of them have been used.
                    int i = Random.Range(0, _spawnIndexes.Count);
                    spawnTransform = PlayerSpawns[_spawnIndexes[i]];
                    _spawnIndexes.RemoveAt(i);
                    if (_spawnIndexes.Count == 0)
                        ResetIndexes();
                }
            }

            // Recreates each player from the lobby data with the same index, the "General" control
            // scheme and that player's stored devices.
            PlayerInput playerInput = PlayerInput.Instantiate(PlayerPrefab, player.PlayerIndex, "General", -1, player.GetDevices());
            playerInput.transform.parent = transform;
            playerInput.transform.localScale = Vector3.one;
            playerInput.transform.position = spawnTransform.position;
            playerInput.transform.rotation = spawnTransform.rotation;
            Players.Add(playerInput);

            if (playerInput.TryGetComponent(out PlayerHub playerHub))
            {
                playerHub.MoveEnabled = true;
                playerHub.InteractEnabled = true;
            }
        }

    }

    void ResetIndexes()
    {
        _spawnIndexes = new List<int>();
        for (int i = 0; i < PlayerSpawns.Length; i++)
            _spawnIndexes.Add(i);
    }

    private void Update()
    {
        // Both shortcuts clear useSavedTime first so that a reloaded garden does not resume a
        // stale music position.
        if (Keyboard.current.f5Key.wasPressedThisFrame)
        {
            var audioManager = FindObjectOfType<AudioManager>();
            audioManager.useSavedTime = false;

            if (_transition != null)
                _transition.FadeIn(false).onComplete = () =>
                {
                    SceneManager.LoadScene(SceneManager.GetActiveScene().name);
                };
            else
                SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }

        if (Keyboard.current.f10Key.wasPressedThisFrame)
        {
            var audioManager = FindObjectOfType<AudioManager>();
            audioManager.useSavedTime = false;

            if (_transition != null)
                _transition.FadeIn(false).onComplete = () =>
                {
                    SceneManager.LoadScene("LobbyScene");
                };
            else
                SceneManager.LoadScene("LobbyScene");
        }
    }
}
