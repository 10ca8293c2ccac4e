namespace Perception.SpectralDisplay.Data.ViewModel
{
    using System;
    using Components;
    using Perception.SpectralDisplay.Data.ViewModel.LinePlot;

    internal class ZoomTraceViewModel : ReviewTraceViewModel
    {
        private readonly BaseLinePlotViewModel _linePlotViewModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="ZoomTraceViewModel"/> class.
        /// </summary>
        /// <param name="displayLayout">The display layout.</param>
        /// <param name="displaySetup">The display setup.</param>
        /// <param name="spectralSetup">The spectral setup.</param>
        /// <param name="linePlot">The line plot.</param>
        /// <param name="trace">The trace.</param>
        /// <exception cref="ArgumentNullException">
        /// linePlot
        /// </exception>
        public ZoomTraceViewModel(ISpectralDisplayLayout displayLayout, ISpectralDisplaySetup displaySetup,
            ISpectralDisplaySpectralSetup spectralSetup, BaseLinePlotViewModel linePlot, ISpectralDisplayTrace trace)
            : base(displayLayout, displaySetup, spectralSetup, linePlot, trace)
        {
            // The base class accepts a null plot, but this class requires one.
            _linePlotViewModel = linePlot ?? throw new ArgumentNullException(nameof(linePlot));
            // The frame is loaded as soon as the object is constructed.
            SetFrame();
        }

        protected override void DisposeInternal(bool disposing)
        {
            base.DisposeInternal(disposing);
        }
    }
}
