/*
 * Daily login reward strip. CurrentClaimed counts the days already taken and doubles as the index
 * of the next reward. LastClaimDate holds the last claim as local "yyyy-MM-dd" text. One claim is
 * allowed per calendar day, when that text differs from today's. Opening marks the strip as shown
 * and redraws it. Both claim paths stamp the date, pay the item at CurrentClaimed, move the effect
 * there, increment, save, redraw, refresh coins and close.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
public class PopupDailyReward : Popup
{
    public List<ItemDailyReward> dailyRewards = new List<ItemDailyReward>();
    [SerializeField] GameObject GO_Claim;
    [SerializeField] private ParticleSystem vfxClaim;
    public override void OnEnable()
    {
        base.OnEnable();
        DataSaveManager.dailyRewardSaveData.isShowDailyReward = true;
        DataSaveManager.SaveDailyRewardData();
        UpdateUI();
    }

    private void UpdateUI()
    {
        for (int i = 0; i < dailyRewards.Count; i++)
        {
            // Example: with CurrentClaimed 2 and nothing claimed today, items 0 and 1 are drawn as
            // claimed and item 2 as claimable, with the second flag true; the rest get false,
            // false.
            if (i < DataSaveManager.dailyRewardSaveData.CurrentClaimed)
            {
                // Đánh dấu là đã nhận
                dailyRewards[i].Init(true, true);
            }
            else if (i == DataSaveManager.dailyRewardSaveData.CurrentClaimed)
            {
                if (!IsRewardClaimedToday()) // Nếu chưa nhận
                {
                    dailyRewards[i].Init(false, true);
                }
                else
                {
                    dailyRewards[i].Init(false, false);
                }
            }
            else
            {
                // Tình trạng chưa nhận
                dailyRewards[i].Init(false, false);
            }
        }


        if (!IsRewardClaimedToday())
        {
            // Once every day is taken, CurrentClaimed equals the item count and the button stays
            // hidden; the claim methods rely on this to keep their index in range.
            if (DataSaveManager.dailyRewardSaveData.CurrentClaimed < dailyRewards.Count)
            {
                GO_Claim.SetActive(true);
            }
            else
            {
                GO_Claim.SetActive(false);
            }
        }
        else
        {
            GO_Claim.SetActive(false);
        }

    }

    public void ClaimReward()
    {
        SoundManager.Instance.PlaySoundOneShotButton(SoundType.UI_Tap);
        if (!IsRewardClaimedToday())
        {
            // The date text uses the same format that IsRewardClaimedToday compares against, so a
            // second tap on the same day is refused.
            DataSaveManager.dailyRewardSaveData.LastClaimDate = DateTime.Now.ToString("yyyy-MM-dd");
            dailyRewards[DataSaveManager.dailyRewardSaveData.CurrentClaimed].Claim();
            // The effect is placed before the increment, so it lands on the item just paid rather
            // than the next one.
            vfxClaim.transform.position = dailyRewards[DataSaveManager.dailyRewardSaveData.CurrentClaimed].transform.position;
            vfxClaim.Clear();
            vfxClaim.Play();

            DataSaveManager.dailyRewardSaveData.CurrentClaimed++;
            DataSaveManager.SaveDailyRewardData();
            UpdateUI();
            CoinManager.Instance.UpdateUICoin();
            OnHide();
        }
        else
        {
            Debug.Log("Reward already claimed for today.");
        }
    }
    public void ClaimX2RewardWithAds()
    {
        SoundManager.Instance.PlaySoundOneShotButton(SoundType.UI_Tap);
        if (!IsRewardClaimedToday())
        {
            if (LORRIRIXFramework.AdsManager.instance.IsRewardVideoCanShow(AdsNetwork.Applovin, AdditionAdsType.General))
            {
                LORRIRIXFramework.AdsManager.instance.ShowAds(AdsNetwork.Applovin, AdsType.RewardVideo, AdditionAdsType.General, () =>
                {
                    // Nothing is stamped or paid until the ad reports its reward, so a skipped ad
                    // leaves the day claimable.
                    DataSaveManager.dailyRewardSaveData.LastClaimDate = DateTime.Now.ToString("yyyy-MM-dd");
                    dailyRewards[DataSaveManager.dailyRewardSaveData.CurrentClaimed].ClaimX2Reward(); //Claim x2
                    vfxClaim.transform.position = dailyRewards[DataSaveManager.dailyRewardSaveData.CurrentClaimed].transform.position;
                    vfxClaim.Clear();
                    vfxClaim.Play();
                    DataSaveManager.dailyRewardSaveData.CurrentClaimed++;
                    DataSaveManager.SaveDailyRewardData();
                    UpdateUI();
                    CoinManager.Instance.UpdateUICoin();
                    FirebaseManager.FireBaseLogEvent("Reward_ClaimX2Daily");
                    OnHide();
                });
            }
            else
            {
                HomeManager.Instance.popupNoAdsAvailable.gameObject.SetActive(true);
                return;
            }
          
        }
        else
        {
            Debug.Log("Reward already claimed for today.");
        }
    }
    bool IsRewardClaimedToday()
    {
        // This is an exact string match on local dates, so a new day starts at local midnight; an
        // empty stored date never matches, so the first claim is open.
        return DataSaveManager.dailyRewardSaveData.LastClaimDate == DateTime.Now.ToString("yyyy-MM-dd");
    }
    /// <summary>
    /// A missing or unparsable stored date counts as a new day; otherwise it is a new day only when
    /// today's date is later than the stored one.
    /// </summary>
    bool IsNewDay()
    {
        string lastClaimDate = DataSaveManager.dailyRewardSaveData.LastClaimDate;
        if (string.IsNullOrEmpty(lastClaimDate))
        {
            return true;
        }
        if (DateTime.TryParse(lastClaimDate, out DateTime parsedDate))
        {
            return DateTime.Now.Date > parsedDate.Date;
        }
        return true;
    }
 
    public void Close()
    {
        SoundManager.Instance.PlaySoundOneShotButton(SoundType.UI_Tap);
        // Coins are refreshed before hiding, in case a reward was paid during this opening.
        CoinManager.Instance.UpdateUICoin();
        OnHide();
    }
}
