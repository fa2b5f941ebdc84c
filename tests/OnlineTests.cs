/*
 * Drives the online lobby and two-player match through scripted `Play` input from the HomeOnline
 * scene, checking the screen text each call returns. `StartMatch` puts both players in a room
 * named "duel", choosing which side creates it. `Hole` and `Items` read live scene objects, so
 * positions and counts can be compared before and after input. Each test finishes with `NoErrors`
 * after its asserts.
 */
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

namespace Tests
{
    // The two-player online mode from the lobby: the second player is the example's peer.
    public class OnlineTests : Game
    {
        /// <summary>
        /// `Single` throws unless exactly one hole has the given ownership, so every call also
        /// checks that the match holds one local and one peer hole.
        /// </summary>
        static HoleControllerOn Hole(bool mine) => Object.FindObjectsOfType<HoleControllerOn>().Single(h => h.IsOwner == mine);
        /// <summary>
        /// Counted afresh on each read, so eaten items drop out of the count.
        /// </summary>
        static int Items => Object.FindObjectsOfType<ItemControllerOn>().Length;

        // One player makes the room and the other joins it: both are sent to the match.
        string StartMatch(bool peerCreates)
        {
            Start("HomeOnline");
            // Opens the lobby, gives the connection 0.2 s, then types "duel", the room name both
            // branches use.
            Play("click HomeOnMn.playBtn\nwait 0.2\ntype HomeOnMn.roomInputField duel");
            // With `peerCreates` true the peer makes the room and the local player joins as the
            // second player; otherwise the roles swap. The final "wait 1" lets the match begin, so
            // the returned screen is from the match.
            return Play(peerCreates ? "peer create duel\nclick HomeOnMn.joinRoomBtn\nwait 1" : "click HomeOnMn.createRoomBtn\nwait 0.1\npeer join duel\nwait 1");
        }

        [Fact]
        public void PlayConnectsToTheTypedAddressAndPortOrSaysDisconnected()
        {
            Start("HomeOnline");
            var lobby = Object.FindFirstObjectByType<HomeOnMn>();
            Assert.Contains("Notify: Connecting...", Play("type HomeOnMn.ipAddressInputField 10.1.2.3\nclick HomeOnMn.playBtn"));
            Assert.Contains("Notify: Disconnected from Server!", Play("wait 0.2")); // the setting's port, the typed address
            // Port 9998 still fails, and the lobby stays as it was: the Play button and the port
            // field remain.
            var screen = Play("type HomeOnMn.ipAddressInputField 127.0.0.1\ntype HomeOnMn.portInputField 9998\nclick HomeOnMn.playBtn\nwait 0.2");
            Assert.Contains("Notify: Disconnected from Server!", screen);
            Assert.Contains("PlayBtn", screen);
            Assert.DoesNotContain("[RoomPanel]", screen);
            // `Kit.Get` reads the lobby's field by name, because the screen text does not show
            // whether the field is active.
            Assert.True(((Component)Kit.Get(lobby, "portInputField")).gameObject.activeSelf);

            // Port 9999 connects here: the room panel replaces the Play button and the address
            // field is hidden.
            screen = Play("type HomeOnMn.portInputField 9999\nclick HomeOnMn.playBtn\nwait 0.2");
            Assert.Contains("Notify: Connected to Server!", screen);
            Assert.Contains("[RoomPanel]", screen);
            Assert.DoesNotContain("PlayBtn", screen);
            Assert.False(((Component)Kit.Get(lobby, "ipAddressInputField")).gameObject.activeSelf);
            NoErrors();
        }

        [Fact]
        public void RoomsAreCreatedJoinedAndLeftByName()
        {
            Start("HomeOnline");
            Assert.Contains("Room name cannot be empty!", Play("click HomeOnMn.playBtn\nwait 0.2\nclick HomeOnMn.createRoomBtn"));
            // Sixteen characters, one over the limit named in the message.
            Assert.Contains("Room name must be 15 characters or fewer!", Play("type HomeOnMn.roomInputField abcdefghijklmnop\nclick HomeOnMn.createRoomBtn"));
            // The peer creates "taken" first, so the local create collides with it.
            Assert.Contains("Room already exists!", Play("peer create taken\ntype HomeOnMn.roomInputField taken\nclick HomeOnMn.createRoomBtn\nwait 0.1"));
            Assert.Contains("Room not exists!", Play("type HomeOnMn.roomInputField nope\nclick HomeOnMn.joinRoomBtn\nwait 0.1"));

            var screen = Play("type HomeOnMn.roomInputField mine\nclick HomeOnMn.createRoomBtn\nwait 0.1");
            Assert.Contains("Room created successfully! Waiting for other players...", screen);
            Assert.Contains("LeaveRoomBtn", screen);
            screen = Play("click HomeOnMn.leaveRoomBtn\nwait 0.1");
            Assert.Contains("Notify: Left Room!", screen);
            Assert.DoesNotContain("LeaveRoomBtn", screen);
            // Leaving removes the room, so the next line can create "mine" again from the name
            // still typed in the field.
            Assert.Null(RoomManager.Instance.GetRoomById("mine"));
            Assert.Contains("Room created successfully!", Play("click HomeOnMn.createRoomBtn\nwait 0.1"));
            NoErrors();
        }

