namespace Perception.Recording.Loader.ASCII
{
    using System;

    /// <summary>
    /// Header Reader for Catman Ascii Import.
    /// </summary>
    public class ASCIIHeaderReaderCatman : ASCIIHeaderReaderBase
    {
        /// <summary>
        /// data measurement line at line idx 11 from header
        /// </summary>
        private string m_DataLine1;

        /// <summary>
        /// data measurement line at line idx 12 from header
        /// </summary>
        private string m_DataLine2;

        /// <summary>
        /// data measurement line at line idx 13 from header
        /// </summary>
        private string m_DataLine10;

        /// <summary>
        /// channel indexes in the order from the file
        /// and set by the selected channels.
        /// </summary>
        internal bool[] aUsedChannelIndexes;

        /// <summary>
        /// Initializes a new instance of the <see cref="ASCIIHeaderReaderCatman"/> class.
        /// </summary>
        /// <param name="AsciiReader">The reader object.</param>
        public ASCIIHeaderReaderCatman(ASCIIReader AsciiReader)
            : base(AsciiReader)
        {
        }

        /// <summary>
        /// main function to read the header of the ascii file.
        /// That function depends on the ascii import type (Catman, Tdg)
        /// </summary>
        public override void ReadHeader()
        {
            // Column Format: x;y1;y2;...;yn where the x is fixed
            this.m_AsRe.ReadLine();

            this.m_AsRe.ReadLine();

            string cDay = this.m_AsRe.ReadLine(); // line(3) - Calculated creation date

            string cTime = this.m_AsRe.ReadLine(); // line(4) - Calculated creation time

            // Day time reference in file is creation time.
            this.SetDateTime(cDay, cTime);

            // separator will return always 2
            this.ReadInteger();

            // separator will return the number of the used separator (ANSI)
            int nSep = this.ReadInteger();

            // The header stores the separator as a character code, e.g. 59 for ';' and 9 for tab.
            this.cSeparator = (char)nSep;

            this.nNumberOfSamples = this.ReadInteger();

            // Resolution or ADC
            this.m_AsRe.ReadLine();

            // Line(11) Name of any channel
            this.ChannelNames = this.m_AsRe.ReadLine();

            // Line(12) unit of each column, x;y1;...;yn
            this.YUnits = this.m_AsRe.ReadLine();

            // some fixes with depracated catman ascii export
            char cErr = '˚';

            // Replaces the ring-above sign with a degree sign in unit names.
            this.YUnits = this.YUnits.Replace(cErr, '°');

            string[] aStr = this.YUnits.Split(this.cSeparator); // Split unit channels

            if (aStr.Length >= 1)
            {
                this.XUnits = aStr[0];
            }

            // The first unit belongs to the x column; the rest are rejoined as the y units string.
            if (aStr.Length > 1)
            {
                this.YUnits = aStr[1];

                if (aStr.Length > 2)
                {
                    for (int nI = 2; nI < aStr.Length; nI++)
                    {
                        this.YUnits += this.cSeparator + aStr[nI];
                    }
                }
            }

            string cDatLine = this.m_AsRe.ReadLine(); // line(13), sample rates
            // The reads in between only advance the reader; only the fourth line is kept.
            cDatLine = this.m_AsRe.ReadLine(); // line(14), shifting time
            cDatLine = this.m_AsRe.ReadLine(); // line(15), group names
            cDatLine = this.m_AsRe.ReadLine(); // line(16), sample rates

            // Single-rate or Multi-rate export
            string[] aTemp = cDatLine.Split(this.cSeparator);
            // With a single field no flags are built, and the channel count below then
            // dereferences a null array.
            if (aTemp.Length > 1)
            {
                // at least 2 channels including x column
                this.aUsedChannelIndexes = new bool[aTemp.Length];

                for (int nI = 0; nI < this.aUsedChannelIndexes.Length; nI++)
                {
                    this.aUsedChannelIndexes[nI] = true;
                }

                string cSr1 = aTemp[0];
                double dSr1 = this.StringToDoubleSampleRate(cSr1);
                double dSr2 = this.StringToDoubleSampleRate(aTemp[1]);

                // Channels whose rate differs from the x column are flagged unused; column 1 is
                // cleared before the loop and the loop starts at 2.
                if (!this.DoubleCompare(dSr1, dSr2))
                {
                    this.aUsedChannelIndexes[1] = false;

                    for (int nI = 2; nI < aTemp.Length; nI++)
                    {
                        dSr2 = this.StringToDoubleSampleRate(aTemp[nI]);

                        if (!this.DoubleCompare(dSr1, dSr2))
                        {
                            this.aUsedChannelIndexes[nI] = false;
                        }
                    }
                }
            }

            string[] aChan = this.ChannelNames.Split(this.cSeparator);
            if (aChan.Length < 1)
            {
                return;
            }

            // channel names are first the names of the x axis and then any y channel name
            this.XAxisName = aChan[0];

            int nNo = 0;
            for (int nI = 0; nI < this.aUsedChannelIndexes.Length; nI++)
            {
                if (this.aUsedChannelIndexes[nI])
                {
                    nNo++;
                }
            }

            // The count includes the x column, hence minus one for y names only.
            this.aChannelNames = new string[nNo - 1];
            nNo = 0;
            for (int nI = 1; nI < aChan.Length; nI++)
            {
                // Requires that the names line has no more fields than the sample rate line, or
                // this index runs past the flags.
                if (this.aUsedChannelIndexes[nI])
                {
                    this.aChannelNames[nNo++] = aChan[nI];
                }
            }

            // Counts the 14 lines read so far and those up to the empty line that ends the header.
            int nLastHeaderLine = 14;
            cDatLine = "xxx";
            while (!string.IsNullOrEmpty(cDatLine))
            {
                cDatLine = this.m_AsRe.ReadLine();
                nLastHeaderLine++;
            }

            // The header finish with an empty line.
            // So after the loop break we are at index of the first data line
            this.nNumberOfHeaderLines = nLastHeaderLine;

            this.m_DataLine1 = this.m_AsRe.ReadLine();
            this.m_DataLine2 = this.m_AsRe.ReadLine();

            // Seems sometimes catman exports files with fewer lines than stored  sample count.
            // So read for lines until we run out.
            for (int nI = 3; nI <= 10; nI++)
            {
                if (string.IsNullOrEmpty(this.m_AsRe.ReadLine()))
                {
                    break;
                }
            }

            // at least channel 10 contains a x value
            this.m_DataLine10 = this.m_AsRe.ReadLine();

            // X0 and XStep depends on DataLine1 -> DataLine2 or DataLine1 -> DataLine10
            this.X0 = this.getDoubleValue(this.m_DataLine1, 0);
            if (double.IsNaN(this.X0))
            {
                this.XStep = double.NaN;
                return;
            }

            if (string.IsNullOrEmpty(this.m_DataLine10))
            {
                // m_DataLine 10 was empty -> m_DataLine 2 contains x value
                double dLine2 = this.getDoubleValue(this.m_DataLine2, 0);
                if (double.IsNaN(dLine2))
                {
                    this.XStep = double.NaN;
                    return;
                }

                this.XStep = dLine2 - this.X0;
            }
            else
            {
                // m_DataLine 2 contains no x value -> m_DataLine 10 contains x value
                // X = X0 + 9 * XStep. So XStep = X/9
                double dLine10 = this.getDoubleValue(this.m_DataLine10, 0);
                if (double.IsNaN(dLine10))
                {
                    this.XStep = double.NaN;
                    return;
                }

                // The tenth line read is X0 plus ten steps, e.g. X0 0.0 and 0.01 there give XStep
                // 0.001.
                this.XStep = (dLine10 - this.X0) / 10.0;
            }
        }

