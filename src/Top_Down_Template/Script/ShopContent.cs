/*
 * Shop panel that fills price labels from the Purchaser, hides one-time offers already bought, and
 * grants rewards when a purchase, a free claim or a rewarded ad completes. Each Buy method logs a
 * click event, then hands a product to Purchaser.instance.OnPurchaseProduct with two callbacks.
 * The first callback changes DataSaveManager.playerSaveData (boosters, coins or skins), saves it,
 * refreshes the coin displays and logs a success event tagged with the player's level. The second
 * callback only writes a log line. Flags in shopSaveData and dailyRewardSaveData are read by Start
 * and UpdateCoinFreeDaily to decide which offers and buttons stay visible.
 */
using LORRIRIXFramework;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ShopContent : MonoBehaviour
{
    /// <summary>
    /// Price labels, one per product; Start writes to each without a null check, so every one must
    /// be assigned in the Inspector.
    /// </summary>
    [SerializeField] private Text txtPrice_PackBeginner;
    [SerializeField] private Text txtPrice_PackSmall;
    [SerializeField] private Text txtPrice_PackMedium;
    [SerializeField] private Text txtPrice_PackRemove;
    [SerializeField] private Text txtPrice_SuperPack;
    [SerializeField] private Text txtPrice_SkinPack;
    [SerializeField] private Text txtPrice_PackCoin_1;
    [SerializeField] private Text txtPrice_PackCoin_2;
    [SerializeField] private Text txtPrice_PackCoin_3;
    [SerializeField] private Text txtPrice_PackCoin_4;
    [SerializeField] private Text txtPrice_PackCoin_5;
    /// <summary>
    /// Coin count shown inside the shop; every grant and claim rewrites it from m_coin and also
    /// passes its RectTransform to SpawnCoin.
    /// </summary>
    [SerializeField] private TextMeshProUGUI txtCoin;
    /// <summary>
    /// Offer roots for the three one-time purchases; Start and the matching Buy callback deactivate
    /// them once the flag in shopSaveData is set.
    /// </summary>
    [SerializeField] private GameObject GO_IAPRemoveAds;
    [SerializeField] private GameObject GO_IAPBeginner;
    [SerializeField] private GameObject GO_IAPSkinHole;    
    /// <summary>
    /// Only one of these two is active at a time, chosen by UpdateCoinFreeDaily from today's claim
    /// count.
    /// </summary>
    [SerializeField] private GameObject GO_Button_Coin_Free;
    [SerializeField] private GameObject GO_Button_Coin_Ads;
    /// <summary>
    /// Runs once when the component starts, so prices and hidden offers reflect the state at that
    /// moment; later purchases update the UI themselves.
    /// </summary>
    private void Start()
    {
        txtPrice_PackBeginner.text = Purchaser.instance.GetPriceText(Purchaser.instance.beginner_pack);
        txtPrice_PackSmall.text = Purchaser.instance.GetPriceText(Purchaser.instance.small_pack);
        txtPrice_PackMedium.text = Purchaser.instance.GetPriceText(Purchaser.instance.medium_pack);
        txtPrice_PackRemove.text = Purchaser.instance.GetPriceText(Purchaser.instance.remove_ads);
        txtPrice_SuperPack.text = Purchaser.instance.GetPriceText(Purchaser.instance.super_pack);
        txtPrice_SkinPack.text = Purchaser.instance.GetPriceText(Purchaser.instance.skin_pack);
        txtPrice_PackCoin_1.text = Purchaser.instance.GetPriceText(Purchaser.instance.coin_pack_1);
        txtPrice_PackCoin_2.text = Purchaser.instance.GetPriceText(Purchaser.instance.coin_pack_2);
        txtPrice_PackCoin_3.text = Purchaser.instance.GetPriceText(Purchaser.instance.coin_pack_3);
        txtPrice_PackCoin_4.text = Purchaser.instance.GetPriceText(Purchaser.instance.coin_pack_4);
        txtPrice_PackCoin_5.text = Purchaser.instance.GetPriceText(Purchaser.instance.coin_pack_5);
        txtCoin.text = DataSaveManager.playerSaveData.m_coin.ToString();
        // The three one-time offers are hidden only by their shopSaveData flags, which the
        // matching Buy callbacks set and save, so a bought offer stays hidden whenever the shop
        // starts again.
        if (DataSaveManager.shopSaveData.isBuyBeginnerPack)
        {
            GO_IAPBeginner.SetActive(false);
        }
        if (DataSaveManager.shopSaveData.isBuyRemoveAds)//disable iapremoveads
        {
            GO_IAPRemoveAds.SetActive(false);
        }
        if (DataSaveManager.shopSaveData.isBuyHoleSkin)
        {
            GO_IAPSkinHole.SetActive(false);
        }
        // Picks which coin button is visible from today's claim count.
        UpdateCoinFreeDaily();
    }

    /// <summary>
    /// Beginner pack: adds 10 to each of the six booster counters and 5000 coins (for example, 1200
    /// coins become 6200), then marks the pack bought so its offer is hidden.
    /// </summary>
    public void BuyBegninerPack()
    {
        FirebaseManager.FireBaseLogEvent("IAP_BeginnerPack_Click");
        Purchaser.instance.OnPurchaseProduct(Purchaser.instance.beginner_pack, () =>
        {
            DataSaveManager.playerSaveData.m_booster_Freeze += 10;
            DataSaveManager.playerSaveData.m_booster_Indicator += 10;
            DataSaveManager.playerSaveData.m_booster_Magnet += 10;
            DataSaveManager.playerSaveData.m_flash += 10;
            DataSaveManager.playerSaveData.m_addtime += 10;
            DataSaveManager.playerSaveData.m_booster_UpSize += 10;
            DataSaveManager.playerSaveData.m_coin += 5000;
            DataSaveManager.SavePlayerData();

            Singleton<CoinManager>.Instance.UpdateUICoin();
            // Coin animation, with the same arguments as every other grant in this class: the
            // value 15, the RectTransform of CoinManager's spawn point, and this shop's coin
            // label.
            Singleton<CoinManager>.Instance.SpawnCoin(15, Singleton<CoinManager>.Instance.tfSpawnCoin.GetComponent<RectTransform>(), txtCoin.GetComponent<RectTransform>());
            // The bought flag goes into shopSaveData, which is saved separately from the player
            // rewards; Start reads this flag to hide the offer.
            DataSaveManager.shopSaveData.isBuyBeginnerPack = true;
            DataSaveManager.SaveShopData();
            txtCoin.text = DataSaveManager.playerSaveData.m_coin.ToString();
            GO_IAPBeginner.SetActive(false);
            // The success event name ends with the player's current level; for example, level 7
            // gives IAP_BeginnerPack_Success_Level7.
            FirebaseManager.FireBaseLogEvent("IAP_BeginnerPack_Success_Level" + DataSaveManager.playerSaveData.m_level.ToString());

        }, () =>
        {
            // Failure callback: the grant callback did not run, so only a log line is written.
            Debug.Log("UnSuccessful");
        });
    }
    /// <summary>
    /// Small pack: 2 of each booster and 2000 coins. Unlike the beginner pack, it sets no shop
    /// flag, so its offer stays visible and can be bought again.
    /// </summary>
    public void BuySmallPack()
    {
        FirebaseManager.FireBaseLogEvent("IAP_SmallPack_Click");
        Purchaser.instance.OnPurchaseProduct(Purchaser.instance.small_pack, () =>
        {
            DataSaveManager.playerSaveData.m_booster_Freeze += 2;
            DataSaveManager.playerSaveData.m_booster_Indicator += 2;
            DataSaveManager.playerSaveData.m_booster_Magnet += 2;
            DataSaveManager.playerSaveData.m_flash += 2;
            DataSaveManager.playerSaveData.m_addtime += 2;
            DataSaveManager.playerSaveData.m_booster_UpSize += 2;
            DataSaveManager.playerSaveData.m_coin += 2000;
            DataSaveManager.SavePlayerData();
            Singleton<CoinManager>.Instance.UpdateUICoin();
            txtCoin.text = DataSaveManager.playerSaveData.m_coin.ToString();
            FirebaseManager.FireBaseLogEvent("IAP_SmallPack_Success_Level" + DataSaveManager.playerSaveData.m_level.ToString());
            Singleton<CoinManager>.Instance.SpawnCoin(15, Singleton<CoinManager>.Instance.tfSpawnCoin.GetComponent<RectTransform>(), txtCoin.GetComponent<RectTransform>());

        }, () =>
        {
            Debug.Log("UnSuccessful");
        });
    }
    /// <summary>
    /// Medium pack: 5 of each booster and 5000 coins, with no one-time flag.
    /// </summary>
    public void BuyMediumPack()
    {
        FirebaseManager.FireBaseLogEvent("IAP_MediumPack_Click");
        Purchaser.instance.OnPurchaseProduct(Purchaser.instance.medium_pack, () =>
        {
            DataSaveManager.playerSaveData.m_booster_Freeze += 5;
            DataSaveManager.playerSaveData.m_booster_Indicator += 5;
            DataSaveManager.playerSaveData.m_booster_Magnet += 5;
            DataSaveManager.playerSaveData.m_flash += 5;
            DataSaveManager.playerSaveData.m_addtime += 5;
            DataSaveManager.playerSaveData.m_booster_UpSize += 5;
            DataSaveManager.playerSaveData.m_coin += 5000;
            DataSaveManager.SavePlayerData();
            Singleton<CoinManager>.Instance.UpdateUICoin();
            txtCoin.text = DataSaveManager.playerSaveData.m_coin.ToString();
            Singleton<CoinManager>.Instance.SpawnCoin(15, Singleton<CoinManager>.Instance.tfSpawnCoin.GetComponent<RectTransform>(), txtCoin.GetComponent<RectTransform>());
            FirebaseManager.FireBaseLogEvent("IAP_MediumPack_Success_Level" + DataSaveManager.playerSaveData.m_level.ToString());

        }, () =>
        {
            Debug.Log("UnSuccessful");
        });
    }
    /// <summary>
    /// Swaps the two coin buttons: a count of 0 shows the free claim, and any other value shows the
    /// ad claim. The count is not reset here.
    /// </summary>
    private void UpdateCoinFreeDaily()
    {
        if (DataSaveManager.dailyRewardSaveData.m_claimCoinFreeToday == 0)
        {
            GO_Button_Coin_Ads.SetActive(false);
            GO_Button_Coin_Free.SetActive(true);
        }
        else
        {
            GO_Button_Coin_Ads.SetActive(true);
            GO_Button_Coin_Free.SetActive(false);
        }
    }

    /// <summary>
    /// Free daily claim: raises today's claim count and saves it, then grants 100 coins and saves
    /// the player data.
    /// </summary>
    public void ClaimCoinFree()
    {
        DataSaveManager.dailyRewardSaveData.m_claimCoinFreeToday++;
        DataSaveManager.SaveDailyRewardData();
        DataSaveManager.playerSaveData.m_coin += 100;
        DataSaveManager.SavePlayerData();
        Singleton<CoinManager>.Instance.UpdateUICoin();
        FirebaseManager.FireBaseLogEvent("ClaimCoin_Free");
        txtCoin.text = DataSaveManager.playerSaveData.m_coin.ToString();
        Singleton<CoinManager>.Instance.SpawnCoin(15, Singleton<CoinManager>.Instance.tfSpawnCoin.GetComponent<RectTransform>(), txtCoin.GetComponent<RectTransform>());
        // Runs after the increment; with the count moved from 0 to 1, the free button is hidden
        // and the ad button is shown.
        UpdateCoinFreeDaily();
        // Tells HomeManager to refresh its notice UI now that the daily data has changed.
        Singleton<HomeManager>.Instance.UpdateNoticeUI();
    }
    /// <summary>
    /// Ad-based coin claim: grants the same 100 coins as the free claim, but only inside the first
    /// callback passed to ShowAds for a rewarded video.
    /// </summary>
    public void ClaimCoinByAds()
    {
        // Checks availability first; when no rewarded video can be shown, a popup is opened
        // instead and nothing is granted.
        if (LORRIRIXFramework.AdsManager.instance.IsRewardVideoCanShow(AdsNetwork.Applovin, AdditionAdsType.General))
        {
            // The reward lambda is the first callback; null is passed for the other callback, so
            // no action goes through it.
            LORRIRIXFramework.AdsManager.instance.ShowAds(AdsNetwork.Applovin, AdsType.RewardVideo, AdditionAdsType.General, () => {
                FirebaseManager.FireBaseLogEvent("ClaimCoin_Ads");
                // Each ad claim also increments and saves the daily claim count, so the count
                // stays above 0 and the ad button remains the one on offer.
                DataSaveManager.dailyRewardSaveData.m_claimCoinFreeToday++;
                DataSaveManager.SaveDailyRewardData();
                DataSaveManager.playerSaveData.m_coin += 100;
                DataSaveManager.SavePlayerData();
                Singleton<CoinManager>.Instance.UpdateUICoin();
                // An ad claim logs both ClaimCoin_Ads and ClaimCoin_Free.
                FirebaseManager.FireBaseLogEvent("ClaimCoin_Free");
                txtCoin.text = DataSaveManager.playerSaveData.m_coin.ToString();
                Singleton<CoinManager>.Instance.SpawnCoin(15, Singleton<CoinManager>.Instance.tfSpawnCoin.GetComponent<RectTransform>(), txtCoin.GetComponent<RectTransform>());
            }, null);
        }
        else
        {
            Singleton<HomeManager>.Instance.popupNoAdsAvailable.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Super pack: 20 of each booster and 50000 coins (for example, 1200 coins become 51200), with
    /// no one-time flag.
    /// </summary>
    public void BuySuperPack()
    {
        FirebaseManager.FireBaseLogEvent("IAP_SuperPack_Click");
        Purchaser.instance.OnPurchaseProduct(Purchaser.instance.super_pack, () =>
        {
            DataSaveManager.playerSaveData.m_booster_Freeze += 20;
            DataSaveManager.playerSaveData.m_booster_Indicator += 20;
            DataSaveManager.playerSaveData.m_booster_Magnet += 20;
            DataSaveManager.playerSaveData.m_flash += 20;
            DataSaveManager.playerSaveData.m_addtime += 20;
            DataSaveManager.playerSaveData.m_booster_UpSize += 20;
            DataSaveManager.playerSaveData.m_coin += 50000;
            DataSaveManager.SavePlayerData();
            Singleton<CoinManager>.Instance.UpdateUICoin();
            FirebaseManager.FireBaseLogEvent("IAP_SuperPack_Success_Level" + DataSaveManager.playerSaveData.m_level.ToString());
            txtCoin.text = DataSaveManager.playerSaveData.m_coin.ToString();
            Singleton<CoinManager>.Instance.SpawnCoin(15, Singleton<CoinManager>.Instance.tfSpawnCoin.GetComponent<RectTransform>(), txtCoin.GetComponent<RectTransform>());

        }, () =>
        {
            Debug.Log("UnSuccessful");
        });
    }
    /// <summary>
    /// Skin pack: unlocks every skin listed in GameData instead of adding coins, marks the pack
    /// bought and switches the home screen to the skin tab.
    /// </summary>
    public void BuySkinPack()
    {
        FirebaseManager.FireBaseLogEvent("IAP_SkinPack_Click");
        Purchaser.instance.OnPurchaseProduct(Purchaser.instance.skin_pack, () =>
        {
            //set skin hole into savedata
            foreach (var item in Singleton<GameData>.Instance.cSVSkinHoles)
            {
                // The Contains check keeps listIdSkinHole free of duplicates, so skins already
                // bought with coins are not added twice.
                if (!DataSaveManager.playerSaveData.listIdSkinHole.Contains(item.ID))
                {
                    DataSaveManager.playerSaveData.listIdSkinHole.Add(item.ID);
                }
            }
            DataSaveManager.SavePlayerData();
            // isBuyHoleSkin is the flag Start reads to keep the skin pack hidden.
            DataSaveManager.shopSaveData.isBuyHoleSkin = true;
            DataSaveManager.SaveShopData();
            // Runs after listIdSkinHole has been filled and saved.
            Singleton<HomeManager>.Instance.SelectTab_Skin();
            FirebaseManager.FireBaseLogEvent("IAP_SkinPack_Success_Level" + DataSaveManager.playerSaveData.m_level.ToString());
            GO_IAPSkinHole.SetActive(false);

        }, () =>
        {
            Debug.Log("UnSuccessful");
        });
    }
    /// <summary>
    /// Remove-ads purchase: grants 5 of each booster but no coins, so the coin label and coin
    /// animation are not touched here.
    /// </summary>
    public void BuyRemoveAds()
    {
        FirebaseManager.FireBaseLogEvent("IAP_RemoveAds_Click");
        Purchaser.instance.OnPurchaseProduct(Purchaser.instance.remove_ads, () =>
        {
            DataSaveManager.playerSaveData.m_booster_Freeze += 5;
            DataSaveManager.playerSaveData.m_booster_Indicator += 5;
            DataSaveManager.playerSaveData.m_booster_Magnet += 5;
            DataSaveManager.playerSaveData.m_flash += 5;
            DataSaveManager.playerSaveData.m_addtime += 5;
            DataSaveManager.playerSaveData.m_booster_UpSize += 5;
            // The remove-ads flag is kept in two places, playerSaveData here and shopSaveData
            // below; Start reads only the shop copy.
            DataSaveManager.playerSaveData.isBuyRemoveAds = true;
            DataSaveManager.SavePlayerData();

            DataSaveManager.shopSaveData.isBuyRemoveAds = true;
            DataSaveManager.SaveShopData();

            FirebaseManager.FireBaseLogEvent("IAP_RemoveAds_Success_Level" + DataSaveManager.playerSaveData.m_level.ToString());
            GO_IAPRemoveAds.SetActive(false);

        }, () =>
        {
            Debug.Log("UnSuccessful");
        });
    }
    #region COIN PACK
    /// <summary>
    /// Coin packs only add coins, in rising amounts of 1000, 3000, 5000, 10000 and 20000; none of
    /// them sets a one-time flag or hides its offer.
    /// </summary>
    public void BuyCoinPack_1()
    {
        FirebaseManager.FireBaseLogEvent("IAP_CoinPack1_Click");
        Purchaser.instance.OnPurchaseProduct(Purchaser.instance.coin_pack_1, () =>
        {
            // For example, 250 coins become 1250.
            DataSaveManager.playerSaveData.m_coin += 1000;
            DataSaveManager.SavePlayerData();
            Singleton<CoinManager>.Instance.UpdateUICoin();
            FirebaseManager.FireBaseLogEvent("IAP_CoinPack1_Success_Level" + DataSaveManager.playerSaveData.m_level.ToString());
            txtCoin.text = DataSaveManager.playerSaveData.m_coin.ToString();
            Singleton<CoinManager>.Instance.SpawnCoin(15, Singleton<CoinManager>.Instance.tfSpawnCoin.GetComponent<RectTransform>(), txtCoin.GetComponent<RectTransform>());

        }, () =>
        {
            Debug.Log("UnSuccessful");
        });
    }
    public void BuyCoinPack_2()
    {
        FirebaseManager.FireBaseLogEvent("IAP_CoinPack2_Click");
        Purchaser.instance.OnPurchaseProduct(Purchaser.instance.coin_pack_2, () =>
        {
            // 3000 coins, followed by the same save, refresh, event and animation steps as pack 1.
            DataSaveManager.playerSaveData.m_coin += 3000;
            DataSaveManager.SavePlayerData();
            Singleton<CoinManager>.Instance.UpdateUICoin();
            FirebaseManager.FireBaseLogEvent("IAP_CoinPack2_Success_Level" + DataSaveManager.playerSaveData.m_level.ToString());
            txtCoin.text = DataSaveManager.playerSaveData.m_coin.ToString();
            Singleton<CoinManager>.Instance.SpawnCoin(15, Singleton<CoinManager>.Instance.tfSpawnCoin.GetComponent<RectTransform>(), txtCoin.GetComponent<RectTransform>());

        }, () =>
        {
            Debug.Log("UnSuccessful");
        });
    }
    public void BuyCoinPack_3()
    {
        FirebaseManager.FireBaseLogEvent("IAP_CoinPack3_Click");
        Purchaser.instance.OnPurchaseProduct(Purchaser.instance.coin_pack_3, () =>
        {
            // 5000 coins, matching the coin amount of the medium pack but with no boosters.
            DataSaveManager.playerSaveData.m_coin += 5000;
            DataSaveManager.SavePlayerData();
            Singleton<CoinManager>.Instance.UpdateUICoin();
            FirebaseManager.FireBaseLogEvent("IAP_CoinPack3_Success_Level" + DataSaveManager.playerSaveData.m_level.ToString());
            txtCoin.text = DataSaveManager.playerSaveData.m_coin.ToString();
            Singleton<CoinManager>.Instance.SpawnCoin(15, Singleton<CoinManager>.Instance.tfSpawnCoin.GetComponent<RectTransform>(), txtCoin.GetComponent<RectTransform>());

        }, () =>
        {
            Debug.Log("UnSuccessful");
        });
    }
    public void BuyCoinPack_4()
    {
        FirebaseManager.FireBaseLogEvent("IAP_CoinPack4_Click");
        Purchaser.instance.OnPurchaseProduct(Purchaser.instance.coin_pack_4, () =>
        {
            // 10000 coins; for example, 250 coins become 10250.
            DataSaveManager.playerSaveData.m_coin += 10000;
            DataSaveManager.SavePlayerData();
            Singleton<CoinManager>.Instance.UpdateUICoin();
            FirebaseManager.FireBaseLogEvent("IAP_CoinPack4_Success_Level" + DataSaveManager.playerSaveData.m_level.ToString());
            txtCoin.text = DataSaveManager.playerSaveData.m_coin.ToString();
            Singleton<CoinManager>.Instance.SpawnCoin(15, Singleton<CoinManager>.Instance.tfSpawnCoin.GetComponent<RectTransform>(), txtCoin.GetComponent<RectTransform>());

        }, () =>
        {
            Debug.Log("UnSuccessful");
        });
    }
    public void BuyCoinPack_5()
    {
        FirebaseManager.FireBaseLogEvent("IAP_CoinPack5_Click");
        Purchaser.instance.OnPurchaseProduct(Purchaser.instance.coin_pack_5, () =>
        {
            // Largest coin pack: 20000 coins, with the same refresh and event steps as the others.
            DataSaveManager.playerSaveData.m_coin += 20000;
            DataSaveManager.SavePlayerData();
            Singleton<CoinManager>.Instance.UpdateUICoin();
            FirebaseManager.FireBaseLogEvent("IAP_CoinPack5_Success_Level" + DataSaveManager.playerSaveData.m_level.ToString());
            txtCoin.text = DataSaveManager.playerSaveData.m_coin.ToString();
            Singleton<CoinManager>.Instance.SpawnCoin(15, Singleton<CoinManager>.Instance.tfSpawnCoin.GetComponent<RectTransform>(), txtCoin.GetComponent<RectTransform>());

        }, () =>
        {
            Debug.Log("UnSuccessful");
        });
    }
    #endregion COIN PACK
}
