/*
 * Offers the piggy bank pack. On opening, the reward is set at 1000 coins per saved piggy level,
 * capped at 30000 from level 30 up. The slider shows that level out of 30. Buying adds the reward
 * to the coins, resets the piggy level to zero and closes the popup. The decline button has the
 * same delayed fade-in as the other purchase popups.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PopupIAP_MegaPiggy : Popup
{
	[SerializeField] Text txtPrice;
	[SerializeField] TextMeshProUGUI txtAmountCoin;
	[SerializeField] Text txtAmountCoinBonus;
	[SerializeField] TextMeshProUGUI txtNoThanks;
	[SerializeField] Slider sliderCoin;

	/// <summary>
	/// Set in OnEnable and used by the purchase callback, so the coins granted are those computed
	/// when the popup opened.
	/// </summary>
	int m_coinClaim = 0;

	public override void OnEnable()
	{
		base.OnEnable();
		FirebaseManager.FireBaseLogEvent("IAP_MegaPiggy_Show");

		sliderCoin.maxValue = 30;
		sliderCoin.value = DataSaveManager.playerSaveData.m_levelPiggyPack;

		// For example, piggy level 12 gives 12000 coins; level 40 is clamped to 30000 with the
		// slider full.
		m_coinClaim = 1000 * DataSaveManager.playerSaveData.m_levelPiggyPack;
		if (DataSaveManager.playerSaveData.m_levelPiggyPack >= 30)
		{
			m_coinClaim = 30000;
			sliderCoin.value = 30;
		}

		txtAmountCoinBonus.text = m_coinClaim.ToString();

		Singleton<GameData>.Instance.isShowIAP_RemoveAds = true;
		txtAmountCoin.text = m_coinClaim.ToString();
		txtPrice.text = Purchaser.instance.GetPriceText(Purchaser.instance.mega_piggy_pack);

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
		FirebaseManager.FireBaseLogEvent("IAP_MegaPiggy_Click");
		Purchaser.instance.OnPurchaseProduct(Purchaser.instance.mega_piggy_pack, () =>
		{
			// The piggy level is reset in the same save as the coin grant.
			DataSaveManager.playerSaveData.m_levelPiggyPack = 0;
			DataSaveManager.playerSaveData.m_coin += m_coinClaim;
			DataSaveManager.SavePlayerData();

			Singleton<HomeManager>.Instance.homeContent.UpdateIAPPack();
			Singleton<CoinManager>.Instance.UpdateUICoin();
			Singleton<CoinManager>.Instance.SpawnCoin(15);

			FirebaseManager.FireBaseLogEvent("IAP_MegaPiggy_Success");
			OnHide();
		},
		() =>
		{
			// Failure only logs, so nothing is granted or reset.
			Debug.Log("UnSuccessful");
		});
	}

	public void Close()
	{
		Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.UI_Tap);
		OnHide();
	}
}
