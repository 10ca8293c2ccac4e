namespace Perception.FFT
{
    /// <summary>
    /// The time window a frame is weighted with before the transform. The values are stored in
    /// saved settings as int.
    /// </summary>
    public enum FFTWindow
    {
        /// <summary>No weighting.</summary>
        Rectangular = 0,
        Hanning = 1,
        Hamming = 2,

        /// <summary>The five-term flat top with a 93.6 dB side lobe.</summary>
        Flattop = 3,

        /// <summary>The four-term flat top HFT70 (70 dB side lobe).</summary>
        Flattop_HFT70 = 4,

        /// <summary>The common three-term Blackman.</summary>
        Blackman = 5,

        /// <summary>The exact Blackman (side lobes decaying at 6 dB per octave).</summary>
        BlackmanLinear = 6,

        /// <summary>The four-term Blackman-Harris with the lowest peak side lobe.</summary>
        BlackmanPeak = 7,

        /// <summary>Kaiser-Bessel with alpha 3.</summary>
        KaiserBessel = 8,
    }
}
