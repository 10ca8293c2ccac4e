/*
 * Defines a serializable sheet that stores its user name and a LiveLayoutSetup of display and
 * meter settings, exposing them through the IPWDisplaySetup and IPWMeterSetup interfaces. On load,
 * the deserialization constructor restores the name and setup while reporting progress. The
 * deserialization callback then removes this sheet from the sheet manager and has
 * PowerWizardUserControl create a results sheet from setup objects built on this instance, the
 * first eDrive setup sheet and the quoted part of the user name. GetObjectData writes with the
 * same key and prefix the constructor reads.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Perception.Common;
using Perception.Common.EventArgs;
using Perception.Core.Extensions;
using Perception.Interfaces;
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Interfaces;
using Perception.Sheets;
using Perception.XmlTools.Enumerations;

namespace Perception.PowerWizard
{
    public class PowerWizardResultsSheet : SheetBase, IPWDisplaySetup, IPWMeterSetup, IDeserializationCallback
    {
        private const string serUserName = "PowerWizardResultsSheet.UserName";
        private const string serPrefix = "PowerWizardResultsSheet.";
        private IContainer components;

        /// <summary>
        /// Releases the LiveLayoutSetup when the control is disposed; the handler is attached in
        /// Construct.
        /// </summary>
        private void OnDisposed(object sender, EventArgs e)
        {
            var setup = _setup;
            if (setup == null) return;
            setup.Dispose();
        }

        #region Constructors and Destructors

        private void Construct()
        {
            //
            // Required for Windows Forms Designer support
            //
            InitializeComponent();

            // Painting is double-buffered with transparent backgrounds allowed; ResizeRedraw is
            // off, so a resize does not force a full repaint.
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.ResizeRedraw, false);
            Disposed += OnDisposed;
        }
        #endregion

        /// <summary>
        /// The initializer runs before any constructor body, so _setup already exists when the
        /// deserialization constructor calls Deserialize on it.
        /// </summary>
        private LiveLayoutSetup _setup = new LiveLayoutSetup(null);

        #region Serialization

        #region Constructors and Destructors

        protected PowerWizardResultsSheet(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            UserName = Tools.GetValue<string>(info, serUserName, UserName);

            // Progress is reported at 0 before and at 100 after the setup is restored, each with
            // an invariant and a localized message formatted with the user name.
            ProgressNotifier.Notify("LoadVwb", new ProgressNotifierEventArgs(0,
                    string.Format(Tools.GetInvariantResourceString(Properties.Resources.ResourceManager, "IDS_LOAD_SHEET"), UserName),
                    string.Format(Properties.Resources.IDS_LOAD_SHEET, UserName), "Sheet", EntryType.Directory));

            // Construct runs before _setup is read under serPrefix, so the designer layout and the
            // Disposed hook are in place first.
            Construct();
            _setup.Deserialize(serPrefix, info, context);

            ProgressNotifier.Notify("LoadVwb", new ProgressNotifierEventArgs(100,
                    string.Format(Tools.GetInvariantResourceString(Properties.Resources.ResourceManager, "IDS_LOAD_SHEET_END"), UserName),
                    string.Format(Properties.Resources.IDS_LOAD_SHEET_END, UserName), "Sheet", EntryType.Directory));
        }

        #endregion Constructors and Destructors

        /// <summary>
        /// This runs after the whole object graph is deserialized. The instance is replaced by a
        /// sheet built in CreatePowerResultsSheet, and the two setup objects wrapping it are
        /// disposed once that call returns. eDriveSheet is null when no eDrive setup sheet exists.
        /// </summary>
        void IDeserializationCallback.OnDeserialization(object sender)
        {
            IeDriveSetupSheet eDriveSheet = GeteDriveSetupSheet();
            PowerWizardDisplaySetup displaySetup = new PowerWizardDisplaySetup(this);
            PowerWizardMeterSetup meterSetup = new PowerWizardMeterSetup(this);
            string prefixName = Properties.Resources.IDS_SHEETNAME_POWER_PREFIX;
            string nameBetweenDoubleQuotes = GetNameBetweenChars(UserName, '"');
            // Only the quoted part of the stored name is reused, wrapped again as a space followed
            // by the name in double quotes; an unquoted name leaves empty quotes.
            string userName = " \"" + nameBetweenDoubleQuotes + "\"";
            ProgramProvider.Program.SheetManager.Remove(this);
            PowerWizardUserControl.CreatePowerResultsSheet(ProgramProvider.Program, eDriveSheet, prefixName, userName, displaySetup, meterSetup);
            if (displaySetup != null)
                displaySetup.Dispose();
            if (meterSetup != null)
                meterSetup.Dispose();
        }

        /// <summary>
        /// Splits on the character, drops empty pieces and returns the second: 'Power "Motor A"'
        /// splits into 'Power ' and 'Motor A' and returns 'Motor A'. A name that starts with the
        /// character or lacks it has fewer than two pieces and yields an empty string.
        /// </summary>
        private string GetNameBetweenChars(string name, char character)
        {
            if (string.IsNullOrEmpty(name))
                return string.Empty;
            string[] delist = name.Split(new[] {character}, StringSplitOptions.RemoveEmptyEntries);
            if (delist == null || delist.Length < 2)
                return string.Empty;
            return delist[1];
        }

        private IeDriveSetupSheet GeteDriveSetupSheet()
        {
            var eDriveSetupSheets = ProgramProvider.Program.SheetManager.GetAllOfType<IeDriveSetupSheet>();
            if (eDriveSetupSheets.Count > 0)
            {
                return eDriveSetupSheets[0];
            }
            return null;
        }

        public override void GetObjectData(SerializationInfo info, 
                                           StreamingContext context)
        {
            // Base data is written first; the UserName key and serPrefix must stay in step with
            // the deserialization constructor.
            base.GetObjectData(info, context);
            info.AddValue(serUserName, UserName, typeof(string));
            _setup.Serialize(serPrefix, info, context);
        }

        #endregion Serialization

        #region Properties

        public override Icon Icon
        {
            get { return Properties.Resources.SheetIcon; }
        }

        /// <summary>
        /// These explicit interface members forward to _setup; the setters write only when the
        /// value differs, so an unchanged assignment never reaches _setup's setters.
        /// </summary>
        bool IPWDisplaySetup.Overlapped
        {
            get
            {
                return _setup.SetupOverlapped;
            } 
            set
            {
                if (_setup.SetupOverlapped != value)
                {
                    _setup.SetupOverlapped = value;
                }
            }
        }

        bool IPWDisplaySetup.ShowGrid
        {
            get
            {
                return _setup.SetupShowGrid;
            } 
            set
            {
                if (_setup.SetupShowGrid != value)
                {
                    _setup.SetupShowGrid = value;
                }
            }
        }

        IPWDataProvidersSetup IPWDisplaySetup.DataProvidersSetup
        {
            get
            {
                return _setup.DisplayDataProvidersSetup;
            }
        }

        IPWDataProvidersSetup IPWMeterSetup.DataProvidersSetup
        {
            get
            {
                return _setup.MeterDataProvidersSetup;
            }
        }

        PWMeterStyles IPWMeterSetup.MeterStyle
        {
            get
            {
                return _setup.MeterStyle;
            } 
            set
            {
                if (_setup.MeterStyle == value)
                    return;
                _setup.MeterStyle = value;
            }
        }

        int IPWMeterSetup.NumberOfColumns
        {
            get
            {
                return _setup.NumberOfColumns;
            } 
            set
            {
                if (_setup.NumberOfColumns == value)
                    return;
                _setup.NumberOfColumns = value;
            }
        }

        bool IPWMeterSetup.ShowAll
        {
            get
            {
                return _setup.ShowAllMeters;
            } 
            set
            {
                if (_setup.ShowAllMeters == value)
                    return;
                _setup.ShowAllMeters = value;
            }
        }

        string IPWMeterSetup.LinkedDisplayName
        {
            get
            {
                return _setup.LinkedDisplayName;
            }
            set
            {
                if (_setup.LinkedDisplayName == value)
                    return;
                _setup.LinkedDisplayName = value;
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the components container is released here; _setup is released separately by
            // OnDisposed.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // PowerWizardResultsSheet
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.AutoScrollMargin = new System.Drawing.Size(1220, 850);
            this.Name = "PowerWizardResultsSheet";
            this.Size = new System.Drawing.Size(1220, 667);
            this.ResumeLayout(false);

        }
        #endregion

        #endregion Methods
    }
}
