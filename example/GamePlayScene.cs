// The level scenes: GamePlay (the solo level) and GamePlay_Test (the same level against a bot hole).
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// Built on the first level load and kept for the rest of the run, so both the solo and the
        /// bot scene share one set of prefab objects and later loads skip building them.
        /// </summary>
        static List<GameObject> s_levelPrefabs;

        /// <summary>
        /// Builds the level in dependency order: the pool is filled before anything can spawn from
        /// it, the camera exists before the HUD hands it to the off-screen indicator, and the
        /// player's hole exists before GameController gets it. With bot true it also adds a second
        /// hole driven by a NavMeshAgent, the FPS readout and a visible battle score.
        /// </summary>
        static void GamePlay(bool bot)
        {
            Common();
            // ??= builds the list only while the static is null, so repeated loads of either scene
            // reuse the same prefabs.
            var prefabs = s_levelPrefabs ??= LevelPrefabs();
            Kit.Root("ObjectPooling").AddComponent<ObjectPoolingManager>().listPrefab.AddRange(prefabs);

            var cam = Kit.Root("Main Camera");
            cam.tag = "MainCamera";
            // The camera sits 20 units above the origin and looks straight down (90 degrees about
            // x); orthographic size is half the view's height, so 8 shows 16 world units from top
            // to bottom.
            cam.transform.position = new Vector3(0, 20, 0);
            cam.transform.rotation = Quaternion.Euler(90, 0, 0);
            var camera = cam.AddComponent<Camera>();
            camera.orthographic = true;
            camera.orthographicSize = 8;
            // The virtual camera is on the same object as the real camera and goes to
            // CameraController's "virtualCam" field.
            Kit.Set(Kit.Root("CameraController").AddComponent<CameraController>(), "virtualCam", cam.AddComponent<Cinemachine.CinemachineVirtualCamera>());

            // Only the player's hole, at the origin, goes to GameController; the bot hole at (6,
            // 0, -6) is made here but no field here keeps it.
            var player = Hole("Hole", Vector3.zero, false);
            Kit.Root("GameController").AddComponent<GameController>().holeController = player;
            if (bot) Hole("BotHole", new Vector3(6, 0, -6), true);

            var canvas = Kit.Root("MainCanvas");
            canvas.AddComponent<RectTransform>();
            var main = canvas.AddComponent<MainCanvas>();
            Kit.Add<FloatingJoystick>(canvas, "Joystick");
            if (bot) Kit.Add<TestingFPS>(canvas, "FPS");
            main.TF_MidPanel = Kit.Child(canvas, "Mid").transform;
            main.popupGameplay = Gameplay(canvas, bot, camera, prefabs);

            var win = main.popupWin = Kit.Add<PopupWin>(canvas, "PopupWin", false);
            var stars = Part(win, "GO_StarBar", win.gameObject, "StarBar");
            // Range(1, 3) yields 1, 2 and 3, so the list holds StarPanel1 to StarPanel3 in that
            // order.
            Kit.Set(win, "list_Stars", Enumerable.Range(1, 3).Select(i => Kit.Child(stars, "StarPanel" + i)).ToList());
            Part<TextMeshProUGUI>(win, "txtTime", Part(win, "GO_Time", win.gameObject, "Time"), "txtTime");
            Part<Text>(win, "txtCoin", Part(win, "GO_CoinBar", win.gameObject, "CoinBar"), "txtCoin");
            Kit.Set(win, "GO_ButtonContinue", LabeledButton(win.gameObject, "BtnContinue", "Continue").gameObject);
            Kit.Set(win, "GO_ButtonX2", LabeledButton(win.gameObject, "BtnX2", "x2").gameObject);

            var tutorials = main.popupTutorials = Kit.Add<PopupTutorials>(canvas, "PopupTutorials", false);
            // The list's order is UpSize, Magnet, Indicator, Freeze, which differs from the order
            // of the HUD's booster bars, so an index into GO_Tutorials follows this array.
            Kit.Set(tutorials, "GO_Tutorials", new[] { "UpSize", "Magnet", "Indicator", "Freeze" }
                .Select(b => Kit.Child(tutorials.gameObject, "Tutorial" + b + "Panel", false)).ToList());
            var outOfTime = main.popupOutOfTime = Kit.Add<PopupOutOfTime>(canvas, "PopupOutOfTime", false);
            // First throws when no prefab has exactly this name, so the name must stay in step
            // with LevelPrefabs.
            Kit.Set(outOfTime, "Prefab_ItemTarget", prefabs.First(p => p.name == "ItemTargetEndGame"));
            Btn(outOfTime, "btnPlayOn", outOfTime.PlayOn);
            var lose = main.popupLose = Kit.Add<PopupLose>(canvas, "PopupLose", false);
            // ChooseBooster_1 pairs with the flash button and GO_SelectedBooster_1, and
            // ChooseBooster_2 pairs with add-time and GO_SelectedBooster_2; both selection marks
            // start hidden.
            Btn(lose, "btnSelectFlash", lose.ChooseBooster_1);
            Btn(lose, "btnSelectAddTime", lose.ChooseBooster_2);
            Part(lose, "GO_SelectedBooster_1", lose.gameObject, "SelectedFlash", false);
            Part(lose, "GO_SelectedBooster_2", lose.gameObject, "SelectedAddTime", false);
        }

        // A child part of a component, handed to its field.
        static GameObject Part(Component owner, string field, GameObject parent, string name, bool active = true)
        {
            // It returns the new child rather than the owner, so a call can be nested as the
            // parent of further parts, as txtTime sits inside Time.
            var go = Kit.Child(parent, name, active);
            Kit.Set(owner, field, go);
            return go;
        }

        /// <summary>
        /// This hands the owner's field the component T that Kit.Add returns, not its GameObject,
        /// and returns that component.
        /// </summary>
        static T Part<T>(Component owner, string field, GameObject parent, string name, bool active = true) where T : Component
        {
            var c = Kit.Add<T>(parent, name, active);
            Kit.Set(owner, field, c);
            return c;
        }


        // A hole: kinematic body, its trigger (the mouth, 2.4 times the hole's scale across), its size text and stun bar.
        static HoleController Hole(string name, Vector3 position, bool bot)
        {
            var go = Kit.Root(name);
            go.transform.position = position;
            // Being kinematic, the hole is not moved by forces or collisions; only code changes
            // its position.
            go.AddComponent<Rigidbody>().isKinematic = true;
            var mouth = Kit.Child(go, "Mouth");
            mouth.transform.localScale = new Vector3(2.4f, 1, 2.4f);
            // As a trigger, the mouth raises trigger events when items enter it instead of pushing
            // them away.
            mouth.AddComponent<SphereCollider>().isTrigger = true;
            // Only bots get a NavMeshAgent; the player's hole gets null in its "agent" field.
            var agent = bot ? go.AddComponent<NavMeshAgent>() : null;
            var hole = go.AddComponent<HoleController>();
            hole.isBot = bot;
            Kit.Set(hole, "agent", agent);
            // GetMask returns an int bit mask, which is cast to LayerMask for the field;
            // LevelPrefabs puts every item prefab on this same "Item" layer.
            Kit.Set(hole, "layerItem", (LayerMask)LayerMask.GetMask("Item"));
            // The size text's child is named BotSize on the bot and Size on the player.
            Kit.Set(hole, "txtSize", Kit.Add<TextMeshPro>(go, bot ? "BotSize" : "Size"));
            Kit.Set(hole, "imgSliderStun", Kit.Add<Image>(go, "StunBarPanel", false));
            return hole;
        }

        // The level's HUD: timer, targets, boosters with their locks, amounts and bars, claim bars, ice, the battle score.
        static PopupGameplay Gameplay(GameObject canvas, bool bot, Camera camera, List<GameObject> prefabs)
        {
            var gp = Kit.Add<PopupGameplay>(canvas, "PopupGameplay");
            var go = gp.gameObject;
            Kit.Set(gp, "prefabItemTarget", prefabs.First(p => p.name == "ItemTarget"));
            // The indicator starts with an empty list, the level's orthographic camera and the
            // pool's Indicator prefab.
            var indicator = gp.offScreenIndicator = Kit.Add<OffScreenIndicator>(go, "OffScreenIndicator");
            Kit.Set(indicator, "ListIndicator", new List<Indicator>());
            Kit.Set(indicator, "mainCamera", camera);
            Kit.Set(indicator, "GO_Indicator", prefabs.First(p => p.name == "Indicator"));
            // Each number is the saved level below which that booster stays locked: UpSize 2,
            // Magnet 4, Indicator 6, Freeze 8.
            Booster(gp, "UpSize", "Upsize", "txtAmountUpsize", 2, gp.Booster_UpSize);
            Booster(gp, "Indicator", "Indicator", "txtAmountIndicator", 6, gp.Booster_Indicator);
            Booster(gp, "Magnet", "Magnet", "txtAmountMagnet", 4, gp.Booster_Magnet);
            // Freeze's text goes to txtFreezeTime, while the other three boosters use an amount
            // field.
            Booster(gp, "Freeze", "Freeze", "txtFreezeTime", 8, gp.Booster_Freeze);
            // Bars are appended in the order UpSize, Indicator, Magnet, Freeze, so
            // ListProgressBooster index 0 is UpSize and index 3 is Freeze; the list is added to,
            // not replaced.
            foreach (var b in new[] { "UpSize", "Indicator", "Magnet", "Freeze" }) gp.ListProgressBooster.Add(Kit.Add<Image>(go, b + "BarPanel"));
            // Two hidden images, both named IcePanel, are appended to listImgIce.
            for (int i = 0; i < 2; i++) gp.listImgIce.Add(Kit.Add<Image>(go, "IcePanel", false));
            // For "Coin" this makes a hidden CoinClaimBar on GO_CoinClaimBar with txtCoinClaim
            // inside it; "Event" does the same with Event in each name.
            foreach (var bar in new[] { "Coin", "Event" })
                Part<TextMeshProUGUI>(gp, "txt" + bar + "Claim", Part(gp, "GO_" + bar + "ClaimBar", go, bar + "ClaimBar", false), "txt" + bar + "Claim");
            // The score block starts active only in the bot scene and holds both the player's and
            // the bot's score texts.
            var score = Part(gp, "GO_Score", go, "Score", bot);
            Part<TextMeshProUGUI>(gp, "txtScore", score, "txtScore");
            Part<TextMeshProUGUI>(gp, "txtBotScore", score, "txtBotScore");
            // The result panel and the Retry button inside it start hidden.
            var result = Part(gp, "GO_ResultPanel", go, "ResultPanel", false);
            Part<TextMeshProUGUI>(gp, "txtResultPopup", result, "txtResultPopup");
            Kit.Set(gp, "btnRetry", LabeledButton(result, "BtnRetry", "Retry"));
            return gp;
        }

        // A booster button: its lock (shown below its saved level, labelled with the level as the game shows it), its amount, the use on tap.
        static void Booster(PopupGameplay gp, string button, string part, string amountText, int level, UnityAction use)
        {
            // For button "UpSize" and part "Upsize", this wires btnUpSize to the use action,
            // stores the hidden LockUpSize child on GO_Lock_Upsize, and puts AmountUpSize with its
            // text under the button, so child names follow button while lock and amount fields
            // follow part.
            var btn = Btn(gp, "btn" + button, use);
            // The label shows level + 1, so level 2 reads "Unlocks at level 3".
            var locked = LabeledButton(btn.gameObject, "Lock" + button, "Unlocks at level " + (level + 1)).gameObject;
            locked.SetActive(false);
            Kit.Set(gp, "GO_Lock_" + part, locked);
            Part<TextMeshProUGUI>(gp, amountText, Part(gp, "GO_Amount_" + part, btn.gameObject, "Amount" + button), amountText);
        }

        // The pool's prefabs: every item and tile the level and map files name, and the UI pieces the scripts spawn.
        static List<GameObject> LevelPrefabs()
        {
            // Each pair is a prefab name and the type written to ItemController.type; Apple and
            // Burger get an empty type.
            var list = new[] { ("Apple", ""), ("Burger", ""), ("Bomb", "Bomb"), ("Coin", "Coin"), ("Gift", "Event"), ("Booster_AddTime", "AddTime") }
                .Select(x => Kit.Asset(x.Item1, go =>
                {
                    // This layer is the one the holes' "layerItem" mask selects.
                    go.layer = LayerMask.NameToLayer("Item");
                    go.transform.localScale = Vector3.one * 0.7f;
                    var item = go.AddComponent<ItemController>();
                    item.type = x.Item2;
                    item.m_index = -1;
                    // Only the "Coin" type gets a coin bonus, 10; every other item gets 0.
                    item.m_coinBonus = x.Item2 == "Coin" ? 10 : 0;
                    item.coll = go.AddComponent<SphereCollider>();
                    item.rgItem = go.AddComponent<Rigidbody>();
                })).ToList();
            foreach (var tile in new[] { "Ground", "Road" })
                list.Add(Kit.Asset(tile, go => { go.AddComponent<ItemGridController>().id = tile; go.AddComponent<BoxCollider>(); }));
            list.Add(Kit.Asset("ItemTarget", go =>
            {
                go.AddComponent<RectTransform>();
                var target = go.AddComponent<ItemTarget>();
                target.img = Kit.Add<Image>(go, "img");
                Kit.Set(target, "GO_Tick", Kit.Add<Animator>(go, "TickPanel", false).gameObject);
            }));
            // The end-game target's tick child starts hidden and reaches its GO_Tick field through
            // Part.
            list.Add(Kit.Asset("ItemTargetEndGame", go => Part(go.AddComponent<ItemTargetEndGame>(), "GO_Tick", go, "TickPanel", false)));
            list.Add(Kit.Asset("ItemMoveTarget", go => go.AddComponent<ItemMoveToTarget>()));
            list.Add(Kit.Asset("Indicator", go => go.AddComponent<Indicator>().arrowUI = Kit.Child(go, "ArrowPanel").AddComponent<RectTransform>()));
            list.Add(Kit.Asset("VFX_Bomb", go => go.AddComponent<CFX_AutoStopLoopedEffect>()));
            list.Add(Kit.Asset("TxtExp", go => go.AddComponent<TxtBonusExp>()));
            return list;
        }
    }
}
