/*
 * Offers a four-pack of extra uses for one booster type during gameplay, paid with coins or a
 * rewarded video. Open pauses the game and records the type and price. Both payment paths run
 * Claim, close through the OnHide override that resumes the game, and refresh the gameplay booster
 * counts.
 */
using UnityEngine;
using TMPro;
using LORRIRIXFramework;

public class PopupBuyBooster : Popup
{
    int m_Price;
    [SerializeField] TextMeshProUGUI txtPrice;
    [SerializeField] UnityEngine.UI.Image imgIconBooster;
    TypeItem typeItem;
    /// <summary>
    /// Pauses the game; every path here that closes the popup goes through the overridden OnHide,
    /// which resumes it.
    /// </summary>
    public void Open(TypeItem type, int price)
    {
        GameController.Instance.OnPause();
        FirebaseManager.FireBaseLogEvent("Show_BuyBooster");
        this.gameObject.SetActive(true);
        m_Price = price;
        txtPrice.text = m_Price.ToString();
        typeItem = type;
        // Icons come from fixed slots 3 to 6 of the item bonus data, so that list's order must
        // match these booster types; any other type keeps the previous icon.
        switch (type)
        {
            case TypeItem.BOOSTER_UPSIZE:
                imgIconBooster.sprite = GameData.Instance.SO_ItemBonusData.itemBonusDatas[3].spr;
                break;
            case TypeItem.BOOSTER_INDICATOR:
                imgIconBooster.sprite = GameData.Instance.SO_ItemBonusData.itemBonusDatas[4].spr;
                break;
            case TypeItem.BOOSTER_MAGNET:
                imgIconBooster.sprite = GameData.Instance.SO_ItemBonusData.itemBonusDatas[5].spr;
                break;
            case TypeItem.BOOSTER_FREEZE:
                imgIconBooster.sprite = GameData.Instance.SO_ItemBonusData.itemBonusDatas[6].spr;
                break;
            default:
                break;
        }
    }
    public void Buy()
    {
        SoundManager.Instance.PlaySoundOneShotButton(SoundType.UI_Tap);
        // Paying the exact balance is allowed: 300 coins at price 300 leaves 0.
        if (DataSaveManager.playerSaveData.m_coin >= m_Price)
        {
            FirebaseManager.FireBaseLogEvent("BuyBooster_Coin_" + this.typeItem.ToString());
            // Coins are deducted before Claim, so the single save inside Claim stores both the
            // lower balance and the added boosters.
            DataSaveManager.playerSaveData.m_coin -= m_Price;
            Claim();
            OnHide();
            
            MainCanvas.Instance.popupGameplay.UpdateAmountBooster();

        }
        else
        {
          
            // If coins are short, the popup stays open and the game stays paused behind the
            // notice.
            MainCanvas.Instance.popupNotEnoughCoin.gameObject.SetActive(true);
        }
    }
    public void WatchAds()
    {
        SoundManager.Instance.PlaySoundOneShotButton(SoundType.UI_Tap);
        if (AdsManager.instance.IsRewardVideoCanShow(AdsNetwork.Applovin, AdditionAdsType.General))
        {
            
            // The callback runs only after the reward is granted and gives the same pack without
            // charging coins.
            AdsManager.instance.ShowAds(AdsNetwork.Applovin, AdsType.RewardVideo, AdditionAdsType.General, () =>
            {
                FirebaseManager.FireBaseLogEvent("BuyBooster_Ads_" + this.typeItem.ToString());
                Claim();
                OnHide();
                MainCanvas.Instance.popupGameplay.UpdateAmountBooster();
            });
        }
        else
        {
            MainCanvas.Instance.popupNoAdsAvailable.gameObject.SetActive(true);
            return;
        }
    }
    private void Claim()
    {
        // Each pack adds 3 uses whatever the price or payment; an unlisted type adds nothing but
        // still saves.
        switch (typeItem)
        {
            case TypeItem.BOOSTER_UPSIZE:
                DataSaveManager.playerSaveData.m_booster_UpSize += 3;
                break;
            case TypeItem.BOOSTER_INDICATOR:
                DataSaveManager.playerSaveData.m_booster_Indicator += 3;
                break;
            case TypeItem.BOOSTER_MAGNET:
                DataSaveManager.playerSaveData.m_booster_Magnet += 3;
                break;
            case TypeItem.BOOSTER_FREEZE:
                DataSaveManager.playerSaveData.m_booster_Freeze += 3;
                break;
            default:
                break;
        }
        DataSaveManager.SavePlayerData();
    }
  
    public void Close()
    {
        SoundManager.Instance.PlaySoundOneShotButton(SoundType.UI_Tap);
        OnHide();
    }
    public override void OnHide()
    {
        // Resume is called before the close animation starts, not after it ends.
        GameController.Instance.OnResume();
        base.OnHide();
    }
}
