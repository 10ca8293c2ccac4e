/*
 * Hosts the DC, AC and mechanical power pages side by side, with an efficiency panel below that a
 * splitter strip shows or hides. The constructor connects the three efficiency pairs (DC→AC,
 * AC→mechanical, DC→mechanical) to the page calculators, so each pair reads its input power from
 * one page and its output power from another. Most public and internal methods take a PageSelect,
 * CalculationType or EfficiencyType and route the call to the matching page or pair. Settings such
 * as temperature units and missing-information marking are pushed down to all three pages. Hiding
 * or showing the efficiency panel also resizes this control and raises
 * OnShowEfficiencyResultsChanged.
 */
using Perception.Common;
using Perception.Sheets.MU.Properties;
using System;
using System.ComponentModel;

using System.Windows.Forms;
using System.Drawing;


namespace Perception.Sheets.MU
{
    public partial class MU_CalculationsControl : UserControl
    {
        /// <summary>
        /// Set once the Disposed handler has finished, so repeated Disposed notifications skip the
        /// cleanup.
        /// </summary>
        private bool _disposed;
        private GENRecorders _recorders;
        /// <summary>
        /// Created only at run time, so it stays null in the designer. ShowResults dereferences it
        /// without a check.
        /// </summary>
        private DataSourceManager _dataSourceMan;
        private bool _markMissingInformation;

        #region description_of_properties_and_methods

        #region Event_handling

        /// <summary>
        /// Raised only when the efficiency panel's visibility actually changes, after the control
        /// has been resized.
        /// </summary>
        public event EventHandler OnShowEfficiencyResultsChanged;
        
        #endregion Event_handling
        #region Properties
        /// <summary>
        /// The setter stores the value and then passes it to all three power pages. The field and
        /// the designer settings both start at Kelvin.
        /// </summary>
        public TemperatureUnits TemperatureUnits { get { return _temperatureUnits; } set { _temperatureUnits = value; this.SetTemperatureUnits(value); } }
        TemperatureUnits _temperatureUnits = TemperatureUnits.Kelvin;

        public bool MarkMissingInformation
        {
            get { return _markMissingInformation; }
            // The flag goes to each of the three power pages before it is stored here, so reading
            // the property gives the last value sent to them.
            set 
            {
                dcPowerControl1.MarkMissingInformation = value;
                acPowerControl1.MarkMissingInformation = value;
                mechanicalPowerControl1.MarkMissingInformation = value;
                _markMissingInformation = value; 
            }
        }

        public GENRecorders Recorders { get { return _recorders; } }
        public DataSourceManager DataSourceMan { get { return _dataSourceMan; } }
        #endregion
#endregion description_of_properties_and_methods

        #region Constructor
        /// <summary>
        /// InitializeComponent must run first because every step below uses designer-created
        /// controls. At design time the method returns early, so the recorders, the data source
        /// manager and the calculator wiring are never set up there.
        /// </summary>
        public MU_CalculationsControl()
        {
            this.InitializeComponent();
            this.Disposed += UserComponentDisposed;
            if (this.IsInDesignMode)
            {
                return;
            }

            _recorders = new GENRecorders();

            dcPowerControl1.ParentControl = this;
            acPowerControl1.ParentControl = this;
            mechanicalPowerControl1.ParentControl = this;
            _dataSourceMan = new DataSourceManager();


            // Each efficiency pair takes its input power from one page's calculator and its output
            // power from another's. The three assignments below cover AC→mechanical, DC→mechanical
            // and DC→AC.
            efficiencyOverallControl1.CalculatorAC_Mech.CalculatorIn = acPowerControl1.Calculator;
            efficiencyOverallControl1.CalculatorAC_Mech.CalculatorOut = mechanicalPowerControl1.Calculator;

            efficiencyOverallControl1.CalculatorDC_Mech.CalculatorIn = dcPowerControl1.Calculator;
            efficiencyOverallControl1.CalculatorDC_Mech.CalculatorOut = mechanicalPowerControl1.Calculator;

            efficiencyOverallControl1.CalculatorDC_AC.CalculatorIn = dcPowerControl1.Calculator;
            efficiencyOverallControl1.CalculatorDC_AC.CalculatorOut = acPowerControl1.Calculator;

        }



