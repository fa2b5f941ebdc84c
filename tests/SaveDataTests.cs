/*
 * Checks `DataSaveManager` saving and reloading against a fresh temporary directory for each test
 * instance, named through PROGRAM_SAVE_DIR before `Engine.Reset` and `Load`. `Dispose` resets the
 * engine, clears the variable and deletes the directory. The "Game" collection keeps xUnit from
 * running these in parallel with other classes in that collection, since the variable and the
 * manager's static data are process-wide.
 */
using System;
using System.IO;
using Xunit;

namespace Tests
{
    [Collection("Game")]
    public class SaveDataTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance per test, and the hyphen-free GUID gives each one its own
        /// directory.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "save-" + Guid.NewGuid().ToString("N"));

        public SaveDataTests()
        {
            // Set before `Reset` and `Load`, so loading reads the empty directory and starts from
            // defaults.
            Environment.SetEnvironmentVariable("PROGRAM_SAVE_DIR", dir);
            UnityEngine.Engine.Reset();
            DataSaveManager.Load();
        }

        public void Dispose()
        {
            UnityEngine.Engine.Reset();
            Environment.SetEnvironmentVariable("PROGRAM_SAVE_DIR", null);
            // The directory may never have been created if nothing was saved.
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
        }

        [Fact]
        public void NewPlayerStartsWithDefaultsAndSavesSurviveAReload()
        {
            var player = DataSaveManager.playerSaveData;
            Assert.Equal(5, player.m_life);
            Assert.Contains(player.idChosen_avatar, player.listIdAvatar);
            Assert.Contains(player.idChosen_skinhole, player.listIdSkinHole);
            Assert.True(DataSaveManager.configSetting.isOnSound && DataSaveManager.configSetting.isOnMusic && DataSaveManager.configSetting.isVibrate);
            int sessions = player.m_sessionPlay;

            player.m_coin = 1234;
            player.listIdSkinHole.Add("3");
            // Each kind of data has its own save call; the reload below must bring back all four.
            DataSaveManager.SavePlayerData();
            DataSaveManager.configSetting.isOnMusic = false;
            DataSaveManager.SaveConfigSetting();
            DataSaveManager.shopSaveData.isBuyRemoveAds = true;
            DataSaveManager.SaveShopData();
            DataSaveManager.dailyRewardSaveData.Today_Win = 2;
            DataSaveManager.SaveDailyRewardData();

            DataSaveManager.Load();
            // `Load` replaces the objects rather than refilling them.
            Assert.NotSame(player, DataSaveManager.playerSaveData);
            Assert.Equal(1234, DataSaveManager.playerSaveData.m_coin);
            // The default skin list is just "1", plus the added "3".
            Assert.Equal(new[] { "1", "3" }, DataSaveManager.playerSaveData.listIdSkinHole);
            Assert.Equal(sessions, DataSaveManager.playerSaveData.m_sessionPlay);
            Assert.False(DataSaveManager.configSetting.isOnMusic);
            Assert.True(DataSaveManager.shopSaveData.isBuyRemoveAds);
            Assert.Equal(2, DataSaveManager.dailyRewardSaveData.Today_Win);
            Assert.Equal(6, DataSaveManager.dailyRewardSaveData.ListToday_QuestTreasure.Count);
        }

        [Fact]
        public void ANewDayStartsAfresh()
        {
            var daily = DataSaveManager.dailyRewardSaveData;
            // Yesterday's date makes `Load` treat this as a new day.
            daily.LastLoginDate = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd");
            daily.Today_Win = 3;
            daily.Today_UseFlash = 2;
            daily.Today_Claim_LuckyTreasure = 5;
            daily.m_claimCoinFreeToday = 1;
            daily.isShowDailyReward = true;
            daily.Today_TimeOnline = DateTime.Now.AddDays(-1).ToString();
            daily.CurrentClaimed = 4;
            daily.ListToday_QuestTreasure.ForEach(q => q.isClaim = true);
            DataSaveManager.SaveDailyRewardData();
            DataSaveManager.playerSaveData.m_coin = 77;
            DataSaveManager.SavePlayerData();

            DataSaveManager.Load();
            daily = DataSaveManager.dailyRewardSaveData;
            Assert.Equal(DateTime.Now.ToString("yyyy-MM-dd"), daily.LastLoginDate);
            // Daily counters reset to zero, but `CurrentClaimed` and coins carry over.
            Assert.Equal(0, daily.Today_Win + daily.Today_UseFlash + daily.Today_Claim_LuckyTreasure + daily.m_claimCoinFreeToday);
            Assert.False(daily.isShowDailyReward);
            Assert.True(DateTime.Now - DateTime.Parse(daily.Today_TimeOnline) < TimeSpan.FromMinutes(1));
            Assert.Equal(4, daily.CurrentClaimed);
            Assert.Equal(77, DataSaveManager.playerSaveData.m_coin);

            var quests = daily.ListToday_QuestTreasure;
            Assert.Equal(6, quests.Count);
            Assert.All(quests, q => Assert.False(q.isClaim));
            // `InRange` is inclusive, so bonus ids run from 0 to 6.
            Assert.All(quests, q => Assert.InRange(q.idItemBonus, 0, 6));
            Assert.All(quests, q => Assert.True(q.amountItemBonus > 0));
            var table = GameData.Instance.cSVQuestDatas;
            Assert.All(quests, q => Assert.NotEqual("Ads", table[q.idQuest].NameTypeQuest));
            // Slot 0 always holds quest 0 and slot 3 quest 1; slots 1 and 2 must differ.
            Assert.Equal(0, quests[0].idQuest);
            Assert.Equal(1, quests[3].idQuest);
            Assert.NotEqual(quests[1].idQuest, quests[2].idQuest);
        }

        [Fact]
        public void GetLevelFollowsTheSavedLevelAfterAWin()
        {
            var data = GameData.Instance;
            Assert.True(data.cSVLevelData.Length >= 12);
            Assert.Equal(0, data.m_currentLevel);

            // Forty wins run past the level table. With 12 rows, wins 1–11 map straight to levels
            // 1–11; after that, any level from 1 to 11 is allowed.
            for (int level = 1; level <= 40; level++)
            {
                DataSaveManager.playerSaveData.m_level += 1; // what PopupWin does on a win
                data.m_levelPass += 1;
                data.GetLevel();
                Assert.InRange(data.m_currentLevel, 1, data.cSVLevelData.Length - 1);
                if (level < data.cSVLevelData.Length) Assert.Equal(level, data.m_currentLevel);
                // `m_currentLevel` is 1-based, so the row before it holds the current level's coin
                // reward.
                Assert.True(data.cSVLevelData[data.m_currentLevel - 1].Coin > 0);
            }
        }
    }
}
