using System.Collections.Generic;

namespace Velralix.Monetize
{
    /// <summary>
    /// One ad type: asks its strategy which config to load, shows the loaded ad and, when a
    /// full-screen ad closes, fetches the next one.
    /// </summary>
    public class AdMediator
    {
        public AdMediator(AdType adType, IFetchStrategy strategy, List<AdConfig> configs)
        {
            m_adType = adType;
            m_strategy = strategy;
            m_configs = configs;

            HashSet<AdNetworkAdapter> networks = new HashSet<AdNetworkAdapter>();
            foreach (AdConfig config in m_configs)
            {
                if (networks.Add(config.m_network))
                {
                    config.m_network.OnEvent += OnNetworkEvent;
                }
            }
        }

        public int AllAdConfigCount { get { return m_configs.Count; } }

        public bool IsAdReady { get { return m_currConfig != null && m_currConfig.m_network.IsReady(m_adType); } }

        /// <summary>
        /// Does nothing while an ad is loading or loaded.
        /// </summary>
        public void Fetch()
        {
            if (m_isLoading || IsAdReady || m_configs.Count == 0)
            {
                return;
            }

            AdConfig config = m_strategy.Fetch(this, m_configs.ToArray());
            if (config != null)
            {
                m_currConfig = config;
                m_isLoading = true;
                config.m_network.Load(m_adType);
            }
        }

        /// <summary>
        /// A banner asked for while it is still loading shows once it has loaded.
        /// </summary>
        public bool Show()
        {
            m_showWhenPrepared = m_adType == AdType.Banner && m_isLoading;
            return IsAdReady && m_currConfig.m_network.Show(m_adType);
        }

        public void Hide()
        {
            m_showWhenPrepared = false;
            if (m_currConfig != null)
            {
                m_currConfig.m_network.Hide(m_adType);
            }
        }

        private void OnNetworkEvent(AdNetworkAdapter network, AdType adType, AdNetworkAdapter.AdEvent adEvent)
        {
            if (adType != m_adType)
            {
                return;
            }

            if (adEvent == AdNetworkAdapter.AdEvent.Prepared && m_currConfig != null && network == m_currConfig.m_network)
            {
                m_isLoading = false;
                if (m_showWhenPrepared)
                {
                    Show();
                }
            }
            else if (adEvent == AdNetworkAdapter.AdEvent.Hide && adType != AdType.Banner)
            {
                Fetch();
            }
        }

        // Fields
        public AdType m_adType;
        private IFetchStrategy m_strategy;
        private List<AdConfig> m_configs;
        private AdConfig m_currConfig;
        private bool m_isLoading;
        private bool m_showWhenPrepared;
    }
}
