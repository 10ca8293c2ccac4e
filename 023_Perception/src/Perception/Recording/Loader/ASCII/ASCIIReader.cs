/*
 * Reads a delimited text recording into memory and returns one channel's samples on request. The
 * constructor first checks the file's opening lines to pick a format, which fixes the separator
 * and the number of header lines before the data. A format-specific header reader then parses the
 * header, and its channel names, units, scale factors, start value and step are copied into an
 * XHeader and one YHeader per channel. ReadData loads every data row, parses each channel's column
 * and stores the values with a per-channel range. Waveform slices that cached array.
 */
using Perception.Core.Diagnostics;
using System;
using System.Collections.Generic;
using System.IO;

namespace Perception.Recording.Loader.ASCII
{
    /// <summary>
    /// The file formats GetAsciiFiletype can detect; fiDataNoHeader means numeric rows start on the
    /// first line.
    /// </summary>
    public enum AsciiFiletype { fiPerception, fiTDG12, fiTDG5, fiTDG, fiCatman, fiDataNoHeader }

    /// <summary>
    /// Derives from StreamReader, so the header readers (each constructed with this instance) and
    /// ReadData share one stream and one position.
    /// </summary>
    public class ASCIIReader : StreamReader
    {
        /// <summary>
        /// Default separator. GetAsciiFiletype may replace it, and after ReadHeader it takes the
        /// header reader's value, which is then used to split every header list and data row.
        /// </summary>
        private char m_Separator = ';';
        /// <summary>
        /// Number of lines skipped before the data in ReadData. The constructor sets it per format,
        /// and for catman takes it from the header reader.
        /// </summary>
        private int m_NumberOfHeaderLines = 8;
        private ASCIIHeaderReaderBase m_ASCIIhdr;
        private XHeader m_XHeader;
        private List<YHeader> m_YHeaders;
        private string m_Filename;
        /// <summary>
        /// Cached samples: a double[] for one channel, otherwise a double[sample, channel]. It
        /// stays null until ReadData runs.
        /// </summary>
        private object m_oData;

        internal int NumberOfHeaderLines { get { return m_NumberOfHeaderLines; } }
        internal ASCIIHeaderReaderBase ASCIIhdr { get { return m_ASCIIhdr; } }
        internal XHeader XHeader { get { return m_XHeader; } }
        internal List<YHeader> YHeaders { get { return m_YHeaders; } }
        private AsciiFiletype m_AsciiFiletype;

