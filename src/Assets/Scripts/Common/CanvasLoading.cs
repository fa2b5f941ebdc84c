using System;
using System.Collections;
using UnityEngine;

public class CanvasLoading : Singleton<CanvasLoading>
{
    [SerializeField] private GameObject GO_LoadingGamePlay;
    [SerializeField] private GameObject GO_LoadingHome;
    [SerializeField] private float m_timeLoading = 1f;

    private void Awake()
    {
        KeepAcrossScenes();
    }

    // The loading runs on this kept canvas: the caller (often a popup that hides at once) may stop meanwhile.
    public IEnumerator OpenLoadingGamePlay(Action onLoaded)
    {
        yield return StartCoroutine(OpenLoading(GO_LoadingGamePlay, onLoaded));
    }

    public IEnumerator OpenLoadingHome(Action onLoaded)
    {
        yield return StartCoroutine(OpenLoading(GO_LoadingHome, onLoaded));
    }

    private IEnumerator OpenLoading(GameObject panel, Action onLoaded)
    {
        if (panel) panel.SetActive(true);
        yield return new WaitForSeconds(m_timeLoading);
        onLoaded?.Invoke();
        if (panel) panel.SetActive(false);
    }
}
