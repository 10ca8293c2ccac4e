using System;
using System.Runtime.Serialization;
using Perception.Core.Serialization;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.DataHandling
{
    /// <summary>
    /// How values are averaged: the mode, the interval in seconds (time modes) and the number of
    /// samples (sample modes). Settings are not changed once made; a change makes new settings.
    /// </summary>
    [Serializable]
    public class AveragerSettings : IPWAveragerSettings, ISerializable
    {
        private const string serMode = "AveragerSettings.Mode";
        private const string serInterval = "AveragerSettings.Interval";
        private const string serSamples = "AveragerSettings.Samples";

        /// <summary>
        /// No averaging, 1 s, 1 sample.
        /// </summary>
        public AveragerSettings() : this(PWAveragingMode.None, 1.0, 1)
        {
        }

        /// <summary>
        /// Throws ArgumentException for a mode that is not declared, an interval that is not
        /// positive or fewer than one sample.
        /// </summary>
        public AveragerSettings(PWAveragingMode mode, double interval, int samples)
        {
            if (!Enum.IsDefined(typeof(PWAveragingMode), mode))
            {
                throw new ArgumentException("Unknown averaging mode " + (int)mode, nameof(mode));
            }
            if (double.IsNaN(interval) || interval <= 0)
            {
                throw new ArgumentException("The averaging interval must be positive", nameof(interval));
            }
            if (samples < 1)
            {
                throw new ArgumentException("At least one sample must be averaged", nameof(samples));
            }
            Mode = mode;
            Interval = interval;
            Samples = samples;
        }

        protected AveragerSettings(SerializationInfo info, StreamingContext context)
            : this((PWAveragingMode)SerializationHelper.GetValue(info, serMode, (int)PWAveragingMode.None),
                   SerializationHelper.GetValue(info, serInterval, 1.0),
                   SerializationHelper.GetValue(info, serSamples, 1))
        {
        }

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(serMode, (int)Mode);
            info.AddValue(serInterval, Interval);
            info.AddValue(serSamples, Samples);
        }

        public PWAveragingMode Mode { get; }

        public double Interval { get; }

        public int Samples { get; }

        public override bool Equals(object obj)
        {
            return obj is IPWAveragerSettings other && other.Mode == Mode && other.Interval == Interval && other.Samples == Samples;
        }

        public override int GetHashCode()
        {
            return ((int)Mode * 397) ^ Interval.GetHashCode() ^ (Samples * 31);
        }
    }
}
