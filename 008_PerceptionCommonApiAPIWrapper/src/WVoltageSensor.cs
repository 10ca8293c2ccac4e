/*
 * Voltage sensor wrapper that always starts from a newly created library VoltageSensor rather than
 * an existing one.
 */
using Hbm.Api.SensorDB.Entities.Sensors;
using Perception.CommonApi.APIWrapper;
using Perception.CommonApi.APIWrapper.Helpers;
using Perception.CommonApi.APIWrapper.Interfaces;
using Perception.Win32;
using Perception.Win32.Helpers;

namespace Perception.CommonApi.APIWrapper
{
    internal class WVoltageSensor : WSensor, IVoltageSensor
    {
        /// <summary>
        /// Each instance gets its own new library sensor object, so instances never share one.
        /// </summary>
        public WVoltageSensor() : base(new VoltageSensor())
        {

        }

        VoltageSensor VoltSensor
        {
            get
            {
                return apiSensor as VoltageSensor;
            }
        }

    }

}
