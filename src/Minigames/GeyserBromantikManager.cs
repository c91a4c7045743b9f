/*
 * Runs a timed button-mash mini-game. Each interact press adds pressValue to CompletionPercentage
 * and then checks the completion stage, while Update counts down the timer and reports a loss at
 * zero. Winning and losing both end through EndMiniGame.
 */
using UnityEngine;
using UnityEngine.InputSystem;

namespace Minigames
{
    /// <summary> Geyser mini-game: mash interact to fill it before time runs out </summary>
    public class GeyserBromantikManager : AbstractMiniGameManager
    {
        /// <summary>
        /// Completion added per press.
        /// </summary>
        [SerializeField] internal float pressValue = 2f;

        protected override void InitPlayer(PlayerInput instance)
        {
            // The lambda captures this player's PlayerInput, so every joined player's presses are
            // routed here with their own input.
            instance.GetComponent<PlayerHub>().InteractEvent += () => OnInteractPress(instance);
        }

        protected override void OnInteractPress(PlayerInput input)
        {
            // Presses that arrive while the game is not running add nothing.
            if (!GameRunning)
            {
                return;
            }

            // With the default pressValue of 2, fifty presses add 100.
            CompletionPercentage += pressValue;
            CheckCompletionStage();
        }

        private void Update()
        {
            if (!GameRunning)
            {
                return;
            }

            // The charging sound can play again once its delay is over.
            if (chargingSoundCurrentDelay > 0)
            {
                chargingSoundCurrentDelay -= Time.deltaTime;
                // The countdown only runs while the delay is positive, so
                // chargingSoundPeutEtreJoue is set once, on the frame the delay crosses zero.
                if (chargingSoundCurrentDelay <= 0)
                {
                    chargingSoundPeutEtreJoue = true;
                }
            }

            timeLeft -= Time.deltaTime;
            if (timeLeft <= 0)
            {
                // Clearing GameRunning first makes later frames return early, so the loss is
                // raised only once.
                GameRunning = false;
                OnMiniGameLost();
            }
        }

        protected override void OnMiniGameWon()
        {
            EndMiniGame();
        }

        protected override void OnMiniGameLost()
        {
            EndMiniGame();
        }
    }
}
