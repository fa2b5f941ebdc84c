/*
 * Refills five lives, paid with coins or a reward video, then hides itself. Which no-ads notice
 * opens and whether the home life counter refreshes depend on whether GamePlay or Home is loaded.
 */
using UnityEngine;

public class PopupRefillLive : Popup
{
    [SerializeField] private GameObject GO_Buy_Disable;
    [SerializeField] private TMPro.TextMeshProUGUI txtPrice;
    [SerializeField] private int m_price;

    public override void OnEnable()
    {
        // The price is forced to 2000 on every enable before UpdateUI reads it, so any inspector
        // value is replaced.
        m_price = 2000;
        base.OnEnable();
        UpdateUI();
    }
    private void UpdateUI()
    {
        txtPrice.text = m_price.ToString();
        // The disabled overlay shows when the balance is below the price, and BuyByCoin still
        // checks the balance itself.
        if (DataSaveManager.playerSaveData.m_coin >= m_price)
        {
            GO_Buy_Disable.SetActive(false);
        }
        else
        {
            GO_Buy_Disable.SetActive(true);
        }
    }

    public void Close()
    {
        Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.UI_Tap);
        OnHide();
    }
    public void BuyByCoin()
    {
        Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.UI_Tap);
        if (DataSaveManager.playerSaveData.m_coin >= m_price)
        {
            FirebaseManager.FireBaseLogEvent("Buy_Coin_RefillLife");
            DataSaveManager.playerSaveData.m_coin -= m_price;
            DataSaveManager.SavePlayerData();
            Singleton<CoinManager>.Instance.UpdateUICoin();
            AddLifes();
        }
    }
    public void BuyByAds()
    {
        Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.UI_Tap);

        if (LORRIRIXFramework.AdsManager.instance.IsRewardVideoCanShow(AdsNetwork.Applovin,AdditionAdsType.General))
        {
            LORRIRIXFramework.AdsManager.instance.ShowAds(AdsNetwork.Applovin, AdsType.RewardVideo, AdditionAdsType.General, () =>
            {
                AddLifes();
                FirebaseManager.FireBaseLogEvent("Reward_RefillLife");
            });
        }
        else
        {
            // Opens the no-ads popup of whichever scene is loaded. If neither GamePlay nor Home is
            // loaded, nothing opens.
            if (GameManager.Instance.IsSceneLoaded("GamePlay"))
            {
                Singleton<MainCanvas>.Instance.popupNoAdsAvailable.gameObject.SetActive(true);
            }
            else if (GameManager.Instance.IsSceneLoaded("Home"))
            {
                Singleton<HomeManager>.Instance.popupNoAdsAvailable.gameObject.SetActive(true);
            }
        }
    }

    public void AddLifes()
    {
        // Lives are added to the current count, so 0 becomes 5 and 2 becomes 7.
        DataSaveManager.playerSaveData.m_life += 5;
        DataSaveManager.SavePlayerData();
        if (GameManager.Instance.IsSceneLoaded("Home"))
        {
            Singleton<HomeManager>.Instance.homeContent.UpdateUILife();
        }
        OnHide();
    }
}
