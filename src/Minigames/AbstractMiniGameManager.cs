/*
 * Runs a minigame scene. On Start it spawns one PlayerInput for each entry in
 * PlayerManager.Players, hands each one to the subclass's InitPlayer, and waits for
 * MiniGameStartEvent to set GameRunning. Subclasses raise CompletionPercentage and call
 * CheckCompletionStage. That method tries to play a charging sound and advances the stage at 50
 * and 100, swapping the active vegetable model. Reaching Hyper stops the game and calls
 * OnMiniGameWon. EndMiniGame later reports the final stage through MiniGameEndEvent.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Minigames
{
    /// <summary> Un manager qui gère l'initialisation du mini jeu </summary>
    public abstract class AbstractMiniGameManager : MonoBehaviour
    {
        /// <summary>
        /// Rebuilt by SpawnPlayers, in the same order as PlayerManager.Players.
        /// </summary>
        internal List<PlayerInput> Players = new List<PlayerInput>();

        [SerializeField]
        private PlayerInfoManager PlayerManager;

        [SerializeField]
        private bool FixedSpawns = false;
        [SerializeField]
        private Transform[] PlayerSpawns;
        [SerializeField]
        private GameObject PlayerPrefab;

        [SerializeField]
        private GameObject[] vegetables;

        [SerializeField] internal float timeLeft = 30;

        // Variable Private
        private GameStatus status = GameStatus.INTRO;
        /// <summary>
        /// Spawn slots still unused in the current random round.
        /// </summary>
        private List<int> _spawnIndexes;

        [Header("Mini games")]
        [SerializeField] private HyperGardenGameEvent MiniGameStartEvent;
        [SerializeField] private HyperGardenGameEvent MiniGameEndEvent;

        // charging sound
        [SerializeField] internal float chargingSoundDelay = 0.5f; // in seconds
        /// <summary>
        /// Set to chargingSoundDelay each time a sound plays; a sound plays only while this is zero
        /// or below.
        /// </summary>
        internal float chargingSoundCurrentDelay = 0.0f; // in seconds
        /// <summary>
        /// Random.Range with ints excludes the upper bound, so a value of 5 gives a 1 in 5 chance
        /// of Grunts, and 1 or below always gives Grunts.
        /// </summary>
        [SerializeField] internal int gruntOccurence = 5;
        /// <summary>
        /// Cleared when a sound plays; together with the delay, it gates PlayChargingSound.
        /// </summary>
        internal bool chargingSoundPeutEtreJoue = true;

        // completion
        internal float CompletionPercentage = 0;
        /// <summary>
        /// Stage thresholds of CheckCompletionStage.
        /// </summary>
        internal const int COMPLETION_HYPER = 100;
        internal const int COMPLETION_SUPER = 50;
        internal bool GameRunning = false;
        /// <summary>
        /// Advances at most one step per CheckCompletionStage call, so a jump from 0 to 100 needs
        /// two calls to reach Hyper.
        /// </summary>
        internal CompletionStage _completionStage = CompletionStage.Basic;

        /// <summary>
        /// Taken from this GameObject in Awake; it scales up the vegetable on each stage change.
        /// </summary>
        internal MinigameJuice MinigameJuice;
        internal const string CHARGING_SFX_PATH = "Charging/charging";

        private void Awake()
        {
            MinigameJuice = GetComponent<MinigameJuice>();
        }

        // Use this for initialization
        private void Start()
        {
            // The index list must be filled before SpawnPlayers draws random spawns from it.
            ResetIndexes();
            SpawnPlayers();
            MiniGameStartEvent.Event += InitMiniGame;
        }

        // The event is an asset that outlives the scene, so a destroyed manager must not stay
        // listening.
        private void OnDestroy()
        {
            MiniGameStartEvent.Event -= InitMiniGame;
        }

        private void SpawnPlayers()
        {
            // Init
            Players = new List<PlayerInput>();

            // Liste les joueurs
            foreach (var player in PlayerManager.Players)
            {
                // Position du player
                Transform currentSpawn = transform;

                // Cree un player
                if (PlayerSpawns.Length > 0)
                {
                    // Only reached when there is at least one spawn; with none, players spawn at
                    // this manager's transform.
                    if (FixedSpawns)
                    {
                        // With 4 players and 3 spawns, player indexes 0 to 3 map to spawns 0, 1,
                        // 2, 0.
                        currentSpawn = PlayerSpawns[player.PlayerIndex % PlayerSpawns.Length];
                    }
                    else
                    {
                        int index = Random.Range(0, _spawnIndexes.Count);

                        currentSpawn = PlayerSpawns[_spawnIndexes[index]];
                        // Removing the used slot spreads players across the spawns. When every
                        // slot is used the list refills, so extra players share spawns in a later
                        // round.
                        _spawnIndexes.RemoveAt(index);

                        if (_spawnIndexes.Count == 0)
                        {
                            ResetIndexes();
                        }
                    }
                }

                // Pairs the new instance with the lobby player's index and devices, using the
                // "General" control scheme.
                var newInstance = PlayerInput.Instantiate(PlayerPrefab, player.PlayerIndex, "General", -1, player.GetDevices());
                var newTransform = newInstance.transform;

                // Position
                newTransform.parent = transform;
                // Parenting keeps the world transform, so the local scale is reset and the spawn's
                // pose is copied afterwards.
                newTransform.localScale = Vector3.one;
                newTransform.position = currentSpawn.position;
                newTransform.rotation = currentSpawn.rotation;

                Players.Add(newInstance);

                // Initialiser le player dans la scene mini jeu
                InitPlayer(newInstance);
            }
        }

        private void ResetIndexes()
        {
            _spawnIndexes = new List<int>();
            for (int i = 0; i < PlayerSpawns.Length; i++)
            {
                _spawnIndexes.Add(i);
            }
        }

        protected abstract void InitPlayer(PlayerInput instance);

        /// <summary>
        /// Runs when MiniGameStartEvent fires; an override that skips the base leaves GameRunning
        /// false.
        /// </summary>
        protected virtual void InitMiniGame(HyperPayload obj)
        {
            GameRunning = true;
        }

        protected abstract void OnInteractPress(PlayerInput input);

        protected void CheckCompletionStage()
        {
            // A sound is attempted on every call, before any stage check.
            PlayChargingSound();

            switch (_completionStage)
            {
                case CompletionStage.Basic:
                    if (CompletionPercentage >= COMPLETION_SUPER)
                    {
                        _completionStage = CompletionStage.Super;
                        // Needs at least three vegetables: indexes 0 and 1 are swapped here, and 1
                        // and 2 at Hyper.
                        vegetables[0].SetActive(false);
                        vegetables[1].SetActive(true);
                        MinigameJuice.ScaleUpVegetable();
                    }
                    break;
                case CompletionStage.Super:
                    if (CompletionPercentage >= COMPLETION_HYPER)
                    {
                        _completionStage = CompletionStage.Hyper;
                        // Clamps any overshoot, e.g. 112 becomes 100.
                        CompletionPercentage = COMPLETION_HYPER;
                        vegetables[1].SetActive(false);
                        vegetables[2].SetActive(true);

                        // The game is stopped before OnMiniGameWon runs.
                        GameRunning = false;
                        MinigameJuice.ScaleUpVegetable();
                        OnMiniGameWon();
                    }
                    break;
            }
        }

        private void PlayChargingSound()
        {
            // The cast happens before the division, so 57.9 gives "Charging/charging5" and 100
            // gives "Charging/charging10".
            string name = CHARGING_SFX_PATH + ((int)CompletionPercentage / 10).ToString();
            if (chargingSoundCurrentDelay <= 0 && chargingSoundPeutEtreJoue)
            {
                chargingSoundPeutEtreJoue = false;
                chargingSoundCurrentDelay = chargingSoundDelay;

                int randomGruntValue = Random.Range(0, gruntOccurence);
                if (randomGruntValue == 0)
                {
                    AudioBridge.PlaySFX("Grunts");
                }
                else
                {
                    AudioBridge.PlaySFX(name);
                }

            }
            
        }

        protected abstract void OnMiniGameWon();
        protected abstract void OnMiniGameLost();

        protected void EndMiniGame()
        {
            // Only Completion is set; the other fields keep their defaults.
            HyperPayload payload = new HyperPayload() { Completion = _completionStage };

            var seq = DOTween.Sequence();
            // The payload built now is sent 1.25 s later through a DOTween sequence.
            seq.AppendInterval(1.25f).AppendCallback(()=> { MiniGameEndEvent.Trigger(payload); });
        }
    }
}
