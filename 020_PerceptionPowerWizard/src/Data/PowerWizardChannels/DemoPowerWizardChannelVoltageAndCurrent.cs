/*
 * Simulates a channel that acts as both a voltage channel and a current channel through explicit
 * interface members. The two views share one auto-range flag and one sensor name, but keep
 * separate spans with defaults of 10.0 and 2.0. Setters raise NotifyPropertyChanged from
 * DemoPowerWizardChannel with the member name. Because nameof yields only the last name, both Span
 * setters report "Span", so a listener cannot tell from the name which view changed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.PowerWizardChannels {
    [ExcludeFromCodeCoverage]
    internal class DemoPowerWizardChannelVoltageAndCurrent : DemoPowerWizardChannel, IPWVoltageChannel, IPWCurrentChannel {

        /// <summary>
        /// Shared by both views. Setting IPWVoltageChannel.AutoRangeEnabled to true makes
        /// IPWCurrentChannel.AutoRangeEnabled read true as well.
        /// </summary>
        private bool _autoRangeEnabled;
        private double _voltSpan = 10.0;
        private double _currentSpan = 2.0;
        private string _sensorName = string.Empty;

        public DemoPowerWizardChannelVoltageAndCurrent(DemoPowerWizardChannelOwner owner, IPWHardwareProvider provider) 
            : base(owner, provider) {
        }

        bool IPWVoltageChannel.AutoRangeEnabled {
            get => _autoRangeEnabled;
            set {
                _autoRangeEnabled = value;
                NotifyPropertyChanged(nameof(IPWVoltageChannel.AutoRangeEnabled));
            }
        }
        bool IPWCurrentChannel.AutoRangeEnabled {
            get => _autoRangeEnabled;
            set {
                _autoRangeEnabled = value;
                NotifyPropertyChanged(nameof(IPWCurrentChannel.AutoRangeEnabled));
            }
        }

        double IPWVoltageChannel.Span {
            get => _voltSpan;
            set {
                _voltSpan = value;
                NotifyPropertyChanged(nameof(IPWVoltageChannel.Span));
            }
        }

        /// <summary>
        /// A new list is built on each access. The Span setters do not check values against it and
        /// accept any double.
        /// </summary>
        IReadOnlyList<double> IPWVoltageChannel.AvailableSpans => new List<double> { .010, .020, .050, .100, .200, .500, 1, 2, 5, 10, 20, 50, 100, 200, 500, 1000 };

        double IPWCurrentChannel.Span {
            get => _currentSpan;
            set {
                _currentSpan = value;
                NotifyPropertyChanged(nameof(IPWCurrentChannel.Span));
            }
        }

        IReadOnlyList<double> IPWCurrentChannel.AvailableSpans => new List<double> { .010, .020, .050, .100, .200, .500, 1, 2, 5, 10, 20, 50, 100, 200, 500, 1000 };

        /// <summary>
        /// Both SetSettings methods ignore their arguments.
        /// </summary>
        void IPWVoltageChannel.SetSettings(bool enabled, string name, string units, System.Drawing.Color color) { }

        void IPWCurrentChannel.SetSettings(bool enabled, string name, string units, System.Drawing.Color color) { }

        /// <summary>
        /// Returns null rather than an empty list, for either view.
        /// </summary>
        IReadOnlyList<Tuple<string, string>> IPWVoltageChannel.GetAvailableSensors(PWSensorRequirementType sensorRequirement) {
            return null;
        }

        IReadOnlyList<Tuple<string, string>> IPWCurrentChannel.GetAvailableSensors(PWSensorRequirementType sensorRequirement) {
            return null;
        }

        string IPWVoltageChannel.Sensor {
            get => _sensorName;
            set {
                // String.Compare is case-sensitive here, so a value differing only in case counts
                // as a change. An equal value raises no notification.
                if (String.Compare(_sensorName, value) == 0) {
                    return;
                }

                _sensorName = value;

                NotifyPropertyChanged(nameof(IPWVoltageChannel.Sensor));
            }
        }

        string IPWCurrentChannel.Sensor {
            get => _sensorName;
            set {
                // Since the name is shared, setting the same name through this view after the
                // voltage view is a no-op.
                if (String.Compare(_sensorName, value) == 0) {
                    return;
                }

                _sensorName = value;

                NotifyPropertyChanged(nameof(IPWCurrentChannel.Sensor));
            }
        }

        /// <summary>
        /// Plain auto-properties that raise no change notification.
        /// </summary>
        bool IPWCurrentChannel.InvertCurrent { get; set; }

        bool IPWVoltageChannel.InvertVoltage { get; set; }

        /// <summary>
        /// Get-only auto-properties that are never assigned, so both read false.
        /// </summary>
        bool IPWCurrentChannel.InvertCurrentPossible { get; }
        bool IPWVoltageChannel.InvertVoltagePossible { get; }
    }
}
