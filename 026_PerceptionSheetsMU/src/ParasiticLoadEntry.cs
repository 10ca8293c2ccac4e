/*
 * Shows one load row: a name label, a read-only text with the load limit, and two number inputs
 * that hold the same maximum load, once as an absolute value and once as a percentage of that
 * limit. When the user edits either input, its handler stores the value, works out the other one
 * from the limit, and redraws through UpdateUI, which also raises OnValueChanged. The property
 * setters only store and redraw, without converting between the two. Two busy flags keep the
 * handlers from re-entering each other while UpdateUI writes back into the inputs.
 */
using System;
using System.Windows.Forms;

namespace Perception.Sheets.MU
{
    internal partial class ParasiticLoadEntry : UserControl
    {
        #region" Properties "

        internal event EventHandler OnValueChanged;

        [System.ComponentModel.Description("Determines the ToolTip shown when the mouse hovers over this usercontrol")]
        [System.ComponentModel.Category("Custom")]
        internal string ToolTip
        {
            // Setting applies the text to this control and to each child present at that moment;
            // children added later get no tooltip.
            get { return _toolTip.GetToolTip(this); }
            set
            {
                _toolTip.SetToolTip(this, value);
                // And also for all the controls placed on the UserControl
                foreach (Control c in Controls) { _toolTip.SetToolTip(c, value); }
            }
        }
        #endregion

        #region" Fields "

        private ToolTip _toolTip = new ToolTip();

        // Status variables
        private string _units = "";

        private double _loadLimit;
        private double _maxLoadAbs;
        private double _maxLoadRel;

        // Flags to prevent recursive copying
        private bool _maxLoadAbsBusyChanging;
        private bool _maxLoadRelBusyChanging;

        #endregion

        #region" Construction / disposal "

        internal ParasiticLoadEntry()
        {
            InitializeComponent();
            Disposed += OnDisposed;
        }


        /// <summary>
        /// Clears the event's subscribers and disposes the tooltip, which was created with new
        /// ToolTip() outside the components container.
        /// </summary>
        private void OnDisposed(object sender, EventArgs e)
        {
            OnValueChanged = null;
            _toolTip?.Dispose();
            _toolTip = null;
        }

        #endregion

        #region" Public Entities "

        internal string Label
        {
            set { lblName.Text = value; }
            get { return lblName.Text; }
        }

        internal string Units
        {
            set
            { _units = value;
                UpdateUI(); }
            get { return _units; }
        }

        internal double LoadLimit
        {
            set
            { _loadLimit = value;
                UpdateUI(); }
            get { return _loadLimit; }
        }

        /// <summary>
        /// The value is stored as given and MaxLoadRel is not recomputed, so a caller setting both
        /// must keep them consistent; like every setter here it ends in UpdateUI and so raises
        /// OnValueChanged.
        /// </summary>
        internal double MaxLoadAbs
        {
            set
            { _maxLoadAbs = value;
                UpdateUI(); }
            get { return _maxLoadAbs; }
        }

        internal double MaxLoadRel
        {
            set
            { _maxLoadRel = value;
                UpdateUI(); }
            get { return _maxLoadRel; }
        }
        
        #endregion

        #region" Protected Entities "

        private void UpdateUI()
        {
            // The unit string goes to the formatter and is also appended to the number before it
            // is shown.
            string LimitValue = MUHelper.ConvertDouble2String(_loadLimit, 3, _units);
            txtLoadLimits.Text = LimitValue + _units;

            muMaxLoad.DoubleValue = _maxLoadAbs;
            muMaxLoad.Unit = _units;

            muRelLoad.DoubleValue = _maxLoadRel;
            // The relative input always shows percent, whatever Units holds.
            muRelLoad.Unit = "%";

            // Every setter and both input handlers end here, so each call raises OnValueChanged
            // once.
            OnValueChanged?.Invoke(this, new EventArgs());

        }

        private void muMaxLoad_onValueChanged(object sender, EventArgs e)
        {
            // Either flag being set means a handler is already running and UpdateUI is writing the
            // inputs; a nested call is ignored so the value is not converted back again.
            if (_maxLoadRelBusyChanging) { return; }
            if (_maxLoadAbsBusyChanging) { return; }

            _maxLoadAbsBusyChanging = true;

            try
            {
                _maxLoadAbs = muMaxLoad.DoubleValue;
                // Example: 250 with a limit of 5000 gives 250 * 100 / 5000 = 5 %. A zero limit
                // keeps the old percentage and avoids dividing by zero.
                if (_loadLimit != 0)
                { _maxLoadRel = _maxLoadAbs * 100 / _loadLimit; }

                UpdateUI();
            }
            finally { _maxLoadAbsBusyChanging = false; }
        }

        private void muRelLoad_onValueChanged(object sender, EventArgs e)
        {
            if (_maxLoadRelBusyChanging) { return; }
            if (_maxLoadAbsBusyChanging) { return; }

            _maxLoadRelBusyChanging = true;
            try
            {
                _maxLoadRel = muRelLoad.DoubleValue;
                // Example: 5 % of a 5000 limit gives 5 * 5000 / 100 = 250.
                // A zero limit leaves the absolute value as it was.
                if (_loadLimit != 0)
                { _maxLoadAbs = _maxLoadRel * _loadLimit / 100; }

                UpdateUI();
            }
            finally { _maxLoadRelBusyChanging = false; }
        }
        #endregion
    }
}
