// Stand-in for UnityEngine.Animator: there is no animation here, so it only records the state it was told to play.
namespace UnityEngine
{
    public class Animator : Behaviour
    {
        internal string m_state;
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) => m_state = stateName;
    }
}
