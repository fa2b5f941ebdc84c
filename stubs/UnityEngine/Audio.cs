// Stand-in for UnityEngine.AudioSource: there is no sound device here, so a source logs what it plays.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;

        public void Play() => Debug.Log("[Audio] play " + clip?.name + (loop ? " (loop)" : ""));
        public void Pause() => Debug.Log("[Audio] pause " + clip?.name);
        public void UnPause() => Debug.Log("[Audio] unpause " + clip?.name);
        public void Stop() => Debug.Log("[Audio] stop " + clip?.name);
        public void PlayOneShot(AudioClip oneShot) => Debug.Log("[Audio] " + oneShot?.name);
    }
}
