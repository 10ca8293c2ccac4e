namespace Perception.Core.Serialization
{
    /// <summary>
    /// A colour held as its alpha, red, green and blue bytes (0xAARRGGBB), e.g. a colour read
    /// from a display's settings, given as a WPF colour. A value without alpha is opaque.
    /// </summary>
    public class ArgbColor
    {
        public ArgbColor(int argb)
            : this(unchecked((uint)argb))
        {
        }

        public ArgbColor(uint argb)
        {
            A = (byte)(argb >> 24);
            R = (byte)(argb >> 16);
            G = (byte)(argb >> 8);
            B = (byte)argb;
            if (A == 0)
            {
                A = 255;
            }
        }

        public byte A { get; }

        public byte R { get; }

        public byte G { get; }

        public byte B { get; }

        public System.Windows.Media.Color WpfColor
        {
            get { return System.Windows.Media.Color.FromArgb(A, R, G, B); }
        }

        public System.Drawing.Color FormsColor
        {
            get { return System.Drawing.Color.FromArgb(A, R, G, B); }
        }
    }
}
