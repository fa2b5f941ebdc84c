// Stand-in for UnityEngine.ParticleSystem: there are no particles here, so it only records whether it plays.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play(bool withChildren = true) { foreach (var p in Systems(withChildren)) p.isPlaying = true; }
        public void Stop(bool withChildren = true) { foreach (var p in Systems(withChildren)) p.isPlaying = false; }
        public void Clear(bool withChildren = true) { }
        ParticleSystem[] Systems(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
    }
}
