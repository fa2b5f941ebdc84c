// Stand-in for UnityEngine.Animator: there is no animation here, so playing a state does nothing.
namespace UnityEngine
{
    public class Animator : Behaviour
    {
        /// <summary>
        /// Does nothing here; Unity's Animator switches to the named state.
        /// </summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { }
    }
}
