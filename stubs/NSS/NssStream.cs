// Part of the NSS stand-in: one stream over an OpenMcdf stream, also offered as a COM IStream,
// through which the program copies whole streams.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using OpenMcdf;

namespace Perception.NSS
{
    internal class NssStream : INSSStream, IStream
    {
        private readonly NssStorage m_Parent;
        private readonly string m_Name;
        private long m_Position;

        internal NssStream(NssStorage parent, string name)
        {
            m_Parent = parent;
            m_Name = name;
        }

        /// <summary>OpenMcdf's stream objects go stale when their siblings change: each call opens the stream afresh at the position held here.</summary>
        private T Use<T>(Func<CfbStream, T> action)
        {
            lock (m_Parent.Lock)
            {
                using (CfbStream s = m_Parent.CfbStorage.OpenStream(m_Name))
                {
                    s.Position = m_Position;
                    T result = action(s);
                    m_Position = s.Position;
                    return result;
                }
            }
        }

        public void Read(byte[] Buffer, int Count, out int BytesRead)
        {
            BytesRead = Use(st =>
            {
                int total = 0, n;
                while (total < Count && (n = st.Read(Buffer, total, Count - total)) > 0)
                    total += n;
                return total;
            });
        }

        public void Read(ref int Value)
        {
            byte[] b = new byte[4];
            int n;
            Read(b, 4, out n);
            if (n == 4)
                Value = BitConverter.ToInt32(b, 0);
        }

        public void Write(byte[] Buffer, int Count, ref int BytesWritten)
        {
            Put(Buffer, Count);
            BytesWritten = Count;
        }

        public void Write(ushort Value)
        {
            Put(BitConverter.GetBytes(Value), 2);
        }

        public void Write(string Value)
        {
            byte[] b = System.Text.Encoding.Unicode.GetBytes(Value ?? string.Empty);
            Put(b, b.Length);
        }

        /// <summary>Written bytes reach the file at once, as the native library's do.</summary>
        private void Put(byte[] buffer, int count)
        {
            Use(st => { st.Write(buffer, 0, count); return 0; });
        }

        public void Seek(long Offset, nssSeekFlags Origin, out long Position)
        {
            Position = Use(st => st.Seek(Offset, Origin == nssSeekFlags.nssFromCurrent ? SeekOrigin.Current : SeekOrigin.Begin));
        }

        public void GetInfo(ref string Name, ref nssFlags Flags, ref long Size, ref long CompressedSize)
        {
            Name = m_Name;
            Flags = 0;
            Size = CompressedSize = Use(st => st.Length);
        }

        public void GetProperties(out int Count, byte[] Properties)
        {
            byte[] p = m_Parent.GetProperties(m_Name);
            Count = Math.Min(p.Length, Properties == null ? 0 : Properties.Length);
            if (Count > 0)
                Array.Copy(p, Properties, Count);
        }

        public void SetProperties(int Count, byte[] Properties)
        {
            byte[] p = new byte[Count];
            Array.Copy(Properties, p, Count);
            m_Parent.SetProperties(m_Name, p);
        }

        void IStream.Read(byte[] pv, int cb, IntPtr pcbRead)
        {
            int n;
            Read(pv, cb, out n);
            if (pcbRead != IntPtr.Zero)
                Marshal.WriteInt32(pcbRead, n);
        }

        void IStream.Write(byte[] pv, int cb, IntPtr pcbWritten)
        {
            Put(pv, cb);
            if (pcbWritten != IntPtr.Zero)
                Marshal.WriteInt32(pcbWritten, cb);
        }

        void IStream.Seek(long dlibMove, int dwOrigin, IntPtr plibNewPosition)
        {
            long pos = Use(st => st.Seek(dlibMove, (SeekOrigin)dwOrigin));
            if (plibNewPosition != IntPtr.Zero)
                Marshal.WriteInt64(plibNewPosition, pos);
        }

        void IStream.SetSize(long libNewSize)
        {
            Use(st => { st.SetLength(libNewSize); return 0; });
        }

        void IStream.CopyTo(IStream pstm, long cb, IntPtr pcbRead, IntPtr pcbWritten)
        {
            byte[] buffer = new byte[64 * 1024];
            long done = 0;
            int n;
            while (done < cb && (n = Use(st => st.Read(buffer, 0, (int)Math.Min(buffer.Length, cb - done)))) > 0)
            {
                pstm.Write(buffer, n, IntPtr.Zero);
                done += n;
            }
            if (pcbRead != IntPtr.Zero)
                Marshal.WriteInt64(pcbRead, done);
            if (pcbWritten != IntPtr.Zero)
                Marshal.WriteInt64(pcbWritten, done);
        }

        void IStream.Stat(out System.Runtime.InteropServices.ComTypes.STATSTG pstatstg, int grfStatFlag)
        {
            // This stub ignores grfStatFlag and fills only the name, type and size. Under COM,
            // STATFLAG_NONAME leaves the name out, and a stream's STATSTG also carries its times
            // and access mode.
            pstatstg = new System.Runtime.InteropServices.ComTypes.STATSTG { pwcsName = m_Name, type = 2, cbSize = Use(st => st.Length) };
        }

        void IStream.Commit(int grfCommitFlags)
        {
        }

        void IStream.Revert()
        {
        }

        void IStream.LockRegion(long libOffset, long cb, int dwLockType)
        {
        }

        void IStream.UnlockRegion(long libOffset, long cb, int dwLockType)
        {
        }

        void IStream.Clone(out IStream ppstm)
        {
            ppstm = new NssStream(m_Parent, m_Name) { m_Position = m_Position };
        }
    }
}
