/*
 * Frequency-output torque channel: a digital channel whose counter reads its pulses from one raw
 * event bit, which is locked together with the counter while the channel is in use. The shared
 * settings are forwarded to the base through explicit IPWDigitalTorqueChannel members, with
 * inversion exposed as InvertTorque. The measuring time is held only here and limited to a fixed
 * list of values.
 */
using Perception.ILO.Engine;
using Perception.PowerWizard.Interfaces;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Perception.PowerWizard.TALBEVIO.AcquisitionSystem
{
    /// <summary>
    /// A torque transducer with frequency output on a timer/counter channel; its pulses arrive on
    /// one event bit.
    /// </summary>
    internal class TALBEVIODigitalTorqueChannel : TALBEVIODigitalChannel, IPWDigitalTorqueChannel
    {
        /// <summary>
        /// The only measuring times the setter accepts; the same list is returned as the available
        /// measuring times.
        /// </summary>
        private static readonly List<double> s_measuringTimes = new List<double> { 0.001, 0.01, 0.1, 1 };

        private readonly TALBEVIOEventBitChannel _rawPulse;
        /// <summary>
        /// Starts at 0.01, which is one of the listed values.
        /// </summary>
        private double _measuringTime = 0.01;

        public TALBEVIODigitalTorqueChannel(CtrlTimerCounterChannel timerCounter, TALBEVIOEventBitChannel rawPulse, IPWHardwareProvider provider,
            TimerCounterChannelCapabilityRestrictor capaRestrictor, bool setDefaults)
            : base(timerCounter, provider, capaRestrictor, setDefaults, rawPulse)
        {
            // The raw pulse bit is also passed to the base, which locks it while the channel is in
            // use.
            _rawPulse = rawPulse;
        }

        double IPWDigitalTorqueChannel.Span { get => Span; set => Span = value; }
        IReadOnlyList<double> IPWDigitalTorqueChannel.AvailableSpans => AvailableSpans;
        void IPWDigitalTorqueChannel.SetSettings(bool enabled, string name, string units, Color color) => SetSettings(enabled, name, units, color);
        string IPWDigitalTorqueChannel.Sensor { get => Sensor; set => Sensor = value; }

        IReadOnlyList<Tuple<string, string>> IPWDigitalTorqueChannel.GetAvailableSensors(PWSensorRequirementType sensorRequirement)
        {
            // Asks the base with the torque channel type and passes the requirement through
            // unchanged.
            return GetAvailableSensors(PWChannelType.DigitalTorque, sensorRequirement);
        }

        IPWEventBitChannel IPWDigitalTorqueChannel.Raw_Pulse_Channel => _rawPulse;

        bool IPWDigitalTorqueChannel.InvertTorque
        {
            get { return Invert; }
            set
            {
                if (Invert == value)
                    return;
                // Invert is the base's shared flag; a change is announced under the
                // torque-specific name InvertTorque.
                Invert = value;
                NotifyPropertyChanged("InvertTorque");
            }
        }

        bool IPWDigitalTorqueChannel.InvertTorquePossible => InvertPossible;

        PWMinimumPulseWidth IPWDigitalTorqueChannel.MinimumPulseWidth { get => MinimumPulseWidth; set => MinimumPulseWidth = value; }

        double IPWDigitalTorqueChannel.MeasuringTime
        {
            get { return _measuringTime; }
            set
            {
                // A value outside the list is ignored with no notification. Example: setting 0.5
                // leaves 0.01 in place; the match is exact, so 0.0100001 is refused as well.
                if (_measuringTime.Equals(value) || !s_measuringTimes.Contains(value))
                    return;
                _measuringTime = value;
                NotifyPropertyChanged("MeasuringTime");
            }
        }

        /// <summary>
        /// Returns the static list itself, typed as read-only for callers.
        /// </summary>
        IReadOnlyList<double> IPWDigitalTorqueChannel.AvailableMeasuringTimes => s_measuringTimes;
    }
}
