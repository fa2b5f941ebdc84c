/*
 * One entry in the skin list. Init loads its picture from a Resources path and shows its price and
 * name, and UpdateUI switches between the buy and owned states and marks the selection. Click
 * stores this id as the skin screen's selection and hands the price and id to its buy button.
 * Clicking the entry that is already selected does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ItemSelectSkin : MonoBehaviour
{
    [SerializeField] public string m_id;
    [SerializeField] GameObject GO_Buy;
    [SerializeField] GameObject GO_Selected;
    [SerializeField] GameObject GO_Tick;
    [SerializeField] TextMeshProUGUI txtPrice;
    [SerializeField] TextMeshProUGUI txtName;
    [SerializeField] UnityEngine.UI.Image imgSkin;

    int m_price;

    public void Init(string id, string URLspr, string nameSkin, int price)
    {
        m_id = id;
        imgSkin.sprite = Resources.Load<Sprite>(URLspr);
        m_price = price;
        txtPrice.text = m_price.ToString();
        this.txtName.text = nameSkin;
    }
    public void UpdateUI(bool isActive, bool isSelected)
    {
        // Buy and tick are always opposite; the selected marker is independent of them.
        GO_Buy.SetActive(!isActive);
        GO_Tick.SetActive(isActive);
        GO_Selected.SetActive(isSelected);
    }

    public void Click()
    {
        SoundManager.Instance.PlaySoundOneShotButton(SoundType.UI_Tap);
        if (HomeManager.Instance.skinHoleContent.idSelect != m_id)
        {
            HomeManager.Instance.skinHoleContent.idSelect = m_id;
            HomeManager.Instance.skinHoleContent.UpdateButtonBuy(m_price, m_id);
        }
    }
}
