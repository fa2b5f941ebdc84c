/*
 * Shows a treasure reward of randomly chosen bonus items. Init restarts the effect and fills the
 * first amountGift slots. Claim pays each visible slot once, and ClaimX2 pays it twice after a
 * rewarded video. Both finish in OnClose, which refreshes the coin displays and hides the popup.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopupClaimTreasure : Popup
{
    [SerializeField] private List<ItemGift> listItemGift = new List<ItemGift>();
    [SerializeField] private ParticleSystem VFX;
    public void Init(int levelGift, int amountGift = 1)
    {
        this.gameObject.SetActive(true);
        this.VFX.Clear();

        this.VFX.Play();
        for (int i = 0; i < listItemGift.Count; i++)
        {
            // Example: amountGift 2 with four slots shows slots 0 and 1 and hides 2 and 3; the
            // claim methods rely on this visible state.
            if (i < amountGift)
            {
                listItemGift[i].gameObject.SetActive(true);
                // Range(0, 7) yields 0 to 6, so itemBonusDatas needs at least seven entries; slots
                // can roll the same item.
                int idItem = UnityEngine.Random.Range(0, 7);
                listItemGift[i].Init(idItem, GameData.Instance.SO_ItemBonusData.itemBonusDatas[idItem].spr, levelGift);
            }
            else
            {
                listItemGift[i].gameObject.SetActive(false);
            }
        }
    }
    public void Claim()
    {
        foreach (var item in listItemGift)
        {
            // Only visible slots were given an item by Init, so visibility marks which slots to
            // pay out.
            if (item.gameObject.activeSelf)
            {
                item.ClaimItem(1);
            }
        }
        this.OnClose();
    }
    public void ClaimX2()
    {
        if (LORRIRIXFramework.AdsManager.instance.IsRewardVideoCanShow(AdsNetwork.Applovin, AdditionAdsType.General))
        {

            LORRIRIXFramework.AdsManager.instance.ShowAds(AdsNetwork.Applovin, AdsType.RewardVideo, AdditionAdsType.General, () =>
            {
                FirebaseManager.FireBaseLogEvent("Ads_X2Treasure");
                foreach (var item in listItemGift)
                {
                    if (item.gameObject.activeSelf)
                    {
                        item.ClaimItem(2);
                    }
                }
                this.OnClose();
            });
        }
        else
        {
            // If no video is ready, nothing is paid and the popup stays open under the notice.
            HomeManager.Instance.popupNoAdsAvailable.gameObject.SetActive(true);
            return;
        }
    }
    public void OnClose()
    {
        SoundManager.Instance.PlaySoundOneShotButton(SoundType.UI_Tap);
        CoinManager.Instance.UpdateUICoin();
        HomeManager.Instance.popupTreasure.UpdateUICoin();
        this.OnHide();
    }
}
