/*
 * Sits between a data slicer and its consumers, registering itself with the slicer as a consumer.
 * Only the Interval averaging mode creates an algorithm. With that algorithm, each slice notice
 * passes through an update check that drops it unless it completes a new block, and the block's
 * bounds are forwarded. Providers requested through RegisterConsumer are then wrapped so that
 * reads go through the algorithm. In every other mode, slices and providers pass through
 * unchanged. A single lock guards the settings swap, the update check and the consumer list.
 * Consumers are always called on a snapshot taken outside the lock.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Perception.PowerWizard.Data.DataHandling.Averaging;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.DataHandling
{
    /// <summary>
    /// Averages the data of a slicer for its consumers (meters, displays) as the settings say.
    /// With interval averaging the consumers get one slice per complete block of the interval and
    /// read the block means of their providers; with any other mode the slices and values are
    /// handed on as they are (the formula database averages, or nothing does).
    /// </summary>
    public class DataAverager : IPWDataAverager, IPWDataConsumer, IDisposable
    {
        /// <summary>
        /// Guards the settings and algorithm swap, the update check and the consumer list.
        /// </summary>
        private readonly object _lock = new object();
        private IPWDataSlicer _dataSlicer;
        private IPWAveragerSettings _settings;
        /// <summary>
        /// Non-null only in Interval mode. Callers copy it to a local once, so a single call never
        /// sees two algorithms.
        /// </summary>
        private AveragingAlgorithm _algorithm;
        /// <summary>
        /// Tracks which block was last forwarded; it is reset when the settings change and when a
        /// run starts.
        /// </summary>
        private readonly AveragerUpdateCheck _updateCheck = new AveragerUpdateCheck();
        private readonly List<IPWDataConsumer> _consumers = new List<IPWDataConsumer>();

        public DataAverager(IPWDataSlicer dataSlicer, IPWAveragerSettings settings)
        {
            _dataSlicer = dataSlicer;
            // The settings are applied before registering with the slicer, so the algorithm exists
            // before the first slice can arrive.
            Settings = settings;
            _dataSlicer?.RegisterConsumer(this);
        }

        /// <summary>
        /// The settings; new settings start the block checks anew.
        /// </summary>
        public IPWAveragerSettings Settings
        {
            get => _settings;
            set
            {
                lock (_lock)
                {
                    _settings = value;
                    // Null settings, or any mode other than Interval, leave no algorithm, and data
                    // then passes through as it is.
                    _algorithm = value?.Mode == PWAveragingMode.Interval ? new AlgorithmAverageInterval(value) : null;
                    _updateCheck.Reset();
                }
            }
        }

        /// <summary>
        /// Registers the consumer and gives the provider it is to read: the block means of the
        /// provider with interval averaging, else the provider itself.
        /// </summary>
        public IPWDataProvider RegisterConsumer(IPWDataProvider provider, IPWDataConsumer consumer)
        {
            // The consumer is registered in every case, even when the provider is null.
            RegisterConsumer(consumer);
            // The mode at registration time decides whether the provider is wrapped. A provider
            // registered without interval averaging stays raw even if Interval mode is turned on
            // later.
            AveragingAlgorithm algorithm = _algorithm;
            if (provider == null || algorithm == null)
            {
                return provider;
            }
            return new AveragedDataProvider(provider, this);
        }

        public void RegisterConsumer(IPWDataConsumer consumer)
        {
            lock (_lock)
            {
                // Null consumers and consumers already in the list are ignored.
                if (consumer != null && !_consumers.Contains(consumer))
                {
                    _consumers.Add(consumer);
                }
            }
        }

        public void UnregisterConsumer(IPWDataConsumer consumer)
        {
            lock (_lock)
            {
                _consumers.Remove(consumer);
            }
        }

        private IPWDataConsumer[] Consumers
        {
            get
            {
                lock (_lock)
                {
                    // A copy is returned, so consumers are called outside the lock and can
                    // register or unregister during a callback without changing the list being
                    // walked.
                    return _consumers.ToArray();
                }
            }
        }

        #region IPWDataConsumer

        /// <summary>
        /// With interval averaging a slice is handed on only when it completes a new block, and
        /// then as that block.
        /// </summary>
        void IPWDataConsumer.DataAvailable(double start, double end, PWDataSliceReason reason, string firstMissingDataProvider)
        {
            AveragingAlgorithm algorithm = _algorithm;
            if (algorithm != null)
            {
                lock (_lock)
                {
                    // The check may replace start and end with the bounds of the block just
                    // completed, and returns false when no new block has been completed yet.
                    if (!_updateCheck.NewTimeFrame(algorithm, ref start, ref end))
                    {
                        return;
                    }
                }
            }
            // Without an algorithm, the slice is forwarded unchanged.
            foreach (IPWDataConsumer consumer in Consumers)
            {
                consumer.DataAvailable(start, end, reason, firstMissingDataProvider);
            }
        }

        void IPWDataConsumer.Started()
        {
            lock (_lock)
            {
                // Clears the block state left by an earlier run before consumers hear of the new
                // start.
                _updateCheck.Reset();
            }
            foreach (IPWDataConsumer consumer in Consumers)
            {
                consumer.Started();
            }
        }

        void IPWDataConsumer.Stopped()
        {
            foreach (IPWDataConsumer consumer in Consumers)
            {
                consumer.Stopped();
            }
        }

        PWConsumerType IPWDataConsumer.ConsumerType => PWConsumerType.Data;

        #endregion

        public void Dispose()
        {
            // Leaves the slicer first, so no more slices arrive while the consumer list is
            // cleared.
            _dataSlicer?.UnregisterConsumer(this);
            _dataSlicer = null;
            lock (_lock)
            {
                _consumers.Clear();
            }
        }

        /// <summary>
        /// A provider read through the averaging of its averager: the block means of the source,
        /// marked as averaged.
        /// </summary>
        private class AveragedDataProvider : IPWDataProvider
        {
            private readonly IPWDataProvider _source;
            private readonly DataAverager _averager;

            public AveragedDataProvider(IPWDataProvider source, DataAverager averager)
            {
                _source = source;
                _averager = averager;
            }

            /// <summary>
            /// Read on every call, so a settings change applies to wrappers that already exist;
            /// when it is null the source is read directly.
            /// </summary>
            private AveragingAlgorithm Algorithm => _averager._algorithm;

            public void GetData(double startTime, double endTime, bool average, out double[] values, out double xStep, out double[] triggerTimes)
            {
                AveragingAlgorithm algorithm = Algorithm;
                if (algorithm == null)
                {
                    _source.GetData(startTime, endTime, average, out values, out xStep, out triggerTimes);
                }
                else
                {
                    algorithm.GetData(_source, startTime, endTime, average, out values, out xStep, out triggerTimes);
                }
            }

            public void GetData(double startTime, double endTime, out double[] values, out double[] times, out double[] triggerTimes)
            {
                AveragingAlgorithm algorithm = Algorithm;
                if (algorithm == null)
                {
                    _source.GetData(startTime, endTime, out values, out times, out triggerTimes);
                }
                else
                {
                    algorithm.GetData(_source, startTime, endTime, out values, out times, out triggerTimes);
                }
            }

            /// <summary>
            /// Whenever settings exist, the step is the settings interval, even outside Interval
            /// mode; the source's own step is used only when there are no settings.
            /// </summary>
            public double GetXStep(double startTime, double endTime) => _averager.Settings?.Interval ?? _source.GetXStep(startTime, endTime);

            public string ID => _source.ID;

            public string Name => _source.Name;

            public string GroupName
            {
                get => _source.GroupName;
                set => _source.GroupName = value;
            }

            public bool Enabled => _source.Enabled;

            public PWDataType DataType => _source.DataType;

            /// <summary>
            /// Adds the Averaged flag to the source's signal type.
            /// </summary>
            public PWSignalType SignalType => _source.SignalType | PWSignalType.Averaged;

            public Color Color => _source.Color;

            public string Units => _source.Units;

            public double DisplayFrom => _source.DisplayFrom;

            public double DisplayTo => _source.DisplayTo;

            public PWSlicerRelevanceType SlicerRelevance => _source.SlicerRelevance;

            public string NumberFormatting
            {
                get => _source.NumberFormatting;
                set => _source.NumberFormatting = value;
            }

            public DataProviderProperties Properties
            {
                get => _source.Properties;
                set => _source.Properties = value;
            }

            public event DataAddedEventHandler DataAdded
            {
                // Handlers are attached to the source itself, so they receive the source's
                // unaveraged events.
                add => _source.DataAdded += value;
                remove => _source.DataAdded -= value;
            }

            public void StartProviding() => _source.StartProviding();

            public void StopProviding() => _source.StopProviding();

            public bool ProvidingAllowed => _source.ProvidingAllowed;
        }
    }
}
