/*
 * Skin picker panel: on first enable it spawns one ItemSelectSkin per skin in GameData from the
 * object pool. It then keeps the ID and price of the skin being viewed and shows a select, buy or
 * selected state for it. UpdateButtonBuy changes the viewed skin, Click selects or buys it through
 * playerSaveData, and UpdateUI redraws the button, every list item and the preview from that
 * shared state.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SkinHoleContent : MonoBehaviour
{
    [SerializeField] private Image imgHolePreview;
    [SerializeField] private GameObject prefabItemSelectSkin;
    [SerializeField] private Transform tfParentListSkin;
    [SerializeField] private GameObject GO_Selected;
    [SerializeField] private GameObject GO_Buy;
    [SerializeField] private GameObject GO_Select;
    [SerializeField] private GameObject GO_Button;
    [SerializeField] private Sprite sprAvailable;
    [SerializeField] private Sprite sprUnAvailable;
    [SerializeField] private TextMeshProUGUI txtPrice;
    [SerializeField] private TextMeshProUGUI txtCoin;
    /// <summary>
    /// Price and ID of the skin being viewed; m_price stays 0 until UpdateButtonBuy is first
    /// called.
    /// </summary>
    private int m_price;
    private string m_id;
    public string idSelect;
    public List<ItemSelectSkin> itemSelectSkins = new List<ItemSelectSkin>();
    private void OnEnable()
    {
        txtCoin.text = DataSaveManager.playerSaveData.m_coin.ToString();
        // The list is built only while it holds fewer items than the skin table; after the first
        // build, Count equals the table length, so later enables only refresh the UI.
        if (itemSelectSkins.Count < Singleton<GameData>.Instance.cSVSkinHoles.Length)
        {
            for (int i = 0; i < Singleton<GameData>.Instance.cSVSkinHoles.Length; i++)
            {
                var item = ObjectPoolingManager.Instance.SpawnPooling(prefabItemSelectSkin.name, this.transform.position).GetComponent<ItemSelectSkin>();
                item.Init(Singleton<GameData>.Instance.cSVSkinHoles[i].ID, Singleton<GameData>.Instance.cSVSkinHoles[i].URL_SpritePreview, Singleton<GameData>.Instance.cSVSkinHoles[i].Name, Singleton<GameData>.Instance.cSVSkinHoles[i].Price);
                item.transform.SetParent(tfParentListSkin);
                item.transform.localScale = Vector3.one;
                item.transform.localPosition = Vector3.zero;
                itemSelectSkins.Add(item);
            }
            // The viewed skin is set to the chosen one only on that first build; later enables
            // keep the skin that was viewed last.
            m_id = DataSaveManager.playerSaveData.idChosen_skinhole;
        }
        UpdateUI();
    }

    public void OpenShop()
    {
        Singleton<HomeManager>.Instance.SelectTab_Shop();
    }
    public void UpdateButtonBuy(int price, string id)
    {
        m_id = id;
        m_price = price;
        UpdateUI();
    }
    public void Click()
    {
        // An owned skin is simply selected; an unowned one is bought when m_coin is at least
        // m_price, and buying it also selects it.
        if (DataSaveManager.playerSaveData.listIdSkinHole.Contains(m_id))
        {
            //chon skin hole
            DataSaveManager.playerSaveData.idChosen_skinhole = m_id;
            DataSaveManager.SavePlayerData();
        }
        else
        {
            //mua skin hole
            if (DataSaveManager.playerSaveData.m_coin >= m_price)
            {
                DataSaveManager.playerSaveData.listIdSkinHole.Add(m_id);
                DataSaveManager.playerSaveData.idChosen_skinhole = m_id;
                // For example, 500 coins and a price of 300 leave 200; with only 200 coins the
                // popup opens and nothing changes.
                DataSaveManager.playerSaveData.m_coin -= m_price;
                DataSaveManager.SavePlayerData();
                txtCoin.text = DataSaveManager.playerSaveData.m_coin.ToString();
                Singleton<CoinManager>.Instance.UpdateUICoin();
            }
            else
            {
                Singleton<HomeManager>.Instance.popupNotEnoughCoin.gameObject.SetActive(true);
            }
        }
        UpdateUI();
    }
    /// <summary>
    /// Shows exactly one of the three states: Selected with the button disabled when the viewed
    /// skin is the chosen one, otherwise Select if it is owned, otherwise Buy with the price.
    /// </summary>
    public void UpdateUI()
    {
        GO_Selected.SetActive(false);
        GO_Buy.SetActive(false);
        GO_Select.SetActive(false);
        bool isSelected = false;
        if (DataSaveManager.playerSaveData.idChosen_skinhole == m_id)
        {
            isSelected = true;
        }
        if (isSelected)
        {
            GO_Button.GetComponent<Image>().sprite = sprUnAvailable;
            GO_Button.GetComponent<Button>().interactable = false;
            GO_Selected.SetActive(true);
        }
        else
        {
            GO_Button.GetComponent<Image>().sprite = sprAvailable;
            GO_Button.GetComponent<Button>().interactable = true;
            if (DataSaveManager.playerSaveData.listIdSkinHole.Contains(m_id))
            {
                GO_Select.SetActive(true);
            }
            else
            {
                GO_Buy.SetActive(true);
                txtPrice.text = m_price.ToString();
            }
        }
        foreach (var item in itemSelectSkins)
        {
            // Each list item is told whether it is owned and whether it is the one being viewed.
            item.UpdateUI(DataSaveManager.playerSaveData.listIdSkinHole.Contains(item.m_id), m_id == item.m_id);
        }
        // The preview is looked up by m_id in the skin table, so m_id must match one of its IDs.
        imgHolePreview.sprite = Resources.Load<Sprite>(Singleton<GameData>.Instance.cSVSkinHoles[System.Array.FindIndex(Singleton<GameData>.Instance.cSVSkinHoles, x => x.ID == m_id)].URL_SpritePreview);
    }
}
