/*
 * Hosts one digital meter control and keeps it in step with a meter data source and with the
 * global preferences. The constructor creates the child meter, gives it fixed colors, then pushes
 * color, units, number format, display style and name from the data source into it. From then on,
 * events work in both directions. Data-source changes update the meter, and a changed decimal
 * position or unit on the meter is written back to the data source as a format string. Preference
 * and meter handlers are attached in the constructor and detached in OnDisposed, so each instance
 * must be disposed to leave the Preferences singleton's notifications.
 */
using DevExpress.XtraEditors.Controls;
using Perception.Common;
using Perception.Controls;
using Perception.Controls.DigitalMeter;
using Perception.Controls.Engine;
using Perception.Core;
using Perception.Core.ExtensionMethods;
using Perception.Core.Property;
using Perception.Core.TechnicalUnits;
using Perception.Data;
using Perception.EngineCommon;
using Perception.Interfaces;
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Data.Extensions;
using Perception.PowerWizard.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Units = Perception.Controls.DigitalMeter.DigitalMeter.Units;

namespace Perception.PowerWizard
{
    /// <summary>
    /// Represents the digital meter control inside the meters container.
    /// </summary>
    internal class PowerWizardMeter : PowerWizardMeterBase
    {
        public PowerWizardMeter(PowerWizardMeterContainer powerWizardMeterContainer, IPWDataProvidersSetup dataProvidersSetup, DataConsumerMeterDataSource dataSource, PWMeterStyles meterStyle)
            : base(powerWizardMeterContainer, dataProvidersSetup, dataSource, meterStyle)
        {
            this.InitializeComponent();

            // Double buffering and transparent backgrounds reduce flicker over the container.
            // ResizeRedraw is turned off, so a resize does not force a full repaint.
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.SupportsTransparentBackColor, true);
            this.SetStyle(ControlStyles.ResizeRedraw, false);

            var sourceNamesProvider = dataSource?.DataProvider as ISourceNamesProvider;
            // Pool entry names are set only when the provider is enabled or names a real-time
            // formula source. The second name comes from OriginalDataProvider, not from the
            // current DataProvider.
            if ((dataSource?.DataProvider?.Enabled ?? false) || !string.IsNullOrEmpty(sourceNamesProvider?.RealTimeFormulaSourceName))
            {
                var dpNamesProvider = dataSource?.OriginalDataProvider as ISourceNamesProvider;
                this.digitalMeter.SetPoolEntryNames(dataSource?.DataSourceName, dpNamesProvider?.DataSourceName);
            }
            this.digitalMeter.SetTooltipText(dataSource?.DataProvider?.Name);

            #region DigitalMeter setup
            this.digitalMeter.BackColor = Color.Transparent;
            this.digitalMeter.BorderColor = Perception.Common.Helpers.ColorHelper.SELDAVIK_DARK_BLUE;
            this.digitalMeter.DigitsBackColor = Color.Transparent;
            this.digitalMeter.DigitsBeforeDecSepOnColor = Color.Black;
            this.digitalMeter.DigitsBeforeDecSepOffColor = Color.Transparent;
            this.digitalMeter.DigitsAfterDecSepOnColor = Color.Black;
            this.digitalMeter.DigitsAfterDecSepOffColor = Color.Transparent;
            // The three preference flags decide the name colors, the digital or non-digital
            // display, and whether names are shortened.
            this.SetupMeterFromDataSource(dataSource, Preferences.Instance.UseColoredMeters, Preferences.Instance.UseDigitalMeters, Preferences.Instance.UseShortenedMeterNames);
            #endregion

            this.HookUIControls();

            Preferences.Instance.HookPropertyChanged(this.OnPreferencesPropertyChanged);

            this.digitalMeter.Margin = new Padding(0);
            // LargeMeter is false only when the Small bit is set in the style, so any style
            // without it gives a large meter.
            this.digitalMeter.LargeMeter = ((int)meterStyle & (int)PWMeterStyles.Small) != (int)PWMeterStyles.Small;
        }
       
        protected override void OnDisposed(object sender, EventArgs e)
        {
            base.OnDisposed(sender, e);
            // Preferences is a singleton that holds this handler. Unhooking it here stops a
            // disposed meter from being called on later preference changes.
            Preferences.Instance.UnhookPropertyChanged(this.OnPreferencesPropertyChanged);
            this.UnhookUIControls();
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);

