/*
 * Drives the home screen's three daily treasure chests from the counters in
 * DataSaveManager.dailyRewardSaveData. The online chest counts down from the stored
 * Today_TimeOnline timestamp. FixedUpdate polls it while isUpdateTextTimeOnline is set, and the
 * chest becomes claimable when the wait runs out. The quest chest shows the quest stored at index
 * 6 of ListToday_QuestTreasure, compares its target with the matching daily counter, and rolls a
 * new quest once that one is claimed. The lucky chest sells up to five openings a day at rising
 * coin prices through a confirm popup, and each purchase also redraws the quest chest because one
 * quest type counts lucky openings.
 */
using System.Numerics;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Vector2 = UnityEngine.Vector2;
using Vector3 = UnityEngine.Vector3;

public class ContentTreasureHunt : MonoBehaviour
{

    [Header("Online treasure")]
    [SerializeField] private Text txtCountdownTreasure_Online;
    [SerializeField] private Text txtLimitTreasure_Online;
    [SerializeField] private GameObject GO_ButtonOpen_Online;
    [SerializeField] private GameObject GO_LockOpen_Online;
    [SerializeField] private GameObject GO_ButtonComplete_Online;

    /// <summary>
    /// Remaining wait for the online chest, recomputed on each poll by UpdateTreasureOnlineTime.
    /// </summary>
    private System.TimeSpan timeLeft;

    /// <summary>
    /// While true, FixedUpdate calls UpdateTreasureOnlineTime every physics step. It is cleared
    /// once the chest is claimable or all three daily claims are used, and set again after a claim.
    /// </summary>
    private bool isUpdateTextTimeOnline;
    /// <summary>
    /// Gate for ClaimOnlineQuest, set true only after a poll finds the wait has run out.
    /// </summary>
    private bool isCanClaim_Online;

    /// <summary>
    /// Kept so that a new punch can kill the previous one before it finishes.
    /// </summary>
    private Tween tweenShake_Online;

    [Header("Quest treasure")]
    [SerializeField] private Text txtLimitTreasure_Quest;
    [SerializeField] private Text txtNameTreasure_Quest;
    [SerializeField] private GameObject GO_ButtonClaim_Quest;
    [SerializeField] private GameObject GO_ButtonPlay_Quest;
    [SerializeField] private GameObject GO_ButtonComplete_Quest;

    /// <summary>
    /// Target count read from the current quest's data row and compared with the matching daily
    /// counter.
    /// </summary>
    private int amountToDoneQuest;

    [Header("Lucky treasure")] 
    [SerializeField] private Text txtLimitTreasure_LuckyTreasure;
    [SerializeField] private GameObject GO_ButtonOpen_Lucky;
    [SerializeField] private GameObject GO_ButtonCompleted_Lucky;
    /// <summary>
    /// Overwritten by UpdateUILuckyTreasure from the daily claim count, so any Inspector value is
    /// replaced on enable. BuyInPopupBuyLuckyTreasure charges this amount.
    /// </summary>
    [SerializeField] private int m_priceToOpenLuckyTreasure;
    [SerializeField] private Text txtPrice_LuckyTreasure;

    [Header("Popup Confirm Buy")]
    [SerializeField] private GameObject GO_PopupConfirm;
    [SerializeField] private Text txtPrice;
    
    
    private void OnEnable()
    {
        
        
        // More than two claims means all three online chests are taken today, so the countdown is
        // not started.
        if (DataSaveManager.dailyRewardSaveData.Today_Claim_TimeOnline > 2)
        {
            isUpdateTextTimeOnline = false;
            txtCountdownTreasure_Online.text = "Come back tomorrow";
        }
        else
        {
            isUpdateTextTimeOnline = true;
        }

        UpdateUITreasureOnline();
        UpdateUILuckyTreasure();

        // The quest chest is set up 0.1 seconds later, not in the same frame as the other two
        // chests.
        DOVirtual.DelayedCall(0.1f, () =>
        {
            InitQuestTreasure();
        });

    }

