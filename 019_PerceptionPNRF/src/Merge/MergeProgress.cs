/*
 * Tracks a running merge and raises a property-change notification whenever one of its values
 * changes. The merge code writes through the internal setters. Observers read the same values
 * through IMergeProgress. The storage layer adds to Processed and polls IsCancelled through
 * INSSProgress. Cancelling the token given at construction has no effect by itself; it becomes an
 * Aborting flag on State the next time IsCancelled is read.
 */
using System.ComponentModel;
using System.Threading;

using Perception.Core.Property;
using Perception.StructuredStorage.NSS;

namespace Perception.PNRF.Merge
{
    public class MergeProgress : PropertyChanged, IMergeProgress, INSSProgress
    {
        private long _totalSize;
        private long _processed;
        private string _error;
        private ProgressState _state = ProgressState.Initializing;
        private string _description;
        private CancellationToken _token;

        public MergeProgress(CancellationToken token)
        {
            _token = token;
        }

        internal string Description
        {
            get => _description;
            set
            {
                if (_description != value)
                {
                    _description = value;
                    NotifyPropertyChanged(nameof(Description));
                }
            }
        }

        internal long TotalSize {
            get => _totalSize;
            set {
                if (_totalSize != value)
                {
                    _totalSize = value;
                    NotifyPropertyChanged(nameof(TotalSize));
                }
            }
        }

        internal long Processed {
            get { lock (this) { return _processed; } }
            // The notification is raised after the lock is released, so handlers never run while
            // it is held; setting the same value raises nothing.
            private set { lock (this) { if (_processed == value) { return; } _processed = value; } NotifyPropertyChanged(nameof(Processed)); }
        }

        internal string Error {
            get => _error;
            set {
                if (value != _error) {
                    _error = value;
                    NotifyPropertyChanged(nameof(Error));
                }
            }
        }

        internal ProgressState State {
            get => _state;
            set {
                if (value != _state) {
                    _state = value;
                    NotifyPropertyChanged(nameof(State));
                }
            }
        }

        long IMergeProgress.TotalSize => TotalSize;

        long IMergeProgress.Processed => Processed;

        string IMergeProgress.Error => Error;

        ProgressState IMergeProgress.State => State;

        string IMergeProgress.Description => _description;


        /// <summary>
        /// Reads Processed and then writes the sum back, so an increment of 0 raises no
        /// notification.
        /// </summary>
        void INSSProgress.IncrementProcessed(long value) => Processed += value;

        bool INSSProgress.IsCancelled => IsCancelled;

        /// <summary>
        /// Reading this can change State: once the token is cancelled and State is not exactly
        /// Finished, Aborting is OR-ed in, so Processing (2) becomes 18 and a State change is
        /// raised. The flag is never cleared here, so later reads keep returning true.
        /// </summary>
        internal bool IsCancelled {
            get {
                if (_token.IsCancellationRequested && State != ProgressState.Finished) { State |= ProgressState.Aborting; }
                return State.HasFlag(ProgressState.Aborting);
            }
        }
    }
}
