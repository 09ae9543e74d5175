/*
 * Wraps one ad network for all ad types, using the network name it was built with. Load, Show and
 * Hide pass that name, the type's name and a callback to AdService. OnAnswer turns each answer
 * string into AdEvents raised through OnEvent. m_readyAds holds the types that answered "loaded"
 * and loses a full-screen type when it is shown. m_rewardedAds records whether "rewarded" arrived
 * during the current showing.
 */
using System;
using System.Collections.Generic;
using AdNetworks;

namespace Velralix.Monetize
{
    /// <summary>
    /// Wrapper of one ad network by its name: loads, shows and hides its ads and turns the
    /// network's answers into AdEvents.
    /// </summary>
    public class AdNetworkAdapter
    {
        public enum AdEvent
        {
            Prepared,
            Show,
            Hide,
            IncentivizedComplete,
            IncentivizedNotComplete
        }

        /// <summary>
        /// Starts with an empty handler, so raising it needs no null check.
        /// </summary>
        public event Action<AdNetworkAdapter, AdType, AdEvent> OnEvent = (adapter, adType, adEvent) => {};

        public AdNetworkAdapter(string networkName)
        {
            m_networkName = networkName;
        }

        public bool IsReady(AdType adType)
        {
            return m_readyAds.Contains(adType);
        }

        public void Load(AdType adType)
        {
            // The lambda captures adType, so each answer is tagged with the type its call asked
            // for.
            AdService.Load(m_networkName, adType.ToString(), answer => OnAnswer(adType, answer));
        }

        /// <summary>
        /// Shows a loaded ad; a full-screen ad is used up, a banner stays loaded.
        /// </summary>
        public bool Show(AdType adType)
        {
            if (!IsReady(adType))
            {
                return false;
            }

            if (adType != AdType.Banner)
            {
                m_readyAds.Remove(adType);
            }

            AdService.Show(m_networkName, adType.ToString(), answer => OnAnswer(adType, answer));
            return true;
        }

        public void Hide(AdType adType)
        {
            AdService.Hide(m_networkName, adType.ToString(), answer => OnAnswer(adType, answer));
        }

        private void OnAnswer(AdType adType, string answer)
        {
            switch (answer)
            {
                case "loaded":
                    m_readyAds.Add(adType);
                    OnEvent(this, adType, AdEvent.Prepared);
                    break;
                case "opened":
                case "shown":
                    // Clearing the reward flag when an ad opens means the "closed" check sees only
                    // a reward from this showing.
                    m_rewardedAds.Remove(adType);
                    OnEvent(this, adType, AdEvent.Show);
                    break;
                case "rewarded":
                    m_rewardedAds.Add(adType);
                    OnEvent(this, adType, AdEvent.IncentivizedComplete);
                    break;
                case "closed":
                    // Example: a Video or Incentivized ad that closes without "rewarded" raises
                    // IncentivizedNotComplete and then Hide, while an interstitial raises only
                    // Hide. Answers not listed here are ignored.
                    if (adType != AdType.Interstitial && !m_rewardedAds.Contains(adType))
                    {
                        OnEvent(this, adType, AdEvent.IncentivizedNotComplete);
                    }
                    OnEvent(this, adType, AdEvent.Hide);
                    break;
                case "hidden":
                    OnEvent(this, adType, AdEvent.Hide);
                    break;
            }
        }

        // Fields
        public string m_networkName;
        private HashSet<AdType> m_readyAds = new HashSet<AdType>();
        private HashSet<AdType> m_rewardedAds = new HashSet<AdType>();
    }
}
