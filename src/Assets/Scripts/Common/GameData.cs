/*
 * Loads the game's static tables once, from CSV text assets into arrays of row classes, and holds
 * the session state that scenes hand to one another: the current level, chosen boosters and popup
 * flags. Awake keeps the first instance across scenes and fills every table before GetLevel reads
 * the save. GetLevel maps the saved level onto a row of the level table. Bonus and tutorial
 * sprites come from Resources, each with the level at which it shows.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Field names must equal the CSV header cells, since ReadCSV finds fields by name.
/// </summary>
[Serializable] public class CSVLevelData { public int Level; public string Theme; public int Difficulty; public string URLMap; public string URLLevel; public int Coin; }
[Serializable] public class CSVThemeData { public string ID; public string Name; public string URLPreview; }
[Serializable] public class CSVSkinHole { public string ID; public string Name; public int Price; public string URL_SpritePreview; public string URL_Prefab; }
[Serializable] public class CSVHoleData { public int ExpToUpSize; public float Scale; public float Speed; }
[Serializable] public class CSVAvatarData { public string ID; public string IMG_URL; public int PRICE; }
[Serializable] public class CSVFrameData { public string ID; public string IMG_URL; }
[Serializable] public class CSVQuestData { public string TextQuest; public int Amount; public string NameTypeQuest; }
[Serializable] public class CSVGift { public int StarChest; public int LevelChest; }
[Serializable] public class CSVProgress { public int Level; public int Amount; }

[Serializable]
public class ItemBonusData
{
    public Sprite spr;
    public int m_levelShow;
}

[Serializable]
public class SO_ItemBonus
{
    public List<ItemBonusData> itemBonusDatas = new List<ItemBonusData>();
}

public class GameData : Singleton<GameData>
{
    public CSVLevelData[] cSVLevelData;
    public CSVThemeData[] cSVThemeDatas;
    public CSVSkinHole[] cSVSkinHoles;
    public CSVHoleData[] cSVHoleDatas;
    public CSVAvatarData[] cSVAvatarDatas;
    public CSVFrameData[] csvFrameData;
    public CSVQuestData[] cSVQuestDatas;
    public CSVGift[] cSVGifts;
    public CSVProgress[] cSVProgress;

    // bonus kinds by the id that gifts, quests and the buy popup use: coin, flash, add time, upsize, indicator, magnet, freeze
    public SO_ItemBonus SO_ItemBonusData;
    // tutorials of the boosters upsize, magnet, indicator, freeze
    public SO_ItemBonus SO_Tutorial;

    public int m_currentLevel;
    public int m_levelPass;
    public int m_coinBonusLevel;
    public bool isWin;
    public string typePlay;
    public bool isSelectBooster_1;
    public bool isSelectBooster_2;
    public bool isShowIAP_BeginnerPack;
    public bool isShowIAP_RemoveAds;
    public bool isShowIAP_MegaPiggy;
    public bool isClickDailyReward;
    public bool isClickDailyActive;
    public bool isClickStarChest;
    public bool isClickLevelChest;

    private void Awake()
    {
        // A duplicate stops here, before reading any table.
        if (!KeepAcrossScenes()) return;
        cSVLevelData = ReadCSV<CSVLevelData>("LevelData");
        cSVThemeDatas = ReadCSV<CSVThemeData>("ThemeData");
        cSVSkinHoles = ReadCSV<CSVSkinHole>("SkinHole");
        cSVHoleDatas = ReadCSV<CSVHoleData>("HoleData");
        cSVAvatarDatas = ReadCSV<CSVAvatarData>("AvatarData");
        csvFrameData = ReadCSV<CSVFrameData>("FrameData");
        cSVQuestDatas = ReadCSV<CSVQuestData>("QuestData");
        cSVGifts = ReadCSV<CSVGift>("Gift");
        cSVProgress = ReadCSV<CSVProgress>("Progress");
        // Step 0 gives every bonus an m_levelShow of 0; the order sets the ids 0 to 6.
        SO_ItemBonusData = ItemBonus("Textures/Items/", 0, "Coin", "Flash", "AddTime", "UpSize", "Indicator", "Magnet", "Freeze");
        // Step 2 shows UpSize at level 2, Magnet at 4, Indicator at 6 and Freeze at 8.
        SO_Tutorial = ItemBonus("Textures/Tutorials/", 2, "UpSize", "Magnet", "Indicator", "Freeze");
        // This comes last because reading the save can start a new day, which draws quests from
        // cSVQuestDatas.
        GetLevel();
    }

    /// The level to play: the saved level, the last 20 levels of the table in a loop once it runs out.
    public void GetLevel()
    {
        int level = DataSaveManager.playerSaveData.m_level;
        int loopStart = cSVLevelData.Length - 20;
        // With 100 rows the loop starts at 80: level 99 stays 99, level 100 maps to 80 and level
        // 105 maps to 85.
        m_currentLevel = level < cSVLevelData.Length ? level : loopStart + (level - loopStart) % 20;
    }

    /// <summary>
    /// Returns the time left until date plus time minutes: negative once that moment has passed,
    /// and zero for an empty or unparsable date. Date 10:00, time 30 and now 10:10 give 20 minutes.
    /// </summary>
    public TimeSpan TimeUntilReset(string date, float time)
    {
        DateTime now = DateTime.Now;
        if (string.IsNullOrEmpty(date) || !DateTime.TryParse(date, out DateTime dateTime))
        {
            return TimeSpan.Zero;
        }
        return dateTime.AddMinutes(time) - now;
    }

    // levelStep > 0: the item i shows at level levelStep * (i + 1)
    private static SO_ItemBonus ItemBonus(string folder, int levelStep, params string[] names)
    {
        SO_ItemBonus so = new SO_ItemBonus();
        for (int i = 0; i < names.Length; i++)
        {
            so.itemBonusDatas.Add(new ItemBonusData { spr = Resources.Load<Sprite>(folder + names[i]), m_levelShow = levelStep * (i + 1) });
        }
        return so;
    }

    /// A table from Resources/Data/<name>.csv: a header row of field names, then one row per line.
    private static T[] ReadCSV<T>(string name) where T : new()
    {
        // Blank lines are dropped, and TrimEntries also strips a trailing '\r' from Windows line
        // ends.
        string[] lines = Resources.Load<TextAsset>("Data/" + name).text.Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        // Each header cell must name a public field of T; an unknown name gives null and makes
        // SetValue throw.
        FieldInfo[] fields = Array.ConvertAll(lines[0].Split(','), x => typeof(T).GetField(x));
        T[] rows = new T[lines.Length - 1];
        for (int i = 1; i < lines.Length; i++)
        {
            string[] cells = lines[i].Split(',');
            // The row is boxed as object so SetValue writes into this instance.
            object row = new T();
            for (int c = 0; c < fields.Length; c++)
            {
                // Cells are split on commas with no quoting, so a value cannot contain one; every
                // row needs at least as many cells as the header, and numbers use '.' as the
                // decimal point.
                fields[c].SetValue(row, Convert.ChangeType(cells[c], fields[c].FieldType, CultureInfo.InvariantCulture));
            }
            rows[i - 1] = (T)row;
        }
        return rows;
    }
}
