/*
 * Lets one acquisition channel act as a current, voltage, analog speed or analog torque channel
 * through four explicit interface implementations. Every member forwards to state inherited from
 * the base power channel (auto-range, span, sensor, invert), so the four views read and write the
 * same settings. A span set through the voltage view is what the current view then reports. The
 * views differ only in the channel type used to list sensors and in the property name raised when
 * inversion changes.
 */
using System;
using System.Drawing;
using System.Collections.Generic;

using Perception.ILO.Engine;
using Perception.PowerWizard.Interfaces;
using CtrlChannelStatus = Perception.ILO.Engine.CtrlChannel.StatusType;
using Perception.RTFormulaDatabase;

namespace Perception.PowerWizard.TALBEVIO.AcquisitionSystem
{
	/// <summary>
	/// Members are implemented explicitly, so callers reach them only through a reference of the
	/// matching interface type.
	/// </summary>
	internal class TALBEVIOVoltageAndCurrentChannel : TALBEVIOPowerChannel, IPWCurrentChannel, IPWVoltageChannel, IPWAnalogSpeedChannel, IPWAnalogTorqueChannel
    {
        public TALBEVIOVoltageAndCurrentChannel(CtrlChannel channel, IPWHardwareProvider provider, AnalogChannelCapabilityRestrictor capaRestrictor)
            : base(channel, provider, capaRestrictor)
        {
        }

        #region IPWCurrentChannel

        /// <summary>
        /// Forwards to the shared base flag, so enabling auto-range here also enables it for the
        /// voltage, speed and torque views.
        /// </summary>
        bool IPWCurrentChannel.AutoRangeEnabled { get { return AutoRangeEnabled; } set { AutoRangeEnabled = value; } }

        double IPWCurrentChannel.Span { get { return Span; } set { Span = value; } }
        /// <summary>
        /// The spans come from the base channel, so all four views offer the same list.
        /// </summary>
        IReadOnlyList<double> IPWCurrentChannel.AvailableSpans { get { return AvailableSpans; } }

        /// <summary>
        /// Only enabled, name, units and color come from the caller. The currently selected Sensor
        /// is passed back unchanged, so assign Sensor before calling this if it must change.
        /// </summary>
        void IPWCurrentChannel.SetSettings(bool enabled, string name, string units, Color color)
        {
            SetChannel(Channel, enabled, name, units, color, Sensor);
        }

        string IPWCurrentChannel.Sensor { get { return Sensor; } set { Sensor = value; } }
        IReadOnlyList<Tuple<string, string>> IPWCurrentChannel.GetAvailableSensors(PWSensorRequirementType sensorRequirement)
        {
            // PWChannelType.Current asks the base to return only sensors suited to current
            // measurement, as (string, string) pairs.
            return GetAvailableSensors(PWChannelType.Current, sensorRequirement);
        }

        bool IPWCurrentChannel.InvertCurrent
        {
            get
            {
                return Invert;
            }
            set
            {
                // Skips the write and the notification when nothing changes: setting true twice
                // raises a single event.
                if (Invert == value)
                    return;
                Invert = value;
                // Only "InvertCurrent" is raised, although Invert is shared. Listeners bound to
                // the voltage, speed or torque invert properties get no notice of this change.
                NotifyPropertyChanged("InvertCurrent");
            }
        }

        /// <summary>
        /// Shared with the other three views, since all of them read the same base InvertPossible.
        /// </summary>
        bool IPWCurrentChannel.InvertCurrentPossible { get { return InvertPossible; } }
        #endregion
        #region Voltage Channel
       
        /// <summary>
        /// Same shared auto-range flag as the current view.
        /// </summary>
        bool IPWVoltageChannel.AutoRangeEnabled { get { return AutoRangeEnabled; } set { AutoRangeEnabled = value; } }

        double IPWVoltageChannel.Span { get { return Span; } set { Span = value; } }
        IReadOnlyList<double> IPWVoltageChannel.AvailableSpans { get { return AvailableSpans; } }

