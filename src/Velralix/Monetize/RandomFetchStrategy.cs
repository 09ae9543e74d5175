/*
 * Picks one ad config at random, weighting each config by its percentage parameter. Fetch lays the
 * percentages end to end as half-open integer ranges and draws one number across their total.
 * SetupParameters fills the percentage from a network parameter dictionary, and Reset keeps no
 * state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Velralix.Monetize
{
    public class RandomFetchStrategy : IFetchStrategy
    {
        public class RandomStrategyParams : IFetchStrategyParams
        {
            public int m_percentage;
        }

        private struct Range
        {
            public int min;
            public int max;
        }

        // Methods
        public RandomFetchStrategy()
        {

        }

        public AdConfig Fetch(AdMediator mediator, AdConfig[] configes)
        {
            AdConfig adConfig = null;

            int newAdsCount = configes.Length;
            // A single candidate is returned without its parameters being read.
            if (newAdsCount == 1)
            {
                adConfig = configes[0];

                return adConfig;
            }

            int percSum = 0;
            Range[] ranges = new Range[configes.Length];
            for (int i = 0; i < newAdsCount; ++i)
            {
                RandomStrategyParams p = configes[i].FetchStrategyParams as RandomStrategyParams;
                Range r = new Range();
                // Example: percentages 30 and 70 give ranges [0,30) and [30,100), with percSum
                // reaching 100.
                r.min = percSum;
                r.max = percSum + p.m_percentage;
                ranges[i] = r;
                percSum += p.m_percentage;
            }

            // The int overload of Random.Range excludes its upper bound, so rand lies in
            // 0..percSum-1. If percSum is 0 it returns 0, no range matches, and Fetch returns
            // null.
            var rand = UnityEngine.Random.Range(0, percSum);
            for (int i = 0; i < newAdsCount; ++i)
            {
                Range r = ranges[i];
                // In the 30/70 example, rand 45 misses [0,30) and falls in [30,100), so the second
                // config is picked.
                if (rand >= r.min && rand < r.max)
                {
                    adConfig = configes[i];
                    break;
                }
            }
            
            return adConfig;
        }

        public void Reset(AdMediator mediator, AdConfig adConfig)
        {
        }

        public static void SetupParameters(ref IFetchStrategyParams strategyParams, Dictionary<string, string> networkParams)
        {
            RandomStrategyParams p = strategyParams as RandomStrategyParams;
            // The "percentage" key must be present, because the dictionary indexer throws when a
            // key is missing.
            p.m_percentage = Convert.ToInt32(networkParams["percentage"]);
        }
    }
}
