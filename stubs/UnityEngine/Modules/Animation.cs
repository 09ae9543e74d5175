// Stand-in for the Unity engine (plain replacement; Unity cannot run here).

namespace UnityEngine
{
    // No clips run here: the animator keeps the state it was told to play.
    public class Animator : Behaviour
    {
        string m_state;
        public void Play(string stateName) { m_state = stateName; }
        public void Update(float deltaTime) { }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { m_name = m_state };
    }

    public struct AnimatorStateInfo
    {
        internal string m_name;
        public bool IsName(string name) => m_name == name;
    }

    // Legacy animation: keeps the name of the clip playing until Stop.
    public sealed class Animation : Behaviour
    {
        string m_playing;
        public bool isPlaying => m_playing != null;
        public bool Play(string animation) { m_playing = animation; return true; }
        public bool IsPlaying(string name) => m_playing == name;
        public void Stop() { m_playing = null; }
    }
}
