using System.Collections.Generic;
using System.Drawing;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data
{
    /// <summary>
    /// The values one name takes in the setpoints of the SetpointManager, as a data provider: a
    /// value at the time of each setpoint (the columns of the setpoint map and table).
    /// </summary>
    public class SetpointValueDataProvider : IPWDataProvider
    {
        internal const string PREFIX = "Setpoint~";

        private DataProviderProperties _properties;

        public SetpointValueDataProvider(string name, string units)
        {
            Name = name;
            Units = units ?? string.Empty;
            _properties = new DataProviderProperties(ID);
        }

        public string ID => PREFIX + Name;

        public string Name { get; }

        public string GroupName { get; set; }

        public string Units { get; }

        /// <summary>
        /// The setpoints between startTime and endTime that hold this name: their values, times
        /// and, as trigger times, the same times.
        /// </summary>
        public void GetData(double startTime, double endTime, out double[] values, out double[] times, out double[] triggerTimes)
        {
            List<double> valueList = new List<double>();
            List<double> timeList = new List<double>();
            foreach (IPWSetpoint setpoint in SetpointManager.Instance.Setpoints)
            {
                IPWSetpointSingleValue value = setpoint?[Name];
                if (value != null && setpoint.Time >= startTime && setpoint.Time <= endTime)
                {
                    valueList.Add(value.Value);
                    timeList.Add(setpoint.Time);
                }
            }
            values = valueList.ToArray();
            times = timeList.ToArray();
            triggerTimes = timeList.ToArray();
        }

        public void GetData(double startTime, double endTime, bool average, out double[] values, out double xStep, out double[] triggerTimes)
        {
            GetData(startTime, endTime, out values, out _, out triggerTimes);
            xStep = double.NaN;
        }

        public double GetXStep(double startTime, double endTime) => double.NaN;

        public bool Enabled => true;

        public PWDataType DataType => PWDataType.Calculated_async;

        public PWSignalType SignalType => PWSignalType.Unknown;

        public Color Color => Color.Empty;

        public double DisplayFrom => 0d;

        public double DisplayTo => 0d;

        public PWSlicerRelevanceType SlicerRelevance => PWSlicerRelevanceType.None;

        public string NumberFormatting { get; set; }

        public DataProviderProperties Properties
        {
            get => _properties;
            set => _properties = value;
        }

        /// <summary>
        /// The setpoints change only through the manager; this provider reports no data itself.
        /// </summary>
        public event DataAddedEventHandler DataAdded
        {
            add { }
            remove { }
        }

        public void StartProviding()
        {
        }

        public void StopProviding()
        {
        }

        public bool ProvidingAllowed => false;
    }
}
