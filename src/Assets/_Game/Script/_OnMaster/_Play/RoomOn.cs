/*
 * Server-side record of one room: its players, their hole controllers, spawned items, game
 * controller and scene load data.
 */
using System.Collections.Generic;
using FishNet.Connection;
using FishNet.Managing.Scened;
using UnityEngine;

public class Room
{
	public string RoomId;
	/// <summary>
	/// The room counts as full once two or more connections are listed.
	/// </summary>
	public bool IsFull => Players.Count >= 2;
	public List<NetworkConnection> Players = new();
	public Dictionary<NetworkConnection, HoleControllerOn> holeObjects = new();
	public List<GameObject> Items = new();
	public GameControllerOn GameController;

	public SceneLoadData SceneLoadData;

	public Room(string id, GameControllerOn ctl = null)
	{
		RoomId = id;
		GameController = ctl;
	}

	public void SetGameManager(GameControllerOn ctl)
	{
		GameController = ctl;
	}
}
