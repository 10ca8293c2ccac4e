/*
 * Encoder channel for the wizard: a digital channel whose counter takes its A, B and reference
 * pulses from three event bits. All three bits are passed to the base, so they are locked together
 * with the counter while the channel is in use. The shared settings (span, sensor, minimum pulse
 * width and inversion) are forwarded to the base's protected members through explicit
 * IPWDigitalSpeedChannel members, so they are reachable only through the interface. The
 * reference-pulse options are held only here, and each raises its own property change when its
 * value actually changes.
 */
using Perception.ILO.Engine;
using Perception.PowerWizard.Interfaces;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Perception.PowerWizard.TALBEVIO.AcquisitionSystem
{
    /// <summary>
    /// An encoder on a timer/counter channel: its A and B pulses and its reference pulse arrive on
    /// three event bits.
    /// </summary>
    internal class TALBEVIODigitalSpeedChannel : TALBEVIODigitalChannel, IPWDigitalSpeedChannel
    {
        private readonly TALBEVIOEventBitChannel _aPulse, _bPulse, _refPulse;
        private bool _useReferencePulse;
        private bool _invertReferencePulse;
        private double _referencePulseAngleOffset;

        public TALBEVIODigitalSpeedChannel(CtrlTimerCounterChannel timerCounter, TALBEVIOEventBitChannel aPulse, TALBEVIOEventBitChannel bPulse,
            TALBEVIOEventBitChannel refPulse, IPWHardwareProvider provider, TimerCounterChannelCapabilityRestrictor capaRestrictor, bool setDefaults)
            : base(timerCounter, provider, capaRestrictor, setDefaults, aPulse, bPulse, refPulse)
        {
            _aPulse = aPulse;
            _bPulse = bPulse;
            _refPulse = refPulse;
        }

        double IPWDigitalSpeedChannel.Span { get => Span; set => Span = value; }
        IReadOnlyList<double> IPWDigitalSpeedChannel.AvailableSpans => AvailableSpans;
        void IPWDigitalSpeedChannel.SetSettings(bool enabled, string name, string units, Color color) => SetSettings(enabled, name, units, color);
        string IPWDigitalSpeedChannel.Sensor { get => Sensor; set => Sensor = value; }

        /// <summary>
        /// Asks the base with the speed channel type and passes the requirement through unchanged.
        /// </summary>
        IReadOnlyList<Tuple<string, string>> IPWDigitalSpeedChannel.GetAvailableSensors(PWSensorRequirementType sensorRequirement)
        {
            return GetAvailableSensors(PWChannelType.DigitalSpeed, sensorRequirement);
        }

        bool IPWDigitalSpeedChannel.UseReferencePulse
        {
            get { return _useReferencePulse; }
            set
            {
                if (_useReferencePulse == value)
                    return;
                _useReferencePulse = value;
                // Notifications use the interface's property names, which are what listeners of
                // this object match on.
                NotifyPropertyChanged("UseReferencePulse");
            }
        }

        bool IPWDigitalSpeedChannel.InvertReferencePulse
        {
            get { return _invertReferencePulse; }
            set
            {
                if (_invertReferencePulse == value)
                    return;
                _invertReferencePulse = value;
                NotifyPropertyChanged("InvertReferencePulse");
            }
        }

        double IPWDigitalSpeedChannel.ReferencePulseAngleOffset
        {
            get { return _referencePulseAngleOffset; }
            set
            {
                // Equals, so assigning NaN again while the offset is already NaN raises no
                // notification.
                if (_referencePulseAngleOffset.Equals(value))
                    return;
                _referencePulseAngleOffset = value;
                NotifyPropertyChanged("ReferencePulseAngleOffset");
            }
        }

        IPWEventBitChannel IPWDigitalSpeedChannel.A_Pulse_Channel => _aPulse;
        IPWEventBitChannel IPWDigitalSpeedChannel.B_Pulse_Channel => _bPulse;
        IPWEventBitChannel IPWDigitalSpeedChannel.Ref_Pulse_Channel => _refPulse;

        bool IPWDigitalSpeedChannel.InvertSpeed
        {
            get { return Invert; }
            set
            {
                // Invert is the base's shared flag; a change is announced under the speed-specific
                // name InvertSpeed.
                if (Invert == value)
                    return;
                Invert = value;
                NotifyPropertyChanged("InvertSpeed");
            }
        }

        bool IPWDigitalSpeedChannel.InvertSpeedPossible => InvertPossible;

        PWMinimumPulseWidth IPWDigitalSpeedChannel.MinimumPulseWidth { get => MinimumPulseWidth; set => MinimumPulseWidth = value; }

        protected override void SetDefaults()
        {
            base.SetDefaults();
            // Set directly, raising no property change: reference pulse off, not inverted, zero
            // angle offset.
            _useReferencePulse = false;
            _invertReferencePulse = false;
            _referencePulseAngleOffset = 0;
        }
    }
}
