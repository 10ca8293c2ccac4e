using System;
using System.Runtime.Serialization;
using Perception.Core.Serialization;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.DataHandling
{
    /// <summary>
    /// How the fluctuation of values is taken: the mode, the interval in seconds (interval mode) and the number of
    /// samples (samples mode). Settings are not changed once made; a change makes new settings.
    /// </summary>
    [Serializable]
    public class FluctuationSettings : IPWFluctuationSettings, ISerializable
    {
        private const string serMode = "FluctuationSettings.Mode";
        private const string serInterval = "FluctuationSettings.Interval";
        private const string serSamples = "FluctuationSettings.Samples";

        /// <summary>
        /// No fluctuation, 1 s, 1 sample.
        /// </summary>
        public FluctuationSettings() : this(PWFluctuationMode.None, 1.0, 1)
        {
        }

        /// <summary>
        /// Throws ArgumentException for a mode that is not declared, an interval that is not
        /// positive or fewer than one sample.
        /// </summary>
        public FluctuationSettings(PWFluctuationMode mode, double interval, int samples)
        {
            if (!Enum.IsDefined(typeof(PWFluctuationMode), mode))
            {
                throw new ArgumentException("Unknown fluctuation mode " + (int)mode, nameof(mode));
            }
            if (double.IsNaN(interval) || interval <= 0)
            {
                throw new ArgumentException("The fluctuation interval must be positive", nameof(interval));
            }
            if (samples < 1)
            {
                throw new ArgumentException("At least one sample must be averaged", nameof(samples));
            }
            Mode = mode;
            Interval = interval;
            Samples = samples;
        }

        protected FluctuationSettings(SerializationInfo info, StreamingContext context)
            : this((PWFluctuationMode)SerializationHelper.GetValue(info, serMode, (int)PWFluctuationMode.None),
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

        public PWFluctuationMode Mode { get; }

        public double Interval { get; }

        public int Samples { get; }

        public override bool Equals(object obj)
        {
            return obj is IPWFluctuationSettings other && other.Mode == Mode && other.Interval == Interval && other.Samples == Samples;
        }

        public override int GetHashCode()
        {
            return ((int)Mode * 397) ^ Interval.GetHashCode() ^ (Samples * 31);
        }
    }
}
