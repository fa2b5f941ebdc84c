/*
 * A warning popup that only plays a tap sound and hides when closed.
 */
using UnityEngine;
using DG.Tweening;
using LORRIRIXFramework;

public class PopupWatchOut : Popup
{
    private void UpdateUI()
    {
    }

    public void Close()
    {
        Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.UI_Tap);
        OnHide();
    }

}
