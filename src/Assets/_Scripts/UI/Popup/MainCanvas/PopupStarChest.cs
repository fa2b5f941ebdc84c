/*
 * Shows star-chest progress by comparing the player's star total with the cumulative StarChest
 * thresholds in GameData.cSVGifts. A slider covers the current tier, and Claim appears once the
 * next threshold is reached. Claiming opens the treasure popup, advances the tier, saves and
 * redraws.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupStarChest : Popup
{
    [SerializeField] private TMPro.TextMeshProUGUI txtStep;
    [SerializeField] private Slider sliderChest;

    private int m_maxValueSlider;
    private int m_currentValueSlider;

    [SerializeField] private GameObject GO_Claim;    
    [SerializeField] private GameObject GO_Continue;    
    public override void OnEnable()
    {
        base.OnEnable();
        UpdateUI();
    }
    private void UpdateUI()
    {
        // m_claimStarChest indexes the last claimed tier, and while a next row exists the slider
        // spans the gap between the two thresholds. For example, with thresholds 0, 10 and 25,
        // tier 0 and 12 stars, the max is 10 and the value is 12. Claim then shows and the text
        // reads 12/10.
        if(DataSaveManager.playerSaveData.m_claimStarChest+1 < Singleton<GameData>.Instance.cSVGifts.Length)
        {
            m_maxValueSlider = Singleton<GameData>.Instance.cSVGifts[DataSaveManager.playerSaveData.m_claimStarChest + 1].StarChest- Singleton<GameData>.Instance.cSVGifts[DataSaveManager.playerSaveData.m_claimStarChest].StarChest;
            m_currentValueSlider = DataSaveManager.playerSaveData.m_starClaim - Singleton<GameData>.Instance.cSVGifts[DataSaveManager.playerSaveData.m_claimStarChest].StarChest;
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
            txtStep.text = DataSaveManager.playerSaveData.m_starClaim.ToString() + "/" + Singleton<GameData>.Instance.cSVGifts[DataSaveManager.playerSaveData.m_claimStarChest + 1].StarChest.ToString();


        }
        else
        {
            // On the last tier the slider is emptied and Claim hidden. Stars are compared with the
            // final threshold, and GO_Continue keeps its previous state.
            m_maxValueSlider = 0;
            m_currentValueSlider = 0;
            GO_Claim.SetActive(false);
            txtStep.text = DataSaveManager.playerSaveData.m_starClaim.ToString() + "/" + Singleton<GameData>.Instance.cSVGifts[Singleton<GameData>.Instance.cSVGifts.Length-1].StarChest.ToString();
        }
        sliderChest.maxValue = m_maxValueSlider;
        sliderChest.value = m_currentValueSlider;
    }

    public void Claim()
    {
        Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.UI_Tap);
        Singleton<HomeManager>.Instance.popupClaimTreasure.gameObject.SetActive(true);
        // The int Random.Range excludes its upper bound, so the second argument is 1, 2 or 3.
        Singleton<HomeManager>.Instance.popupClaimTreasure.Init(1, Random.Range(1, 4));
        // The tier advances only here, so the next UpdateUI measures from the new threshold.
        DataSaveManager.playerSaveData.m_claimStarChest++;
        DataSaveManager.SavePlayerData();
        UpdateUI();
    }
    public void Close()
    {
        Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.UI_Tap);
        // Refreshes the home chest display so it reflects claims made here.
        Singleton<HomeManager>.Instance.homeContent.UpdateUIChest();
        OnHide();
    }
}
