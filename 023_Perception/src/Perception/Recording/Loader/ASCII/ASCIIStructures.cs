/*
 * Plain data carriers filled by ASCIIReader: XHeader holds the file's axis, timing and size, and
 * YHeader holds one channel's name, units, scale factor and range.
 */
namespace Perception.Recording.Loader.ASCII
{
    public struct XHeader
    {
        public string Name;
        public int ChannelCount;
        public string XUnits;
        public double X0;
        public double XStep;
        public string RecordingComment;
        /// <summary>
        /// Set from the header, then replaced by ReadData with the number of rows actually read.
        /// </summary>
        public int SampleCount;
        public int Year;
        public int nYearDay;
        public double dTimeOfDay;
    }

    public struct YHeader
    {
        public string Name;
        public string YUnits;
        public double StartTime;
        public double Maximum;
        public double Minimum;
        public double ScaleFactor;
    }
}
