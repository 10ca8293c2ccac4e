/*
 * Reads values out of text datasets made of "name;value[;value...]" rows, converts them to
 * strings, doubles, arrays and booleans, and formats numbers with SI prefixes for display.
 * GetStringValue is the base lookup. The typed getters build on it, and their numbers pass through
 * ConvertToDouble, which strips a trailing unit and maps comma or dot to the current culture's
 * decimal separator before FloatingPoint parses them. GetAllText uses the same lookup on the
 * "Type" row to accept a file's text before it is used as a dataset. MUVersionInfo is a lazily
 * created shared instance whose Version starts as Basic.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Perception.Core.Conversion;
using System.Text.RegularExpressions;
using Perception.Sheets.MU.Properties;

namespace Perception.Sheets.MU
{
    public class MUHelper
    {
        internal const double SQRT2 = 1.4142135623730951;
        /// <summary>
        /// Multiplying by this turns a parts-per-million figure into a plain fraction, e.g. 50 ppm
        /// * 1e-6 = 5e-5.
        /// </summary>
        internal const double PPM_FACTOR = 1e-6;
        internal const double PERCENTAGE = 100.0;

        internal static string TXT_ONLY_CARD
        {
            get { return Resources.IDS_OnlyCard; }
        }

        internal static string TXT_CARD_AND_PROBE
        {
            get { return Resources.IDS_CardAndProbe; }
        }

        internal static string TXT_CURRENT_METHODE
        {
            get { return Resources.IDS_CurrentMethod; }
        }

        internal static string TXT_CARD_AND_CT
        {
            get { return Resources.IDSCardAndCT; }
        }

        /// <summary>
        /// Maps each known calculation type to its localized label; any other enum value yields
        /// "-".
        /// </summary>
        public static string GetCalculationTypeAsString(CalculationType calculationType)
        {
            switch (calculationType)
            {
                case CalculationType.DC:
                    return Resources.IDS_DC;
                case CalculationType.AC:
                    return Resources.IDS_AC;
                case CalculationType.Mechanical:
                    return Resources.IDS_Mechanical;
                default:
                    return "-";
            }
        }

        /// <summary>
        /// Returns {unit, value with 2 decimals, value with maxDecimalDigitsDisplayed decimals},
        /// with the value scaled into 1..999 by a 10^6, 10^3, 10^-3 or 10^-6 step. W, Nm, V and A
        /// get a letter prefix (k, M, m, µ), and other units get an "e&lt;exponent&gt;" prefix. For
        /// example, 2500 with "W" gives {"kW", "2.50", "2.50000"}.
        /// </summary>
        public static string[] Round2Number(double originalNumber, string Unit, bool isValueMU, int maxDecimalDigitsDisplayed = 5  )
        {
            string[] result = new string[3];
            double roundNumberWithTwoPrecisionNumber = originalNumber;
            double roundNumberWithMaxPrecisiondNumber = originalNumber;
            // Only these four units get letter prefixes; any other unit is written as e.g. "e3Hz".
            bool isSIUnitIsPower = false;
            if (new string[] { "W", "Nm", "V", "A" }.Contains(Unit))
            {
                isSIUnitIsPower = true;
            }
            double bSIPrefix = 1;
            bool isWasNegative = false;
            // The sign is removed so that the magnitude thresholds below work on negative input;
            // it is put back after rounding, so MU ceilings round negative values away from zero.
            if (originalNumber < 0)
            {
                originalNumber = Math.Abs(originalNumber);
                isWasNegative = true;
            }
            // Percent and RPM values are never rescaled and keep their unit unchanged.
            if (Unit != "%" && Unit != "RPM")
            {
                if (originalNumber >= Math.Pow(10, 6))
                {
                    bSIPrefix = 6;
                    Unit = isSIUnitIsPower ? "M" + Unit : "e" + bSIPrefix.ToString() + Unit;
                }
                else if (originalNumber >= Math.Pow(10, 3))
                {
                    bSIPrefix = 3;
                    Unit = isSIUnitIsPower ? "k" + Unit : "e" + bSIPrefix.ToString() + Unit;
                }
                else if (originalNumber >= 1)
                {
                    bSIPrefix = 0;
                }
                else if (originalNumber >= Math.Pow(10, -3))
                {
                    bSIPrefix = -3;
                    Unit = isSIUnitIsPower ? "m" + Unit : "e" + bSIPrefix.ToString() + Unit;
                }
                else if (originalNumber == 0)
                {
                    bSIPrefix = 0;
                }
                else
                {
                    bSIPrefix = -6;
                    Unit = isSIUnitIsPower ? "µ" + Unit : "e" + bSIPrefix.ToString() + Unit;
                }
            }
            else
            {
                bSIPrefix = 0;
            }
            originalNumber = originalNumber / Math.Pow(10, bSIPrefix);
                    if (isValueMU)
                    {
                        // MU values are rounded up, so the shown figure is never below the
                        // computed one. The Round to 6 places first removes floating noise: 1.1 *
                        // 100 evaluates to 110.00000000000001, which Ceiling alone would turn into
                        // 1.11 instead of 1.10.
                        roundNumberWithTwoPrecisionNumber = Math.Ceiling(Math.Round(originalNumber * Math.Pow(10, 2), 6)) / Math.Pow(10, 2);
                        roundNumberWithMaxPrecisiondNumber = Math.Ceiling(Math.Round(originalNumber * Math.Pow(10, maxDecimalDigitsDisplayed), 6)) / Math.Pow(10, maxDecimalDigitsDisplayed);
                    }
                    else
                    {
                        // Math.Round defaults to round-half-to-even, so exact midpoints go to the
                        // even neighbour.
                        roundNumberWithTwoPrecisionNumber = Math.Round(originalNumber * Math.Pow(10, 2)) / Math.Pow(10, 2);
                        roundNumberWithMaxPrecisiondNumber = Math.Round(originalNumber * Math.Pow(10, maxDecimalDigitsDisplayed)) / Math.Pow(10, maxDecimalDigitsDisplayed);
                    }
            // Builds "0." followed by one zero per displayed digit, e.g. "0.00000" for 5, so
            // trailing zeros are kept in result[2].
            string format = "0.";
                for (int loop = 1; loop <= maxDecimalDigitsDisplayed; loop++)
                {
                    format += "0";
                }
            
                    if (isWasNegative)
                    {
                        roundNumberWithTwoPrecisionNumber = -roundNumberWithTwoPrecisionNumber;
                        roundNumberWithMaxPrecisiondNumber = -roundNumberWithMaxPrecisiondNumber;
                    }
                    result[0] = Unit;
                        // Both strings are formatted with the current culture, so the decimal
                        // separator follows the user's locale.
                        result[1] = roundNumberWithTwoPrecisionNumber.ToString("0.00");
                        result[2] = roundNumberWithMaxPrecisiondNumber.ToString(format);

            
            return result;
        }

        /// <summary>
        /// Returns NaN when the name is absent or its value is empty; otherwise the parsed number
        /// is multiplied by factor, e.g. a value of "5" with factor 1e-6 gives 5e-6.
        /// </summary>
        public static double GetDoubleValue(string variableName, string dataset, double factor = 1.0)
        {
            string strDblVal = GetStringValue(variableName, dataset);
            if (!string.IsNullOrEmpty(strDblVal))
            {
                return factor * ConvertToDouble(strDblVal);
            }
            else
            {
                return double.NaN;
            }
        }

        public static double[] GetDoubleValues(string variableName, string dataset, double factor = 1.0)
        {
            return GetDoubleValues(GetStringValue(variableName, dataset), factor);
        }

        /// <summary>
        /// Each ';'-separated part is parsed and scaled on its own. An empty part becomes NaN, and
        /// an empty or null input returns null rather than an empty array.
        /// </summary>
        public static double[] GetDoubleValues(string strDoubleValue, double factor = 1.0)
        {
            if (!string.IsNullOrEmpty(strDoubleValue))
            {
                var strValues = strDoubleValue.Split(';');
                if (strValues == null)
                {
                    return null;
                }
                List<double> valuesList = new List<double>();
                for (int i = 0; i < strValues.Length; i++)
                {
                    valuesList.Add(factor * ConvertToDouble(strValues[i]));
                }
                return valuesList.ToArray();
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Parses a value holding brace groups such as "{1;2};{3}" into one array per group: [1,2]
        /// and [3]. A "{}" group adds a null entry, because GetDoubleValues returns null for empty
        /// text.
        /// </summary>
        public static List<double[]> GetDoubleValuesList(string variableName, string dataset, double factor = 1.0)
        {
            List<double[]> valuesList = new List<double[]>();
            var strDoubleValue = GetStringValue(variableName, dataset);
            if (!string.IsNullOrEmpty(strDoubleValue))
            {
                int start = strDoubleValue.IndexOf('{', 0);
                while (start >= 0)
                {
                    int end = strDoubleValue.IndexOf('}', start);
                    var values = GetDoubleValues(strDoubleValue.Substring(start + 1, end - start - 1), factor);
                    valuesList.Add(values);
                    // The search resumes after the closing brace, so groups are read strictly left
                    // to right.
                    start = strDoubleValue.IndexOf('{', end);
                }
            }

            return valuesList;
        }

        /// <summary>
        /// Units are stripped before the separator swap. The Trim after RemoveUnits drops the space
        /// left in inputs like "12.5 V".
        /// </summary>
        static public double ConvertToDouble(string strValue)
        {
            if (string.IsNullOrEmpty(strValue))
            {
                return double.NaN;
            }

            strValue = RemoveUnits(strValue).Trim();

            strValue = CommaDotReplacement(strValue);
            return FloatingPoint.ConvertStringToDouble(strValue);
        }

        /// <summary>
        /// Under a culture whose decimal separator is ",", dots become commas; otherwise commas
        /// become the culture's separator. For example, "2.5" becomes "2,5" under a comma culture,
        /// and "2,5" becomes "2.5" under a dot culture.
        /// </summary>
        static public string CommaDotReplacement(string cStr)
        {
            cStr = cStr.Trim();

            if (CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
                cStr = cStr.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
            else
                cStr = cStr.Replace(",", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
            return cStr;
        }

        /// <summary>
        /// Removes at most one suffix: the first entry in array order that the text ends with,
        /// compared case-sensitively. For example, "1500RPM" becomes "1500" and "50Hz" becomes
        /// "50".
        /// </summary>
        private static string RemoveUnits(string strValue)
        {
            string[] units = { "A", "V", "RPM", "Hz", "Nm", "s" };
            strValue = strValue.Trim();
            for (int i = 0; i < units.Length; i++)
            {
                if (strValue.EndsWith(units[i]))
                {
                    return strValue.Substring(0, strValue.Length - units[i].Length);
                }
            }
            return strValue;
        }

        /// <summary>
        /// NaN becomes an empty string so that missing values show as blank cells instead of "NaN".
        /// </summary>
        public static string ConvertDouble2String(double value, int signif = 4, string units = "")
        {
            if (double.IsNaN(value))
            {
                return "";
            }
            return FloatingPoint.ConvertDoubleToStringTrimmed(value, signif, units);
        }

        /// <summary>
        /// Like GetDoubleValues but keeps text, stripping surrounding quotes from each element; it
        /// returns null when the name is absent.
        /// </summary>
        public static string[] GetStringValues(string variableName, string dataset)
        {
            var strValue = GetStringValue(variableName, dataset);
            if (!string.IsNullOrEmpty(strValue))
            {
                var strValues = strValue.Split(';');
                if (strValues == null)
                {
                    return null;
                }
                List<string> valuesList = new List<string>();
                for (int i = 0; i < strValues.Length; i++)
                {
                    valuesList.Add(RemoveQuotes(strValues[i]));
                }
                return valuesList.ToArray();
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Scans the dataset line by line and returns the first row whose first field equals the
        /// name, ignoring case. Blank lines and lines starting with "//" are skipped. For example,
        /// the row Current;"1.5";"2.0"; yields 1.5;2.0. A missing name yields an empty string,
        /// which callers cannot tell apart from an empty value.
        /// </summary>
        public static string GetStringValue(string variableName, string dataset)
        {
            string[] rows = Regex.Split(dataset, "\r\n|\r|\n");
            for (int i = 0; i < rows.Length; i++)
            {
                var row = rows[i].Trim();
                if (string.IsNullOrEmpty(row) || row.StartsWith("//"))
                {
                    continue;
                }
                // Without removing the trailing ';', Split would produce an empty last field, and
                // the rejoined value would end in ";", giving callers an extra NaN element.
                if (row.EndsWith(";"))
                {
                    row = row.Remove(row.Length - 1, 1);
                }
                var strValues = row.Split(';');
                // Rows with no ';' carry no value and are ignored.
                if (strValues.Length < 2)
                {
                    continue;
                }
                // The name field is not trimmed, so a row written as "Current ;1" does not match
                // "Current".
                if (strValues[0].Equals(variableName, StringComparison.OrdinalIgnoreCase))
                {
                    var strVal = RemoveQuotes(strValues[1]);
                    // Extra fields are rejoined with ';' after unquoting, which lets the array
                    // getters split them again.
                    if (strValues.Length > 2)
                    {
                        for (int k = 2; k < strValues.Length; k++)
                        {
                            strVal += ";" + RemoveQuotes(strValues[k]);
                        }
                    }
                    return strVal;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Quotes are removed only when the trimmed text both starts and ends with one, e.g.
        /// "\"abc\"" becomes abc.
        /// </summary>
        public static string RemoveQuotes(string strInputVal)
        {
            string newVal = strInputVal.Trim();
            if (newVal.StartsWith("\"") && newVal.EndsWith("\""))
            {
                newVal = newVal.Substring(1, newVal.Length - 2);
            }
            return newVal;
        }

        //Converts the string value to boolean.
        //Returns true for Yes, True and 1 for other values false is returned
        public static bool GetBooleanValue(string variableName, string dataset)
        {
            string strValue = GetStringValue(variableName, dataset);
            if (string.IsNullOrEmpty(strValue))
            {
                return false;
            }
            else if (strValue.Equals("Yes", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            else if (strValue.Equals("True", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            else if (strValue.Equals("1", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the whole file text only when the file is non-empty and its "Type" row matches
        /// inputType, ignoring case; msg is empty on success. Every failure returns an empty string
        /// and explains the reason in msg.
        /// </summary>
        public static string GetAllText(string inputType, string fileName, out string msg)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                msg = "File '" + fileName + "' does not exist";
                return string.Empty;
            }
            string allText = File.ReadAllText(fileName);
            if (string.IsNullOrEmpty(allText))
            {
                msg = "File '" + fileName + "' does is empty";
                return string.Empty;
            }
            var strType = GetStringValue("Type", allText);
            if (string.IsNullOrEmpty(strType))
            {
                msg = "File '" + fileName + "' has no type information";
                return string.Empty;
            }
            if (!strType.Equals(inputType, StringComparison.InvariantCultureIgnoreCase))
            {
                msg = "File '" + fileName + "' has incorrect information not related to '" + inputType + "'";
                return string.Empty;
            }
            msg = string.Empty;
            return allText;
        }

        /// <summary>
        /// Lists only *.txt files directly in the folder, without subfolders, as full paths. It
        /// returns null with a message when the folder is unset, missing or has no such files.
        /// </summary>
        public static string[] GetFileNames(string SelectedFolder, out string msg)
        {
            if (string.IsNullOrEmpty(SelectedFolder))
            {
                msg = "No folder selected";
                return null;
            }
            if (!Directory.Exists(SelectedFolder))
            {
                msg = "Folder '" + SelectedFolder + "' does not exist";
                return null;
            }

            DirectoryInfo selectedDirInfo = new DirectoryInfo(SelectedFolder);
            var fileInfoList = selectedDirInfo.GetFiles("*.txt");
            List<string> fileList = new List<string>();
            foreach (var fileInfo in fileInfoList)
            {
                fileList.Add(fileInfo.FullName);
            }
            if (fileList.Count < 1)
            {
                msg = "Folder '" + SelectedFolder + "' does not contain any file";
                return null;
            }
            msg = "";
            return fileList.ToArray();
        }

        /// <summary>
        /// Looks for the PDF in Sheets\MUSetup beside the running executable and reports the full
        /// searched path in msg when the file is absent.
        /// </summary>
        public static bool OpenSetupPDF(string pdfName, out string msg)
        {
            msg = string.Empty;
            string pdfPath = Path.Combine(Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "Sheets", "MUSetup"), pdfName);
            if (File.Exists(pdfPath))
            {
                return OpenPDF(pdfPath, out msg);
            }
            else
            {
                msg = "Can not find the file: " + Environment.NewLine + "'" + pdfPath + "'";
                return false;
            }
        }

        /// <summary>
        /// Process.Start with a file path hands the file to the application associated with its
        /// type. Any exception is turned into false plus a message instead of propagating.
        /// </summary>
        public static bool OpenPDF(string fileName, out string msg)
        {
            msg = string.Empty;
            try
            {
                Process.Start(fileName);
            }
            catch (Exception ex)
            {
                msg = "Can not open the file:" + Environment.NewLine + fileName + Environment.NewLine + ex.Message;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Root-sum-square of up to six components, with unused ones left at zero; for example,
        /// SQRT(3, 4) = 5.
        /// </summary>
        public static double SQRT(double x1, double x2 = 0, double x3 = 0, double x4 = 0, double x5 = 0, double x6 = 0)
        {
            return Math.Sqrt(x1 * x1 + x2 * x2 + x3 * x3 + x4 * x4 + x5 * x5 + x6 * x6);
        }
    }

    /// <summary>
    /// Holds the selected MU edition in one process-wide instance, reached through Instance.
    /// </summary>
    public class MUVersionInfo
    {
        /// <summary>
        /// volatile makes sure the unlocked null check in Instance sees a fully built object once
        /// another thread has assigned it.
        /// </summary>
        private static volatile MUVersionInfo m_Instance;
        private MUVersion _version;
        public MUVersion Version
        {
            get { return _version; }
            set { _version = value; }
        }

        private static object syncRoot = new object();

        /// <summary>
        /// Double-checked locking: the outer check avoids taking the lock after creation, and the
        /// inner check stops two threads that both saw null from creating two instances.
        /// </summary>
        public static MUVersionInfo Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    lock (syncRoot)
                    {
                        if (m_Instance == null)
                            m_Instance = new MUVersionInfo();
                    }
                }

                return m_Instance;
            }
        }

        private MUVersionInfo()
        {
            _version = MUVersion.Basic;
        }

        /// <summary>
        /// Window title for the current edition; any unlisted enum value falls back to the Basic
        /// title.
        /// </summary>
        public string VersionAsTitle
        {
            get
            {
                switch (_version)
                {
                    case MUVersion.Basic:
                        return "MU Estimation (Basic)";
                    case MUVersion.Advanced:
                        return "MU Estimation (Advanced)";
                    case MUVersion.Dynamic:
                        return "MU Estimation (Dynamic)";
                    default:
                        return "MU Estimation (Basic)";
                }
            }
        }
    }
}