        [Fact]
        public void TheSecondPlayerStartsTheMatchOnTheOnlineLevel()
        {
            var screen = StartMatch(true);
            Assert.DoesNotContain("[LobbyPanel]", screen);
            Assert.Contains("Notification: Game Start!", screen);
            Assert.Contains("Time: 00:30", screen);
            // The joining player gets the second start position and the creator the first.
            Assert.Equal(RoomManager.beginHolePos[1], Hole(true).transform.position);
            Assert.Equal(RoomManager.beginHolePos[0], Hole(false).transform.position);

            var row = GameData.Instance.cSVLevelData[1];
            string Json(string url) => File.ReadAllText(Path.Combine(Application.streamingAssetsPath, url + ".json"));
            // The item count must equal the sum of every `posObject` list in level row 1's JSON,
            // and the grid count must equal the sum of the map tiles' lists.
            Assert.Equal(JsonUtility.FromJson<LevelData>(Json(row.URLLevel)).objects.Sum(o => o.posObject.Count), GameObject.FindGameObjectWithTag("ListItem").transform.Cast<Transform>().Count());
            Assert.All(Object.FindObjectsOfType<ItemControllerOn>(), i => Assert.Equal("duel", i.roomId));
            Assert.Equal(JsonUtility.FromJson<MapData>(Json(row.URLMap)).tiles.Sum(t => t.posObject.Count), GameObject.FindGameObjectWithTag("ListGrid").transform.Cast<Transform>().Count());

            // The 30 s clock shows 00:27 after 3 s; 28 s more brings it to 00:00, and with nothing
            // eaten the result is a draw.
            Assert.Contains("Time: 00:27", Play("wait 3"));
            screen = Play("wait 28");
            Assert.Contains("Time: 00:00", screen);
            Assert.Contains("Result: DRAW!", screen);

            // Home leaves the room: the lobby again, the other player's hole waits in it alone; joining it again plays on
            screen = Play("click UIRender.homeBtn\nwait 0.5");
            Assert.Contains("[LobbyPanel]", screen);
            Assert.DoesNotContain("HomeBtn", screen);
            // The room outlives the leave and keeps the other player.
            Assert.Single(RoomManager.Instance.GetRoomById("duel").Players);
            Assert.DoesNotContain(Object.FindObjectsOfType<HoleControllerOn>(), h => h.IsOwner);
            Assert.Contains("Notification: Game Start!", Play("click HomeOnMn.joinRoomBtn\nwait 1"));
            NoErrors();
        }

        [Fact]
        public void HolesEatScoreAndTheResultEndsTheRoundUntilBothRetry()
        {
            var screen = StartMatch(false); // the hole starts on an apple
            Assert.Contains("YourScore: 5", screen);
            Assert.Contains("EnemyScore: 0", screen);
            int items = Items;
            // Holding the stick forward for 3 s eats two more items: score 5 → 15.
            screen = Play("joystick 0 1\nwait 3\njoystick 0 0");
            Assert.True(Hole(true).transform.position.z > 4f);
            Assert.Equal(items - 2, Items);
            Assert.Contains("YourScore: 15", screen);
            Assert.Contains("txtSize: Size 1", screen);
            Assert.Contains("txtExp: +5", screen);
            // Compared to two decimal places: the lens size tracks `m_scale` × 8.
            Assert.Equal(Hole(true).m_scale * 8, CameraController.Instance.GetVirtualCam().m_Lens.OrthographicSize, 2); // the camera follows its own hole's growth

            var peer = Hole(false);
            peer.ServerClaimExp(peer.NetworkObject, 20, 1f); // what the peer's device sends when its hole eats
            Hole(true).ServerClaimExp(peer.NetworkObject, 50, 1f); // a claim for the other player's hole counts for nobody
            screen = Play("wait 0.1");
            Assert.Contains("YourScore: 15", screen);
            // Only the peer's 20 counts, so the scores stay 15 and 20 and the timeout gives a
            // loss.
            Assert.Contains("EnemyScore: 20", screen);
            Assert.Contains("Result: YOU LOSE!", Play("wait 30"));

            // One retry only waits; the round restarts once the peer retries too.
            Assert.Contains("Waiting for the other player...", Play("click UIRender.retryBtn"));
            Play("peer retry");
            // Sorted by x, so the check doesn't fix which hole gets which start position.
            Assert.Equal(RoomManager.beginHolePos.OrderBy(p => p.x), new[] { Hole(true), Hole(false) }.Select(h => h.transform.position).OrderBy(p => p.x));
            Assert.Equal(items + 1, Items); // the whole level again, the first apple too
            screen = Play("wait 1.5");
            Assert.Contains("Time: 00:29", screen);
            Assert.Contains("EnemyScore: 0", screen);
            Assert.DoesNotContain("[PopupResult]", screen);

            // Moving every item onto the local hole clears the level, which ends the round at once
            // with a win.
            foreach (var item in Object.FindObjectsOfType<ItemControllerOn>()) item.transform.position = Hole(true).transform.position;
            screen = Play("wait 1");
            Assert.Equal(0, Items);
            Assert.Contains("Result: YOU WIN!", screen);
            Assert.Matches("txtSize: Size [1-9]", screen);
            NoErrors();
        }
    }
}
