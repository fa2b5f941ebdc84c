// Stand-ins for the game's device and camera plug-ins: Cinemachine (virtual camera), Lofelt Nice Vibrations (haptics),
// Joystick Pack (FloatingJoystick) and Cartoon FX (CFX_Demo_Translate); only the members the game calls.
using UnityEngine;

namespace Cinemachine
{
    public struct LensSettings
    {
        public float OrthographicSize;
    }

    // Keeps the offset it had from its Follow target when the target was given, as a follow camera does.
    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public LensSettings m_Lens = new LensSettings { OrthographicSize = 5 };
        Transform follow;
        Vector3 offset;

        public Transform Follow
        {
            get => follow;
            set { follow = value; if (value != null) offset = transform.position - value.position; }
        }

        void LateUpdate()
        {
            if (follow != null) transform.position = follow.position + offset;
        }
    }
}

namespace Lofelt.NiceVibrations
{
    // The haptics device: each pattern played is logged.
    public static class HapticPatterns
    {
        public enum PresetType { Selection, Success, Warning, Failure, LightImpact, MediumImpact, HeavyImpact, RigidImpact, SoftImpact, None }

        public static void PlayPreset(PresetType presetType) => Debug.Log("[Haptics] " + presetType);
    }
}

// The on-screen joystick; the host's input sets Direction (zero when let go).
public class FloatingJoystick : MonoBehaviour
{
    public Vector2 Direction { get; set; }
}

// Cartoon FX demo mover: the game only switches it off (enabled).
public class CFX_Demo_Translate : MonoBehaviour { }
