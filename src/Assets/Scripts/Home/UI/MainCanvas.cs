/*
 * Scene singleton that holds the gameplay popups and the mid panel, so other scripts reach them
 * through MainCanvas.Instance. ItemTarget, OffScreenIndicator and PopupBuyBooster all do this.
 * popupQuit and popupConfirmReplay share the PopupQuit type. Two openers activate the settings
 * popup and the watch-ads-to-pass popup, refreshing the latter.
 */
using UnityEngine;

public class MainCanvas : Singleton<MainCanvas>
{
    public PopupWin popupWin;
    public PopupGameplay popupGameplay;
    public PopupSetting popupSetting;
    public Transform TF_MidPanel;
    public PopupQuit popupQuit;
    public PopupQuit popupConfirmReplay;
    public PopupLose popupLose;
    public PopupOutOfTime popupOutOfTime;
    public PopupRefillLive popupRefillLive;
    public PopupWatchOut popupWatchOutBomb;
    public PopupBuyBooster popupBuyBooster;
    public PopupNoAdsAvailable popupNoAdsAvailable;
    public PopupNotEnoughCoin popupNotEnoughCoin;
    public PopupTutorials popupTutorials;
    public PopupTutorialMove popupTutorialMove;
    public PopupWatchAdsToPassLevel popupWatchAdsToPassLevel;
    public void OpenPopupSetting()
    { 
        popupSetting.gameObject.SetActive(true);
    }
    public void OpenWatchAdsToPassLevel()
    {
        // The popup is activated first and then refreshed with UpdateUI.
        popupWatchAdsToPassLevel.gameObject.SetActive(true);
        popupWatchAdsToPassLevel.UpdateUI();
    }
 
}
