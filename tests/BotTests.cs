using System.Collections.Generic;
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

namespace Tests
{
    // The mode against a bot hole, from the online lobby: the difficulty, the bot, the match.
    public class BotTests : Game
    {
        /// <summary>
        /// Single throws unless the scene holds exactly one bot hole and exactly one player hole.
        /// </summary>
        static HoleController Bot => Object.FindObjectsOfType<HoleController>().Single(h => h.isBot);
        static HoleController Mine => Object.FindObjectsOfType<HoleController>().Single(h => !h.isBot);
        /// <summary>
        /// Read afresh on each use; the score and count checks below rely on swallowed items no
        /// longer being listed.
        /// </summary>
        static List<ItemController> Items => Object.FindObjectsOfType<ItemController>().ToList();
        static Vector3 At(float x, float z) => new Vector3(x, 0.3f, z);
        /// <summary>
        /// The private stun slider being active is what marks a hole as stunned.
        /// </summary>
        static bool Stunned(HoleController hole) => ((Component)Kit.Get(hole, "imgSliderStun")).gameObject.activeSelf;

        // From the lobby to the match at that difficulty, up to the frame that lays the level out (the bot has not picked yet).
        string StartMatch(string difficulty)
        {
            Play($"scene HomeOnline\nclick HomeOnMn.playBotBtn\nclick HomeOnMn.OnBtnModeClick {difficulty}\nclick HomeOnMn.botModePlay");
            // At most 10 frames, stopping at the first frame that has items, so the screen shown
            // is the freshly laid-out level.
            for (int f = 0; f < 10 && Items.Count == 0; f++) Engine.Step();
            return Program.Show();
        }

        // Items dropped into a hole's mouth are swallowed on the next step.
        static void Feed(HoleController hole, IEnumerable<ItemController> items)
        {
            // The raised y of 0.3 matches the height that At gives items.
            foreach (var item in items) item.transform.position = hole.transform.position + Vector3.up * 0.3f;
            Engine.Step();
        }

        [Fact]
        public void TheDifficultyIsChosenShownKeptAndReadByTheBot()
        {
            Start("HomeOnline");
            Play("scene GamePlay_Test\nwait 0.04"); // never chosen: the bot plays Easy and keeps it
            Assert.Equal(BotDifficulty.Easy, Bot.botDifficulty);
            // With -1 as the default, reading 0 shows that Easy was stored, not merely absent.
            Assert.Equal(0, PlayerPrefs.GetInt("BotDifficulty", -1));

            Assert.Contains("PlayBotBtn: Play vs Bot", Play("scene HomeOnline"));
            var modes = (List<ButtonMode>)Kit.Get(Object.FindFirstObjectByType<HomeOnMn>(), "buttonModes");
            // A non-Hard mode is white when chosen and grey otherwise; Hard uses red when chosen
            // and dark red otherwise.
            Color32 white = new(255, 255, 255, 255), grey = new(140, 140, 140, 255), red = new(255, 0, 0, 255), darkRed = new(140, 0, 0, 255);
            void Chosen(BotDifficulty d, params Color32[] colours)
            {
                Assert.Equal((int)d, PlayerPrefs.GetInt("BotDifficulty", -1));
                // The colours are compared as strings, which round them, so float noise from
                // converting bytes such as 140/255 cannot fail the check.
                Assert.Equal(colours.Select(c => ((Color)c).ToString()), modes.Select(m => m.bgBtn.color.ToString()));
            }
            var screen = Play("click HomeOnMn.playBotBtn");
            Assert.Contains("[PopupModeChoosen]", screen);
            Assert.Contains("BtnHard: Hard", screen);
            Chosen(BotDifficulty.Easy, white, grey, darkRed);
            // The buttons run Easy, Medium, Hard, as the colour checks show.
            modes[2].btn.onClick.Invoke();
            Chosen(BotDifficulty.Hard, grey, grey, red);
            modes[1].btn.onClick.Invoke();
            Chosen(BotDifficulty.Medium, grey, white, darkRed);

            screen = Play("click HomeOnMn.OnClosePopupModeChoosen");
            Assert.DoesNotContain("[PopupModeChoosen]", screen);
            Assert.Contains("[LobbyPanel]", screen);
            Play("click HomeOnMn.playBotBtn"); // opened again: Easy again
            Chosen(BotDifficulty.Easy, white, grey, darkRed);

            modes[2].btn.onClick.Invoke();
            screen = Play("click HomeOnMn.botModePlay\nwait 0.04");
            Assert.DoesNotContain("[LobbyPanel]", screen);
            Assert.Contains("Bot score: 0", screen);
            Assert.Equal(BotDifficulty.Hard, Bot.botDifficulty);
            NoErrors();
        }

