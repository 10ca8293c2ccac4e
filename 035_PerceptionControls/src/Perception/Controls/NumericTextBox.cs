namespace Perception.Controls
{
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using System.Media;
    using System.Windows.Forms;

    /// <summary>
    /// A text box for a number. Typing is limited to what can make a number of the allowed form
    /// (sign only when AllowNegative, at most MaxWholeDigits digits before and MaxDecimalPlaces
    /// after the decimal separator, group separators when DigitsInGroup is set, Prefix in front).
    /// On validation an empty box or a value outside RangeMin..RangeMax is reported as the
    /// options say: a beep, an error icon with ErrorMessage beside the box, or a message box.
    /// </summary>
    public class NumericTextBox : TextBox
    {
        private readonly ErrorProvider m_ErrorProvider = new ErrorProvider();
        private string m_Prefix = string.Empty;
        private bool m_Formatting;

        public NumericTextBox()
        {
            m_ErrorProvider.BlinkStyle = ErrorBlinkStyle.NeverBlink;
            MaxWholeDigits = 9;
            MaxDecimalPlaces = 4;
            RangeMin = double.MinValue;
            RangeMax = double.MaxValue;
            ErrorMessage = string.Empty;
        }

        public bool AllowNegative { get; set; } = true;
        public int MaxWholeDigits { get; set; }
        public int MaxDecimalPlaces { get; set; }

        /// <summary>
        /// Digits in a group of the whole part (0: no grouping); group separators are accepted
        /// and written only when set.
        /// </summary>
        public int DigitsInGroup { get; set; }

        public double RangeMin { get; set; }
        public double RangeMax { get; set; }
        public string ErrorMessage { get; set; }
        public bool BeepIfEmpty { get; set; }
        public bool BeepIfInvalide { get; set; }
        public bool ShowIconIfEmpty { get; set; }
        public bool ShowIconIfInvalide { get; set; }
        public bool ShowMessageIfEmpty { get; set; }
        public bool ShowMessageIfInvalide { get; set; }

        /// <summary>
        /// Further option bits as the form designer stored them; kept with the control.
        /// </summary>
        [DefaultValue(0)]
        public int Flags { get; set; }

        /// <summary>
        /// Text that stands in front of the number (e.g. a currency sign); it is not part of the
        /// number and cannot be deleted.
        /// </summary>
        public string Prefix
        {
            get { return m_Prefix; }
            set
            {
                string old = m_Prefix;
                m_Prefix = value ?? string.Empty;
                string number = Text.StartsWith(old, StringComparison.Ordinal) ? Text.Substring(old.Length) : Text;
                Text = m_Prefix + number;
            }
        }

        /// <summary>
        /// The number shown, or null while the box is empty or holds no valid number.
        /// </summary>
        private double? NumericValue
        {
            get
            {
                string number = NumberText;
                if (number.Length == 0)
                    return null;
                NumberFormatInfo format = CultureInfo.CurrentCulture.NumberFormat;
                NumberStyles styles = NumberStyles.AllowDecimalPoint | (AllowNegative ? NumberStyles.AllowLeadingSign : 0) | (DigitsInGroup > 0 ? NumberStyles.AllowThousands : 0);
                if (!double.TryParse(number, styles, format, out double value))
                    return null;
                return value;
            }
        }

        /// <summary>
        /// True when the box holds a number within RangeMin..RangeMax.
        /// </summary>
        private bool IsValid
        {
            get
            {
                double? value = NumericValue;
                return value.HasValue && value.Value >= RangeMin && value.Value <= RangeMax;
            }
        }

        private string NumberText
        {
            get
            {
                string text = Text.Trim();
                if (m_Prefix.Length > 0 && text.StartsWith(m_Prefix, StringComparison.Ordinal))
                    text = text.Substring(m_Prefix.Length).Trim();
                return text;
            }
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            if (e.Handled || char.IsControl(e.KeyChar))
                return;

            int start = Math.Max(SelectionStart, m_Prefix.Length);
            int length = Math.Max(0, SelectionStart + SelectionLength - start);
            string candidate = Text.Substring(0, start) + e.KeyChar + Text.Substring(start + length);
            if (!IsAcceptablePartialNumber(candidate))
            {
                e.Handled = true;
                if (BeepIfInvalide)
                    SystemSounds.Beep.Play();
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            if (!m_Formatting && m_Prefix.Length > 0 && !Text.StartsWith(m_Prefix, StringComparison.Ordinal))
            {
                m_Formatting = true;
                try
                {
                    int caret = SelectionStart;
                    Text = m_Prefix + Text;
                    SelectionStart = caret + m_Prefix.Length;
                }
                finally
                {
                    m_Formatting = false;
                }
            }
            if (IsValid)
                m_ErrorProvider.SetError(this, string.Empty);
            base.OnTextChanged(e);
        }

        protected override void OnValidating(CancelEventArgs e)
        {
            base.OnValidating(e);
            bool empty = NumberText.Length == 0;
            if (!empty && IsValid)
            {
                m_ErrorProvider.SetError(this, string.Empty);
                return;
            }
            bool beep = empty ? BeepIfEmpty : BeepIfInvalide;
            bool icon = empty ? ShowIconIfEmpty : ShowIconIfInvalide;
            bool message = empty ? ShowMessageIfEmpty : ShowMessageIfInvalide;
            string text = string.IsNullOrEmpty(ErrorMessage) ? string.Format(CultureInfo.CurrentCulture, "{0} .. {1}", RangeMin, RangeMax) : ErrorMessage;
            if (beep)
                SystemSounds.Beep.Play();
            m_ErrorProvider.SetError(this, icon ? text : string.Empty);
            if (message)
                MessageBox.Show(FindForm(), text, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                m_ErrorProvider.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Whether the text can still become a number of the allowed form as the user types on.
        /// </summary>
        private bool IsAcceptablePartialNumber(string text)
        {
            if (m_Prefix.Length > 0)
            {
                if (!text.StartsWith(m_Prefix, StringComparison.Ordinal))
                    return false;
                text = text.Substring(m_Prefix.Length);
            }
            NumberFormatInfo format = CultureInfo.CurrentCulture.NumberFormat;
            if (text.StartsWith(format.NegativeSign, StringComparison.Ordinal))
            {
                if (!AllowNegative)
                    return false;
                text = text.Substring(format.NegativeSign.Length);
            }
            string[] parts = text.Split(new[] { format.NumberDecimalSeparator }, StringSplitOptions.None);
            if (parts.Length > 2 || (parts.Length == 2 && MaxDecimalPlaces <= 0))
                return false;
            string whole = parts[0];
            if (DigitsInGroup > 0)
                whole = whole.Replace(format.NumberGroupSeparator, string.Empty);
            if (whole.Length > MaxWholeDigits || !IsDigits(whole))
                return false;
            return parts.Length == 1 || (parts[1].Length <= MaxDecimalPlaces && IsDigits(parts[1]));
        }

        private static bool IsDigits(string text)
        {
            foreach (char c in text)
            {
                if (c < '0' || c > '9')
                    return false;
            }
            return true;
        }
    }
}
