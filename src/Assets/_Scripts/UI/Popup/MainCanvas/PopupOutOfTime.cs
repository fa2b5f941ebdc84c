/*
 * Lets the player continue a timed-out level by paying coins or watching a reward video, and lists
 * the gameplay targets. Both routes call GameController.Revive and hide the popup. Closing without
 * reviving reopens the lose popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupOutOfTime : Popup
{
    [SerializeField] private Transform TF_ContentTargetItem;
    [SerializeField] private TMPro.TextMeshProUGUI txtCoinToPlayOn;
    [SerializeField] private Button btnPlayOn;
    [SerializeField] private GameObject Prefab_ItemTarget;

    /// <summary>
    /// This is the revive price. Awake sets it to 900 and every paid revive adds 200, so successive
    /// revives cost 900, 1100 and 1300. It lives only on this component and is not saved.
    /// </summary>
    private int m_coinToPlayOn;

    private void Awake()
    {
        m_coinToPlayOn = 900;

    }
    public override void OnEnable()
    {
        base.OnEnable();
        txtCoinToPlayOn.text = m_coinToPlayOn.ToString();
        // This only sets the button state; PlayOn checks the balance again before charging.
        if (DataSaveManager.playerSaveData.m_coin >= m_coinToPlayOn)
        {
            btnPlayOn.interactable = true;
        }
        else
        {
            btnPlayOn.interactable = false;
        }
        UpdateUI();
    }
    public void PlayOn()
    {
        Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.UI_Tap);
        if (DataSaveManager.playerSaveData.m_coin >= m_coinToPlayOn)
        {
            DataSaveManager.playerSaveData.m_coin -= m_coinToPlayOn;
            DataSaveManager.SavePlayerData();
            m_coinToPlayOn += 200;
            Singleton<GameController>.Instance.Revive();
            OnHide();
        }
    }
    public void PlayOnWithAds()
    {
        Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.UI_Tap);


        if (LORRIRIXFramework.AdsManager.instance.IsRewardVideoCanShow(AdsNetwork.Applovin,AdditionAdsType.General))
        {
            // Revive and hide happen only in the reward callback. With no video ready the no-ads
            // notice opens and this popup stays.
            LORRIRIXFramework.AdsManager.instance.ShowAds(AdsNetwork.Applovin, AdsType.RewardVideo, AdditionAdsType.General,()=> {

                FirebaseManager.FireBaseLogEvent("Ads_PlayOn");

                Singleton<GameController>.Instance.Revive();
                OnHide();
            });
        }
        else
        {
            Singleton<MainCanvas>.Instance.popupNoAdsAvailable.gameObject.SetActive(true);
        }
    }
    private void UpdateUI()
    {
        var itemTargets = Singleton<MainCanvas>.Instance.popupGameplay.itemTargets;
        // Previous entries go back to the pool first, so reopening does not stack duplicates. One
        // entry is then spawned per target with its ID and the count of its listTF_Item.
        foreach (Transform old in TF_ContentTargetItem) ObjectPoolingManager.Instance.DespawnPool(old.gameObject);
        foreach (ItemTarget itemTarget in itemTargets)
        {
            ItemTargetEndGame itemTargetEndGame = ObjectPoolingManager.Instance.SpawnPooling(Prefab_ItemTarget.name, transform.position).GetComponent<ItemTargetEndGame>();
            itemTargetEndGame.transform.SetParent(TF_ContentTargetItem);
            // The scale is reset after reparenting because SetParent keeps world scale by default.
            itemTargetEndGame.transform.localScale = Vector3.one;
            itemTargetEndGame.Init(itemTarget.m_ID,itemTarget.listTF_Item.Count);
        }
    }

    public void Close()
    {
        Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.UI_Tap);
        Singleton<MainCanvas>.Instance.popupLose.gameObject.SetActive(true);
        OnHide();
    }
}
