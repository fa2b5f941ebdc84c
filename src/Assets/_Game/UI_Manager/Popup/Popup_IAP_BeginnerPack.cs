/*
 * Offers the beginner pack. Opening it records that it was shown, logs the view and shows the
 * store price. The decline button stays hidden for 2 seconds, then fades in over 1 second and only
 * becomes clickable once the fade ends. On a successful purchase it grants 10 of each of six item
 * types and 5000 coins, saves, refreshes the coin and home displays, and closes.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PopupIAP_BeginnerPack : Popup
{
	[SerializeField] Text txtPrice;
	[SerializeField] TextMeshProUGUI txtNoThanks;

	public override void OnEnable()
	{
		base.OnEnable();

		Singleton<GameData>.Instance.isShowIAP_BeginnerPack = true;
		FirebaseManager.FireBaseLogEvent("IAP_BeginnerPack_Show");
		txtPrice.text = Purchaser.instance.GetPriceText(Purchaser.instance.beginner_pack);
		txtNoThanks.gameObject.SetActive(false);
		txtNoThanks.GetComponent<Button>().interactable = false;

		// Until this delayed call runs, the popup can only be left by buying.
		DOVirtual.DelayedCall(2f, () =>
		{
			txtNoThanks.gameObject.SetActive(true);
			txtNoThanks.DOFade(1f, 1f).From(0).OnComplete(() =>
			{
				txtNoThanks.GetComponent<Button>().interactable = true;
			});
		});
	}

	public void Buy()
	{
		Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.UI_Tap);
		FirebaseManager.FireBaseLogEvent("IAP_BeginnerPack_Click");
		Purchaser.instance.OnPurchaseProduct(Purchaser.instance.beginner_pack, () =>
		{
			// Shop data and player data are saved separately, so each has its own save call.
			DataSaveManager.shopSaveData.isBuyBeginnerPack = true;
			DataSaveManager.SaveShopData();

			DataSaveManager.playerSaveData.m_booster_Freeze += 10;
			DataSaveManager.playerSaveData.m_booster_Indicator += 10;
			DataSaveManager.playerSaveData.m_booster_Magnet += 10;
			DataSaveManager.playerSaveData.m_flash += 10;
			DataSaveManager.playerSaveData.m_addtime += 10;
			DataSaveManager.playerSaveData.m_booster_UpSize += 10;
			DataSaveManager.playerSaveData.m_coin += 5000;
			DataSaveManager.SavePlayerData();

			Singleton<CoinManager>.Instance.UpdateUICoin();
			Singleton<CoinManager>.Instance.SpawnCoin(15);
			Singleton<HomeManager>.Instance.homeContent.UpdateIAPPack();

			FirebaseManager.FireBaseLogEvent("IAP_BeginnerPack_Success_Level" + DataSaveManager.playerSaveData.m_level.ToString());
			OnHide();
		},
		() =>
		{
			// On failure only a log line is written, and the popup stays open.
			Debug.Log("UnSuccessful");
		});
	}

	public void Close()
	{
		Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.UI_Tap);
		OnHide();
	}
}
