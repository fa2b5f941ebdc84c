using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Theme card. It loads the map image and name, and unlocks the card once the saved level reaches
/// levelUnlock; otherwise it shows the lock overlay.
/// </summary>
public class ItemTheme : MonoBehaviour
{
    public string IDTheme;
    [SerializeField] GameObject GO_Lock;
    [SerializeField] UnityEngine.UI.Image imgMap;
    [SerializeField] UnityEngine.UI.Image imgMapLock;
    [SerializeField] TextMeshProUGUI txtPercent;
    [SerializeField] TextMeshProUGUI txtNameMap;
    [SerializeField] TextMeshProUGUI txtLockText;
    public void Init(string id, int levelUnlock, int previousLevel, string URLspr, string nameMap)
    {
        IDTheme = id;
        // The label shows levelUnlock + 1, while the unlock test compares the saved level with
        // levelUnlock directly: levelUnlock 9 reads "Unlocks at level 10" and unlocks at saved
        // level 9.
        txtLockText.text = "Unlocks at level " + (levelUnlock + 1);
        imgMap.sprite = Resources.Load<Sprite>(URLspr);
        imgMapLock.sprite = imgMap.sprite;
        txtNameMap.text = nameMap;
        if (DataSaveManager.playerSaveData.m_level >= levelUnlock)
        {
            GO_Lock.SetActive(false);
        }
        else
        {
            GO_Lock.SetActive(true);
            // At or below previousLevel the progress text is hidden; otherwise txtPercent keeps
            // whatever state it already had.
            if(DataSaveManager.playerSaveData.m_level <= previousLevel || DataSaveManager.playerSaveData.m_level >= levelUnlock)
            {
                txtPercent.gameObject.SetActive(false);
            }
        }
    }
}
