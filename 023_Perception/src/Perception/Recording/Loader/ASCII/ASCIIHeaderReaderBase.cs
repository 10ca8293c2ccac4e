namespace Perception.Recording.Loader.ASCII
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.IO;
    using System.Threading;

    /// <summary>
    /// Base class for reading ascii file headers.
    /// </summary>
    public abstract class ASCIIHeaderReaderBase
    {
        /// <summary>
        /// asciireader handle
        /// </summary>
        internal ASCIIReader m_AsRe;

        /// <summary>
        /// The names of the y channels
        /// </summary>
        internal string[] aChannelNames;

        /// <summary>
        /// xscale value
        /// </summary>
        private double m_XScale = 1.0;

        /// <summary>
        /// The seperator character of the file
        /// </summary>
        internal char cSeparator = ';';

        /// <summary>
        /// The number of header lines. Depends on the ascii file
        /// not the sampling count of y axis!
        /// </summary>
        internal int nNumberOfHeaderLines = 8;

        /// <summary>
        /// The complete path of file
        /// </summary>
        public string Path;

        /// <summary>
        /// Date and Time
        /// </summary>
        public string Created;

        /// <summary>
        /// The signalname
        /// </summary>
        public string Title;

        /// <summary>
        /// The description of each channel
        /// </summary>
        public string ChannelNames;

        /// <summary>
        /// The unit of measurement
        /// </summary>
        public string YUnits;

        /// <summary>
        /// The x unit of any measured value
        /// </summary>
        public string XUnits;

        /// <summary>
        /// The name of the x axis (mainly time)
        /// </summary>
        public string XAxisName;

        /// <summary>
        /// x0 of the header
        /// </summary>
        public double X0;

        /// <summary>
        /// x1-x0 or x11-x0 / 10 (first and last value of time trace)
        /// (internally used to calculation of samplingrate)
        /// </summary>
        public double XStep;

        /// <summary>
        /// year of the file creation time
        /// </summary>
        public int Year;

        /// <summary>
        /// yearday of the file creation time
        /// </summary>
        public int nYearDay;

        /// <summary>
        /// daytime of the file creation time
        /// </summary>
        public double dTimeOfDay;

        /// <summary>
        /// samples of a single channel
        /// </summary>
        public int nNumberOfSamples;

        /// <summary>
        /// Describes the Y-Scale Factor of the signal, e.g 1
        /// </summary>
        protected string m_YScaleFactors;

        /// <summary>
        /// Initializes a new instance of the <see cref="ASCIIHeaderReaderBase"/> class.
        /// </summary>
        /// <param name="AsciiReader">The reader handle.</param>
        public ASCIIHeaderReaderBase(ASCIIReader AsciiReader)
        {
            this.m_AsRe = AsciiReader;
            // A value of -1 marks the sample count as unknown until a header reader sets it.
            this.nNumberOfSamples = -1;

            // Day time reference in file is creation time.

            DateTime dt = File.GetCreationTime(this.m_AsRe.Filename);

            // Only whole hours of the standard offset are taken, so daylight saving and half-hour
            // zones are not accounted for.
            int nTimeZone = TimeZoneInfo.Local.BaseUtcOffset.Hours;

            dt = dt.AddHours(-nTimeZone);

            this.Year = dt.Year;
            this.nYearDay = dt.DayOfYear;
            // Stored in seconds since midnight, e.g. 01:30:00 gives 5400.0.
            this.dTimeOfDay = dt.TimeOfDay.TotalMilliseconds / 1000.0;

            this.m_YScaleFactors = string.Empty;
        }

        /// <summary>
        /// Describes the Y-Scale Factor of the signal if defined, e.g. 1;2;1
        /// </summary>
        public string YScaleFactors
        {
            get
            {
                return this.m_YScaleFactors;
            }
        }

        /// <summary>
        /// Gets or sets the xscale value.
        /// </summary>
        /// <value>The xscale value.</value>
        public double XScale
        {
            get
            {
                return this.m_XScale;
            }

            set
            {
                this.m_XScale = value;
            }
        }

        /// <summary>
        /// <para>
        /// main function to read the header of the ascii file.
        /// That function depends on the ascii import type (Catman, Tdg)
        /// </para>
        /// </summary>
        [ExcludeFromCodeCoverage]
        public virtual void ReadHeader()
        {
        }

        /// <summary>
        /// <para>
        /// Reads a double value from an ascii header string.
        /// </para>
        /// </summary>
        /// <param name="cStr">The header string</param>
        /// <param name="nIndex">The value index index.</param>
        /// <returns>
        /// The parsed <see cref="Double"/> value of the specified field; otherwise, <see cref="double.NaN"/>.
        /// </returns>
        protected double getDoubleValue(string cStr, int nIndex)
        {
            if (string.IsNullOrEmpty(cStr) == true)
            {
                return double.NaN;
            }

            // Fields are split with the current separator, so it must be set before values are
            // read.
            string[] aField = cStr.Split(this.cSeparator);

            if (aField == null)
            {
                return double.NaN;
            }

            if (nIndex >= aField.Length)
            {
                return double.NaN;
            }

            double dValue;

            // Parsing uses the current culture, so the text is first adjusted to the local decimal
            // separator.
            if (double.TryParse(CommaDotReplacement(aField[nIndex]), out dValue))
            {
                return dValue;
            }

            return double.NaN;
        }

        /// <summary>
        /// <para>
        /// Converting comma to dot and vice versa,
        /// depending on OS setting.
        /// </para>
        /// </summary>
        /// <param name="cStr">String representation of a double value.</param>
        /// <returns>
        /// same string, change true comma/dot to os comma/dot
        /// </returns>
        internal static string CommaDotReplacement(string cStr)
        {
            // cStr may contain surrounding blanks. Remove them.
            cStr = cStr.Trim(' ');

            // Only the decimal separator is swapped, so any thousands separator in the text turns
            // into a second decimal mark and parsing fails.
            if (CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
            {
                cStr = cStr.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
            }
            else
            {
                cStr = cStr.Replace(",", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
            }

            return cStr;
        }

        /// <summary>
        /// Sets the Date time of the measurement
        /// </summary>
        /// <param name="cDate">The day of the measurement.</param>
        /// <param name="cTime">The time of the measement.</param>
        internal virtual void SetDateTime(string cDate, string cTime)
        {
            double dTicks = 0.0;

            // Null cTime throws here; callers must pass a string.
            cTime = cTime.Trim();

            string[] aTime = cTime.Split(':');

            if (aTime.Length > 2)
            {
                double dNew = 0.0;

                if (double.TryParse(CommaDotReplacement(aTime[2]), out dNew) == true)
                {
                    // Whole seconds stay in the time string and the fraction is passed on
                    // separately, e.g. "12:30:05.25" becomes "12:30:5" plus 0.25.
                    int nDum = (int)Math.Floor(dNew);

                    dTicks = dNew - nDum;

                    cTime = string.Format("{0}:{1}:{2}", aTime[0], aTime[1], nDum);
                }
            }

            this.SetDateTime(cDate + " " + cTime, dTicks);
        }

        /// <summary>
        /// Sets the day and time of the measurement
        /// </summary>
        /// <param name="cDateTime">The day and time of the measurement</param>
        /// <param name="DecimalSeconds">The decimal seconds.</param>
        internal virtual void SetDateTime(string cDateTime, double DecimalSeconds = 0.0)
        {
            // Date and time order follow the current thread culture, so the same file can parse
            // differently on other systems.
            IFormatProvider ifo = Thread.CurrentThread.CurrentCulture;

            // On parse failure the creation-time values set in the constructor are kept.
            if (DateTime.TryParse(cDateTime, ifo, DateTimeStyles.AssumeLocal, out DateTime dt) == true)
            {
                int nTimeZone = TimeZoneInfo.Local.BaseUtcOffset.Hours;

                dt = dt.AddHours(-nTimeZone);

                this.Year = dt.Year;
                this.nYearDay = dt.DayOfYear;
                // Adds the fraction split off the seconds field, since the parsed DateTime holds
                // whole seconds only.
                this.dTimeOfDay = dt.TimeOfDay.TotalSeconds + DecimalSeconds;
            }
        }
    }
}
