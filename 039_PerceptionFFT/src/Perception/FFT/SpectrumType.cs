namespace Perception.FFT
{
    /// <summary>
    /// What the lines of a spectrum show (single-sided, for a signal in units U sampled at fs with
    /// N samples a frame):
    /// FFT_Spectrum the peak amplitude (U), Linear_Spectrum the RMS amplitude (U),
    /// AutoPower_Spectrum the RMS amplitude squared (U²), PowerDensity_Spectrum the power per hertz
    /// (U²/Hz), EnergyDensity_Spectrum the power density times the frame time (U²s/Hz) and
    /// RootHertz_Spectrum the root of the power density (U/√Hz).
    /// </summary>
    public enum SpectrumType
    {
        FFT_Spectrum = 0,
        Linear_Spectrum = 1,
        AutoPower_Spectrum = 2,
        PowerDensity_Spectrum = 3,
        EnergyDensity_Spectrum = 4,
        RootHertz_Spectrum = 5,
    }
}