        /// <summary>
        /// Provides the hidden LONG serial number under given index
        /// in the export file where only the selected channels exist?
        /// </summary>
        /// <param name="aIdx">index in the export file</param>
        /// <returns>
        /// index in the file
        /// </returns>
        internal int GetIndex(int aIdx)
        {
            // Maps the aIdx-th used column to its position in the file, counting the x column as
            // used index 0.
            int j = -1;
            for (int i = 0; i < this.aUsedChannelIndexes.Length; i++)
            {
                if (this.aUsedChannelIndexes[i])
                {
                    j++;
                }

                if (j == aIdx)
                {
                    return i;
                }
            }

            // If fewer columns are used than aIdx, the index is returned unchanged.
            return aIdx;
        }

        /// <summary>
        /// Strings to double.
        /// </summary>
        /// <param name="cSampleRate">The sample rate string</param>
        /// <returns>
        /// <c>samplerate</c> in seconds
        /// </returns>
        private double StringToDoubleSampleRate(string cSampleRate)
        {
            // Replace[ ]appl_timestep[=] with empty space
            int n1 = cSampleRate.IndexOf('=');
            string cNum;

            if (n1 > -1)
            {
                cNum = cSampleRate.Substring(n1 + 1);
            }
            else
            {
                cNum = cSampleRate;
            }

            // Replace[ ]s[ ] with empty space
            int n2 = cNum.IndexOf(' ');
            if (n2 > -1)
            {
                cNum = cNum.Substring(0, n2);
            }

            if (double.TryParse(ASCIIHeaderReaderBase.CommaDotReplacement(cNum), out double num))
            {
                return num;
            }

            return double.NaN;
        }

        /// <summary>
        /// Checks the double value between <paramref name="d1"/> and <paramref name="d2"/>
        /// is the same or not.
        /// </summary>
        /// <param name="d1">The first double value.</param>
        /// <param name="d2">The second double value.</param>
        /// <returns>
        /// <c>boolean</c> true if <paramref name="d2"/> differs from <paramref name="d1"/> by at most 1e-5 x |d1|.
        /// </returns>
        private bool DoubleCompare(double d1, double d2)
        {
            if (d1 == d2)
            {
                return true;
            }

            // Relative tolerance, e.g. d1 0.001 accepts d2 within 0.00099999 to 0.00100001.
            double eps = 1.0e-5 * Math.Abs(d1);

            if (d2 < d1 - eps)
            {
                return false;
            }

            if (d2 > d1 + eps)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads the integer value `x` from ascii header like `value:x`.
        /// </summary>
        /// <returns>
        /// <c>integer value `x`</c> in the header
        /// </returns>
        private int ReadInteger()
        {
            // A missing or unparsable value after ':' gives 0; a null line at end of file throws.
            string[] aLin = this.m_AsRe.ReadLine().Split(':');
            int nNo = 0;

            if (aLin.Length > 1)
            {
                if (!int.TryParse(aLin[1].Trim(), out nNo))
                {
                    nNo = 0;
                }
            }

            return nNo;
        }
    }
}
