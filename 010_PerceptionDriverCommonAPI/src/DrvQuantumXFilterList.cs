/*
 * Holds the low-pass filter frequencies a QuantumX channel offers over one sample-rate range, each
 * flagged as enabled, and snaps a requested frequency to the nearest one offered.
 */
using System;
using System.Linq;
using PerceptionDriver;

namespace Perception.Driver.CommonAPI
{
    /// <summary>
    /// The low-pass filter frequencies (ascending) a QuantumX channel offers at sample rates from
    /// MinSampleRate to MaxSampleRate.
    /// </summary>
    public class DrvQuantumXFilterList
    {
        public DrvQuantumXFilterList(double minSampleRate, double maxSampleRate, double[] filterFrequencies)
        {
            MinSampleRate = minSampleRate;
            MaxSampleRate = maxSampleRate;
            FilterFrequencies = filterFrequencies;
            // One flag per frequency, in the same order, so both arrays always have the same
            // length.
            FilterFrequenciesUsedList = filterFrequencies.Select(f => PlazaEntryEnabled.PlazaEntryEnabled).ToArray();
        }

        public double MinSampleRate { get; private set; }

        public double MaxSampleRate { get; private set; }

        public double[] FilterFrequencies { get; private set; }

        public PlazaEntryEnabled[] FilterFrequenciesUsedList { get; private set; }

        /// <summary>
        /// The offered frequency nearest to frequency.
        /// </summary>
        public double ClipToValidFrequency(double frequency)
        {
            // Indexing the first entry means the list must hold at least one frequency.
            double nearest = FilterFrequencies[0];
            foreach (double offered in FilterFrequencies)
            {
                // The strict comparison keeps the earlier entry on a tie: with 10 and 20 offered,
                // 15 gives 10.
                if (Math.Abs(offered - frequency) < Math.Abs(nearest - frequency))
                    nearest = offered;
            }
            return nearest;
        }
    }
}
