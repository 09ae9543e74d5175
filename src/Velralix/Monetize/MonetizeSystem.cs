/*
 * Builds the ad setup once in Start and then routes requests through it. Two networks are
 * registered by name, one AdMediator is made for each HolderFetchStrategyName object, and user
 * parameters are read from a JSON text asset. Every network event is forwarded through the static
 * OnAdNetworkEvent, and OnInitialiseComplete is raised after all of this. The static Fetch, Show
 * and Hide look up the mediator for a type and do nothing when that type has none.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace Velralix.Monetize
{
    /// <summary>
    /// Ad mediation front end: the networks, one mediator per ad type built from the
    /// HolderFetchStrategyName / HolderFetchStrategyParams objects under it, and the user
    /// parameters read from Resources/MonetizeSettings.
    /// </summary>
    public class MonetizeSystem : Singleton<MonetizeSystem>
    {
        /// <summary>
        /// Raised once, at the end of Start, after networks, mediators and user parameters are
        /// ready.
        /// </summary>
        public static Action OnInitialiseComplete = () => {};
        /// <summary>
        /// The argument order differs from AdNetworkAdapter.OnEvent: the ad type comes first, then
        /// the network.
        /// </summary>
        public static Action<AdType, AdNetworkAdapter, AdNetworkAdapter.AdEvent> OnAdNetworkEvent = (adType, network, adEvent) => {};

        public Dictionary<string, object> m_userParameters = new Dictionary<string, object>();

        private Dictionary<string, AdNetworkAdapter> m_networks = new Dictionary<string, AdNetworkAdapter>();
        /// <summary>
        /// One mediator per AdType; if two holders yield the same type, the later one replaces the
        /// earlier.
        /// </summary>
        private Dictionary<AdType, AdMediator> m_mediators = new Dictionary<AdType, AdMediator>();

        /// <summary>
        /// Built in Start, so the listeners (subscribed in their Awake) and the holder objects
        /// under this one all exist.
        /// </summary>
        void Start()
        {
            AddNetwork(new AdMobAdapter());
            AddNetwork(new AdNetworkAdapter("pollfish"));

            // Inactive holders are included, so disabling a holder object does not remove its
            // mediator.
            foreach (HolderFetchStrategyName holder in GetComponentsInChildren<HolderFetchStrategyName>(true))
            {
                BuildMediator(holder);
            }

            ReadUserParameters();
            OnInitialiseComplete();
        }

        private void AddNetwork(AdNetworkAdapter network)
        {
            network.OnEvent += (adapter, adType, adEvent) => OnAdNetworkEvent(adType, adapter, adEvent);
            // Keyed by name, so a second network with the same name would replace the first.
            m_networks[network.m_networkName] = network;
        }

        private void BuildMediator(HolderFetchStrategyName holder)
        {
            // Any strategy name other than "Sequence" gets the random strategy.
            bool isSequence = holder.m_strategyName == "Sequence";
            // Searches the holder's own object and its descendants, inactive ones included; a
            // holder with none builds no mediator.
            HolderFetchStrategyParams[] holderParams = holder.GetComponentsInChildren<HolderFetchStrategyParams>(true);
            if (holderParams.Length == 0)
            {
                return;
            }

            // The ad type comes from the first params object only, and that type is written into
            // every config's strategy params below.
            AdType adType = holderParams[0].m_internalAdType;
            List<AdConfig> configs = new List<AdConfig>();
            foreach (HolderFetchStrategyParams p in holderParams)
            {
                AdNetworkAdapter network = GetNetwork(p.m_networkName);
                // Params that name an unregistered network are skipped, so configs can end up
                // empty; AdMediator.Fetch then does nothing.
                if (network == null)
                {
                    continue;
                }

                Dictionary<string, string> parameters = new Dictionary<string, string>();
                p.GetParameters(ref parameters);

                IFetchStrategyParams strategyParams;
                if (isSequence)
                {
                    strategyParams = new SequenceFetchStrategy.SequenceStrategyParams();
                    SequenceFetchStrategy.SetupParameters(ref strategyParams, parameters);
                }
                else
                {
                    strategyParams = new RandomFetchStrategy.RandomStrategyParams();
                    RandomFetchStrategy.SetupParameters(ref strategyParams, parameters);
                }
                strategyParams.m_adsType = adType;

                configs.Add(new AdConfig(network, strategyParams));
            }

            IFetchStrategy strategy = isSequence ? new SequenceFetchStrategy() : new RandomFetchStrategy();
            m_mediators[adType] = new AdMediator(adType, strategy, configs);
        }

        /// <summary>
        /// JSON numbers become int, true/false a boxed bool, anything else its text.
        /// </summary>
        private void ReadUserParameters()
        {
            // The asset's root must be a JSON object, since EnumerateObject throws on any other
            // kind.
            TextAsset settings = Resources.Load<TextAsset>("MonetizeSettings");
            using (JsonDocument document = JsonDocument.Parse(settings.text))
            {
                foreach (JsonProperty property in document.RootElement.EnumerateObject())
                {
                    JsonElement value = property.Value;
                    switch (value.ValueKind)
                    {
                        // Numbers must be integers in int range: GetInt32 throws on 1.5 or
                        // 3000000000.
                        case JsonValueKind.Number: m_userParameters[property.Name] = value.GetInt32(); break;
                        case JsonValueKind.True:
                        case JsonValueKind.False: m_userParameters[property.Name] = value.GetBoolean(); break;
                        // A JSON string gives its unquoted value, and an array or object gives its
                        // raw JSON text.
                        default: m_userParameters[property.Name] = value.ToString(); break;
                    }
                }
            }
        }

        /// <summary>
        /// Returns null for an unknown name instead of throwing.
        /// </summary>
        public AdNetworkAdapter GetNetwork(string networkName)
        {
            AdNetworkAdapter network;
            m_networks.TryGetValue(networkName, out network);
            return network;
        }

        public AdMediator GetMediator(AdType adType)
        {
            AdMediator mediator;
            m_mediators.TryGetValue(adType, out mediator);
            return mediator;
        }

        /// <summary>
        /// Before Start has run, the mediator dictionary is empty, so this call does nothing.
        /// </summary>
        public static void Fetch(AdType adType)
        {
            AdMediator mediator = Singleton<MonetizeSystem>.Instance.GetMediator(adType);
            if (mediator != null)
            {
                mediator.Fetch();
            }
        }

        /// <summary>
        /// The mediator's bool result is dropped; a banner requested while it is still loading is
        /// shown once it has loaded.
        /// </summary>
        public static void Show(AdType adType)
        {
            AdMediator mediator = Singleton<MonetizeSystem>.Instance.GetMediator(adType);
            if (mediator != null)
            {
                mediator.Show();
            }
        }

        public static void Hide(AdType adType)
        {
            AdMediator mediator = Singleton<MonetizeSystem>.Instance.GetMediator(adType);
            if (mediator != null)
            {
                mediator.Hide();
            }
        }
    }
}
