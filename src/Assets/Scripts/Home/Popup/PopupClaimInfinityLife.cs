/*
 * Grants unlimited lives: it records the start time, sets the player and daily-reward flags, saves
 * both, refreshes the home screen and closes.
 */
using UnityEngine;

public class PopupClaimInfinityLife : Popup
{
    public void OnClaim()
    {
        // DateTime.ToString uses the current culture's format, so any reader of this value must
        // parse it the same way.
        DataSaveManager.playerSaveData.m_dateInifinityLife = System.DateTime.Now.ToString();
        DataSaveManager.playerSaveData.isInfinityLife = true;
        DataSaveManager.dailyRewardSaveData.isClaimInfinityLive = true;
        DataSaveManager.SaveDailyRewardData();
        DataSaveManager.SavePlayerData();
        HomeManager.Instance.homeContent.CheckInifinityLife();
        SoundManager.Instance.PlaySoundOneShotButton(SoundType.UI_Tap);
        CoinManager.Instance.UpdateUICoin();
        this.OnHide();
    }
}
