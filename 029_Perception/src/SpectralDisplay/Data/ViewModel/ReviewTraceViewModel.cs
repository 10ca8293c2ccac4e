/*
 * Wraps a recorded trace for review, showing the trace's current frame rather than a live one. It
 * rescales the plot axes to that frame and keeps linked cursors in step. Data invalidation from
 * the trace is re-raised through this class's own DataInvalidated event. A ReviewData change
 * reloads the frame and annotation. The review start and end times are re-raised under this
 * class's names, and the base class then sees every change.
 */
using System;
using System.ComponentModel;
using Perception.Components;
using Perception.Serialization;

namespace Perception.SpectralDisplay.Data.ViewModel
{
    internal class ReviewTraceViewModel: TraceDataViewModel
    {
        #region Fields

        private readonly ISpectralDisplayTrace _trace;

        #endregion



        #region Construction, Destruction

        public ReviewTraceViewModel( ISpectralDisplayLayout displayLayout,
            ISpectralDisplaySetup displaySetup,
            ISpectralDisplaySpectralSetup spectralSetup,
            LinePlot.BaseLinePlotViewModel linePlot,
            ISpectralDisplayTrace trace ) : base( displayLayout, displaySetup, spectralSetup, linePlot, trace )
        {

            _trace = trace ?? throw new ArgumentNullException( nameof( trace ) );

            // Removed again in DisposeInternal, so that the trace no longer keeps this view model
            // alive through the event.
            _trace.DataInvalidated += OnDataInvalidated;

            // Only the annotation is set here. The frame itself is reloaded through SetFrame when
            // ReviewData changes.
            UpdateAnnotation();
        }

        /// <summary>
        /// Clean up any child resources first, then set any references to null.
        /// </summary>
        /// <param name="disposing">Flag to indicate whether clean up of disposable objects should occur. 
        /// This should be the value of the disposing arguement passed in when overriding.
        /// </param>
        protected override void DisposeInternal( bool disposing )
        {
            if ( disposing )
            {
                _trace.DataInvalidated -= OnDataInvalidated;
            }

            base.DisposeInternal( disposing );
        }

        #endregion


        /// <summary>
        /// Unlike the live view, no units are appended to the name.
        /// </summary>
        public override string DisplayName => _trace.Name;

        /// <summary>
        /// Null while _trace is unassigned, which holds until the base constructor has returned.
        /// </summary>
        public override FFT.IFFTFrame Frame => _trace?.CurrentFrame;


        protected override void GetDataVirtual()
        {
            // Y scaling runs even for a null frame. X scaling and linked cursor sync run only when
            // a frame exists.
            _linePlot.UpdateAutoScaleYAxis( Frame );
            if ( Frame == null ) return;
            _linePlot.UpdateAutoScaleXAxis( Frame );
            _displayLayout.SynchronizeLinkedCursors();
        }


        protected void SetFrame()
        {
            UpdateFrame();
            UpdateAnnotation();
        }


        /// <summary>
        /// ReviewDataStartTime and ReviewDataEndTime are raised again from here.
        /// </summary>
        protected override void OnTraceChanged( object sender, PropertyChangedEventArgs e )
        {
            switch ( e.PropertyName )
            {
                case nameof( Trace.ReviewData ):
                    // Reloads the frame, then the annotation for it, but raises no DisplayName
                    // change, since the name here does not depend on the data.
                    SetFrame();
                    break;

                case nameof( ISpectralDisplayTrace.ReviewDataStartTime ):
                    NotifyPropertyChanged( nameof( ReviewDataStartTime ) );
                    break;

                case nameof( ISpectralDisplayTrace.ReviewDataEndTime ):
                    NotifyPropertyChanged( nameof( ReviewDataEndTime ) );
                    break;
            }

            // Called for every property after any re-raising above, so base handling always
            // follows this class's own.
            base.OnTraceChanged( sender, e );
        }


        // ISpectralDisplayTrace properties

        public double ReviewDataStartTime => _trace.ReviewDataStartTime;

        public double ReviewDataEndTime => _trace.ReviewDataEndTime;


        #region Properties Updates

        public event EventHandler DataInvalidated;
        /// <summary>
        /// Public, unlike the live view's handler, so it can also be called directly to raise
        /// DataInvalidated with any sender.
        /// </summary>
        public void OnDataInvalidated( object sender, EventArgs e ) => DataInvalidated?.Invoke( sender, e );

        #endregion


    }
}
