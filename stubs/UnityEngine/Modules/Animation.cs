// Stand-in for the Unity engine (plain replacement; Unity cannot run here).

namespace UnityEngine
{
    // No clips run here: the animator keeps the state it was told to play.
    public class Animator : Behaviour
    {
        string m_state;
        public void Play(string stateName) { m_state = stateName; }
        public void Update(float deltaTime) { }
    }

    // Legacy animation: no clips run here.
    public sealed class Animation : Behaviour { }
}
