// Stand-in for the ad networks' SDKs (plain replacement of the ad services).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AdNetworks
{
    /// <summary>
    /// The network side of the ad adapters. Every call and answer prints "[Ads] network type event";
    /// answers come by name on later frames: a load "loaded"; a show "opened", then "rewarded"
    /// (rewarded ad or survey) and "closed"; a banner "shown" / "hidden".
    /// </summary>
    public static class AdService
    {
        public const int LoadFrames = 30;
        public const int ShowFrames = 60;

        private class Answer
        {
            public int frame;
            public string network, adType, name;
            public Action<string> to;
        }

        private static readonly List<Answer> s_answers = new List<Answer>();
        private static AdServiceRunner s_runner;

        static AdService()
        {
            Engine.OnReset += () => { s_answers.Clear(); s_runner = null; };
        }

        public static void Load(string network, string adType, Action<string> answer)
        {
            Print(network, adType, "load");
            Later(LoadFrames, network, adType, "loaded", answer);
        }

        public static void Show(string network, string adType, Action<string> answer)
        {
            Print(network, adType, "show");
            if (adType == "Banner")
            {
                Later(1, network, adType, "shown", answer);
                return;
            }
            Later(1, network, adType, "opened", answer);
            if (adType == "Incentivized" || adType == "Video" || network == "pollfish")
            {
                Later(ShowFrames, network, adType, "rewarded", answer);
            }
            Later(ShowFrames, network, adType, "closed", answer);
        }

        public static void Hide(string network, string adType, Action<string> answer)
        {
            Print(network, adType, "hide");
            Later(1, network, adType, "hidden", answer);
        }

        private static void Later(int frames, string network, string adType, string name, Action<string> to)
        {
            if (s_runner == null)
            {
                s_runner = new GameObject("[AdService]").AddComponent<AdServiceRunner>();
            }
            s_answers.Add(new Answer { frame = Time.frameCount + frames, network = network, adType = adType, name = name, to = to });
        }

        private static void Print(string network, string adType, string name)
        {
            Debug.Log("[Ads] " + network + " " + adType + " " + name);
        }

        internal static void Deliver()
        {
            foreach (Answer a in s_answers.ToArray())
            {
                if (Time.frameCount >= a.frame && s_answers.Remove(a))
                {
                    Print(a.network, a.adType, a.name);
                    a.to(a.name);
                }
            }
        }
    }

    /// <summary>Hidden engine object that delivers the answers each frame.</summary>
    internal class AdServiceRunner : MonoBehaviour
    {
        void Update()
        {
            AdService.Deliver();
        }
    }
}
