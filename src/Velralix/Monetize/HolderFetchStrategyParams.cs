/*
 * Unity component that holds a network name, an ad type and a serialized list of name/value pairs.
 * GetParameters copies those pairs into a dictionary that the caller supplies.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Velralix.Monetize
{
    public class HolderFetchStrategyParams : MonoBehaviour
    {
        [Serializable]
        public struct Parameter
        {
            public string name;
            public string value;
        }

        // Fields
        public string m_networkName;
        public AdType m_internalAdType;
        [SerializeField] public List<Parameter> m_parameters;

        public void GetParameters(ref Dictionary<string, string> parameters)
        {
            foreach (var param in m_parameters)
            {
                // Dictionary.Add throws if a name repeats in the list or is already present in the
                // target dictionary.
                parameters.Add(param.name, param.value);
            }
        }
    }
}
