namespace Perception.Controls
{
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using System.Windows.Forms;

    /// <summary>
    /// A text box for a value in a unit, e.g. "2.5 kN·m": the number may carry an engineering
    /// prefix (m, k, M, G) and the unit text, which are taken off when it is read. Value is the
    /// number, NaN when the text holds none or (with UseClip) one outside Lowest..Highest;
    /// PossibleValue is then the nearest value the box would take.
    /// </summary>
    public class UnitsTextBox : TextBox
    {
        private static readonly string[] s_Prefixes = { "G", "M", "k", "", "m", "µ", "u" };
        private static readonly double[] s_Factors = { 1e9, 1e6, 1e3, 1, 1e-3, 1e-6, 1e-6 };

        private string m_Units = string.Empty;
        private double m_LastValid = double.NaN;

        public UnitsTextBox()
        {
            Highest = double.PositiveInfinity;
            Lowest = double.NegativeInfinity;
        }

        /// <summary>
        /// The unit shown after the number.
        /// </summary>
        [DefaultValue("")]
        public string Units
        {
            get { return m_Units; }
            set
            {
                double number = Parse(Text);
                m_Units = value ?? string.Empty;
                if (!double.IsNaN(number))
                    Value = number;
            }
        }

        public double Highest { get; set; }

        public double Lowest { get; set; }

        /// <summary>
        /// Values outside Lowest..Highest are refused (Value NaN) and clipped in PossibleValue.
        /// </summary>
        public bool UseClip { get; set; }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public double Value
        {
            get
            {
                double value = Parse(Text);
                if (UseClip && (value < Lowest || value > Highest))
                    return double.NaN;
                return value;
            }
            set
            {
                Text = double.IsNaN(value) ? string.Empty : Format(value);
            }
        }

        /// <summary>
        /// The value the text stands for, clipped into Lowest..Highest; the last valid value
        /// when the text holds no number.
        /// </summary>
        [Browsable(false)]
        public double PossibleValue
        {
            get
            {
                double value = Parse(Text);
                if (double.IsNaN(value))
                    value = double.IsNaN(m_LastValid) ? (double.IsInfinity(Lowest) ? 0.0 : Lowest) : m_LastValid;
                return Math.Min(Highest, Math.Max(Lowest, value));
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            double value = Value;
            if (!double.IsNaN(value))
                m_LastValid = value;
            base.OnTextChanged(e);
        }

        protected override void OnValidated(EventArgs e)
        {
            double value = Value;
            if (!double.IsNaN(value))
                Text = Format(value);
            base.OnValidated(e);
        }

        private string Format(double value)
        {
            int index = 3;
            double abs = Math.Abs(value);
            if (abs != 0)
            {
                for (int i = 0; i < 5; i++)
                {
                    if (abs >= s_Factors[i] * 0.999999)
                    {
                        index = i;
                        break;
                    }
                }
            }
            string number = (value / s_Factors[index]).ToString("G6", CultureInfo.CurrentCulture);
            string unit = (s_Prefixes[index] + m_Units).Trim();
            return unit.Length == 0 ? number : number + " " + unit;
        }

        private double Parse(string text)
        {
            string rest = (text ?? string.Empty).Trim();
            if (m_Units.Length > 0 && rest.EndsWith(m_Units, StringComparison.Ordinal))
                rest = rest.Substring(0, rest.Length - m_Units.Length).TrimEnd();
            double factor = 1;
            for (int i = 0; i < s_Prefixes.Length; i++)
            {
                if (s_Prefixes[i].Length > 0 && rest.EndsWith(s_Prefixes[i], StringComparison.Ordinal))
                {
                    rest = rest.Substring(0, rest.Length - s_Prefixes[i].Length).TrimEnd();
                    factor = s_Factors[i];
                    break;
                }
            }
            if (!double.TryParse(rest, NumberStyles.Float, CultureInfo.CurrentCulture, out double number))
                return double.NaN;
            return number * factor;
        }
    }
}