    /// <summary>
    /// Each claim lengthens the next wait. With 0, 1 or 2 claims so far, the chest opens 5, 10 or
    /// 15 minutes after Today_TimeOnline, which ClaimOnlineQuest resets to the moment of each
    /// claim.
    /// </summary>
    private void UpdateTreasureOnlineTime()
    {

        if (DataSaveManager.dailyRewardSaveData.Today_Claim_TimeOnline == 0)
        {
            timeLeft = TimeUntilReset(5);
        }
        else if (DataSaveManager.dailyRewardSaveData.Today_Claim_TimeOnline == 1)
        {
            timeLeft = TimeUntilReset(10);
        }
        else if (DataSaveManager.dailyRewardSaveData.Today_Claim_TimeOnline == 2)
        {
            timeLeft = TimeUntilReset(15);
        }
        else
        {
            txtCountdownTreasure_Online.text = "Come back tomorrow";
            GO_ButtonComplete_Online.SetActive(true);
            GO_ButtonOpen_Online.SetActive(false);
            isUpdateTextTimeOnline = false;
        }

        // A zero or negative wait unlocks the chest and stops polling until the next claim. This
        // includes the zero that TimeUntilReset returns for a missing or unparseable timestamp.
        if (timeLeft <= System.TimeSpan.Zero)
        {
            isCanClaim_Online = true;
            isUpdateTextTimeOnline = false;
            txtCountdownTreasure_Online.text = "00:00";
            GO_LockOpen_Online.SetActive(false);
            GO_ButtonComplete_Online.SetActive(false);
            GO_ButtonOpen_Online.SetActive(true);
        }
        else
        {
            GO_LockOpen_Online.SetActive(true);
            isCanClaim_Online = false;
            // Only the Minutes and Seconds parts are shown, so a wait of 12 minutes 5 seconds
            // reads 12:05.
            txtCountdownTreasure_Online.text = string.Format("{0:D2}:{1:D2}", timeLeft.Minutes, timeLeft.Seconds);
        }


    }

    /// <summary>
    /// Sets the online buttons from the claim count and turns polling back on while claims remain.
    /// It also writes the quest chest's limit label, which UpdateUIQuestTreasure writes as well.
    /// </summary>
    private void UpdateUITreasureOnline()
    {
        if (DataSaveManager.dailyRewardSaveData.Today_Claim_TimeOnline > 2)
        {
            isUpdateTextTimeOnline = false;
            txtCountdownTreasure_Online.text = "Come back tomorrow";
            GO_ButtonComplete_Online.SetActive(true);
            GO_ButtonOpen_Online.SetActive(false);
        }
        else
        {
            isUpdateTextTimeOnline = true;
            GO_ButtonComplete_Online.SetActive(false);
            GO_ButtonOpen_Online.SetActive(true);
        }

        

        // Shows claims used out of three, for example "Day Limit 1/3" after one claim.
        txtLimitTreasure_Online.text = "Day Limit " + DataSaveManager.dailyRewardSaveData.Today_Claim_TimeOnline.ToString() + "/3";
        txtLimitTreasure_Quest.text = "Day Limit " + DataSaveManager.dailyRewardSaveData.Today_Claim_TreasureQuest.ToString() + "/3";
    }

    private void FixedUpdate()
    {
        // Runs at the physics rate rather than per frame; the text it writes only changes once a
        // second.
        if(isUpdateTextTimeOnline)
            UpdateTreasureOnlineTime();
    }

