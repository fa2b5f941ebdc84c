/*
 * Represents one day in the daily reward list. Init stores whether the day can be claimed and
 * whether it already was, and UpdateUI turns that into a sprite, a scale and a claimed marker.
 * Claim and ClaimX2Reward add the reward to the saved player data and then redraw.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ItemDailyReward : MonoBehaviour
{
    bool isAvailableClaim;
    bool isClaimed;
    [SerializeField] private GameObject GO_Claimed;
    [SerializeField] private Sprite sprAvailable;
    [SerializeField] private Sprite sprUnAvailable;
    [SerializeField] private Image imgDay;
    public TypeItem typeItem;
    public int amount;

    public void Init(bool isclaim,bool isavaiable)
    {
        isClaimed = isclaim;
        isAvailableClaim = isavaiable;
        UpdateUI();
    }

    /// <summary>
    /// An available, unclaimed day is enlarged to 1.2 with the available sprite. Once claimed it
    /// goes back to scale 1 with the unavailable sprite and shows the marker. An unavailable day
    /// keeps whatever scale it had.
    /// </summary>
    public void UpdateUI()
    {
        if (isAvailableClaim)
        {
            imgDay.sprite = sprAvailable;
            transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
            if (isClaimed)
            {
                transform.localScale = Vector3.one;
                imgDay.sprite = sprUnAvailable; 
                GO_Claimed.SetActive(true);
            }
            else
            {
                GO_Claimed.SetActive(false);
            }
        }
        else
        {
            imgDay.sprite = sprUnAvailable;
            GO_Claimed.SetActive(false);
        }
    }

    /// <summary>
    /// Neither claim method checks isAvailableClaim. ClaimItem sets isClaimed before UpdateUI
    /// redraws.
    /// </summary>
    public void Claim()
    {
        ClaimItem(typeItem, amount);
        UpdateUI();
    }

    public void ClaimX2Reward()
    {
        // Doubles the configured amount, so 50 coins become 100.
        ClaimItem(typeItem, amount * 2);
        UpdateUI();
    }

    void ClaimItem(TypeItem typeItem, int amount)
    {
        isClaimed = true;
        switch (typeItem)
        {
            case TypeItem.COIN:
                DataSaveManager.playerSaveData.m_coin += amount;
                break;
            case TypeItem.ADDTIME:
                DataSaveManager.playerSaveData.m_addtime += amount;
                break;
            case TypeItem.FLASH:
                DataSaveManager.playerSaveData.m_flash += amount;
                break;
            case TypeItem.BOOSTER_UPSIZE:
                DataSaveManager.playerSaveData.m_booster_UpSize += amount;
                break;
            case TypeItem.BOOSTER_INDICATOR:
                DataSaveManager.playerSaveData.m_booster_Indicator += amount;
                break;
            case TypeItem.BOOSTER_MAGNET:
                DataSaveManager.playerSaveData.m_booster_Magnet += amount;
                break;
            case TypeItem.BOOSTER_FREEZE:
                DataSaveManager.playerSaveData.m_booster_Freeze += amount;
                break;
            // A gift ignores amount and hands off to the treasure claim popup; the player data is
            // still saved after the switch.
            case TypeItem.GIFT:
                HomeManager.Instance.popupClaimTreasure.Init(1, 1);
                break;
        }
        DataSaveManager.SavePlayerData();
    }
}
