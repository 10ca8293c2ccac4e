/*
 * Opens a UFF file and loads every dataset type 58 in it into memory. UFF58HeaderReader parses
 * each header through this reader, then the data block that follows is read into a YHeader buffer
 * along with its extremes. Records are read with ReadLine on the BinaryReader's characters, so
 * text and binary data share one stream. XHeader holds the abscissa settings and date and is
 * overwritten by each dataset, so the last dataset's values remain. Waveform later copies slices
 * out of the buffers without touching the file.
 */
namespace Perception.Recording.Loader.UFF58
{
   /// <summary>
   /// Holds one dataset's ordinate: name and units from record 9, a StartTime copied from the
   /// abscissa start, and the decoded samples with their extremes.
   /// </summary>
   internal class YHeader
   {
      public string Name;
      public string YUnits;
      public double StartTime;
      public double Maximum;
      public double Minimum;
      public double ScaleFactor;
      public double[] aDataBuffer;
   }
   public class UFF58Reader : System.IO.BinaryReader
   {
      #region Private
      private XHeader m_XHeader;
      private System.Collections.Generic.List<YHeader> m_YHeaders;
      private string m_Filename;
      private UFF58HeaderReader m_UFF58hdr;
      /// <summary>
      /// Becomes non-null once ReadData has run; it only marks that loading happened.
      /// </summary>
      private object m_oData;
      #endregion
      #region Public
      #endregion
      #region Internal/Hidden
      /// <summary>
      /// The file is opened read-only with shared reads and loaded completely here, so a
      /// constructed reader already holds all samples.
      /// </summary>
      internal UFF58Reader(string path) : base(System.IO.File.Open(path, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
      {
         m_Filename = path;
         ReadData();
      }
      internal XHeader XHeader
      {
         get { return m_XHeader; }
      }
      internal System.Collections.Generic.List<YHeader> YHeaders
      {
         get { return m_YHeaders; }
      }
      public string Filename
      {
         get { return m_Filename; }
         set { m_Filename = value; }
      }
      /// <summary>
      /// Reads up to a carriage return, consuming a following line feed, or up to the end of the
      /// stream. A bare line feed is kept in the text, so callers trim. At most 1000 characters are
      /// returned.
      /// </summary>
      internal string ReadLine()
      {
         string s = "";
         int nCnt = 0;
         while (BaseStream.Position < BaseStream.Length)
         {
            char ch = ReadChar();
            nCnt++;
            if (nCnt > 1000)
            {
               break;
            }
            if (ch == '\r')
            {
               if (PeekChar() == '\n')
               {
                  ch = ReadChar();
               }
               break;
            }
            s += ch;
         }
         return s;
      }
      internal void GoToBeginOfFile()
      {
         BaseStream.Position = 0;
      }
      /// <summary>
      /// Runs only once, because m_oData is set before loading and later calls return at once. Each
      /// pass pairs a parsed header with its data block. A failed header, including one at the end
      /// of the file, stops the loop.
      /// </summary>
      public void ReadData()
      {
         if (m_oData != null)
         {
            return;
         }

         m_oData = 1;
         m_XHeader = new XHeader();
         m_YHeaders = new System.Collections.Generic.List<YHeader>();
         m_UFF58hdr = new UFF58HeaderReader(this);

         while (m_UFF58hdr.ReadHeader())
         {
            m_XHeader.SampleCount = m_UFF58hdr.SampleCount;
            m_XHeader.X0 = m_UFF58hdr.X0;
            m_XHeader.XStep = m_UFF58hdr.XStep;
            m_XHeader.XUnits = m_UFF58hdr.XUnits;
            m_XHeader.Name = m_UFF58hdr.XAxisName;
            // A dataset with an empty title keeps the previous comment.
            if (!string.IsNullOrEmpty(m_UFF58hdr.Title))
            {
               m_XHeader.RecordingComment = m_UFF58hdr.Title;
            }
            m_XHeader.Year = m_UFF58hdr.Year;
            m_XHeader.nYearDay = m_UFF58hdr.nYearDay;
            m_XHeader.dTimeOfDay = m_UFF58hdr.dTimeOfDay;
            YHeader y = new YHeader();
            y.Name = m_UFF58hdr.YAxisName;
            y.YUnits = m_UFF58hdr.YUnits;
            y.StartTime = m_XHeader.X0;
            m_YHeaders.Add(y);
            ReadSampleDataBlock(m_YHeaders.Count - 1);
         }
      }
      /// <summary>
      /// ASCII blocks hold fixed-width fields, six of 13 characters per line for single precision
      /// or four of 20 for double precision, and end at a line reading "    -1". Binary blocks hold
      /// SampleCount little-endian floats or doubles, followed by two lines that are skipped.
      /// </summary>
      private void ReadSampleDataBlock(int nYIndex)
      {
         YHeader yHeader = m_YHeaders[nYIndex];
         yHeader.aDataBuffer = new double[m_XHeader.SampleCount];
         int nIndex = 0;
         string cValue;
         double value;
         int nCountPerLine = 6;
         int nFieldWidth = 13;

         if (!m_UFF58hdr.bSinglePrecision)
         {
            nCountPerLine = 4;
            nFieldWidth = 20;
         }

         // These start values let the first sample set both extremes; with no samples they stay at
         // these limits.
         double dMaximum = double.MinValue;
         double dMinimum = double.MaxValue;

         if (m_UFF58hdr.bASCII)
         {
            string currentLine = ReadLine();
            while (currentLine.TrimEnd(null) != "    -1")
            {
               for (int i = 0; i < nCountPerLine; i++)
               {
                  // Filling stops at SampleCount. An empty or non-numeric field ends the current
                  // line early, and reading goes on with the next line.
                  if (nIndex >= m_XHeader.SampleCount)
                  {
                     break;
                  }
                  cValue = currentLine.Substring(i * nFieldWidth, nFieldWidth);
                  cValue = cValue.Trim();
                  if (string.IsNullOrEmpty(cValue))
                  {
                     break;
                  }
                  value = m_UFF58hdr.GetDoubleValue(cValue);
                  if (double.IsNaN(value))
                  {
                     break;
                  }
                  yHeader.aDataBuffer[nIndex++] = value;
                  if (value > dMaximum)
                  {
                     dMaximum = value;
                  }
                  if (value < dMinimum)
                  {
                     dMinimum = value;
                  }
                  if (nIndex >= m_XHeader.SampleCount)
                  {
                     break;
                  }
               }
               currentLine = ReadLine();
               // At the end of the stream, ReadLine keeps returning an empty string, so this stops
               // the loop when no end marker is found.
               if (BaseStream.Position >= BaseStream.Length && currentLine.Length == 0)
               {
                  break;
               }
            }
         }
         else
         {
            if (m_UFF58hdr.bSinglePrecision)
            {
               for (int i = 0; i < m_XHeader.SampleCount; i++)
               {
                  value = ReadSingle();
                  if (double.IsNaN(value))
                  {
                     break;
                  }
                  yHeader.aDataBuffer[nIndex++] = value;

                  if (value > dMaximum)
                  {
                     dMaximum = value;
                  }
                  if (value < dMinimum)
                  {
                     dMinimum = value;
                  }
               }
            }
            else
            {
               for (int i = 0; i < m_XHeader.SampleCount; i++)
               {
                  value = ReadDouble();
                  if (double.IsNaN(value))
                  {
                     break;
                  }
                  yHeader.aDataBuffer[nIndex++] = value;

                  if (value > dMaximum)
                  {
                     dMaximum = value;
                  }
                  if (value < dMinimum)
                  {
                     dMinimum = value;
                  }
               }
            }
            // Skips two lines after the binary values before the next header is read.
            ReadLine();
            string currentLine = ReadLine();
         }
         yHeader.Maximum = dMaximum;
         yHeader.Minimum = dMinimum;
      }
      /// <summary>
      /// nChannelID indexes YHeaders in load order. Data receives a new double[] copy, so callers
      /// cannot change the stored buffers.
      /// </summary>
      public void Waveform(int nChannelID, int FirstSample, int ResultCount, out object Data)
      {
         Data = null;
         if (m_oData == null)
         {
            GoToBeginOfFile();
            ReadData();
            if (m_oData == null)
            {
               return;
            }
         }
         // FirstSample is 1-based, so the count is clipped at the channel's own sample count less
         // FirstSample + 1; e.g. 100 samples from 98 give at most 3.
         double[] aBuf = m_YHeaders[nChannelID].aDataBuffer;
         if (ResultCount > (aBuf.Length - FirstSample + 1))
         {
            ResultCount = aBuf.Length - FirstSample + 1;
         }
         double[] ab = new double[ResultCount];

         for (int i = 0; i < ResultCount; i++)
         {
            ab[i] = aBuf[FirstSample + i - 1];
         }
         Data = ab;
      }
      #endregion
   }
}
