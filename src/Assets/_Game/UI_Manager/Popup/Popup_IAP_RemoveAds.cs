/*
 * Offers the remove-ads purchase. Opening it records the view, logs it and shows the store price.
 * The decline button appears only after a 2-second delay and a 1-second fade. A successful
 * purchase sets the remove-ads flag in both shop data and player data, adds 5 of each of six item
 * types, saves, refreshes the home pack display and closes.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PopupIAP_RemovePack : Popup
{
	[SerializeField] Text txtPrice;
	[SerializeField] TextMeshProUGUI txtNoThanks;

	public override void OnEnable()
	{
		base.OnEnable();

		FirebaseManager.FireBaseLogEvent("IAP_RemoveAds_Show");
		Singleton<GameData>.Instance.isShowIAP_RemoveAds = true;
		txtPrice.text = Purchaser.instance.GetPriceText(Purchaser.instance.remove_ads);

		txtNoThanks.gameObject.SetActive(false);
		txtNoThanks.GetComponent<Button>().interactable = false;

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
		FirebaseManager.FireBaseLogEvent("IAP_RemoveAds_Click");

		Purchaser.instance.OnPurchaseProduct(Purchaser.instance.remove_ads, () =>
		{
			// The purchase flag is written to both shop data and player data, each saved by its
			// own call.
			DataSaveManager.shopSaveData.isBuyRemoveAds = true;
			DataSaveManager.SaveShopData();

			DataSaveManager.playerSaveData.m_booster_Freeze += 5;
			DataSaveManager.playerSaveData.m_booster_Indicator += 5;
			DataSaveManager.playerSaveData.m_booster_Magnet += 5;
			DataSaveManager.playerSaveData.m_flash += 5;
			DataSaveManager.playerSaveData.m_addtime += 5;
			DataSaveManager.playerSaveData.m_booster_UpSize += 5;
			DataSaveManager.playerSaveData.isBuyRemoveAds = true;
			DataSaveManager.SavePlayerData();

			Singleton<HomeManager>.Instance.homeContent.UpdateIAPPack();

			FirebaseManager.FireBaseLogEvent("IAP_RemoveAds_Success_Level" + DataSaveManager.playerSaveData.m_level.ToString());
			OnHide();
		},
		() =>
		{
			// Failure only logs and the popup stays open.
			Debug.Log("UnSuccessful");
		});
	}

	public void Close()
	{
		Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.UI_Tap);
		OnHide();
	}
}
