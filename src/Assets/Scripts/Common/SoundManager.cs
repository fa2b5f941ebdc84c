/*
 * Plays music and effects through two AudioSources, added in Awake when not assigned, with clips
 * loaded from Resources/Sounds under each SoundType member's name. A duplicate ends its Awake
 * early, while the kept instance loops the home music at once. The saved settings are read on
 * every call: effects are skipped when sound is off, and music is started and then paused when
 * music is off.
 */
using UnityEngine;

public enum SoundType
{
    BGM_Home,
    UI_Tap,
    UI_Win,
    StarAppear,
    FireWork,
    LevelUp,
    Eating_1,
    Bomb,
    Snow,
    Magnet,
    Indicator,
    SFX_voice_delicious,
    SFX_voice_sodelicious,
    SFX_voice_tasty,
    SFX_voice_yummy
}

public class SoundManager : Singleton<SoundManager>
{
    public AudioSource musicSource;
    public AudioSource sfxSource;

    private void Awake()
    {
        if (!KeepAcrossScenes()) return;
        if (!musicSource) musicSource = gameObject.AddComponent<AudioSource>();
        if (!sfxSource) sfxSource = gameObject.AddComponent<AudioSource>();
        musicSource.loop = true;
        PlayBackgroundMusic(SoundType.BGM_Home);
    }

    private static AudioClip GetClip(SoundType type)
    {
        return Resources.Load<AudioClip>("Sounds/" + type);
    }

    public void PlaySoundOneShotButton(SoundType type)
    {
        if (DataSaveManager.configSetting.isOnSound)
        {
            sfxSource.PlayOneShot(GetClip(type));
        }
    }

    public void PlayBackgroundMusic(SoundType type)
    {
        musicSource.clip = GetClip(type);
        musicSource.Play();
        if (!DataSaveManager.configSetting.isOnMusic)
        {
            musicSource.Pause();
        }
    }

    public void StopMusic()
    {
        musicSource.Stop();
    }
}
