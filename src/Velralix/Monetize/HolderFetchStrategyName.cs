/*
 * Unity component that keeps a strategy name as an editable string.
 */
using UnityEngine;

namespace Velralix.Monetize
{
    public class HolderFetchStrategyName : MonoBehaviour
    {
        // Fields
        public string m_strategyName;
    }
}
