/*
 * Lets the user enter a from-to temperature range in two spin boxes, shown in Celsius, Fahrenheit
 * or Kelvin. The allowed bounds are kept in Celsius and converted into the current unit when
 * SetEntryLimits applies them. Changing TemperatureUnits runs UpdateUI, which lifts the bounds,
 * converts both entered values from the previous unit to the new one, and applies the bounds
 * again. Every value change reruns UpdateUI and raises onValueChanged; with MarkMissingInformation
 * on, the label turns red while from exceeds to. Static helpers convert between the three units.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Perception.Sheets.MU
{
    public partial class TemperatureControl: UserControl
    {
        #region" Properties "

        public event EventHandler onValueChanged;

        [System.ComponentModel.Description("Determines the ToolTip shown when the mouse hovers over this usercontrol")]
        [System.ComponentModel.Category("Custom")]
        public string ToolTip
        {
            // Setting applies to this control and to each child present now; children added later
            // are not covered.
            get { return _toolTip.GetToolTip(this); }
            set
            {
                _toolTip.SetToolTip(this, value);
                // And also for all the controls placed on the UserControl
                foreach (Control c in Controls) { _toolTip.SetToolTip(c, value); }
            }
        }

        /// <summary>
        /// The default matches the label text the designer sets.
        /// </summary>
        [System.ComponentModel.DefaultValue("Ambient")]
        [System.ComponentModel.Description("The label text")]
        [System.ComponentModel.Category("Custom")]
        public string LabelEntry
        {
            get { return lblTemperatureLabel.Text; }
            set { lblTemperatureLabel.Text = value; }
        }
        #endregion
    
        /// <summary>
        /// Setting this recolours the label at once instead of waiting for the next value change.
        /// </summary>
        [Category("Custom")]
        [Description("Mark the missing information")]
        [DefaultValue(false)]
        public bool MarkMissingInformation
        {
            get { return _markMissingInformation; }
            set
            {
                _markMissingInformation = value;
                CheckFromSmalerTo();
            }
        }


        [Category("Custom")]
        [Description("The fore ground color of the label text")]
        public Color TemperatureForeColor
        {
            get { return lblTemperatureLabel.ForeColor; }
            set { lblTemperatureLabel.ForeColor = value; }
        }

        [Category("Custom")]
        [Description("The used temperature units")]
        [DefaultValue(TemperatureUnits.Celsius)]
        public TemperatureUnits TemperatureUnits
        {
            get { return _temperatureUnits; }
            set
            {
                // Returning early on an unchanged unit means _prevTemperatureUnits records only
                // real changes, so UpdateUI converts the entered values only then.
                if (_temperatureUnits == value) { return; }
                _prevTemperatureUnits = _temperatureUnits;
                _temperatureUnits = value;
                UpdateUI();
            }
        }

        [Category("Custom")]
        [Description("The used from temperature in Kelvin")]
        public double TemperatureFromK
        {
            // Example: 68 under Fahrenheit gives F2K(68) = 273.15 + 36 * 5 / 9 = 293.15 K.
            get { return T2K((double)nupTempFrom.Value, _temperatureUnits); }
        }

        /// <summary>
        /// Converts Celsius input into the current unit before writing the boxes; example: 20 and
        /// 30 °C under Fahrenheit become 68 and 86. Each result must lie within the boxes' current
        /// Minimum and Maximum, or the NumericUpDown Value setter throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public void SetTemperaturesCelsius(double tCelciusFrom, double tCelciusTo)
        {
            switch (_temperatureUnits)
            {
                case TemperatureUnits.Fahrenheit:
                    TemperatureFrom = C2F(tCelciusFrom);
                    TemperatureTo = C2F(tCelciusTo);
                    break;
                case TemperatureUnits.Celsius:
                    TemperatureFrom = tCelciusFrom;
                    TemperatureTo = tCelciusTo;
                    break;
                case TemperatureUnits.Kelvin:
                    TemperatureFrom = C2K(tCelciusFrom);
                    TemperatureTo = C2K(tCelciusTo);
                    break;
              
                // Any unit not listed is treated as Celsius.
                default:
                    TemperatureFrom = tCelciusFrom;
                    TemperatureTo = tCelciusTo;
                    break;
            }
        }

        /// <summary>
        /// Reverses SetTemperaturesCelsius; example: 293.15 and 303.15 under Kelvin return 20 and
        /// 30.
        /// </summary>
        public void GetTemperaturesCelsius(out double tCelciusFrom, out double tCelciusTo)
        {
            switch (_temperatureUnits)
            {
                case TemperatureUnits.Fahrenheit:
                   tCelciusFrom = F2C(TemperatureFrom);
                    tCelciusTo = F2C(TemperatureTo);
                    break;
                case TemperatureUnits.Celsius:
                   tCelciusFrom = TemperatureFrom;
                    tCelciusTo = TemperatureTo;
                    break;
                case TemperatureUnits.Kelvin:
                    tCelciusFrom = K2C(TemperatureFrom);
                    tCelciusTo = K2C(TemperatureTo);
                    break;

                default:
                   tCelciusFrom = TemperatureFrom;
                    tCelciusTo = TemperatureTo;
                    break;
            }
        }
        [Category("Custom")]
        [Description("The used from temperature in used units")]
        public double TemperatureFrom
        {
            get { return (double) nupTempFrom.Value; }
            // The double is cast to decimal and must fall inside the current Minimum and Maximum;
            // assigning the value the box already holds raises no ValueChanged.
            set { nupTempFrom.Value = (decimal)value; }
        }

        [Category("Custom")]
        [Description("The used to temperature in used units")]
        public double TemperatureTo
        {
            get { return (double) nupTempTo.Value; }
            set { nupTempTo.Value = (decimal) value; }
        }
        [Category("Custom")]
        [Description("The used to temperature in Kelvin")]
        public double TemperatureToK
        {
            get { return T2K((double)nupTempTo.Value, _temperatureUnits); }
        }

        /// <summary>
        /// Bounds are stored in Celsius so a unit change leaves them fixed. They reach the entry
        /// boxes only when SetEntryLimits runs, in the constructor, on a unit change or when a bound is set.
        /// </summary>
        [Category("Custom")]
        [Description("The minimum allowable temperature in selected units")]
        public double MinimumTemperaturValue
        {
            // Example: under Fahrenheit, setting 32 stores 0 and gives the boxes a minimum of 32;
            // reading converts the stored 0 back to 32.
            get { return C2T(_minimumTemperaturValue, _temperatureUnits);}
            set { _minimumTemperaturValue = T2C(value, _temperatureUnits); SetEntryLimits(); } // Saved Celsius
        }

        [Category("Custom")]
        [Description("The maximum allowable temperature in selected units")]
        public double MaximumTemperatureValue
        {
            // The default 200 °C reads as 392 under Fahrenheit and 473.15 under Kelvin.
            get { return C2T(_maximumTemperatureValue, _temperatureUnits); }
            set { _maximumTemperatureValue = T2C(value, _temperatureUnits); SetEntryLimits(); } // Save Celsius
        }


        #region" Fields "

        private ToolTip _toolTip = new ToolTip();
        private TemperatureUnits _temperatureUnits = TemperatureUnits.Celsius;
        /// <summary>
        /// The unit the box values were last expressed in; it differs from _temperatureUnits only
        /// between the unit setter and UpdateEntryValues.
        /// </summary>
        private TemperatureUnits _prevTemperatureUnits = TemperatureUnits.Celsius;
        /// <summary>
        /// Default bounds in Celsius, from absolute zero up to 200.
        /// </summary>
        private double _minimumTemperaturValue = -273.15;
        private double _maximumTemperatureValue = 200;
        private bool _markMissingInformation;
        /// <summary>
        /// Set while UpdateUI runs, so ValueChanged events caused by its own writes to the boxes do
        /// not start a nested UpdateUI.
        /// </summary>
        private bool _busyUpdating = false;
        #endregion

        #region" Construction / Disposing "

        public TemperatureControl()
        {
            InitializeComponent();
            // Replaces the designer bounds of the boxes with the Celsius defaults; the designer
            // values 20 and 30 lie inside them.
            SetEntryLimits();
            Disposed += OnDisposed;
        }

        /// <summary>
        /// Clears subscribers and disposes the tooltip, which was created outside the components
        /// container.
        /// </summary>
        private void OnDisposed(object sender, EventArgs e)
        {
            onValueChanged = null;
            _toolTip?.Dispose();
            _toolTip = null;
        }

        #endregion

        #region" Public Entities "

        /// <summary>
        /// Returns true if the information entered is valid
        /// </summary>
        public bool IsValidEntry
        {
            get
            {
                // Equal from and to values count as valid; only a reversed range fails.
                if (nupTempTo.Value < nupTempFrom.Value)
                {
                    return false;
                }

                return true;
            }
        }

        public void Clear()
        {
            nupTempFrom.Text = "";
            nupTempTo.Text = "";
        }

        #endregion

        #region" Conversion Entities "

        public static double F2C(double value)
        {
            // Example: 212 °F gives (212 - 32) * 5 / 9 = 100 °C; value is a double, so no integer
            // division occurs.
            return (value - 32)*5/9;
        }

        public static double F2K(double value)
        {
            return 273.15 + (value - 32)*5/9.0;
        }

        public static double C2F(double value)
        {
            return value*9/5.0 + 32;
        }

        public static double C2K(double value)
        {
            return value + 273.15;
        }

        public static double K2C(double value)
        {
            return value - 273.15;
        }

        public static double K2F(double value)
        {
            // Example: 373.15 K gives 100 * 9 / 5 + 32 = 212 °F.
            return (value - 273.15) * 9 / 5.0 + 32;
        }

        /// <summary>
        /// Celsius and any unlisted unit reach the default branch and come back unchanged.
        /// </summary>
        public double C2T(double temperature, TemperatureUnits temperatureUnits)
        {
            switch (temperatureUnits)
            {
                case TemperatureUnits.Fahrenheit:
                    { return C2F(temperature); }
                case TemperatureUnits.Kelvin:
                    { return C2K(temperature); }
                default:
                    {
                        return temperature;
                    }
            }
        }
        /// <summary>
        /// Kelvin reaches the default branch and comes back unchanged.
        /// </summary>
        public static double T2K(double temperature, TemperatureUnits temperatureUnits)
        {
            switch (temperatureUnits)
            {
                case TemperatureUnits.Fahrenheit:
                    { return F2K(temperature); }

                case TemperatureUnits.Celsius:
                    { return C2K(temperature); }

                default:
                    {
                        return temperature;
                    }
            }
        }

        /// <summary>
        /// Celsius reaches the default branch and comes back unchanged.
        /// </summary>
        public static double T2C(double temperature, TemperatureUnits temperatureUnits)
        {
            switch (temperatureUnits)
            {
                case TemperatureUnits.Fahrenheit:
                    return F2C(temperature);

                case TemperatureUnits.Kelvin:
                    return K2C(temperature);

                default:
                    return temperature;
            }
        }

        #endregion

        #region" Private / Protected "

        private void UpdateUI()
        {
            if (_busyUpdating) { return; }

            try
            {
                _busyUpdating = true;

                // The unit label is refreshed on every call, even when only a value changed.
                ShowUnits(_temperatureUnits);

                if (_prevTemperatureUnits != _temperatureUnits)
                {
                    // Order matters: the old bounds are still in the previous unit and are lifted
                    // first, or a converted value could fall outside them. For example, 20 °C
                    // becomes 293.15 K against a maximum still at 200, and the Value setter would
                    // throw. SetEntryLimits then applies the bounds in the new unit.
                    RemoveEntryLimits();
                    UpdateEntryValues();
                    SetEntryLimits();
                }
                // Runs on each call so the label colour follows every value change.
                CheckFromSmalerTo();
            }
            finally { _busyUpdating = false; }
        }

        private void SetEntryLimits()
        {
            double nMax = _maximumTemperatureValue;
            double nMin = _minimumTemperaturValue;

            // Celsius matches no case and keeps the stored values; example: Fahrenheit turns 200
            // and -273.15 into 392 and -459.67.
            switch (_temperatureUnits)
            {
                case TemperatureUnits.Fahrenheit:
                    {
                        nMax = C2F(nMax);
                        nMin = C2F(nMin);
                        break;
                    }
                case TemperatureUnits.Kelvin:
                    {
                        nMax = C2K(nMax);
                        nMin = C2K(nMin);
                        break;
                    }
            }
            //Entry boxes
            nupTempFrom.Maximum = (decimal)nMax;
            nupTempTo.Maximum = (decimal)nMax;
            nupTempFrom.Minimum = (decimal)nMin;
            nupTempTo.Minimum = (decimal)nMin;
        }
        /// <summary>
        /// Widens both boxes to the full decimal range so the unit conversion in UpdateEntryValues
        /// is not held back by bounds in the old unit.
        /// </summary>
        private void RemoveEntryLimits()
        {
            //Entry boxes
            nupTempFrom.Maximum = decimal.MaxValue;
            nupTempTo.Maximum = decimal.MaxValue;
            nupTempFrom.Minimum = decimal.MinValue;
            nupTempTo.Minimum = decimal.MinValue;
        }

        private void CheckFromSmalerTo()
        {
            // Red only when marking is on and from exceeds to; every other case resets to
            // ControlText, which overwrites any colour set through TemperatureForeColor.
            if (_markMissingInformation)
            {
                if (nupTempFrom.Value > nupTempTo.Value)
                { lblTemperatureLabel.ForeColor = Color.Red; }
                else
                { lblTemperatureLabel.ForeColor = SystemColors.ControlText; }
            }
            else { lblTemperatureLabel.ForeColor = SystemColors.ControlText; }
        }

        /// <summary>
        /// Converts both boxes from _prevTemperatureUnits to _temperatureUnits; equal units match
        /// no inner branch and leave the values alone. Returns true when a conversion threw. The
        /// previous unit is updated either way, so the values are not converted a second time.
        /// </summary>
        private bool UpdateEntryValues()
        {
            bool bRet = false;
            try
            {
                // Both values are read before either box is written, so each conversion starts
                // from the value entered in the old unit.
                double nTempFromValue = (double)nupTempFrom.Value;
                double nTempToValue = (double)nupTempTo.Value;
                switch (_prevTemperatureUnits)
                {
                    case TemperatureUnits.Fahrenheit:
                        {
                            if (_temperatureUnits == TemperatureUnits.Celsius)
                            {
                                nupTempFrom.Value = (decimal)F2C(nTempFromValue);
                                nupTempTo.Value = (decimal)F2C(nTempToValue);
                            }
                            else if (_temperatureUnits == TemperatureUnits.Kelvin)
                            {
                                // Example: 68 °F becomes F2K(68) = 293.15 K.
                                nupTempFrom.Value = (decimal)F2K(nTempFromValue);
                                nupTempTo.Value = (decimal)F2K(nTempToValue);
                            }

                            break;
                        }
                    case TemperatureUnits.Celsius:
                        {
                            if (_temperatureUnits == TemperatureUnits.Fahrenheit)
                            {
                                nupTempFrom.Value = (decimal)C2F(nTempFromValue);
                                nupTempTo.Value = (decimal)C2F(nTempToValue);
                            }
                            else if (_temperatureUnits == TemperatureUnits.Kelvin)
                            {
                                nupTempFrom.Value = (decimal)C2K(nTempFromValue);
                                nupTempTo.Value = (decimal)C2K(nTempToValue);
                            }
                            break;
                        }
                    case TemperatureUnits.Kelvin:
                        {
                            if (_temperatureUnits == TemperatureUnits.Celsius)
                            {
                                nupTempFrom.Value = (decimal)K2C(nTempFromValue);
                                nupTempTo.Value = (decimal)K2C(nTempToValue);
                            }
                            else if (_temperatureUnits == TemperatureUnits.Fahrenheit)
                            {
                                nupTempFrom.Value = (decimal)K2F(nTempFromValue);
                                nupTempTo.Value = (decimal)K2F(nTempToValue);
                            }

                            break;
                        }
                    default:
                        { break; }
                }
            }
            catch
            {
                // Any exception, such as a value outside the box range, is swallowed and reported
                // only through the return value; a box written before it keeps its new value.
                bRet = true;
            }

            _prevTemperatureUnits = _temperatureUnits;
            return bRet;
        }

        private void ShowUnits(TemperatureUnits units)
        {
            lblUnits.Text = TemperaturUnits2String(units);
        }

        /// <summary>
        /// Units not listed fall back to the enum member's name.
        /// </summary>
        public static string TemperaturUnits2String(TemperatureUnits units)
        {
            switch (units)
            {
                case TemperatureUnits.Fahrenheit:
                { return "°F"; }

                case TemperatureUnits.Celsius:
                { return "°C"; }

                case TemperatureUnits.Kelvin:
                { return "K"; }

                default:
                { return units.ToString(); }
            }   
        }

        #endregion

        #region" Events "
        private void nupTempFrom_ValueChanged(object sender, EventArgs e)
        {
            // During a unit switch, UpdateUI returns early here because it is already running, but
            // the event below still fires for each box whose value the conversion changed.
            UpdateUI();
            if (onValueChanged != null) { onValueChanged(this, EventArgs.Empty); }
        }
        private void nupTempTo_ValueChanged(object sender, EventArgs e)
        {
            UpdateUI();
            if (onValueChanged != null) { onValueChanged(this, EventArgs.Empty); }
        }

        #endregion

    }
}
