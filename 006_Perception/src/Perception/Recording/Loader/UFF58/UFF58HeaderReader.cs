/*
 * Parses the text header of one UFF dataset type 58, record by record, into public fields that the
 * reader copies after each successful call. Records 7 to 9 are read at fixed column positions.
 * Numbers are parsed in the current culture once their decimal separator has been normalised. The
 * recording time starts as the file's creation time and is replaced only if record 3 yields a date
 * and time that parse. Each ReadHeader call leaves the stream at the first line of sample data, so
 * calls must alternate with reading that data block.
 */
namespace Perception.Recording.Loader.UFF58
{
   public class UFF58HeaderReader
   {
      #region Private
      private UFF58Reader m_UFF58Re;
      #endregion
      #region Public
      public string Title;
      public string YUnits;
      public string XUnits;
      public string XAxisName;
      public string YAxisName;
      public double X0;
      public double XStep;
      public int SampleCount;
      /// <summary>
      /// Only evenly spaced data is accepted; ParseRecord7 rejects the header otherwise.
      /// </summary>
      public bool bEvenSpacing;
      /// <summary>
      /// These defaults hold until a header sets them: bSinglePrecision comes from record 7 and
      /// bASCII from the dataset type line.
      /// </summary>
      public bool bSinglePrecision = true;
      public bool bASCII = true;
      public int Year;        // Year of data
      public int nYearDay;      // Day in year (1-366)
      public double dTimeOfDay;    // Time of day (seconds)
      #endregion
      #region Internal
      /// <summary>
      /// Seeds the date fields from the file's creation time, so they have a value when record 3
      /// cannot be parsed. Subtracting the whole-hour part of the local standard UTC offset turns
      /// local time into UTC; for example, 14:00 at UTC+2 becomes 12:00.
      /// </summary>
      public UFF58HeaderReader(UFF58Reader aReader)
      {
         m_UFF58Re = aReader;
         System.DateTime time = System.IO.File.GetCreationTime(m_UFF58Re.Filename);
         int nTimeZone = System.TimeZoneInfo.Local.BaseUtcOffset.Hours;
         time = time.AddHours(-nTimeZone);
         Year = time.Year;
         nYearDay = time.DayOfYear;
         dTimeOfDay = time.TimeOfDay.TotalMilliseconds / 1000.0; // total milliseconds -> seconds
      }
      /// <summary>
      /// Returns false, which ends the reader's loop, when the stream is at its end, the delimiter
      /// line is not "-1", the type is not 58, or record 7 is rejected. True means that records 1
      /// to 11 were consumed.
      /// </summary>
      public bool ReadHeader()
      {
         string s = m_UFF58Re.ReadLine();
         if (string.IsNullOrEmpty(s))
         {
            return false;
         }
         if (s.Trim() != "-1")
         {
            return false;
         }
         s = m_UFF58Re.ReadLine();
         s = s.Trim();
         if (!s.StartsWith("58", System.StringComparison.CurrentCultureIgnoreCase))
         {
            return false;
         }
         // Only a lowercase "58b" marks binary sample data; anything else starting with "58" is
         // read as ASCII.
         if (s.StartsWith("58b"))
         {
            bASCII = false;
         }
         s = m_UFF58Re.ReadLine();
         Title = s.Trim();
         s = m_UFF58Re.ReadLine();
         // Record 2 is appended to the title unless it is "NONE".
         if (s.Trim() != "NONE")
         {
            Title += "-" + s.Trim();
         }
         s = m_UFF58Re.ReadLine();
         // Record 3: the first two space-separated pieces are taken as date and time. With fewer
         // pieces, the creation time stays.
         System.String[] strSplit = s.Split(new char[] { ' ' });
         if (strSplit.Length > 1)
         {
            SetDateTime(strSplit[0], strSplit[1]);
         }
         // Record 4
         s = m_UFF58Re.ReadLine();
         // Record 5
         s = m_UFF58Re.ReadLine();
         // Record 6
         s = m_UFF58Re.ReadLine();
         //Record 7
         s = m_UFF58Re.ReadLine();
         if (!ParseRecord7(s))
         {
            return false;
         }

         //Record 8
         s = m_UFF58Re.ReadLine();
         ParseRecord8(s);
         //Record 9
         s = m_UFF58Re.ReadLine();
         ParseRecord9(s);
         // Record 10
         s = m_UFF58Re.ReadLine();
         // Record 11
         s = m_UFF58Re.ReadLine();

         return true;
      }
      /// <summary>
      /// Splits off the fractional seconds before parsing, because they are added back separately.
      /// For example, "12:30:15.25" is parsed as "12:30:15" and 0.25 is kept. If the seconds piece
      /// does not parse, the time text is passed on unchanged with no fraction.
      /// </summary>
      internal virtual void SetDateTime(string cDate, string cTime)
      {
         double DecimalSeconds = 0;
         cTime = cTime.Trim();
         System.String[] parts = cTime.Split(new char[] { ':' });
         if (parts.Length > 2)
         {
            double value = 0;
            if (double.TryParse(CommaDotReplacement(parts[2]), out value))
            {
               int iSeconds = (int)System.Math.Floor(value);
               DecimalSeconds = value - iSeconds;
               cTime = System.String.Format("{0}:{1}:{2}", parts[0], parts[1], iSeconds);
            }
         }
         SetDateTime(cDate + " " + cTime, DecimalSeconds);
      }
      internal void SetDateTime(string cDateTime, double DecimalSeconds = 0)
      {
         System.IFormatProvider Prov = System.Threading.Thread.CurrentThread.CurrentCulture;
         System.DateTime dateTime;
         // The text is parsed in the current culture as local time, and the same whole-hour offset
         // as in the constructor converts it to UTC. If parsing fails, the previous date fields
         // stay.
         if (System.DateTime.TryParse(cDateTime, Prov, System.Globalization.DateTimeStyles.AssumeLocal, out dateTime))
         {
            int nTimeZone = System.TimeZoneInfo.Local.BaseUtcOffset.Hours;
            dateTime = dateTime.AddHours(-nTimeZone);
            Year = dateTime.Year;
            nYearDay = dateTime.DayOfYear;
            dTimeOfDay = dateTime.TimeOfDay.TotalSeconds + DecimalSeconds;
         }
      }
      //Record 7
      private bool ParseRecord7(string cRecord7)
      {
         // Record 7 is fixed-width: columns 0-9 hold the precision code, 10-19 the sample count,
         // 20-29 the spacing flag, 30-42 the first abscissa and 43-55 the abscissa step. Code 2
         // means single precision and code 4 double precision; any other code rejects the header.
         string cPrecision = cRecord7.Substring(0, 10);
         cPrecision = cPrecision.Trim();
         if (cPrecision == "2")
         {
            bSinglePrecision = true;
         }
         else if (cPrecision == "4")
         {
            bSinglePrecision = false;
         }
         else
         {
            return false;
         }

         if (!int.TryParse(cRecord7.Substring(10, 10).Trim(), out SampleCount))
         {
            return false;
         }
         // Every sample takes at least one byte of the remaining file
         long nRemainingBytes = m_UFF58Re.BaseStream.Length - m_UFF58Re.BaseStream.Position;
         if (SampleCount < 0 || SampleCount > nRemainingBytes)
         {
            return false;
         }

         string cEvenSpacing = cRecord7.Substring(20, 10);
         cEvenSpacing = cEvenSpacing.Trim();
         bEvenSpacing = (cEvenSpacing == "1");
         if (!bEvenSpacing)
         {
            return false;
         }

         string cX0 = cRecord7.Substring(30, 13);
         X0 = GetDoubleValue(cX0);
         if (double.IsNaN(X0))
         {
            return false;
         }

         string cXStep = cRecord7.Substring(43, 13);
         XStep = GetDoubleValue(cXStep);
         if (double.IsNaN(XStep))
         {
            return false;
         }

         return true;
      }
      /// <summary>
      /// Returns NaN instead of throwing when the text is not a number; callers test for NaN to
      /// stop.
      /// </summary>
      internal double GetDoubleValue(string cStr)
      {
         cStr = CommaDotReplacement(cStr);
         double value;
         if (!double.TryParse(cStr, out value))
         {
            return double.NaN;
         }
         return value;
      }
      /// <summary>
      /// Rewrites either separator to the current culture's decimal separator so that both forms
      /// parse. Under a comma culture "1.5" becomes "1,5"; otherwise "1,5" becomes "1.5".
      /// </summary>
      private string CommaDotReplacement(string cStr)
      {
         cStr = cStr.Trim();
         if (System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
         {
            cStr = cStr.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
         }
         else
         {
            cStr = cStr.Replace(",", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
         }
         return cStr;
      }
      //Record 8
      private void ParseRecord8(string cRecord8)
      {
         // In record 8, columns 26-45 hold the abscissa name and column 47 onward its units.
         // "NONE" falls back to "Time" and "s".
         XAxisName = cRecord8.Substring(26, 20);
         XAxisName = XAxisName.Trim();
         if (XAxisName == "NONE")
         {
            XAxisName = "Time";
         }

         XUnits = cRecord8.Substring(47);
         XUnits = XUnits.Trim();
         if (XUnits == "NONE")
         {
            XUnits = "s";
         }
      }
      //Record 9
      private void ParseRecord9(string cRecord9)
      {
         // Record 9 uses the same columns for the ordinate. "NONE" gives the name "Ch1" and empty
         // units.
         YAxisName = cRecord9.Substring(26, 20);
         YAxisName = YAxisName.Trim();
         if (YAxisName == "NONE")
         {
            YAxisName = "Ch1";
         }

         YUnits = cRecord9.Substring(47);
         YUnits = YUnits.Trim();
         if (YUnits == "NONE")
         {
            YUnits = "";
         }
      }
      #endregion
   }
}
