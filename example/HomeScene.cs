/*
 * Builds the home screen scene. On the first load it makes the four list-item prefabs (skin,
 * avatar, frame, theme), caches them in s_homeUI and adds them to the object pool; the skin, theme
 * and profile setups later take them by array position, so the array's order matters. Next it puts
 * HomeManager on CanvasHome, creates the five tab panels and their tab buttons in matching order,
 * and fills each content and popup with its labels, buttons and lists, leaving every popup hidden.
 * The small helpers each create a child object, hand it to a named field on its owner, and return
 * it so that calls can nest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// Kept for the whole run; indexes 0 to 3 hold the skin, avatar, frame and theme items.
        /// </summary>
        static GameObject[] s_homeUI;

        // The home screen: HomeManager with its five tab contents and tab buttons, its popups, and the UI prefabs it spawns.
        static void Home()
        {
            Common();
            // the list items the contents and the profile spawn (skins, avatars, frames, themes), in the scene's pool
            var ui = s_homeUI ??= new[]
            {
                Kit.Asset("ItemSelectSkin", a =>
                {
                    var s = a.AddComponent<ItemSelectSkin>();
                    Kit.Set(s, "txtName", Kit.Add<TextMeshProUGUI>(a, "txtName"));
                    // Label returns the Buy object, so the price text is created inside it.
                    Kit.Set(s, "txtPrice", Kit.Add<TextMeshProUGUI>(Label(s, "GO_Buy", "Buy"), "txtPrice"));
                    Labels(s, "GO_Selected", "In preview", "GO_Tick", "Owned");
                }),
                Kit.Asset("ItemSelectAvatar", a => Labels(a.AddComponent<ItemSelectAvatar>(), "GO_Lock", "Locked", "GO_Tick", "Chosen")),
                Kit.Asset("ItemSelectFrame", a => Labels(a.AddComponent<ItemSelectFrame>(), "GO_Tick", "Chosen")),
                Kit.Asset("ItemTheme", a =>
                {
                    var t = a.AddComponent<ItemTheme>();
                    Kit.Set(t, "txtNameMap", Kit.Add<TextMeshProUGUI>(a, "txtNameMap"));
                    var lockGo = Kit.Child(a, "GO_Lock");
                    Kit.Set(t, "GO_Lock", lockGo);
                    Kit.Set(t, "txtLockText", Kit.Add<TextMeshProUGUI>(lockGo, "txtLockText"));
                }),
            };
            Kit.Root("ObjectPooling").AddComponent<ObjectPoolingManager>().listPrefab.AddRange(ui);

            var home = Kit.Root("CanvasHome").AddComponent<HomeManager>();
            Label(home, "GO_NoticeShop", "Free coins");
            // The content calls run in the order Shop, Skins, Home, Themes, Achievements, which
            // sets listContent's order. The tabs array below lists its actions in the same order,
            // so index i in itemSelectTabMenus and index i in listContent belong to the same
            // section.
            home.shopContent = Content<ShopContent>(home, "ShopPanel");
            home.skinHoleContent = Content<SkinHoleContent>(home, "SkinsPanel");
            home.homeContent = Content<HomeContent>(home, "HomePanel");
            home.themeContent = Content<ThemeContent>(home, "ThemesPanel");
            home.achievementsContent = Content<AchievementsContent>(home, "AchievementsPanel");
            UnityAction[] tabs = { home.SelectTab_Shop, home.SelectTab_Skin, home.SelectTab_Home, home.SelectTab_Theme, home.SelectTab_Achievement };
            foreach (var select in tabs)
            {
                // The child name drops the method name's first ten characters, "SelectTab_", so
                // SelectTab_Shop gives TabShop and SelectTab_Achievement gives TabAchievement.
                var tab = Kit.Add<ItemSelectTabMenu>(home.gameObject, "Tab" + select.Method.Name.Substring(10));
                tab.gameObject.AddComponent<Animator>();
                Btn(tab, "btnSelect", select);
                home.itemSelectTabMenus.Add(tab);
            }

            // shop: the packs' buttons and the daily free coins
            Labels(home.shopContent, "GO_IAPBeginner", "Beginner Pack", "GO_IAPRemoveAds", "Remove Ads", "GO_IAPSkinHole", "Skin Pack",
                "GO_Button_Coin_Free", "Free 100 coins", "GO_Button_Coin_Ads", "Watch a video: 100 coins");

            // skins: the list and the buy/select button under the preview
            var skins = home.skinHoleContent;
            Kit.Set(skins, "prefabItemSelectSkin", ui[0]);
            // A null field gives a child named "Button" that Btn stores on no field; the next
            // lines give it an image and store it as GO_Button.
            var button = Btn(skins, null, skins.Click).gameObject;
            button.AddComponent<Image>();
            Kit.Set(skins, "GO_Button", button);
            // The Equipped, Equip and Buy labels, with the price, sit inside that button rather
            // than on the skins panel.
            Label(skins, "GO_Selected", "Equipped", button);
            Label(skins, "GO_Select", "Equip", button);
            Kit.Set(skins, "txtPrice", Kit.Add<TextMeshProUGUI>(Label(skins, "GO_Buy", "Buy", button), "txtPrice"));

            Kit.Set(home.themeContent, "PrefabItemTheme", ui[3]);

            // home: lives, progress gift, chests, daily reward and daily active, offers
            var main = home.homeContent;
            // The lock labels give levels 3 and 16 as plain text; nothing here ties them to any
            // unlock check.
            Labels(main, "GO_InfinitiLife", "Unlimited lives", "GO_NoticeDailyActive", "New", "GO_NoticeStarChest", "New", "GO_NoticeLevelChest", "New",
                "GO_DailyRewardLock", "Unlocks at level 3", "GO_DailyActiveLock", "Unlocks at level 16", "GO_IAPRemoveAds", "Remove Ads", "GO_IAPBeginner", "Beginner Pack");
            Btn(main, "btnDailyReward", home.OpenDailyReward);
            Btn(main, "btnDailyActive", home.OpenDailyActive);
            Btn(main, "btnLevelChest", home.OpenLevelChest);
            Btn(main, "btnStarChest", home.OpenStarChest);
            // The start-level popup is a child of the home content, not of HomeManager.
            var startLevel = Popup<PopupStartLevel>(main, "popupStartLevel");
            Btn(startLevel, "btnSelectFlash", startLevel.ChooseBooster_1);
            Btn(startLevel, "btnSelectAddTime", startLevel.ChooseBooster_2);
            // Each list gets four new Sprite objects, one list for the popup and one for its
            // button.
            Kit.Set(startLevel, "sprsPopup", Enumerable.Range(0, 4).Select(_ => new Sprite()).ToList());
            Kit.Set(startLevel, "sprsButton", Enumerable.Range(0, 4).Select(_ => new Sprite()).ToList());
            // A null parent puts the label on the popup itself, and false keeps both selection
            // marks hidden.
            Label(startLevel, "GO_SelectedBooster_1", "Selected", null, false);
            Label(startLevel, "GO_SelectedBooster_2", "Selected", null, false);

            // popups
            Label(Popup<PopupRefillLive>(home, "popupRefillLive"), "GO_Buy_Disable", "Not enough coins");
            Labels(Popup<PopupSetting>(home, "popupSetting"), "GO_IconOFF_Music", "Music off", "GO_IconOFF_Sound", "Sound off", "GO_IconOFF_Vibration", "Vibration off");
            Labels(Popup<PopupStarChest>(home, "popupStarChest"), "GO_Claim", "Claim", "GO_Continue", "Continue");
            Labels(Popup<PopupLevelChest>(home, "popupLevelChest"), "GO_Claim", "Claim", "GO_Continue", "Continue");
            // The three offers are typed as the Popup base so that one loop gives each the same
            // "No thanks" text.
            foreach (Popup offer in new Popup[] { Popup<PopupIAP_BeginnerPack>(home, "popupIAP_BeginnerPack"),
                Popup<PopupIAP_RemovePack>(home, "popupIAP_RemovePack"), Popup<PopupIAP_MegaPiggy>(home, "popupIAP_MegaPiggy") })
            {
                var noThanks = Kit.Add<TextMeshProUGUI>(offer.gameObject, "txtNoThanks");
                noThanks.text = "No thanks";
                // CreateDelegate binds the offer's method named "Close" by name and throws
                // ArgumentException when the popup's type has no such method matching UnityAction;
                // the cast is needed because CreateDelegate returns a plain Delegate.
                noThanks.gameObject.AddComponent<Button>().onClick.AddListener((UnityAction)Delegate.CreateDelegate(typeof(UnityAction), offer, "Close"));
                Kit.Set(offer, "txtNoThanks", noThanks);
            }

            var daily = Popup<PopupDailyReward>(home, "popupDailyReward");
            Label(daily, "GO_Claim", "Claim");
            // There are seven days, each a tuple of type and amount; Day1 gives 100 coins and Day7
            // gives one gift.
            var rewards = new[] { (TypeItem.COIN, 100), (TypeItem.FLASH, 1), (TypeItem.COIN, 200), (TypeItem.ADDTIME, 1),
                (TypeItem.COIN, 300), (TypeItem.BOOSTER_MAGNET, 2), (TypeItem.GIFT, 1) };
            for (int i = 0; i < rewards.Length; i++)
            {
                var day = Kit.Add<ItemDailyReward>(daily.gameObject, "Day" + (i + 1));
                (day.typeItem, day.amount) = rewards[i];
                // Enum values print by name, so day one reads "COIN x100".
                day.gameObject.AddComponent<TextMeshProUGUI>().text = day.typeItem + " x" + day.amount;
                Label(day, "GO_Claimed", "Claimed", null, false);
                daily.dailyRewards.Add(day);
            }

            var gifts = Popup<PopupClaimTreasure>(home, "popupClaimTreasure");
            // Kit.Get's result is cast to the list type, so the popup's listItemGift field must
            // already hold a List<ItemGift>; Gift1 to Gift3 are appended to it.
            for (int i = 0; i < 3; i++) ((List<ItemGift>)Kit.Get(gifts, "listItemGift")).Add(Kit.Add<ItemGift>(gifts.gameObject, "Gift" + (i + 1)));

            // daily active: the treasures, the noon and night quests, each with its menu button
            var treasure = Popup<PopupTreasure>(home, "popupTreasure");
            var hunt = Kit.Add<ContentTreasureHunt>(treasure.gameObject, "ContentTreasureHunt");
            // The noon and night contents start hidden, and the treasure hunt starts shown.
            var noon = Kit.Add<SolroLio.ContentNoonActive>(treasure.gameObject, "ContentNoonActive", false);
            var night = Kit.Add<SolroLio.ContentNightActive>(treasure.gameObject, "ContentNightActive", false);
            Kit.Set(treasure, "contentTreasureHunt", hunt);
            Kit.Set(treasure, "contentNoonActive", noon);
            Kit.Set(treasure, "contentNightActive", night);
            // The menu buttons join listItemSelectMenu in the order treasure, noon, night.
            foreach (var menu in new[] { "MenuTreasure", "MenuNoon", "MenuNight" })
                ((List<ItemSelectMenuTreasure>)Kit.Get(treasure, "listItemSelectMenu")).Add(Kit.Add<ItemSelectMenuTreasure>(treasure.gameObject, menu));
            for (int i = 0; i < 6; i++)
            {
                // Quests 1 to 3 go under the noon content and quests 4 to 6 under the night
                // content, and all six go into one itemQuestActives list.
                var quest = Kit.Add<ItemQuestActive>(i < 3 ? noon.gameObject : night.gameObject, "Quest" + (i + 1));
                Kit.Set(quest, "txtTitle", Kit.Add<Text>(quest.gameObject, "txtTitle"));
                Labels(quest, "GO_ButtonComplete", "Completed", "GO_ButtonClaim", "Claim", "GO_ButtonGo", "Go",
                    "GO_TextUnlock", i < 3 ? "Unlocks at 11:00 - 15:00" : "Unlocks at 19:00 - 22:00");
                treasure.itemQuestActives.Add(quest);
            }
            Labels(hunt, "GO_LockOpen_Online", "Locked", "GO_ButtonOpen_Online", "Open", "GO_ButtonComplete_Online", "Completed", "GO_ButtonClaim_Quest", "Claim",
                "GO_ButtonPlay_Quest", "Play", "GO_ButtonComplete_Quest", "Completed", "GO_ButtonOpen_Lucky", "Open", "GO_ButtonCompleted_Lucky", "Completed");
            // The confirm box starts hidden, and the price text lives inside it.
            var confirmLucky = Kit.Child(hunt.gameObject, "PopupConfirmLucky", false);
            Kit.Set(hunt, "GO_PopupConfirm", confirmLucky);
            Kit.Set(hunt, "txtPrice", Kit.Add<Text>(confirmLucky, "txtPrice"));

            // profile: name, avatars and frames, and the confirm-buy box of a locked avatar
            var profile = Popup<PopupProfile>(home, "popupProfile");
            Kit.Set(profile, "prefab_ItemAvatarSelect", ui[1]);
            Kit.Set(profile, "prefab_ItemFrameSelect", ui[2]);
            // The profile's confirm-buy box also starts hidden and holds the price and the avatar
            // image.
            var confirmBuy = Kit.Child(profile.gameObject, "PopupConfirmBuy", false);
            Kit.Set(profile, "GO_PopupConfirmBuy", confirmBuy);
            Kit.Set(profile, "txtPrice", Kit.Add<TextMeshProUGUI>(confirmBuy, "txtPrice"));
            Kit.Set(profile, "imgAvatar", Kit.Add<Image>(confirmBuy, "imgAvatar"));
        }

        // A tab's content: a UI panel the tabs slide in and out; only the home one shows at first.
        static T Content<T>(HomeManager home, string name) where T : Component
        {
            // Only "HomePanel" starts active; every other tab's panel is created hidden.
            var go = Kit.Child(home.gameObject, name, name == "HomePanel");
            go.AddComponent<RectTransform>();
            // Each panel joins listContent in the order of the calls.
            home.listContent.Add(go);
            return go.AddComponent<T>();
        }

        // A hidden popup of the given type, set on the owner's field.
        static T Popup<T>(Component owner, string field) where T : Popup => Part<T>(owner, field, owner.gameObject, field, false);

        // A button (on the owner's field, when named) whose tap runs the action.
        static Button Btn(Component owner, string field, UnityAction click)
        {
            // Without a field, the child is named "Button" and no field is set.
            var button = Kit.Add<Button>(owner.gameObject, field ?? "Button");
            button.onClick.AddListener(click);
            if (field != null) Kit.Set(owner, field, button);
            return button;
        }

        // An object the owner switches on and off (its field), showing a text the player reads.
        static GameObject Label(Component owner, string field, string text, GameObject parent = null, bool active = true)
        {
            // A null parent places the label on the owner's own object.
            var label = Kit.Add<TextMeshProUGUI>(parent ?? owner.gameObject, field, active);
            label.text = text;
            // The field gets the label's GameObject, not its text component, so the owner switches
            // the whole object on and off.
            Kit.Set(owner, field, label.gameObject);
            return label.gameObject;
        }

        static void Labels(Component owner, params string[] fieldsAndTexts)
        {
            // Arguments come in pairs, field then text, and each pair becomes one active label on
            // the owner; the loop steps by 2, so the count must be even.
            for (int i = 0; i < fieldsAndTexts.Length; i += 2) Label(owner, fieldsAndTexts[i], fieldsAndTexts[i + 1]);
        }
    }
}
