namespace Perception.WavCalc
{
    /// <summary>
    /// Result of a waveform calculation.
    /// </summary>
    public enum WavCalcResult
    {
        /// <summary>The calculation found what it looked for.</summary>
        kResultOk = 0,
        /// <summary>The data source has no samples between the two times.</summary>
        kResultNoData = 1,
        /// <summary>The samples hold no such extreme or crossing.</summary>
        kResultNotFound = 2,
        /// <summary>The calculation was not run, or reading the samples failed.</summary>
        kResultError = 3,
    }
}
