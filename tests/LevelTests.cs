using System;
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

namespace Tests
{
    // The solo level, played through the example's GamePlay scene.
    public class LevelTests : Game
    {
        static GameController Level => GameController.Instance;
        static HoleController Hole => Level.holeController;
        static PopupGameplay Hud => MainCanvas.Instance.popupGameplay;
        static MainCanvas Canvas => MainCanvas.Instance;

        // Starts the level at that saved level (past the move tutorial of the first level).
        string StartLevel(int level = 1, string commands = "wait 0.1")
        {
            // The saved level is zero-based and shows as one higher: 2 shows as level 3.
            Player.m_level = level;
            // Below, the booster tutorials set this back to 0 to show them again.
            Player.m_stepTutorial = 4;
            Start("GamePlay");
            return Play(commands);
        }

        // The level clock moved back by that many seconds, as if they had passed.
        static void Pass(float seconds) => Kit.Set(Level, "m_dateTimeStart", DateTime.Now.AddSeconds(-seconds));

        // A running booster's start moved back by that many seconds.
        static void Elapse(string booster, float seconds) => Kit.Set(Hole, "dateTimeStart_" + booster, DateTime.Now.AddSeconds(-seconds));

        // Time runs out and the out-of-time popup is closed: the lose popup.
        string Lose()
        {
            Pass(999);
            // Running out of time shows the out-of-time popup first. Only closing it leads to the
            // lose popup.
            return Play("wait 0.1\nclick PopupOutOfTime.Close\nwait 0.5");
        }

        /// <summary>
        /// FindObjectsOfType skips inactive objects, so eaten items drop out of this list.
        /// </summary>
        static ItemController[] Items(string name) => UnityEngine.Object.FindObjectsOfType<ItemController>().Where(i => i.name == name).ToArray();

        // Every item of that name, one after another, into the hole's mouth.
        void FeedAll(string name)
        {
            // Ends once no item of that name is active.
            while (Items(name).Length > 0) { Feed(name); Play("wait 0.1"); }
        }

        // The nearest item of that name, put into the hole's mouth.
        static void Feed(string name)
        {
            var hole = Hole.transform.position;
            var item = Items(name).OrderBy(i => (i.transform.position - hole).magnitude).First().transform;
            // Keeps the item's height and moves it over the hole on x and z.
            item.position = new Vector3(hole.x, item.position.y, hole.z);
        }

