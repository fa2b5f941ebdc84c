/*
 * Pre-level popup that styles itself by the level's difficulty and shows the level number and
 * booster counts. The two booster toggles only flip flags on the shared GameData singleton, and
 * Play loads GamePlay behind the loading screen without reading them.
 */
using LORRIRIXFramework;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupStartLevel : Popup
{
    [SerializeField] private TMPro.TextMeshProUGUI txtLevel;
    [SerializeField] private TMPro.TextMeshProUGUI txtAmountFlash;
    [SerializeField] private TMPro.TextMeshProUGUI txtAmountAddTime;
    [SerializeField] private Button btnSelectFlash;
    [SerializeField] private Button btnSelectAddTime;

    [SerializeField] private GameObject GO_SelectedBooster_1;
    [SerializeField] private GameObject GO_SelectedBooster_2;

    [SerializeField] private Image imgPopup;
    [SerializeField] private Image imgButton;

    [SerializeField] private List<Sprite> sprsPopup;
    [SerializeField] private List<Sprite >sprsButton;

    public override void OnEnable()
    {
        base.OnEnable();
        // The sprites are picked by Difficulty in the cSVLevelData row for
        // GameData.m_currentLevel, so both lists need an entry for every difficulty used. The
        // label instead uses the saved m_level, shown one-based.
        imgPopup.sprite=sprsPopup[Singleton<GameData>.Instance.cSVLevelData[Singleton<GameData>.Instance.m_currentLevel].Difficulty];
        imgButton.sprite=sprsButton[Singleton<GameData>.Instance.cSVLevelData[Singleton<GameData>.Instance.m_currentLevel].Difficulty];
        txtLevel.text = "Level " +(DataSaveManager.playerSaveData.m_level+1).ToString();
        txtAmountAddTime.text = DataSaveManager.playerSaveData.m_addtime.ToString();
        txtAmountFlash.text = DataSaveManager.playerSaveData.m_flash.ToString();
        // A booster button is enabled only when at least one of that booster is owned.
        if (DataSaveManager.playerSaveData.m_addtime > 0)
        {
            btnSelectAddTime.interactable = true;
        }
        else
        {
            btnSelectAddTime.interactable = false;
        }
        if (DataSaveManager.playerSaveData.m_flash > 0)
        {
            btnSelectFlash.interactable = true;
        }
        else
        {
            btnSelectFlash.interactable = false;
        }
    }

    public void ChooseBooster_1()
    {
        Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.UI_Tap);
        // Flips the shared flag and the highlight mirrors it; the flag stays set after this popup
        // hides.
        Singleton<GameData>.Instance.isSelectBooster_1 = !Singleton<GameData>.Instance.isSelectBooster_1;
        GO_SelectedBooster_1.SetActive(Singleton<GameData>.Instance.isSelectBooster_1);
    }
    public void ChooseBooster_2()
    {
        Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.UI_Tap);
        Singleton<GameData>.Instance.isSelectBooster_2 = !Singleton<GameData>.Instance.isSelectBooster_2;
        GO_SelectedBooster_2.SetActive(Singleton<GameData>.Instance.isSelectBooster_2);
    }

    public void Play()
    {
        Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.UI_Tap);

        // OnHide runs inside the loading callback, so the popup stays up until the scene load is
        // requested.
        StartCoroutine(Singleton<CanvasLoading>.Instance.OpenLoadingGamePlay(()=> {
            GameManager.Instance.LoadScene("GamePlay");
            OnHide();
        }));
        

    }
    public void Close()
    {
        Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.UI_Tap);
        OnHide();
    }
}
