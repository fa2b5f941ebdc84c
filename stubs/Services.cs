// Stand-ins for the game's outside services: the ads framework (LORRIRIXFramework.AdsManager), the in-app billing
// (Purchaser) and analytics (FirebaseManager). No network; each call is logged.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum AdsNetwork { Applovin }
public enum AdsType { Interstitial, RewardVideo }
public enum AdditionAdsType { General }

namespace LORRIRIXFramework
{
    public class AdsManager
    {
        static AdsManager _instance;
        public static AdsManager instance => _instance ??= new AdsManager();

        // Whether a reward video is ready; the host switches it (`ads off`).
        public static bool rewardVideoReady = true;

        public bool IsRewardVideoCanShow(AdsNetwork network, AdditionAdsType additionType) => rewardVideoReady;

        // A reward video, when ready, is watched to its end at once: the success callback runs; else the failure one.
        // An interstitial is only logged.
        public void ShowAds(AdsNetwork network, AdsType type, AdditionAdsType additionType, Action onSuccess = null, Action onFail = null)
        {
            Debug.Log("[Ads] " + type + " " + network + " " + additionType);
            if (type != AdsType.RewardVideo) return;
            if (rewardVideoReady) onSuccess?.Invoke();
            else onFail?.Invoke();
        }
    }
}

// The store: initialised with prices, and unpaid: every purchase fails unless a test approves purchases.
public class Purchaser
{
    static Purchaser _instance;
    public static Purchaser instance => _instance ??= new Purchaser();

    // Only a test sets this: then purchases succeed.
    public static bool approvePurchases;

    public string beginner_pack = "beginner_pack", small_pack = "small_pack", medium_pack = "medium_pack",
        super_pack = "super_pack", skin_pack = "skin_pack", remove_ads = "remove_ads", mega_piggy_pack = "mega_piggy_pack",
        coin_pack_1 = "coin_pack_1", coin_pack_2 = "coin_pack_2", coin_pack_3 = "coin_pack_3", coin_pack_4 = "coin_pack_4", coin_pack_5 = "coin_pack_5";

    static readonly Dictionary<string, string> prices = new Dictionary<string, string>
    {
        ["beginner_pack"] = "$1.99", ["small_pack"] = "$2.99", ["medium_pack"] = "$4.99", ["super_pack"] = "$9.99",
        ["skin_pack"] = "$4.99", ["remove_ads"] = "$2.99", ["mega_piggy_pack"] = "$3.99", ["coin_pack_1"] = "$0.99",
        ["coin_pack_2"] = "$1.99", ["coin_pack_3"] = "$4.99", ["coin_pack_4"] = "$9.99", ["coin_pack_5"] = "$19.99",
    };

    public bool IsInitialized() => true;

    public string GetPriceText(string productId) => prices.TryGetValue(productId, out var p) ? p : "";

    public void OnPurchaseProduct(string productId, Action onSuccess, Action onFail)
    {
        Debug.Log("[Billing] purchase " + productId + (approvePurchases ? " approved" : " failed"));
        if (approvePurchases) onSuccess?.Invoke();
        else onFail?.Invoke();
    }

    // Nothing was bought before, so nothing is restored.
    public void RestorePurchases(Action onSuccess, Action onFail)
    {
        Debug.Log("[Billing] restore: nothing to restore");
        onFail?.Invoke();
    }
}

public static class FirebaseManager
{
    public static void FireBaseLogEvent(string eventName) => Debug.Log("[Firebase] " + eventName);
}
