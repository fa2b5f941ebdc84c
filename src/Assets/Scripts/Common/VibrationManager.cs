/*
 * Plays a light or heavy Nice Vibrations haptic preset, only while the saved vibrate setting is
 * on; the setting is read on every call.
 */
using Lofelt.NiceVibrations;

public class VibrationManager : Singleton<VibrationManager>
{
    public void LightVibration()
    {
        if (DataSaveManager.configSetting.isVibrate)
        {
            HapticPatterns.PlayPreset(HapticPatterns.PresetType.LightImpact);
        }
    }

    public void HeavyVibration()
    {
        if (DataSaveManager.configSetting.isVibrate)
        {
            HapticPatterns.PlayPreset(HapticPatterns.PresetType.HeavyImpact);
        }
    }
}
