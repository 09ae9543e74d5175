namespace Velralix.Monetize
{
    /// <summary>
    /// One network inside a mediator, with its fetch-strategy parameters.
    /// </summary>
    public class AdConfig
    {
        public AdConfig(AdNetworkAdapter network, IFetchStrategyParams fetchStrategyParams)
        {
            m_network = network;
            m_fetchStrategyParams = fetchStrategyParams;
        }

        public IFetchStrategyParams FetchStrategyParams { get { return m_fetchStrategyParams; } }

        // Fields
        public AdNetworkAdapter m_network;
        public int m_fetchCount;
        private IFetchStrategyParams m_fetchStrategyParams;
    }
}