        #endregion Constructor


        #region Internal_Methods

        private bool IsInDesignMode
        {
            get { if (this.DesignMode) return true; return DesignMode || LicenseManager.UsageMode == LicenseUsageMode.Designtime; }
        }

        public void Main_Load(object sender, EventArgs e)
        {
            this.Main_Load();
        }
        public void Main_Load()
        {
            DisplayOptions();
        }

        /// <summary>
        /// Runs the calculation on one page and returns that page's result. NoSelection runs DC,
        /// then AC, then mechanical and joins them with &amp;&amp;. If the DC page fails, the AC
        /// and mechanical pages are never calculated. Any other value returns false.
        /// </summary>
        public bool DoCalculations(PageSelect pageSelect)
        {
            switch (pageSelect)
            {
                case PageSelect.DC:
                    return dcPowerControl1.DoCalculations();
                case PageSelect.AC:
                    return acPowerControl1.DoCalculations();
                case PageSelect.Mechanical:
                    return mechanicalPowerControl1.DoCalculations();
                case PageSelect.NoSelection:
                    return dcPowerControl1.DoCalculations() && acPowerControl1.DoCalculations() && mechanicalPowerControl1.DoCalculations();
                default:
                    return false;
            }
        }

        /// <summary>
        /// All five out values come from the chosen efficiency pair: P1 and P2 from Pin and Pout, u
        /// and w from the absolute and relative uncertainty. An unknown type sets every out value
        /// to NaN and returns false, so callers should check the return value first.
        /// </summary>
        internal bool GetEfficiencyResults(EfficiencyType efficiencyType, out double P1, out double P2, out double efficiency, out double u, out double w)
        {
            switch (efficiencyType)
            {
                case EfficiencyType.DCinACout:
                    P1 = this.efficiencyOverallControl1.CalculatorDC_AC.Pin;
                    P2 = this.efficiencyOverallControl1.CalculatorDC_AC.Pout;
                    efficiency = this.efficiencyOverallControl1.CalculatorDC_AC.Efficiency;
                    u = this.efficiencyOverallControl1.CalculatorDC_AC.Efficiency_Uncertainty_Abs;
                    w = this.efficiencyOverallControl1.CalculatorDC_AC.Efficiency_Uncertainty_Rel;
                    return true;
                case EfficiencyType.ACinMechanicalOut:
                    P1 = this.efficiencyOverallControl1.CalculatorAC_Mech.Pin;
                    P2 = this.efficiencyOverallControl1.CalculatorAC_Mech.Pout;
                    efficiency = this.efficiencyOverallControl1.CalculatorAC_Mech.Efficiency;
                    u = this.efficiencyOverallControl1.CalculatorAC_Mech.Efficiency_Uncertainty_Abs;
                    w = this.efficiencyOverallControl1.CalculatorAC_Mech.Efficiency_Uncertainty_Rel;
                    return true;
                case EfficiencyType.DCinMechanicalOut:
                    P1 = this.efficiencyOverallControl1.CalculatorDC_Mech.Pin;
                    P2 = this.efficiencyOverallControl1.CalculatorDC_Mech.Pout;
                    efficiency = this.efficiencyOverallControl1.CalculatorDC_Mech.Efficiency;
                    u = this.efficiencyOverallControl1.CalculatorDC_Mech.Efficiency_Uncertainty_Abs;
                    w = this.efficiencyOverallControl1.CalculatorDC_Mech.Efficiency_Uncertainty_Rel;
                    return true;
                default:
                    P1 = double.NaN;
                    P2 = double.NaN;
                    efficiency = double.NaN;
                    u = double.NaN;
                    w = double.NaN;
                    return false;
            }
        }

        /// <summary>
        /// Passes the request to the chosen page, which fills the out values itself. For
        /// NoSelection and unknown values, everything is set to NaN and false is returned.
        /// </summary>
        internal bool GetPowerResults(PageSelect pageSelect, out double P, out double PRange, out double u, out double w)
        {
            switch (pageSelect)
            {
                case PageSelect.DC:
                    return dcPowerControl1.GetPowerResults(out P, out PRange, out u, out w);
                case PageSelect.AC:
                    return acPowerControl1.GetPowerResults(out P, out PRange, out u, out w);
                case PageSelect.Mechanical:
                    return mechanicalPowerControl1.GetPowerResults(out P, out PRange, out u, out w);
                default:
                    P = double.NaN;
                    PRange = double.NaN;
                    u = double.NaN;
                    w = double.NaN;
                    return false;
            }
        }

