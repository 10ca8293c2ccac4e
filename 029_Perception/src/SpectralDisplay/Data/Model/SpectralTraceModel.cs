using Perception.Components;
using Perception.DataSrc.Core;
using Perception.DataSrc.Core.ViewModels;
using Perception.EngineCommon;
using Perception.FFT;
using Perception.Interfaces.DisplayLink;
using Perception.SpectralDisplay.Data.Interfaces;
using Perception.SpectralDisplay.Data.ViewModel;
using Perception.SpectralDisplay.Data.ViewModel.LinePlot;


namespace Perception.SpectralDisplay.Data.Model
{
    /// <summary>
    /// Callback for trace events; it receives the trace model that raised the event.
    /// </summary>
    internal delegate void TraceEventHandler(SpectralTraceModel itfTrace);
}
