/*
 * Notice popup whose close button plays the tap sound and hides it.
 */
using UnityEngine;

public class PopupNoAdsAvailable : Popup
{
    public void Close()
    {
        Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.UI_Tap);
        OnHide();
    }
}
