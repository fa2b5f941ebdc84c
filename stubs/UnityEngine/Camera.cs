// Stand-in for UnityEngine.Camera: the scene's main camera and its world-to-screen projection (plain maths, no rendering).
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5f, fieldOfView = 60f;

        // The first enabled camera tagged "MainCamera", as Unity.
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));

        // Pixels from the bottom-left of the screen; z is the distance in front of the camera.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float half = Screen.height * 0.5f;
            float scale = orthographic ? half / orthographicSize : half / (Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * p.z);
            return new Vector3(Screen.width * 0.5f + p.x * scale, half + p.y * scale, p.z);
        }
    }
}
