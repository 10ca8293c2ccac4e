/*
 * Merges the Timemarks admin stream of several recordings, using the variable-size merger with
 * plain elements.
 */
using Perception.NSS.Helper;

namespace Perception.PNRF.Merge
{
    public partial class PNRFMerge
    {
        internal class TimemarkMerger : VariableSizeMerger<MergableElement>
        {
            public TimemarkMerger(NSSStorageHelper adminStorage) : base(adminStorage)
            {
            }

            internal override string StreamName => PNRFNames.Timemarks;
        }
    }
}
