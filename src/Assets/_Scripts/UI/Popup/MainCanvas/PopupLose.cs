/*
 * Game-over popup shown after a level is lost. On enable it logs the loss, shows the Flash and
 * AddTime booster counts and counts another loss on this level, and from the second loss on it
 * also opens the watch-ads-to-pass offer. The booster toggles flip flags on the shared GameData
 * singleton. Play reads those flags, spends the chosen boosters and clears them. Replay and Close
 * leave through the loading canvas and show an interstitial on the way.
 */
using LORRIRIXFramework;
using UnityEngine;
using UnityEngine.UI;

public class PopupLose : Popup
{
    [SerializeField] private TMPro.TextMeshProUGUI txtAmountFlash;
    [SerializeField] private TMPro.TextMeshProUGUI txtAmountAddTime;
    [SerializeField] private Button btnSelectFlash;
    [SerializeField] private Button btnSelectAddTime;

    [SerializeField] private GameObject GO_SelectedBooster_1;
    [SerializeField] private GameObject GO_SelectedBooster_2;

   

    public override void OnEnable()
    {
        base.OnEnable();
        // Logs the one-based level, so a saved m_level of 4 sends Lose_Level_5.
        FirebaseManager.FireBaseLogEvent("Lose_Level_" + (DataSaveManager.playerSaveData.m_level + 1).ToString());
        txtAmountAddTime.text = DataSaveManager.playerSaveData.m_addtime.ToString();
        txtAmountFlash.text = DataSaveManager.playerSaveData.m_flash.ToString();
        // Each booster button works only while at least one of that booster is owned; a count of
        // zero disables it.
        if (DataSaveManager.playerSaveData.m_addtime > 0)
        {
            btnSelectAddTime.interactable = true;
        }
        else
        {
            btnSelectAddTime.interactable = false;
        }
        if (DataSaveManager.playerSaveData.m_flash > 0)
        {
            btnSelectFlash.interactable = true;
        }
        else
        {
            btnSelectFlash.interactable = false;
        }
        // The counter is bumped and saved before the check. The first loss on a level gives 1 and
        // no offer, the second gives 2 and opens the ads offer, and every later loss opens it
        // again.
        DataSaveManager.playerSaveData.m_timesLoseThisLevel++;
        DataSaveManager.SavePlayerData();
        if (DataSaveManager.playerSaveData.m_timesLoseThisLevel >= 2)
        {
            Singleton<MainCanvas>.Instance.OpenWatchAdsToPassLevel();
        }
    }

    public void ChooseBooster_1()
    {
        Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.UI_Tap);
        // Tapping flips the shared flag, so a second tap deselects it, and the highlight mirrors
        // the flag.
        Singleton<GameData>.Instance.isSelectBooster_1 = !Singleton<GameData>.Instance.isSelectBooster_1;
        GO_SelectedBooster_1.SetActive(Singleton<GameData>.Instance.isSelectBooster_1);
    }
    public void ChooseBooster_2()
    {
        Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.UI_Tap);
        Singleton<GameData>.Instance.isSelectBooster_2 = !Singleton<GameData>.Instance.isSelectBooster_2;
        GO_SelectedBooster_2.SetActive(Singleton<GameData>.Instance.isSelectBooster_2);
    }

    public void Play()
    {
        Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.UI_Tap);
        // With Flash selected, the hole grows by two UpSize steps, one flash is spent and today's
        // usage counter goes up.
        if (Singleton<GameData>.Instance.isSelectBooster_1)
        {
            Singleton<GameController>.Instance.holeController.UpSize();
            Singleton<GameController>.Instance.holeController.UpSize();
            DataSaveManager.playerSaveData.m_flash--;
            DataSaveManager.dailyRewardSaveData.Today_UseFlash++;
        }
        // With AddTime selected, one is spent and counted for today. A pooled Booster_AddTime is
        // then spawned one unit right of the hole and five units above it, with a random z within
        // one unit of the hole's z.
        if (Singleton<GameData>.Instance.isSelectBooster_2)
        {
            DataSaveManager.playerSaveData.m_addtime--;
            DataSaveManager.dailyRewardSaveData.Today_UseAddTime++;
            var _posHole = Singleton<GameController>.Instance.holeController.transform.position;
            ObjectPoolingManager.Instance.SpawnPooling("Booster_AddTime", new Vector3(_posHole.x + 1f, _posHole.y + 5f, Random.Range(_posHole.z - 1, _posHole.z + 1)));
        }
        else Singleton<MainCanvas>.Instance.popupOutOfTime.gameObject.SetActive(true); // no time given: still out of time
        // Both flags and highlights are cleared so the next opening starts with nothing selected.
        // Player and daily-reward data are both saved because counters in each changed.
        Singleton<GameData>.Instance.isSelectBooster_1 = Singleton<GameData>.Instance.isSelectBooster_2 = false;
        GO_SelectedBooster_1.SetActive(false);
        GO_SelectedBooster_2.SetActive(false);
        DataSaveManager.SavePlayerData();
        DataSaveManager.SaveDailyRewardData();

        OnHide();
    }
    public void Replay()
    {
        Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.UI_Tap);
        // With infinite life a replay costs nothing. Otherwise it needs one life, and with none
        // left the refill-lives popup opens instead.
        if (!DataSaveManager.playerSaveData.isInfinityLife)
        {
            if (DataSaveManager.playerSaveData.m_life > 0)
            {
                StartCoroutine(Singleton<CanvasLoading>.Instance.OpenLoadingGamePlay(()=> {
                    // The life is only taken when the loading screen runs this callback.
                    DataSaveManager.playerSaveData.m_life--;
                    // If TimeUntilReset, given m_dateTimebonusLife and 30f, is zero or less, the
                    // stored start is restamped to now.
                    if (Singleton<GameData>.Instance.TimeUntilReset(DataSaveManager.playerSaveData.m_dateTimebonusLife,30f) <= System.TimeSpan.Zero)
                    {
                        DataSaveManager.playerSaveData.m_dateTimebonusLife = System.DateTime.Now.ToString();
                    }
                    DataSaveManager.SavePlayerData();
                    AdsManager.instance.ShowAds(AdsNetwork.Applovin, AdsType.Interstitial,AdditionAdsType.General);
                    Singleton<GameData>.Instance.typePlay = "Replay";
                    GameManager.Instance.LoadScene("GamePlay");
                }));
            }
            else
            {
                Singleton<MainCanvas>.Instance.popupRefillLive.gameObject.SetActive(true);
            }
        }
        else
        {
            StartCoroutine(Singleton<CanvasLoading>.Instance.OpenLoadingGamePlay(() =>
            {
                AdsManager.instance.ShowAds(AdsNetwork.Applovin, AdsType.Interstitial, AdditionAdsType.General);
                Singleton<GameData>.Instance.typePlay = "Replay";
                GameManager.Instance.LoadScene("GamePlay");
            }));
        }
    }
    public void Close()
    {
        Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.UI_Tap);
        // OnHide runs right after the coroutine starts, not in the callback, so this popup closes
        // while loading is still opening.
        StartCoroutine(Singleton<CanvasLoading>.Instance.OpenLoadingHome(() => {
            AdsManager.instance.ShowAds(AdsNetwork.Applovin, AdsType.Interstitial, AdditionAdsType.General);
            Singleton<SoundManager>.Instance.StopMusic();
            Singleton<SoundManager>.Instance.PlayBackgroundMusic(SoundType.BGM_Home);
            GameManager.Instance.LoadScene("Home");
        }));
        OnHide();
    }
}
