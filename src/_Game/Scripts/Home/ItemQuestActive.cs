/*
 * Shows one daily quest row and lets the player claim its bonus. Init reads the quest definition
 * by id and the day's saved reward by quest index. It locks the row unless the local hour is
 * inside the quest's noon or night window, compares today's counter for the quest type with the
 * target, and shows the Go, Claim or Complete button. Claim pays the saved bonus item into the
 * player data and marks the quest claimed in the daily data. Play opens the treasure content or
 * starts a level.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ItemQuestActive : MonoBehaviour
{	
	[SerializeField] Text txtTitle;
    [SerializeField] Text txtAmountBonus;
    [SerializeField] GameObject GO_ButtonComplete;
    [SerializeField] GameObject GO_ButtonClaim;
    [SerializeField] GameObject GO_ButtonGo;
    [SerializeField] GameObject GO_IconLock;
    [SerializeField] GameObject GO_TextUnlock;
    [SerializeField] Image imgItemBonus;

    /// <summary>
    /// Target count taken from quest table row m_id.
    /// </summary>
    int amountToDoneQuest;
    int m_id;
    /// <summary>
    /// Position in ListToday_QuestTreasure, which holds this row's claim flag and bonus; it is
    /// separate from m_id.
    /// </summary>
    int m_indexQuest;
    public bool isNight;
    /// <summary>
    /// Set at Init from the time window only, not from progress. Claim uses it to choose between
    /// paying out and shaking the unlock text.
    /// </summary>
    bool isCanClaim;
    /// <summary>
    /// Kept so that a new shake can kill the previous one.
    /// </summary>
    private Tween tweenShake;


    public void Init(int id,int indexQuest, bool isNightQuest)
    {
        m_id = id;
        m_indexQuest = indexQuest;
        isNight = isNightQuest;
        txtTitle.text = GameData.Instance.cSVQuestDatas[m_id].TextQuest;

        amountToDoneQuest = GameData.Instance.cSVQuestDatas[m_id].Amount;

        // Night quests unlock only from 19:00 to 21:59, and other quests only from 11:00 to 14:59.
        // The result stays fixed until Init runs again.
        if (isNight)
        {
            if (IsWithinTimeRangeNight())
            {
                GO_TextUnlock.SetActive(false);
                GO_IconLock.SetActive(false);
                isCanClaim = true;
            }
            else
            {
                GO_TextUnlock.SetActive(true);
                GO_IconLock.SetActive(true);
                isCanClaim = false;
            }
        }
        else if (IsWithinTimeRangeNoon())
        {
            GO_TextUnlock.SetActive(false);
            GO_IconLock.SetActive(false);
            isCanClaim = true;
        }
        else
        {
            GO_TextUnlock.SetActive(true);
            GO_IconLock.SetActive(true);
            isCanClaim = false;
        }

        int amount = 0;
        // Maps the quest type string to today's counter; an unknown type leaves progress at 0.
        switch (GameData.Instance.cSVQuestDatas[m_id].NameTypeQuest)
        {
            case "Win":
                amount = DataSaveManager.dailyRewardSaveData.Today_Win;
                break;
            case "AddTime":
                amount = DataSaveManager.dailyRewardSaveData.Today_UseAddTime;
                break;
            case "Flash":
                amount = DataSaveManager.dailyRewardSaveData.Today_UseFlash ;
                break;
            case "UpSize":
                amount = DataSaveManager.dailyRewardSaveData.Today_UseBooster_UpSize;
                break;
            case "Indicator":
                amount = DataSaveManager.dailyRewardSaveData.Today_UseBooster_Indicator;
                break;
            case "Magnet":
                amount = DataSaveManager.dailyRewardSaveData.Today_UseBooster_Magnet;
                break;
            case "Freeze":
                amount = DataSaveManager.dailyRewardSaveData.Today_UseBooster_Freeze;
                break;
            case "Ads":
                amount = DataSaveManager.dailyRewardSaveData.Today_WatchAds;
                break;
            case "Treasure":
                amount = DataSaveManager.dailyRewardSaveData.Today_Claim_LuckyTreasure;
                break;
            // Login counts as done only while its own window is open, so it scores 1 against a
            // target of 1.
            case "Login":
                if(isNight)
                {
                    if (IsWithinTimeRangeNight())
                        amount = 1;
                }
                else
                {
                    if (IsWithinTimeRangeNoon())
                        amount = 1;
                }
                break;
        }

        // At or above the target, the row shows Complete if the saved flag says claimed and Claim
        // otherwise; below the target it shows Go. The lock and the buttons are decided
        // separately.
        if (amount >= amountToDoneQuest)
        {
            if (DataSaveManager.dailyRewardSaveData.ListToday_QuestTreasure[m_indexQuest].isClaim)
                Completed();
            else
                CanClaim();
        }
        else
        {
            NeedToGo();
        }

        //ItemBonus
        QuestTreasure questTreasure = DataSaveManager.dailyRewardSaveData.ListToday_QuestTreasure[m_indexQuest];
        imgItemBonus.sprite = GameData.Instance.SO_ItemBonusData.itemBonusDatas[questTreasure.idItemBonus].spr;
        txtAmountBonus.text = "X" + DataSaveManager.dailyRewardSaveData.ListToday_QuestTreasure[m_indexQuest].amountItemBonus.ToString();
    }

    void Completed()
    {
        GO_ButtonClaim.SetActive(false);
        GO_ButtonComplete.SetActive(true); 
        GO_ButtonGo.SetActive(false); 
    }

    void CanClaim()
    {
        GO_ButtonClaim.SetActive(true);
        GO_ButtonComplete.SetActive(false); 
        GO_ButtonGo.SetActive(false); 
    }

    void NeedToGo() {
        GO_ButtonClaim.SetActive(false);
        GO_ButtonComplete.SetActive(false); 
        GO_ButtonGo.SetActive(true); 
    }

    public void Claim()
    {
        Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.UI_Tap);

        QuestTreasure questTreasure = DataSaveManager.dailyRewardSaveData.ListToday_QuestTreasure[m_indexQuest];

        if (isCanClaim)
        {
            //Bonus
            imgItemBonus.sprite = GameData.Instance.SO_ItemBonusData.itemBonusDatas[questTreasure.idItemBonus].spr;
            // Pays the saved bonus by item id: 0 is coins, 1 flash, 2 add time and 3 to 6 the four
            // boosters; any other id adds nothing. The player data is saved first, then the
            // quest's claim flag is set, the daily data saved and the row switched to Complete.
            switch(questTreasure.idItemBonus)
            {
                case 0:
                    DataSaveManager.playerSaveData.m_coin += DataSaveManager.dailyRewardSaveData.ListToday_QuestTreasure[m_indexQuest].amountItemBonus;
                    break;
                case 1:
                    DataSaveManager.playerSaveData.m_flash += DataSaveManager.dailyRewardSaveData.ListToday_QuestTreasure[m_indexQuest].amountItemBonus;
                    break;
                case 2:
                    DataSaveManager.playerSaveData.m_addtime += DataSaveManager.dailyRewardSaveData.ListToday_QuestTreasure[m_indexQuest].amountItemBonus;
                    break;
                case 3:
                    DataSaveManager.playerSaveData.m_booster_UpSize += DataSaveManager.dailyRewardSaveData.ListToday_QuestTreasure[m_indexQuest].amountItemBonus;
                    break;
                case 4:
                    DataSaveManager.playerSaveData.m_booster_Indicator += DataSaveManager.dailyRewardSaveData.ListToday_QuestTreasure[m_indexQuest].amountItemBonus;
                    break;
                case 5:
                    DataSaveManager.playerSaveData.m_booster_Magnet += DataSaveManager.dailyRewardSaveData.ListToday_QuestTreasure[m_indexQuest].amountItemBonus;
                    break;
                case 6:
                    DataSaveManager.playerSaveData.m_booster_Freeze += DataSaveManager.dailyRewardSaveData.ListToday_QuestTreasure[m_indexQuest].amountItemBonus;
                    break;
            }
            DataSaveManager.SavePlayerData();

            DataSaveManager.dailyRewardSaveData.ListToday_QuestTreasure[m_indexQuest].isClaim = true;
            DataSaveManager.SaveDailyRewardData();
            Completed();
        }
        else
        {
            // The scale is reset and the old tween killed first so that rapid taps do not stack
            // punches. The punch uses the current scale of 1, lasts 0.2 s and has one vibration.
            GO_TextUnlock.transform.localScale = Vector3.one;
            tweenShake.Kill();
            tweenShake = GO_TextUnlock.transform.DOPunchScale(GO_TextUnlock.transform.localScale, 0.2f, 1, 0.3f);
        }
        
        // Both coin displays refresh whether or not anything was paid.
        HomeManager.Instance.popupTreasure.UpdateUICoin();
        CoinManager.Instance.UpdateUICoin();
    }

    public void Play()
    {
        Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.UI_Tap);

        // Treasure quests open the treasure content instead of starting a level.
        if (GameData.Instance.cSVQuestDatas[m_id].NameTypeQuest == "Treasure")
        {
            HomeManager.Instance.popupTreasure.OpenContentTreasure();
            return;
        }

        HomeManager.Instance.homeContent.Play();
    }

    public bool IsWithinTimeRangeNoon()
    {
        // Uses the device's local hour, so 14:59 counts as noon and 15:00 does not.
        int hour = DateTime.Now.Hour;
        return hour >= 11 && hour < 15;
    }

    public bool IsWithinTimeRangeNight()
    {
        int hour = DateTime.Now.Hour;
        return hour >= 19 && hour < 22;
    }
}
