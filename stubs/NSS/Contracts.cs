// Stand-in for the contracts of the native structured-storage library (NSS): storages, streams and
// their flags. One spelling per flag; the callers are pointed at it.
using System;

namespace Perception.NSS
{
    [Flags]
    public enum nssFlags
    {
        nssACCESS_READ_ONLY = 0x1,
        WRITE_ONLY = 0x2,
        nssACCESS_READ_WRITE = 0x3,
        nssOPEN_EXISTING = 0x10,
        nssCREATE_NEW = 0x20,
        nssSHARE_DENY_WRITE = 0x40,
        ALLOW_SIMULT_READERS = 0x80,
        ALLOW_SIMULT_WRITERS = 0x100,
        REQUEST_WRITE_REVOKE = 0x200,
        USE_MEMORY_MAPS = 0x400,
        /// <summary>Compression is the library's own business: the stand-in stores the bytes as they are.</summary>
        COMPRESSED = 0x800,
        /// <summary>Large-file format (4096-byte sectors).</summary>
        nssSIZE_64 = 0x1000,
        nssSTANDALONE_STORAGE = 0x2000,
    }

    public enum nssSeekFlags
    {
        nssSEEK_SET = 0,
        nssFromCurrent = 1,
    }

    /// <summary>A storage: named storages and streams. An element that is absent comes back as null.</summary>
    public interface INSSStorage
    {
        void OpenStorage(string Name, nssFlags Flags, out INSSStorage Storage);
        /// <summary>Opens the storage of that name, or creates it.</summary>
        void CreateStorage(string Name, nssFlags Flags, out INSSStorage Storage);
        void OpenStream(string Name, nssFlags Flags, out INSSStream Stream);
        /// <summary>Creates the stream, replacing one of that name.</summary>
        void CreateStream(string Name, nssFlags Flags, out INSSStream Stream);
        void DestroyElement(string Name);
        void GetElementCount(ref int Count);
        /// <summary>Index runs from 1 to the element count.</summary>
        void GetElementInfo(int Index, ref string Name, ref nssFlags Flags, ref long Size, ref long ModificationTime);
        void Flush();
    }

    /// <summary>A stream of bytes with a small property block of its own.</summary>
    public interface INSSStream
    {
        void Read(byte[] Buffer, int Count, out int BytesRead);
        /// <summary>Reads one 32-bit integer.</summary>
        void Read(ref int Value);
        void Write(byte[] Buffer, int Count, ref int BytesWritten);
        void Write(ushort Value);
        /// <summary>Writes the characters as UTF-16, two bytes each, without terminator.</summary>
        void Write(string Value);
        void Seek(long Offset, nssSeekFlags Origin, out long Position);
        void GetInfo(ref string Name, ref nssFlags Flags, ref long Size, ref long CompressedSize);
        /// <summary>Copies the property block into Properties; Count is its length in bytes.</summary>
        void GetProperties(out int Count, byte[] Properties);
        void SetProperties(int Count, byte[] Properties);
    }
}
