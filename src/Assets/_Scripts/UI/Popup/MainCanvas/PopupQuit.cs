using UnityEngine;
using UnityEngine.SceneManagement;

public class PopupQuit : Popup
{
    public void Home()
    {
        Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.UI_Tap);
        SceneManager.LoadScene("HomeOnline");
    }
    public void Replay()
    {
        Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.UI_Tap);
        SceneManager.LoadScene("GamePlay_Test");
    }
    public void Close()
    {
        Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.UI_Tap);
        OnHide();
    }
}
