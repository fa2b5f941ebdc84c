using UnityEngine;
using UnityEngine.UI;
using TMPro;
/// <summary>
/// End-of-level goal icon. It loads the item sprite from Resources, and a remaining amount of zero
/// or less swaps the number for a tick: amount 3 shows "3", and amount 0 shows the tick.
/// </summary>
public class ItemTargetEndGame : MonoBehaviour
{
    public Image img;
    [SerializeField] private GameObject GO_Tick;
    [SerializeField] private TextMeshProUGUI txtAmount;
    public void Init(string id, int amount)
    {
        img.sprite = Resources.Load<Sprite>("Textures/Item/" + id);

        txtAmount.text = amount.ToString();
        if (amount <= 0)
        {
            txtAmount.gameObject.SetActive(false);
            GO_Tick.SetActive(true);
        }
        else
        {
            txtAmount.gameObject.SetActive(true);
            GO_Tick.SetActive(false);
        }
    }

}