        internal ASCIIReader(string path) : base(path)
        {
            m_Filename = path;
            // Detection must run before any header reader exists, because it sets the separator
            // each reader is given.
            m_AsciiFiletype = GetAsciiFiletype();
            switch (m_AsciiFiletype)
            {
                case AsciiFiletype.fiPerception:
                    m_ASCIIhdr = new ASCIIHeaderReaderPerception(this);
                    m_ASCIIhdr.cSeparator = m_Separator;
                    m_NumberOfHeaderLines = 8;
                    break;
                case AsciiFiletype.fiDataNoHeader:
                    m_ASCIIhdr = new ASCIIHeaderReaderPerception(this);
                    m_ASCIIhdr.cSeparator = m_Separator;
                    m_NumberOfHeaderLines = 0;
                    break;
                case AsciiFiletype.fiTDG12:
                    m_ASCIIhdr = new ASCIIHeaderReaderTDG(this);
                    m_ASCIIhdr.cSeparator = m_Separator;
                    m_NumberOfHeaderLines = 12;
                    break;
                case AsciiFiletype.fiTDG5:
                    m_ASCIIhdr = new ASCIIHeaderReaderTDG(this);
                    m_ASCIIhdr.cSeparator = m_Separator;
                    m_NumberOfHeaderLines = 5;
                    break;
                case AsciiFiletype.fiTDG:
                    m_ASCIIhdr = new ASCIIHeaderReaderTDG(this);
                    m_ASCIIhdr.cSeparator = m_Separator;
                    m_NumberOfHeaderLines = 4;
                    break;
                case AsciiFiletype.fiCatman:
                    m_ASCIIhdr = new ASCIIHeaderReaderCatman(this);
                    m_ASCIIhdr.cSeparator = m_Separator;
                    // Catman's header line count is unknown until its header is parsed, so it is
                    // filled in after ReadHeader below.
                    break;
                default:
                    break;
            }

            if (m_ASCIIhdr == null)
                return;

            m_ASCIIhdr.ReadHeader();
            // Takes the separator the header reader settled on, so later splitting in
            // getStringValue, getDoubleValue and ReadData agrees with the header.
            m_Separator = m_ASCIIhdr.cSeparator;
            if (m_AsciiFiletype == AsciiFiletype.fiCatman)
                m_NumberOfHeaderLines = m_ASCIIhdr.nNumberOfHeaderLines;

            m_XHeader = new XHeader();
            // With no channel names the constructor stops here: XHeader stays mostly default,
            // m_YHeaders stays null and no data is loaded.
            if (m_ASCIIhdr.aChannelNames.Length < 1)
                return;
                   
            m_XHeader.ChannelCount = m_ASCIIhdr.aChannelNames.Length;
            m_XHeader.X0 = m_ASCIIhdr.X0;
            m_XHeader.XStep = m_ASCIIhdr.XStep;

            m_XHeader.Name = m_ASCIIhdr.XAxisName;
            m_XHeader.RecordingComment = m_ASCIIhdr.Title;
            m_XHeader.XUnits = m_ASCIIhdr.XUnits;
            m_XHeader.SampleCount = m_ASCIIhdr.nNumberOfSamples;

            m_XHeader.Year = m_ASCIIhdr.Year;
            m_XHeader.nYearDay = m_ASCIIhdr.nYearDay;
            m_XHeader.dTimeOfDay = m_ASCIIhdr.dTimeOfDay;

            m_YHeaders = new List<YHeader>();
            for (int nChannel = 0; nChannel < m_XHeader.ChannelCount; nChannel++)
            {
                YHeader yHeader = new YHeader();
                yHeader.Name = m_ASCIIhdr.aChannelNames[nChannel];
                // Units come from a separator-delimited list. For catman the list position is the
                // channel's mapped column minus one, otherwise it is the channel index itself. A
                // missing entry gives an empty string.
                yHeader.YUnits = getStringValue(m_ASCIIhdr.YUnits, m_AsciiFiletype == AsciiFiletype.fiCatman ? ((ASCIIHeaderReaderCatman)m_ASCIIhdr).GetIndex(nChannel + 1) - 1 : nChannel);
                yHeader.StartTime = m_XHeader.X0;
                // With no scale-factor list, raw values are used unchanged (factor 1.0).
                if (string.IsNullOrEmpty(m_ASCIIhdr.YScaleFactors))
                {
                    yHeader.ScaleFactor = 1.0;
                }
                else
                {
                    yHeader.ScaleFactor = getDoubleValue(m_ASCIIhdr.YScaleFactors, nChannel);
                }
                m_YHeaders.Add(yHeader);
            }

            // Loads the data right away; later calls to ReadData return at once because m_oData is
            // then set.
            ReadData();
        }

        private AsciiFiletype GetAsciiFiletype()
        {
            // The buffer must be discarded before seeking: StreamReader has already read ahead, so
            // seeking the stream alone would leave stale characters to be returned.
            base.DiscardBufferedData();
            BaseStream.Seek(0, SeekOrigin.Begin);
            string str1 = base.ReadLine();
            string str2 = base.ReadLine();
            try
            {
                // ReadLine returns null at end of file, so a file shorter than two lines throws
                // here, as does an empty second line at str2[0]. The catch then falls back to the
                // Perception format.
                str1 = str1.Trim(new char[] { ' ' });
                str2 = str2.Trim(new char[] { ' ' });
                // TDG variants are recognised by a first line of exactly "12" or "5", and the
                // first character of the second line becomes the separator. These checks are
                // case-sensitive, because upper-casing happens only afterwards.
                if (str1 == "12")
                {
                    m_Separator = str2[0];
                    return AsciiFiletype.fiTDG12;
                }
                else if (str1 == "5")
                {
                    m_Separator = str2[0];
                    return AsciiFiletype.fiTDG5;
                }
                else if (str1.StartsWith("TDG Version"))
                {
                    m_Separator = '\t';
                    return AsciiFiletype.fiTDG;
                }

                str1 = str1.ToUpper();
                if (str1.Contains("CATMAN"))
                {
                    m_Separator = '\t';
                    return AsciiFiletype.fiCatman;
                }

                // A file counts as header-less only if its first two lines and the next ten are
                // all non-empty and numeric. For example, a file with eight numeric lines reaches
                // a null line inside the loop and is treated as Perception.
                if (IsNumericLine(str1) && IsNumericLine(str2))
                {
                    bool bNumeric = true;
                    for (int i = 0; i < 10; i++)
                    {
                        string str4 = base.ReadLine();
                        if (string.IsNullOrEmpty(str4))
                        {
                            bNumeric = false;
                            break;
                        }
                        if (!IsNumericLine(str4))
                        {
                            bNumeric = false;
                            break;
                        }
                    }
                    if (bNumeric)
                        return AsciiFiletype.fiDataNoHeader;
                }



                // perception
                return AsciiFiletype.fiPerception;
            }
            catch (Exception exception)
            {
                // Any failure during detection is logged and the Perception layout is assumed.
                DiagnosticsLogger.ReportException(exception);
                return AsciiFiletype.fiPerception;
            }
            finally
            {
                // Runs on every exit path, so the constructor and the header reader always start
                // from the beginning of the file.
                base.DiscardBufferedData();
                base.BaseStream.Seek(0, SeekOrigin.Begin);
            }
        }

