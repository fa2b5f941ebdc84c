/*
 * Drives the Home scene end to end: each test writes the wanted values into DataSaveManager's
 * player and daily-reward data, starts the scene, sends typed commands through the base class's
 * Play and checks the returned screen text, the save fields and, after DataSaveManager.Load, what
 * reached disk. Helpers read private component fields through Kit.Get and find scene objects with
 * FindObjectsOfType. Log messages are gathered into a list from construction on, so tests can
 * assert on audio and billing lines. The handler is removed before the base Dispose resets the
 * engine and deletes the save folder. Every test ends with NoErrors.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    // The home screen's jobs, played through the example's Home scene.
    public class HomeTests : Game
    {
        /// <summary>
        /// Every message logged since this test object was built, in order; a test clears it to see
        /// only what a later step logs.
        /// </summary>
        readonly List<string> log = new List<string>();
        /// <summary>
        /// Kept in a field so Dispose removes this same delegate; a second lambda would be a
        /// different delegate and would not unsubscribe.
        /// </summary>
        readonly Application.LogCallback onLog;

        /// <summary>
        /// Runs after the base constructor has pointed saving at a fresh temp folder and reset the
        /// engine, so logging from scene start onward is captured.
        /// </summary>
        public HomeTests()
        {
            onLog = (text, stack, type) => log.Add(text);
            Application.logMessageReceived += onLog;
        }

        /// <summary>
        /// Unsubscribes first because the event is static: otherwise later tests would keep
        /// appending to this instance's list. The base class then resets the engine and removes the
        /// save folder.
        /// </summary>
        public override void Dispose()
        {
            Application.logMessageReceived -= onLog;
            base.Dispose();
        }

        /// <summary>
        /// Shortcuts to live state: the daily-reward save, the scene's HomeManager, all loaded
        /// objects of a type, and the active scene's name.
        /// </summary>
        static DailyRewardSaveData Daily => DataSaveManager.dailyRewardSaveData;
        static HomeManager Home => HomeManager.Instance;
        static T[] All<T>() where T : Object => Object.FindObjectsOfType<T>();
        static string Scene => SceneManager.GetActiveScene().name;
        /// <summary>
        /// Reads a Button held in a component's private field of that name and reports whether it
        /// can be clicked.
        /// </summary>
        static bool Interactable(Component c, string button) => ((Button)Kit.Get(c, button)).interactable;
        /// <summary>
        /// Counts literal occurrences; Regex.Escape keeps characters such as brackets or dots in
        /// the text from acting as pattern syntax.
        /// </summary>
        static int Count(string screen, string text) => Regex.Matches(screen, Regex.Escape(text)).Count;
        /// <summary>
        /// Collects, in screen order, the first word after each "name: ", e.g. "txtName" on the
        /// skin tab gives Classic, Lava, Ocean, Galaxy; \w+ stops at a space, so a two-word value
        /// yields only its first word.
        /// </summary>
        static string[] Values(string screen, string name) => Regex.Matches(screen, name + ": (\\w+)").Select(m => m.Groups[1].Value).ToArray();
        // coins and the six boosters, in the gifts' order
        static int[] Stock => new[] { Player.m_coin, Player.m_flash, Player.m_addtime, Player.m_booster_UpSize,
            Player.m_booster_Indicator, Player.m_booster_Magnet, Player.m_booster_Freeze };

        /// <summary>
        /// Fails on the first listed text missing from the screen; texts after it are not checked.
        /// </summary>
        static void Shows(string screen, params string[] texts) { foreach (var t in texts) Assert.Contains(t, screen); }
        /// <summary>
        /// Fails on the first listed text still present on the screen.
        /// </summary>
        static void Hides(string screen, params string[] texts) { foreach (var t in texts) Assert.DoesNotContain(t, screen); }

        // Home for a player past the first launch, in the first session (no offer pops up).
        string StartHome(string commands = "wait 0.3")
        {
            (Player.m_sessionPlay, Player.isDiffFirstSession) = (1, true);
            // The session values are set before this, so the scene starts from them.
            Start("Home");
            // The screen returned is the one after the commands, by default a 0.3 s wait.
            return Play(commands);
        }

        // The open gift popup's gifts (kind, amount); claiming them adds that many times each to the stock.
        static (int id, int amount)[] Gifts() => All<ItemGift>().Select(g => ((int)Kit.Get(g, "m_id"), (int)Kit.Get(g, "m_amount"))).ToArray();

        /// <summary>
        /// Adds each gift's amount times the multiplier to the stock taken before the claim, using
        /// the gift id as the index into Stock's order, then compares with the stock now. Example:
        /// gifts (0,100) and (2,1) claimed twice from {10,0,0,0,0,0,0} expect {210,0,2,0,0,0,0}.
        /// before is changed in place, and two gifts with one id both add to that slot.
        /// </summary>
        static void AssertGiven((int id, int amount)[] gifts, int[] before, int times)
        {
            foreach (var (id, amount) in gifts) before[id] += amount * times;
            Assert.Equal(before, Stock);
        }

        [Fact]
        public void FirstLaunchPlaysTheFirstLevelAndAWinBringsTheLevelsCoinsHome()
        {
            // Unlike StartHome, only the session count is set and isDiffFirstSession stays as
            // loaded; with no click Home shows Level 1, then the loading panel, then switches to
            // GamePlay by 3.2 s, and the flag is true afterwards.
            Player.m_sessionPlay = 1;
            Start("Home");
            Shows(Play("wait 0.3"), "txtLevel: Level 1");
            Shows(Play("wait 1.8"), "[PanelLoadingGamePlay]");
            Play("wait 1.1");
            Assert.Equal(("GamePlay", true), (Scene, Player.isDiffFirstSession));

            // a win at the second level: home, the level's coins counted, and the day's daily reward
            Player.m_level = 1;
            // WinGame is called directly rather than played out; the commands then go through the
            // win popup's Continue back to Home.
            Play("click GameController.WinGame\nwait 3\nclick PopupWin.Continue\nwait 1.1");
            Assert.Equal("Home", Scene);
            // Coins still read 0 at 1.1 s and 60 two seconds later, so the level's coins arrive
            // only after a delay; Level 3 shows because m_level 1 is shown as Level 2 and the win
            // moved it on.
            Shows(Play("wait 1.1"), "Coins: 0");
            Shows(Play("wait 2"), "Coins: 60", "txtLevel: Level 3", "[popupDailyReward]");
            // The save holds the 60, not only the counter on screen.
            Assert.Equal(60, Player.m_coin);
            NoErrors();
        }

        [Fact]
        public void TabsSwitchTheContentAndHighlightTheirButton()
        {
            StartHome();
            // taps and panels share indices with Home.itemSelectTabMenus; the visit order 0, 1, 3,
            // 4, 2, 2 ends by pressing Home twice, so re-selecting the current tab is covered too.
            string[] taps = { "Shop", "Skin", "Home", "Theme", "Achievement" };
            string[] panels = { "[ShopPanel]", "[SkinsPanel]", "[HomePanel]", "[ThemesPanel]", "[AchievementsPanel]" };
            foreach (int i in new[] { 0, 1, 3, 4, 2, 2 })
            {
                var screen = Play($"click HomeManager.SelectTab_{taps[i]}\nwait 0.3");
                for (int j = 0; j < 5; j++)
                {
                    // For each tap exactly the chosen tab shows its panel and background, and its
                    // button is the only one not interactable.
                    Assert.Equal(i == j, screen.Contains(panels[j]));
                    Assert.Equal(i == j, ((Image)Kit.Get(Home.itemSelectTabMenus[j], "imgBG")).enabled);
                    Assert.Equal(i != j, Interactable(Home.itemSelectTabMenus[j], "btnSelect"));
                }
            }
            // After the last tap the Home content, index 2 of listContent, is left at anchored x
            // 0.
            Assert.Equal(0f, Home.listContent[2].GetComponent<RectTransform>().anchoredPosition.x);
            NoErrors();
        }

        [Fact]
        public void LivesComeBackRefillAndInfinityLifeCountsDown()
        {
            (Player.m_life, Player.m_coin, Player.m_dateTimebonusLife) = (2, 1500, DateTime.Now.AddMinutes(-65).ToString());
            // Two lives with the bonus clock 65 minutes back: at one life per 30 minutes that
            // gives two more (2 → 4), and the 5 minutes left over leave about 25:00 to wait.
            var screen = StartHome();
            Shows(screen, "txtAmountLife: 4");
            Assert.Matches("txtTimeLife: (24:5\\d|25:00)", screen); // the 5 minutes past the second life count toward the next
            (Player.m_life, Player.m_dateTimebonusLife) = (1, DateTime.Now.AddHours(-5).ToString());
            // Five hours back is far more than enough: the count stops at 5 and the timer reads
            // Full.
            Shows(Play("wait 0.1"), "txtAmountLife: 5", "txtTimeLife: Full");
            (Player.m_life, Player.m_dateTimebonusLife) = (3, ""); // no wait running: it starts
            // The fresh wait reads 29:5x or 30:00, allowing for the 0.1 s wait and a second
            // boundary; this is the 30-minute period used above.
            Assert.Matches("txtTimeLife: (29:5\\d|30:00)", Play("wait 0.1"));

            // no lives: Play opens the refill; too few coins keep the buy button off; a video gives 5
            Player.m_life = 0;
            // At 0 lives Play opens the refill popup; 1500 coins are too few for the coin refill,
            // which costs 2000 further down.
            Shows(Play("click HomeContent.Play\nwait 0.4\nclick PopupRefillLive.BuyByCoin"), "GO_Buy_Disable: Not enough coins");
            // Neither lives nor coins change on the refused buy.
            Assert.Equal((0, 1500), (Player.m_life, Player.m_coin));
            // The video refill needs no coins: lives go to 5 and the popup closes.
            screen = Play("click PopupRefillLive.BuyByAds\nwait 0.4");
            Shows(screen, "txtAmountLife: 5", "txtTimeLife: Full");
            Hides(screen, "[popupRefillLive]");
            (Player.m_life, Player.m_coin) = (0, 2500);
            // With 2500 coins the disabled-buy marker is gone; the plus-life button opens the same
            // popup as Play.
            Hides(Play("click HomeContent.ClickPlusLife\nwait 0.4"), "GO_Buy_Disable");
            Shows(Play("click PopupRefillLive.BuyByCoin\nwait 0.4"), "Coins: 500");
            // The coin refill costs 2000: coins 2500 → 500, lives 0 → 5.
            Assert.Equal((5, 500), (Player.m_life, Player.m_coin));

            // at 0 lives the home tab offers 15 minutes of unlimited lives, counted down, then the count is back
            Player.m_life = 0;
            // Leaving the Home tab and coming back at 0 lives makes the unlimited-lives offer pop
            // up.
            Shows(Play("click HomeManager.SelectTab_Shop\nwait 0.3\nclick HomeManager.SelectTab_Home\nwait 0.3"), "[popupClaimInfinityLife]");
            // Right after claiming, the pattern accepts 14 or 15 minutes left.
            Assert.Matches("txtTimeLife: 1[45]:\\d\\d", Play("click PopupClaimInfinityLife.OnClaim\nwait 0.4"));
            Play("click HomeContent.Play\nwait 1.1");
            // A level starts at 0 lives while infinity life is on.
            Assert.Equal(("GamePlay", true), (Scene, Player.isInfinityLife));
            // Backdating the start by 15.1 minutes passes the 15-minute window, so reloading Home
            // clears isInfinityLife and shows the real count, 0.
            Player.m_dateInifinityLife = DateTime.Now.AddMinutes(-15.1).ToString();
            screen = Play("scene Home\nwait 0.3");
            Assert.False(Player.isInfinityLife);
            Shows(screen, "txtAmountLife: 0");
            Hides(screen, "Unlimited lives");
            NoErrors();
        }

        [Fact]
        public void PlayLoadsTheLevelOrFromLevel4TheStartPopupWithBoosters()
        {
            StartHome();
            // Before m_level is raised, Play goes straight to the loading panel and GamePlay, with
            // no start popup.
            Shows(Play("click HomeContent.Play\nwait 0.5"), "[PanelLoadingGamePlay]");
            Play("wait 1");
            Assert.Equal("GamePlay", Scene);

            (Player.m_level, Player.m_flash, Daily.isShowDailyReward) = (4, 2, true);
            // m_level 4 is shown as Level 5; with it Play opens the start popup with the booster
            // counts instead of loading.
            Shows(Play("scene Home\nwait 0.3\nclick HomeContent.Play\nwait 0.4"),
                "[popupStartLevel]", "txtLevel: Level 5", "txtAmountFlash: 2", "txtAmountAddTime: 0");
            var popup = All<PopupStartLevel>()[0];
            // Only an owned booster can be selected: two flashes make its button interactable,
            // zero add-time leaves it off.
            Assert.Equal((true, false), (Interactable(popup, "btnSelectFlash"), Interactable(popup, "btnSelectAddTime")));
            // The add-time tap selects nothing; only booster 1 is marked, and the scene stays Home
            // until the popup's Play.
            var screen = Play("click PopupStartLevel.btnSelectFlash\nclick PopupStartLevel.btnSelectAddTime");
            Shows(screen, "GO_SelectedBooster_1: Selected");
            Hides(screen, "GO_SelectedBooster_2");
            Assert.Equal("Home", Scene);
            Play("click PopupStartLevel.Play\nwait 1.1");
            // Starting with flash selected uses one: 2 → 1.
            Assert.Equal(("GamePlay", 1), (Scene, Player.m_flash));
            NoErrors();
        }

        [Fact]
        public void DailyRewardClaimsTodaysRewardOnceDoubledByVideo()
        {
            (Player.m_level, Player.m_coin, Daily.CurrentClaimed, Daily.LastClaimDate) = (3, 10, 2, "2020-01-01");
            // A past claim date makes today claimable; with two days claimed the popup is open by
            // 2.3 s, marks two as Claimed and enlarges the third, today's, to 1.2.
            var screen = StartHome("wait 2.3");
            Shows(screen, "[popupDailyReward]");
            Assert.Equal(2, Count(screen, "GO_Claimed: Claimed"));
            Assert.Equal(new[] { 1f, 1f, 1.2f, 1f }, Home.popupDailyReward.dailyRewards.Take(4).Select(d => d.transform.localScale.x));

            // "ads off" makes the rewarded video unavailable: the no-ads popup opens and no coins
            // are given.
            Shows(Play("ads off\nclick PopupDailyReward.ClaimX2RewardWithAds"), "[popupNoAdsAvailable]");
            Assert.Equal(10, Player.m_coin);
            screen = Play("ads on\nclick PopupNoAdsAvailable.Close\nclick PopupDailyReward.ClaimX2RewardWithAds\nwait 0.4");
            // The doubled claim gives 400 (10 → 410), so today's reward is 200 coins; the claimed
            // count moves 2 → 3.
            Assert.Equal((410, 3), (Player.m_coin, Daily.CurrentClaimed));
            Shows(screen, "Coins: 410");
            Hides(screen, "[popupDailyReward]");

            // a second claim the same day does nothing
            screen = Play("click HomeManager.OpenDailyReward\nwait 0.4\nclick PopupDailyReward.ClaimReward\nclick PopupDailyReward.ClaimX2RewardWithAds");
            // Reopened the same day, both claim buttons do nothing: coins stay 410 and three days
            // show Claimed.
            Assert.Equal((410, 3, 3), (Player.m_coin, Daily.CurrentClaimed, Count(screen, "GO_Claimed: Claimed")));
            // No day is left in the claimable state.
            Hides(screen, "GO_Claim: Claim");

            // next days: a booster, then the gift day's gift popup
            Daily.LastClaimDate = "2020-01-01";
            // Moving the date back again lets the fourth day be claimed; it gives one add-time
            // booster.
            Play("click PopupDailyReward.ClaimReward\nwait 0.4");
            Assert.Equal(1, Player.m_addtime);
            (Daily.LastClaimDate, Daily.CurrentClaimed) = ("2020-01-01", 6);
            // With six claimed, day seven opens the gift popup instead of adding a reward
            // directly.
            Shows(Play("click HomeManager.OpenDailyReward\nwait 0.4\nclick PopupDailyReward.ClaimReward\nwait 0.4"), "[popupClaimTreasure]");
            // That day holds a single gift.
            Assert.Single(Gifts());
            DataSaveManager.Load();
            // Reloaded from disk: the seventh claim is already saved before the gift popup is
            // claimed, while coins and add-time hold.
            Assert.Equal((7, 410, 1), (Daily.CurrentClaimed, Player.m_coin, Player.m_addtime));
            NoErrors();
        }

        [Fact]
        public void ProgressGiftAndChestsFollowLevelAndStarsAndGiveGifts()
        {
            (Player.m_level, Player.m_starClaim, Player.m_coin, Daily.isShowDailyReward) = (5, 16, 10, true);
            var screen = StartHome();
            // At level 5 with 16 stars both chests have reached their first targets (15 stars,
            // level 5), the progress gift is claimable, and the daily active panel stays locked
            // until level 16.
            Shows(screen, "txtProgress: Claim", "txtStepStarChest: 16/15", "txtStepLevelChest: 5/5", "GO_DailyActiveLock: Unlocks at level 16");
            Hides(screen, "GO_DailyRewardLock");
            // The progress gift gives 100 coins (10 → 110).
            Shows(Play("click HomeContent.ClaimGiftProgress\nwait 0.6"), "Coins: 110");

            // star chest: 1 to 3 gifts, doubled by a video; then it aims at 30 stars
            Shows(Play("click HomeManager.OpenStarChest\nwait 0.4\nclick PopupStarChest.Claim\nwait 0.4"), "txtStep: 16/30", "GO_Continue: Continue");
            // Gifts and stock are captured after the chest's gift popup opens but before its
            // claim, so the comparison counts only that claim.
            var (gifts, before) = (Gifts(), Stock);
            Assert.InRange(gifts.Length, 1, 3);
            Play("click PopupClaimTreasure.ClaimX2\nwait 0.4");
            // ClaimX2 adds each gift twice.
            AssertGiven(gifts, before, 2);

            // level chest: plain claim; then it aims at level 10
            Shows(Play("click PopupStarChest.Close\nwait 0.4\nclick HomeContent.btnLevelChest\nwait 0.4\nclick PopupLevelChest.Claim\nwait 0.4"), "txtStep: 5/10");
            (gifts, before) = (Gifts(), Stock);
            // A plain Claim adds each gift once.
            Play("click PopupClaimTreasure.Claim\nwait 0.4");
            AssertGiven(gifts, before, 1);
            // Each of the three rewards is recorded once in the save.
            Assert.Equal((1, 1, 1), (Player.m_claimStarChest, Player.m_claimLevelChest, Player.m_claimProgressGift));

            // below level 3 the daily reward is locked
            Player.m_level = 1;
            // Closing the popup refreshes Home at level 1: the daily reward shows its level-3 lock
            // and the level chest reads 1/10.
            Shows(Play("click PopupLevelChest.Close\nwait 0.4"), "GO_DailyRewardLock: Unlocks at level 3", "txtStepLevelChest: 1/10");
            // The lock also disables the daily reward button.
            Assert.False(Interactable(Home.homeContent, "btnDailyReward"));
            NoErrors();
        }

        [Fact]
        public void TreasuresOnlineQuestLuckyAndTheNoonAndNightQuests()
        {
            (Player.m_level, Player.m_coin, Daily.isShowDailyReward, Daily.Today_Win) = (15, 1300, true, 5);
            // Six minutes online already make the online treasure ready, its countdown at 00:00.
            Daily.Today_TimeOnline = DateTime.Now.AddMinutes(-6).ToString();
            // The list is the save's own, so the edits below change what the scene reads;
            // Today_Win 5 already meets the win-3 goals.
            var quests = Daily.ListToday_QuestTreasure;
            quests[1] = new QuestTreasure { idQuest = 2, amountItemBonus = 140 };  // noon: win 3 levels, 140 coins
            quests[2] = new QuestTreasure { idQuest = 6, amountItemBonus = 50 };   // noon: use upsize twice
            quests.Add(new QuestTreasure { idQuest = 2 });                        // the treasure quest: win 3 levels
            // Today_Win 5 meets the treasure quest's three wins, so its Claim button shows.
            Shows(StartHome("wait 0.3\nclick HomeManager.OpenDailyActive\nwait 0.4"), "txtCountdownTreasure_Online: 00:00",
                "txtNameTreasure_Quest: Win 3 levels", "GO_ButtonClaim_Quest: Claim", "txtPrice_LuckyTreasure: 500 to Open");

            // online time: claimed once, the next one 10 minutes on
            var screen = Play("click ContentTreasureHunt.ClaimOnlineQuest\nwait 0.4\nclick PopupClaimTreasure.Claim\nwait 0.4\nclick ContentTreasureHunt.ClaimOnlineQuest\nwait 0.1");
            // One claim counts 1 of the day's 3, locks the online treasure and restarts a
            // 10-minute countdown; the second click while locked adds nothing.
            Assert.Equal(1, Daily.Today_Claim_TimeOnline);
            Shows(screen, "txtLimitTreasure_Online: Day Limit 1/3", "GO_LockOpen_Online: Locked");
            Assert.Matches("txtCountdownTreasure_Online: (09:5\\d|10:00)", screen);

            // quest treasure: claimed once done, then a new quest; Play leads to the level
            Play("click ContentTreasureHunt.OpenTreasureQuest\nwait 0.4\nclick PopupClaimTreasure.Claim\nwait 0.4");
            // The claim counts 1 and the list ends with an unclaimed quest at index 6.
            Assert.Equal((1, 7, false), (Daily.Today_Claim_TreasureQuest, quests.Count, quests[6].isClaim));
            quests[6].idQuest = 5;
            // The quest's Play leads to the level's start popup, as Home's Play does from level 4.
            Shows(Play("click ContentTreasureHunt.Play\nwait 0.4"), "[popupStartLevel]");

            // lucky treasure: 500 then 700; too few coins; 5 a day
            Player.m_coin = 1300;
            // The first lucky treasure costs 500.
            Shows(Play("click PopupStartLevel.Close\nwait 0.4\nclick ContentTreasureHunt.OpenLuckyTreasure"), "[PopupConfirmLucky]", "txtPrice: 500 to Open");
            Shows(Play("click ContentTreasureHunt.BuyInPopupBuyLuckyTreasure\nwait 0.4"), "txtPrice_LuckyTreasure: 700 to Open");
            // After one buy coins drop 1300 → 800 and the price shown rises to 700.
            Assert.Equal((800, 1), (Player.m_coin, Daily.Today_Claim_LuckyTreasure));
            Play("click PopupClaimTreasure.Claim\nwait 0.4");
            Player.m_coin = 600;
            // 600 coins are below the 700 price: the not-enough popup opens.
            Shows(Play("click ContentTreasureHunt.OpenLuckyTreasure\nclick ContentTreasureHunt.BuyInPopupBuyLuckyTreasure"), "[popupNotEnoughCoin]");
            // The refused buy is not counted.
            Assert.Equal(1, Daily.Today_Claim_LuckyTreasure);
            (Player.m_coin, Daily.Today_Claim_LuckyTreasure) = (5000, 4);
            // With four bought, the fifth uses up the day's five and the price is replaced by the
            // midnight reset.
            Shows(Play("click PopupNotEnoughCoin.Close\nclick PopupTreasure.OpenContentTreasure\nclick ContentTreasureHunt.OpenLuckyTreasure\n" +
                "click ContentTreasureHunt.BuyInPopupBuyLuckyTreasure\nwait 0.4"), "txtPrice_LuckyTreasure: Reset at 00:00");
            // The fifth buy costs 2500 (5000 → 2500).
            Assert.Equal(2500, Player.m_coin);

            // 3 a day: come back tomorrow
            (Daily.Today_Claim_TimeOnline, Daily.Today_Claim_TreasureQuest) = (3, 3);
            // Both counters at 3 reach their daily limits: online says come back tomorrow and the
            // quest shows Completed.
            Shows(Play("click PopupClaimTreasure.Claim\nwait 0.4\nclick PopupTreasure.OpenContentTreasure\nwait 0.2"),
                "txtCountdownTreasure_Online: Come back tomorrow", "GO_ButtonComplete_Quest: Completed");

            // noon and night quests: progress from the day's counters; the bonus only within their hours
            int hour = DateTime.Now.Hour;
            // The noon (11–15) and night (19–22) windows follow the real clock, so each assertion
            // takes both outcomes through these flags.
            bool noon = hour >= 11 && hour < 15, night = hour >= 19 && hour < 22;
            // The night content shows its lock text exactly outside 19:00–22:00.
            Assert.Equal(!night, Play("click PopupTreasure.OpenContentNightActive").Contains("Unlocks at 19:00 - 22:00"));
            // Coins are zeroed so a noon payout shows as exactly 140.
            Player.m_coin = 0;
            // Menu tab 1 lists the noon quests; the first is quest id 2, "Win 3 levels".
            screen = Play("click ItemSelectMenuTreasure[1].Select\nwait 0.1");
            Shows(screen, "txtTitle: Win 3 levels");
            Assert.Equal(!noon, screen.Contains("GO_TextUnlock: Unlocks at 11:00 - 15:00"));
            // Claim buttons: the first only within noon hours, the second regardless of the hour,
            // the third never.
            Assert.Equal(new[] { noon, true, false }, All<ItemQuestActive>().Select(q => ((GameObject)Kit.Get(q, "GO_ButtonClaim")).activeSelf));
            Play("click ItemQuestActive[1].Claim\nwait 0.1");
            // Claiming the win quest pays its 140 and marks it claimed only within noon hours;
            // otherwise nothing changes.
            Assert.Equal((noon ? 140 : 0, noon), (Player.m_coin, quests[1].isClaim));
            // The third quest's Play leads to the start popup.
            Shows(Play("click ItemQuestActive[2].Play\nwait 0.4"), "[popupStartLevel]");
            NoErrors();
        }

        [Fact]
        public void ShopShowsPricesBuysNothingUnpaidAndGivesFreeCoinsDaily()
        {
            Player.m_coin = 50;
            // The coin plus button opens the shop with store prices and the free-coin notice.
            Shows(StartHome("wait 0.3\nclick HomeContent.ClickPlusCoin\nwait 0.3"), "txtPrice_PackBeginner: $1.99", "txtPrice_PackCoin_5: $19.99", "GO_NoticeShop: Free coins");
            // Every public ShopContent method whose name starts with Buy is clicked, found by
            // reflection, so a new Buy method changes the expected count of 11.
            var buys = typeof(ShopContent).GetMethods().Where(m => m.Name.StartsWith("Buy")).Select(m => "click ShopContent." + m.Name).ToArray();
            Play(string.Join("\n", buys));
            // Each of the 11 attempts logs a line ending in " failed".
            Assert.Equal((11, 11), (buys.Length, log.Count(l => l.EndsWith(" failed"))));
            // Nothing is granted: coins stay 50 and all six boosters 0.
            Assert.Equal(new[] { 50, 0, 0, 0, 0, 0, 0 }, Stock);
            var shop = DataSaveManager.shopSaveData;
            // No remove-ads, beginner pack or hole skin flag is set and no second skin is owned.
            Assert.False(shop.isBuyRemoveAds || shop.isBuyBeginnerPack || shop.isBuyHoleSkin || Player.listIdSkinHole.Count > 1);

            var screen = Play("click ShopContent.ClaimCoinFree\nwait 0.6");
            // The free claim gives 100 (50 → 150) and swaps the free button for the video one.
            Shows(screen, "Coins: 150", "GO_Button_Coin_Ads");
            Hides(screen, "GO_NoticeShop", "GO_Button_Coin_Free");
            DataSaveManager.Load();
            // Reloaded from disk: one free claim today and 150 coins are saved.
            Assert.Equal((1, 150), (Daily.m_claimCoinFreeToday, Player.m_coin));
            Shows(Play("ads off\nclick ShopContent.ClaimCoinByAds"), "[popupNoAdsAvailable]");
            // A video claim with ads on gives another 100.
            Shows(Play("ads on\nclick ShopContent.ClaimCoinByAds\nwait 0.6"), "Coins: 250");
            NoErrors();
        }

        [Fact]
        public void SkinsAreChosenBoughtAndWornInTheNextLevel()
        {
            Player.m_coin = 700;
            var screen = StartHome("wait 0.3\nclick HomeManager.SelectTab_Skin\nwait 0.3");
            // Values takes each skin's name in screen order; only the first skin is owned, and it
            // is equipped.
            Assert.Equal(new[] { "Classic", "Lava", "Ocean", "Galaxy" }, Values(screen, "txtName"));
            Assert.Equal(1, Count(screen, "GO_Tick: Owned"));
            Shows(screen, "GO_Selected: Equipped");

            screen = Play("click ItemSelectSkin[1].Click\nclick SkinHoleContent.Click");
            // Choosing Lava and pressing the content button buys it for 500 (700 → 200), equips id
            // "2" (index + 1) and makes two owned.
            Assert.Equal((200, "2", 2), (Player.m_coin, Player.idChosen_skinhole, Count(screen, "GO_Tick: Owned")));
            Shows(screen, "Coins: 200");
            // Galaxy costs more than 200: the not-enough popup opens and nothing changes.
            Shows(Play("click ItemSelectSkin[3].Click\nclick SkinHoleContent.Click"), "[popupNotEnoughCoin]");
            Assert.Equal((200, "2"), (Player.m_coin, Player.idChosen_skinhole));
            Play("click PopupNotEnoughCoin.Close\nclick ItemSelectSkin[0].Click\nclick SkinHoleContent.Click");
            // An owned skin is only equipped: id "1", no coins spent.
            Assert.Equal(("1", 200), (Player.idChosen_skinhole, Player.m_coin));
            Play("click ItemSelectSkin[1].Click\nclick SkinHoleContent.Click");
            DataSaveManager.Load();
            // Re-equipping Lava is free; after reload the owned list is 1 then 2.
            Assert.Equal(("2", 200, "1 2"), (Player.idChosen_skinhole, Player.m_coin, string.Join(" ", Player.listIdSkinHole)));

            Play("click HomeManager.SelectTab_Home\nwait 0.3\nclick HomeContent.Play\nwait 1.1");
            var skin = (Transform)Kit.Get(GameController.Instance.holeController, "TF_Skin");
            // The next level's hole carries exactly one skin child, a clone of the Lava prefab.
            Assert.Equal("Skin_Lava(Clone)", skin.Cast<Transform>().Single().name);
            NoErrors();
        }

        [Fact]
        public void ThemesAreListedInLevelOrderAndUnlockWithTheLevel()
        {
            Player.m_level = 10;
            var screen = StartHome("wait 0.3\nclick HomeManager.SelectTab_Theme\nwait 0.3");
            // Themes are listed by ID 1, 2, 3.
            Assert.Equal(new[] { "1", "2", "3" }, All<ItemTheme>().Select(t => t.IDTheme));
            Assert.Equal(new[] { "City", "Beach", "Snow" }, Values(screen, "txtNameMap"));
            // At m_level 10 only one theme is still locked, the one opening at level 21.
            Assert.Equal(1, Count(screen, "txtLockText"));
            Shows(screen, "txtLockText: Unlocks at level 21");
            NoErrors();
        }

        [Fact]
        public void ProfileKeepsNameAvatarAndFrameOnDoneOnly()
        {
            Player.m_coin = 700;
            // Name, avatar choice and, further on, frame are all set before Done.
            var screen = StartHome("wait 0.3\nclick HomeManager.OpenProfile\nwait 0.4\ntype PopupProfile.tMP_InputField Alice Smith\nclick ItemSelectAvatar[1].Click");
            // Three avatars are still locked; choosing one opens its buy prompt at 500.
            Assert.Equal(3, Count(screen, "GO_Lock: Locked"));
            Shows(screen, "[PopupConfirmBuy]", "txtPrice: 500");
            Play("click PopupProfile.Buy");
            // The avatar costs 500: 700 → 200.
            Assert.Equal(200, Player.m_coin);
            Shows(Play("click ItemSelectAvatar[2].Click\nclick PopupProfile.Buy"), "[popupNotEnoughCoin]");
            // Avatar 2 is unaffordable at 200; owned avatars stay 1 and 2.
            Assert.Equal(new[] { "1", "2" }, Player.listIdAvatar);
            // The buy prompt is closed before the frame tab; choices are applied only by Done.
            Play("click PopupNotEnoughCoin.Close\nclick PopupProfile.ClosePopupBuy\nclick PopupProfile.ClickBtnFrame\nclick ItemSelectFrame[2].Click\nclick PopupProfile.Done\nwait 0.4");
            DataSaveManager.Load();
            // After reload: the name, avatar "2", frame index 2 saved as "3" and 200 coins.
            Assert.Equal(("Alice Smith", "2", "3", 200), (Player.nameUser, Player.idChosen_avatar, Player.idChosen_frame, Player.m_coin));
            // Home's images carry the sprites of the chosen avatar and frame.
            Assert.Equal(("Textures/Avatars/Avatar_2", "Textures/Frames/Frame_3"), (Home.imgAvatar.sprite.name, Home.imgFrame.sprite.name));

            Play("click HomeManager.OpenProfile\nwait 0.4\nclick ItemSelectFrame[0].Click\nclick PopupProfile.Close\nwait 0.4");
            // A frame picked and left with Close instead of Done is dropped, in the save and on
            // Home.
            Assert.Equal(("2", "3", "Textures/Frames/Frame_3"), (Player.idChosen_avatar, Player.idChosen_frame, Home.imgFrame.sprite.name));
            NoErrors();
        }

        [Fact]
        public void SettingsToggleAndKeepMusicSoundAndVibration()
        {
            // Each toggle turns its setting off.
            Shows(StartHome("wait 0.3\nclick HomeManager.OpenSetting\nwait 0.4\nclick PopupSetting.BtnClickMusic\nclick PopupSetting.BtnClickSound\nclick PopupSetting.BtnClickVibration"),
                "GO_IconOFF_Music: Music off", "GO_IconOFF_Sound: Sound off", "GO_IconOFF_Vibration: Vibration off");
            // The first audio line starts the home music looping; turning music off pauses it.
            Assert.Equal("[Audio] play Sounds/BGM_Home (loop)", log.First(l => l.StartsWith("[Audio]")));
            Assert.Contains("[Audio] pause Sounds/BGM_Home", log);
            // Cleared so the next checks see only the restore and music-on step.
            log.Clear();
            Hides(Play("click PopupSetting.RestorePurchase\nclick PopupSetting.BtnClickMusic"), "Music off");
            // With no purchases the restore logs that there is nothing to restore.
            Assert.Contains("[Billing] restore: nothing to restore", log);
            Assert.Contains("[Audio] unpause Sounds/BGM_Home", log);
            // Music on unpauses the track; with sound off, no UI_Tap sound is logged.
            Assert.DoesNotContain(log, l => l.Contains("UI_Tap"));
            DataSaveManager.Load();
            var config = DataSaveManager.configSetting;
            // The settings reach disk as they are toggled, before Close: music on, sound and
            // vibration off.
            Assert.Equal((true, false, false), (config.isOnMusic, config.isOnSound, config.isVibrate));
            string save = Path.Combine(saveDir, "PlayerData.json"), saved = File.ReadAllText(save);
            var screen = Play("click PopupSetting.Close\nwait 0.4");
            Shows(screen, "[HomePanel]");
            Hides(screen, "[popupSetting]");
            // Closing the popup leaves PlayerData.json exactly as it was.
            Assert.Equal(saved, File.ReadAllText(save));
            NoErrors();
        }

        [Fact]
        public void OffersOpenOnTheirConditionsAndTheUnpaidStoreGrantsNothing()
        {
            (Player.m_sessionPlay, Player.isDiffFirstSession, Player.m_levelPiggyPack) = (2, true, 30);
            Start("Home");
            var screen = Play("wait 0.3");
            // A second session brings both the remove-ads offer and the mega piggy up at once;
            // with m_levelPiggyPack 30 the piggy shows 30000 coins.
            Shows(screen, "[popupIAP_RemovePack]", "[popupIAP_MegaPiggy]", "txtPrice: $2.99", "txtPrice: $3.99", "txtAmountCoin: 30000");
            Hides(screen, "No thanks");
            // No thanks is hidden at first and appears on both popups within 2 s more.
            Assert.Equal(2, Count(Play("wait 2"), "txtNoThanks: No thanks"));
            Play("click PopupIAP_RemovePack.Buy\nclick PopupIAP_MegaPiggy.Buy");
            // Both store purchases fail and log so.
            Assert.Equal(2, log.Count(l => l.StartsWith("[Billing] purchase") && l.EndsWith(" failed")));
            // Nothing is granted and the piggy level is unchanged.
            Assert.Equal(new[] { 0, 0, 0, 0, 0, 0, 0 }, Stock);
            Assert.Equal(30, Player.m_levelPiggyPack);
            // Closing both leaves no IAP popup.
            Hides(Play("click PopupIAP_RemovePack.Close\nclick PopupIAP_MegaPiggy.Close\nwait 0.4"), "popupIAP");

            // the beginner pack after 7 levels in a later session
            GameData.Instance.m_levelPass = 7;
            // Seven levels passed make this Home load show the beginner pack instead of the
            // remove-ads offer.
            screen = Play("scene Home\nwait 0.3");
            Shows(screen, "[popupIAP_BeginnerPack]", "txtPrice: $1.99");
            Hides(screen, "popupIAP_RemovePack");
            Play("click PopupIAP_BeginnerPack.Buy");
            // Its purchase fails too, leaving the pack unbought.
            Assert.False(DataSaveManager.shopSaveData.isBuyBeginnerPack);
            NoErrors();
        }
    }
}
