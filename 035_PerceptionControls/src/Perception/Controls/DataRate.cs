namespace Perception.Controls
{
    using System;
    using System.Linq;
    using Perception.ILO.Engine;

    /// <summary>
    /// The data rate the acquisition produces: every channel of every acquiring recorder at the
    /// highest sample rate of all recorders, four bytes a sample.
    /// </summary>
    internal static class DataRate
    {
        private const int c_BytesPerSample = 4;

        /// <summary>
        /// Bytes per second while acquiring (storing only, when asked), 0 while idle.
        /// </summary>
        internal static double BytesPerSecond(bool storingOnly)
        {
            CtrlGroup group = CtrlAcquisitionSystemFactory.Create().Groups.GroupAll;
            if (group == null || group.AcquisitionIdle || (storingOnly && !group.StorageActive))
                return 0;
            int channels = group.Recorders.Where(r => r.Enabled && !r.IsDisposed).Sum(r => r.Channels.Count);
            return channels * group.HighSamplingFrequency * c_BytesPerSample;
        }

        internal static string Format(double bytesPerSecond)
        {
            return string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0:0.00} MB/s", bytesPerSecond / (1024 * 1024));
        }
    }
}
