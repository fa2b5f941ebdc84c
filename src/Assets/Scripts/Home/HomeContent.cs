/*
 * Runs the home screen's main panel: lives and their timers, the level-progress gift, the level
 * and star chest bars, feature locks by level, and the in-app purchase popups. OnEnable redraws
 * all of it from DataSaveManager's player, daily and shop data. FixedUpdate keeps the life timers
 * running, either counting down a 15-minute infinite-life period or regenerating one life per 30
 * minutes up to five. Button handlers start a level when a life is available, or otherwise open
 * popups held by HomeManager.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
public class HomeContent : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI txtAmountLife;
    [SerializeField] private TextMeshProUGUI txtTimeLife;
    [SerializeField] private GameObject GO_InfinitiLife;

    /// <summary>
    /// Remaining time of whichever life timer CheckInifinityLife is running.
    /// </summary>
    System.TimeSpan timeLeft;

    #region Progress Reward

    [SerializeField] private Slider sliderProgress;
    [SerializeField] private TextMeshProUGUI txtProgress;
    [SerializeField] private Image imgGiftProgress;
    [SerializeField] private Image imgLock;
    [SerializeField] private TextMeshProUGUI txtLevel;

    #endregion

    #region Notice

    [SerializeField] private GameObject GO_NoticeDailyActive;
    [SerializeField] private GameObject GO_NoticeStarChest;
    [SerializeField] private GameObject GO_NoticeLevelChest;

    #endregion

    #region Chest

    [SerializeField] private TextMeshProUGUI txtStepStarChest;
    [SerializeField] private TextMeshProUGUI txtStepLevelChest;
    [SerializeField] private Slider sliderStarChest;
    [SerializeField] private Slider sliderLevelChest;

    #endregion

    #region Daily Active

    [SerializeField] private GameObject GO_DailyActiveLock;
    [SerializeField] private GameObject GO_DailyRewardLock;
    [SerializeField] private GameObject GO_LevelChestLock;
    [SerializeField] private GameObject GO_StarChestLock;

    [SerializeField] private GameObject GO_DailyActiveContent;
    [SerializeField] private GameObject GO_DailyRewardContent;
    [SerializeField] private GameObject GO_LevelChestContent;
    [SerializeField] private GameObject GO_StarChestContent;

    [SerializeField] private Button btnDailyReward;
    [SerializeField] private Button btnDailyActive;
    [SerializeField] private Button btnLevelChest;
    [SerializeField] private Button btnStarChest;

    #endregion

    [SerializeField] private PopupStartLevel popupStartLevel;

    [SerializeField] private PopupClaimInfinityLife popupClaimInfinityLife;

    /// <summary>
    /// The stored level is shown one higher, so m_level 0 reads "Level 1". It is set only here, in
    /// Start, while the rest of the panel redraws on every enable.
    /// </summary>
    private void Start()
    {
        
        txtLevel.text = "Level " + (DataSaveManager.playerSaveData.m_level + 1);
        
    }

    private void OnEnable()
    {
        UpdateUILife();
        UpdateUIProgress();

        if (DataSaveManager.playerSaveData.isInfinityLife)
        {
            GO_InfinitiLife.SetActive(true);
            txtAmountLife.gameObject.SetActive(false);
        }
        else
        {
            GO_InfinitiLife.SetActive(false);
            txtAmountLife.gameObject.SetActive(true);
        }

        CheckNotice();
        UpdateUIChest();

        // Being out of lives with isClaimInfinityLive still false in the daily data opens the
        // claim popup on each enable.
        if(DataSaveManager.playerSaveData.m_life <= 0 && !DataSaveManager.dailyRewardSaveData.isClaimInfinityLive)
        {
            popupClaimInfinityLife.gameObject.SetActive(true);
        }


        CheckShowIAPPack();
        UpdateIAPPack();
    }

    #region IAP PACK

    [SerializeField] private GameObject GO_IAPRemoveAds;
    [SerializeField] private GameObject GO_IAPBeginner;

    /// <summary>
    /// Runs only after the purchaser reports it is initialized, so no pack popup opens before then.
    /// </summary>
    private void CheckShowIAPPack()
    {
        if (Purchaser.instance.IsInitialized())
        {
            if(!Singleton<GameData>.Instance.isShowIAP_BeginnerPack && !DataSaveManager.shopSaveData.isBuyBeginnerPack)
            {
                // In the first session the beginner pack is offered at m_levelPass 3, and in later
                // sessions at 7.
                if(DataSaveManager.playerSaveData.m_sessionPlay == 1 && Singleton<GameData>.Instance.m_levelPass == 3)
                {
                    HomeManager.Instance.popupIAP_BeginnerPack.gameObject.SetActive(true);
                }
                else if (DataSaveManager.playerSaveData.m_sessionPlay > 1 && Singleton<GameData>.Instance.m_levelPass == 7)
                {
                    HomeManager.Instance.popupIAP_BeginnerPack.gameObject.SetActive(true);
                }
            }

            // While unbought and isShowIAP_RemoveAds is false, remove-ads is offered at
            // m_levelPass 10 in the first session, and on every enable in later sessions.
            if(!Singleton<GameData>.Instance.isShowIAP_RemoveAds && !DataSaveManager.shopSaveData.isBuyRemoveAds)
            {
                if (DataSaveManager.playerSaveData.m_sessionPlay == 1)
                {
                    if (Singleton<GameData>.Instance.m_levelPass == 10)
                    {
                        HomeManager.Instance.popupIAP_RemovePack.gameObject.SetActive(true);
                    }
                }
                else
                {
                    HomeManager.Instance.popupIAP_RemovePack.gameObject.SetActive(true);
                }
            }

            if (DataSaveManager.playerSaveData.m_levelPiggyPack >= 30 && !Singleton<GameData>.Instance.isShowIAP_MegaPiggy)
            {
                // The flag is set before showing, so later enables skip the mega piggy popup while
                // this GameData instance keeps the flag.
                Singleton<GameData>.Instance.isShowIAP_MegaPiggy = true;
                HomeManager.Instance.popupIAP_MegaPiggy.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Hides the shop buttons of packs already bought; it never shows them again.
    /// </summary>
    public void UpdateIAPPack()
    {
        if (DataSaveManager.shopSaveData.isBuyBeginnerPack)
        {
            GO_IAPBeginner.SetActive(false);
        }

        if (DataSaveManager.shopSaveData.isBuyRemoveAds)
        {
            GO_IAPRemoveAds.SetActive(false);
        }
    }

    #endregion


    #region Notice

    public void CheckNotice()
    {
        // The daily-active notice dot shows until isClickDailyActive is set.
        GO_NoticeDailyActive.SetActive(!Singleton<GameData>.Instance.isClickDailyActive);
    }

    #endregion

    #region LIFE

    /// <summary>
    /// Five lives is full. Below that, the time label is written by the countdown in
    /// CheckInifinityLife.
    /// </summary>
    public void UpdateUILife()
    {
        txtAmountLife.text = DataSaveManager.playerSaveData.m_life.ToString();
        
        if (DataSaveManager.playerSaveData.m_life >= 5)
        {
            txtTimeLife.text = "Full";
        }
    }

    /// <summary>
    /// Runs the life timers every physics step while this panel is enabled.
    /// </summary>
    private void FixedUpdate()
    {
        CheckInifinityLife();
    }

    /// <summary>
    /// Returns the time left until `time` minutes after the `date` string, negative once that
    /// moment has passed. An empty or unparseable date gives zero, which the callers treat as an
    /// elapsed timer.
    /// </summary>
    System.TimeSpan TimeUntilReset(string date,float time)
    {
        System.DateTime now = System.DateTime.Now;

        if (string.IsNullOrEmpty(date))
        {
            return System.TimeSpan.Zero; 
        }

        if (!System.DateTime.TryParse(date, out System.DateTime dateTime))
        {
            return System.TimeSpan.Zero; 
        }

        System.DateTime resetTime = dateTime.AddMinutes(time);
        return resetTime - now;
    }
    #endregion

    #region  Gift Progress

    /// <summary>
    /// cSVProgress rows are milestones indexed by gifts claimed. The bar spans from the claimed
    /// milestone's Level to the next one's, measured against the displayed level m_level + 1. With
    /// milestones at 5 and 10 and m_level 7, it shows 3 of 5 and "Unlock at Lv.10". At m_level 9 it
    /// reaches 5 of 5 and shows Claim.
    /// </summary>
    public void UpdateUIProgress()
    {

        // Reads the row at m_claimProgressGift + 1, so the table holds one more row than there are
        // claimable gifts.
        int amountNeed = Singleton<GameData>.Instance.cSVProgress[DataSaveManager.playerSaveData.m_claimProgressGift + 1].Level - Singleton<GameData>.Instance.cSVProgress[DataSaveManager.playerSaveData.m_claimProgressGift].Level;

        int amountPlayerHad = (DataSaveManager.playerSaveData.m_level + 1) - Singleton<GameData>.Instance.cSVProgress[DataSaveManager.playerSaveData.m_claimProgressGift].Level;
                            
        if(amountPlayerHad >= amountNeed)
        {
            imgLock.gameObject.SetActive(false);
            imgGiftProgress.gameObject.SetActive(true);
            txtProgress.text = "Claim";
        }
        else
        {
            imgLock.gameObject.SetActive(true);
            imgGiftProgress.gameObject.SetActive(false);
            txtProgress.text = "Unlock at Lv." + Singleton<GameData>.Instance.cSVProgress[DataSaveManager.playerSaveData.m_claimProgressGift + 1].Level.ToString();
        }

        sliderProgress.maxValue = amountNeed;
        sliderProgress.value = amountPlayerHad;
       
    }

    /// <summary>
    /// Level and star chests use the same milestone scheme with cSVGifts, indexed by
    /// m_claimLevelChest and m_claimStarChest and measured against the raw m_level and m_starClaim.
    /// With LevelChest values 0 and 5 and m_level 3, the bar shows 3 of 5 and the label reads
    /// "3/5".
    /// </summary>
    public void UpdateUIChest()
    {

        //Level Chest

        sliderLevelChest.maxValue  = Singleton<GameData>.Instance.cSVGifts[DataSaveManager.playerSaveData.m_claimLevelChest + 1].LevelChest - Singleton<GameData>.Instance.cSVGifts[DataSaveManager.playerSaveData.m_claimLevelChest].LevelChest;
        sliderLevelChest.value = DataSaveManager.playerSaveData.m_level - Singleton<GameData>.Instance.cSVGifts[DataSaveManager.playerSaveData.m_claimLevelChest].LevelChest;

        // The notice dot shows once the gap to the next chest is covered.
        if(sliderLevelChest.value >= sliderLevelChest.maxValue)
        {
            GO_NoticeLevelChest.SetActive(true);
        }
        else
        {
            GO_NoticeLevelChest.SetActive(false);
        }

        // The label shows absolute numbers, the level over the next chest's threshold, not the
        // bar's relative values.
        txtStepLevelChest.text = DataSaveManager.playerSaveData.m_level.ToString() + "/" + Singleton<GameData>.Instance.cSVGifts[DataSaveManager.playerSaveData.m_claimLevelChest + 1].LevelChest.ToString();



        //Star Chest

        sliderStarChest.maxValue = Singleton<GameData>.Instance.cSVGifts[DataSaveManager.playerSaveData.m_claimStarChest + 1].StarChest - Singleton<GameData>.Instance.cSVGifts[DataSaveManager.playerSaveData.m_claimStarChest].StarChest;
        sliderStarChest.value = DataSaveManager.playerSaveData.m_starClaim - Singleton<GameData>.Instance.cSVGifts[DataSaveManager.playerSaveData.m_claimStarChest].StarChest;

        if (sliderStarChest.value >= sliderStarChest.maxValue)
        {
            GO_NoticeStarChest.SetActive(true);
        }
        else
        {
            GO_NoticeStarChest.SetActive(false);
        }

        txtStepStarChest.text = DataSaveManager.playerSaveData.m_starClaim.ToString() + "/" + Singleton<GameData>.Instance.cSVGifts[DataSaveManager.playerSaveData.m_claimStarChest + 1].StarChest.ToString();

        //Show

        int currLevel = DataSaveManager.playerSaveData.m_level;

        // Daily reward opens at stored level 2 and daily active at level 15. Each lock flag
        // toggles its overlay, its content and its button together.
        bool isDailyRewardLock = currLevel < 2;
        bool isStarChestLock = currLevel < 0;
        bool isLevelChestLock = currLevel < 0;
        bool isDailyActiveLock = currLevel < 15;


        GO_DailyRewardLock.SetActive(isDailyRewardLock);
        GO_DailyRewardContent.SetActive(!isDailyRewardLock);

        GO_DailyActiveLock.SetActive(isDailyActiveLock);
        GO_DailyActiveContent.SetActive(!isDailyActiveLock);

        GO_LevelChestLock.SetActive(isLevelChestLock);
        GO_LevelChestContent.SetActive(!isLevelChestLock);

        GO_StarChestLock.SetActive(isStarChestLock);
        GO_StarChestContent.SetActive(!isStarChestLock);

        btnDailyActive.interactable = !isDailyActiveLock;
        btnDailyReward.interactable = !isDailyRewardLock;
        btnLevelChest.interactable = !isLevelChestLock;
        btnStarChest.interactable = !isStarChestLock;

    }

    /// <summary>
    /// Advances the claimed-gift index first, so the coins come from the row of the milestone just
    /// reached. The 15 coin visuals spawn at once, while the coin counter updates half a second
    /// later.
    /// </summary>
    public void ClaimGiftProgress()
    {
        
        DataSaveManager.playerSaveData.m_claimProgressGift++;
        DataSaveManager.SaveDailyRewardData();
        DataSaveManager.playerSaveData.m_coin += Singleton<GameData>.Instance.cSVProgress[DataSaveManager.playerSaveData.m_claimProgressGift].Amount;
        DataSaveManager.SavePlayerData();
        Singleton<CoinManager>.Instance.SpawnCoin(15);
        UpdateUIProgress();

        // SetUpdate(true) runs the delay on unscaled time, so it still fires while Time.timeScale
        // is zero.
        DOVirtual.DelayedCall(0.5f, () =>
        {
            Singleton<CoinManager>.Instance.UpdateUICoin();

        }).SetUpdate(true);
    }
    #endregion

    #region Live
    /// <summary>
    /// Infinite life lasts 15 minutes from m_dateInifinityLife; when that ends, it switches off and
    /// the life count shows again. Otherwise, below five lives, a life is due 30 minutes after
    /// m_dateTimebonusLife, and between due times the countdown is shown.
    /// </summary>
    public void CheckInifinityLife()
    {
        if (DataSaveManager.playerSaveData.isInfinityLife)
        {

            timeLeft = TimeUntilReset(DataSaveManager.playerSaveData.m_dateInifinityLife, 15);

            if (timeLeft <= System.TimeSpan.Zero)
            {
                DataSaveManager.playerSaveData.isInfinityLife = false;
                DataSaveManager.SavePlayerData();
                UpdateUILife();
                GO_InfinitiLife.SetActive(false);
                txtAmountLife.gameObject.SetActive(true);
            }

            else
            {
                txtTimeLife.text = string.Format("{0:D2}:{1:D2}", timeLeft.Minutes, timeLeft.Seconds);
            }

        }
        else
        {
            if (DataSaveManager.playerSaveData.m_life < 5)
            {
                timeLeft = TimeUntilReset(DataSaveManager.playerSaveData.m_dateTimebonusLife, 30);
                // Once the timer is due, a life is granted for every whole 1800-second interval
                // elapsed, not just one, so time spent away still counts.
                if (timeLeft <= System.TimeSpan.Zero)
                {
                    if (!System.DateTime.TryParse(DataSaveManager.playerSaveData.m_dateTimebonusLife, out System.DateTime claimedDate))
                    {
                        claimedDate = System.DateTime.Now; // no wait running: it starts now, as Replay starts it
                        DataSaveManager.playerSaveData.m_dateTimebonusLife = claimedDate.ToString();
                    }

                    System.TimeSpan timeSinceClaim = System.DateTime.Now - claimedDate;

                    int intervalSeconds = 1800;
                    // For example, 75 minutes since the stamp is 4500 seconds, which gives 2
                    // lives.
                    int lifeRegenCount = Mathf.FloorToInt((float)(timeSinceClaim.TotalSeconds / intervalSeconds));

                    if (lifeRegenCount > 0)
                    {
                        int currentLife = DataSaveManager.playerSaveData.m_life;
                        // Capped at five, so intervals beyond what fills the lives grant nothing.
                        int newLifeCount = Mathf.Min(currentLife + lifeRegenCount, 5);

                        DataSaveManager.playerSaveData.m_life = newLifeCount;

                        // The stamp moves forward only by the intervals granted, keeping the
                        // partial interval. After 75 minutes it moves 60, so the next life is due
                        // 15 minutes later.
                        DataSaveManager.playerSaveData.m_dateTimebonusLife = claimedDate.AddSeconds(lifeRegenCount * intervalSeconds).ToString();



                        DataSaveManager.SavePlayerData();

                        // Cập nhật UI
                        txtAmountLife.text = newLifeCount.ToString();
                        if (newLifeCount >= 5)
                        {
                            txtTimeLife.text = "Full";
                        }
                    }
                }
                else
                {
                  
                    txtTimeLife.text = string.Format("{0:D2}:{1:D2}", timeLeft.Minutes, timeLeft.Seconds);
                }

            }
        }
    }
    #endregion

    #region Press Button

    /// <summary>
    /// Starting a level needs infinite life or at least one life. From stored level 4 on, the start
    /// popup opens first; below that, the GamePlay scene loads directly behind the loading screen.
    /// </summary>
    public void Play()
    {
        Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.UI_Tap);

        if (DataSaveManager.playerSaveData.isInfinityLife || DataSaveManager.playerSaveData.m_life > 0)
        {

            if(DataSaveManager.playerSaveData.m_level >= 4)
            {
                popupStartLevel.gameObject.SetActive(true);
            }
            else
            {
                StartCoroutine(CanvasLoading.Instance.OpenLoadingGamePlay(() =>
                {
                    GameManager.Instance.LoadScene("GamePlay");
                }));
            }
            

        }
        else
        {
            HomeManager.Instance.popupRefillLive.gameObject.SetActive(true);
        }
    }

    public void ClickPlusLife()
    {
        Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.UI_Tap);
        // Opens the same refill popup that Play shows when no lives are left.
        HomeManager.Instance.popupRefillLive.gameObject.SetActive(true);
    }

    public void ClickPlusCoin()
    {
        Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.UI_Tap);
        // The plus-coin button switches to the shop tab rather than opening a popup.
        HomeManager.Instance.SelectTab_Shop();
    }

    #endregion


}
