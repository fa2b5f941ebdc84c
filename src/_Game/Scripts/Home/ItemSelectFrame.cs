/*
 * One frame tile in the profile popup, with no ownership check. Clicking sets the popup's pending
 * frame id and refreshes the popup preview, and the tick shows when that id matches.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemSelectFrame : MonoBehaviour
{	
    [SerializeField] string m_id;
    [SerializeField] GameObject GO_Tick;
    [SerializeField] Image imgFrame;

    /// <summary>
    /// Init does not draw the tick, so UpdateUI must be called afterwards.
    /// </summary>
    public void Init(string id, string URLspr)
    {
        m_id = id;
        imgFrame.sprite = Resources.Load<Sprite>(URLspr);
    }

    public void UpdateUI()
    {
        GO_Tick.SetActive(HomeManager.Instance.popupProfile.idFrame == m_id);
    }

    public void Click()
    {
        Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.UI_Tap);

        HomeManager.Instance.popupProfile.idFrame = m_id;
        HomeManager.Instance.popupProfile.UpdateUIFrame();
        UpdateUI();
    }
}
