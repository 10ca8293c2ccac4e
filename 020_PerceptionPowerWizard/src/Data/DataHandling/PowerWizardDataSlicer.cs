using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Perception.Core.Property;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.DataHandling
{
    /// <summary>
    /// Cuts the data of its notifiers into slices. Each notifier reports, through DataAdded, up to
    /// which time it has data; once every notifier that takes part (those of the most relevant
    /// SlicerRelevance registered, a lower value being more relevant; a notifier that is no
    /// provider counts as High) has reached a time past the last slice, the consumers get the new slice (NewData)
    /// and the slicer reports it as its own DataAdded, so a slicer can be the notifier of
    /// another. While running, a slice that waits longer than TimeoutSeconds for a notifier is
    /// given with what is there (Timeout) and the name of the first notifier missing.
    /// </summary>
    internal class PowerWizardDataSlicer : PropertyChanged, IPWDataSlicer, IPWDataNotifier
    {
        private const double DEFAULT_TIMEOUT = 2.0;

        private readonly object _lock = new object();
        private readonly IPWAdditionalDataProvider _additionalDataProvider;
        private readonly List<IPWDataNotifier> _notifiers = new List<IPWDataNotifier>();
        private readonly Dictionary<IPWDataNotifier, double> _ends = new Dictionary<IPWDataNotifier, double>();
        private readonly List<IPWDataConsumer> _consumers = new List<IPWDataConsumer>();
        private double _sliceStart = double.NaN, _sliceEnd = double.NaN;
        private DateTime _waitingSince;
        private bool _running;
        private Timer _timer;

        public PowerWizardDataSlicer(IPWAdditionalDataProvider additionalDataProvider)
        {
            _additionalDataProvider = additionalDataProvider;
            TimeoutSeconds = DEFAULT_TIMEOUT;
        }

        /// <summary>
        /// How long a slice waits for late notifiers: twice the averaging interval while the
        /// values are averaged over time, at least the default of 2 s.
        /// </summary>
        internal static double GetTimeout(IPWAveragerSettings averagerSettings)
        {
            if (averagerSettings == null || !averagerSettings.Mode.IsAveragingEnabled() || averagerSettings.Mode == PWAveragingMode.RTFDBSamples)
            {
                return DEFAULT_TIMEOUT;
            }
            return Math.Max(DEFAULT_TIMEOUT, 2 * averagerSettings.Interval);
        }

        public double TimeoutSeconds { get; set; }

        #region Notifiers and consumers

        public void RegisterDataNotifier(IPWDataNotifier notifier)
        {
            lock (_lock)
            {
                if (notifier == null || notifier == this || _notifiers.Contains(notifier))
                {
                    return;
                }
                _notifiers.Add(notifier);
                notifier.DataAdded += OnDataAdded;
            }
            NotifyPropertyChanged(nameof(IPWDataSlicer.RegisteredDataNotifiers));
            NotifyPropertyChanged(nameof(IPWDataSlicer.RegisteredDataProviders));
        }

        public void UnregisterDataNotifier(IPWDataNotifier notifier)
        {
            lock (_lock)
            {
                if (notifier == null || !_notifiers.Remove(notifier))
                {
                    return;
                }
                notifier.DataAdded -= OnDataAdded;
                _ends.Remove(notifier);
            }
            NotifyPropertyChanged(nameof(IPWDataSlicer.RegisteredDataNotifiers));
            NotifyPropertyChanged(nameof(IPWDataSlicer.RegisteredDataProviders));
        }

        public void RegisterConsumer(IPWDataConsumer consumer)
        {
            lock (_lock)
            {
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

        public IReadOnlyList<IPWDataNotifier> RegisteredDataNotifiers
        {
            get
            {
                lock (_lock)
                {
                    return _notifiers.ToList();
                }
            }
        }

        /// <summary>
        /// The providers among the notifiers and those of the slicers among them.
        /// </summary>
        public IReadOnlyList<IPWDataProvider> RegisteredDataProviders
        {
            get
            {
                List<IPWDataProvider> providers = new List<IPWDataProvider>();
                foreach (IPWDataNotifier notifier in RegisteredDataNotifiers)
                {
                    if (notifier is IPWDataProvider provider)
                    {
                        providers.Add(provider);
                    }
                    else if (notifier is IPWDataSlicer slicer && slicer.RegisteredDataProviders != null)
                    {
                        providers.AddRange(slicer.RegisteredDataProviders.Where(p => !providers.Contains(p)));
                    }
                }
                return providers;
            }
        }

        #endregion

        #region Slicing

        public void Start()
        {
            IPWDataConsumer[] consumers;
            lock (_lock)
            {
                if (_running)
                {
                    return;
                }
                _running = true;
                _ends.Clear();
                _sliceStart = _sliceEnd = double.NaN;
                _waitingSince = DateTime.UtcNow;
                consumers = _consumers.ToArray();
                _timer = new Timer(OnTimer, null, 500, 500);
            }
            foreach (IPWDataConsumer consumer in consumers)
            {
                consumer.Started();
            }
        }

        public void Stop()
        {
            IPWDataConsumer[] consumers;
            lock (_lock)
            {
                if (!_running)
                {
                    return;
                }
                _running = false;
                _timer?.Dispose();
                _timer = null;
                consumers = _consumers.ToArray();
            }
            foreach (IPWDataConsumer consumer in consumers)
            {
                consumer.Stopped();
            }
        }

        public void GetSliceTimes(out double start, out double end)
        {
            lock (_lock)
            {
                start = _sliceStart;
                end = _sliceEnd;
            }
        }

        private static PWSlicerRelevanceType Relevance(IPWDataNotifier notifier)
        {
            return (notifier as IPWDataProvider)?.SlicerRelevance ?? PWSlicerRelevanceType.High;
        }

        /// <summary>
        /// The notifiers a slice waits for: those of the most relevant kind registered, so
        /// notifiers of lesser relevance never hold a slice back, and notifiers all of one kind
        /// (the formula items of a block, say) all take part. Called under the lock.
        /// </summary>
        private List<IPWDataNotifier> Participants()
        {
            if (_notifiers.Count == 0)
            {
                return new List<IPWDataNotifier>();
            }
            PWSlicerRelevanceType mostRelevant = _notifiers.Min(Relevance);
            return _notifiers.Where(n => Relevance(n) == mostRelevant).ToList();
        }

        private void OnDataAdded(IPWDataNotifier sender, double startTime, double endTime)
        {
            double sliceStart, sliceEnd;
            lock (_lock)
            {
                double end;
                if (!_ends.TryGetValue(sender, out end) || endTime > end)
                {
                    _ends[sender] = endTime;
                }
                // The slice ends where the slowest notifier taking part has got to.
                List<IPWDataNotifier> participants = Participants();
                if (!participants.Contains(sender))
                {
                    return;
                }
                if (participants.Any(n => !_ends.ContainsKey(n)))
                {
                    return;
                }
                sliceEnd = participants.Min(n => _ends[n]);
                if (!double.IsNaN(_sliceEnd) && sliceEnd <= _sliceEnd)
                {
                    return;
                }
                sliceStart = double.IsNaN(_sliceEnd) ? startTime : _sliceEnd;
            }
            Deliver(sliceStart, sliceEnd, PWDataSliceReason.NewData, null);
        }

        /// <summary>
        /// A slice that waited too long is given with the data there is.
        /// </summary>
        private void OnTimer(object state)
        {
            double sliceStart, sliceEnd;
            string missing;
            lock (_lock)
            {
                if (!_running || (DateTime.UtcNow - _waitingSince).TotalSeconds < TimeoutSeconds)
                {
                    return;
                }
                List<IPWDataNotifier> participants = Participants();
                if (_ends.Count == 0 || participants.Count == 0)
                {
                    return;
                }
                sliceEnd = _ends.Values.Max();
                if (!double.IsNaN(_sliceEnd) && sliceEnd <= _sliceEnd)
                {
                    return;
                }
                IPWDataNotifier late = participants.FirstOrDefault(n => !_ends.ContainsKey(n) || _ends[n] < sliceEnd);
                missing = (late as IPWDataProvider)?.Name ?? late?.ToString();
                sliceStart = double.IsNaN(_sliceEnd) ? _ends.Values.Min() : _sliceEnd;
            }
            Deliver(sliceStart, sliceEnd, PWDataSliceReason.Timeout, missing);
        }

        private void Deliver(double start, double end, PWDataSliceReason reason, string firstMissingDataProvider)
        {
            IPWDataConsumer[] consumers;
            lock (_lock)
            {
                _sliceStart = start;
                _sliceEnd = end;
                _waitingSince = DateTime.UtcNow;
                consumers = _consumers.ToArray();
            }
            foreach (IPWDataConsumer consumer in consumers)
            {
                consumer.DataAvailable(start, end, reason, firstMissingDataProvider);
            }
            _dataAdded?.Invoke(this, start, end);
        }

        #endregion

        #region IPWDataNotifier

        private event DataAddedEventHandler _dataAdded;

        event DataAddedEventHandler IPWDataNotifier.DataAdded
        {
            add { _dataAdded += value; }
            remove { _dataAdded -= value; }
        }

        void IPWDataNotifier.StartProviding()
        {
            foreach (IPWDataNotifier notifier in RegisteredDataNotifiers)
            {
                notifier.StartProviding();
            }
        }

        void IPWDataNotifier.StopProviding()
        {
            foreach (IPWDataNotifier notifier in RegisteredDataNotifiers)
            {
                notifier.StopProviding();
            }
        }

        bool IPWDataNotifier.ProvidingAllowed => RegisteredDataNotifiers.Any(n => n.ProvidingAllowed);

        #endregion

        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                Stop();
                foreach (IPWDataNotifier notifier in RegisteredDataNotifiers)
                {
                    UnregisterDataNotifier(notifier);
                }
                lock (_lock)
                {
                    _consumers.Clear();
                }
            }
            base.DisposeInternal(disposing);
        }
    }
}
