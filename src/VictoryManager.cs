/*
 * Result screen that plays music, shows the final score and reveals the scene with a quick
 * transition, then returns to the title screen when pause is pressed.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

public class VictoryManager : MonoBehaviour
{
    private Transition _transition;
    
    [SerializeField] private ScoreManager ScoreMgr;
    [SerializeField] private TMP_Text ScoreText;

    private void Awake()
    {
        _transition = FindObjectOfType<Transition>();
    }

    void Start()
    {
        AudioBridge.PlayMusic("Music/MiniGame", 150f);
        // The "000" format pads to at least three digits, so 7 shows as 007 and 1234 stays 1234.
        ScoreText.text  = ScoreMgr.score.ToString("000") + " BRO$";
        _transition?.FadeOut(true);
    }

    void OnPause(InputValue value)
    {
        // Only a press acts; other input values are ignored.
        if (value.isPressed)
        {
            AudioBridge.StopMusic(true);
            if (_transition != null)
            {
                _transition.FadeIn().onComplete = () => { SceneManager.LoadScene("TitleScreen"); };
            }
            else
                SceneManager.LoadScene("TitleScreen");
        }
    }
}
