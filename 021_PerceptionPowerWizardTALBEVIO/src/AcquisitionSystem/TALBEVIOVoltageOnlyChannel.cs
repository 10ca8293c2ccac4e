/*
 * Presents one voltage-only analog channel under three explicit interfaces: voltage, analog speed
 * and analog torque. Every member of each interface forwards to the same base-class property or
 * method. So span, auto-range, sensor and inversion set through one interface are seen through the
 * other two. The interfaces differ only in the channel type used to list sensors and in the
 * property name raised when inversion changes.
 */
using Perception.Common;
using Perception.ILO.Engine;
using Perception.ILO.Interops.Engine;
using Perception.PowerWizard.Interfaces;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Perception.PowerWizard.TALBEVIO.AcquisitionSystem
{
    internal class TALBEVIOVoltageOnlyChannel : TALBEVIOPowerChannel, IPWVoltageChannel, IPWAnalogSpeedChannel, IPWAnalogTorqueChannel
    {
        public TALBEVIOVoltageOnlyChannel(CtrlChannel channel, IPWHardwareProvider provider, AnalogChannelCapabilityRestrictor capaRestrictor) : base(channel, provider, capaRestrictor)
        {
        }

        #region IPWVoltageChannel

        /// <summary>
        /// Shared with the speed and torque interfaces; all three read and write the same base
        /// value.
        /// </summary>
        bool IPWVoltageChannel.AutoRangeEnabled
        {
            get { return AutoRangeEnabled; }
            set { AutoRangeEnabled = value; }
        }

        double IPWVoltageChannel.Span
        {
            get { return Span; }
            set { Span = value; }
        }
        IReadOnlyList<double> IPWVoltageChannel.AvailableSpans
        {
            get { return AvailableSpans; }
        }
        void IPWVoltageChannel.SetSettings(bool enabled, string name, string units, System.Drawing.Color color)
        {
            // Applies the new settings but passes on the currently selected sensor, so the sensor
            // stays unchanged.
            SetChannel(Channel, enabled, name, units, color, Sensor);
        }

        /// <summary>
        ///  Sets and returns the name of the currently selected sensor
        /// </summary>
        string IPWVoltageChannel.Sensor
        {
            get { return Sensor; }
            set { Sensor = value; }
        }

        /// <summary>
        /// Returns an enumerable collection of available sensors as a pair of strings with  a name and a
        /// longer description
        /// </summary>
        IReadOnlyList<Tuple<string, string>> IPWVoltageChannel.GetAvailableSensors(PWSensorRequirementType sensorRequirement)
        {
            return GetAvailableSensors(PWChannelType.Voltage, sensorRequirement);
        }

        bool IPWVoltageChannel.InvertVoltage
        {
            get { return Invert; }
            set
            {
                // Setting the current value again changes nothing and raises no notification.
                if (Invert == value)
                    return;

                Invert = value;
                // Only the voltage-specific name is raised, although InvertSpeed and InvertTorque
                // read the same value.
                NotifyPropertyChanged("InvertVoltage");
            }
        }

        bool IPWVoltageChannel.InvertVoltagePossible
        {
            get { return InvertPossible; }
        }
        #endregion

        #region IPWAnalogSpeedChannel

        bool IPWAnalogSpeedChannel.AutoRangeEnabled
        {
            get { return AutoRangeEnabled; }
            set { AutoRangeEnabled = value; }
        }

        double IPWAnalogSpeedChannel.Span
        {
            get { return Span; }
            set { Span = value; }
        }
        IReadOnlyList<double> IPWAnalogSpeedChannel.AvailableSpans
        {
            get { return AvailableSpans; }
        }
        void IPWAnalogSpeedChannel.SetSettings(bool enabled, string name, string units, System.Drawing.Color color)
        {
            SetChannel(Channel, enabled, name, units, color, Sensor);
        }

        /// <summary>
        ///  Sets and returns the name of the currently selected sensor
        /// </summary>
        string IPWAnalogSpeedChannel.Sensor
        {
            get { return Sensor; }
            set { Sensor = value; }
        }

        /// <summary>
        /// Returns an enumerable collection of available sensors as a pair of strings with  a name and a
        /// longer description
        /// </summary>
        IReadOnlyList<Tuple<string, string>> IPWAnalogSpeedChannel.GetAvailableSensors(PWSensorRequirementType sensorRequirement)
        {
            // Same forwarding as the voltage member, but the sensor list is filtered for the
            // analog speed channel type.
            return GetAvailableSensors(PWChannelType.AnalogSpeed, sensorRequirement);
        }

        bool IPWAnalogSpeedChannel.InvertSpeed
        {
            get { return Invert; }
            set
            {
                if (Invert == value)
                    return;

                Invert = value;
                // Only the speed-specific name is raised; listeners of the other two interfaces
                // get no notification for this change.
                NotifyPropertyChanged("InvertSpeed");
            }
        }

        bool IPWAnalogSpeedChannel.InvertSpeedPossible
        {
            get { return InvertPossible; }
        }
        #endregion

        #region IPWAnalogTorqueChannel

        bool IPWAnalogTorqueChannel.AutoRangeEnabled
        {
            get { return AutoRangeEnabled; }
            set { AutoRangeEnabled = value; }
        }

        double IPWAnalogTorqueChannel.Span
        {
            get { return Span; }
            set { Span = value; }
        }
        IReadOnlyList<double> IPWAnalogTorqueChannel.AvailableSpans
        {
            get { return AvailableSpans; }
        }
        void IPWAnalogTorqueChannel.SetSettings(bool enabled, string name, string units, System.Drawing.Color color)
        {
            // Like the other two SetSettings members, this keeps the current sensor.
            SetChannel(Channel, enabled, name, units, color, Sensor);
        }

        /// <summary>
        ///  Sets and returns the name of the currently selected sensor
        /// </summary>
        string IPWAnalogTorqueChannel.Sensor
        {
            get { return Sensor; }
            set { Sensor = value; }
        }

        /// <summary>
        /// Returns an enumerable collection of available sensors as a pair of strings with  a name and a
        /// longer description
        /// </summary>
        IReadOnlyList<Tuple<string, string>> IPWAnalogTorqueChannel.GetAvailableSensors(PWSensorRequirementType sensorRequirement)
        {
            // Filters the sensor list for the analog torque channel type.
            return GetAvailableSensors(PWChannelType.AnalogTorque, sensorRequirement);
        }

        bool IPWAnalogTorqueChannel.InvertTorque
        {
            get { return Invert; }
            set
            {
                if (Invert == value)
                    return;

                Invert = value;
                // Skipped when the value is unchanged. Only the torque-specific name is raised.
                NotifyPropertyChanged("InvertTorque");
            }
        }

        bool IPWAnalogTorqueChannel.InvertTorquePossible
        {
            get { return InvertPossible; }
        }
        #endregion

    }
}
