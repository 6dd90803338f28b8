using UnityEngine;
using TMPro;
using DG.Tweening;

/// <summary>
/// Notice that pops up with an achievement's name, then hides itself.
/// </summary>
public class formAchievements : MonoBehaviour
{
    public TextMeshPro label;
    public float ShowTime = 3;

    public void Show(string text)
    {
        label.text = text;
        gameObject.SetActive(true);
        DOTween.Kill(transform);
        transform.localScale = Vector3.zero;
        transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
        transform.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InBack).SetDelay(ShowTime).OnComplete(() => gameObject.SetActive(false));
    }
}
