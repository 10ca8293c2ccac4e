/*
 * Wraps a library analog input channel. It holds one sensor wrapper and the wrapper for the
 * channel's first signal, both created when the channel is constructed.
 */
using Hbm.Api.Common.Entities.Channels;
using Hbm.Api.Common.Entities;
using Perception.CommonApi.APIWrapper.Interfaces;
using Perception.Win32.Helpers;

namespace Perception.CommonApi.APIWrapper.QuantumX
{
    internal partial class WAnalogInChannel : WChannel, IAnalogInChannel
    {
        ISensor m_Sensor;
        IAnalogInSignal m_Signal;

        public WAnalogInChannel(ICommonApiFacade facade, Device device, Channel channel) : base(facade, device, channel) 
        {
            // The sensor is set first by setThermoCoupleSensor; setVoltageSensor can later replace
            // it with a voltage sensor wrapper.
            setThermoCoupleSensor();
            // Signal 0 is wrapped once here, so the library channel must have at least one signal.
            m_Signal = GetAnalogInSignal(0);
        }

        public ISensor AnalogInSensor { get
        {
            using (var apiLock = APILockingHelper.Lock)
            {
                return m_Sensor;
            }
        }

        }

        public IAnalogInSignal AnalogInSignal { get
        {
            using (var apiLock = APILockingHelper.Lock)
            {
                return m_Signal; 
            }
        }

        }

        public void setVoltageSensor()
        {
            using (var apiLock = APILockingHelper.Lock)
            {
                m_Sensor = new WVoltageSensor();
            }
        }
        
        internal WAnalogInSignal GetAnalogInSignal(int signalIndex)
        {
            using (var apiLock = APILockingHelper.Lock)
            {
                // Each call builds a new wrapper, and signalIndex must lie within the library
                // channel's signal list.
                return new WAnalogInSignal(_facade, _device, apiChannel.Signals[signalIndex]);
            }
        }
    }
}
