namespace Perception.Common
{
    using System;
    using System.Globalization;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;
    using DataSrcManager;
    using RecordingInterface;

    /// <summary>
    /// Texts of messages and notifications may name data sources of the data pool as placeholders,
    /// %name%: ParseAndExpandText puts each source's current value (with its unit) in their place;
    /// a name the pool does not hold stays as written. GetPlaceHolder finds the placeholder at a text
    /// box's caret.
    /// </summary>
    public static class Parser
    {
        private static readonly Regex s_PlaceHolder = new Regex("%([^%\\r\\n]+)%", RegexOptions.Compiled);

        public static string ParseAndExpandText(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            PoolEntries pool = DataManagerWrapper.DataManager.PoolEntries;
            return s_PlaceHolder.Replace(text, match =>
            {
                string name = match.Groups[1].Value;
                if (!pool.EntryExists(name))
                {
                    return match.Value;
                }
                IDataSrc source = pool[name].DataSource;
                object value = source.Value;
                string formatted = value is IFormattable ? ((IFormattable)value).ToString(null, CultureInfo.CurrentCulture) : Convert.ToString(value, CultureInfo.CurrentCulture);
                return string.IsNullOrEmpty(source.YUnit) ? formatted : formatted + " " + source.YUnit;
            });
        }

        /// <summary>
        /// The placeholder (with its % signs) that holds the text box's caret and its start in the
        /// text; -1 and an empty placeHolder when the caret is in none.
        /// </summary>
        public static int GetPlaceHolder(TextBox textBox, ref string placeHolder)
        {
            placeHolder = string.Empty;
            if (textBox == null)
            {
                return -1;
            }
            int caret = textBox.SelectionStart;
            foreach (Match match in s_PlaceHolder.Matches(textBox.Text))
            {
                if (caret >= match.Index && caret <= match.Index + match.Length)
                {
                    placeHolder = match.Value;
                    return match.Index;
                }
            }
            return -1;
        }
    }
}
