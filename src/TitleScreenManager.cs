/*
 * Drives the title menu. The optional Transition found in Awake is faded out at Start and faded in
 * before leaving. Play and ExitGame load the lobby or quit from the fade's completion, or directly
 * when there is no Transition. The show and exit methods swap the menu with the controls or
 * credits panel and move focus to a button on the panel just shown.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TitleScreenManager : MonoBehaviour
{
    [SerializeField] private Selectable firstFocus;
    [SerializeField] private Selectable ControlsBtn;
    [SerializeField] private Selectable ControlsExitBtn;
    [SerializeField] private Selectable CreditsBtn;
    [SerializeField] private Selectable CreditsExitBtn;
    [SerializeField] private GameObject MenuGameObject;
    [SerializeField] private GameObject ControlsGameObject;
    [SerializeField] private GameObject CreditsGameObject;

    private Transition _transition;

    private void Awake()
    {
        _transition = FindObjectOfType<Transition>();
    }

    void Start()
    {
        _transition?.FadeOut();
        // Gives keyboard or gamepad navigation a starting selection.
        firstFocus.Select();

        AudioBridge.PlayMusicWithIntro("Music/TitleIntro","Music/TitleLoop",120f);
    }

    public void Play()
    {
        if (_transition != null)
        {
            // Assigning onComplete replaces any completion callback already set on the returned
            // tween.
            _transition.FadeIn().onComplete = () => { SceneManager.LoadScene("LobbyScene"); };
        }
        else
            SceneManager.LoadScene("LobbyScene");
    }

    public void ExitGame()
    {
        if (_transition != null)
        {
            AudioBridge.StopMusic(true);
            _transition.FadeIn().onComplete = () => { Application.Quit(); };
        }
        else
            Application.Quit();
    }

    public void ShowControls()
    {
        MenuGameObject.SetActive(false);
        ControlsGameObject.SetActive(true);
        ControlsExitBtn.Select();
        ControlsExitBtn.Select();
    }

    public void ExitControls()
    {
        ControlsGameObject.SetActive(false);
        MenuGameObject.SetActive(true);
        // Returns focus to the button that opened the panel.
        ControlsBtn.Select();
    }

    public void ShowCredits()
    {
        MenuGameObject.SetActive(false);
        CreditsGameObject.SetActive(true);
        CreditsExitBtn.Select();
        CreditsExitBtn.Select();
    }

    public void ExitCredits()
    {
        CreditsGameObject.SetActive(false);
        MenuGameObject.SetActive(true);
        CreditsBtn.Select();
    }
}
