/*
 * Shows one reward inside a gift and pays it out. Init rolls the quantity from the item id and the
 * gift level. ClaimItem scales it by a multiplier and adds it to the matching saved counter.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ItemGift : MonoBehaviour
{
    [SerializeField] private Image imgGift;
    [SerializeField] private TextMeshProUGUI txtAmount;

    int m_amount;
    int m_id;

    public void Init(int id, Sprite spr,int levelGift)
    {
        m_id = id;
        if (id == 0)
        {
            switch (levelGift)
            {
                case 1:
                    // Random.Range with ints excludes the upper bound, so level 1 gives 50–109
                    // coins, level 2 gives 100–299 and level 3 gives 300–1000. A level outside 1–3
                    // leaves m_amount as it was, which is 0 on a fresh item.
                    m_amount = Random.Range(50, 110);
                    break;
                case 2:
                    m_amount = Random.Range(100, 300);
                    break;
                case 3:
                    m_amount = Random.Range(300, 1001);
                    break;
            }
        }
        else
        {
            // Items other than coins get fixed counts of 1, 2 or 4, by level.
            switch (levelGift)
            {
                case 1:
                    m_amount = 1; 
                    break;
                case 2:
                    m_amount = 2; 
                    break;
                case 3:
                    m_amount = 4; 
                    break;
            }
        }
        imgGift.sprite = spr;
        txtAmount.text = "x" + m_amount;
    }

    public void ClaimItem(int multiplier)
    {
        // The multiplier changes the stored amount, so a second call compounds: 2 with multiplier
        // 2 becomes 4, then 8. The shown text is not updated.
        m_amount *= multiplier;

        // Id 0 is coins, 1 flash, 2 add time and 3 to 6 the four boosters. Any other id adds
        // nothing, but the data is still saved.
        switch (m_id)
        {
            case 0:
                DataSaveManager.playerSaveData.m_coin += m_amount;
                break;
            case 1:
                DataSaveManager.playerSaveData.m_flash += m_amount;
                break;
            case 2:
                DataSaveManager.playerSaveData.m_addtime += m_amount;
                break;
            case 3:
                DataSaveManager.playerSaveData.m_booster_UpSize += m_amount;
                break;
            case 4:
                DataSaveManager.playerSaveData.m_booster_Indicator += m_amount;
                break;
            case 5:
                DataSaveManager.playerSaveData.m_booster_Magnet += m_amount;
                break;
            case 6:
                DataSaveManager.playerSaveData.m_booster_Freeze += m_amount;
                break;
        }
        DataSaveManager.SavePlayerData();
    }
}
