/*
 * Pauses the game while the movement tutorial is shown; closing it resets the game's start time,
 * resumes play and hides the popup.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class PopupTutorialMove : Popup
{
    public override void OnEnable()
    {
        base.OnEnable();
        Singleton<GameController>.Instance.OnPause();
    }
    public void Close()
    {
        Singleton<GameController>.Instance.SetDateTimeStart();
        Singleton<GameController>.Instance.OnResume();
        Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.UI_Tap);
        OnHide();
    }
}
