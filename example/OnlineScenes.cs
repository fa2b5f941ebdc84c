// The online scenes: the lobby with the in-process FishNet server, and the match scene loaded beside it.
using System.Collections.Generic;
using FishNet.Managing;
using FishNet.Object;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// Builds the lobby UI and then, when a network manager comes back from Keep, the
        /// server-side prefabs; it ends by starting the server on the lobby's port.
        /// </summary>
        static void HomeOnline()
        {
            Common();
            var lobby = Kit.Root("HomeOnMn").AddComponent<HomeOnMn>();
            var canvas = Kit.Child(lobby.gameObject, "LobbyPanel");
            Kit.Set(lobby, "canvasLobbyObject", canvas);
            Kit.Set(lobby, "ipAddress", "127.0.0.1");
            Kit.Set(lobby, "notify", Kit.Add<TextMeshProUGUI>(canvas, "Notify"));
            Kit.Set(lobby, "playBtn", LabeledButton(canvas, "PlayBtn", "Play Online"));
            Kit.Set(lobby, "ipAddressInputField", Kit.Add<TMP_InputField>(canvas, "IpAddress"));
            Kit.Set(lobby, "portInputField", Kit.Add<TMP_InputField>(canvas, "Port"));
            Kit.Set(lobby, "playBotBtn", LabeledButton(canvas, "PlayBotBtn", "Play vs Bot"));
            // The room panel, the leave button and the mode popup all start hidden.
            var room = Kit.Child(canvas, "RoomPanel", false);
            Kit.Set(lobby, "roomPanel", room);
            Kit.Set(lobby, "roomInputField", Kit.Add<TMP_InputField>(room, "RoomName"));
            Kit.Set(lobby, "createRoomBtn", LabeledButton(room, "CreateRoomBtn", "Create Room"));
            Kit.Set(lobby, "joinRoomBtn", LabeledButton(room, "JoinRoomBtn", "Join Room"));
            Kit.Set(lobby, "leaveRoomBtn", LabeledButton(canvas, "LeaveRoomBtn", "Leave Room", false));
            var popup = Kit.Child(canvas, "PopupModeChoosen", false);
            Kit.Set(lobby, "popupModeChoosen", popup);
            Kit.Set(lobby, "botModePlay", LabeledButton(popup, "BotModePlay", "Play"));
            LabeledButton(popup, "CloseBtn", "Close").onClick.AddListener(lobby.OnClosePopupModeChoosen); // wired in the scene, as Unity's inspector does
            var modes = new List<ButtonMode>();
            // Each difficulty gets one button labelled with the enum name, such as "Easy", along
            // with its own background Image and its difficulty value.
            foreach (var d in new[] { BotDifficulty.Easy, BotDifficulty.Medium, BotDifficulty.Hard })
            {
                var b = LabeledButton(popup, "Btn" + d, d.ToString());
                modes.Add(new ButtonMode { btn = b, bgBtn = b.gameObject.AddComponent<Image>(), difficult = d });
            }
            Kit.Set(lobby, "buttonModes", modes);

            // The server side, kept across scenes: FishNet's manager with the player spawner, and the rooms.
            var network = Kit.Keep<NetworkManager>("NetworkManager");
            // Unity's bool test is false for null or destroyed objects, so nothing below runs
            // unless Keep returns a live manager.
            if (!network) return;
            network.PlayerPrefab = Kit.Asset<NetworkObject>("PlayerNetwork", n => n.gameObject.AddComponent<PlayerNetwork>());
            var rooms = network.gameObject.AddComponent<RoomManager>();
            // The HoleOn prefab is a networked object with a body and a trigger sphere.
            var hole = Kit.Asset<HoleControllerOn>("HoleOn", h =>
            {
                h.gameObject.AddComponent<NetworkObject>();
                h.gameObject.AddComponent<Rigidbody>();
                h.gameObject.AddComponent<SphereCollider>().isTrigger = true;
            });
            // The prefab's uiRender field is set to null.
            Kit.Set(hole, "uiRender", null);
            Kit.Set(rooms, "holePrefab", hole);
            Kit.Set(rooms, "gameControllerPrefab", Kit.Asset<GameControllerOn>("GameControllerOn", g => g.gameObject.AddComponent<NetworkObject>()));
            // Kit.Get returns an object, and the cast unboxes it, which throws
            // InvalidCastException unless the lobby's port field holds exactly a ushort.
            network.ServerManager.StartConnection((ushort)Kit.Get(lobby, "port"));
        }

        /// <summary>
        /// Built on the first OnlineMode load and reused after that, together with s_txtExp.
        /// </summary>
        static List<GameObject> s_onlinePrefabs;
        static GameObject s_txtExp;

        static void OnlineMode()
        {
            Common();
            var ui = Kit.Root("CanvasOnline").AddComponent<UIRender>();
            // Substring(3) drops the "txt" prefix for the child's name, so txtTime becomes Time
            // and txtYourScore becomes YourScore.
            foreach (var f in new[] { "txtTime", "txtYourScore", "txtEnemyScore", "txtNotification" })
                Kit.Set(ui, f, Kit.Add<TextMeshProUGUI>(ui.gameObject, f.Substring(3)));
            // The result popup is created active here, unlike the level scene's hidden result
            // panel.
            var result = Kit.Child(ui.gameObject, "PopupResult");
            Kit.Set(ui, "popupResult", result);
            Kit.Set(ui, "txtResult", Kit.Add<TextMeshProUGUI>(result, "Result"));
            Kit.Set(ui, "retryBtn", LabeledButton(result, "RetryBtn", "Retry"));
            Kit.Set(ui, "homeBtn", LabeledButton(ui.gameObject, "HomeBtn", "Home"));
            Kit.Add<FloatingJoystick>(ui.gameObject, "Joystick");

            var cam = Kit.Root("Main Camera");
            cam.tag = "MainCamera";
            cam.AddComponent<Camera>();
            // Unlike the level scene, the virtual camera here is on its own child object under the
            // camera.
            Kit.Set(cam.AddComponent<CameraController>(), "virtualCam", Kit.Add<Cinemachine.CinemachineVirtualCamera>(cam, "VirtualCamera"));
            Kit.Root("ListItem").tag = "ListItem";
            Kit.Root("ListGrid").tag = "ListGrid";

            var pool = Kit.Root("ObjectPooling").AddComponent<ObjectPoolingManager>();
            if (s_onlinePrefabs == null)
            {
                s_onlinePrefabs = new List<GameObject>();
                // Every tile and item here carries a NetworkObject; the items get box colliders
                // and an empty type, unlike the offline ones.
                foreach (var tile in new[] { "Ground", "Road" })
                    s_onlinePrefabs.Add(Kit.Asset(tile, go => { go.AddComponent<ItemGridControllerOn>(); go.AddComponent<NetworkObject>(); }));
                foreach (var item in new[] { "Apple", "Burger", "Coin" })
                    s_onlinePrefabs.Add(Kit.Asset(item, go =>
                    {
                        go.AddComponent<ItemControllerOn>().type = "";
                        go.AddComponent<BoxCollider>();
                        go.AddComponent<Rigidbody>();
                        go.AddComponent<NetworkObject>();
                    }));
                s_txtExp = Kit.Asset("TxtExp", go => go.AddComponent<TxtBonusExp>());
            }
            // The networked prefabs go into listPrefabOn, while TxtExp goes into the ordinary
            // listPrefab on each load.
            pool.listPrefabOn.AddRange(s_onlinePrefabs);
            pool.listPrefab.Add(s_txtExp);
        }
    }
}
