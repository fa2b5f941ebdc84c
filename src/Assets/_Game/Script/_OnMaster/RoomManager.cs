/*
 * Keeps the server's rooms by name and runs their lifecycle in answer to PlayerNetwork's requests.
 * Creating or joining first leaves the player's old room through LeaveRoom, which also frees a
 * room once it is empty. The join that fills a room starts the StartGame coroutine, which loads
 * the OnlineMode scene for the room's connections and waits for it. It then spawns or reuses the
 * game controller and one hole per player, and starts the match on each hole's owner.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using FishNet;
using FishNet.Connection;
using FishNet.Managing.Scened;
using UnityEngine;

// Server side of the online mode: the rooms by name; a full room plays its match in the OnlineMode scene.
public class RoomManager : MonoBehaviour
{
	public static RoomManager Instance { get; private set; }
	/// <summary>
	/// Start spots by a player's index in Room.Players: the first at x = -4, the second at x = 4.
	/// </summary>
	public static Vector3[] beginHolePos = { new Vector3(-4f, 0f, 0f), new Vector3(4f, 0f, 0f) };
	const string GAME_SCENE = "OnlineMode";

	[SerializeField] private HoleControllerOn holePrefab;
	[SerializeField] private GameControllerOn gameControllerPrefab;

	private readonly Dictionary<string, Room> rooms = new Dictionary<string, Room>();

	private void Awake()
	{
		Instance = this;
	}

	public Room GetRoomById(string roomId)
	{
		// A null roomId would make TryGetValue throw, so it gives null like an unknown name.
		return roomId != null && rooms.TryGetValue(roomId, out Room room) ? room : null;
	}

	public void CreateRoom(PlayerNetwork player, string roomId)
	{
		if (rooms.ContainsKey(roomId))
		{
			player.RoomExist(player.Owner);
			return;
		}
		// Runs after the name check, so a refused create keeps the player in its old room.
		LeaveRoom(player, false);
		Room room = new Room(roomId);
		room.Players.Add(player.Owner);
		rooms[roomId] = room;
		player.roomId = roomId;
		player.CreateRoomComplete(player.Owner);
	}

	public void JoinRoom(PlayerNetwork player, string roomId)
	{
		Room room = GetRoomById(roomId);
		if (room == null)
		{
			player.RoomNotExist(player.Owner);
			return;
		}
		// Joining one's own room again does nothing and sends no answer.
		if (room.Players.Contains(player.Owner)) return;
		if (room.IsFull)
		{
			Debug.Log($"Room {roomId} is full");
			player.RoomExist(player.Owner);
			return;
		}
		LeaveRoom(player, false);
		room.Players.Add(player.Owner);
		player.roomId = roomId;
		if (room.IsFull) StartCoroutine(StartGame(room));
	}

	// Leaves the player's room; its hole goes, the other player waits for a new one. backToLobby: its client shows the lobby again.
	public void LeaveRoom(PlayerNetwork player, bool backToLobby)
	{
		Room room = GetRoomById(player.roomId);
		// Cleared first, so a player that is in no room also ends with "".
		player.roomId = "";
		if (room == null) return;
		NetworkConnection conn = player.Owner;
		room.Players.Remove(conn);
		if (room.holeObjects.TryGetValue(conn, out HoleControllerOn hole))
		{
			room.holeObjects.Remove(conn);
			if (hole) hole.NetworkObject.Despawn();
		}
		if (room.GameController) room.GameController.ResetMap();
		foreach (var pair in room.holeObjects) pair.Value.ClientWaitGame(pair.Key);
		if (room.SceneLoadData != null) InstanceFinder.SceneManager.UnloadConnectionScenes(new[] { conn }, new SceneUnloadData(GAME_SCENE));
		if (room.Players.Count == 0)
		{
			if (room.GameController) room.GameController.NetworkObject.Despawn();
			rooms.Remove(room.RoomId);
		}
		if (backToLobby) player.LoadLobbyScene(conn);
	}

	private IEnumerator StartGame(Room room)
	{
		room.SceneLoadData = new SceneLoadData(GAME_SCENE);
		InstanceFinder.SceneManager.LoadConnectionScenes(room.Players.ToArray(), room.SceneLoadData);
		foreach (var conn in room.Players) conn.FirstObject.GetComponent<PlayerNetwork>().LoadGameScene(conn);

		yield return new WaitUntil(() => UnityEngine.SceneManagement.SceneManager.GetSceneByName(GAME_SCENE).isLoaded);
		// If someone left during the load, nothing is spawned; the next join that fills the room
		// runs StartGame again.
		if (!room.IsFull) yield break;
		var scene = UnityEngine.SceneManagement.SceneManager.GetSceneByName(GAME_SCENE);
		var server = InstanceFinder.ServerManager;

		if (!room.GameController)
		{
			GameControllerOn gameController = Instantiate(gameControllerPrefab);
			server.Spawn(gameController.gameObject, null, scene);
			room.SetGameManager(gameController);
		}
		for (int i = 0; i < room.Players.Count; i++)
		{
			NetworkConnection conn = room.Players[i];
			// A hole kept from the last match is only moved; its spot follows its current index,
			// so a player that stayed and is now at index 0 goes to x = -4.
			if (room.holeObjects.TryGetValue(conn, out HoleControllerOn kept))
			{
				kept.transform.position = beginHolePos[i];
				continue;
			}
			HoleControllerOn hole = Instantiate(holePrefab, beginHolePos[i], Quaternion.identity);
			server.Spawn(hole.gameObject, conn, scene);
			room.holeObjects[conn] = hole;
		}
		foreach (var pair in room.holeObjects) pair.Value.ClientUpdateRoomID(pair.Key, room.RoomId);

		room.GameController.SetRoomId(room.RoomId);
		room.GameController.InitializeGameForRoom(room.RoomId, scene, room);
		foreach (var pair in room.holeObjects.ToList()) pair.Value.ClientStartGame(pair.Key);
	}
}
