/*
 * Wraps a library CAN input channel together with a wrapper for its CAN bus sensor. Activation is
 * read from the library channel but written through the owning device, and Enabled mirrors
 * activation.
 */
using Hbm.Api.Common.Entities.Channels;
using Hbm.Api.Common.Entities;
using Hbm.Api.Common.Entities.Signals;
using Perception.CommonApi.APIWrapper.Interfaces;
using Hbm.Api.SensorDB.Entities.Sensors;
using Perception.Win32.Helpers;
using Perception.CommonApi.APIWrapper.Helpers;
using Hbm.Api.Common.Entities.Problems;
using System.Collections.Generic;

namespace Perception.CommonApi.APIWrapper.QuantumX
{
    internal class WCanChannel : WChannel, ICanChannel
    {
        ICanSensor m_Sensor;

        public WCanChannel(ICommonApiFacade facade, Device device, Channel channel) : base(facade, device, channel) 
        {
            // The channel must be a CanInChannel. For any other type the as-cast gives null, and
            // reading Sensor then throws NullReferenceException.
            setCanSensor((channel as CanInChannel).Sensor);
        }   

        public ICanSensor CanSensor 
        {
            get
            {
                using (var apiLock = APILockingHelper.Lock)
                {
                    return m_Sensor;
                }
            }
            set
            {
                using (var apiLock = APILockingHelper.Lock)
                {
                    m_Sensor = value;
                }
            }

        }

        /// <summary>
        /// Replaces the current sensor wrapper with a new one around the given library sensor.
        /// </summary>
        public void setCanSensor(CanBusSensor sensor)
        {
            using (var apiLock = APILockingHelper.Lock)
            {
                m_Sensor = new WCanSensor(sensor);
            }
        }

        public bool IsActivated
        {
            get
            {
                using (var apiLock = APILockingHelper.Lock)
                {
                    bool value = (apiChannel as CanInChannel).IsActivated;
                    Logger.LogAPICall("GET: CanInChannel.IsActivated = ", value);
                    return value;
                }
            }
            set
            {
                using (var apiLock = APILockingHelper.Lock)
                {
                    List<Problem> problems;
                    // The library changes activation through the device for a list of channels, so
                    // this channel is passed as a one-element list. Any problems it reports are
                    // logged.
                    _device.SetCanChannelActivation(new List<Channel> { apiChannel }, value, out problems);
                    Logger.LogAPICall("CALL: Device.SetCanChannelActivation() = ", value, 1);
                    Logger.LogProblems(problems);
                }
            }
        }

        public override bool Enabled
        {
            get
            {
                // Enabled is read from activation, so setting IsActivated is how this channel is
                // enabled or disabled.
                return this.IsActivated;
            }
        }
    }
}
