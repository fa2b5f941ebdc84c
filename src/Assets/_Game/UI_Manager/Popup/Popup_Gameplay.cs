/*
 * Drives the in-game HUD. It shows the timer, the level's target items, booster stock and lock
 * state, claimed coin and event totals, and the battle-mode score and result panel. Booster
 * buttons spend saved stock and start the effect on the hole controller. They also show the
 * matching entry of ListProgressBooster, which UpdateSlider then fills from a remaining time.
 * CheckClaim ends the level through GameController once every target item list is empty. Booster
 * counts live in DataSaveManager.playerSaveData, so every change is saved and then redrawn through
 * UpdateAmountBooster.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PopupGameplay : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI txtTimeCount;
    [SerializeField] private GameObject prefabItemTarget;
    [SerializeField] private Transform TF_ListItemTarget;
    /// <summary>
    /// One entry per distinct target ID, added by CreateItemTargetLevel and scanned by CheckClaim
    /// to decide a win.
    /// </summary>
    public List<ItemTarget> itemTargets = new List<ItemTarget>();
    public OffScreenIndicator offScreenIndicator;

    [SerializeField] private TextMeshProUGUI txtAmountUpsize;
    [SerializeField] private TextMeshProUGUI txtAmountIndicator;
    [SerializeField] private TextMeshProUGUI txtAmountMagnet;
    [SerializeField] private TextMeshProUGUI txtFreezeTime;

    public List<Image> listImgIce = new List<Image>();
    /// <summary>
    /// Indexed by booster: 0 upsize, 1 indicator, 2 magnet, 3 freeze, matching the indices used by
    /// the Booster_ methods and UpdateSlider.
    /// </summary>
    public List<Image> ListProgressBooster = new List<Image>();

    /// <summary>
    /// Read by UpdateClaimEvent; either value above zero makes both claim bars visible.
    /// </summary>
    public int m_CoinClaim = 0;
    public int m_EventClaim = 0;

    [SerializeField] private GameObject GO_CoinClaimBar;
    [SerializeField] private GameObject GO_EventClaimBar;
    [SerializeField] private TextMeshProUGUI txtCoinClaim;
    [SerializeField] private TextMeshProUGUI txtEventClaim;

    #region POPUP_RESULT ------
    [SerializeField] GameObject GO_Lock_Upsize;
    [SerializeField] GameObject GO_Lock_Indicator;
    [SerializeField] GameObject GO_Lock_Magnet;
    [SerializeField] GameObject GO_Lock_Freeze;
    [SerializeField] GameObject GO_Amount_Upsize;
    [SerializeField] GameObject GO_Amount_Indicator;
    [SerializeField] GameObject GO_Amount_Magnet;
    [SerializeField] GameObject GO_Amount_Freeze;

    [SerializeField] private Button btnUpSize;
    [SerializeField] private Button btnIndicator;
    [SerializeField] private Button btnMagnet;
    [SerializeField] private Button btnFreeze;
    #endregion

    #region BATTLE CHASE_3D
    [SerializeField] private Button btnRetry;
    [SerializeField] private GameObject GO_Score;
    [SerializeField] private GameObject GO_ResultPanel;
    [SerializeField] private TextMeshProUGUI txtScore;
    [SerializeField] private TextMeshProUGUI txtBotScore;
    [SerializeField] private TextMeshProUGUI txtResultPopup;
    #endregion

    void Start()
    {
        // Progress images start hidden and are shown only when their booster is used.
        foreach (Image item in ListProgressBooster)
        {
            item.gameObject.SetActive(false);
        }

        UpdateAmountBooster();
        UpdateClaimEvent();

        if (btnRetry)
        {
            // Clears listeners added in code so OnRetryClick is attached once even if Start runs
            // on a reused object.
            btnRetry.onClick.RemoveAllListeners();
            btnRetry.onClick.AddListener(OnRetryClick);
        }
    }

    /// <summary>
    /// Walks the tutorial entries in order and opens the first one whose show level equals the
    /// player's level and whose index equals the saved tutorial step. For example, with step 2 and
    /// entry 2 set for the current level, the step becomes 3, tutorial 2 opens and the method
    /// returns true. Returns false when no entry matches.
    /// </summary>
    public bool CheckToShowTutorials()
    {
        for (int i = 0; i < Singleton<GameData>.Instance.SO_Tutorial.itemBonusDatas.Count; i++)
        {
            if (DataSaveManager.playerSaveData.m_level == Singleton<GameData>.Instance.SO_Tutorial.itemBonusDatas[i].m_levelShow)
            {
                if (DataSaveManager.playerSaveData.m_stepTutorial == i)
                {
                    // The step is advanced and saved before opening, so the same tutorial is not
                    // shown again on a later call.
                    DataSaveManager.playerSaveData.m_stepTutorial++;
                    DataSaveManager.SavePlayerData();

                    Singleton<MainCanvas>.Instance.popupTutorials.Open(i);

                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Adds a target widget for an ID only if none exists yet, so repeated IDs are ignored.
    /// </summary>
    public void CreateItemTargetLevel(string id)
    {
        if (itemTargets.FindIndex(x => x.m_ID == id) == -1)
        {
            // Taken from the pool by prefab name at the popup's position, then moved under the
            // target list.
            ItemTarget item = ObjectPoolingManager.Instance.SpawnPooling(prefabItemTarget.name, transform.position).GetComponent<ItemTarget>();
            item.Init(id);
            item.transform.SetParent(TF_ListItemTarget);
            // SetParent keeps the world scale by default, which can change the local scale, so it
            // is reset to one.
            item.transform.localScale = Vector3.one;
            itemTargets.Add(item);
        }
    }

    /// <summary>
    /// Refreshes the widget at index, then declares a win when every target's item list is empty.
    /// With an empty itemTargets list the loop finds nothing, so the level is won at once. Levels
    /// with difficulty 3 skip both the refresh and the win check.
    /// </summary>
    public void CheckClaim(int index)
    {
        if (Singleton<GameData>.Instance.cSVLevelData[Singleton<GameData>.Instance.m_currentLevel].Difficulty != 3)
        {
            itemTargets[index].UpdateUI();

            bool isWin = true;
            foreach (ItemTarget item in itemTargets)
            {
                if (item.listTF_Item.Count > 0)
                {
                    isWin = false;
                    break;
                }
            }

            if (isWin)
            {
                Singleton<GameController>.Instance.WinGame();
            }
        }
    }

    /// <summary>
    /// BATTLE MODE
    /// </summary>
    public void OnRetryClick()
    {
        if (btnRetry)
        {
            GO_ResultPanel.SetActive(false);
            SceneManager.LoadScene("GamePlay_Test");
        }
    }

    /// <summary>
    /// Equal scores give a draw; otherwise the higher player score wins.
    /// </summary>
    public void ShowResultPopup(int yourScore, int botScore)
    {
        if (GO_ResultPanel)
        {
            GO_ResultPanel.SetActive(true);
        }

        if (txtResultPopup)
        {
            if (yourScore == botScore)
            {
                txtResultPopup.text = "It's a Draw!";
            }
            else
            {
                txtResultPopup.text = yourScore > botScore ? "You Win!" : "You Lose!";
            }
        }
    }

    public void UpdatePlayerScore(int score)
    {
        if (txtScore)
        {
            txtScore.text = "Your score: " + score.ToString();
        }
    }

    public void UpdateBotScore(int score)
    {
        if (txtBotScore)
        {
            txtBotScore.text = "Bot score: " + score.ToString();
        }
    }

    public void UpdateUITime(string time)
    {
        txtTimeCount.text = time;
    }

    /// <summary>
    /// The two bars are shown or hidden together, and their counts are written only when shown.
    /// </summary>
    public void UpdateClaimEvent()
    {
        if (m_CoinClaim > 0 || m_EventClaim > 0)
        {
            GO_CoinClaimBar.SetActive(true);
            GO_EventClaimBar.SetActive(true);
            txtCoinClaim.text = m_CoinClaim.ToString();
            txtEventClaim.text = m_EventClaim.ToString();
        }
        else
        {
            GO_CoinClaimBar.SetActive(false);
            GO_EventClaimBar.SetActive(false);
        }
    }

    /// <summary>
    /// Each Booster_ method follows the same order: tap sound, do nothing if the booster is already
    /// active on the hole controller, and then either spend one charge or open the buy popup.
    /// Spending one charge lowers and saves the stock, counts a daily use, shows the progress
    /// image, starts the effect and redraws the counts.
    /// </summary>
    public void Booster_UpSize()
    {
        Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.UI_Tap);

        if (!Singleton<GameController>.Instance.holeController.isUpSize)
        {
            if (DataSaveManager.playerSaveData.m_booster_UpSize > 0)
            {
                DataSaveManager.dailyRewardSaveData.Today_UseBooster_UpSize++;
                DataSaveManager.SaveDailyRewardData();

                DataSaveManager.playerSaveData.m_booster_UpSize--;
                DataSaveManager.SavePlayerData();
                ListProgressBooster[0].gameObject.SetActive(true);
                Singleton<GameController>.Instance.holeController.Booster_UpSize();
                UpdateAmountBooster();

                Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.LevelUp);
            }
            else
            {
                // No stock left, so the purchase popup for this booster opens instead.
                Singleton<MainCanvas>.Instance.popupBuyBooster.Open(TypeItem.BOOSTER_UPSIZE, 1500);
            }
        }
    }

    public void Booster_Freeze()
    {
        Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.UI_Tap);

        if (!Singleton<GameController>.Instance.holeController.isFreeze)
        {
            if (DataSaveManager.playerSaveData.m_booster_Freeze > 0)
            {
                // Ice overlays are shown and faded from transparent to opaque over 0.7 seconds.
                foreach (Image item in listImgIce)
                {
                    item.gameObject.SetActive(true);
                    item.DOFade(1f, 0.7f).From(0);
                }
                DataSaveManager.playerSaveData.m_booster_Freeze--;
                DataSaveManager.SavePlayerData();

                DataSaveManager.dailyRewardSaveData.Today_UseBooster_Freeze++;
                DataSaveManager.SaveDailyRewardData();

                ListProgressBooster[3].gameObject.SetActive(true);
                Singleton<GameController>.Instance.holeController.Booster_Freeze();
                UpdateAmountBooster();


                Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.Snow);
            }
            else
            {
                // No stock left, so the purchase popup for the freeze booster opens.
                Singleton<MainCanvas>.Instance.popupBuyBooster.Open(TypeItem.BOOSTER_FREEZE, 1200);
            }
        }
    }

    public void Booster_Magnet()
    {
        Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.UI_Tap);

        if (!Singleton<GameController>.Instance.holeController.isMagnet)
        {
            if (DataSaveManager.playerSaveData.m_booster_Magnet > 0)
            {
                DataSaveManager.playerSaveData.m_booster_Magnet--;
                DataSaveManager.SavePlayerData();

                DataSaveManager.dailyRewardSaveData.Today_UseBooster_Magnet++;
                DataSaveManager.SaveDailyRewardData();

                ListProgressBooster[2].gameObject.SetActive(true);
                Singleton<GameController>.Instance.holeController.Booster_Magnet();
                UpdateAmountBooster();

                Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.Magnet);
            }
            else
            {
                // No stock left, so the purchase popup for the magnet booster opens.
                Singleton<MainCanvas>.Instance.popupBuyBooster.Open(TypeItem.BOOSTER_MAGNET, 2000);
            }
        }
    }

    public void Booster_Indicator()
    {
        Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.UI_Tap);

        if (!Singleton<GameController>.Instance.holeController.isIndicator)
        {
            if (DataSaveManager.playerSaveData.m_booster_Indicator > 0)
            {
                DataSaveManager.playerSaveData.m_booster_Indicator--;
                DataSaveManager.SavePlayerData();

                DataSaveManager.dailyRewardSaveData.Today_UseBooster_Indicator++;
                DataSaveManager.SaveDailyRewardData();

                ListProgressBooster[1].gameObject.SetActive(true);
                Singleton<GameController>.Instance.holeController.Booster_Indicator();
                // The off-screen indicator is switched on and its list built only when the booster
                // is actually spent.
                offScreenIndicator.isAvailable = true;
                offScreenIndicator.InitListIndicator();
                UpdateAmountBooster();


                Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.Indicator);
            }
            else
            {
                // No stock left, so the purchase popup for the indicator booster opens.
                Singleton<MainCanvas>.Instance.popupBuyBooster.Open(TypeItem.BOOSTER_INDICATOR, 1000);
            }
        }
    }

    /// <summary>
    /// Locks each booster whose unlock level is above the player's level, then writes all four
    /// stock counts, including those of locked boosters. For example, at level 5 upsize and magnet
    /// stay as set up, while indicator and freeze are hidden, locked and made non-interactable.
    /// This method only locks and never turns a button back on.
    /// </summary>
    public void UpdateAmountBooster()
    {
        /// NEW BOOSTER LEVEL 2, 4, 6, 8
        if (DataSaveManager.playerSaveData.m_level < 2)
        {
            GO_Amount_Upsize.SetActive(false);
            GO_Lock_Upsize.SetActive(true);
            btnUpSize.interactable = false;
        }
        if (DataSaveManager.playerSaveData.m_level < 4)
        {
            GO_Amount_Magnet.SetActive(false);
            GO_Lock_Magnet.SetActive(true);
            btnMagnet.interactable = false;
        }
        if (DataSaveManager.playerSaveData.m_level < 6)
        {
            GO_Amount_Indicator.SetActive(false);
            GO_Lock_Indicator.SetActive(true);
            btnIndicator.interactable = false;
        }
        if (DataSaveManager.playerSaveData.m_level < 8)
        {
            GO_Amount_Freeze.SetActive(false);
            GO_Lock_Freeze.SetActive(true);
            btnFreeze.interactable = false;
        }

        txtAmountIndicator.text = DataSaveManager.playerSaveData.m_booster_Indicator.ToString();
        txtAmountMagnet.text = DataSaveManager.playerSaveData.m_booster_Magnet.ToString();
        txtAmountUpsize.text = DataSaveManager.playerSaveData.m_booster_UpSize.ToString();
        txtFreezeTime.text = DataSaveManager.playerSaveData.m_booster_Freeze.ToString();
    }

    public void OffInidicator()
    {
        offScreenIndicator.OffIndicator();
    }

    /// <summary>
    /// Sets the fill from the remaining time over an 8000 ms span, so 4000 ms gives 0.5. Index
    /// follows the ListProgressBooster order.
    /// </summary>
    public void UpdateSlider(int index, TimeSpan timeSpan)
    {
        ListProgressBooster[index].fillAmount = (float)timeSpan.TotalMilliseconds / 8000;
    }
}
