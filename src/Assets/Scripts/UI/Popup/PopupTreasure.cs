/*
 * Drives a tabbed treasure popup: three menu items each open one of three content panels, a row of
 * quest items is filled from today's saved treasure quests, and the coin label mirrors the saved
 * coin total. Start wires the tabs and fills the quests and coins once. Each tab switch clears
 * every menu item and hides every panel before it shows its own.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using SolroLio;
using TMPro;

public class PopupTreasure : Popup
{
    [SerializeField] private List<ItemSelectMenuTreasure> listItemSelectMenu = new List<ItemSelectMenuTreasure>();

    [SerializeField] private ContentTreasureHunt contentTreasureHunt;
    [SerializeField] private ContentNoonActive contentNoonActive;
    [SerializeField] private ContentNightActive contentNightActive;

    [SerializeField] private TextMeshProUGUI txtCoin;

    public List<ItemQuestActive> itemQuestActives = new List<ItemQuestActive>();

    private void Start()
    {
        // Needs at least three menu items, and their order decides which tab opens which panel.
        listItemSelectMenu[0].Init(OpenContentTreasure);
        listItemSelectMenu[1].Init(OpenContentNoonActive);
        listItemSelectMenu[2].Init(OpenContentNightActive);
        InitItemQuest();
        UpdateUICoin();
    }

    private void UnSelectAllContent()
    {
        foreach (var select in listItemSelectMenu)
        {
            select.UnSelect();
        }
        contentTreasureHunt.gameObject.SetActive(false);
        contentNoonActive.gameObject.SetActive(false);
        contentNightActive.gameObject.SetActive(false);
    }

    #region ItemQuest
    public void InitItemQuest()
    {
        // Quest slot i reads entry i of today's saved quest list, so that list must be at least as
        // long as itemQuestActives.
        for (int i = 0; i < itemQuestActives.Count; i++)
        {
            bool isLock = false;
            // Slots 0 to 2 are open; slot 3 onward is passed as locked.
            if (i > 2)
            {
                isLock = true;
            }
            itemQuestActives[i].Init(DataSaveManager.dailyRewardSaveData.ListToday_QuestTreasure[i].idQuest, i, isLock);
        }
    }
    #endregion

    #region Open Content
    public void OpenContentTreasure()
    {
        Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.UI_Tap);
        // Clearing first leaves exactly one panel showing after the switch.
        UnSelectAllContent();
        contentTreasureHunt.gameObject.SetActive(true);
    }

    public void OpenContentNoonActive()
    {
        Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.UI_Tap);
        UnSelectAllContent();
        contentNoonActive.gameObject.SetActive(true);
    }

    public void OpenContentNightActive()
    {
        Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.UI_Tap);
        UnSelectAllContent();
        contentNightActive.gameObject.SetActive(true);
    }
    #endregion

    public void UpdateUICoin()
    {
        txtCoin.text = DataSaveManager.playerSaveData.m_coin.ToString();
    }

    public void OnClose()
    {
        Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.UI_Tap);
        OnHide();
    }
}