        [Fact]
        public void TheBotWalksToItemsByItsDifficultyAndGrowsAsItSwallows()
        {
            Start("HomeOnline");
            // The table gives speed per fixed step; dividing by the step length gives units per
            // second, e.g. 0.1 at 0.02 s is 5.
            float speed = GameData.Instance.cSVHoleDatas[1].Speed / Time.fixedDeltaTime;
            foreach (var (d, multiplier) in new[] { ("Easy", 0.9f), ("Medium", 1f), ("Hard", 1.2f) })
            {
                StartMatch(d);
                var items = Items;
                var given = (List<Transform>)Kit.Get(Bot, "listItemTF"); // the level's items, each once
                // Equal counts plus containment show that each item appears exactly once.
                Assert.True(given.Count == items.Count && items.All(i => given.Contains(i.transform)));
                // Around the bot at (6,-6): a near pair X, a lone item L, a group G of 5 further east,
                // another group G2 south beside the player's hole; the rest far away.
                var bot = Bot;
                bot.transform.position = new Vector3(6, 0, -6);
                Mine.transform.position = new Vector3(6, 0, -13.5f);
                var places = new[] { At(3, -6), At(3, -5.4f), At(7, -1.5f),
                    At(13, -6), At(13.6f, -6), At(13, -6.6f), At(13.6f, -6.6f), At(13.3f, -5.4f),
                    At(6, -11), At(6.6f, -11), At(6, -11.6f), At(6.6f, -11.6f), At(6.3f, -11.3f) };
                // Items past the 13 placed are sent far off, 8 units apart, so they never compete.
                // With fewer than 13 items, some places stay empty.
                for (int i = 0; i < items.Count; i++) items[i].transform.position = i < places.Length ? places[i] : At(-40 - 8 * i, 40);
                // Easy: the lone item; Medium: the nearest, sometimes the second; Hard: the group away from the player's hole.
                var expected = d == "Easy" ? new[] { 2 } : d == "Medium" ? new[] { 0, 1 } : new[] { 3 };
                var agent = bot.GetComponent<NavMeshAgent>();
                agent.stoppingDistance = 100; // arrived everywhere: the bot stays and picks again each frame
                var picked = new SortedSet<int>();
                bool paused = false;
                for (int f = 0; f < 100; f++)
                {
                    Engine.Step();
                    // Destinations lie on the ground, so the item's y of 0.3 is dropped before
                    // comparing.
                    int to = items.FindIndex(i => new Vector3(i.transform.position.x, 0, i.transform.position.z) == agent.destination);
                    if (to >= 0) picked.Add(to); // (before its first pick the agent may head for its own spot)
                    paused |= agent.speed == 0;
                }
                // A SortedSet enumerates in ascending order, so each expected array must be
                // ascending.
                Assert.Equal(expected, picked);
                Assert.Equal(d == "Easy", paused); // only Easy stops at times

                // With no stopping distance the bot really walks up to an item and swallows it.
                agent.stoppingDistance = 0;
                float fastest = 0;
                int first = -1;
                for (int f = 0; f < 500 && first < 0; f++)
                {
                    Engine.Step();
                    fastest = Mathf.Max(fastest, agent.speed);
                    first = items.FindIndex(i => !i.gameObject.activeSelf);
                }
                // Checked to 3 decimals, against the highest speed seen on any frame.
                Assert.Equal(speed * multiplier, fastest, 3); // Easy slower, Hard faster
                Assert.Contains(first, expected);
            }
            // The Hard bot swallows the whole group, 10 points each, and grows by the holes' table.
            for (int f = 0; f < 500 && Items.Count(i => i.transform.position.x > 12) > 0; f++) Engine.Step();
            var screen = Play("wait 1");
            // G's 5 items at 10 points each give 50; the first item swallowed above is one of
            // them.
            Assert.Contains("Bot score: 50", screen);
            Assert.Contains("BotSize: Size 2", screen);
            Assert.Equal(GameData.Instance.cSVHoleDatas[2].Scale, Bot.transform.localScale.x, 3);
            Assert.Contains("Your score: 0", screen);
            NoErrors();
        }

