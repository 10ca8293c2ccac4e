using Perception.CommonApi.APIWrapper.Interfaces;
using System;
using System.Windows.Forms;
using System.Globalization;
using Perception.Win32;



namespace Perception.Driver.CommonAPI
{
    public static class CommonHelper
    {
        /// <summary>
        /// The NTP Reference Time start value
        /// </summary>
        private static DateTime s_dtNtp = new DateTime(1980, 01, 01, 00, 00, 00, 00, new GregorianCalendar(), DateTimeKind.Utc);

        /// <summary>
        /// DOESNT MATTER WHAT IT IS JUST WHAT WE DECIDE TO USE TO MATCH OTHER APIS
        /// </summary>
        private static DateTime s_dtRelativeTimeReference =
            new DateTime(year: 2000, month: 1, day: 1, hour: 0, minute: 0, second: 0, millisecond: 0, calendar: new GregorianCalendar(), kind: DateTimeKind.Utc);

        /// <summary>
        /// Converts the provided time (in seconds) to DateTime by offesting from DateTime(2000, 1, 1, 0, 0, 0, 0, new GregorianCalendar(), DateTimeKind.Utc)
        /// </summary>
        /// <param name="relativeTime"></param>
        /// <returns></returns>
        public static DateTime ConvertTimeInSecondsSince2000ToDateTime(double relativeTime)
        {
            // relativeTime is seconds from midnight UTC on 1 Jan 2000, so 86400.0 gives 2 Jan
            // 2000. A negative value moves back before 2000, and AddSeconds throws if the result
            // leaves the DateTime range.
            return s_dtRelativeTimeReference.AddSeconds(relativeTime);
        }

        /// <summary>
        /// Converts the given YYYYDDD double time value into .NET DateTime type.
        /// </summary>
        /// <param name="Year">The four-digit year.</param>
        /// <param name="Day">The day in the year (1. - 365.).</param>
        /// <param name="Time">The double form of 64-day timestamp.</param>
        /// <returns>The converted DateTime.</returns>
        public static DateTime GetDateTimeFromYearDayTime(int Year, int Day, double Time)
        {
            int nMonth;
            int nDayInMonth;
            // Day is split against the real month lengths of Year, so day 60 gives 29 Feb in a
            // leap year and 1 Mar otherwise. A Day past the end of the year runs the month past
            // 12, and DaysInMonth then throws.
            parseDayInYear(Year, Day, out nMonth, out nDayInMonth);

            int nHour;
            int nMinute;
            int nSecond;
            int nMilliSecond;
            // Only the time of day is taken from Time, so any whole days in it are dropped and
            // never carry into the date.
            ParseDoubleTime(Time, out nHour, out nMinute, out nSecond, out nMilliSecond);

            // The result is always tagged UTC, whatever zone the stored value was written in.
            return new DateTime(Year, nMonth, nDayInMonth, nHour, nMinute, nSecond, nMilliSecond, DateTimeKind.Utc);
        }

        /// <summary>
        /// Converts the given .NET DateTime type back to YYYYDDD double time value.
        /// </summary>
        /// <param name="dateTime">The .NET DateTime.</param>
        /// <param name="Year">The four-digit year.</param>
        /// <param name="Day">The day in the year (1. - 365.).</param>
        /// <param name="Time">The double form of 64-day timestamp.</param>
        public static void GetYearDayTimeFromDateTime(DateTime dateTime, ref int Year, ref int Day, ref double Time)
        {
            Year = dateTime.Year;
            Day = dateTime.DayOfYear;
            // ToOADate counts days from 30 Dec 1899, with the time of day as the fraction. Casting
            // to long drops the whole days, so 18:00 leaves 0.75.
            Time = dateTime.ToOADate();
            Time = Time - (long)Time; //need to uncount the days
        }

        /// <summary>
        /// Provides an XLS style name as a string based on a provided number
        /// For example, given 27, this should return AA
        /// </summary>
        /// <param name="nIndex"></param>
        /// <returns></returns>
        public static string GetNameFromNumber(int nIndex)
        {
            string strResult = string.Empty;
            // Only one leading letter is ever produced, so the result is right for 1 to 702 (A to
            // ZZ). Each multiple of 26 is kept in the last letter: 26 gives Z, 52 gives AZ and 27
            // gives AA. Zero or less yields '@' or a character below it.
            int nTimes = (nIndex - 1) / 26;
            if (nTimes > 0)
                strResult = char.ConvertFromUtf32(64 + nTimes);
            int nRemainder = nIndex - (nTimes * 26);
            strResult += char.ConvertFromUtf32(64 + nRemainder);
            return strResult;
        }

        #region Helper functions

        /// <summary>
        /// This method parses the given day in the year into month and day in month.
        /// </summary>
        private static void parseDayInYear(int Year, int Day, out int nMonth, out int nDayInMonth)
        {
            nMonth = 1;
            nDayInMonth = 0;
            int nLocalDay = Day;
            // A Day of zero or less never enters the loop, so it comes back as day-in-month 0 in
            // January, and the DateTime constructor then rejects it.
            while (nLocalDay > DateTime.DaysInMonth(Year, nMonth))
            {
                nLocalDay -= DateTime.DaysInMonth(Year, nMonth);
                nMonth++;
            }
            nDayInMonth = nLocalDay;
        }

        /// <summary>
        /// This method parses the given double time into hours, minutes and seconds.
        /// </summary>
        private static void ParseDoubleTime(double Time, out int nHour, out int nMinute, out int nSecond, out int nMilliSecond)
        {
            // FromOADate reads the fraction as a time of day after the OA base date. A fractional
            // part of 0.5 gives 12:00:00.000, and the millisecond is whatever FromOADate rounds
            // to.
            DateTime time = DateTime.FromOADate(Time);
            nHour = time.Hour;
            nMinute = time.Minute;
            nSecond = time.Second;
            nMilliSecond = time.Millisecond;
        }
        #endregion
    }
}
