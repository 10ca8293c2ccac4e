namespace Perception.Core.Conversion
{
    using System;

    /// <summary>
    /// Reads one byte buffer as arrays of other element types without copying it: DoubleBuffer[i]
    /// is the double at byte 8 * i, LongBuffer[i] the 64-bit integer there, IntBuffer[i] the
    /// 32-bit integer at byte 4 * i (little-endian, as the buffers are written).
    /// </summary>
    public class BufferCast
    {
        private readonly byte[] m_buffer;

        public BufferCast(byte[] buffer)
        {
            m_buffer = buffer ?? throw new ArgumentNullException(nameof(buffer));
            DoubleBuffer = new View<double>(m_buffer, 8, (b, o) => BitConverter.ToDouble(b, o));
            LongBuffer = new View<long>(m_buffer, 8, (b, o) => BitConverter.ToInt64(b, o));
            IntBuffer = new View<int>(m_buffer, 4, (b, o) => BitConverter.ToInt32(b, o));
        }

        public View<double> DoubleBuffer { get; }

        public View<long> LongBuffer { get; }

        public View<int> IntBuffer { get; }

        /// <summary>
        /// The buffer seen as elements of one size.
        /// </summary>
        public sealed class View<T>
        {
            private readonly byte[] m_bytes;
            private readonly int m_size;
            private readonly Func<byte[], int, T> m_read;

            internal View(byte[] bytes, int size, Func<byte[], int, T> read)
            {
                m_bytes = bytes;
                m_size = size;
                m_read = read;
            }

            public int Length
            {
                get { return m_bytes.Length / m_size; }
            }

            public T this[int index]
            {
                get
                {
                    if (index < 0 || index >= Length)
                    {
                        throw new IndexOutOfRangeException();
                    }
                    return m_read(m_bytes, index * m_size);
                }
            }
        }
    }
}
