/*
 * One avatar tile in the profile popup. It shows a lock unless the saved avatar list holds its id,
 * and a tick when the popup's pending avatar id matches. Clicking an owned tile makes it the
 * popup's pending choice; clicking an unowned one opens the popup's buy dialog with its sprite and
 * price.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ItemSelectAvatar : MonoBehaviour
{	
    [SerializeField] string m_id;
    [SerializeField] GameObject GO_Lock;
    [SerializeField] GameObject GO_Tick;
    [SerializeField] Image imgAvatar;
    int m_price;
    
    public void Init(string id, string URLspr, int price)
    {
        m_id = id;
        imgAvatar.sprite = Resources.Load<Sprite>(URLspr);
        m_price = price;

        UpdateUI();
    }

    public void UpdateUI()
    {
        GO_Lock.SetActive(!DataSaveManager.playerSaveData.listIdAvatar.Contains(m_id));
        GO_Tick.SetActive(HomeManager.Instance.popupProfile.idAvatar == m_id);
    }

    public void Click()
    {
        Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.UI_Tap);

        if (DataSaveManager.playerSaveData.listIdAvatar.Contains(m_id))
        {
            HomeManager.Instance.popupProfile.idAvatar = m_id;
        }
        else
        {
            // Buy plays the tap sound again, so an unowned tile sounds twice.
            Buy();
        }

        UpdateUI();

        HomeManager.Instance.popupProfile.UpdateUIAvatar();
    }

    public void Buy()
    {
        Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.UI_Tap);

        HomeManager.Instance.popupProfile.OpenPopupBuy(imgAvatar.sprite, m_price, m_id);
    }
}
