// Every scene the game loads, built in code as its Unity scene holds it.
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        public static void RegisterAll()
        {
            Kit.Register("Home", Home);
            // Both gameplay names share one builder and differ only in the flag passed to it.
            Kit.Register("GamePlay", () => GamePlay(false));
            Kit.Register("GamePlay_Test", () => GamePlay(true));
            Kit.Register("HomeOnline", HomeOnline);
            Kit.Register("OnlineMode", OnlineMode);
        }

        /// <summary>
        /// Set once the skin prefabs are registered, so later scene builds in the same run skip
        /// that step.
        /// </summary>
        static bool s_assetsMade;

        // A button with its label.
        static Button LabeledButton(GameObject parent, string name, string label, bool active = true)
        {
            var button = Kit.Add<Button>(parent, name, active);
            button.gameObject.AddComponent<TextMeshProUGUI>().text = label;
            return button;
        }

        // The managers that live across scenes, made by the first scene that loads; the hole skins' prefabs.
        static void Common()
        {
            // This runs before the managers check below, so it happens even when the managers
            // already exist.
            if (!s_assetsMade)
            {
                s_assetsMade = true;
                foreach (var skin in new[] { "Classic", "Lava", "Ocean", "Galaxy" })
                    Resources.Register("Prefabs/Skins/" + skin, Kit.Asset("Skin_" + skin));
            }
            // A GameData still present means the managers made by an earlier scene were kept, so
            // nothing more is built.
            if (Object.FindFirstObjectByType<GameData>()) return;
            var managers = Kit.Root("Managers");
            Object.DontDestroyOnLoad(managers);
            // AddComponent runs each Awake at once, so GameData reads its tables and the saves
            // before the other managers' Awake calls use them.
            managers.AddComponent<GameData>();
            managers.AddComponent<GameManager>();
            managers.AddComponent<SoundManager>();
            managers.AddComponent<VibrationManager>();

            var loading = Kit.Root("CanvasLoading").AddComponent<CanvasLoading>();
            // The names given match CanvasLoading's private serialized fields, which it uses to
            // show and hide each panel.
            Kit.Set(loading, "GO_LoadingGamePlay", Kit.Child(loading.gameObject, "PanelLoadingGamePlay", false));
            Kit.Set(loading, "GO_LoadingHome", Kit.Child(loading.gameObject, "PanelLoadingHome", false));

            var coins = Kit.Root("CanvasCoin").AddComponent<CoinManager>();
            // CoinManager's own code does not keep itself across scenes, so it is kept here.
            Object.DontDestroyOnLoad(coins);
            Kit.Set(coins, "txtCoin", Kit.Add<TextMeshProUGUI>(coins.gameObject, "Coins"));
            Kit.Set(coins, "prefabCoin", Kit.Asset("Coin_Icon"));
            coins.tfSpawnCoin = Kit.Child(coins.gameObject, "SpawnCoin").transform;
        }
    }
}