        /// <summary>
        /// Accepts a line made only of digits, signs, '.' or ',', 'E' or 'e', tabs, semicolons and
        /// line breaks; an empty string passes because no character fails. So "1,5;-2E3" is
        /// numeric, but "1.5 2.0" is not, because spaces are rejected.
        /// </summary>
        internal static bool IsNumericLine(string str)
        {
            for (int i = 0; i < str.Length; i++)
            {
                if ((((((str[i] != '.') && (str[i] != ',')) &&
                    (str[i] != '\t')) && ((str[i] != '-') && (str[i] != '+'))) &&
                    ((((str[i] != ';') && (str[i] != '\r')) && (str[i] != '\n')) &&
                    (str[i] != 'E'))) && (str[i] != 'e'))
                {
                    if ((str[i] < '0') || (str[i] > '9'))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Splits cStr on the current separator and parses the field at nIndex after
        /// CommaDotReplacement. Empty input, an index past the last field or an unparsable field
        /// all give NaN; for example, "0;1;2" with ';' and index 2 gives 2.
        /// </summary>
        private double getDoubleValue(string cStr, int nIndex)
        {
            if (string.IsNullOrEmpty(cStr))
                return double.NaN;

            string[] cArray = cStr.Split(m_Separator);
            if (cArray == null)
                return double.NaN;

            if (nIndex >= cArray.Length)
                return double.NaN;

            double dValue;
            if (double.TryParse(ASCIIHeaderReaderBase.CommaDotReplacement(cArray[nIndex]), out dValue))
                return dValue;

            return double.NaN;
        }

        /// <summary>
        /// Does the same field lookup as getDoubleValue but returns the raw text, with an empty
        /// string where that method gives NaN.
        /// </summary>
        private string getStringValue(string cStr, int nIndex)
        {
            if (string.IsNullOrEmpty(cStr))
                return string.Empty;

            string[] cArray = cStr.Split(m_Separator);
            if (cArray == null)
                return string.Empty;

            if (nIndex >= cArray.Length)
                return string.Empty;

            return cArray[nIndex];
        }

        /// <summary>
        /// Loads all data rows once. The early return makes the repeated calls from the
        /// constructor, InitData and Waveform cheap.
        /// </summary>
        public void ReadData()
        {
            if (m_oData != null)
                return;

            base.DiscardBufferedData();
            base.BaseStream.Seek(0, SeekOrigin.Begin);

            // Header lines are skipped by count, not by content, so NumberOfHeaderLines must match
            // the format exactly.
            for (int i = 0; i < m_NumberOfHeaderLines; i++)
                base.ReadLine();

            List<string> strLines = new List<string>();
            long nLineNo = 0;
            string cLine;
            while ((cLine = base.ReadLine()) != null)
            {
                strLines.Add(cLine);
                nLineNo++;

                // A positive sample count from the header caps how many rows are read; zero or
                // less reads to end of file.
                if (m_XHeader.SampleCount > 0)
                    if (nLineNo >= m_XHeader.SampleCount)
                        break;
            }
            // SampleCount is replaced by the number of rows actually read. For example, a header
            // promising 1000 samples over 800 rows leaves 800.
            m_XHeader.SampleCount = strLines.Count;

            // Comparisons with NaN are false, so unparsable fields never move the range. If every
            // value is NaN, the bounds stay at MinValue and MaxValue.
            double dMaximum = double.MinValue;
            double dMinimum = double.MaxValue;

            // One channel is stored flat as double[]; Waveform uses the same Count test to decide
            // which shape to cast m_oData to.
            if (m_YHeaders.Count == 1)
            {
                double[] dData = new double[m_XHeader.SampleCount];
                for (int nIndex = 0; nIndex < m_XHeader.SampleCount; nIndex++)
                {
                    // Column 0 holds the x value, so channel data starts at column 1; catman maps the
                    // channel to its column.
                    dData[nIndex] = getDoubleValue(strLines[nIndex], m_AsciiFiletype == AsciiFiletype.fiCatman ? ((ASCIIHeaderReaderCatman)m_ASCIIhdr).GetIndex(1) : 1) * m_YHeaders[0].ScaleFactor;
                    if (dData[nIndex] > dMaximum) dMaximum = dData[nIndex];
                    if (dData[nIndex] < dMinimum) dMinimum = dData[nIndex];
                }

                m_oData = dData;
                setYHeadersMaxMin(0, dMaximum, dMinimum);
            }
            else
            {
                double[] dMaximums = new double[m_YHeaders.Count];
                double[] dMinimums = new double[m_YHeaders.Count];
                for (int nChannel = 0; nChannel < m_YHeaders.Count; nChannel++)
                {
                    dMaximums[nChannel] = double.MinValue;
                    dMinimums[nChannel] = double.MaxValue;
                }

                // The first index is the sample and the second is the channel.
                double[,] dData = new double[m_XHeader.SampleCount, m_YHeaders.Count];
                for (int nIndex = 0; nIndex < m_XHeader.SampleCount; nIndex++)
                {
                    for (int nChannel = 0; nChannel < m_YHeaders.Count; nChannel++)
                    {
                        // Catman maps channel n (1-based) to its column through GetIndex. Other
                        // formats use column n, because column 0 holds the x value.
                        if (m_AsciiFiletype == AsciiFiletype.fiCatman)
                        {
                            var catmanReader = m_ASCIIhdr as ASCIIHeaderReaderCatman;
                            int index = catmanReader.GetIndex(nChannel + 1);
                            dData[nIndex, nChannel] = getDoubleValue(strLines[nIndex], index) * m_YHeaders[nChannel].ScaleFactor;
                        }
                        else
                        {
                            dData[nIndex, nChannel] = getDoubleValue(strLines[nIndex], nChannel + 1) * m_YHeaders[nChannel].ScaleFactor;
                        }

                        if (dData[nIndex, nChannel] > dMaximums[nChannel]) dMaximums[nChannel] = dData[nIndex, nChannel];
                        if (dData[nIndex, nChannel] < dMinimums[nChannel]) dMinimums[nChannel] = dData[nIndex, nChannel];
                    }
                }

                m_oData = dData;
                for (int nChannel = 0; nChannel < m_YHeaders.Count; nChannel++)
                    setYHeadersMaxMin(nChannel, dMaximums[nChannel], dMinimums[nChannel]);
            }
        }

        /// <summary>
        /// Replaces the channel's header with a new struct holding its name, units, start time and
        /// range. Assigning it back into the list is required, because indexing a List of structs
        /// yields a copy.
        /// </summary>
        private void setYHeadersMaxMin(int nIndex, double dMaxVal, double dMinVal)
        {
            YHeader yHeader = new YHeader();
            yHeader.Name = m_YHeaders[nIndex].Name;
            yHeader.YUnits = m_YHeaders[nIndex].YUnits;
            yHeader.StartTime = m_YHeaders[nIndex].StartTime;
            // A flat signal gets a margin of 10% of its magnitude, so 5.0 becomes the range 4.5 to
            // 5.5; a constant zero stays 0 to 0.
            if (dMaxVal == dMinVal)
            {
                dMaxVal += 0.1 * Math.Abs(dMaxVal);
                dMinVal -= 0.1 * Math.Abs(dMinVal);
            }

            yHeader.Maximum = dMaxVal;
            yHeader.Minimum = dMinVal;
            m_YHeaders[nIndex] = yHeader;
        }

        public string Filename
        {
            get { return m_Filename; }
            set { m_Filename = value; }
        }

        /// <summary>
        /// FirstSample is 1-based, and ResultCount is cut to the samples left. For example, with
        /// 100 samples, FirstSample 91 and ResultCount 20 give the ten values for samples 91 to
        /// 100. Data stays null if nothing could be loaded.
        /// </summary>
        public void Waveform(int nChannelID, int FirstSample, int ResultCount, out object Data)
        {
            Data = null;
            if (m_oData == null)
            {
                ReadData();
                if (m_oData == null) return;
            }

            int nAvailableSamples = m_XHeader.SampleCount - FirstSample + 1;
            if (ResultCount > nAvailableSamples)
                ResultCount = nAvailableSamples;

            double[] dResult = new double[ResultCount];
            if (m_YHeaders.Count == 1)
            {
                // With one channel, nChannelID is ignored.
                double[] dData = m_oData as double[];
                for (int i = 0; i < ResultCount; i++)
                    dResult[i] = dData[FirstSample + i - 1];
                Data = dResult;
            }
            else
            {
                double[,] dData = m_oData as double[,];
                for (int i = 0; i < ResultCount; i++)
                    dResult[i] = dData[FirstSample + i - 1, nChannelID];
                Data = dResult;
            }
        }
    }
}
