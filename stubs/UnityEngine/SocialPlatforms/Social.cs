// Stand-in for Unity's Social API sign-in service (plain replacement).
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    /// <summary>The platform's game service; only the local user's sign-in is stood in for.</summary>
    public static class Social
    {
        private static LocalUser s_localUser;

        static Social()
        {
            Engine.OnReset += () => s_localUser = null;
        }

        public static ILocalUser localUser
        {
            get
            {
                if (s_localUser == null)
                {
                    s_localUser = new LocalUser();
                }
                return s_localUser;
            }
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
    }

    /// <summary>Signs in on the next frame, always successfully.</summary>
    internal class LocalUser : ILocalUser
    {
        private bool m_authenticated;

        public string userName { get { return m_authenticated ? "Player" : ""; } }

        public void Authenticate(Action<bool> callback)
        {
            Debug.Log("[Social] authenticate");
            // Always reports success one frame later, whatever the platform. Unity's Social API
            // leaves the outcome to the active platform, where sign-in can fail.
            SocialRunner.Later(() =>
            {
                m_authenticated = true;
                Debug.Log("[Social] signed in as " + userName);
                if (callback != null)
                {
                    callback(true);
                }
            });
        }
    }

    /// <summary>Hidden engine object that runs the answers on a later frame.</summary>
    internal class SocialRunner : MonoBehaviour
    {
        private static SocialRunner s_runner;
        private readonly List<KeyValuePair<int, Action>> m_answers = new List<KeyValuePair<int, Action>>();

        internal static void Later(Action answer)
        {
            if (s_runner == null)
            {
                s_runner = new GameObject("[Social]").AddComponent<SocialRunner>();
            }
            s_runner.m_answers.Add(new KeyValuePair<int, Action>(Time.frameCount + 1, answer));
        }

        void Update()
        {
            foreach (KeyValuePair<int, Action> answer in m_answers.ToArray())
            {
                if (Time.frameCount >= answer.Key && m_answers.Remove(answer))
                {
                    answer.Value();
                }
            }
        }
    }
}
