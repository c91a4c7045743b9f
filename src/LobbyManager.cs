/*
 * Collects the players who join the lobby and lets the game start only when at least one is
 * present and every player is ready. Each joining player's controller events feed back into the
 * readiness check. On a valid start request, the players are written into the shared
 * PlayerInfoManager asset, which the next scene reads, and NextSceneName is loaded, after a
 * transition fade if one exists.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

public class LobbyManager : MonoBehaviour
{
    private Transition _transition;

    [SerializeField] private PlayerInfoManager InfoManager;
    [SerializeField] private string NextSceneName;

    private List<PlayerInput> _players = new List<PlayerInput>();

    void Awake()
    {
        _transition = FindObjectOfType<Transition>();
    }

    private void Start()
    {
        _transition?.FadeOut(false);
    }

    public void OnPlayerJoined(PlayerInput playerInput)
    {
        PlayerLobbyController plc = playerInput.GetComponent<PlayerLobbyController>();

        _players.Add(playerInput);
        plc.StartRequested += OnStartRequested;
        plc.PlayerStateChanged += OnReadyStateChanged;

        // Drops the new player at a random spot within one unit of the origin on both horizontal
        // axes, 1.5 units up.
        plc.transform.position = new Vector3(Random.Range(-1f, 1f), 1.5f, Random.Range(-1f, 1f));
        AudioBridge.PlaySFX("Grunts");

        OnReadyStateChanged();
    }

    public void OnPlayerLeft(PlayerInput playerInput)
    {
        _players.Remove(playerInput);
        OnReadyStateChanged();
    }

    bool CheckAllReady()
    {
        bool allReady = false;
        // An empty lobby never counts as ready.
        if(_players.Count >= 1)
        {
            allReady = true;
            foreach(var p in _players)
            {
                var plc = p.GetComponent<PlayerLobbyController>();
                if (!plc.IsReady)
                    allReady = false;
            }
        }

        return allReady;
    }

    private void OnStartRequested()
    {
        // A start request from any player is ignored unless every player is ready.
        if (CheckAllReady())
            RegisterPlayersAndBegin(_players);
    }

    void OnReadyStateChanged()
    {
        if (CheckAllReady())
            Debug.Log("Everyone is ready");
    }

    private void RegisterPlayersAndBegin(List<PlayerInput> players)
    {
        Debug.Log("Begin");
        InfoManager.RegisterPlayers(players);
        if (_transition != null)
            _transition.FadeIn(false).onComplete = () =>
            {
                SceneManager.LoadScene(NextSceneName);
            };
        else
            SceneManager.LoadScene(NextSceneName);
    }
}
