using DG.Tweening;
using UnityEngine;

/// <summary>
/// Visual feedback of a mini-game.
/// </summary>
public class MinigameJuice : MonoBehaviour
{
    [SerializeField] private Transform vegetableHolder;

    /// <summary> Short scale punch of the vegetable holder. </summary>
    internal void ScaleUpVegetable()
    {
        vegetableHolder.DOKill();
        vegetableHolder.localScale = Vector3.one;

        Sequence seq = DOTween.Sequence();
        seq.Append(vegetableHolder.DOScale(1.3f, 0.1f));
        seq.Append(vegetableHolder.DOScale(1f, 0.2f));
    }
}
