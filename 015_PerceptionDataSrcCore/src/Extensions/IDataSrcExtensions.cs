/*
 * Extension helpers that read the current value of a data source and read or write named entries
 * in its property collection. Missing sources, missing properties and failed lookups become
 * neutral results (NaN, Transparent with false, an empty string) instead of exceptions. Every
 * property accessor goes through the private GetProperty, and only SetNumberFormatting asks it to
 * create a property that does not exist yet.
 */
using System;
using System.Drawing;
using Perception.Core.Diagnostics;
using RecordingInterface;

namespace Perception.DataSrc.Core.Extensions
{
    public static class IDataSrcExtensions
    {
        public static double GetDoubleValue(this IDataSrc src)
        {
            try
            {
                return src == null ? double.NaN : Convert.ToDouble(src?.Value);
            }
            catch
            {
                return double.NaN;
            }
        }

        private static IProperty GetProperty(IDataSrc DataSource, string PropertyName, bool create = false)
        {
            var properties = DataSource?.Properties;
            if (properties == null) return null;
            IProperty prop = null;

            // A lookup that throws is logged and treated as a missing property.
            try { prop = properties[PropertyName]; }
            catch (Exception e)
            {
                DiagnosticsLogger.ReportException(e);
            }

            // Only with create set is a missing property added, and AddProperty's out parameter
            // becomes the result.
            if (prop == null && create == true)
                properties.AddProperty(PropertyName, out prop);
            return prop;
        }

        public static bool GetPrimaryColor(this IDataSrc src, out Color result)
        {
            var prop = GetProperty(src, "PrimaryColor");
            result = Color.Transparent;
            if (prop != null)
            {
                // Convert the OLE color value
                int oleValue = Convert.ToInt32(prop.Value);
                result = System.Drawing.ColorTranslator.FromOle(oleValue);
                return true;
            }
            return false;
        }

        public static string GetNumberFormatting(this IDataSrc src)
        {
            return src.GetStringProperty("NumberFormatting");
        }
        public static string GetRecordingName(this IDataSrc src)
        {
            return src.GetStringProperty("RecordingFile");
        }

        public static bool SetNumberFormatting(this IDataSrc src, string formatting)
        {
            var prop = GetProperty(src, "NumberFormatting", true);
            if (prop != null)
            {
                string val = prop.Value?.ToString();
                // Returns true only when the stored text actually changes, so writing the same
                // formatting twice returns false the second time.
                if (val != formatting)
                {
                    prop.Value = formatting;
                    return true;
                }
            }
            return false;
        }

        public static string GetStringProperty(this IDataSrc src, string propertyName)
        {
            var prop = GetProperty(src, propertyName);
            string s = string.Empty;
            if (prop != null)
                s = prop.Value?.ToString();
            // The result is never null: both a missing property and a null value give an empty
            // string.
            if (s == null)
                s = string.Empty;
            return s;
        }
    }
}
