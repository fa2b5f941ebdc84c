/*
 * Base popup. On enable it shows the panel and grows the content from scale 0 to 1 over 0.3
 * seconds. OnHide hides the panel, shrinks the content and then deactivates the whole object, so
 * the next activation runs OnEnable again.
 */
using DG.Tweening;
using UnityEngine;

public class Popup : MonoBehaviour
{
    public GameObject GO_Panel;
    public GameObject GO_Content;
    public virtual void OnEnable()
    {
        GO_Panel.SetActive(true);
        GO_Content.SetActive(true);
        GO_Content.transform.DOScale(new Vector3(1f, 1f, 1f), 0.3f).From(0f).OnComplete(() =>
        {
            if (GO_Panel)
            {
                GO_Panel.SetActive(true);
            }
        });
    }
    /// <summary>
    /// Subclasses override this and call base last, so their own work runs before the close
    /// animation.
    /// </summary>
    public virtual void OnHide()
    {
        GO_Panel.SetActive(false);
        GO_Content.transform.DOScale(Vector3.zero, 0.3f).From(1f).OnComplete(() =>
        {
            gameObject.SetActive(false);
        });
    }
}