        /// <summary>
        /// The testData string goes unchanged to the selected page. NoSelection loads nothing and
        /// returns false.
        /// </summary>
        internal bool LoadTestData(PageSelect pageSelect, string testData)
        {
            switch (pageSelect)
            {
                case PageSelect.DC:
                    return dcPowerControl1.LoadTestData(testData);
                case PageSelect.AC:
                    return acPowerControl1.LoadTestData(testData);
                case PageSelect.Mechanical:
                    return mechanicalPowerControl1.LoadTestData(testData);
                default:
                    return false;
            }// end select
        }//method

        /// <summary>
        /// Reloads this control first and then the chosen page. NoSelection reloads all three
        /// pages, and other values reload none.
        /// </summary>
        public void Main_Reset(PageSelect pageSelect)
        {
            this.Main_Load();
            switch (pageSelect)
            {
                case PageSelect.DC:
                    this.dcPowerControl1.Main_Load();
                    break;
                case PageSelect.AC:
                    this.acPowerControl1.Main_Load();
                    break;
                case PageSelect.Mechanical:
                    this.mechanicalPowerControl1.Main_Load();
                    break;
                case PageSelect.NoSelection:
                    this.dcPowerControl1.Main_Load();
                    this.acPowerControl1.Main_Load();
                    this.mechanicalPowerControl1.Main_Load();
                    break;
                default:
                    break;
            }// end select
        }//method
        private void DisplayOptions()
        {
        }

        /// <summary>
        /// The form is built, filled with this control's documents and shown modally. The using
        /// block disposes it once the dialog closes.
        /// </summary>
        public void useDataSheetsCommand(bool showAll = true, DocCategory category = DocCategory.Card)
        {
            using (UsedDataSheetsForm frm = new UsedDataSheetsForm())
            {
                frm.ShowDocuments(this, showAll, category);
                frm.ShowDialog(this);
            }
        }

        public void SetTemperatureUnits(TemperatureUnits tempUnits)
        {
            this.dcPowerControl1.SetTemperatureUnits(tempUnits);
            this.acPowerControl1.SetTemperatureUnits(tempUnits);
            this.mechanicalPowerControl1.SetTemperatureUnits(tempUnits);
        }

        /// <summary>
        /// The same sender goes to each page in turn, so every page loads its own sample.
        /// </summary>
        public void DoLoadSample(object sender)
        {
            this.dcPowerControl1.DoLoadSample(sender);
            this.acPowerControl1.DoLoadSample(sender);
            this.mechanicalPowerControl1.DoLoadSample(sender);
        }

        /// <summary>
        /// Runs from the Disposed event. It clears the data source manager's pool variables and
        /// drops the reference. Any exception raised while clearing is swallowed, so _disposed is
        /// still set afterwards.
        /// </summary>
        private void UserComponentDisposed(object sender, EventArgs e)
        {
            if (this.IsDisposed)
                return;
            if (_disposed)
                return;
            try
            {
                if (_dataSourceMan != null)
                {
                    _dataSourceMan.ClearAllPoolVariables();
                    _dataSourceMan = null;
                }
            }catch { }
            _disposed = true;
        }
        internal void UnRegister()
        {
            dcPowerControl1.UnRegister();
            acPowerControl1.UnRegister();
            mechanicalPowerControl1.UnRegister();
        }

