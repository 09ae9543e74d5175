/*
 * Serves ad configs in the order of their number parameter. Each config is served for up to its
 * impressions count, then the cursor moves to the next number and wraps to 0 at the mediator's
 * total config count. The instance keeps the current number and the impressions served on it
 * across Fetch calls, and Reset moves that cursor onto a given config. FindConfig looks up the
 * config with the current number among those offered, and a nonzero skipImpressionNumber makes
 * every n-th fetch of that config pass to the next number.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Velralix.Monetize
{
    public class SequenceFetchStrategy : IFetchStrategy
    {
        public class SequenceStrategyParams : IFetchStrategyParams
        {
            public int m_number;
            public int m_impressions;
            public int m_skipImpressionNumber;
        }

        // Methods
        public SequenceFetchStrategy()
        {
        }

        public AdConfig Fetch(AdMediator mediator, AdConfig[] configes)
        {
            AdConfig adConfig = null;

            int totalAdConfigCount = mediator.AllAdConfigCount;
            int maxAdImpressions = 0;

            int newAdsCount = configes.Length;
            if (newAdsCount == 1)
            {
                adConfig = configes[0];
                // A lone candidate is always returned. Its counter restarts only when its number
                // differs from the remembered one.
                int number = GetStrategyParams(mediator, adConfig).m_number;
                if (m_currConfigNumber != number)
                {
                    m_currConfigNumber = number;
                    m_currImpressions = 0;
                }

                ++m_currImpressions;
            }
            else
            {
                // The loop makes at most one attempt per mediator config, so if no offered config
                // qualifies it ends and Fetch returns null.
                for (int i = 0; i < totalAdConfigCount; ++i)
                {
                    AdConfig config = FindConfig(m_currConfigNumber, ref maxAdImpressions, mediator, configes);
                    // A number missing from the offered configs, or an exhausted impression count,
                    // moves the cursor on.
                    if (m_currImpressions < maxAdImpressions && config != null)
                    {
                        SequenceStrategyParams configParams = config.FetchStrategyParams as SequenceStrategyParams;
                        bool skip = false;
                        // Example: with a skip value of 3 and fetchCount 2, (2+1)%3 is 0, so the
                        // config is skipped and fetchCount becomes 3. The next attempt gets
                        // (3+1)%3, which is not 0, so the config is served.
                        if (configParams.m_skipImpressionNumber != 0 &&
                            (config.m_fetchCount + 1) % configParams.m_skipImpressionNumber == 0)
                        {
                            ++config.m_fetchCount;
                            skip = true;
                        }

                        if (skip)
                        {
                            m_currImpressions = 0;
                            ++m_currConfigNumber;
                            // Numbers are expected to lie in 0..totalAdConfigCount-1, since the
                            // cursor wraps back to 0.
                            if (m_currConfigNumber >= totalAdConfigCount)
                            {
                                m_currConfigNumber = 0;
                            }
                        }
                        else
                        {
                            adConfig = config;
                            ++m_currImpressions;
                            break;
                        }
                    }
                    else
                    {
                        ++m_currConfigNumber;
                        m_currImpressions = 0;
                        if (m_currConfigNumber >= totalAdConfigCount)
                        {
                            m_currConfigNumber = 0;
                        }
                    }
                }
            }

            if (adConfig != null)
            {
                // fetchCount counts each served fetch, and the skip test reads it.
                ++adConfig.m_fetchCount;
            }

            return adConfig;
        }

        public void Reset(AdMediator mediator, AdConfig adConfig)
        {
            // The cursor is placed on this config with one impression already counted.
            SequenceStrategyParams adConfigParams = GetStrategyParams(mediator, adConfig);
            m_currConfigNumber = adConfigParams.m_number;
            m_currImpressions = 1;
        }

        /// <summary>
        /// Returns the first offered config whose number matches. maxAdImpressions is written only
        /// on a match and otherwise keeps its earlier value.
        /// </summary>
        private AdConfig FindConfig(int number, ref int maxAdImpressions, AdMediator mediator, AdConfig[] configes)
        {
            AdConfig result = null;
            foreach (AdConfig adConfig in configes)
            {
                SequenceStrategyParams adConfigParams = adConfig.FetchStrategyParams as SequenceStrategyParams;
                if (number == adConfigParams.m_number)
                {
                    maxAdImpressions = adConfigParams.m_impressions;
                    result = adConfig;
                    break;
                }
            }

            return result;
        }

        private SequenceStrategyParams GetStrategyParams(AdMediator mediator, AdConfig adConfig)
        {
            SequenceStrategyParams adConfigParams = adConfig.FetchStrategyParams as SequenceStrategyParams;
            return adConfigParams;
        }

        // Fields
        private int m_currConfigNumber = 0;
        /// <summary>
        /// Together with m_currConfigNumber, this counter forms the cursor shared by Fetch and
        /// Reset, and both start at 0.
        /// </summary>
        private int m_currImpressions = 0;

        public static void SetupParameters(ref IFetchStrategyParams strategyParams, Dictionary<string, string> networkParams)
        {
            SequenceStrategyParams p = strategyParams as SequenceStrategyParams;
            // The "number" and "impressions" keys must be present. skipImpressionNumber is
            // optional and stays 0 when absent, which turns skipping off.
            p.m_number = Convert.ToInt32(networkParams["number"]);
            p.m_impressions = Convert.ToInt32(networkParams["impressions"]);
            if (networkParams.ContainsKey("skipImpressionNumber"))
            {
                p.m_skipImpressionNumber = Convert.ToInt32(networkParams["skipImpressionNumber"]);
            }
        }
    }
}