        [Fact]
        public void EverySwallowScoresTenAndTheLastItemDecidesTheMatch()
        {
            Player.m_level = 3; // Level_4: an even number of items, for the draw
            Start("HomeOnline");
            var screen = StartMatch("Medium");
            Assert.Contains("Your score: 0", screen);
            Assert.Contains("Bot score: 0", screen);
            int count = Items.Count;
            var game = GameController.Instance;
            Engine.Step(); // (the bot starts on a gift in this level)

            // One item in both mouths at once: one eater, 10 points.
            int before = game.currentScore + game.botScore;
            Mine.transform.position = new Vector3(30, 0, 30);
            Bot.transform.position = new Vector3(32, 0, 30);
            Items[0].transform.position = At(31, 30);
            Engine.Step();
            Assert.Equal(before + 10, game.currentScore + game.botScore);
            int mine = game.currentScore, bots = game.botScore;
            Feed(Mine, Items.Take(3));
            Feed(Bot, Items.Take(2));
            screen = Play("wait 0.02");
            Assert.Contains($"Your score: {mine + 30}", screen);
            Assert.Contains($"Bot score: {bots + 20}", screen);
            Assert.DoesNotContain("[ResultPanel]", screen);
            Feed(Mine, Items);
            Assert.Contains("txtResultPopup: You Win!", Play("wait 0.02"));

            // Retry: the match again, from nothing; the bot takes all.
            screen = Play("click PopupGameplay.btnRetry\nwait 0.04");
            Assert.Contains("Your score: 0", screen);
            // Whatever the bot eats during the 0.04 s wait counts, so its score is read rather
            // than fixed.
            Assert.Contains($"Bot score: {GameController.Instance.botScore}", screen);
            Assert.DoesNotContain("[ResultPanel]", screen);
            // The player has 0, so the items left plus the bot's score divided by 10 must give the
            // full level.
            Assert.Equal(count, Items.Count + GameController.Instance.botScore / 10); // the whole level again
            Feed(Bot, Items);
            Assert.Contains("txtResultPopup: You Lose!", Play("wait 0.02"));

            Play("click PopupGameplay.btnRetry\nwait 0.04");
            // Half of the level goes to the player; the bot ends with the other half, including
            // anything it ate during the wait. With 20 items each side has 100.
            Feed(Mine, Items.Take(count / 2));
            Feed(Bot, Items);
            screen = Play("wait 0.02");
            Assert.Contains($"Your score: {count * 5}", screen);
            Assert.Contains("txtResultPopup: It's a Draw!", screen);

            // What the bot swallows acts on the bot: a bomb stuns it; a coin or a gift gives the player nothing.
            Player.m_level = 4; // Level_5: bombs, coins, gifts
            int coins = Player.m_coin;
            Play("scene GamePlay_Test\nwait 0.04");
            // Plain items have an empty type; only bombs, coins and gifts are fed here.
            Feed(Bot, Items.Where(i => i.type != ""));
            screen = Play("wait 0.02");
            Assert.Equal((true, false), (Stunned(Bot), Stunned(Mine)));
            Assert.Equal(coins, Player.m_coin);
            // Had the gift counted for the player, a Claim offer would be shown.
            Assert.DoesNotContain("Claim", screen);

            // The quit popup's Home: back to the lobby.
            screen = Play("click MainCanvas.OpenPopupSetting\nclick PopupSetting.Home\nclick PopupQuit.Home\nwait 0.1");
            Assert.Contains("PlayBotBtn: Play vs Bot", screen);
            Assert.DoesNotContain("[PopupGameplay]", screen);
            NoErrors();
        }
    }
}