        /// <summary>
        /// When showing, the height grows before MinimumSize is raised. When hiding, MinimumSize is
        /// lowered before the height shrinks. In both cases the height never drops below the
        /// minimum at any step. With the designer sizes (minimum 1305, panel 409), hiding gives
        /// 896/896 and showing brings back 1305/1305.
        /// </summary>
        public void ShowEfficiencyResults(bool show)
        {
            if (efficiencyOverallControl1.Visible == show)// no change, no event to notify
                return;
            
            if (show)
            {
                efficiencyOverallControl1.Visible = true;
                this.Height += efficiencyOverallControl1.Height;
                this.MinimumSize = new Size(0, this.MinimumSize.Height + efficiencyOverallControl1.Height);                
            }
            else
            {
                efficiencyOverallControl1.Visible = false;
                this.MinimumSize = new Size(0, this.MinimumSize.Height - efficiencyOverallControl1.Height);
                this.Height -= efficiencyOverallControl1.Height;
            }
            this.OnShowEfficiencyResultsChanged?.Invoke(this, EventArgs.Empty);
            // After the panel is shown inside a SheetControl, the parent is scrolled to its
            // maximum so the newly visible panel at the bottom comes into view.
            if (show && this.Parent is SheetControl) 
            {
                var parent = this.Parent as SheetControl;
                parent.VerticalScroll.Value = parent.VerticalScroll.Maximum;
            }
        }

        public bool EfficiencyVisible { get { return this.efficiencyOverallControl1.Visible; } }

        /// <summary>
        /// The splitter strip flips the panel's current visibility, so each click toggles it.
        /// </summary>
        private void splitterControl1_OnUpDown(object sender, EventArgs e)
        {   
            this.ShowEfficiencyResults(!this.efficiencyOverallControl1.Visible);
        }

        /// <summary>
        /// The one finished calculation is pushed first. All three efficiency pairs are then
        /// refreshed and published, whichever page changed, because every page feeds two of the
        /// pairs.
        /// </summary>
        internal void ShowResults(CalculationType calculationType, Calculator calculator)
        {
            DataSourceMan.ShowResults(calculationType, calculator);
            efficiencyOverallControl1.ShowEfficiencyResults();

            DataSourceMan.ShowEffResults(EfficiencyType.DCinACout, efficiencyOverallControl1.CalculatorDC_AC);
            DataSourceMan.ShowEffResults(EfficiencyType.ACinMechanicalOut, efficiencyOverallControl1.CalculatorAC_Mech);
            DataSourceMan.ShowEffResults(EfficiencyType.DCinMechanicalOut, efficiencyOverallControl1.CalculatorDC_Mech);
        }

        /// <summary>
        /// Each calculation type maps to its own reset method on the efficiency panel. Any other
        /// value leaves the panel unchanged.
        /// </summary>
        internal void ResetEfficiencyResults(CalculationType calculationType)
        {
            switch (calculationType)
            {
                case CalculationType.DC:
                    efficiencyOverallControl1.ResetEfficiencyResultsDC();
                    break;
                case CalculationType.AC:
                    efficiencyOverallControl1.ResetEfficiencyResultsAC();
                    break;
                case CalculationType.Mechanical:
                    efficiencyOverallControl1.ResetEfficiencyResultsMECH();
                    break;
                default:
                    break;
            }
        }

        #endregion Internal_Methods

        private class ScreenObj
        {
            public System.Windows.Forms.Screen screen;
            public ScreenObj(System.Windows.Forms.Screen scr)
            {
                screen = scr;
            }
            /// <summary>
            /// Lets a list show the screen's device name instead of the type name.
            /// </summary>
            public override string ToString()
            {
                return screen.DeviceName;
            }
        }

        /// <summary>
        /// The selected menu item uses a single colour for its fill and both gradient ends, which
        /// gives a flat highlight. The border uses the second colour.
        /// </summary>
        public class MyColorTable : ProfessionalColorTable
        {
            private Color menuItemSelectedColor;
            private Color menuItemBorderColor;

            public MyColorTable(Color color1, Color color2)
            {
                this.menuItemSelectedColor = color1;
                this.menuItemBorderColor = color2;
            }

            public override System.Drawing.Color MenuItemSelected
            {
                get { return menuItemSelectedColor; }
            }

            public override System.Drawing.Color MenuItemSelectedGradientBegin
            {
                get { return menuItemSelectedColor; }
            }

            public override System.Drawing.Color MenuItemSelectedGradientEnd
            {
                get { return menuItemSelectedColor; }
            }

            public override System.Drawing.Color MenuItemBorder
            {
                get { return menuItemBorderColor; }
            }
        }
    }//class
}
