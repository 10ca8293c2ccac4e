/*
 * Merges the TriggerInfo admin stream of several recordings as fixed-size records.
 * TriggerInfoElement compares records by time, then trigger ID, then source type.
 */
using Perception.NSS.Helper;

namespace Perception.PNRF.Merge
{
    public partial class PNRFMerge
    {
        internal class TriggerInfoMerger : FixedSizeMerger<TriggerInfoMerger.TriggerInfoElement>
        {
            internal class TriggerInfoElement : MergableElement
            {
                public TriggerInfoElement()
                {
                }

                /// <summary>
                /// Fields read here: time as a double at offset 0, trigger ID as a 64-bit integer
                /// at offset 8, and source type as a 32-bit integer at offset 16. Records with
                /// equal times fall back to the later fields.
                /// </summary>
                public override int CompareTo(object other)
                {
                    var otherElement = other as TriggerInfoElement;
                    int result = Time.CompareTo(otherElement.Time);
                    if (result != 0)
                        return result;

                    result = TriggerID.CompareTo(otherElement.TriggerID);
                    if (result != 0)
                        return result;

                    result = TriggerSourceType.CompareTo(otherElement.TriggerSourceType);
                    return result;
                }

                private double Time { get { return GetDouble(0); } }
                private long TriggerID { get { return GetInt64(8); } }
                private int TriggerSourceType { get { return GetInt32(16); } }
            }

            public TriggerInfoMerger(NSSStorageHelper adminStorage)
                : base(adminStorage)
            {
            }

            internal override string StreamName => PNRFNames.TriggerInfo;
        }
    }
}