    /// <summary>
    /// Returns the time left until `time` minutes after Today_TimeOnline, negative once that moment
    /// has passed. For example, a stamp of 10:00 with time 10, checked at 10:07, gives three
    /// minutes.
    /// </summary>
    System.TimeSpan TimeUntilReset(float time)
    {
        System.DateTime now = System.DateTime.Now;

        // A missing stamp yields TimeSpan.Zero, which UpdateTreasureOnlineTime treats as an
        // elapsed wait.
        if (string.IsNullOrEmpty(DataSaveManager.dailyRewardSaveData.Today_TimeOnline))
        {
            Debug.LogError("Today_TimeOnline is null or empty.");
            return System.TimeSpan.Zero;
        }

       


        // Parsing uses the current culture, the same as the DateTime.ToString() that
        // ClaimOnlineQuest stores.
        if (!System.DateTime.TryParse(DataSaveManager.dailyRewardSaveData.Today_TimeOnline, out System.DateTime dateTime))
        {
            Debug.LogError("Today_TimeOnline is not a valid DateTime string.");
            return System.TimeSpan.Zero;
        }

        System.DateTime resetTime = dateTime.AddMinutes(time);
        return resetTime - now;
    }

    /// <summary>
    /// Button handler. When the chest is ready, it stamps the claim time, counts the claim and
    /// saves before opening the reward popup, then restarts polling for the next, longer wait.
    /// Otherwise it punches the countdown text as feedback.
    /// </summary>
    public void ClaimOnlineQuest()
    {
        if (isCanClaim_Online)
        {
            DataSaveManager.dailyRewardSaveData.Today_TimeOnline = System.DateTime.Now.ToString();
            DataSaveManager.dailyRewardSaveData.Today_Claim_TimeOnline++;
            DataSaveManager.SaveDailyRewardData();
            HomeManager.Instance.popupClaimTreasure.gameObject.SetActive(true);
            HomeManager.Instance.popupClaimTreasure.Init(MyConstants.PopupClaimTreasureType.QuestTreausure, MyConstants.ItemType.Coin);

            isUpdateTextTimeOnline = true;
            UpdateUITreasureOnline();
        }
        else
        {
            // Resetting the scale and killing the running punch first stops rapid taps from
            // stacking punches on a scale that is still mid-animation.
            txtCountdownTreasure_Online.transform.localScale = Vector3.one;
            tweenShake_Online.Kill();
            tweenShake_Online = txtCountdownTreasure_Online.transform.DOPunchScale(txtCountdownTreasure_Online.transform.localScale, 0.2f,1,0.3f);
        }
    }

    /// <summary>
    /// Keeps one active quest at index 6. A claimed seventh entry is removed, and whenever the list
    /// then holds exactly six entries a new quest is appended. Lists of any other length are left
    /// unchanged.
    /// </summary>
    private void InitQuestTreasure()
    {

        

        if (DataSaveManager.dailyRewardSaveData.ListToday_QuestTreasure.Count == 7)
        {
            if (DataSaveManager.dailyRewardSaveData.ListToday_QuestTreasure[6].isClaim)
            {
                DataSaveManager.dailyRewardSaveData.ListToday_QuestTreasure.RemoveAt(6);
                DataSaveManager.SaveDailyRewardData();
            }
        }


        if (DataSaveManager.dailyRewardSaveData.ListToday_QuestTreasure.Count == 6)
        {

            // The integer Random.Range excludes its upper bound, so the id runs from 2 to
            // cSVQuestDatas.Length - 1 and always indexes an existing row. Rows 0 and 1 are never
            // picked.
            int idQuestRandom = Random.Range(2, Singleton<GameData>.Instance.cSVQuestDatas.Length);
            QuestTreasure questTreasure = new QuestTreasure();
            questTreasure.idQuest = idQuestRandom;
            questTreasure.isClaim = false;
            questTreasure.idItemBonus = 0;
            questTreasure.amountItemBonus = 0;
            DataSaveManager.dailyRewardSaveData.ListToday_QuestTreasure.Add(questTreasure);
            DataSaveManager.SaveDailyRewardData();
        }

        
        UpdateUIQuestTreasure();
    }

