/*
 * Merges a recorder's VNorms admin stream across recordings as fixed-size records, which
 * VNormElement compares by time and then by channel ID.
 */
using Perception.NSS.Helper;
using System;

namespace Perception.PNRF.Merge
{
    public partial class PNRFMerge
    {
        internal class VNormMerger : FixedSizeMerger<VNormMerger.VNormElement>
        {
            internal class VNormElement : MergableElement
            {
                public VNormElement()
                {
                }

                /// <summary>
                /// Fields read here: channel ID as a 32-bit integer at offset 0, a validity flag at
                /// offset 4, and time as a double at offset 8. The validity flag plays no part in
                /// the comparison.
                /// </summary>
                public override int CompareTo(object other)
                {
                    var otherElement = other as VNormElement;
                    int result = Time.CompareTo(otherElement.Time);
                    if (result != 0)
                        return result;

                    result = ChannelId.CompareTo(otherElement.ChannelId);
                    return result;
                }

                public bool IsValid { get { return GetBoolean(4); } }
                private double Time { get { return GetDouble(8); } }
                private Int32 ChannelId { get { return GetInt32(0); } }
            }

            public VNormMerger(NSSStorageHelper adminStorage)
                : base(adminStorage)
            {
            }

            internal override string StreamName => PNRFNames.VNorms;
        }
    }
}
