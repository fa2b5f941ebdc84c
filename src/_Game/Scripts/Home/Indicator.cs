/*
 * Holds the target transform and icon sprite for an on-screen marker; Init sets both.
 */
using UnityEngine;
using UnityEngine.UI;

public class Indicator : MonoBehaviour
{
    [SerializeField] private Image imgIcon;
    public Transform target;
    public RectTransform arrowUI;
    public RectTransform rectIndicator;

    public void Init(Transform tf, Sprite spr)
    {
        target = tf;
        imgIcon.sprite = spr;
    }
}
