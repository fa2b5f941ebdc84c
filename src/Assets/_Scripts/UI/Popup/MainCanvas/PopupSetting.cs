/*
 * Settings popup that pauses the game while open and toggles the music, sound and vibration flags
 * in DataSaveManager.configSetting. Each toggle flips its flag, saves the config and redraws the
 * OFF icons; music also pauses or resumes the music source at once. It also routes Replay, Home
 * and restore-purchase requests. On close it resumes the game, and in GamePlay it hands the time
 * spent here back to the booster timer.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PopupSetting : Popup
{
    public GameObject GO_IconOFF_Music;
    public GameObject GO_IconOFF_Sound;
    public GameObject GO_IconOFF_Vibration;
    public TextMeshProUGUI txtVersion;

    /// <summary>
    /// Holds the time of the last enable. Close subtracts it, so opening at 40.0 and closing at
    /// 52.5 passes 12.5.
    /// </summary>
    private float m_timeStart;
    private void Awake()
    {
        txtVersion.text = "Version " + Application.version;
    }
    public override void OnEnable()
    {
        base.OnEnable();
        m_timeStart = Time.time;
        Singleton<GameController>.Instance.OnPause();
        UpdateUI();
    }
    private void UpdateUI()
    {
        // Each OFF icon is shown when its setting is off.
        GO_IconOFF_Vibration.SetActive(!DataSaveManager.configSetting.isVibrate);
        GO_IconOFF_Sound.SetActive(!DataSaveManager.configSetting.isOnSound);
        GO_IconOFF_Music.SetActive(!DataSaveManager.configSetting.isOnMusic);
    }

    public void BtnClickMusic()
    {
        Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.UI_Tap);
        DataSaveManager.configSetting.isOnMusic = !DataSaveManager.configSetting.isOnMusic;
        DataSaveManager.SaveConfigSetting();
        if (DataSaveManager.configSetting.isOnMusic)
        {
            Singleton<SoundManager>.Instance.musicSource.UnPause();

        }
        else
        {
            Singleton<SoundManager>.Instance.musicSource.Pause();

        }
        UpdateUI();

    }
    public void BtnClickSound()
    {
        Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.UI_Tap);
        DataSaveManager.configSetting.isOnSound = !DataSaveManager.configSetting.isOnSound;
        DataSaveManager.SaveConfigSetting();
        UpdateUI();
    }
    public void RestorePurchase()
    {
        // Both callbacks are null, so this popup gets no result back.
        Purchaser.instance.RestorePurchases(null,null);
    }
    public void BtnClickVibration() 
    { 
        Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.UI_Tap);
        DataSaveManager.configSetting.isVibrate = !DataSaveManager.configSetting.isVibrate;
        DataSaveManager.SaveConfigSetting();
        UpdateUI();
    }

    public void Replay()
    {
        Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.UI_Tap);
        // With infinite life the game reloads straight through the loading screen. Otherwise the
        // replay confirmation popup opens first.
        if (DataSaveManager.playerSaveData.isInfinityLife)
        {
            StartCoroutine(Singleton<CanvasLoading>.Instance.OpenLoadingGamePlay(() =>
            {
                GameManager.Instance.LoadScene("GamePlay");
                Singleton<GameData>.Instance.typePlay = "Replay";
            }));
        }
        else
        {
            Singleton<MainCanvas>.Instance.popupConfirmReplay.gameObject.SetActive(true);
        }
    }
    public void Home()
    {
        Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.UI_Tap);
        Singleton<MainCanvas>.Instance.popupQuit.gameObject.SetActive(true);
    }
    public void Close()
    {
        Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.UI_Tap);
        Singleton<GameController>.Instance.OnResume();
        // The elapsed time goes to ReturnTimeToBooster only when GamePlay is loaded.
        if (GameManager.Instance.IsSceneLoaded("GamePlay"))
        {
            Singleton<GameController>.Instance.OnResume();
            Singleton<GameController>.Instance.ReturnTimeToBooster(Time.time - m_timeStart);

        }
        OnHide();
    }
}
