/*
 * Exposes a CAN bus sensor through the wrapper's sensor interface. Each property takes the shared
 * API lock, reads or writes the underlying CanBusSensor, logs the call, and converts library enums
 * and numbers to the wrapper's own types. The sensor object itself is held by the WSensor base.
 * CANSensor recasts it to reach CAN-only members. Max and Min instead read the base sensor's
 * scaling and need no cast.
 */
using Hbm.Api.Common.Enums;
using Hbm.Api.SensorDB.Entities.Sensors;
using Perception.CommonApi.APIWrapper;
using Perception.CommonApi.APIWrapper.Helpers;
using Perception.CommonApi.APIWrapper.Interfaces;
using Perception.CommonApi.APIWrapper.Interfaces.Enums;
using Perception.Win32;
using Perception.Win32.Helpers;

namespace Perception.CommonApi.APIWrapper
{
    internal class WCanSensor : WSensor, ICanSensor
    {
        public WCanSensor(CanBusSensor sensor)
            : base(sensor)
        {
        }

        /// <summary>
        /// Returns the base sensor as its CAN type. Because the constructor only accepts a
        /// CanBusSensor, the cast yields that same object, or null if null was passed in.
        /// </summary>
        CanBusSensor CANSensor
        {
            get
            {
                return apiSensor as CanBusSensor;
            }
        }

        /// <summary>
        /// Gets the CAN bit sequence (intel or motorola).
        /// </summary>
        public EBitSequence BitSequence
        {
            get
            {
                using (APILockingHelper.Lock)
                {
                    var value = CANSensor.BitSequence;
                    Logger.LogAPICall("GET: CanBusSensor.BitSequence = ", value);
                    // The cast maps by numeric value, so EBitSequence must keep the same
                    // underlying values as the library's bit sequence enum.
                    return (EBitSequence)value;
                }
            }
        }

        /// <summary>
        /// Gets/sets CAN message ID.
        /// </summary>
        public int Identifier
        {
            get
            {
                using (APILockingHelper.Lock)
                {
                    var value = CANSensor.MessageID;
                    Logger.LogAPICall("GET: CanBusSensor.MessageID = ", value);
                    return value;
                }
            }
            set
            {
                using (APILockingHelper.Lock)
                {
                    // The new ID is written straight to the library sensor with no range check in
                    // this wrapper.
                    CANSensor.MessageID = value;
                    Logger.LogAPICall("SET: CanBusSensor.MessageID = ", value);
                }
            }
        }

        /// <summary>
        /// Gets the scaling settings maximum value.
        /// </summary>
        public double Max
        {
            get
            {
                using (APILockingHelper.Lock)
                {
                    // This reads through apiSensor's scaling rather than the CAN cast, so it
                    // depends only on the base sensor object.
                    var value = (double)apiSensor.Scaling.MaxEngineeringRange;
                    Logger.LogAPICall("GET: CanBusSensor.Scaling.MaxEngineeringRange = ", value);
                    return value;
                }
            }
        }

        /// <summary>
        /// Gets the scaling settings minimum value.
        /// </summary>
        public double Min
        {
            get
            {
                using (APILockingHelper.Lock)
                {
                    var value = (double)apiSensor.Scaling.MinEngineeringRange;
                    Logger.LogAPICall("GET: CanBusSensor.Scaling.MinEngineeringRange = ", value);
                    return value;
                }
            }
        }

        /// <summary>
        /// Gets the signal formats in the CAN message.
        /// </summary>
        public ERawValueFormat RawValueFormat
        {
            get
            {
                using (APILockingHelper.Lock)
                {
                    var value = CANSensor.RawValueFormat;
                    Logger.LogAPICall("GET: CanBusSensor.RawValueFormat = ", value);
                    // The conversion is numeric, so ERawValueFormat must mirror the library enum's
                    // values one for one.
                    return (ERawValueFormat)value;
                }
            }
        }

        /// <summary>
        /// Gets the signal lenght in bit.
        /// </summary>
        public uint SignalLenght
        {
            get
            {
                using (APILockingHelper.Lock)
                {
                    var value = CANSensor.SignalLength;
                    Logger.LogAPICall("GET: CanBusSensor.SignalLength = ", value);
                    // The explicit cast to uint converts whatever numeric type the library
                    // reports; no range check is made here.
                    return (uint)value;
                }
            }
        }

        /// <summary>
        /// Gets the start bit in the CAN message.
        /// </summary>
        public uint StartBit
        {
            get
            {
                using (APILockingHelper.Lock)
                {
                    var value = CANSensor.StartBit;
                    Logger.LogAPICall("GET: CanBusSensor.StartBit = ", value);
                    return (uint)value;
                }
            }
        }
    }
}