    /// <summary>
    /// Reads the current quest's row, takes the daily counter named by its NameTypeQuest, and
    /// chooses which of Play, Claim or Complete to show.
    /// </summary>
    private void UpdateUIQuestTreasure()
    {
        txtLimitTreasure_Quest.text = "Day Limit " + DataSaveManager.dailyRewardSaveData.Today_Claim_TreasureQuest.ToString() + "/3";

        txtNameTreasure_Quest.text = Singleton<GameData>.Instance.cSVQuestDatas[DataSaveManager.dailyRewardSaveData.ListToday_QuestTreasure[6].idQuest].TextQuest;
        amountToDoneQuest = Singleton<GameData>.Instance.cSVQuestDatas[DataSaveManager.dailyRewardSaveData.ListToday_QuestTreasure[6].idQuest].Amount;

        // A quest type not listed in the switch keeps 0, so it stays on Play unless its target is
        // 0.
        int amount = 0;

        switch (Singleton<GameData>.Instance.cSVQuestDatas[DataSaveManager.dailyRewardSaveData.ListToday_QuestTreasure[6].idQuest].NameTypeQuest)
        {
            case "Win":
                amount = DataSaveManager.dailyRewardSaveData.Today_Win;
                break;
            case "AddTime":
                amount = DataSaveManager.dailyRewardSaveData.Today_UseAddTime;
                break;
            case "Flash":
                amount = DataSaveManager.dailyRewardSaveData.Today_UseFlash;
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
        }

        // Three quest claims a day is the cap; after that only the Complete button shows.
        if (DataSaveManager.dailyRewardSaveData.Today_Claim_TreasureQuest >= 3)
        {
            GO_ButtonPlay_Quest.SetActive(false);
            GO_ButtonClaim_Quest.SetActive(false);
            GO_ButtonComplete_Quest.SetActive(true);
        }
        else
        {
            if (amount >= amountToDoneQuest)
            {
                // Target reached but already claimed, so roll the next quest and redraw.
                if (DataSaveManager.dailyRewardSaveData.ListToday_QuestTreasure[6].isClaim)
                {
                    if (DataSaveManager.dailyRewardSaveData.Today_Claim_TreasureQuest < 3)
                    {
                        InitQuestTreasure();
                        UpdateUIQuestTreasure();
                    }
                    
                }
                else
                {
                    GO_ButtonPlay_Quest.SetActive(false);
                    GO_ButtonClaim_Quest.SetActive(true);
                    GO_ButtonComplete_Quest.SetActive(false);
                }
            }
            else
            {
                GO_ButtonPlay_Quest.SetActive(true);
                GO_ButtonClaim_Quest.SetActive(false);
                GO_ButtonComplete_Quest.SetActive(false);
            }
        }

        
    }

    /// <summary>
    /// The price rises with each opening today: 500, 700, 1000, 1500 and 2500 coins for the first
    /// through fifth. At five openings the chest shows as done.
    /// </summary>
    private void UpdateUILuckyTreasure()
    {
        m_priceToOpenLuckyTreasure = 0;
        txtLimitTreasure_LuckyTreasure.text = DataSaveManager.dailyRewardSaveData.Today_Claim_LuckyTreasure.ToString() + "/5";
        switch (DataSaveManager.dailyRewardSaveData.Today_Claim_LuckyTreasure)
        {
            case 0:
                m_priceToOpenLuckyTreasure = 500;
                break;
            case 1:
                m_priceToOpenLuckyTreasure = 700;
                break;
            case 2:
                m_priceToOpenLuckyTreasure = 1000;
                break;
            case 3:
                m_priceToOpenLuckyTreasure = 1500;
                break;
            case 4:
                m_priceToOpenLuckyTreasure = 2500;
                break;
            case 5:
                m_priceToOpenLuckyTreasure = 0;
                break;
        }

      

        if (DataSaveManager.dailyRewardSaveData.Today_Claim_LuckyTreasure < 5)
        {
            // For example, after two openings the label reads "1000 to Open", which
            // OpenLuckyTreasure copies into the confirm popup.
            txtPrice_LuckyTreasure.text = m_priceToOpenLuckyTreasure.ToString() + " to Open";
            GO_ButtonOpen_Lucky.SetActive(true);
            GO_ButtonCompleted_Lucky.SetActive(false);
        }
        else
        {
            txtPrice_LuckyTreasure.text = "Reset at 00:00";
            GO_ButtonOpen_Lucky.SetActive(false);
            GO_ButtonCompleted_Lucky.SetActive(true);
        }
        
        


    }

