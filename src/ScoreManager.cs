/*
 * Keeps the running score in a ScriptableObject and sends it through ScoreEvent after every
 * change. The score is reset to zero when GameStartEvent fires.
 */
using UnityEngine;


[CreateAssetMenu(fileName = "ScoreManager", menuName = "Hyper Garden/ScoreManager")]
public class ScoreManager : ScriptableObject
{
    [HideInInspector] public float score;

    [Header("Events")]
    [SerializeField, Tooltip("The Game Start Event")] private HyperGardenGameEvent GameStartEvent;
    [SerializeField, Tooltip("The Score Event")] private HyperGardenGameEvent ScoreEvent;

    #region Initialization

    [RuntimeInitializeOnLoadMethod]
    public static void Initialize()
    {
        // Only the first ScoreManager asset found under Resources is wired. With none, nothing
        // subscribes to the game start.
        var SOArray = Resources.LoadAll<ScoreManager>("");
        if (SOArray.Length == 0)
            return;
        var ScoreManager = SOArray[0];

        ScoreManager.GameStartEvent.Event += ScoreManager.GameStart;
    }
    #endregion

    #region Public

    public void GameStart(HyperPayload payload)
    {
        score = 0;
        CallScoreEvent();
    }
    public void AddScore(float value)
    {
        score += value;
        CallScoreEvent();
    }

    #endregion
    #region Private
    private void CallScoreEvent() // Call ScoreEvent to Trigger and give an updated PayLoad
    {
        // The score travels as the payload's data field, so listeners read the new total from
        // there.
        HyperPayload payload = new HyperPayload
        {
            data = score
        };
        ScoreEvent.Trigger(payload);
    }
    #endregion
}
