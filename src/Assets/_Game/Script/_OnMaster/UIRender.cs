/*
 * Shows the online match's HUD for the game side, which calls its public methods, and sends the
 * two buttons' choices to the server. All notifications share one text and one hide timer, and
 * each one also closes the result popup, so pressing retry swaps the result for the waiting
 * message.
 */
using DG.Tweening;
using FishNet;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// The online match's screen: time, both scores, notifications, the result with its retry button, and the home button.
public class UIRender : MonoBehaviour
{
	[SerializeField] private TextMeshProUGUI txtTime;
	[SerializeField] private TextMeshProUGUI txtYourScore;
	[SerializeField] private TextMeshProUGUI txtEnemyScore;
	[SerializeField] private TextMeshProUGUI txtNotification;
	[SerializeField] private GameObject popupResult;
	[SerializeField] private TextMeshProUGUI txtResult;
	[SerializeField] private Button retryBtn;
	[SerializeField] private Button homeBtn;
	private Tween tweenNotification;

	private void Awake()
	{
		// Drops listeners already on the buttons, so a click runs only these handlers.
		retryBtn.onClick.RemoveAllListeners();
		retryBtn.onClick.AddListener(OnRetryClick);
		homeBtn.onClick.RemoveAllListeners();
		homeBtn.onClick.AddListener(OnHomeClick);
		popupResult.SetActive(false);
		txtNotification.gameObject.SetActive(false);
	}

	public void UpdateTimeText(int time)
	{
		// Seconds as minutes and seconds: 125 gives 2 and 5, shown as "02:05".
		txtTime.text = string.Format("{0:00}:{1:00}", time / 60, time % 60);
	}

	public void UpdateScore(int yourScore, int enemyScore)
	{
		txtYourScore.text = yourScore.ToString();
		txtEnemyScore.text = enemyScore.ToString();
	}

	public void ShowResultPopup(bool isWinner, bool isDraw)
	{
		txtResult.text = isDraw ? "DRAW!" : isWinner ? "YOU WIN!" : "YOU LOSE!";
		popupResult.SetActive(true);
	}

	public void ShowGameStartNotification()
	{
		ShowNotification("Game Start!", 2f);
	}

	public void ShowWaitNotification()
	{
		ShowNotification("Waiting for the other player...", 0f);
	}

	private void ShowNotification(string text, float duration)
	{
		// Stops the previous hide timer, which would otherwise hide this newer text.
		tweenNotification?.Kill();
		popupResult.SetActive(false);
		txtNotification.text = text;
		txtNotification.gameObject.SetActive(true);
		// A zero duration, as for the wait message, leaves the text up until the next notification
		// replaces it.
		if (duration > 0f) tweenNotification = DOVirtual.DelayedCall(duration, () => txtNotification.gameObject.SetActive(false));
	}

	private void OnRetryClick()
	{
		ShowWaitNotification();
		GameControllerOn.Instance.RequestRetryServerRpc(InstanceFinder.ClientManager.Connection);
	}

	// Leaves the room, back to the lobby.
	private void OnHomeClick()
	{
		InstanceFinder.ClientManager.Connection.FirstObject.GetComponent<PlayerNetwork>().LeaveRoomServerRpc(true);
	}
}
