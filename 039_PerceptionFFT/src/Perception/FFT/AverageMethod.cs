namespace Perception.FFT
{
    using System;

    /// <summary>
    /// How the spectra of successive frames are combined; the methods are tested as flags. The
    /// values are stored in saved settings as int.
    /// </summary>
    [Flags]
    public enum AverageMethod
    {
        /// <summary>Each frame is shown alone.</summary>
        None = 0,

        /// <summary>The power mean of a fixed number of frames.</summary>
        Fixed = 0x1,

        /// <summary>A running power mean in which each new frame weighs 1/N.</summary>
        Exponential = 0x2,

        /// <summary>The largest value of each line over the frames.</summary>
        MaximumHold = 0x4,
    }
}
