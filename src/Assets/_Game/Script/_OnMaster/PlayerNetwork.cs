using FishNet.Connection;
using FishNet.Object;

// The player object the server spawns for each connection: the client's requests about rooms, and the answers to its lobby.
public class PlayerNetwork : NetworkBehaviour
{
	public string roomId;

	[ServerRpc]
	public void SetRoomIdServerRpc(string roomName)
	{
		RoomManager.Instance.CreateRoom(this, roomName);
	}

	[ServerRpc]
	public void JoinRoomServerRpc(string roomName)
	{
		RoomManager.Instance.JoinRoom(this, roomName);
	}

	[ServerRpc]
	public void LeaveRoomServerRpc(bool backToLobby)
	{
		RoomManager.Instance.LeaveRoom(this, backToLobby);
	}

	[TargetRpc]
	public void CreateRoomComplete(NetworkConnection conn) { Lobby()?.CreateRoomComplete(); }

	[TargetRpc]
	public void RoomExist(NetworkConnection conn) { Lobby()?.RoomExist(); }

	[TargetRpc]
	public void RoomNotExist(NetworkConnection conn) { Lobby()?.RoomNotExist(); }

	[TargetRpc]
	public void LoadGameScene(NetworkConnection conn) { Lobby()?.LoadGameScene(); }

	[TargetRpc]
	public void LoadLobbyScene(NetworkConnection conn) { Lobby()?.LoadLobbyScene(); }

	// The answers reach the owner's device only: its lobby screen.
	HomeOnMn Lobby()
	{
		return IsOwner ? FindFirstObjectByType<HomeOnMn>() : null;
	}
}
