/*
 * Adds the thermocouple type to the base sensor wrapper, reading and writing it on the
 * ThermoCoupleSensor given at construction. Unlike the base properties, these accessors log each
 * call but take no API lock.
 */
using Hbm.Api.SensorDB.Entities.Sensors;
using Perception.CommonApi.APIWrapper;
using Perception.CommonApi.APIWrapper.Helpers;
using Perception.CommonApi.APIWrapper.Interfaces;
using Perception.CommonApi.APIWrapper.Interfaces.Enums;
using Perception.Win32;
using Perception.Win32.Helpers;

namespace Perception.CommonApi.APIWrapper
{
    internal class WThermoCoupleSensor : WSensor, IThermoCoupleSensor
    {
        public WThermoCoupleSensor(ThermoCoupleSensor existingApiSensor)
            : base(existingApiSensor)
        {
        }

        /// <summary>
        /// The constructor only accepts a ThermoCoupleSensor, so this cast returns that same
        /// object.
        /// </summary>
        ThermoCoupleSensor ThermoSensor
        {
            get
            {
                return apiSensor as ThermoCoupleSensor;
            }
        }

        public string ThermoCoupleType
        {
            get
            {
                var value = ThermoSensor.ThermoCoupleType;
                Logger.LogAPICall("GET: ThermoCoupleSensor.ThermoCoupleType = ", value);
                return value;
            }
            set
            {
                ThermoSensor.ThermoCoupleType = value;
                Logger.LogAPICall("SET: ThermoCoupleSensor.ThermoCoupleType = ", value);
            }
        }
    }
}
