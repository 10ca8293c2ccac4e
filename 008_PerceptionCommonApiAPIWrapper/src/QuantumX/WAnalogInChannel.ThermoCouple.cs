using Hbm.Api.SensorDB.Entities.Sensors;
using Perception.Win32.Helpers;

namespace Perception.CommonApi.APIWrapper.QuantumX
{
    internal partial class WAnalogInChannel
    {
        /// <summary>
        /// Wraps the channel's thermocouple; a channel with another sensor keeps that sensor.
        /// </summary>
        public void setThermoCoupleSensor()
        {
            using (var apiLock = APILockingHelper.Lock)
            {
                ThermoCoupleSensor thermoCouple = apiChannel.Sensor as ThermoCoupleSensor;
                m_Sensor = thermoCouple != null ? new WThermoCoupleSensor(thermoCouple) : new WSensor(apiChannel.Sensor);
            }
        }
    }
}
