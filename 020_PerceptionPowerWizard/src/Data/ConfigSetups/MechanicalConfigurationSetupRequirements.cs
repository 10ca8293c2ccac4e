/*
 * Builds the capability set a mechanical setup needs: torque and speed channel counts, split into
 * analog and digital, plus two flags, one for whether all torque/speed tuples are related and one
 * for whether digital speed position is used. The values are stored through the base class's
 * capability helpers, and a separate constructor restores instances from serialized data.
 */
namespace Perception.PowerWizard.Data.ConfigSetups
{
    using System;
    using System.Runtime.Serialization;
    using Perception.PowerWizard.Interfaces;

    [Serializable]
    internal class MechanicalConfigurationSetupRequirements : ConfigurationSetupRequirements
    {
        /// <summary>
        /// Shorthand for digital-only setups: a tuple count of 2 becomes 0 analog torque, 0 analog
        /// speed, 2 digital torque and 2 digital speed channels.
        /// </summary>
        public MechanicalConfigurationSetupRequirements(
            int torqueSpeedTupleCount,
            bool allTuplesAreRelated,
            bool useDigitalSpeedPosition)
            : this(0, 0, torqueSpeedTupleCount, torqueSpeedTupleCount, allTuplesAreRelated, useDigitalSpeedPosition)
        { }

        public MechanicalConfigurationSetupRequirements(
            int analog_torque_count,
            int analog_speed_count,
            int digital_torque_count,
            int digital_speed_count,
            bool allTuplesAreRelated,
            bool useDigitalSpeedPosition)
        {
            this.AddIntegerCapability(PWCapsInt.DigitalTorqueChannelCount, digital_torque_count);
            this.AddIntegerCapability(PWCapsInt.DigitalSpeedChannelCount, digital_speed_count);

            this.AddIntegerCapability(PWCapsInt.AnalogTorqueChannelCount, analog_torque_count);
            this.AddIntegerCapability(PWCapsInt.AnalogSpeedChannelCount, analog_speed_count);

            this.AddBooleanCapability(PWCapsBool.AllTuplesRelated, allTuplesAreRelated);
            this.AddBooleanCapability(PWCapsBool.UseDigitalSpeedPosition, useDigitalSpeedPosition);
        }

        internal MechanicalConfigurationSetupRequirements(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }
}
