/*
 * Shows one tutorial page by index with play and time counting stopped; its button resumes the
 * game and fires the booster that matches the page before closing.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class PopupTutorials : Popup
{
    [SerializeField] private List<GameObject> GO_Tutorials;
    private int stepTut = 0;

    public void Open(int i)
    {
        // Both flags are cleared directly here rather than through OnPause.
        Singleton<GameController>.Instance.isPlaying = false;
        Singleton<GameController>.Instance.isCountingTime = false;
        gameObject.SetActive(true);
        // The index is kept for Click and must be a valid index into GO_Tutorials.
        stepTut = i;
        foreach (GameObject GO in GO_Tutorials)
        {
            GO.SetActive(false);
        }
        GO_Tutorials[i].SetActive(true);
    }

    public void Click()
    {
        Singleton<GameController>.Instance.SetDateTimeStart();
        Singleton<GameController>.Instance.OnResume();
        // Pages 0 to 3 map to upsize, magnet, indicator and freeze; any other step only closes.
        if (stepTut == 0)
        {
            Singleton<MainCanvas>.Instance.popupGameplay.Booster_UpSize();
        }
        else if (stepTut == 1)
        {
            Singleton<MainCanvas>.Instance.popupGameplay.Booster_Magnet();
        }
        else if (stepTut == 2)
        {
            Singleton<MainCanvas>.Instance.popupGameplay.Booster_Indicator();
        }
        else if (stepTut == 3)
        {
            Singleton<MainCanvas>.Instance.popupGameplay.Booster_Freeze();
        }
        Close();
    }

    public void Close()
    {
        Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.UI_Tap);
        OnHide();
    }
}
