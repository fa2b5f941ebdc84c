/*
 * Shows progress toward the next level chest. The cSVGifts entries hold chest levels, and
 * m_claimLevelChest is the index of the last chest claimed. The slider covers the gap between that
 * chest's level and the next one, and the player's position in it. Claiming opens the treasure
 * popup, advances the index, saves and redraws.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PopupLevelChest : Popup
{
	[SerializeField] TextMeshProUGUI txtStep;
	[SerializeField] Slider sliderChest;

	int m_maxValueSlider = 0;
	int m_currentValueSlider = 0;

	[SerializeField] GameObject GO_Claim;
	[SerializeField] GameObject GO_Continue;

	public override void OnEnable()
	{
		base.OnEnable();
		UpdateUI();
	}

	/// <summary>
	/// For example, with chest levels 0, 10 and 25, index 1 and player level 20, the slider max is
	/// 15 and the value 10. Continue is shown and the text reads 20/25. When no next chest exists,
	/// the slider is zeroed, claim is hidden and the text compares the level with the last chest
	/// level. In that case the continue object is left as it was.
	/// </summary>
	void UpdateUI()
	{
		if (DataSaveManager.playerSaveData.m_claimLevelChest + 1 < Singleton<GameData>.Instance.cSVGifts.Length)
		{
			m_maxValueSlider = Singleton<GameData>.Instance.cSVGifts[DataSaveManager.playerSaveData.m_claimLevelChest + 1].LevelChest - Singleton<GameData>.Instance.cSVGifts[DataSaveManager.playerSaveData.m_claimLevelChest].LevelChest;
			m_currentValueSlider = DataSaveManager.playerSaveData.m_level - Singleton<GameData>.Instance.cSVGifts[DataSaveManager.playerSaveData.m_claimLevelChest].LevelChest;

			// Reaching or passing the next chest's level swaps continue for the claim button.
			if (m_currentValueSlider >= m_maxValueSlider)
			{
				GO_Continue.SetActive(false);
				GO_Claim.SetActive(true);
			}
			else
			{
				GO_Continue.SetActive(true);
				GO_Claim.SetActive(false);
			}
			txtStep.text = DataSaveManager.playerSaveData.m_level.ToString() + "/" + Singleton<GameData>.Instance.cSVGifts[DataSaveManager.playerSaveData.m_claimLevelChest + 1].LevelChest.ToString();
		}
		else
		{
			m_maxValueSlider = 0;
			m_currentValueSlider = 0;

			GO_Claim.SetActive(false);
			txtStep.text = DataSaveManager.playerSaveData.m_level.ToString() + "/" + Singleton<GameData>.Instance.cSVGifts[Singleton<GameData>.Instance.cSVGifts.Length - 1].LevelChest.ToString();
		}
		sliderChest.maxValue = m_maxValueSlider;
		sliderChest.value = m_currentValueSlider;
	}

	public void Claim()
	{
		Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.UI_Tap);

		Singleton<HomeManager>.Instance.popupClaimTreasure.gameObject.SetActive(true);
		// Random.Range with integers excludes the upper bound, so the second argument is 1, 2 or
		// 3.
		Singleton<HomeManager>.Instance.popupClaimTreasure.Init(1, UnityEngine.Random.Range(1, 4));

		// The claimed index is advanced and saved after the treasure popup starts, and the redraw
		// then measures against the following chest.
		DataSaveManager.playerSaveData.m_claimLevelChest++;
		DataSaveManager.SavePlayerData();

		UpdateUI();
	}

	public void Close()
	{
		Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.UI_Tap);

		// The home chest display is refreshed before hiding so it shows any claims made here.
		Singleton<HomeManager>.Instance.homeContent.UpdateUIChest();
		OnHide();
	}
}
