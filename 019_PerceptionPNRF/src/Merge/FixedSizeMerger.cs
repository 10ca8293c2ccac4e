/*
 * Reads an admin stream as records that all have one fixed size. Concatenate takes the record size
 * from the first four bytes of the source stream's properties before it passes the stream to the
 * base merger. ReadBytes then returns one record of that size on each call.
 */
using Perception.NSS;
using Perception.NSS.Helper;
using System;

namespace Perception.PNRF.Merge
{
    public partial class PNRFMerge
    {
        internal abstract class FixedSizeMerger<T> : BinaryInfoMerger<T> where T : MergableElement, new()
        {
            /// <summary>
            /// Set again for each source stream, so each source can use its own record size.
            /// ReadBytes depends on Concatenate having run first.
            /// </summary>
            private int _elementSize;

            public FixedSizeMerger(NSSStorageHelper adminStorage)
                : base(adminStorage)
            {
            }

            internal override void Concatenate(INSSStream src)
            {
                var properties = new byte[24];
                src.GetProperties(out int propertySize, properties);
                _elementSize = BitConverter.ToInt32(properties, 0);
                base.Concatenate(src);
            }

            internal override byte[] ReadBytes(INSSStream src)
            {
                int bytesRead = 0;
                var buffer = new byte[_elementSize];
                src.Read(buffer, _elementSize, out bytesRead);
                // A short read returns null rather than a partial record.
                if (bytesRead != _elementSize)
                    return null;

                return buffer;
            }
        }
    }
}
