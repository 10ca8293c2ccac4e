/*
 * Wraps a live spectral trace for a line plot. It takes the trace's current live frame, rescales
 * the plot axes to that frame and keeps linked cursors in step. The trace's live-data invalidation
 * is passed on through this class's own DataInvalidated event with the original sender. Changes to
 * the trace's properties become frame refreshes or are re-raised under this class's names before
 * the base class handles them. GetDataAsync fetches a new live frame on a worker task.
 */
using Perception.Components;
using Perception.Serialization;
using System;

namespace Perception.SpectralDisplay.Data.ViewModel
{
    internal class LiveTraceViewModel: TraceDataViewModel
    {

        #region Fields

        private readonly ISpectralDisplayTrace _trace;

        #endregion



        #region Construction, Destruction

        public LiveTraceViewModel( ISpectralDisplayLayout displayLayout,
            ISpectralDisplaySetup displaySetup,
            ISpectralDisplaySpectralSetup spectralSetup,
            LinePlot.BaseLinePlotViewModel linePlot,
            ISpectralDisplayTrace trace ) : base( displayLayout, displaySetup, spectralSetup, linePlot, trace )
        {
            _trace = trace ?? throw new ArgumentNullException( nameof( trace ) );

            // Removed again in DisposeInternal, so that the trace's event no longer holds a
            // reference to this view model.
            _trace.LiveDataInvalidated += OnDataInvalidated;

            // Loads the current live frame and its annotation, so the plot has data before the
            // first LiveData change.
            SetFrame();
        }

        /// <summary>
        /// Clean up any child resources first, then set any references to null.
        /// </summary>
        /// <param name="disposing">Flag to indicate whether clean up of disposable objects should occur. 
        /// This should be the value of the disposing arguement passed in when overriding.
        /// </param>
        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                _trace.LiveDataInvalidated -= OnDataInvalidated;
            }

            base.DisposeInternal(disposing);
        }

        #endregion






        protected override void GetDataVirtual()
        {
            // The Y axis is updated even when Frame is null. Only X scaling and cursor sync need a
            // frame.
            _linePlot.UpdateAutoScaleYAxis( Frame );
            if ( Frame == null ) return;
            _linePlot.UpdateAutoScaleXAxis( Frame );
            _displayLayout.SynchronizeLinkedCursors();
        }


        /// <summary>
        /// For example, Name "Mic1" and Units "Pa" give "Mic1 (Pa)".
        /// </summary>
        public override string DisplayName => _trace.Name + " (" + _trace.Units + ")";

        /// <summary>
        /// Yields null if read while _trace is still unassigned, which is the case until the base
        /// constructor has returned.
        /// </summary>
        public override FFT.IFFTFrame Frame => _trace?.CurrentFrameLive;

        private void SetFrame()
        {
            UpdateFrame();
            UpdateAnnotation();
        }


        #region Properties Updates

        public event EventHandler DataInvalidated;
        private void OnDataInvalidated( object sender, EventArgs e ) => DataInvalidated?.Invoke( sender, e );

        #endregion

        /// <summary>
        /// Runs GetNewLiveFrameData for startTime on a thread-pool task, and the task's result is
        /// that call's bool.
        /// </summary>
        public override System.Threading.Tasks.Task<bool> GetDataAsync( double startTime, double endTime ) => System.Threading.Tasks.Task<bool>.Factory.StartNew( () => _trace.GetNewLiveFrameData( startTime ) );

        #region Listen for Trace Model updates

        protected override void OnTraceChanged( object sender, System.ComponentModel.PropertyChangedEventArgs e )
        {
            switch ( e.PropertyName )
            {
                case nameof( Trace.LiveData ):
                    // A new live frame can change the shown name, so DisplayName is re-raised
                    // after the frame and annotation are refreshed.
                    SetFrame();
                    NotifyPropertyChanged( nameof( DisplayName ) );
                    break;

                case nameof( ISpectralDisplayTrace.LiveDataStartTime ):
                    NotifyPropertyChanged( nameof( LiveDataStartTime ) );
                    break;
            }

            // Runs for every property, whether it is handled above or not.
            base.OnTraceChanged( sender, e );
        }

        // ISpectralDisplayTrace properties


        public double LiveDataStartTime => _trace.LiveDataStartTime;


        #endregion

    }
}
