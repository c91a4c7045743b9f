/*
 * Alternates a button prompt between pressed and released looks on a timer. Every frame Update
 * reapplies visibility, colour and label from the fields, so Show, Hide or field edits show next
 * frame. Awake must cache the canvas and resting position first.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Color = UnityEngine.Color;

public class ButtonMashUI : MonoBehaviour
{
    private Canvas _canvas;
    [SerializeField] private Image BtnMashBackground;
    [SerializeField] private Image BtnForeground;
    [SerializeField] private TMP_Text BtnNameText;
    [SerializeField] internal bool isVisible = true;
    [SerializeField] internal Color BtnColor;
    [SerializeField] internal string BtnName;
    [SerializeField] internal float MashInterval;
    [SerializeField] internal float ReleaseInterval;
    private Vector2 OriginalBtnTransform;
    private float timer = 0;
    private bool isReleased;
    
    private void Awake()
    {
        _canvas = GetComponent<Canvas>();
        OriginalBtnTransform = BtnForeground.rectTransform.anchoredPosition;
    }

    private void Update()
    {
        _canvas.enabled = isVisible;
        
        timer -= Time.deltaTime;
        if (timer <= 0)
        {
            isReleased = !isReleased;
            // Adding instead of resetting keeps overshoot, e.g. timer -0.02 switching to pressed
            // with MashInterval 0.1 gives 0.08.
            timer += isReleased ? ReleaseInterval : MashInterval;
        }
        // Pressed snaps the foreground to anchor origin and shows the background.
        BtnForeground.rectTransform.anchoredPosition = isReleased ? OriginalBtnTransform : new Vector2(0, 0);
        BtnMashBackground.enabled = !isReleased;

        BtnForeground.color = BtnColor;
        BtnNameText.text = BtnName;
    }

    internal void Show() => isVisible = true;
    internal void Hide() => isVisible = false;
}
