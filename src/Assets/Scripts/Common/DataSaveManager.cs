/*
 * Keeps the player's state in four serializable classes, each stored as its own JSON file and
 * reached through lazy static properties. The first property read calls Load, which reads all four
 * at once, fills defaults for a fresh profile, counts one session per run and rolls the daily data
 * over when the date changes. Callers change the returned objects in place, and a change reaches
 * disk only when the matching Save method runs. Starting a new day draws quests from GameData's
 * quest table, so that table must be loaded before the first read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class QuestTreasure
{
    public int idQuest;
    public bool isClaim;
    public int idItemBonus;
    public int amountItemBonus;
}

[Serializable]
public class PlayerSaveData
{
    public string nameUser = "Player";
    public int m_level;
    public int m_coin;
    public int m_life = 5;
    public bool isInfinityLife;
    public string m_dateInifinityLife = "";
    public string m_dateTimebonusLife = "";
    public int m_flash;
    public int m_addtime;
    public int m_booster_UpSize;
    public int m_booster_Indicator;
    public int m_booster_Magnet;
    public int m_booster_Freeze;
    public int m_starClaim;
    public int m_claimStarChest;
    public int m_claimLevelChest;
    public int m_claimProgressGift;
    public int m_levelPiggyPack;
    public int m_stepTutorial;
    public int m_timesLoseThisLevel;
    public int m_WatchAdsToPassLevel;
    public int m_sessionPlay;
    public bool isDiffFirstSession;
    public bool isBuyRemoveAds;
    public string idChosen_avatar;
    public string idChosen_frame;
    public string idChosen_skinhole;
    public List<string> listIdAvatar;
    public List<string> listIdSkinHole;
}

[Serializable]
public class DailyRewardSaveData
{
    public string LastLoginDate = "";
    public string LastClaimDate = "";
    public int CurrentClaimed;
    public bool isShowDailyReward;
    public bool isClaimInfinityLive;
    public int m_claimCoinFreeToday;
    public string Today_TimeOnline = "";
    public int Today_Claim_TimeOnline;
    public int Today_Claim_TreasureQuest;
    public int Today_Claim_LuckyTreasure;
    public int Today_Win;
    public int Today_UseAddTime;
    public int Today_UseFlash;
    public int Today_UseBooster_UpSize;
    public int Today_UseBooster_Indicator;
    public int Today_UseBooster_Magnet;
    public int Today_UseBooster_Freeze;
    public int Today_WatchAds;
    public List<QuestTreasure> ListToday_QuestTreasure;
}

[Serializable]
public class ShopSaveData
{
    public bool isBuyBeginnerPack;
    public bool isBuyRemoveAds;
    public bool isBuyHoleSkin;
}

[Serializable]
public class ConfigSetting
{
    public bool isOnSound = true;
    public bool isOnMusic = true;
    public bool isVibrate = true;
}

/// The player's saves: one JSON file per kind in Application.persistentDataPath, read on first use.
public static class DataSaveManager
{
    private static PlayerSaveData m_playerSaveData;
    private static DailyRewardSaveData m_dailyRewardSaveData;
    private static ShopSaveData m_shopSaveData;
    private static ConfigSetting m_configSetting;
    /// <summary>
    /// This flag is static for the whole run, so a second Load in the same run does not count
    /// another session.
    /// </summary>
    private static bool isSessionCounted;

    /// <summary>
    /// Reading any property before Load fills all four; a later Load call replaces all four objects
    /// and drops changes not yet saved.
    /// </summary>
    public static PlayerSaveData playerSaveData { get { if (m_playerSaveData == null) Load(); return m_playerSaveData; } }
    public static DailyRewardSaveData dailyRewardSaveData { get { if (m_dailyRewardSaveData == null) Load(); return m_dailyRewardSaveData; } }
    public static ShopSaveData shopSaveData { get { if (m_shopSaveData == null) Load(); return m_shopSaveData; } }
    public static ConfigSetting configSetting { get { if (m_configSetting == null) Load(); return m_configSetting; } }

    /// Reads every save from disk (a new player's defaults where a file is missing) and starts a new day if the date changed.
    public static void Load()
    {
        // A missing file reads as null and is replaced by a new object with its field defaults,
        // such as five lives.
        m_playerSaveData = Read<PlayerSaveData>("PlayerData") ?? new PlayerSaveData();
        m_dailyRewardSaveData = Read<DailyRewardSaveData>("DailyRewardData") ?? new DailyRewardSaveData();
        m_shopSaveData = Read<ShopSaveData>("ShopData") ?? new ShopSaveData();
        m_configSetting = Read<ConfigSetting>("ConfigSetting") ?? new ConfigSetting();

        // An empty or absent avatar list marks a fresh profile: it chooses avatar, frame and skin
        // "1" and owns avatar and skin "1".
        if (m_playerSaveData.listIdAvatar == null || m_playerSaveData.listIdAvatar.Count == 0)
        {
            m_playerSaveData.idChosen_avatar = "1";
            m_playerSaveData.idChosen_frame = "1";
            m_playerSaveData.idChosen_skinhole = "1";
            m_playerSaveData.listIdAvatar = new List<string> { "1" };
            m_playerSaveData.listIdSkinHole = new List<string> { "1" };
        }
        if (!isSessionCounted)
        {
            isSessionCounted = true;
            m_playerSaveData.m_sessionPlay++;
        }
        // Saved at once so the session count and any fresh-profile defaults reach disk.
        SavePlayerData();

        // This is the local date as text; a new day starts whenever it differs from the stored
        // date, backwards too, or when no quest list was saved.
        string today = DateTime.Now.ToString("yyyy-MM-dd");
        if (m_dailyRewardSaveData.LastLoginDate != today || m_dailyRewardSaveData.ListToday_QuestTreasure == null)
        {
            StartNewDay(m_dailyRewardSaveData);
            m_dailyRewardSaveData.LastLoginDate = today;
            SaveDailyRewardData();
        }
    }

    /// <summary>
    /// Resets only the per-day counters and flags; LastClaimDate and CurrentClaimed are left alone,
    /// so daily-reward progress carries over.
    /// </summary>
    private static void StartNewDay(DailyRewardSaveData data)
    {
        data.isShowDailyReward = false;
        data.isClaimInfinityLive = false;
        data.m_claimCoinFreeToday = 0;
        data.Today_TimeOnline = DateTime.Now.ToString();
        data.Today_Claim_TimeOnline = 0;
        data.Today_Claim_TreasureQuest = 0;
        data.Today_Claim_LuckyTreasure = 0;
        data.Today_Win = 0;
        data.Today_UseAddTime = 0;
        data.Today_UseFlash = 0;
        data.Today_UseBooster_UpSize = 0;
        data.Today_UseBooster_Indicator = 0;
        data.Today_UseBooster_Magnet = 0;
        data.Today_UseBooster_Freeze = 0;
        data.Today_WatchAds = 0;

        // 3 noon quests then 3 night quests: the log-in quest (rows 0 and 1 of the quest table) and two other different ones
        int countOther = Singleton<GameData>.Instance.cSVQuestDatas.Length - 2;
        data.ListToday_QuestTreasure = new List<QuestTreasure>();
        int idOther = 0;
        // countOther counts the rows other than the two log-in rows, so the table needs at least
        // three rows, since the modulo by countOther fails at zero.
        for (int i = 0; i < 6; i++)
        {
            QuestTreasure quest = new QuestTreasure();
            // At i = 1 and 4 a fresh index is drawn; at i = 2 and 5 a step of 1 to countOther − 1
            // is added modulo countOther, so it never equals the previous pick. With countOther 5:
            // 3, then (3 + 4) % 5 = 2, giving quests 5 and 4.
            idOther = i % 3 == 1 ? Random.Range(0, countOther) : (idOther + Random.Range(1, countOther)) % countOther;
            // i / 3 gives row 0 at i = 0 and row 1 at i = 3; the other picks add 2 to step past
            // those rows.
            quest.idQuest = i % 3 == 0 ? i / 3 : 2 + idOther;
            // There are seven bonus kinds, 0 to 6, as in GameData's bonus list; coin (0) gives 50
            // to 200 in steps of ten, and the others give 1 or 2.
            quest.idItemBonus = Random.Range(0, 7);
            quest.amountItemBonus = quest.idItemBonus == 0 ? Random.Range(5, 21) * 10 : Random.Range(1, 3);
            data.ListToday_QuestTreasure.Add(quest);
        }
    }

    /// <summary>
    /// Each save writes the whole object; before any Load the field is null and nothing is written.
    /// </summary>
    public static void SavePlayerData() { Write("PlayerData", m_playerSaveData); }
    public static void SaveDailyRewardData() { Write("DailyRewardData", m_dailyRewardSaveData); }
    public static void SaveShopData() { Write("ShopData", m_shopSaveData); }
    public static void SaveConfigSetting() { Write("ConfigSetting", m_configSetting); }

    private static string PathOf(string name)
    {
        return Path.Combine(Application.persistentDataPath, name + ".json");
    }

    private static T Read<T>(string name) where T : class
    {
        string path = PathOf(name);
        return File.Exists(path) ? JsonUtility.FromJson<T>(File.ReadAllText(path)) : null;
    }

    private static void Write(string name, object data)
    {
        if (data == null) return;
        // Creating a directory that already exists does nothing.
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(PathOf(name), JsonUtility.ToJson(data));
    }
}
