// Stand-in for the acquisition engine (Perception.ILO): reads and writes the COM streams (IStream) that the
// program hands to the engine's IPersistStreamInit to save and load its settings.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Perception.ILO.Engine
{
    internal static class ComStream
    {
        /// <summary>The bytes from the stream's position to its end.</summary>
        internal static byte[] ReadAll(IStream stream)
        {
            var bytes = new MemoryStream();
            var chunk = new byte[4096];
            IntPtr read = Marshal.AllocCoTaskMem(sizeof(int));
            try
            {
                int n;
                do
                {
                    Marshal.WriteInt32(read, 0);
                    stream.Read(chunk, chunk.Length, read);
                    n = Marshal.ReadInt32(read);
                    bytes.Write(chunk, 0, n);
                } while (n > 0);
            }
            finally
            {
                Marshal.FreeCoTaskMem(read);
            }
            return bytes.ToArray();
        }

        internal static void Write(IStream stream, byte[] bytes) => stream.Write(bytes, bytes.Length, IntPtr.Zero);
    }
}
