using System.Linq;
using System.Runtime.Serialization;
using Perception.Components;
using Perception.Interfaces;

namespace Perception.SpectralDisplay.Data.Model
{
    /// <summary>
    /// A page of the spectral display: its traces are spectral traces of the linked time page's
    /// traces, and it passes the averaging setup on to them.
    /// </summary>
    internal class SpectralPageDataModel : BasePage
    {
        public SpectralPageDataModel(ISpectralDisplayLayout layout) : base(layout)
        {
        }

        protected SpectralPageDataModel(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        internal override BaseTrace CreateNewTrace(TimeView.DTrace trace, BasePage parent)
        {
            return new SpectralTraceModel(parent);
        }

        internal override void InitializeAbstract()
        {
        }

        internal override void SetActiveTraceAbstract(IWPFBaseTrace trace)
        {
        }

        internal override void SynchWithPageAbstract()
        {
        }

        /// <summary>
        /// The traces forget their averages and computed spectra.
        /// </summary>
        internal void ResetAverageAndClearCache()
        {
            foreach (var trace in AvailableTraces.OfType<SpectralTraceModel>())
            {
                trace.ResetAverage();
                trace.ClearCache();
            }
        }

        internal void SetAveragingFrameCount(int count)
        {
            foreach (var trace in AvailableTraces.OfType<SpectralTraceModel>())
            {
                trace.AveragingFrameCount = count;
            }
        }
    }
}