    #region Press Button Quest Treasure

    /// <summary>
    /// Claim button handler. It marks the current quest claimed and counts it before saving, then
    /// InitQuestTreasure drops the claimed entry and appends a fresh quest.
    /// </summary>
    public void OpenTreasureQuest()
    {
        DataSaveManager.dailyRewardSaveData.ListToday_QuestTreasure[6].isClaim = true;
        DataSaveManager.dailyRewardSaveData.Today_Claim_TreasureQuest++;
        DataSaveManager.SaveDailyRewardData();


        HomeManager.Instance.popupClaimTreasure.gameObject.SetActive(true);
        HomeManager.Instance.popupClaimTreasure.Init(MyConstants.PopupClaimTreasureType.QuestTreausure, MyConstants.ItemType.Coin);


        InitQuestTreasure();
        
    }

    #endregion

    #region Press Button Lucky Treasure

    public void OpenLuckyTreasure()
    {
        txtPrice.text = txtPrice_LuckyTreasure.text;
        GO_PopupConfirm.SetActive(true);
    }

    public void ClosePopupBuyLuckyTreasure()
    {
        GO_PopupConfirm.SetActive(false);
    }

    /// <summary>
    /// Confirm button handler. With enough coins, it counts the opening, deducts the price and
    /// saves both save files, then shows a reward of coins or an add-time booster. Without enough
    /// coins, it shows the not-enough-coin popup and leaves the confirm popup open.
    /// </summary>
    public void BuyInPopupBuyLuckyTreasure()
    {
        if (DataSaveManager.playerSaveData.m_coin >= m_priceToOpenLuckyTreasure)
        {
            DataSaveManager.dailyRewardSaveData.Today_Claim_LuckyTreasure++;
            DataSaveManager.SaveDailyRewardData();
            DataSaveManager.playerSaveData.m_coin -= m_priceToOpenLuckyTreasure;
            DataSaveManager.SavePlayerData();
            Singleton<CoinManager>.Instance.UpdateUICoin();

            HomeManager.Instance.popupClaimTreasure.gameObject.SetActive(true);
            
            // Random.Range(0, 2) returns 0 or 1, so each reward has an even chance.
            if(Random.Range(0,2) == 0)
                HomeManager.Instance.popupClaimTreasure.Init(MyConstants.PopupClaimTreasureType.QuestTreausure, MyConstants.ItemType.Coin);
            else
                HomeManager.Instance.popupClaimTreasure.Init(MyConstants.PopupClaimTreasureType.QuestTreausure, MyConstants.ItemType.Booster_AddTime);
            GO_PopupConfirm.SetActive(false);
        }
        else
        {
            HomeManager.Instance.popupNotEnoughCoin.gameObject.SetActive(true);
        }

        // Both refreshes run in either case. The quest chest is redrawn because a "Treasure" quest
        // counts lucky openings.
        UpdateUILuckyTreasure();
        UpdateUIQuestTreasure();
    }


    #endregion

    /// <summary>
    /// A "Treasure" quest advances by opening chests, so it opens the treasure content instead of
    /// starting a level.
    /// </summary>
    public void Play()
    {
        if(Singleton<GameData>.Instance.cSVQuestDatas[DataSaveManager.dailyRewardSaveData.ListToday_QuestTreasure[6].idQuest].NameTypeQuest == "Treasure")
        {
            HomeManager.Instance.popupTreasure.OpenContentTreasure();
        }
        else
        {
            HomeManager.Instance.homeContent.Play();
        }
        
    }
}
