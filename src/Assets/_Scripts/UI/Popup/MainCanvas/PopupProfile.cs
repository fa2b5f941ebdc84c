/*
 * Profile editor for the player's name, avatar and frame, with a confirm panel for buying avatars.
 * Start spawns one selectable item per row of the GameData avatar and frame tables. It then copies
 * the saved name and ids into the pending idAvatar and idFrame fields, and UpdateUI turns those
 * into preview images. Done writes the name and pending ids to save data and refreshes the home
 * profile, while Close only refreshes it. Buy charges the price captured by OpenPopupBuy, records
 * the avatar as owned and selects it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupProfile : Popup
{
    [SerializeField] private TMPro.TMP_InputField tMP_InputField;
    [SerializeField] private Image img_Avatar;
    [SerializeField] private Image img_Frame;
    [SerializeField] private GameObject prefab_ItemAvatarSelect;
    [SerializeField] private GameObject prefab_ItemFrameSelect;

    /// <summary>
    /// These are pending selections shown in the preview; they reach the save data only in Done.
    /// </summary>
    public string idAvatar;
    public string idFrame;

    [Header("Popup Confirm Buy")]
    public string idItemBuy;
    public int price;

    [SerializeField] private GameObject GO_PopupConfirmBuy;
    [SerializeField] private Image imgAvatar;
    [SerializeField] private TMPro.TextMeshProUGUI txtPrice;

    private bool isSelectAvatar;
    [SerializeField] private List<ItemSelectAvatar> itemSelectAvatars = new List<ItemSelectAvatar>();
    [SerializeField] private List<ItemSelectFrame> itemSelectFrames = new List<ItemSelectFrame>();
    [SerializeField] private Sprite sprSelected;
    [SerializeField] private Sprite sprUnSelect;
    [SerializeField] private Button btnAvatar;
    [SerializeField] private Button btnFrame;

    [SerializeField] private Image imgButtonAvatar;
    [SerializeField] private Image imgButtonFrame;

    [SerializeField] private Transform TF_ParentListItem;
    public void Done()
    {
        Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.UI_Tap);
        DataSaveManager.playerSaveData.nameUser = tMP_InputField.text;
        DataSaveManager.playerSaveData.idChosen_frame = idFrame;
        DataSaveManager.playerSaveData.idChosen_avatar = idAvatar;
        DataSaveManager.SavePlayerData();
        Singleton<HomeManager>.Instance.UpdateProfile();
        OnHide();
    }
    private void Start()
    {
        // Init has to run before UpdateUI and SelectAvatar, which walk the lists it fills. The
        // saved ids are copied in before UpdateUI looks them up.
        Init();
        idAvatar = DataSaveManager.playerSaveData.idChosen_avatar;
        idFrame = DataSaveManager.playerSaveData.idChosen_frame;
        tMP_InputField.text = DataSaveManager.playerSaveData.nameUser;
        UpdateUI();
        SelectAvatar(true);
    }
    public void Close()
    {
        Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.UI_Tap);
        Singleton<HomeManager>.Instance.UpdateProfile();
        OnHide();
    }

    public void Init()
    {
        // Items are spawned from the pool by prefab name and appended to the lists, so each Init
        // call adds another full set.
        for (int i = 0; i < Singleton<GameData>.Instance.csvFrameData.Length; i++)
        {
            var _itemFrame = ObjectPoolingManager.Instance.SpawnPooling(prefab_ItemFrameSelect.name, transform.position).GetComponent<ItemSelectFrame>();
            _itemFrame.Init(Singleton<GameData>.Instance.csvFrameData[i].ID,Singleton<GameData>.Instance.csvFrameData[i].IMG_URL);
            itemSelectFrames.Add(_itemFrame);
            _itemFrame.transform.SetParent(TF_ParentListItem);
            _itemFrame.transform.localScale = Vector3.one;
        }
        for (int i = 0; i < Singleton<GameData>.Instance.cSVAvatarDatas.Length; i++)
        {
            var _itemAvatar=ObjectPoolingManager.Instance.SpawnPooling(prefab_ItemAvatarSelect.name, transform.position).GetComponent<ItemSelectAvatar>();
            _itemAvatar.Init(Singleton<GameData>.Instance.cSVAvatarDatas[i].ID, Singleton<GameData>.Instance.cSVAvatarDatas[i].IMG_URL, Singleton<GameData>.Instance.cSVAvatarDatas[i].PRICE);
            itemSelectAvatars.Add(_itemAvatar);
            _itemAvatar.transform.SetParent(TF_ParentListItem);
            _itemAvatar.transform.localScale = Vector3.one;
        }
    }
    public void ClickBtnAvatar()
    {
        Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.UI_Tap);
        SelectAvatar(true);
    }
    public void ClickBtnFrame()
    {
        Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.UI_Tap);
        SelectAvatar(false);
    }
    private void SelectAvatar(bool isActive)
    {
        // The active tab's button becomes non-interactable and gets the selected sprite. Passing
        // true shows every avatar item and hides every frame item; false does the reverse.
        btnAvatar.interactable = !isActive;
        btnFrame.interactable = isActive;

        imgButtonAvatar.sprite = (isActive) ? sprSelected : sprUnSelect;
        imgButtonFrame.sprite = (!isActive) ? sprSelected : sprUnSelect;
        
        foreach (ItemSelectAvatar item in itemSelectAvatars)
        {
            item.gameObject.SetActive(isActive);
        }
        foreach (ItemSelectFrame item in itemSelectFrames)
        {
            item.gameObject.SetActive(!isActive);
        }
    }



    public void OpenPopupBuy(Sprite sprAvatar, int avatarPrice,string id)
    {
        price = avatarPrice;
        idItemBuy = id;
        txtPrice.text = price.ToString();
        imgAvatar.sprite = sprAvatar;
        GO_PopupConfirmBuy.SetActive(true);
    }
    public void Buy()
    {
        Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.UI_Tap);
        // With too few coins nothing is charged and the not-enough-coin popup opens, while the
        // confirm panel stays open.
        if (DataSaveManager.playerSaveData.m_coin >= price)
        {
            DataSaveManager.playerSaveData.m_coin -= price;
            // The owned list and coins are saved here, but the new avatar becomes only the pending
            // choice; idChosen_avatar is written in Done.
            DataSaveManager.playerSaveData.listIdAvatar.Add(idItemBuy);
            DataSaveManager.SavePlayerData();
            Singleton<CoinManager>.Instance.UpdateUICoin();
            idAvatar = idItemBuy;
            UpdateUIAvatar();
            GO_PopupConfirmBuy.SetActive(false);
        }
        else
        {
            Singleton<HomeManager>.Instance.popupNotEnoughCoin.gameObject.SetActive(true);
        }
    }
    public void ClosePopupBuy()
    {
        Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.UI_Tap);
        GO_PopupConfirmBuy.SetActive(false);
    }

    public void UpdateUIFrame()
    {
        foreach (ItemSelectFrame item in itemSelectFrames)
        {
            item.UpdateUI();
        }
        // Loads from Resources the IMG_URL of the row whose ID equals idFrame. If no row matches,
        // FindIndex gives -1 and the array access throws.
        img_Frame.sprite = Resources.Load<Sprite>(Singleton<GameData>.Instance.csvFrameData[Array.FindIndex(Singleton<GameData>.Instance.csvFrameData, x => x.ID == idFrame)].IMG_URL);
    }
    public void UpdateUIAvatar()
    {
        foreach (ItemSelectAvatar item in itemSelectAvatars)
        {
            item.UpdateUI();
        }
        // Does the same lookup for idAvatar in the avatar table.
        img_Avatar.sprite = Resources.Load<Sprite>(Singleton<GameData>.Instance.cSVAvatarDatas[Array.FindIndex(Singleton<GameData>.Instance.cSVAvatarDatas, x => x.ID == idAvatar)].IMG_URL);
    }
    public void UpdateUI()
    {
        UpdateUIFrame();
        UpdateUIAvatar();
    }
}