        void IPWVoltageChannel.SetSettings(bool enabled, string name, string units, Color color)
        {
            SetChannel(Channel, enabled, name, units, color, Sensor);
        }

        string IPWVoltageChannel.Sensor { get { return Sensor; } set { Sensor = value; } }
        IReadOnlyList<Tuple<string, string>> IPWVoltageChannel.GetAvailableSensors(PWSensorRequirementType sensorRequirement)
        {
            // Only the channel type differs from the current view's sensor lookup.
            return GetAvailableSensors(PWChannelType.Voltage, sensorRequirement);
        }

        bool IPWVoltageChannel.InvertVoltage
        {
            get
            {
                return Invert;
            }
            set
            {
                if (Invert == value)
                    return;
                Invert = value;
                // Raises the voltage-specific name so bindings on InvertVoltage refresh.
                NotifyPropertyChanged("InvertVoltage");
            }
        }

        bool IPWVoltageChannel.InvertVoltagePossible { get { return InvertPossible; } }

        #endregion

        #region Speed Channel

        /// <summary>
        /// Speed and torque views also share the base auto-range, span and sensor state.
        /// </summary>
        bool IPWAnalogSpeedChannel.AutoRangeEnabled { get { return AutoRangeEnabled; } set { AutoRangeEnabled = value; } }

        double IPWAnalogSpeedChannel.Span { get { return Span; } set { Span = value; } }
        IReadOnlyList<double> IPWAnalogSpeedChannel.AvailableSpans { get { return AvailableSpans; } }

        void IPWAnalogSpeedChannel.SetSettings(bool enabled, string name, string units, Color color)
        {
            SetChannel(Channel, enabled, name, units, color, Sensor);
        }

        string IPWAnalogSpeedChannel.Sensor { get { return Sensor; } set { Sensor = value; } }
        IReadOnlyList<Tuple<string, string>> IPWAnalogSpeedChannel.GetAvailableSensors(PWSensorRequirementType sensorRequirement)
        {
            // AnalogSpeed selects the sensor set for speed measured through an analog input.
            return GetAvailableSensors(PWChannelType.AnalogSpeed, sensorRequirement);
        }
       
        bool IPWAnalogSpeedChannel.InvertSpeed
        {
            get
            {
                return Invert;
            }
            set
            {
                if (Invert == value)
                    return;
                Invert = value;
                // Raises "InvertSpeed" to match this interface's property name.
                NotifyPropertyChanged("InvertSpeed");
            }
        }

        bool IPWAnalogSpeedChannel.InvertSpeedPossible { get { return InvertPossible; } }

        #endregion

        #region Torque Channel

        bool IPWAnalogTorqueChannel.AutoRangeEnabled { get { return AutoRangeEnabled; } set { AutoRangeEnabled = value; } }

        double IPWAnalogTorqueChannel.Span { get { return Span; } set { Span = value; } }
        IReadOnlyList<double> IPWAnalogTorqueChannel.AvailableSpans { get { return AvailableSpans; } }

        void IPWAnalogTorqueChannel.SetSettings(bool enabled, string name, string units, Color color)
        {
            SetChannel(Channel, enabled, name, units, color, Sensor);
        }

        string IPWAnalogTorqueChannel.Sensor { get { return Sensor; } set { Sensor = value; } }
        IReadOnlyList<Tuple<string, string>> IPWAnalogTorqueChannel.GetAvailableSensors(PWSensorRequirementType sensorRequirement)
        {
            // AnalogTorque selects the sensor set for torque measured through an analog input.
            return GetAvailableSensors(PWChannelType.AnalogTorque, sensorRequirement);
        }

        bool IPWAnalogTorqueChannel.InvertTorque
        {
            get
            {
                return Invert;
            }
            set
            {
                if (Invert == value)
                    return;
                Invert = value;
                // Raises "InvertTorque" to match this interface's property name.
                NotifyPropertyChanged("InvertTorque");
            }
        }

        bool IPWAnalogTorqueChannel.InvertTorquePossible { get { return InvertPossible; } }
        #endregion
    }
}
