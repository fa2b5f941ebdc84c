/*
 * Quit popup: Home goes to Home from GamePlay and to HomeOnline from any other scene, Replay
 * reloads the active scene directly, and Close hides the popup.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PopupQuit : Popup
{
    public void Home()
    {
        Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.UI_Tap);
        SceneManager.LoadScene(SceneManager.GetActiveScene().name == "GamePlay" ? "Home" : "HomeOnline");
    }
    public void Replay()
    {
        Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.UI_Tap);
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
    public void Close()
    {
        Singleton<SoundManager>.Instance.PlaySoundOneShotButton(SoundType.UI_Tap);
        OnHide();
    }
}
