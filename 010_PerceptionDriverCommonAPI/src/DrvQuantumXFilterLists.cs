using System.Collections.Generic;
using Perception.CommonApi.APIWrapper.Interfaces.Enums;
using Perception.Driver.CommonAPI.Enums;

namespace Perception.Driver.CommonAPI
{
    /// <summary>
    /// A channel's filter frequency lists, by filter characteristic, data-rate domain and sample rate.
    /// </summary>
    public class DrvQuantumXFilterLists
    {
        readonly List<KeyValuePair<KeyValuePair<LowpassFilterCharacteristic, EDataRateDomainType>, DrvQuantumXFilterList>> m_Lists =
            new List<KeyValuePair<KeyValuePair<LowpassFilterCharacteristic, EDataRateDomainType>, DrvQuantumXFilterList>>();

        public void AddFrequencyList(LowpassFilterCharacteristic characteristic, EDataRateDomainType domain, double minSampleRate, double maxSampleRate, double[] filterFrequencies)
        {
            m_Lists.Add(new KeyValuePair<KeyValuePair<LowpassFilterCharacteristic, EDataRateDomainType>, DrvQuantumXFilterList>(
                new KeyValuePair<LowpassFilterCharacteristic, EDataRateDomainType>(characteristic, domain),
                new DrvQuantumXFilterList(minSampleRate, maxSampleRate, filterFrequencies)));
        }

        /// <summary>
        /// The first list added for the characteristic and domain whose sample rates take in
        /// sampleRate, or null.
        /// </summary>
        public DrvQuantumXFilterList GetListForSampleRate(LowpassFilterCharacteristic characteristic, EDataRateDomainType domain, double sampleRate)
        {
            foreach (var entry in m_Lists)
            {
                DrvQuantumXFilterList list = entry.Value;
                if (entry.Key.Key == characteristic && entry.Key.Value == domain && sampleRate >= list.MinSampleRate && sampleRate <= list.MaxSampleRate)
                    return list;
            }
            return null;
        }
    }
}
