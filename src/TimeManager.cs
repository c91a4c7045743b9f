/*
 * Controls the match clock. Start sets the timer to GameTime. With IntroText assigned, it plays a
 * DOTween intro whose last callback calls Begin; without it, Begin runs at once. Begin sets
 * started and raises StartGameEvent, after which Update counts the timer down and raises
 * EndGameEvent when it reaches zero.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TimeManager : MonoBehaviour
{
    [SerializeField] private float GameTime;
    [SerializeField] private HyperGardenGameEvent StartGameEvent;
    [SerializeField] private HyperGardenGameEvent EndGameEvent;
    [SerializeField] private TMP_Text IntroText;

    internal float CurrentGameTimer;
    private bool started;

    // Start is called before the first frame update
    void Start()
    {
        CurrentGameTimer = GameTime;
        // Begin fires 5 seconds in: a 2 second wait, then three counts of 0.75 seconds of
        // animation plus a 0.25 second pause each.
        Sequence _intro = DOTween.Sequence();
        if (IntroText != null)
        {
            IntroText.transform.localScale = Vector3.one;
            IntroText.transform.eulerAngles = Vector3.zero;
            IntroText.text = "READY ?";

            // Each number turns 380 degrees with FastBeyond360, a full spin and a bit; the next
            // callback resets the angle to zero.
            _intro.AppendInterval(2f).AppendCallback((() =>
                {
                    // Stops any tweens still on the transform before it is reset to zero scale for
                    // the next number.
                    IntroText.transform.DOKill();
                    IntroText.transform.localScale = Vector3.zero;
                    IntroText.transform.eulerAngles = Vector3.zero;
                    IntroText.text = "3";
                }))
                .Append(IntroText.transform.DOScale(1f, 0.75f).SetEase(Ease.OutBack))
                .Join(IntroText.transform.DORotate(new Vector3(0, 0, 380f), 0.75f, RotateMode.FastBeyond360)
                .SetEase(Ease.OutSine)).AppendInterval(.25f)
                .AppendCallback((() =>
                {
                    IntroText.transform.DOKill();
                    IntroText.transform.localScale = Vector3.zero;
                    IntroText.transform.eulerAngles = Vector3.zero;
                    IntroText.text = "2";
                }))
                .Append(IntroText.transform.DOScale(1f, 0.75f).SetEase(Ease.OutBack))
                .Join(IntroText.transform.DORotate(new Vector3(0, 0, 380f), 0.75f, RotateMode.FastBeyond360)
                .SetEase(Ease.OutSine)).AppendInterval(.25f)
                .AppendCallback((() =>
                {
                    IntroText.transform.DOKill();
                    IntroText.transform.localScale = Vector3.zero;
                    IntroText.transform.eulerAngles = Vector3.zero;
                    IntroText.text = "1";
                }))
                .Append(IntroText.transform.DOScale(1f, 0.75f).SetEase(Ease.OutBack))
                .Join(IntroText.transform.DORotate(new Vector3(0, 0, 380f), 0.75f, RotateMode.FastBeyond360)
                .SetEase(Ease.OutSine)).AppendInterval(.25f)
                .AppendCallback((() =>
                {
                    // The game starts as the final title appears; the shake makes its group last 1
                    // second, followed by a 0.75 second pause and a 0.5 second fade.
                    Begin();
                    IntroText.transform.DOKill();
                    IntroText.transform.localScale = Vector3.zero;
                    IntroText.transform.eulerAngles = Vector3.zero;
                    IntroText.text = "HYPER GARDENING TIME !";
                }))
                .Append(IntroText.transform.DOScale(1f, .5f).SetEase(Ease.OutBack))
                .Join(IntroText.transform.DORotate(new Vector3(0, 0, 365f), .5f, RotateMode.FastBeyond360)
                .SetEase(Ease.OutSine))
                .Join(IntroText.transform.DOShakePosition(1, 1f, 10))
                .AppendInterval(.75f)
                .Append(IntroText.DOFade(0f, 0.5f));
        }
        else
        {
            Debug.Log("Game Starting");
            // Begin is called right away; this interval does not delay it.
            _intro.AppendInterval(.5f);
            Debug.Log("HYPER GARDENING TIME !");
            Begin();
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Counting starts after Begin and stops at or below zero, so EndGameEvent is raised once;
        // GameTime 120 ends 120 seconds after Begin.
        if (CurrentGameTimer > 0 && started)
        {
            CurrentGameTimer -= Time.deltaTime;

            if (CurrentGameTimer <= 0)
            {
                EndGameEvent.Trigger();
                if (IntroText != null)
                {
                    Color color = IntroText.color;
                    // The intro faded the text out, so alpha is restored before the finish text is
                    // shown.
                    color.a = 1f;
                    IntroText.color = color;
                    IntroText.text = "FINISH !!";
                    IntroText.DOFade(0f, 0.5f).SetDelay(1f);
                }
            }
        }
    }

    private void Begin()
    {
        started = true;
        StartGameEvent.Trigger();
    }
}
