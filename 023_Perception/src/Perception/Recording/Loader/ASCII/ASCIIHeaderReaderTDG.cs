namespace Perception.Recording.Loader.ASCII
{
    using System;
    using Perception.Core.Diagnostics;

    /// <summary>
    /// Header Reader for TDG Ascii Import.
    /// </summary>
    public class ASCIIHeaderReaderTDG : ASCIIHeaderReaderBase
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
        /// Initializes a new instance of the <see cref="ASCIIHeaderReaderTDG"/> class.
        /// </summary>
        /// <param name="AsciiReader">The reader object.</param>
        public ASCIIHeaderReaderTDG(ASCIIReader AsciiReader)
            : base(AsciiReader)
        {
        }

        /// <summary>
        /// main function to read the TDG header of the ascii file.
        /// That function depends on the version of the TDG ascii import type.
        /// </summary>
        public override void ReadHeader()
        {
            int nVersion = 0;

            // make a output array for 1 channel with no unit information.
            this.aChannelNames = new string[1];

            this.XUnits = "s";
            this.XAxisName = "Time";
            bool bVersionString = false;

            // Line(1)
            if (this.ReadString(out string cStr))
            {
                // A "TDG Version" first line marks the short header form, treated as version 4.
                if (cStr.StartsWith("TDG Version"))
                {
                    nVersion = 4;
                    bVersionString = true;
                }
                else
                {
                    if (!int.TryParse(cStr, out nVersion))
                    {
                        nVersion = 0;
                    }

                    bVersionString = false;
                }
            }

            double dXScaleFromFile = 1.0;

            string cSep;
            int nNumberOfSamples;

            if (bVersionString == true)
            {
                // just read the lines and use as less information as possible
                int nBits, nSamples;

                this.ReadString(out cStr); // header text
                if (this.ReadString(out cStr))
                {
                    this.Title = cStr;  // created date and time
                }
                else
                {
                    this.Title = "";
                }

                if (this.ReadString(out cStr))
                {
                    this.ParseBitsLine(cStr, out nBits, out nSamples);
                    this.nNumberOfSamples = nSamples;
                }

                this.XScale = 1.0;              // standard x factor
                this.aChannelNames[0] = "U";    // no unit information will be read
                this.cSeparator = '\t';
            }
            else
            {
                // Line(2)
                if (!this.ReadString(out cSep))
                {
                    cSep = ";";
                }

                // A single-character separator is not trimmed, so a lone space or tab survives.
                if (cSep.Length > 1)
                {
                    cSep = cSep.Trim(' ');
                }

                // Lines are read in fixed order; a missing line shifts every later field.
                this.cSeparator = cSep[0];

                // Line(3)
                if (!this.ReadInt(out nNumberOfSamples))
                {
                    nNumberOfSamples = 0;
                }

                this.nNumberOfSamples = nNumberOfSamples;

                // Only versions above 5 carry date, time and signal name lines.
                if (nVersion > 5)
                {
                    // Line(4)
                    string cDate = "";
                    if (!this.ReadString(out cDate))
                    {
                        cDate = "";
                    }

                    // Line(5)
                    string cTime = "";
                    if (!this.ReadString(out cTime))
                    {
                        cTime = "";
                    }

                    this.Created = cDate + " " + cTime;

                    // Day time reference in file is creation time.
                    this.SetDateTime(cDate, cTime);

                    // Line(6) unknown
                    if (!this.ReadString(out cStr))
                    {
                        cStr = "";
                    }

                    // Line(7) Signal name
                    if (!this.ReadString(out cStr))
                    {
                        cStr = "";
                    }

                    this.Title = cStr;
                }

                // Line(9)
                string cScales = "";
                if (!this.GetXYScaleFactors(out dXScaleFromFile, out cScales))
                {
                    // set to non value if no scaling is done.
                    // asume that if time is missing than ycale is empty as well
                    dXScaleFromFile = 1.0;
                    // Immediately overwritten below with cScales, which is empty in that case
                    // anyway.
                    this.m_YScaleFactors = string.Empty;
                }

                this.m_YScaleFactors = cScales;

                // always read XScale factor, if not scaled => 1 as standard!
                this.XScale = dXScaleFromFile;

                // Line(10)
                if (!this.ReadString(out cStr))
                {
                    cSep = "";
                }
                else
                {
                    this.SetUnits(cStr);
                }

                if (nVersion > 5)
                {
                    // Line(12)
                    if (this.ReadString(out cStr))
                    {
                        this.SetChannelName(cStr);
                    }

                    // now we can ignore the other lines of the ascii header file
                    // and read only the data lines of x and y value.
                    this.m_AsRe.ReadLine(); // Line (13) - Firmware version
                    this.m_AsRe.ReadLine(); // Line (14) - TDG Version
                }
                else
                {
                    // Older versions have no name line; names come from units, "A" giving "I" and
                    // all others "U", including the x column.
                    string[] aUnits = this.YUnits.Split(this.cSeparator);
                    this.aChannelNames = new string[aUnits.Length];
                    for (int nI = 0; nI < aUnits.Length; nI++)
                    {
                        if (aUnits[nI] == "A")
                        {
                            this.aChannelNames[nI] = "I";
                        }
                        else
                        {
                            this.aChannelNames[nI] = "U";
                        }
                    }
                }
            }

            // Seems sometimes tdg exports files with fewer lines than stored  sample count.
            // So read for lines until we run out.
            this.m_DataLine1 = this.m_AsRe.ReadLine();
            this.m_DataLine2 = this.m_AsRe.ReadLine();

            for (int nI = 3; nI <= 10; nI++)
            {
                if (string.IsNullOrEmpty(this.m_AsRe.ReadLine()))
                {
                    break;
                }
            }

            // at least channel 10 contains a x value
            this.m_DataLine10 = this.m_AsRe.ReadLine();

            // Use scaling factors to compute plot scale sizes.
            // X0 and XStep depends on DataLine1 -> DataLine2 or DataLine1 -> DataLine10
            this.X0 = this.getDoubleValue(this.m_DataLine1, 0) * this.XScale;

            if (double.IsNaN(this.X0))
            {
                this.XStep = double.NaN;
                return;
            }

            if (string.IsNullOrEmpty(this.m_DataLine10))
            {
                // m_DataLine 10 was empty -> m_DataLine 2 contains x value
                double dLine2 = this.getDoubleValue(this.m_DataLine2, 0) * this.XScale;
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
                double dLine10 = this.getDoubleValue(this.m_DataLine10, 0) * this.XScale;
                if (double.IsNaN(dLine10))
                {
                    this.XStep = double.NaN;
                    return;
                }

                this.XStep = (dLine10 - this.X0) / 10.0;
            }
        }

        /// <summary>
        /// Parses the bits line for bit (x) / sample (y).
        /// </summary>
        /// <param name="cInp">The ascii header input.</param>
        /// <param name="iBits">The no of bits</param>
        /// <param name="iSamples">The no of samples.</param>
        /// <returns>
        /// true if zu okay.
        /// </returns>
        private bool ParseBitsLine(string cInp, out int iBits, out int iSamples)
        {
            // assume input is something like this: 0x0004 000c; 24bits 573000samples 1 segments
            iBits = 0;
            iSamples = 0;

            int nP1 = cInp.IndexOf("bits");
            // Also fails when "bits" is first, since the number must come before it.
            if (nP1 < 1)
            {
                return false;
            }

            // Parse failure leaves iBits 0; with the sample input the prefix holds more than a
            // number and gives 0.
            int.TryParse(cInp.Substring(0, nP1), out iBits);

            // Skips "bits" and the single space before the sample count.
            string cStr = cInp.Substring(nP1 + 5);

            int nP2 = cStr.IndexOf("samples");
            // A missing "samples" gives -1 and Substring throws.
            int.TryParse(cStr.Substring(0, nP2), out iSamples);

            return true;
        }

        /// <summary>
        /// Sets the name of the channel.
        /// </summary>
        /// <param name="cInput">The name.</param>
        private void SetChannelName(string cInput)
        {
            string[] aFields = cInput.Split(this.cSeparator);
            if (aFields.Length < 1)
            {
                return;
            }

            // aFields mean X (and start tick time, maybe) and get Y names from 2nd
            this.XAxisName = aFields[0];

            if (aFields.Length > 1)
            {
                // Only y names are stored; ChannelNames is rebuilt from field 1 onward.
                this.aChannelNames = new string[aFields.Length - 1];
                this.ChannelNames = aFields[1];

                for (int nI = 1; nI < aFields.Length; nI++)
                {
                    this.aChannelNames[nI - 1] = aFields[nI];

                    if (nI > 1)
                    {
                        this.ChannelNames += this.cSeparator + aFields[nI];
                    }
                }
            }
        }

        /// <summary>
        /// Sets the physical unit names of the channel data.
        /// </summary>
        /// <param name="cInput">The unit names with separator.</param>
        private void SetUnits(string cInput)
        {
            // Split into separate field via cSeparator
            this.YUnits = cInput;
            string[] aFields = this.YUnits.Split(this.cSeparator);
            if (aFields.Length != 0)
            {
                this.XUnits = aFields[0];
            }

            if (aFields.Length > 1)
            {
                // Set names to aChannelNames
                this.YUnits = aFields[1];
                if (aFields.Length > 2)
                {
                    for (int nI = 2; nI < aFields.Length; nI++)
                    {
                        this.YUnits += this.cSeparator + aFields[nI];
                    }
                }
            }
        }

        /// <summary>
        /// Reads a string terminated by new line.
        /// </summary>
        /// <param name="cStr">The output string.</param>
        /// <returns>
        /// true if okay, false if end of file
        /// </returns>
        private bool ReadString(out string cStr)
        {
            cStr = "";

            string cLine = this.m_AsRe.ReadLine();
            if (string.IsNullOrEmpty(cLine))
            {
                return false;
            }

            try
            {
                cStr = cLine;
            }
            catch (Exception e)
            {
                DiagnosticsLogger.ReportException(e);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads the integer value of from the stream,
        /// terminated by new line.
        /// </summary>
        /// <param name="nInt">The value.</param>
        /// <returns>
        /// <c>true</c> if zo okay, <c>false</c> if end of file
        /// or not convertable to integer
        /// </returns>
        private bool ReadInt(out int nInt)
        {
            nInt = 0;

            // Read a line from file
            string cLine = this.m_AsRe.ReadLine();
            if (string.IsNullOrEmpty(cLine))
            {
                return false;
            }

            // Convert string to integer
            try
            {
                nInt = int.Parse(cLine);
            }
            catch (Exception e)
            {
                DiagnosticsLogger.ReportException(e);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets the X double value and Y double scaling factors.
        /// </summary>
        /// <param name="X">The x scaling value.</param>
        /// <param name="YScaleFactors">The y scaling factors</param>
        /// <returns>
        /// <c>true</c> if zo okay, <c>false</c> if reading failed.
        /// </returns>
        private bool GetXYScaleFactors(out double X, out string YScaleFactors)
        {
            X = double.NaN;
            YScaleFactors = string.Empty;
            if (!this.ReadString(out string cStr))
            {
                return false;
            }

            return this.GetXYValues(cStr, out X, out YScaleFactors);
        }

        /// <summary>
        /// Gets the X double value and Y double scaling factors from ascii input. The input
        /// field 0 defines X, the other fields depends on the count of channels
        /// </summary>
        /// <param name="cInput">The input field.</param>
        /// <param name="X">The x scaling value.</param>
        /// <param name="YScaleFactors">The y scaling factors</param>
        /// <returns>
        /// <c>True</c> if zo okay, <c>false</c> if reading failed.
        /// </returns>
        private bool GetXYValues(string cInput, out double X, out string YScaleFactors)
        {
            X = double.NaN;
            YScaleFactors = string.Empty;

            // use correct separator
            string[] aFields = cInput.Split(this.cSeparator);

            // Split always yields at least one field, so the default "1" is never used.
            string cX = "1";

            if (aFields.Length >= 1)
            {
                cX = ASCIIHeaderReaderBase.CommaDotReplacement(aFields[0]);
            }

            // A non-numeric x factor fails the whole line, leaving X as NaN.
            if (!double.TryParse(cX, out X))
            {
                return false;
            }

            // if only one fiel is available (X) return here.
            if (aFields.Length < 2)
            {
                return true;
            }

            string cY = "1";

            for (int nI = 1; nI < aFields.Length; nI++)
            {
                // With ‘,’ decimal separator a '0,5' string will create '0;5' in file,
                // which confuses the scaling factor reading.
                cY = ASCIIHeaderReaderBase.CommaDotReplacement(aFields[nI]);

                if (string.IsNullOrEmpty(YScaleFactors))
                {
                    YScaleFactors = cY;
                }
                else
                {
                    // Factors are rejoined with the file separator after decimal conversion, e.g.
                    // "1;0.5;2".
                    YScaleFactors += this.cSeparator + cY;
                }
            }

            return true;
        }
    }
}
