/*
 * Lets the player skip a level by watching three rewarded ads, counting progress in saved player
 * data and opening the win popup once the count reaches three.
 */
using UnityEngine;
using DG.Tweening;
using LORRIRIXFramework;
using TMPro;

public class PopupWatchAdsToPassLevel : Popup
{
    public TextMeshProUGUI txtWatchAds;

    public void UpdateUI()
    {
        // Shows the saved count over a fixed goal of three, such as "2/3".
        txtWatchAds.text = DataSaveManager.playerSaveData.m_WatchAdsToPassLevel.ToString()+"/3";
    }

    public void WatchAds()
    {
        Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.UI_Tap);
        if (AdsManager.instance.IsRewardVideoCanShow(AdsNetwork.Applovin, AdditionAdsType.General)) {
            AdsManager.instance.ShowAds(AdsNetwork.Applovin, AdsType.RewardVideo, AdditionAdsType.General, () => 
            {
                DataSaveManager.playerSaveData.m_WatchAdsToPassLevel++;
                DataSaveManager.SavePlayerData();
                // Example: at 2, one more reward makes 3, so the counter is reset to 0 and saved
                // and the win popup opens with zero scores; UpdateUI then shows "0/3".
                if (DataSaveManager.playerSaveData.m_WatchAdsToPassLevel >= 3)
                {
                    DataSaveManager.playerSaveData.m_WatchAdsToPassLevel = 0;
                    DataSaveManager.SavePlayerData();
                    OnHide();
                    Singleton<MainCanvas>.Instance.popupWin.gameObject.SetActive(true);
                    Singleton<MainCanvas>.Instance.popupWin.OpenPopup(0, 0, "00:00");
                }
                UpdateUI();
            }, null);
        }
        else {
            // When no ad is ready, nothing is counted and the no-ads popup opens instead.
            Singleton<MainCanvas>.Instance.popupNoAdsAvailable.gameObject.SetActive(true);
        }
    }

    public void Close()
    {
        Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.UI_Tap);
        OnHide();
    }
}
