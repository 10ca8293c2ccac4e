/*
 * Concrete data controller whose only addition is the link type: every trace of the layout gets a
 * HarmonicsTraceDataLink on the shared provider, while change tracking and data requests come from
 * DataController.
 */
using Perception.HarmonicAnalysis.Data.Interfaces;
using Perception.DataSrc.Core.Interfaces;

namespace Perception.HarmonicAnalysis.Data.Model.Data
{
    internal class HarmonicsDataController : DataController
    {
        public HarmonicsDataController(IHADisplayLayout layout, IPoolEntryProvider provider)
            : base(layout, provider)
        {
        }

        internal override IHarmonicsTraceDataLink CreateLinkedItem(IHATrace item, IPoolEntryProvider provider)
        {
            return new HarmonicsTraceDataLink(item, provider);
        }
    }
}
