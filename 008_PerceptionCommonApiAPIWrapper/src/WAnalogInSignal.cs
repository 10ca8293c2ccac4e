/*
 * Wraps an analog input signal of a QuantumX device so callers can read and change its low-pass
 * filter. The constructor reads the signal's selected API filter and builds the matching wrapper
 * from its type and frequency. It then writes the wrapper's Frequency back to that API filter.
 * setFilter replaces the wrapper and makes its underlying API filter the signal's selected filter.
 * setFrequency changes the frequency on the current wrapper's API filter and on the signal's
 * selected filter. The wrapper held in m_Filter is the state all of these share.
 */
using Perception.Driver.CommonAPI.Enums;
using Hbm.Api.Common.Entities;
using Hbm.Api.Common.Entities.Signals;
using Hbm.Api.QuantumX;
using Hbm.Api.QuantumX.Signals;
using Perception.CommonApi.APIWrapper.Interfaces;
using Perception.CommonApi.APIWrapper.Helpers;
using Perception.Win32.Helpers;


namespace Perception.CommonApi.APIWrapper
{
    class WAnalogInSignal : WSignal, IAnalogInSignal
    {
        ICommonApiFacade _facade;
        QuantumXAnalogInSignal _signal;
        IFilter m_Filter;
        Device _device;

        public WAnalogInSignal(ICommonApiFacade facade, Device device, Signal signal)
            : base(facade, device, signal)
        {
            // The signal must be a QuantumXAnalogInSignal: the as-cast yields null otherwise, and
            // reading SelectedFilter just below would then throw.
            _signal = signal as QuantumXAnalogInSignal;
            _device = device;
            _facade = facade;

            // The device's current cut-off frequency seeds whichever wrapper is chosen below.
            decimal freq = _signal.SelectedFilter.Frequency;

            Logger.LogAPICall("GET: Signal.SelectctedFilter.Frequency", freq);
            // Each low-pass filter of the device gets the wrapper of its kind; any other filter is
            // treated as Bessel.
            if (_signal.SelectedFilter.GetType() == typeof(Hbm.Api.Common.Entities.Filters.ButterworthFilter))
            {
                // The exact-type test above means a type derived from ButterworthFilter is not
                // matched here; it goes on to the is tests below and, failing those, becomes a
                // Bessel wrapper.
                m_Filter = new WButterworthFilter(freq);
            }
            else if (_signal.SelectedFilter is Hbm.Api.Common.Entities.Filters.ButterworthFirFilter)
            {
                m_Filter = new WButterworthFirFilter(freq);
            }
            else if (_signal.SelectedFilter is Hbm.Api.Common.Entities.Filters.LinearPhaseFilter)
            {
                m_Filter = new WLinearPhaseFilter(freq);
            }
            else
            {
                m_Filter = new WBesselFilter(freq);
            }

            // Writes the wrapper's Frequency back onto the device's filter object, so both sides
            // hold the wrapper's value after construction.
            _signal.SelectedFilter.Frequency = m_Filter.Frequency;
            Logger.LogAPICall("SET: Signal.SelectctedFilter.Frequency = ", m_Filter.Frequency);
        }

        /// <summary>
        /// The setter swaps only the wrapper and leaves _signal.SelectedFilter as it was, unlike
        /// setFilter, which also hands the new API filter to the signal.
        /// </summary>
        public IFilter Filter
        {
            get
            {
                using (APILockingHelper.Lock)
                {
                    return m_Filter;
                }
            }
            set
            {
                using (APILockingHelper.Lock)
                {
                    m_Filter = value;
                }
            }
        }

        /// <summary>
        /// For example, Butterworth with 100 creates WButterworthFilter(100), whose API filter then
        /// becomes the signal's selected filter; a value outside the four cases gets a Bessel
        /// wrapper.
        /// </summary>
        public void setFilter(LowpassFilterCharacteristic characteristic, decimal freq)
        {
            switch (characteristic)
            {
                case LowpassFilterCharacteristic.Bessel:
                    m_Filter = new WBesselFilter(freq);
                    break;
                case LowpassFilterCharacteristic.Butterworth:
                    m_Filter = new WButterworthFilter(freq);
                    break;
                case LowpassFilterCharacteristic.ButterworthFir:
                    m_Filter = new WButterworthFirFilter(freq);
                    break;
                case LowpassFilterCharacteristic.LinearPhase:
                    m_Filter = new WLinearPhaseFilter(freq);
                    break;
                default:
                    m_Filter = new WBesselFilter(freq);
                    break;
            }
            // Relies on every wrapper being a WFilter, since the as-cast yields null otherwise;
            // after this line the wrapper's apiFilter and the signal's SelectedFilter are the same
            // object.
            _signal.SelectedFilter = (m_Filter as WFilter).apiFilter;
            Logger.LogAPICall("SET: Signal.SelectctedFilter = ", (m_Filter as WFilter).apiFilter);
        }

        /// <summary>
        /// Writes the frequency to both objects because they can differ: the constructor wraps a
        /// fresh filter and never assigns its apiFilter to the signal, while after setFilter they
        /// are one object and the second write repeats the first.
        /// </summary>
        public void setFrequency(decimal freq)
        {
            (m_Filter as WFilter).apiFilter.Frequency = freq;
            Logger.LogAPICall("SET: m_Filter.Frequency = ", freq);
            _signal.SelectedFilter.Frequency = freq;
            Logger.LogAPICall("SET: Signal.SelectctedFilter.Frequency = ", freq);
        }
    }
}
