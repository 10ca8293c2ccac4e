/*
 * Drives on-the-fly loading for the harmonics display from a time reference. On a Time change with
 * no request pending, it starts an asynchronous request for the window from that time to 0.2
 * later, using relative time conversion; later Time changes are ignored until that request
 * finishes. When the request's State reaches Success, NoDataObtained or PartiallyLoaded, its data
 * is applied and the replay control's FrameTime text is set from the request's current range. The
 * request is then disposed, which frees the slot for the next Time change.
 */
using Perception.Interfaces.DisplayLink;
using Perception.Core.Property;
using Perception.HarmonicAnalysis.Data.Interfaces;
using Perception.DataSrc.Core;
using Perception.DataSrc.Core.Interfaces;
using Perception.Interfaces.Data;
using Perception.Core.Extensions;
using Perception.Core.Conversion;
using Perception.Core.TechnicalUnits;
using Perception.Core.Diagnostics;

namespace Perception.HarmonicAnalysis.Data.Model.Data
{
    internal class HarmonicsLiveDataController : DataController
    {
        #region Nested Types
        /// <summary>
        /// Window of a live request; its conversion is always the relative one.
        /// </summary>
        private class LiveDataRequestInfo : IDataRequestInfo
        {
            private double _start;
            private double _end;

            public LiveDataRequestInfo(double start, double end)
            {
                _start = start;
                _end = end;
            }

            DataSrc.Core.Time.ITimeConversion IDataRequestInfo.TimeConversion
            {
                get
                {
                    return DataSrc.Core.Time.RelativeTimeConversion.TimeConversion;
                }
            }

            double IDataRequestInfo.StartTime
            {
                get { return _start; }
            }

            double IDataRequestInfo.EndTime
            {
                get { return _end; }
            }
        }
        #endregion

        private ITimeReference _timeReference;
        /// <summary>
        /// At most one request is held; while this is non-null, Time changes start nothing new.
        /// </summary>
        private IDataRequest _lastRequest;
        private IReplayControl _replay;

        public HarmonicsLiveDataController(IHADisplayLayout layout, IPoolEntryProvider provider,
            ITimeReference timeReference, IReplayControl replay)
            : base(layout, provider)
        {
            _replay = replay;
            _timeReference = timeReference;
            HookPropertyChanged(_timeReference, OnTimeChanged);
        }

        private void OnTimeChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Example: Time 3.0 with no pending request asks for 3.0 to 3.2.
            if (e.PropertyName == "Time" &&
                _lastRequest == null)
            {
                double time = _timeReference.Time;
                _lastRequest = CreateDataRequest(new LiveDataRequestInfo(time, time + 0.2));
                // Subscribed before StartAsync so a State change raised during the start is not
                // missed.
                HookPropertyChanged(_lastRequest, OnRequestChanged);
                _lastRequest.StartAsync();
            }
        }

        /// <summary>
        /// FrameTime is blanked and _replay cleared so no later UpdateTime writes to the control.
        /// The time handler is removed before the request is disposed, so no new request can start
        /// afterwards.
        /// </summary>
        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                if (_replay != null)
                {
                    _replay.FrameTime = string.Empty;
                }
                _replay = null;
                UnhookPropertyChanged(_timeReference, OnTimeChanged);
                DisposeLastRequest();
            }

            base.DisposeInternal(disposing);
        }

        private void DisposeLastRequest()
        {
            if (_lastRequest == null)
            {
                return;
            }

            UnhookPropertyChanged(_lastRequest, OnRequestChanged);
            _lastRequest.Dispose();
            _lastRequest = null;
        }

        /// <summary>
        /// Order matters: the data is applied and the frame time read from the request before
        /// DisposeLastRequest clears _lastRequest.
        /// </summary>
        private void OnRequestChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "State")
            {
                if (IsFinished(_lastRequest))
                {
                    _lastRequest.ApplyData();
                    UpdateTime(_lastRequest);
                    DisposeLastRequest();
                }
            }
        }

        /// <summary>
        /// Reads the range from _lastRequest and leaves FrameTime unchanged when the request lacks
        /// IDataRequestEx or no replay control is set. The text is each bound formatted by
        /// FloatingPoint with the seconds symbol appended, joined by " - ".
        /// </summary>
        private void UpdateTime(IDataRequest lastRequest)
        {
            IDataRequestEx request = _lastRequest as IDataRequestEx;

            if (request == null)
            {
                return;
            }

            IReplayControl link = _replay;

            if (link == null)
            {
                return;
            }

            double start, end;
            request.GetCurrent(out start, out end);
            string SecU = SIUnits.Seconds;
            link.FrameTime = FloatingPoint.ConvertDoubleToString(start, 4, SecU) + SecU +
                " - " + FloatingPoint.ConvertDoubleToString(end, 4, SecU) + SecU;
        }

        /// <summary>
        /// An unlisted state logs a warning and counts as unfinished. The request then stays
        /// pending and blocks new requests until a later State change reports a listed state.
        /// </summary>
        private bool IsFinished(IDataRequest lastRequest)
        {
            if (lastRequest == null)
            {
                return false;
            }

            switch (lastRequest.State)
            {
                case DataRequestState.Created:
                case DataRequestState.InProcess:
                    return false;

                // PartiallyLoaded counts as finished here, so data is applied at that stage.
                case DataRequestState.Success:
                case DataRequestState.NoDataObtained:
                case DataRequestState.PartiallyLoaded:

                    return true;
            }

            DiagnosticsLogger.AssertWarning(false, string.Format("State value {0} not handled", lastRequest.State));
            return false;
        }

        internal override IHarmonicsTraceDataLink CreateLinkedItem(IHATrace item, IPoolEntryProvider provider)
        {
            return new HarmonicsTraceLiveDataLink(item, provider);
        }
    }
}
