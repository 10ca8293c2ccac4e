/*
 * Shared base for the speed and torque channels built on one timer/counter channel and the
 * event-bit channels that carry its pulses. Its identifier combines the recorder's physical name,
 * ".TC." and the counter name. Span, sensor and minimum pulse width are kept as local values that
 * raise a property change only on a real change. Going into or out of use registers or unregisters
 * the counter with the capability restrictor and restricts or frees every pulse bit, and disposing
 * while in use runs that release first. The derived classes expose these protected members through
 * explicit interface implementations.
 */
using Perception.ILO.Engine;
using Perception.PowerWizard.Interfaces;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Perception.PowerWizard.TALBEVIO.AcquisitionSystem
{
    /// <summary>
    /// Base of the digital speed and torque channels: a timer/counter channel of a recorder with the
    /// event bits that carry its pulses. While in use, the counter and its pulse bits are locked by
    /// the capability restrictors. The span, minimum pulse width and sensor are held here, as the
    /// wizard sets them.
    /// </summary>
    internal abstract class TALBEVIODigitalChannel : TALBEVIOChannelBase
    {
        private readonly CtrlTimerCounterChannel _timerCounter;
        private readonly TimerCounterChannelCapabilityRestrictor _capaRestrictor;
        private readonly TALBEVIOEventBitChannel[] _pulseChannels;
        private double _span = double.NaN;
        private string _sensor = string.Empty;
        private PWMinimumPulseWidth _minimumPulseWidth = PWMinimumPulseWidth.MinimumPulseWidth_1us;
        private bool _invert;

        protected TALBEVIODigitalChannel(CtrlTimerCounterChannel timerCounter, IPWHardwareProvider provider, TimerCounterChannelCapabilityRestrictor capaRestrictor,
            bool setDefaults, params TALBEVIOEventBitChannel[] pulseChannels)
            : base(timerCounter?.Recorder, timerCounter?.Recorder?.PhysicalName + ".TC." + timerCounter?.Name, provider)
        {
            _timerCounter = timerCounter;
            _capaRestrictor = capaRestrictor;
            // The pulse bits are kept in the order given; a null entry is skipped when they are
            // restricted.
            _pulseChannels = pulseChannels;
            // This runs in the base constructor, so a derived override runs before the derived
            // constructor body; the speed channel's override only resets plain fields.
            if (setDefaults)
                SetDefaults();
        }

        protected override string EngineName => _timerCounter?.Name;

        internal bool ContainsChannel(CtrlTimerCounterChannel channel)
        {
            // Reference check; a null argument never matches, even when the counter is null.
            return channel != null && channel == _timerCounter;
        }

        protected double Span
        {
            get { return _span; }
            set
            {
                // Equals rather than ==, so setting NaN again while the span is already NaN raises
                // no notification.
                if (_span.Equals(value))
                    return;
                _span = value;
                NotifyPropertyChanged(nameof(Span));
            }
        }

        /// <summary>
        /// Whatever the base class's Spans list gives; this class does not override it.
        /// </summary>
        protected IReadOnlyList<double> AvailableSpans => Spans;

        protected string Sensor
        {
            get { return _sensor; }
            set
            {
                if (_sensor == value)
                    return;
                // Null is stored as the empty string, so the getter never returns null.
                _sensor = value ?? string.Empty;
                NotifyPropertyChanged(nameof(Sensor));
            }
        }

        protected override string SensorName => Sensor;

        protected PWMinimumPulseWidth MinimumPulseWidth
        {
            get { return _minimumPulseWidth; }
            set
            {
                if (_minimumPulseWidth == value)
                    return;
                _minimumPulseWidth = value;
                NotifyPropertyChanged(nameof(MinimumPulseWidth));
            }
        }

        protected bool Invert
        {
            get { return _invert; }
            set { _invert = value; }
        }

        /// <summary>
        /// Inversion is offered only when a counter exists.
        /// </summary>
        protected bool InvertPossible => _timerCounter != null;

        protected void SetSettings(bool enabled, string name, string units, Color color)
        {
            // Only the enabled flag reaches the counter; the name goes to the base class's user
            // name.
            if (_timerCounter != null)
                _timerCounter.Enabled = enabled;
            SetUserName(name);
        }

        /// <summary>
        /// The timer/counter offers the sensors its sensor list names; the engine lists none for
        /// it.
        /// </summary>
        protected IReadOnlyList<Tuple<string, string>> GetAvailableSensors(PWChannelType channelType, PWSensorRequirementType sensorRequirement)
        {
            return new List<Tuple<string, string>>();
        }

        protected override void SetDefaults()
        {
            base.SetDefaults();
            Invert = false;
            MinimumPulseWidth = PWMinimumPulseWidth.MinimumPulseWidth_1us;
        }

        protected override void OnInUseChanged(bool inUse)
        {
            // Without a counter or a restrictor, only the pulse bits are restricted.
            if (_timerCounter != null && _capaRestrictor != null)
            {
                if (inUse)
                    _capaRestrictor.RegisterChannel(_timerCounter);
                else
                    _capaRestrictor.UnregisterChannel(_timerCounter);
            }
            foreach (var pulse in _pulseChannels)
                pulse?.Restrict(inUse);
        }

        protected override void DisposeInternal(bool disposing)
        {
            // The counter and pulse bits are released before the base dispose, so a disposed
            // channel leaves none of them restricted.
            if (disposing && InUse)
                OnInUseChanged(false);
            base.DisposeInternal(disposing);
        }
    }
}
