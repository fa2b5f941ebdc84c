using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ItemMoveToTarget : MonoBehaviour
{
    public Image img;
    private Tween tween;

    // Flies the icon from the middle of its panel (where the hole is) to the target, then runs the action.
    public void InitAndMove(Sprite spr, Transform target, Action act)
    {
        img.sprite = spr;
        transform.localPosition = Vector3.zero;
        transform.localScale = Vector3.one;
        Vector3 from = transform.position;
        tween.Kill();
        tween = DOTween.To(() => 0f, p => { if (this && target) transform.position = Vector3.Lerp(from, target.position, p); }, 1f, 0.5f).OnComplete(() =>
        {
            if (!this) return;
            if (target) act?.Invoke();
            ObjectPoolingManager.Instance.DespawnPool(gameObject);
        });
    }
}
