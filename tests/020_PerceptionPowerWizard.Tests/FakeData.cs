/*
 * FakeDataProvider produces samples from a function of time on a fixed grid i·XStep, from 0 to
 * Duration inclusive. It hands out the grid points in [start, end) and the trigger times in
 * [start, end]. Nothing arrives by itself: a test calls Add to raise DataAdded, so it chooses when
 * and in what order each provider reports data. SliceRecorder collects every slice it is given,
 * guarding the list with a lock on the list itself.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.Tests
{
    /// <summary>
    /// A provider of samples at fixed times (one every XStep from 0), with trigger times, that
    /// reports new data through DataAdded when the test says so.
    /// </summary>
    public class FakeDataProvider : IPWDataProvider
    {
        /// <summary>
        /// Maps a sample time to its value; both GetData overloads apply it to the same grid times.
        /// </summary>
        private readonly Func<double, double> _value;

        /// <summary>
        /// ID is set to the name, so providers are told apart by name alone.
        /// </summary>
        public FakeDataProvider(string name, Func<double, double> value, double xStep, double duration)
        {
            Name = name;
            ID = name;
            _value = value;
            XStep = xStep;
            Duration = duration;
        }

        public double XStep { get; }

        public double Duration { get; }

        public List<double> TriggerTimes { get; } = new List<double>();

        public PWDataType DataType { get; set; } = PWDataType.Calculated_async;

        public PWSignalType SignalType { get; set; } = PWSignalType.Voltage;

        public PWSlicerRelevanceType SlicerRelevance { get; set; } = PWSlicerRelevanceType.High;

        public string Units { get; set; } = "V";

        /// <summary>
        /// Without subscribers nothing happens; otherwise each subscriber gets this provider and
        /// the range as reported data.
        /// </summary>
        public void Add(double startTime, double endTime) => DataAdded?.Invoke(this, startTime, endTime);

        private IEnumerable<double> Times(double startTime, double endTime)
        {
            // Rounding guards against a quotient such as 29.9999: for Duration 3 and XStep 0.1 it
            // gives count 30, so Range yields 31 times, 0 to 3.0.
            int count = (int)Math.Round(Duration / XStep);
            // Times like 3*0.1 come out as 0.30000000000000004, so a point a hair off the start
            // still counts. Shifting the end down by 1e-9 drops a point that equals the end. With
            // step 0.1, Times(0, 1) gives 0 to 0.9, ten values.
            return Enumerable.Range(0, count + 1).Select(i => i * XStep).Where(t => t >= startTime - 1e-9 && t < endTime - 1e-9);
        }

        public void GetData(double startTime, double endTime, bool average, out double[] values, out double xStep, out double[] triggerTimes)
        {
            // The average flag is ignored: values are always the raw grid samples.
            values = Times(startTime, endTime).Select(_value).ToArray();
            xStep = XStep;
            // Triggers use the closed range without tolerance, so a trigger exactly at end also
            // falls into the next range that starts there.
            triggerTimes = TriggerTimes.Where(t => t >= startTime && t <= endTime).ToArray();
        }

        public void GetData(double startTime, double endTime, out double[] values, out double[] times, out double[] triggerTimes)
        {
            times = Times(startTime, endTime).ToArray();
            values = times.Select(_value).ToArray();
            triggerTimes = TriggerTimes.Where(t => t >= startTime && t <= endTime).ToArray();
        }

        public double GetXStep(double startTime, double endTime) => XStep;

        public string ID { get; }

        public string Name { get; }

        public string GroupName { get; set; }

        public bool Enabled => true;

        public Color Color => Color.Red;

        public double DisplayFrom => 0;

        public double DisplayTo => 10;

        public string NumberFormatting { get; set; }

        public DataProviderProperties Properties { get; set; }

        public event DataAddedEventHandler DataAdded;

        public void StartProviding()
        {
        }

        public void StopProviding()
        {
        }

        public bool ProvidingAllowed => true;
    }

    /// <summary>
    /// A consumer that notes the slices it is given.
    /// </summary>
    public class SliceRecorder : IPWDataConsumer
    {
        /// <summary>
        /// Each entry is (start, end, reason) in call order; the forwarded missing-provider name is
        /// not kept.
        /// </summary>
        public List<Tuple<double, double, PWDataSliceReason>> Slices { get; } = new List<Tuple<double, double, PWDataSliceReason>>();

        public void DataAvailable(double start, double end, PWDataSliceReason reason, string firstMissingDataProvider)
        {
            // Locks on the list object itself, so any reader that wants a consistent view has to
            // lock on Slices as well.
            lock (Slices)
            {
                Slices.Add(Tuple.Create(start, end, reason));
            }
        }

        public void Started()
        {
        }

        public void Stopped()
        {
        }

        public PWConsumerType ConsumerType => PWConsumerType.Data;
    }
}
