namespace Perception.Recording.Loader.ASCII
{
    using System.Runtime.InteropServices;
    using Perception.Recording.Loader.Base;

    /// <summary>
    /// Describes a single channel from a ASCII signal file.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class ASCIIChannel : DataChannel
    {
        /// <summary>
        /// The ASCII y header
        /// </summary>
        private YHeader m_YHeader;

        /// <summary>
        /// The numeric identifier of the ASCII channel
        /// </summary>
        private int m_nChannelID;

        /// <summary>
        /// Gets the numeric identifier of the ASCII channel
        /// </summary>
        /// <value>
        /// The <see cref="System.Int32" /> value of the numeric identifier of the ASCII channel
        /// </value>
        /// ---------------------------------------------------------------------
        public int ChannelID
        {
            get
            {
                return this.m_nChannelID;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ASCIIChannel"/> class.
        /// </summary>
        /// <param name="Recorder">Data recorder punter</param>
        /// <param name="hdr">ASCII header file</param>
        /// <param name="ChannelID">numeric identifier of the ASCII channel</param>
        /// ---------------------------------------------------------------------
        public ASCIIChannel(DataRecorder Recorder, YHeader hdr, int ChannelID)
            : base(Recorder)
        {
            this.m_YHeader = hdr;
            this.m_nChannelID = ChannelID;

            this.Name = hdr.Name;
            this.YUnits = hdr.YUnits;

            // Add a dummy VNorm structure, used when stitching the ASCII data for a channel together
            DataVNorm VNorm = new DataVNorm(hdr.StartTime, 0.0, 1.0);

            // A zero range (constant channel) leaves DisplayFrom and DisplayTo equal to the single
            // value.
            double dRange = hdr.Maximum - hdr.Minimum;

            // Pads the display by 10% of the range on each side, e.g. min 0 and max 10 give
            // DisplayFrom 11 and DisplayTo -1.
            VNorm.DisplayFrom = hdr.Maximum + (0.1 * dRange);
            VNorm.DisplayTo = hdr.Minimum - (0.1 * dRange);

            this.AddVNorm(VNorm);
        }

        /// <summary>
        /// Provides access to the waveform data of the audio file
        /// </summary>
        /// <param name="Sweep">Associated data sweep</param>
        /// <param name="FirstSample">First sample index</param>
        /// <param name="ResultCount">Number of samples</param>
        /// <param name="Data">Sample data</param>
        public override void Waveform(DataSweep Sweep, int FirstSample, int ResultCount, out object Data)
        {
            Data = null;

            (this.Recorder as ASCIIRecorder).Waveform(this, Sweep, FirstSample, ResultCount, out Data);
        }
    }
}
