/*
 * Simulates a voltage-only channel whose voltage members behave like the voltage side of the
 * combined voltage and current channel. It stores an auto-range flag, a span defaulting to 10.0
 * and a sensor name. Each setter raises NotifyPropertyChanged with the member name.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.PowerWizardChannels {
    [ExcludeFromCodeCoverage]
    internal class DemoPowerWizardChannelVoltageOnly : DemoPowerWizardChannel, IPWVoltageChannel {

        private bool _autoRangeEnabled;
        private double _voltSpan = 10.0;
        private string _sensorName = string.Empty;

        public DemoPowerWizardChannelVoltageOnly(DemoPowerWizardChannelOwner owner, IPWHardwareProvider provider) 
            : base(owner, provider) {
        }

        bool IPWVoltageChannel.AutoRangeEnabled {
            get => _autoRangeEnabled;
            set {
                _autoRangeEnabled = value;
                NotifyPropertyChanged(nameof(IPWVoltageChannel.AutoRangeEnabled));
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
        /// A new list is built on each access, and the Span setter accepts any value, not only
        /// those listed.
        /// </summary>
        IReadOnlyList<double> IPWVoltageChannel.AvailableSpans => new List<double> { .010, .020, .050, .100, .200, .500, 1, 2, 5, 10, 20, 50, 100, 200, 500, 1000 };

        void IPWVoltageChannel.SetSettings(bool enabled, string name, string units, System.Drawing.Color color) { }

        /// <summary>
        /// Returns null, not an empty list.
        /// </summary>
        IReadOnlyList<Tuple<string, string>> IPWVoltageChannel.GetAvailableSensors(PWSensorRequirementType sensorRequirement) {
            return null;
        }

        string IPWVoltageChannel.Sensor {
            get => _sensorName;
            set {
                // This is a case-sensitive comparison. Setting an equal name raises no
                // notification.
                if (String.Compare(_sensorName, value) == 0) {
                    return;
                }

                _sensorName = value;

                NotifyPropertyChanged(nameof(IPWVoltageChannel.Sensor));
            }
        }

        /// <summary>
        /// InvertVoltage raises no notification. InvertVoltagePossible is never assigned, so it
        /// reads false.
        /// </summary>
        bool IPWVoltageChannel.InvertVoltage { get; set; }
        bool IPWVoltageChannel.InvertVoltagePossible { get; }
    }
}
