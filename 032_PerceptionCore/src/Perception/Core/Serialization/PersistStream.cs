/*
 * Exposes a growable in-memory buffer through the COM IStream interface. The COM read, write and
 * seek calls map onto the MemoryStream ones and report their counts through optional out pointers.
 * CopyTo, Stat and Clone serve callers that copy or duplicate the stream. Locking and Revert do
 * nothing, and Commit only flushes.
 */
namespace Perception.Core.Serialization
{
    using System;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using STATSTG = System.Runtime.InteropServices.ComTypes.STATSTG;

    /// <summary>
    /// A memory stream that is also a COM IStream, to hand to IPersistStreamInit.Save/Load and to
    /// copy other IStreams into.
    /// </summary>
    public class PersistStream : MemoryStream, IStream
    {
        public PersistStream()
        {
        }

        public void Read(byte[] pv, int cb, IntPtr pcbRead)
        {
            // cb is capped at the array length, so a request larger than the buffer cannot overrun
            // it. The number read may be less than cb at the end of the data.
            int read = base.Read(pv, 0, System.Math.Min(cb, pv.Length));
            if (pcbRead != IntPtr.Zero)
            {
                // The count is written only when the caller passed a place for it; a null pointer
                // means the caller wants none.
                Marshal.WriteInt32(pcbRead, read);
            }
        }

        public void Write(byte[] pv, int cb, IntPtr pcbWritten)
        {
            int count = System.Math.Min(cb, pv.Length);
            base.Write(pv, 0, count);
            if (pcbWritten != IntPtr.Zero)
            {
                Marshal.WriteInt32(pcbWritten, count);
            }
        }

        public void Seek(long dlibMove, int dwOrigin, IntPtr plibNewPosition)
        {
            // The COM origins 0, 1 and 2 (SET, CUR, END) have the same values as SeekOrigin Begin,
            // Current and End, so the cast maps them directly.
            long position = base.Seek(dlibMove, (SeekOrigin)dwOrigin);
            if (plibNewPosition != IntPtr.Zero)
            {
                Marshal.WriteInt64(plibNewPosition, position);
            }
        }

        public void SetSize(long libNewSize)
        {
            SetLength(libNewSize);
        }

        public void CopyTo(IStream pstm, long cb, IntPtr pcbRead, IntPtr pcbWritten)
        {
            // Copies at most what remains after Position. For example, Length 100, Position 40 and
            // cb 1000 give a 60-byte buffer, and a position past the end gives zero bytes.
            byte[] buffer = new byte[(int)System.Math.Max(0, System.Math.Min(cb, Length - Position))];
            int read = base.Read(buffer, 0, buffer.Length);
            // Only the bytes actually read are written, and both reported counts give that same
            // number.
            pstm.Write(buffer, read, IntPtr.Zero);
            if (pcbRead != IntPtr.Zero)
            {
                Marshal.WriteInt64(pcbRead, read);
            }
            if (pcbWritten != IntPtr.Zero)
            {
                Marshal.WriteInt64(pcbWritten, read);
            }
        }

        public void Commit(int grfCommitFlags)
        {
            Flush();
        }

        public void Revert()
        {
        }

        public void LockRegion(long libOffset, long cb, int dwLockType)
        {
        }

        public void UnlockRegion(long libOffset, long cb, int dwLockType)
        {
        }

        public void Stat(out STATSTG pstatstg, int grfStatFlag)
        {
            // Type 2 is STGTY_STREAM. Only the kind and the length are filled; the other fields
            // stay zero.
            pstatstg = new STATSTG { type = 2, cbSize = Length };
        }

        public void Clone(out IStream ppstm)
        {
            PersistStream copy = new PersistStream();
            // Position is saved and restored because base.CopyTo reads from the current position
            // to the end. The copy gets the same position and its own bytes, so later writes to
            // either stream leave the other unchanged.
            long position = Position;
            Position = 0;
            base.CopyTo(copy);
            Position = position;
            copy.Position = position;
            ppstm = copy;
        }
    }
}
