/*
 * Shows the time left on the scene's TimeManager as minutes and two-digit seconds, rounded up and
 * never below zero.
 */
using TMPro;
using UnityEngine;

public class TimerUI : MonoBehaviour
{
    #region Private
    private TimeManager _timeManager;
    private TMP_Text _timeText;
    #endregion

    private void Awake()
    {
        _timeManager = FindObjectOfType<TimeManager>();
        _timeText = GetComponent<TMP_Text>();
    }

    private void Update()
    {
        if (_timeManager != null)
        {
            int currentTime = Mathf.Max(0, Mathf.CeilToInt(_timeManager.CurrentGameTimer));
            int minutes = currentTime / 60;
            int secondes = currentTime % 60;

            // The colon shows on even seconds and a space on odd ones, so it blinks: 75.2 rounds
            // up to 76, giving "1 : 16".
            _timeText.text = "Worktime left : " + minutes + " " + ((secondes % 2 == 0) ? ":" : " ") + " " + secondes.ToString("00");
        }
    }
}
