/*
 * Runs the level-win sequence. OpenPopup records the win in saved and in-memory data, then
 * staggers in an animation, the stars earned from the score ratio, the time, the coin reward and
 * the buttons. Continue adds the level's coin reward once and X2Reward adds it doubled; both end
 * in Next, which loads either gameplay or home. Coins are read from the level table at
 * m_currentLevel - 1, so levels there count from 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.UI;
using DG.Tweening;
using LORRIRIXFramework;

public class PopupWin : Popup
{
    [SerializeField] private List<GameObject> list_Stars;
    [SerializeField] private TextMeshProUGUI txtTime;
    [SerializeField] private Text txtCoin;
    [SerializeField] private Animator anim;

    [SerializeField] private GameObject GO_ButtonContinue, GO_ButtonX2, GO_Time, GO_StarBar, GO_CoinBar;

    private void Awake()
    {
        // Stars start hidden so that ActiveStar can reveal them one at a time.
        foreach (GameObject Star in list_Stars)
        {
            Star.SetActive(false);
        }
    }

    public void OpenPopup(int maxScore, int score, string textTime)
    {

        DataSaveManager.playerSaveData.m_timesLoseThisLevel = 0;
        DataSaveManager.SavePlayerData();
        // Every reveal element is hidden up front, and the delayed calls below turn them back on
        // in order.
        anim.gameObject.SetActive(false);
        GO_Time.SetActive(false);
        GO_ButtonContinue.SetActive(false);
        GO_ButtonX2.SetActive(false);
        GO_StarBar.SetActive(false);
        GO_CoinBar.SetActive(false);

        Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.UI_Win);

        AdsManager.instance.ShowAds(AdsNetwork.Applovin, AdsType.Interstitial, AdditionAdsType.General, null, null);
        DataSaveManager.playerSaveData.m_levelPiggyPack += 1;
        DataSaveManager.playerSaveData.m_level += 1;
        DataSaveManager.SavePlayerData();
        DataSaveManager.dailyRewardSaveData.Today_Win += 1;
        DataSaveManager.SaveDailyRewardData();
        txtTime.text = textTime;
        Singleton<GameData>.Instance.isSelectBooster_1 = false;
        Singleton<GameData>.Instance.isSelectBooster_2 = false;
        FirebaseManager.FireBaseLogEvent("Win_Level_" + DataSaveManager.playerSaveData.m_level.ToString());
        Singleton<GameData>.Instance.m_levelPass += 1;
        Singleton<GameData>.Instance.GetLevel();

        // Timeline: the animation starts at 0.6 s, and the star bar and star coroutine start at
        // 1.1 s.
        DOVirtual.DelayedCall(0.6f, () =>
        {
            anim.gameObject.SetActive(true);
            anim.Play("AnimPurrfect");
            DOVirtual.DelayedCall(0.5f, () =>
            {
                GO_StarBar.SetActive(true);
                StartCoroutine(ActiveStar(GetStarClaim(score, maxScore)));
            });
        });
    }

    private int GetStarClaim(int currentScore, int maxScore)
    {
        // The rate is a percentage: 45 of 50 gives 90 and 3 stars, 41 of 50 gives 82 and 2 stars,
        // and anything under 80 gives 1. With both scores 0, as PopupWatchAdsToPassLevel passes,
        // the float division gives NaN, both tests fail and the result is 1.
        float rate = (float)currentScore / maxScore * 100;
        int result = 1;
        if (rate >= 90)
        {
            result = 3;
        }
        else if (rate >= 80)
        {
            result = 2;
        }
        else
        {
            result = 1;
        }
        // Also adds the stars to the saved total, so each call counts.
        DataSaveManager.playerSaveData.m_starClaim += result;
        DataSaveManager.SavePlayerData();
        return result;
    }

    private IEnumerator ActiveStar(int amount)
    {
        // Amount is 1 to 3, so list_Stars needs at least three entries.
        for (int i = 0; i < amount; i++)
        {
            list_Stars[i].SetActive(true);
            // Each star pops from 0.2 to 1.4 scale in 0.2 s and settles to 1 in 0.1 s; the next
            // star follows 0.5 s later.
            list_Stars[i].transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
            Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.StarAppear);
            list_Stars[i].transform.DOScale(new Vector3(1.4f, 1.4f, 1.4f), 0.2f).OnComplete(() =>
            {
                list_Stars[i].transform.DOScale(new Vector3(1f, 1f, 1f), 0.1f);
            });
            yield return new WaitForSeconds(0.5f);
        }
        GO_Time.SetActive(true);
        GO_CoinBar.SetActive(true);
        // Counts the coin label up from 0 to the level's reward over 0.5 s.
        txtCoin.DOCounter(0, Singleton<GameData>.Instance.cSVLevelData[Singleton<GameData>.Instance.m_currentLevel - 1].Coin, 0.5f);

        DOVirtual.DelayedCall(0.5f, () =>
        {
            GO_ButtonContinue.gameObject.SetActive(true);
            // m_level was already incremented in OpenPopup, so this tests the new level.
            if (DataSaveManager.playerSaveData.m_level > 1)
            {
                GO_ButtonX2.gameObject.SetActive(true);
            }
        });
    }

    public void Continue()
    {
        Singleton<GameData>.Instance.m_coinBonusLevel += Singleton<GameData>.Instance.cSVLevelData[Singleton<GameData>.Instance.m_currentLevel - 1].Coin;
        Next();
    }

    public void X2Reward()
    {
        if (AdsManager.instance.IsRewardVideoCanShow(AdsNetwork.Applovin, AdditionAdsType.General)) {
            AdsManager.instance.ShowAds(AdsNetwork.Applovin, AdsType.RewardVideo, AdditionAdsType.General, () =>
            {
                FirebaseManager.FireBaseLogEvent("Ads_X2EndGame");
                // The reward callback adds double the level coins and moves on; with no ad ready,
                // the no-ads popup opens and nothing is added.
                Singleton<GameData>.Instance.m_coinBonusLevel += Singleton<GameData>.Instance.cSVLevelData[Singleton<GameData>.Instance.m_currentLevel - 1].Coin * 2;
                Next();
            }, null);
        }
        else {
            Singleton<MainCanvas>.Instance.popupNoAdsAvailable.gameObject.SetActive(true);
        }
    }

    public void Next()
    {
        Singleton<GameData>.Instance.isWin = true;
        Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.UI_Tap);
        // Below level 2 the gameplay scene is loaded again; from level 2 on the player returns
        // home with the home music.
        if (DataSaveManager.playerSaveData.m_level < 2)
        {
            StartCoroutine(Singleton<CanvasLoading>.Instance.OpenLoadingGamePlay(() =>
            {
                GameManager.Instance.LoadScene("GamePlay");
            }));
        }
        else
        {
            StartCoroutine(Singleton<CanvasLoading>.Instance.OpenLoadingHome(() =>
            {
                Singleton<SoundManager>.Instance.StopMusic();
                Singleton<SoundManager>.Instance.PlayBackgroundMusic(SoundType.BGM_Home);
                GameManager.Instance.LoadScene("Home");
            }));
        }
    }
}
