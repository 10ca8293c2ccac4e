namespace Perception.Data.Core.Types 
{
    /// <summary>
    /// Single sample of raw data, sampled at specific time instance.
    /// </summary>
    public struct Sample
    {
        /// <summary> Time of the sample [s], relative to some base start point or absolute, whatever is given in constructor. </summary> 
        public double Time;

        /// <summary> Value is an appropriately scaled measurement </summary> 
        public double Value;

        /// <summary>
        /// Create a new sample
        /// </summary>
        /// <param name="time">Relative or absolute time of measurement</param>
        /// <param name="value">Scaled value of measurement.</param>
        public Sample(double time, double value)
        {
            // Sample is a value type, so a default Sample has Time and Value of zero, and each
            // copy is independent of the others.
            Time = time;
            Value = value;
        }
    }

}
