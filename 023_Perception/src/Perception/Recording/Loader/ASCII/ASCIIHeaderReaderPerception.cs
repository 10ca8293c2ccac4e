namespace Perception.Recording.Loader.ASCII
{
    using System;
    using System.Linq;

    /// <summary>
    /// Header Reader for Perception Ascii Import.
    /// </summary>
    public class ASCIIHeaderReaderPerception : ASCIIHeaderReaderBase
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
        /// Initializes a new instance of the <see cref="ASCIIHeaderReaderPerception"/> class.
        /// </summary>
        /// <param name="AsciiReader">The reader object.</param>
        public ASCIIHeaderReaderPerception(ASCIIReader AsciiReader)
            : base(AsciiReader)
        {
        }

        /// <summary>
        /// main function to read the header of the ascii file.
        /// That function depends on the ascii import type (Catman, Tdg)
        /// </summary>
        public override void ReadHeader()
        {
            // Without header lines the first data line supplies the column count, and names and
            // units are generated.
            if (this.m_AsRe.NumberOfHeaderLines == 0)
            {
                this.m_DataLine1 = this.m_AsRe.ReadLine();
                this.cSeparator = this.GetSeparator(this.m_DataLine1);
                string[] aDataFields = this.m_DataLine1.Split(this.cSeparator);

                this.ChannelNames = "Time";
                this.YUnits = "s";
                // A single y column is named "U", several are numbered U1, U2 and so on.
                if (aDataFields.Length == 2)
                {
                    this.ChannelNames += this.cSeparator + "U";
                    this.YUnits += this.cSeparator + "V";
                }
                else
                {
                    for (int nI = 1; nI < aDataFields.Length; nI++)
                    {
                        this.ChannelNames += this.cSeparator + string.Format("U{0}", nI);
                        this.YUnits += this.cSeparator + "V";
                    }
                }
            }
            else
            {
                this.Path = this.ReadCommaLine();

                this.Created = this.ReadCommaLine();
                this.ReadCommaLine(); // line(3) Sample rate

                // Day time reference in file is creation time.
                string cTime = this.ReadCommaLine();
                // Year is not in this line when only day and time appear, so the constructor's
                // creation-year is kept.
                this.SetPerceptionDateTime(cTime);

                this.Title = this.ReadCommaLine();

                this.m_AsRe.ReadLine(); // line(8) channel order
                this.ChannelNames = this.m_AsRe.ReadLine(); // line(9) channel names
                this.YUnits = this.m_AsRe.ReadLine();       // line(10) units
                this.m_DataLine1 = this.m_AsRe.ReadLine();  // line(11) first measurement data
                // The separator comes from the first data line, not from the header lines.
                this.cSeparator = this.GetSeparator(this.m_DataLine1);
            }

            this.m_DataLine2 = this.m_AsRe.ReadLine();  // line(12) second measurement data

            // some fixes with deprecated catman ascii export

            char cErr = '˚';

            this.YUnits = this.YUnits.Replace(cErr, '°');

            string[] aStr = this.YUnits.Split(this.cSeparator); // Split unit channels

            if (aStr.Length >= 1)
            {
                this.XUnits = aStr[0];
            }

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
            }
            else
            {
                if (string.IsNullOrEmpty(this.m_DataLine10))
                {
                    // m_DataLine 10 was empty -> m_DataLine 2 contains x value
                    double dLine2 = this.getDoubleValue(this.m_DataLine2, 0) * this.XScale;

                    if (double.IsNaN(dLine2))
                    {
                        this.XStep = double.NaN;
                    }
                    else
                    {
                        this.XStep = dLine2 - this.X0;
                    }
                }
                else
                {
                    // m_DataLine 2 contains no x value -> m_DataLine 10 contains x value
                    // X = X0 + 9 * XStep. So XStep = X/9
                    double dLine10 = this.getDoubleValue(this.m_DataLine10, 0) * this.XScale;

                    if (double.IsNaN(dLine10))
                    {
                        this.XStep = double.NaN;
                    }
                    else
                    {
                        this.XStep = (dLine10 - this.X0) / 10.0;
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

            // Perception add a channel qualifier which are not meant here
            this.aChannelNames = new string[aChan.Length - 1];

            // The first name belongs to the x axis, so y names start at field 1.
            for (int nI = 0; nI < this.aChannelNames.Length; nI++)
            {
                this.aChannelNames[nI] = aChan[nI + 1];
            }
        }

        /// <summary>
        /// Generates the day and time of the asciiheader information.
        /// </summary>
        /// <param name="cDateTime">The ascii header line.</param>
        private void SetPerceptionDateTime(string cDateTime)
        {
            cDateTime = cDateTime.Trim();

            string[] aDateTime = cDateTime.Split(' ');
            string cTime, cYearDay;

            // Three fields are year, day of year and time; two are day and time; otherwise only
            // time with day 1.
            if (aDateTime.Length == 3)
            {
                cTime = aDateTime[2];

                int nYear = 2010;
                if (int.TryParse(aDateTime[0], out nYear))
                {
                    this.Year = nYear;
                }

                cYearDay = aDateTime[1];
            }
            else if (aDateTime.Length == 2)
            {
                cTime = aDateTime[1];
                cYearDay = aDateTime[0];
            }
            else
            {
                cTime = aDateTime[0];
                cYearDay = "1";
            }

            int nDay = 0;
            if (int.TryParse(cYearDay, out nDay))
            {
                this.nYearDay = nDay;
            }

            // If daytime is greater than present day time, we
            // go back one year.
            DateTime cDt = DateTime.Now;
            // A day of year later than today in the current year is taken to mean last year.
            if (this.Year == cDt.Year && this.nYearDay > cDt.DayOfYear)
            {
                this.Year--;
            }

            cTime = cTime.Trim();

            string[] aTime = cTime.Split(':');
            double dTime = 0;

            if (aTime.Length > 0)
            {
                int nNow = 0;
                if (int.TryParse(aTime[0], out nNow))
                {
                    // Hours and minutes must be whole numbers; only seconds may have a fraction.
                    dTime = nNow * 3600; // hh
                }
            }

            if (aTime.Length > 1)
            {
                int nNow = 0;
                if (int.TryParse(aTime[1], out nNow))
                {
                    dTime += nNow * 60;  // mm
                }
            }

            if (aTime.Length > 2)
            {
                double dMin = 0;
                if (double.TryParse(ASCIIHeaderReaderBase.CommaDotReplacement(aTime[2]), out dMin))
                {
                    dTime += dMin;       // ss.xxx
                }
            }

            this.dTimeOfDay = dTime;
        }

        /// <summary>
        /// Gets the seperator.
        /// </summary>
        /// <param name="cDataLine">The data line.</param>
        /// <returns>
        /// possible values: Tabs, Comma, Semicolon and Spaces
        /// </returns>
        private char GetSeparator(string cDataLine)
        {
            cDataLine = cDataLine.Trim();

            // Priority is semicolon, tab, comma, space, so a line with both commas and semicolons
            // uses ';'.
            if (cDataLine.Contains(';'))
            {
                return ';';
            }

            if (cDataLine.Contains('\t'))
            {
                return '\t';
            }

            if (cDataLine.Contains(','))
            {
                return ',';
            }

            if (cDataLine.Contains(' '))
            {
                return ' ';
            }

            return ';';
        }

        /// <summary>
        /// Reads any ascii header and remove the first column up to ':'
        /// to get the last header information.
        /// </summary>
        /// <returns>
        /// ascii header information without title.
        /// </returns>
        private string ReadCommaLine()
        {
            string cLine = this.m_AsRe.ReadLine();

            if (string.IsNullOrEmpty(cLine))
            {
                return string.Empty;
            }

            int nPos = cLine.IndexOf(':');

            // A colon at position 0 is not stripped, so only text with a label before ':' loses
            // its prefix.
            if (nPos > 0)
            {
                cLine = cLine.Substring(nPos + 1);
                cLine = cLine.Trim();
            }

            return cLine;
        }
    }
}
