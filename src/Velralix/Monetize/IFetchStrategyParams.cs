/*
 * Base parameter set shared by the fetch strategies, holding an ad type and a response wait time
 * that defaults to 60.
 */
using UnityEngine;

namespace Velralix.Monetize
{
    public class IFetchStrategyParams
    {
        public IFetchStrategyParams()
        {
            m_waitingResponseTime = 60.0f;
        }        
        // Fields
        public AdType m_adsType;
        public float m_waitingResponseTime;
    }
}