        [Fact]
        public void LevelStartSpawnsTheLevelFilesShowsTargetsTimerSizeAndTutorials()
        {
            // a new player: level 1 from its files, the move tutorial holds the game until closed
            Start("GamePlay");
            var screen = Play("wait 0.1");
            // The scene must match the level and map files: one grid object per map tile position,
            // and one item per level position.
            var level = JsonUtility.FromJson<LevelData>(File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "Levels/Level_1.json")));
            var map = JsonUtility.FromJson<MapData>(File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "Maps/Map_1.json")));
            Assert.Equal(map.tiles.Sum(t => t.posObject.Count), UnityEngine.Object.FindObjectsOfType<ItemGridController>().Length);
            foreach (var o in level.objects) Assert.Equal(o.posObject.Count, Items(o.name).Length);
            Assert.Equal(level.listIdObjectTarget, Hud.itemTargets.Select(t => t.m_ID));
            Assert.Equal("Textures/Item/Apple", Hud.itemTargets[0].img.sprite.name);
            Assert.Contains("txtAmount: x5", screen);
            Assert.Contains("txtTimeCount: 02:00", screen);
            Assert.Contains("Size: Size 1", screen);
            Assert.Contains("[popupTutorialMove]", screen);
            Pass(10);
            // With the tutorial open, 10 seconds pass and the timer doesn't move.
            Assert.Contains("02:00", Play("wait 0.1"));
            Play("click PopupTutorialMove.Close");
            Pass(10);
            // Once closed, the same 10 seconds show.
            Assert.Contains("txtTimeCount: 01:50", Play("wait 0.1"));

            // the booster tutorials: at level 3 (saved level 2) the first one stops the game; its button uses the booster and plays on
            Player.m_level = 2;
            // Step 0 shows the booster tutorials again.
            Player.m_stepTutorial = 0;
            Player.m_booster_UpSize = 1;
            screen = Play("scene GamePlay\nwait 0.1");
            Assert.Contains("[TutorialUpSizePanel]", screen);
            Assert.False(Level.isPlaying || Level.isCountingTime);
            screen = Play("click PopupTutorials.Click\nwait 0.5");
            Assert.True(Level.isPlaying && Level.isCountingTime && Hole.isUpSize);
            Assert.Contains("txtAmountUpsize: 0", screen);
            Assert.Contains("[UpSizeBarPanel]", screen);
            // once only; and a level whose tutorial comes before one not yet seen shows none
            Assert.DoesNotContain("Tutorial", Play("scene GamePlay\nwait 0.1"));
            Player.m_level = 4;
            Player.m_stepTutorial = 0;
            Assert.DoesNotContain("Tutorial", Play("scene GamePlay\nwait 0.1"));
            Assert.True(Level.isPlaying);
            // a saved level past the table plays one of its last 20 rows (row 15: Map_2, 12 tiles)
            Player.m_level = 35;
            Play("scene GamePlay\nwait 0.1");
            Assert.Equal(12, UnityEngine.Object.FindObjectsOfType<ItemGridController>().Length);
            NoErrors();
        }

        [Fact]
        public void JoystickMovesTheHoleWhichEatsGrowsAndClaimsTargets()
        {
            StartLevel(2); // level 3: targets Apple x6, Burger x6
            var apples = Items("Apple");
            // Apples lined up ahead on z at 3, 5, 7 and on, so pushing the joystick forward eats
            // them all.
            for (int i = 0; i < apples.Length; i++) apples[i].transform.position = new Vector3(0, 0.3f, 3 + 2 * i);
            var skin = (Transform)Kit.Get(Hole, "TF_Skin");
            Play("joystick 0 1\nwait 1");
            Assert.True(Hole.transform.position.z > 1);
            Assert.True((skin.rotation * Vector3.forward).z > 0.9f);
            var screen = Play("wait 3.5\njoystick 0 0\nwait 3");
            float z = Hole.transform.position.z;
            Assert.All(apples, a => Assert.False(a.gameObject.activeSelf));
            // Six apples at 10 points each.
            Assert.Equal(60, Level.currentScore);
            // 6 apples of 5 exp: size 2 at 15, then 15 of the 25 size 2 needs
            Assert.Contains("Size: Size 2", screen);
            Assert.Equal(15, Hole.m_currentExp);
            Assert.Equal(15, ((UnityEngine.UI.Slider)Kit.Get(Hole, "sliderLevel")).value);
            float scale = GameData.Instance.cSVHoleDatas[2].Scale;
            Assert.Equal(scale, Hole.transform.localScale.x, 3);
            // The camera's size is 8 times the hole's scale.
            Assert.Equal(scale * 8, CameraController.Instance.GetVirtualCam().m_Lens.OrthographicSize, 3);
            // The stored speed is the table speed per fixed step, divided by the fixed time step.
            Assert.Equal(GameData.Instance.cSVHoleDatas[2].Speed / Time.fixedDeltaTime, (float)Kit.Get(Hole, "m_speed"), 3);
            // the apple target is done and ticked, the burgers are all left; let go, the hole stays
            var targets = Hud.itemTargets;
            Assert.True(((GameObject)Kit.Get(targets[0], "GO_Tick")).activeSelf);
            Assert.Contains("txtAmount: x6", screen);
            // A target still shows its count, and none reads x0.
            Assert.DoesNotContain("x0", screen);
            Assert.False(Canvas.popupWin.gameObject.activeSelf);
            Play("wait 1");
            // Letting go of the joystick leaves the hole where it is.
            Assert.Equal(z, Hole.transform.position.z, 1);
            NoErrors();
        }

        [Fact]
        public void BombStunsCoinPaysEventCountsAddTimeGivesTime()
        {
            StartLevel(4); // level 5: bombs, coins, gifts, add-time items
            int coins = Player.m_coin;
            Feed("Coin");
            Feed("Gift");
            var screen = Play("wait 0.1");
            // Each coin item gives 30 coins, but the counter on screen adds 10. The gift counts as
            // one event item.
            Assert.Equal(coins + 30, Player.m_coin);
            Assert.Contains("txtCoinClaim: 10", screen);
            Assert.Contains("txtEventClaim: 1", screen);
            Feed("Coin");
            Assert.Contains("txtCoinClaim: 20", Play("wait 0.1"));
            Assert.Equal(coins + 60, Player.m_coin);

            Pass(50);
            Play("wait 0.1");
            Feed("Booster_AddTime");
            // 120 less 50 is 70 seconds, plus 30 from the item gives 01:40.
            Assert.Contains("txtTimeCount: 01:40", Play("wait 0.1"));
            Assert.True(((ParticleSystem)Kit.Get(Hole, "VFX_AddTime")).isPlaying);

            Feed("Bomb");
            // While stunned, the joystick does not move the hole.
            screen = Play("wait 0.1\njoystick 1 0\nwait 2");
            Assert.Contains("[StunBarPanel]", screen);
            Assert.Equal(0, Hole.transform.position.x);
            Assert.NotNull(UnityEngine.Object.FindFirstObjectByType<CFX_AutoStopLoopedEffect>());
            // The stun ends within about 3 seconds, and the hole moves again.
            Assert.DoesNotContain("[StunBarPanel]", Play("wait 3.1"));
            Assert.True(Hole.transform.position.x > 0);
            NoErrors();
        }

        [Fact]
        public void LastTargetWinsWithStarsTimeAndCoinsThenGoesOn()
        {
            // level 1, everything eaten: 3 stars; below level 2 Continue plays the next level
            Player.m_timesLoseThisLevel = 2;
            Start("GamePlay");
            Play("wait 0.1\nclick PopupTutorialMove.Close");
            FeedAll("Burger");
            Pass(25);
            FeedAll("Apple");
            var screen = Play("wait 4");
            Assert.True(((ParticleSystem)Kit.Get(Hole, "VFX_EndGame")).isPlaying);
            Assert.Contains("[PopupWin]", screen);
            Assert.Equal(3, Enumerable.Range(1, 3).Count(i => screen.Contains("[StarPanel" + i + "]")));
            // 25 seconds passed before the last apple, plus the seconds the waits took.
            Assert.Matches("txtTime: 00:2[5-7]", screen);
            Assert.Contains("txtCoin: " + GameData.Instance.cSVLevelData[0].Coin, screen);
            Assert.Contains("BtnContinue: Continue", screen);
            Assert.DoesNotContain("BtnX2", screen);
            // Saved level 0 becomes 1, with 3 stars and one win today.
            Assert.Equal((1, 3, 1, 0), (Player.m_level, Player.m_starClaim, DataSaveManager.dailyRewardSaveData.Today_Win, Player.m_timesLoseThisLevel));
            Play("click PopupWin.Continue\nwait 1.5");
            Assert.Equal("Burger", Hud.itemTargets.Single().m_ID);

            // level 2, only the targets: 60 of 210 points, 1 star; x2 needs a video, then home adds level 1's coins and twice level 2's
            FeedAll("Burger");
            screen = Play("wait 4");
            Assert.Single(Enumerable.Range(1, 3), i => screen.Contains("[StarPanel" + i + "]"));
            Assert.Contains("BtnX2: x2", screen);
            Assert.Equal(4, Player.m_starClaim);
            Assert.Contains("[popupNoAdsAvailable]", Play("ads off\nclick PopupWin.X2Reward"));
            int coins = Player.m_coin;
            Play("ads on\nclick PopupWin.X2Reward\nwait 3");
            Assert.NotNull(UnityEngine.Object.FindFirstObjectByType<HomeManager>());
            // Home adds level 1's coins and level 2's coins twice.
            Assert.Equal(coins + GameData.Instance.cSVLevelData[0].Coin + 2 * GameData.Instance.cSVLevelData[1].Coin, Player.m_coin);
            NoErrors();
        }

        [Fact]
        public void BoostersUnlockByLevelRunTheirTimeAndAreBoughtWhenNoneLeft()
        {
            // below level 2 every booster is locked: a tap does nothing
            var screen = StartLevel(1, "wait 0.1\nclick PopupGameplay.btnUpSize");
            // Four locked boosters, each with its own unlock text.
            Assert.Equal(4, screen.Split("Unlocks at level").Length - 1);
            Assert.Contains("LockUpSize: Unlocks at level 3", screen); // saved level 2, shown as level 3
            // With "txtAmount: " removed, no booster count label is left on screen.
            Assert.DoesNotContain("txtAmount", screen.Replace("txtAmount: ", ""));
            Assert.False(Hole.isUpSize);

            Player.m_booster_UpSize = Player.m_booster_Indicator = Player.m_booster_Magnet = Player.m_booster_Freeze = 1;
            Player.m_level = 8; // level 9: targets Apple x6, all boosters open
            Play("scene GamePlay\nwait 0.1");
            var apples = Items("Apple");
            // Two apples sit at x -10, off screen, and get the two arrows below. The rest sit at x
            // 2.
            for (int i = 0; i < apples.Length; i++) apples[i].transform.position = new Vector3(i < 2 ? -10 : 2, 0.3f, new[] { 0, 9, 3, -3, 5, -5 }[i]);
            // Hidden, so no add-time item changes the timer during this test.
            Items("Booster_AddTime").ToList().ForEach(a => a.gameObject.SetActive(false));
            screen = Play("click PopupGameplay.btnUpSize\nclick PopupGameplay.btnIndicator\nclick PopupGameplay.btnFreeze\nwait 2");
            var daily = DataSaveManager.dailyRewardSaveData;
            Assert.Equal((0, 0, 0, 1, 1, 1), (Player.m_booster_UpSize, Player.m_booster_Indicator, Player.m_booster_Freeze,
                daily.Today_UseBooster_UpSize, daily.Today_UseBooster_Indicator, daily.Today_UseBooster_Freeze));
            foreach (var bar in new[] { "UpSize", "Indicator", "Freeze" }) Assert.Contains($"[{bar}BarPanel]", screen);
            // Upsize adds 0.5 to the table scale.
            Assert.Equal(GameData.Instance.cSVHoleDatas[1].Scale + 0.5f, Hole.transform.localScale.x, 3);
            Assert.Equal(2, screen.Split("[ArrowPanel]").Length - 1); // the two apples off screen
            Assert.Contains("[IcePanel]", screen);
            Pass(30);
            // Freeze holds the clock, so 30 seconds pass and it still shows about 02:00.
            Assert.Matches("txtTimeCount: (02:00|01:5)", Play("wait 0.1"));
            // Each start is moved back by that booster's run time.
            Elapse("UpSize", 10);
            Elapse("Indicator", 15);
            Elapse("Freeze", 10);
            screen = Play("wait 2");
            Assert.Equal(GameData.Instance.cSVHoleDatas[1].Scale, Hole.transform.localScale.x, 3);
            Assert.DoesNotContain("Arrow", screen);
            Assert.DoesNotContain("Ice", screen);
            Assert.DoesNotContain("BarPanel", screen);
            Pass(30);
            // The freeze is over, so the next 30 seconds count.
            Assert.Matches("txtTimeCount: 01:[23]", Play("wait 0.1"));

            // the magnet pulls an item within its reach into the hole for 8 s, not one farther ahead
            var (near, far) = (apples[2], apples[3]);
            // The near apple is within the magnet's reach. The far one, at z 6, is not.
            near.transform.position = new Vector3(0.5f, 0.3f, 2);
            far.transform.position = new Vector3(0.5f, 0.3f, 6);
            Assert.Contains("[MagnetBarPanel]", Play("click PopupGameplay.btnMagnet\nwait 2.5"));
            Assert.False(near.gameObject.activeSelf);
            Assert.Equal(6f, far.transform.position.z, 3);
            Elapse("Magnet", 8);
            Assert.DoesNotContain("MagnetBar", Play("wait 0.1"));

            // none left: the buy popup pauses the game; too few coins, coins, or a video
            Player.m_coin = 1000;
            screen = Play("click PopupGameplay.btnUpSize");
            Assert.Contains("[popupBuyBooster]", screen);
            // The booster costs 1500. Buying it gives 3 (1600 becomes 100 below).
            Assert.Contains("txtPrice: 1500", screen);
            Assert.True(Level.isPausing);
            Assert.Contains("[popupNotEnoughCoin]", Play("click PopupBuyBooster.Buy"));
            Player.m_coin = 1600;
            screen = Play("click PopupNotEnoughCoin.Close\nclick PopupBuyBooster.Buy\nwait 0.5");
            Assert.Equal((100, 3), (Player.m_coin, Player.m_booster_UpSize));
            Assert.Contains("txtAmountUpsize: 3", screen);
            Assert.False(Level.isPausing);
            // The video gives 3 as well.
            Play("click PopupGameplay.btnMagnet\nclick PopupBuyBooster.WatchAds\nwait 0.5");
            Assert.Equal(3, Player.m_booster_Magnet);
            Assert.False(Level.isPausing);
            NoErrors();
        }

        [Fact]
        public void OutOfTimeListsTargetsLeftPlaysOnForCoinsOrVideoElseLoses()
        {
            Player.m_coin = 1000;
            StartLevel(2); // level 3: targets Apple x6, Burger x6
            Feed("Apple");
            // One second past the level's two minutes.
            Pass(121);
            var screen = Play("wait 0.1");
            Assert.Contains("[PopupOutOfTime]", screen);
            // The first play-on costs 900. The next one costs 1100.
            Assert.Contains("txtCoinToPlayOn: 900", screen);
            // One apple eaten leaves 5 of 6, and all 6 burgers.
            Assert.Equal(new[] { "5", "6" }, UnityEngine.Object.FindObjectsOfType<ItemTargetEndGame>().Select(t => ((TMPro.TMP_Text)Kit.Get(t, "txtAmount")).text));
            Assert.False(Level.isPlaying);
            // play on for 900 coins: 30 s more
            screen = Play("click PopupOutOfTime.btnPlayOn\nwait 0.5");
            Assert.Equal(100, Player.m_coin);
            Assert.True(Level.isPlaying);
            Assert.Contains("txtTimeCount: 00:30", screen);
            // next time 1100: too few coins, the button does nothing; a video plays on
            Pass(31);
            screen = Play("wait 0.1\nclick PopupOutOfTime.btnPlayOn\nwait 0.5");
            Assert.Contains("txtCoinToPlayOn: 1100", screen);
            Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<ItemTargetEndGame>().Length);
            Assert.False(Level.isPlaying);
            Play("click PopupOutOfTime.PlayOnWithAds\nwait 0.5");
            Assert.True(Level.isPlaying);
            // the third time, Close: the lose popup
            Pass(31);
            Assert.Contains("[PopupLose]", Play("wait 0.1\nclick PopupOutOfTime.Close\nwait 0.5"));
            // Closing costs nothing: the coins stay at 100.
            Assert.Equal(100, Player.m_coin);
            NoErrors();
        }

        [Fact]
        public void LosePopupPlaysOnWithBoostersReplaysForALifeAndPassesByVideos()
        {
            Player.m_flash = Player.m_addtime = 1;
            Player.m_life = 2;
            StartLevel(1);
            var screen = Lose();
            Assert.Contains("txtAmountFlash: 1", screen);
            Assert.DoesNotContain("WatchAds", screen);
            // flash and add-time: spent, counted, the hole grows twice, the add-time item drops into the hole: 30 s more
            screen = Play("click PopupLose.btnSelectFlash\nclick PopupLose.btnSelectAddTime\nclick PopupLose.Play\nwait 2");
            Assert.Contains("Size: Size 3", screen);
            Assert.Contains("txtTimeCount: 00:30", screen);
            Assert.True(Level.isPlaying);
            var daily = DataSaveManager.dailyRewardSaveData;
            Assert.Equal((0, 0, 1, 1), (Player.m_flash, Player.m_addtime, daily.Today_UseFlash, daily.Today_UseAddTime));
            // the second loss: none left to choose, the choice spent; Play without add-time: still out of time
            screen = Lose();
            Assert.Contains("txtWatchAds: 0/3", screen);
            // With none left, the flash button is not an interactable button.
            Assert.False(Kit.Get(Canvas.popupLose, "btnSelectFlash") is UnityEngine.UI.Button { interactable: true });
            // Without add-time the clock is already out, so the out-of-time popup shows again.
            Assert.Contains("[PopupOutOfTime]", Play("click PopupWatchAdsToPassLevel.Close\nclick PopupLose.btnSelectFlash\nclick PopupLose.Play\nwait 0.5"));
            Assert.Equal((0, 0, 1, 1), (Player.m_flash, Player.m_addtime, daily.Today_UseFlash, daily.Today_UseAddTime));
            // the watch-ads-to-pass popup; Replay spends a life and plays the level again
            screen = Play("click PopupOutOfTime.Close\nwait 0.5\nclick PopupWatchAdsToPassLevel.Close\nclick PopupLose.Replay\nwait 1.5");
            // Replay spends one of the 2 lives.
            Assert.Equal(1, Player.m_life);
            Assert.Contains("txtTimeCount: 02:00", screen);
            Assert.Contains("Size: Size 1", screen);
            // three videos pass the level through the win popup
            Lose();
            screen = Play("click PopupWatchAdsToPassLevel.WatchAds\nclick PopupWatchAdsToPassLevel.WatchAds");
            Assert.Contains("txtWatchAds: 2/3", screen);
            screen = Play("click PopupWatchAdsToPassLevel.WatchAds\nwait 4");
            Assert.Contains("[PopupWin]", screen);
            // Saved level 1 becomes 2, and the video count goes back to 0.
            Assert.Equal((2, 0), (Player.m_level, Player.m_WatchAdsToPassLevel));
            // no life left: the refill popup; infinity life: free; Home goes home
            Player.m_life = 0;
            Play("scene GamePlay\nwait 0.1");
            // The refill popup may show on either screen, so the two are joined.
            Assert.Contains("[popupRefillLive]", Lose() + Play("click PopupLose.Replay\nwait 1.5"));
            Player.isInfinityLife = true;
            Assert.Contains("txtTimeCount: 02:00", Play("click PopupLose.Replay\nwait 1.5"));
            // With infinity life, Replay spends no life.
            Assert.Equal(0, Player.m_life);
            Lose();
            Play("click PopupLose.Close\nwait 1.5");
            Assert.NotNull(UnityEngine.Object.FindFirstObjectByType<HomeManager>());
            NoErrors();
        }

        [Fact]
        public void SettingsPauseTheLevelAndGiveBoostersTheirTimeBackReplayAndHome()
        {
            Player.m_booster_UpSize = 1;
            StartLevel(2, "wait 0.1\nclick PopupGameplay.btnUpSize\nclick MainCanvas.OpenPopupSetting");
            // Recorded while the upsize runs, to compare after the pause.
            var upsize = (DateTime)Kit.Get(Hole, "dateTimeStart_UpSize");
            Assert.True(Level.isPausing);
            Pass(30);
            // While paused, the clock and the joystick are held.
            var screen = Play("joystick 1 0\nwait 3");
            Assert.Contains("[popupSetting]", screen);
            Assert.Matches("txtTimeCount: (02:00|01:59)", screen);
            Assert.Equal(0, Hole.transform.position.x);
            screen = Play("click PopupSetting.Close\nwait 1");
            Assert.False(Level.isPausing);
            Assert.True(Hole.transform.position.x > 0);
            // The upsize start moves forward by the 3 paused seconds, which gives its time back.
            Assert.Equal(3, ((DateTime)Kit.Get(Hole, "dateTimeStart_UpSize") - upsize).TotalSeconds, 1);
            // Replay: without infinity life through the confirm popup; Home through the quit popup
            Play("joystick 0 0\nclick MainCanvas.OpenPopupSetting\nclick PopupSetting.Replay");
            Assert.Contains("[popupConfirmReplay]", Play("wait 0.1"));
            // The confirm popup's buttons are PopupQuit's.
            screen = Play("click PopupQuit.Replay\nwait 0.5");
            Assert.Contains("txtTimeCount: 02:00", screen);
            Assert.Equal(0, Hole.transform.position.x);
            Player.isInfinityLife = true;
            Assert.Contains("txtTimeCount: 02:00", Play("click MainCanvas.OpenPopupSetting\nclick PopupSetting.Replay\nwait 1.5"));
            Assert.Contains("[popupQuit]", Play("click MainCanvas.OpenPopupSetting\nclick PopupSetting.Home\nwait 0.1"));
            Play("click PopupQuit.Home\nwait 0.5");
            Assert.NotNull(UnityEngine.Object.FindFirstObjectByType<HomeManager>());
            NoErrors();
        }

        [Fact]
        public void BoostersChosenBeforeTheLevelAreAppliedAtItsStart()
        {
            // from home's start-level popup (level 5 on): flash grows the hole twice, add-time drops 30 s more into it
            Player.m_level = 4;
            Player.m_flash = Player.m_addtime = 1;
            Start("Home");
            // ChooseBooster_1 is flash and ChooseBooster_2 is add-time.
            var screen = Play("click HomeContent.Play\nclick PopupStartLevel.ChooseBooster_1\nclick PopupStartLevel.ChooseBooster_2\nclick PopupStartLevel.Play\nwait 3");
            Assert.Contains("Size: Size 3", screen);
            // 02:00 plus the add-time's 30 seconds.
            Assert.Contains("txtTimeCount: 02:30", screen);
            var daily = DataSaveManager.dailyRewardSaveData;
            Assert.Equal((0, 0, 1, 1), (Player.m_flash, Player.m_addtime, daily.Today_UseFlash, daily.Today_UseAddTime));
            // The choices are cleared once applied, so the next start doesn't use them again.
            Assert.False(GameData.Instance.isSelectBooster_1 || GameData.Instance.isSelectBooster_2);
            // from the lose popup, then Replay: applied at the new start; chosen with none left: nothing happens
            Player.m_flash = 1;
            Lose();
            // Add-time is chosen with none left, so the time stays 02:00 and its use count stays
            // 1.
            screen = Play("click PopupLose.btnSelectFlash\nclick PopupLose.ChooseBooster_2\nclick PopupLose.Replay\nwait 3");
            Assert.Contains("Size: Size 3", screen);
            Assert.Contains("txtTimeCount: 02:00", screen);
            Assert.Equal((0, 0, 2, 1), (Player.m_flash, Player.m_addtime, daily.Today_UseFlash, daily.Today_UseAddTime));
            NoErrors();
        }
    }
}