            // Forces a repaint each time focus is gained; the LostFocus override does the same
            // when it is lost.
            this.Invalidate();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);

            this.Invalidate();
        }

        /// <summary>
        /// Called when the <see cref="PowerWizardMeterBase.DataSource"/> or any of its properties changes.
        /// </summary>
        protected override void OnDataSourcePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only four property names are handled. Any other name, or a null DataSource, leaves
            // the meter unchanged.
            DataConsumerMeterDataSource dataSource = this.DataSource;
            if (dataSource == null)
                return;

            switch (e.PropertyName)
            {
                case nameof(dataSource.NumberFormatting):
                    this.SetNumberFormattingToDigitalMeter(dataSource.NumberFormatting);
                    break;
                case nameof(dataSource.Units):
                    this.SetUnitsToDigitalMeter(dataSource);
                    break;
                case nameof(dataSource.Color):
                    this.SetColorsToDigitalMeter(dataSource, Preferences.Instance.UseColoredMeters);
                    break;
                case nameof(dataSource.Name):
                    this.SetNameToDigitalMeter(dataSource, Preferences.Instance.UseShortenedMeterNames);
                    break;
            }
        }

        protected override void OnDataSourceChanged(object sender, EventArgs e)
        {
            // The child meter may not exist yet if the data source changes before
            // InitializeComponent has run.
            if (this.digitalMeter == null)
                return;

            // Only the first pool entry name is replaced. The live name the meter already holds is
            // passed back unchanged.
            this.digitalMeter.SetPoolEntryNames(this.DataSource?.DataSourceName, this.digitalMeter.LivePoolEntryName);
            this.digitalMeter.SetTooltipText(this.DataSource?.DataProvider?.Name);
            this.SetupMeterFromDataSource(this.DataSource, Preferences.Instance.UseColoredMeters, Preferences.Instance.UseDigitalMeters, Preferences.Instance.UseShortenedMeterNames);
            this.CacheValues();
        }

        /// <summary>
        /// Gets or sets the automatic resizing behaviour of this control.
        /// </summary>
        public override DigitalMeter.AutoSizeBehaviourStyle AutoSizeBehaviour
        {
            get { return this.digitalMeter.AutoSizeBehaviour; }
            internal set
            {
                // Horizontal docks the meter to the top and any other behaviour docks it left. The
                // value is stored on both the child meter and the base class.
                if (value == Perception.Controls.DigitalMeter.DigitalMeter.AutoSizeBehaviourStyle.Horizontal)
                    this.digitalMeter.Dock = DockStyle.Top;
                else
                    this.digitalMeter.Dock = DockStyle.Left;
                this.digitalMeter.AutoSizeBehaviour = value;
                base.AutoSizeBehaviour = value;
            }
        }

        /// <summary>
        /// Returns a weighted brightness from 0 to 255. Pure red gives sqrt(255²·0.299) ≈ 139,
        /// above the 130 threshold, so its text is black. Pure blue gives ≈ 86, so its text is
        /// white.
        /// </summary>
        private int PerceivedBrightness(Color c)
        {
            return (int)Math.Sqrt(
            c.R * c.R * 0.299 +
            c.G * c.G * 0.587 +
            c.B * c.B * 0.114);
        }

        private void SetNumberFormattingToDigitalMeter(string numberFormatting)
        {
            if (string.IsNullOrEmpty(numberFormatting))
                return;

            NumericalFormattingBuilder nfBuilder = new NumericalFormattingBuilder(numberFormatting);
            // Only fixed formatting is mapped onto the meter; other formatting types leave it
            // unchanged.
            if (nfBuilder.FormattingType != FormattingType.NUM_FORMAT_FIXED)
                return;

            // The decimal position is the index of '.' in the raw string, so "###.##" gives 3 and
            // a string without a dot gives -1. It matches the string built by
            // GetNumberFormattingFromDigitalMeter.
            int decimalIndicatorPosition = numberFormatting.IndexOf('.');

            DigitalMeter.Units currentUnit = Units.Unit;
            // Prefixes other than k, M and m, or no prefix, fall back to Unit.
            if (nfBuilder.UseUnitPrefix)
                switch (nfBuilder.UnitPrefix)
                {
                    case 'k': currentUnit = Units.Kilo; break;
                    case 'M': currentUnit = Units.Mega; break;
                    case 'm': currentUnit = Units.Milli; break;
                    default: currentUnit = Units.Unit; break;
                }

            this.digitalMeter.DecimalIndicatorPosition = decimalIndicatorPosition;
            this.digitalMeter.CurrentUnit = currentUnit;
            this.digitalMeter.Invalidate();
        }

        private string GetNumberFormattingFromDigitalMeter()
        {
            int decimalIndicatorPosition = this.digitalMeter.DecimalIndicatorPosition;
            string numberFormatting = string.Empty;
            // Emits one '#' per digit and puts '.' before the digit at the decimal position. Five
            // digits with position 3 give "###.##". A position outside 0 to NumberOfDigits-1
            // produces no dot.
            for (int i = 0; i < this.digitalMeter.NumberOfDigits; i++)
            {
                if (i == decimalIndicatorPosition)
                    numberFormatting += ".";
                numberFormatting += "#";
            }

            char unitPrefix = '\0';
            bool useUnitPrefix = false;

            switch (this.digitalMeter.CurrentUnit)
            {
                case Units.Milli: unitPrefix = 'm'; useUnitPrefix = true; break;
                case Units.Unit: unitPrefix = '\0'; useUnitPrefix = false; break;
                case Units.Kilo: unitPrefix = 'k'; useUnitPrefix = true; break;
                case Units.Mega: unitPrefix = 'M'; useUnitPrefix = true; break;
            }

            // A prefixed unit is appended as 'u' plus its letter, so Kilo turns "###.##" into
            // "###.##uk". Unit appends nothing.
            if (useUnitPrefix)
                numberFormatting += string.Format("u{0}", unitPrefix);

            return numberFormatting;
        }

        private void SetupMeterFromDataSource(DataConsumerMeterDataSource dataSource, bool blackWhite, bool digital, bool shortened)
        {
            if (dataSource == null)
                return;

            // All five setters run inside one InvokeOnUI call. The name is set last, after colors,
            // units, format and style.
            this.InvokeOnUI(() =>
            {
                this.SetColorsToDigitalMeter(dataSource, blackWhite);
                this.SetUnitsToDigitalMeter(dataSource);
                this.SetNumberFormattingToDigitalMeter(dataSource.NumberFormatting);
                this.SetDigitalMeterStyle(digital);
                this.SetNameToDigitalMeter(dataSource, shortened);
            });
        }

        private void SetColorsToDigitalMeter(DataConsumerMeterDataSource dataSource, bool colored)
        {
            if (dataSource == null)
                return;

            Color c = Color.White;
            // The name area stays white unless coloured meters are enabled or the meter's own
            // style has the Colored flag.
            if (colored ||
               (this.MeterStyle & PWMeterStyles.Colored) == PWMeterStyles.Colored)
                c = dataSource.Color;

            // The name and unit text is black on bright backgrounds and white on dark ones, using
            // the 130 brightness threshold.
            this.digitalMeter.NameFontColor = this.PerceivedBrightness(c) > 130 ? Color.Black : Color.White;
            this.digitalMeter.UnitsFontColor = this.PerceivedBrightness(c) > 130 ? Color.Black : Color.White;
            this.digitalMeter.NameBackColor = c;
            // The units area uses the same color with alpha 200, so it is slightly translucent
            // compared with the name area.
            this.digitalMeter.UnitsBackColor = Color.FromArgb(200, c);
        }

        private void SetNameToDigitalMeter(DataConsumerMeterDataSource dataSource, bool shortened)
        {
            if (dataSource == null)
                return;

            string name = dataSource?.DataProviderName;
            var identifier = dataSource?.Identifier;

            // In shortened mode only the last dot-separated segment is kept, so "a.b.c" becomes
            // "c".
            if (shortened)
            {
                var splitted = name?.Split('.');
                if (splitted?.Length > 0)
                    name = splitted[splitted.Length - 1];
            }
            else if (!string.IsNullOrEmpty(identifier) && name != null && name.StartsWith(identifier))
            {
                name = name.Remove(0, identifier.Length);
                if (name.StartsWith("."))
                    name = name.Remove(0, 1);
            }

            // The result is written back to the data source, and the meter then recaches its
            // displayed values.
            dataSource.Name = name;

            this.digitalMeter.CacheValues();
        }

        private void SetUnitsToDigitalMeter(DataConsumerMeterDataSource dataSource)
        {
            if (dataSource == null)
                return;

            AllowEngineeringUnits allowUnitsFlag = AllowEngineeringUnits.Other;
            var strUnit = dataSource.Units;

            // An empty unit string leaves the flag at Other. A non-empty unit not found in
            // UnitStrings allows both ranges.
            if (!string.IsNullOrEmpty(strUnit))
            {
                var unitString = UnitStrings.Instance[strUnit];
                if (unitString != null)
                    allowUnitsFlag = unitString.EngineeringAllowedFlag;
                else
                    allowUnitsFlag = AllowEngineeringUnits.BOTH;
            }

            // With Other the selector is hidden and the selection list stays empty.
            this.digitalMeter.ShowUnitsSelection = allowUnitsFlag != AllowEngineeringUnits.Other;
            List<Units> unitSelection = new List<Units>();
            if ((allowUnitsFlag & AllowEngineeringUnits.MilliAllowed) == AllowEngineeringUnits.MilliAllowed)
                unitSelection.Add(Units.Milli);
            // Plain Unit is offered only when the flag is exactly BOTH. Milli alone, or Kilo and
            // Mega alone, excludes it.
            if (allowUnitsFlag == AllowEngineeringUnits.BOTH)
                unitSelection.Add(Units.Unit);
            // Kilo and Mega are always offered together.
            if ((allowUnitsFlag & AllowEngineeringUnits.KiloAndMegaAllowed) == AllowEngineeringUnits.KiloAndMegaAllowed)
            {
                unitSelection.Add(Units.Kilo);
                unitSelection.Add(Units.Mega);
            }
            this.digitalMeter.UnitsSelection = unitSelection;
        }

        private void SetDigitalMeterStyle(bool digital)
        {
            this.digitalMeter.DigitalValue = digital;

        }

        private void HookUIControls()
        {
            this.digitalMeter.MouseDown += this.DigitalMeter_MouseDown;
            // The child meter is used through INotifyPropertyChanged, so its property changes
            // reach OnDigitalMeterPropertyChanged.
            INotifyPropertyChanged notifier = this.digitalMeter;
            if (notifier != null)
                notifier.PropertyChanged += this.OnDigitalMeterPropertyChanged;
        }

        private void UnhookUIControls()
        {
            // Mirrors HookUIControls so disposal removes exactly the handlers added in the
            // constructor.
            this.digitalMeter.MouseDown -= this.DigitalMeter_MouseDown;
            INotifyPropertyChanged notifier = this.digitalMeter;
            if (notifier != null)
                notifier.PropertyChanged -= this.OnDigitalMeterPropertyChanged;
        }

        private void DigitalMeter_MouseDown(object sender, MouseEventArgs e)
        {
            // A click on the child meter makes this meter the container's active control. It also
            // stores the press point and captures the mouse for later mouse handling.
            this.PowerWizardMeterContainer.SetActiveControl(this);
            this.MouseDownPoint = e.Location;
            this.Capture = true;
        }

        private void OnDigitalMeterPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(DigitalMeter.DecimalIndicatorPosition):
                case nameof(DigitalMeter.CurrentUnit):
                    // Both decimal position and unit changes rebuild the whole format string from
                    // the meter's current state. The string is stored on the data source when one
                    // is set.
                    var numberFormatting = this.GetNumberFormattingFromDigitalMeter();
                    if (this.DataSource != null)
                        this.DataSource.NumberFormatting = numberFormatting;
                    break;
            }
        }

        private void OnPreferencesPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Each preference change re-applies only the matching part of the meter, reading
                // the new value from the singleton.
                case nameof(Preferences.UseColoredMeters):
                    if (this.DataSource is DataConsumerMeterDataSource colorDataSource)
                        this.SetColorsToDigitalMeter(colorDataSource, Preferences.Instance.UseColoredMeters);
                    break;
                case nameof(Preferences.UseDigitalMeters):
                    this.SetDigitalMeterStyle(Preferences.Instance.UseDigitalMeters);
                    break;
                case nameof(Preferences.UseShortenedMeterNames):
                    if (this.DataSource is DataConsumerMeterDataSource nameDataSource)
                        this.SetNameToDigitalMeter(nameDataSource, Preferences.Instance.UseShortenedMeterNames);
                    break;
            }
        }

        internal void CacheValues()
        {
            // Forwards to the child meter so the container can refresh cached values without
            // reaching into it.
            this.digitalMeter.CacheValues();
        }

        /// <summary>
        /// These write-only properties forward directly to the child meter and keep no state of
        /// their own.
        /// </summary>
        internal bool Review { set { this.digitalMeter.Review = value; } }

        internal double ReviewTime { set { this.digitalMeter.ReviewTime = value; } }

        public override Color BorderColor
        {
            // The base constructor runs before InitializeComponent, so the child meter can be null
            // here. The getter then falls back to the base color, and the setter drops the value.
            get { return this.digitalMeter != null ? this.digitalMeter.BorderColor : base.BorderColor; }
            set { if (this.digitalMeter != null) this.digitalMeter.BorderColor = value; }
        }


        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// The only child control. It is created in InitializeComponent and is null until then.
        /// </summary>
        private Perception.Controls.DigitalMeter.DigitalMeter digitalMeter;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PowerWizardMeter));
            this.digitalMeter = new Perception.Controls.DigitalMeter.DigitalMeter();
            this.SuspendLayout();
            // 
            // digitalMeter
            // 
            this.digitalMeter.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.digitalMeter, "digitalMeter");
            // 
            // PowerWizardMeter
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.digitalMeter);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
