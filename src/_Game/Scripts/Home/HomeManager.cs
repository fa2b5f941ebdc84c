/*
 * Drives the home screen. On start it fills in the player's avatar and frame, slides to the home
 * tab and sets the shop badge. After short delays it pays out any pending level-win coins, may
 * send a first-session player straight into the GamePlay scene, and may open the daily reward
 * popup. The five tab methods share indexSelected and isAnimChanging: each plays a tap sound, and
 * all but the home tab also request an interstitial ad. Then, unless a slide is in progress, each
 * tweens the old panel out and the new one in, and records the new index.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using LORRIRIXFramework;

public class HomeManager : Singleton<HomeManager>
{
    public Image imgFrame;
    public Image imgAvatar;

    /// <summary>
    /// Tab buttons and their panels are matched by index: the Select methods use 0 shop, 1 skin, 2
    /// home, 3 theme and 4 achievements, so both lists need at least five entries in that order.
    /// </summary>
    public List<ItemSelectTabMenu> itemSelectTabMenus = new List<ItemSelectTabMenu>();
    public List<GameObject> listContent = new List<GameObject>();

    public ShopContent shopContent;
    public HomeContent homeContent;
    public ThemeContent themeContent;
    public AchievementsContent achievementsContent;
    public SkinHoleContent skinHoleContent;

    public PopupRefillLive popupRefillLive;
    public PopupTreasure popupTreasure;
    public PopupNotEnoughCoin popupNotEnoughCoin;
    public PopupNoAdsAvailable popupNoAdsAvailable;
    public PopupClaimTreasure popupClaimTreasure;
    public PopupDailyReward popupDailyReward;
    public PopupSetting popupSetting;
    public PopupProfile popupProfile;
    public PopupStarChest popupStarChest;
    public PopupLevelChest popupLevelChest;
    public PopupIAP_BeginnerPack popupIAP_BeginnerPack;
    public PopupIAP_RemovePack popupIAP_RemovePack;
    public PopupIAP_MegaPiggy popupIAP_MegaPiggy;
    /// <summary>
    /// Index of the panel currently shown. It starts at 0, so the first SelectTab_Home in Start
    /// slides panel 0 out and panel 2 in.
    /// </summary>
    int indexSelected;
    /// <summary>
    /// True from the start of a slide until the outgoing panel's tween completes; the tab methods
    /// ignore taps while it is set.
    /// </summary>
    bool isAnimChanging;

    private void Start()
    {
        UpdateProfile();
        SelectTab_Home();
        UpdateNoticeUI();

        // A player with no lives and no infinite-life flag sees the refill popup at once.
        if (DataSaveManager.playerSaveData.m_life <= 0 && !DataSaveManager.playerSaveData.isInfinityLife)
        {
            popupRefillLive.gameObject.SetActive(true);
        }
        DOVirtual.DelayedCall(1, () => CheckWinToClaimCoin());
        DOVirtual.DelayedCall(2, () =>
        {
            // Runs only in the first session, and only once because isDiffFirstSession is saved.
            // The flag is saved before the GamePlay scene is loaded through the loading canvas, so
            // a restart does not repeat the jump.
            if (DataSaveManager.playerSaveData.m_sessionPlay == 1 && DataSaveManager.playerSaveData.isDiffFirstSession == false)
            {
                DataSaveManager.playerSaveData.isDiffFirstSession = true;
                DataSaveManager.SavePlayerData();
                StartCoroutine(CanvasLoading.Instance.OpenLoadingGamePlay(() => GameManager.Instance.LoadScene("GamePlay")));
            }

            // Runs whether or not the scene load above was started. The daily reward popup opens
            // on its own from level 2 on, until dailyRewardSaveData marks it shown.
            if (DataSaveManager.playerSaveData.m_level > 1 && DataSaveManager.dailyRewardSaveData.isShowDailyReward == false)
                popupDailyReward.gameObject.SetActive(true);
        });
    }

    [SerializeField] GameObject GO_NoticeShop;
    /// <summary>
    /// The shop badge shows while today's free coin claim counter is zero and hides once it is
    /// non-zero.
    /// </summary>
    public void UpdateNoticeUI()
    {
        if (DataSaveManager.dailyRewardSaveData.m_claimCoinFreeToday == 0)
        {
            //Show
            GO_NoticeShop.SetActive(true);
        }
        else
        {
            //Hide
            GO_NoticeShop.SetActive(false);
        }
    }

    /// <summary>
    /// Consumes the win flag left by gameplay. The level's bonus coins are added to the saved
    /// balance and the bonus is reset to zero before saving, so returning home does not pay twice.
    /// The coin display refresh waits two seconds for the 15 spawned coin effects.
    /// </summary>
    void CheckWinToClaimCoin()
    {
        if (GameData.Instance.isWin)
        {
            GameData.Instance.isWin = false;
            DataSaveManager.playerSaveData.m_coin += GameData.Instance.m_coinBonusLevel;
            GameData.Instance.m_coinBonusLevel = 0;
            DataSaveManager.SavePlayerData();

            CoinManager.Instance.SpawnCoin(15);
            DOVirtual.DelayedCall(2, () => CoinManager.Instance.UpdateUICoin());
        }
    }

    void UnSelectTabMenu()
    {
        for (int i = 0; i < itemSelectTabMenus.Count; i++)
        {
            itemSelectTabMenus[i].UnSelect();
        }
    }

    /// <summary>
    /// Slides the current panel out and panel index in over 0.2 s. It reads indexSelected as the
    /// outgoing panel, so callers must update indexSelected only after calling it. Selecting the
    /// index already shown returns without touching isAnimChanging.
    /// </summary>
    void SelectContent(int index)
    {
        if (index == indexSelected)
        {
            return;
        }
        else
        {
            isAnimChanging = true;

            int posXDir = 1;
            GameObject GO_Selected = listContent[indexSelected];
            GameObject GO_Select = listContent[index];
            RectTransform rectSelected = GO_Selected.GetComponent<RectTransform>();
            RectTransform rectSelect = GO_Select.GetComponent<RectTransform>();
            // Both panels move by the width of the outgoing panel.
            float distance = rectSelected.rect.width;
            // Moving to a higher index slides left. From 2 to 4 with a width of 1080, panel 2
            // moves to x - 1080, while panel 4 starts at x = 1080 and moves to 0. A lower index
            // mirrors this.
            if (indexSelected < index)
            {
                posXDir = -1;
            }
            else
            {
                posXDir = 1;
            }

            // Only the outgoing tween clears isAnimChanging and hides its panel. Both tweens share
            // one duration, so the guard covers the whole slide.
            rectSelected.DOAnchorPosX(rectSelected.anchoredPosition.x + distance * posXDir, 0.2f).SetEase(Ease.OutCubic).OnComplete(() =>
            {
                isAnimChanging = false;
                GO_Selected.SetActive(false);
            });
            rectSelect.anchoredPosition = new Vector2(distance * posXDir * -1, 0);
            GO_Select.SetActive(true);
            rectSelect.DOAnchorPosX(0, 0.2f).SetEase(Ease.OutCubic);
        }
    }

    public void SelectTab_Shop()
    {
        // The interstitial request comes before the animation guard, so it is made even when the
        // tap is ignored.
        Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.UI_Tap);
        LORRIRIXFramework.AdsManager.instance.ShowAds(AdsNetwork.Applovin, AdsType.Interstitial, AdditionAdsType.General);

        if (isAnimChanging)
        {
            return;
        }
        SelectContent(0);
        // Every tab button is reset before the chosen one is marked, so exactly one shows as
        // selected.
        UnSelectTabMenu();
        itemSelectTabMenus[0].Select();
        indexSelected = 0;
    }

    public void SelectTab_Skin()
    {
        Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.UI_Tap);
        LORRIRIXFramework.AdsManager.instance.ShowAds(AdsNetwork.Applovin, AdsType.Interstitial, AdditionAdsType.General);

        if (isAnimChanging)
        {
            return;
        }
        SelectContent(1);
        UnSelectTabMenu();
        itemSelectTabMenus[1].Select();
        indexSelected = 1;
    }

    public void SelectTab_Home()
    {
        Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.UI_Tap);

        if (isAnimChanging)
        {
            return;
        }
        SelectContent(2);
        UnSelectTabMenu();
        itemSelectTabMenus[2].Select();
        indexSelected = 2;
    }

    public void SelectTab_Theme()
    {
        Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.UI_Tap);
        LORRIRIXFramework.AdsManager.instance.ShowAds(AdsNetwork.Applovin, AdsType.Interstitial, AdditionAdsType.General);

        if (isAnimChanging)
        {
            return;
        }
        SelectContent(3);
        UnSelectTabMenu();
        itemSelectTabMenus[3].Select();
        indexSelected = 3;
    }

    public void SelectTab_Achievement()
    {
        Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.UI_Tap);
        LORRIRIXFramework.AdsManager.instance.ShowAds(AdsNetwork.Applovin, AdsType.Interstitial, AdditionAdsType.General);

        if (isAnimChanging)
        {
            return;
        }
        SelectContent(4);
        UnSelectTabMenu();
        itemSelectTabMenus[4].Select();
        indexSelected = 4;
    }

    /// <summary>
    /// Time left until the next local midnight; at 22:30 it returns 1 h 30 min.
    /// </summary>
    TimeSpan TimeUntilReset()
    {
        DateTime now = DateTime.Now;
        DateTime midnight = now.Date.AddDays(1);
        return midnight - now;
    }

    public void UpdateProfile()
    {
        // Finds the saved avatar and frame ids in the CSV tables and loads their sprites from
        // Resources. If an id is missing from a table, FindIndex returns -1 and the indexing
        // throws.
        imgAvatar.sprite = Resources.Load<Sprite>(GameData.Instance.cSVAvatarDatas[
            Array.FindIndex(GameData.Instance.cSVAvatarDatas, x => x.ID == DataSaveManager.playerSaveData.idChosen_avatar)
            ].IMG_URL);
        imgFrame.sprite = Resources.Load<Sprite>(GameData.Instance.csvFrameData[
            Array.FindIndex(GameData.Instance.csvFrameData, x => x.ID == DataSaveManager.playerSaveData.idChosen_frame)
            ].IMG_URL);

    }

    public void OpenSetting()
    {
        Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.UI_Tap);

        popupSetting.gameObject.SetActive(true);
    }

    public void OpenProfile()
    {
        Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.UI_Tap);

        popupProfile.gameObject.SetActive(true);
        LORRIRIXFramework.AdsManager.instance.ShowAds(AdsNetwork.Applovin, AdsType.Interstitial, AdditionAdsType.General);
    }

    public void OpenDailyReward()
    {
        Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.UI_Tap);

        // Each reward or chest opener sets its GameData click flag before calling
        // homeContent.CheckNotice, so the notice refresh sees the new flag.
        popupDailyReward.gameObject.SetActive(true);
        GameData.Instance.isClickDailyReward = true;
        homeContent.CheckNotice();
    }

    public void OpenDailyActive()
    {
        Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.UI_Tap);

        popupTreasure.gameObject.SetActive(true);
        GameData.Instance.isClickDailyActive = true;
        homeContent.CheckNotice();
    }

    public void OpenStarChest()
    {
        Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.UI_Tap);

        popupStarChest.gameObject.SetActive(true);
        GameData.Instance.isClickStarChest = true;
        homeContent.CheckNotice();
    }

    public void OpenLevelChest()
    {
        Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.UI_Tap);

        popupLevelChest.gameObject.SetActive(true);
        GameData.Instance.isClickLevelChest = true;
        homeContent.CheckNotice();
    }

    /// <summary>
    /// The in-app purchase popups open without a tap sound.
    /// </summary>
    public void OpenIAPRemoveAds()
    {
        popupIAP_RemovePack.gameObject.SetActive(true);
    }

    public void OpenIAPBeginnerPack()
    {
        popupIAP_BeginnerPack.gameObject.SetActive(true);
    }

    public void OpenIAPMegaPiggy()
    {
        popupIAP_MegaPiggy.gameObject.SetActive(true);
    }
}
