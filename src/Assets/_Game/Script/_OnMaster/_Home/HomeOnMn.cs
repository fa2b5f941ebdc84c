/*
 * Drives the online home lobby UI: the play button connects the FishNet client to a typed or
 * default address and port, and the connection-state callback then swaps the connect controls for
 * the room panel. Create, join and leave requests go out as server RPCs through the local
 * connection's PlayerNetwork. Public methods update the notice text and panels for room results
 * and for switching between lobby and game. A separate bot path opens a difficulty popup, saves
 * the choice to PlayerPrefs and loads the offline scene. The event subscription made in Start is
 * removed again in OnDestroy.
 */
using System;
using System.Collections.Generic;
using FishNet;
using FishNet.Managing;
using FishNet.Managing.Client;
using FishNet.Transporting;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class HomeOnMn : MonoBehaviour
{
	[SerializeField]
	private string ipAddress = "203.0.113.10";

	[SerializeField]
	private ushort port = 9999;

	[SerializeField]
	private Button playBtn;

	[SerializeField]
	private TextMeshProUGUI notify;

	[SerializeField]
	private GameObject roomPanel;

	[SerializeField]
	private TMP_InputField ipAddressInputField;

	[SerializeField]
	private TMP_InputField portInputField;

	[SerializeField]
	private Button createRoomBtn;

	[SerializeField]
	private Button leaveRoomBtn;

	[SerializeField]
	private Button joinRoomBtn;

	[SerializeField]
	private Button playBotBtn;

	[SerializeField]
	private TMP_InputField roomInputField;

	[SerializeField]
	private GameObject gameScene;

	[SerializeField]
	private GameObject canvasLobbyObject;

	/// <summary>
	/// Each entry links a difficulty button to its background image, and OnBtnModeClick recolors
	/// all of them to mark the chosen one.
	/// </summary>
	[SerializeField]
	private List<ButtonMode> buttonModes;

	[SerializeField]
	private GameObject popupModeChoosen;
	[SerializeField]
	private Button botModePlay;

	private void Awake()
	{
		// Clearing runtime listeners before adding keeps each handler attached only once.
		playBotBtn.onClick.RemoveAllListeners();
		playBotBtn.onClick.AddListener(OnPlayBotClick);

		playBtn.onClick.RemoveAllListeners();
		playBtn.onClick.AddListener(OnPlayButtonClicked);

		createRoomBtn.onClick.RemoveAllListeners();
		createRoomBtn.onClick.AddListener(OnCreateRoomClicked);

		joinRoomBtn.onClick.RemoveAllListeners();
		joinRoomBtn.onClick.AddListener(OnJoinRoomClicked);

		leaveRoomBtn.onClick.RemoveAllListeners();
		leaveRoomBtn.onClick.AddListener(OnLeaveRoomClick);
		SetNotifyText("");

		// Each lambda captures its own buttonMode, so every button reports its own difficulty.
		buttonModes.ForEach(buttonMode =>
		{
			buttonMode.btn.onClick.RemoveAllListeners();
			buttonMode.btn.onClick.AddListener(() => { OnBtnModeClick(buttonMode.difficult); });
		});
		botModePlay.onClick.RemoveAllListeners();
		botModePlay.onClick.AddListener(OnLoadScenePlayBot);
	}

	private void Start()
	{
		// This handler is subscribed in Start rather than Awake, and OnDestroy removes it.
		InstanceFinder.ClientManager.OnClientConnectionState += OnClientConnectionState;
	}


	private void OnDestroy()
	{
		// The unsubscribe is skipped when no client manager is found, so teardown does not throw.
		if (InstanceFinder.ClientManager != null)
		{
			InstanceFinder.ClientManager.OnClientConnectionState -= OnClientConnectionState;
		}
	}

	private void OnPlayButtonClicked()
	{
		Transport transport = InstanceFinder.NetworkManager.TransportManager.Transport;
		transport.SetClientAddress(string.IsNullOrEmpty(ipAddressInputField.text) ? ipAddress : ipAddressInputField.text);
		// TryParse fails on non-numbers and on values above 65535, so both "abc" and "70000" fall
		// back to the port field, which is 9999 by default.
		transport.SetPort(ushort.TryParse(portInputField.text, out ushort typedPort) ? typedPort : port);

		// The connection result arrives later through OnClientConnectionState, not here.
		InstanceFinder.ClientManager.StartConnection();
		SetNotifyText("Connecting...");
	}

	public void OnBtnModeClick(BotDifficulty difficult)
	{
		// The difficulty is saved as an int under the BotDifficulty key.
		PlayerPrefs.SetInt("BotDifficulty", (int)difficult);
		foreach (ButtonMode b in buttonModes)
		{
			if (b.difficult == difficult)
			{
				// The selected button turns full white for Easy or Medium and full red for Hard;
				// other difficulty values keep their current color.
				if (difficult == BotDifficulty.Easy || difficult == BotDifficulty.Medium)
				{
					b.bgBtn.color = new Color32(255, 255, 255, 255);
				}
				else if (difficult == BotDifficulty.Hard)
				{
					b.bgBtn.color = new Color32(255, 0, 0, 255);
				}
			}
			else
			{
				// Unselected buttons are dimmed to 140 in the same hue.
				if (b.difficult == BotDifficulty.Easy || b.difficult == BotDifficulty.Medium)
				{
					b.bgBtn.color = new Color32(140, 140, 140, 255);
				}
				else if (b.difficult == BotDifficulty.Hard)
				{
					b.bgBtn.color = new Color32(140, 0, 0, 255);
				}
			}
		}
	}


	public void OnLoadScenePlayBot()
	{
		// The scene is loaded by name, so it must be listed in the build settings.
		SceneManager.LoadScene("GamePlay_Test");
	}

	/// <summary>
	/// Only Started and Stopped change the UI; the intermediate states are ignored.
	/// </summary>
	private void OnClientConnectionState(ClientConnectionStateArgs args)
	{
		// Check if the client successfully connected
		if (args.ConnectionState == LocalConnectionState.Started)
		{
			ConnectedServer();
		}
		else if (args.ConnectionState == LocalConnectionState.Stopped)
		{
			SetNotifyText("Disconnected from Server!");
			playBtn.gameObject.SetActive(true);
			ipAddressInputField.gameObject.SetActive(true);
			portInputField.gameObject.SetActive(true);
			roomPanel.SetActive(false);
		}
	}

	void ConnectedServer()
	{
		SetNotifyText("Connected to Server!");
		// Hide the Play Button once connected
		playBtn.gameObject.SetActive(false);
		ipAddressInputField.gameObject.SetActive(false);
		portInputField.gameObject.SetActive(false);
		roomPanel.SetActive(true);
	}

	public void OnClosePopupModeChoosen()
	{
		popupModeChoosen.SetActive(false);
	}

	private void OnCreateRoomClicked() // Unity UI Button calls this when clicked
	{
		// Trimming first means a name made only of spaces fails validation as empty.
		string roomName = roomInputField.text.Trim();
		if (!ValidateRoomName(roomName)) return;

		// If the connection's first object has no PlayerNetwork, nothing is sent and no message is
		// shown.
		if (InstanceFinder.ClientManager.Connection.IsActive)
		{
			var player = InstanceFinder.ClientManager.Connection.FirstObject.GetComponent<PlayerNetwork>();
			if (player != null)
			{
				player.SetRoomIdServerRpc(roomName);
				SetNotifyText($"Creating room '{roomName}'...");
			}
		}
		else
		{
			SetNotifyText("Not connected to server!");
		}
	}

	private void OnJoinRoomClicked() // Unity UI Button calls this when clicked
	{
		string roomName = roomInputField.text.Trim();
		if (!ValidateRoomName(roomName)) return;

		if (InstanceFinder.ClientManager.Connection.IsActive)
		{
			var player = InstanceFinder.ClientManager.Connection.FirstObject.GetComponent<PlayerNetwork>();
			if (player != null)
			{
				player.JoinRoomServerRpc(roomName);
				SetNotifyText($"Joining room '{roomName}'...");
			}
		}
		else
		{
			SetNotifyText("Not connected to server!");
		}
	}

	private void OnLeaveRoomClick() // Unity UI Button calls this when clicked
	{
		// When not connected, the click does nothing and shows no message.
		if (InstanceFinder.ClientManager.Connection.IsActive)
		{
			{
				var player = InstanceFinder.ClientManager.Connection.FirstObject.GetComponent<PlayerNetwork>();
				// Leaving needs a non-empty roomId on the player, and the panels switch locally
				// right after the RPC is sent, without waiting for the server.
				if (player != null && !string.IsNullOrEmpty(player.roomId))
				{
					player.LeaveRoomServerRpc(false);
					SetNotifyText("Left Room!");
					roomPanel.SetActive(true);
					leaveRoomBtn.gameObject.SetActive(false);
				}
				else
				{
					SetNotifyText("No room assigned!");
				}
			}
		}
	}

	public void OnPlayBotClick()
	{
		popupModeChoosen.SetActive(true);
		// Preselects Easy, which also overwrites the saved difficulty each time the popup opens.
		OnBtnModeClick(BotDifficulty.Easy);
	}

	private bool ValidateRoomName(string name)
	{
		if (string.IsNullOrEmpty(name))
		{
			SetNotifyText("Room name cannot be empty!");
			return false;
		}

		// A 15-character name passes, but a 16-character name is rejected.
		if (name.Length > 15)
		{
			SetNotifyText("Room name must be 15 characters or fewer!");
			return false;
		}

		return true;
	}

	void SetNotifyText(string text)
	{
		// The null check lets the controller work with no notice label assigned.
		if (notify != null)
		{
			notify.text = text;
		}
	}


	public void CreateRoomComplete()
	{
		SetNotifyText("Room created successfully! Waiting for other players...");
		// Hides the create/join panel and shows the leave button while the player waits in the
		// created room.
		roomPanel.SetActive(false);
		leaveRoomBtn.gameObject.SetActive(true);
	}

	public void RoomExist()
	{
		SetNotifyText("Room already exists!");
	}

	public void RoomNotExist()
	{
		SetNotifyText("Room not exists!");
	}

	public void LoadGameScene()
	{
		// Only hides the lobby canvas; no scene is loaded here.
		canvasLobbyObject.SetActive(false);
	}

	public void LoadLobbyScene()
	{
		// Restores the pre-room state: canvas on, room panel shown, leave button hidden.
		canvasLobbyObject.SetActive(true);
		leaveRoomBtn.gameObject.SetActive(false);
		roomPanel.SetActive(true);
	}
}

/// <summary>
/// Marked serializable so the buttonModes list can be filled in the inspector.
/// </summary>
[Serializable]
public class ButtonMode
{
	public Button btn;
	public Image bgBtn;
	public BotDifficulty difficult;
}
