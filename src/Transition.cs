/*
 * Full-screen wipe that slides a RectTransform horizontally. FadeIn moves it from 2500 to 0 on the
 * anchored x axis to cover the screen, and FadeOut moves it from 0 to -2500 to uncover it. Both
 * return the tween, so callers can act on its completion.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Transition : MonoBehaviour
{
    private RectTransform _rectTransform;
    [SerializeField] private AnimationCurve EaseCurve;
    [SerializeField] private AnimationCurve QuickEaseCurve;
    [SerializeField] internal float TransitionTime;
    [SerializeField] internal float QuickTransitionTime;

    private void Awake()
    {
        Transition[] objects = FindObjectsByType<Transition>(FindObjectsSortMode.InstanceID);
        // When another Transition is found, the parent object of this one is destroyed.
        if (objects.Length > 1 || (objects.Length == 1 && objects[0] != this))
            Destroy(transform.parent.gameObject);
        _rectTransform = GetComponent<RectTransform>();
    }

    public Tween FadeIn(bool quick = false)
    {
        transform.SetAsLastSibling();
        // Killing the running slide lets a new one start from the position set next.
        _rectTransform.DOKill();
        _rectTransform.anchoredPosition = new Vector2(2500, 0);
        gameObject.SetActive(true);
        // SetUpdate(true) makes the slide ignore Time.timeScale.
        return _rectTransform.DOAnchorPosX(0f, quick ? QuickTransitionTime : TransitionTime).SetUpdate(true).SetEase(quick ? QuickEaseCurve : EaseCurve);
    }

    public Tween FadeOut(bool quick = false)
    {
        transform.SetAsLastSibling();
        _rectTransform.DOKill();
        _rectTransform.anchoredPosition = new Vector2(0, 0);
        gameObject.SetActive(true);
        return _rectTransform.DOAnchorPosX(-2500f, quick ? QuickTransitionTime : TransitionTime).SetUpdate(true).SetEase(quick ? QuickEaseCurve : EaseCurve);
    }
}
