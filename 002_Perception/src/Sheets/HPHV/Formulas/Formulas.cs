/*
 * Defines two WinForms controls and two small metadata classes for the workbench.
 * SymmetricalPowerFactor is a designer-built entry form that only declares which inputs it
 * supports. SheetControl wraps an inner HPHV_SheetControl: it gates Initialize on three
 * security-key options, builds the dynamic menu and toolbar by adding or removing the update-setup
 * item according to the inner control's edit mode, and stores settings as XML through the
 * workbench's SaveData/LoadData. Saving runs SaveToFile, SaveToStream, SaveToXml and then the
 * inner control, and loading runs the same chain in reverse. The two classes named in
 * SheetControl's attributes supply its name, icon, description, license option list and base
 * restriction ID.
 */
using System;
using System.Collections.Generic;

namespace Perception.Sheets.HPHV.Formulas
{
    /// <summary>
    /// Entry form whose only logic is its support flags and designer setup; the title and the
    /// travel setting are applied in InitializeComponent.
    /// </summary>
    public class SymmetricalPowerFactor : BaseEntryForm
    {
        /// <summary> 
        /// Required designer variable. 
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public SymmetricalPowerFactor() : base()
        {
            // Must run in the constructor so the inherited splitContainer and pictureBox1 are
            // configured before the form is shown.
            InitializeComponent();
        }
        #endregion
        #region Internal Functions.
        //Description : It initializes the suported items.
        internal override void InitSupportItems()
        {
            // Three-phase and frequency input are enabled, while travel and open/close signals are
            // disabled. TravelSupported is also set to false in InitializeComponent, so both
            // places agree.
            _bTreePhaseSupported = true;
            _bTravelSupported = false;
            _bOpenCloseSignalsSupport = false;
            _bFrequencySupported = true;

        }
        /// <summary>
        /// Empty override, so updating the UI for this form changes nothing.
        /// </summary>
        internal override void UpdateUI()
        {
        }

        #endregion
        #region Component Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Standard designer disposal: the components container is released only on an explicit
            // Dispose, not during finalization.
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SymmetricalPowerFactor));
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // splitContainer.Panel2
            // 
            this.splitContainer.Panel2.BackColor = System.Drawing.SystemColors.Control;
            // 
            // SymmetricalPowerFactor
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "SymmetricalPowerFactor";
            this.Title = "Symmetrical Powerfactor";
            this.TravelSupported = false;
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
            this.splitContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
    /// <summary>
    /// The user control allowing access to the worksheet framework.
    /// </summary>
    [SheetInformationProviderAttribute(typeof(SheetControlInfoProvider))]
    [SheetInfoRetrieverAttribute(typeof(SheetControlInfoRetriever))]
    public class SheetControl : System.Windows.Forms.UserControl, ISheet, System.Runtime.Serialization.ISerializable, ISaveLoadSheet
    {
        #region Private fields

        /// <summary>
        /// Starts as the resource default name; MenuName falls back to the same resource when this
        /// is null or empty.
        /// </summary>
        private string _strUserName = Properties.Resources.IDS_USERNAME;
        /// <summary>
        /// Null until Initialize runs. The load, save and serialization paths check it before they
        /// use the workbench.
        /// </summary>
        private Perception.IProgram _iProgram = null;
        /// <summary>
        /// Holds the enum's default value until Initialize assigns Initialized or
        /// InitializationFailed.
        /// </summary>
        private InitializeState _initializeState;
        private UIState _UIState = UIState.Idle;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton toolStripButtonLoad;
        private System.Windows.Forms.ToolStripButton toolStripButtonSave;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem loadSettingsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveSettingsToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private HPHV_SheetControl hphV_SheetControl1;
        private System.Windows.Forms.ToolStripMenuItem setupModeToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton toolStripSetup;
        internal System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemUpdateSetup;
        internal System.Windows.Forms.ToolStripButton toolStripButtonUpdateSetup;
        /// <summary>
        /// Explicit file location taken from a serialization context; when it is empty,
        /// SerializationLocation falls back to the workbench's current VWB.
        /// </summary>
        private string m_strSerializationLocation = string.Empty;

        /// <summary>
        /// Original position of the update-setup menu item, so GetDynamicMenu can reinsert it at
        /// the same place after removing it; -1 means it was not found and it is appended instead.
        /// </summary>
        private int _indexDeployToolStripMenuItem = -1;
        /// <summary>
        /// Same role as the menu index, but for the update-setup toolbar button in toolStrip1.
        /// </summary>
        private int _indexToolStripDeployButton = -1;

        #endregion
        #region Construction

        /// <summary>
        /// Initializes an instance of SheetControl.
        /// </summary>
        public SheetControl()
        {
            InitializeComponent();

            // The indexes must be captured after InitializeComponent has added the items and
            // before any Get* call removes them, otherwise IndexOf returns -1.
            this._indexDeployToolStripMenuItem = this.contextMenuStrip1.Items.IndexOf(this.ToolStripMenuItemUpdateSetup);
            this._indexToolStripDeployButton = this.toolStrip1.Items.IndexOf(this.toolStripButtonUpdateSetup);

            // Passes this control to the inner control so it can call back into members such as
            // SetSetupMode, RebuildDynamicMenu and SetRestrictionIDs.
            this.hphV_SheetControl1.SetParent(this);
            // Starts with both setup items unchecked, matching a sheet that is not in setup mode.
            this.SetSetupMode(false);

            // Hooks disposal so the inner control is unregistered when this sheet goes away.
            this.Disposed += new EventHandler(this.SheetDisposed);
        }

        #endregion
        #region Public properties and events

        /// <summary>
        /// Event thrown when the UserName property is changed.
        /// </summary>
        public event EventHandler UserNameChanged;

        /// <summary>
        /// The user / program assigned name of this SheetControl.
        /// </summary>
        public string UserName
        {
            get
            {
                return this._strUserName;
            }
            set
            {
                // The event fires only on a real change, so assigning the same name twice raises
                // it once. string.Compare treats two nulls as equal and null against text as
                // different.
                if (string.Compare(this._strUserName, value) != 0)
                {
                    this._strUserName = value;

                    if (this.UserNameChanged != null)
                    {
                        this.UserNameChanged(this, new EventArgs());
                    }
                }
            }
        }

        /// <summary>
        /// The name of the platform specific control.
        /// </summary>
        public string MenuName
        {
            // Falls back to the resource name for null or empty, so menus never show a blank entry
            // even when UserName was cleared.
            get
            {
                if (string.IsNullOrEmpty(this._strUserName))
                {
                    return Properties.Resources.IDS_USERNAME;
                }
                else
                {
                    return this._strUserName;
                }
            }
        }

        /// <summary>
        /// The main icon to display for this control.
        /// </summary>
        public System.Drawing.Icon Icon
        {
            get
            {
                return Properties.Resources.SheetIcon;
            }
        }

        /// <summary>
        /// Whether the platform supports deleting the active item.
        /// </summary>
        public bool DeleteActiveItemSupported
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// The active UI State for this sheet.
        /// </summary>
        public UIState UIState
        {
            set
            {
                this._UIState = value;
            }
            get
            {
                return this._UIState;
            }
        }

        /// <summary>
        /// The state of _initialize.
        /// </summary>
        public InitializeState InitializeState
        {
            get { return this._initializeState; }
        }

        /// <summary>
        /// Passes only when all three options are allowed on the security key; if any single option
        /// is missing, Initialize fails.
        /// </summary>
        private bool SecurityCheck()
        {
            bool result = Perception.SecurityKeyHelper.Instance.OptionAllowed(8);
            bool result_02 = Perception.SecurityKeyHelper.Instance.OptionAllowed(512);
            bool result_03 = Perception.SecurityKeyHelper.Instance.OptionAllowed(2048);

            return (result && result_02 && result_03);
        }
        #endregion

        #region Public methods

        /// <summary>
        /// If the datasheet needs to update any menu items.
        /// </summary>
        public void UpdateMenuItems()
        {
        }

        /// <summary>
        /// Deletes the active item off the current sheet.
        /// </summary>
        public void DeleteActiveItem()
        {
        }

        /// <summary>
        /// Autoconfigure anything you can prior to viewing in VWB.
        /// </summary>
        public void AutoConfig()
        {
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        /// <param name="iProgram">
        /// The iProgram (An instance of VWB) that is using this instance of SheetControl.
        /// </param>
        public InitializeState Initialize(Perception.IProgram iProgram)
        {
            // The program is stored before the security check, so even a failed initialization
            // leaves it set for PostLoad and SerializationLocation.
            this._iProgram = iProgram;

            // On failure the inner control is neither initialized nor registered, and the failed
            // state is both stored and returned.
            if (!this.SecurityCheck())
            {
                this._initializeState = InitializeState.InitializationFailed;
                return _initializeState;
            }

            // The inner control must be initialized before Register, because Register only
            // forwards to it.
            this.hphV_SheetControl1.Initialize(this._iProgram);

            this.Register();

            this._initializeState = InitializeState.Initialized;
            return _initializeState;
        }

        /// <summary>
        /// Called by VWB after all UserControls are loaded. This is where you can
        /// call perspective events to let the other UserControls know what's going on.
        /// </summary>
        public void PostLoad()
        {
            // Sends a 0% notification under the "LoadVwb" key before loading, and a 100% one
            // afterwards.
            string strMessageText = string.Format(
                Properties.Resources.IDS_LOADING_SETTINGS,
                Properties.Resources.IDS_USERNAME);
            string strUserName = strMessageText;
            string strCategory = string.Format(
                Properties.Resources.IDS_NOTIFICATION_CATEGORY,
                Properties.Resources.IDS_USERNAME);
            XmlTools.Enumerations.EntryType eType = XmlTools.Enumerations.EntryType.Sheet;

            Perception.Common.ProgressNotifier.Notify(
                "LoadVwb",
                new Perception.Common.EventArgs.ProgressNotifierEventArgs(0,
                strMessageText,
                strUserName,
                strCategory,
                eType));

            // Any exception during the load is swallowed, so the finishing 100% notification is
            // still sent. ShowError is false, so no message box appears during startup.
            try
            {
                // Loads only when the program is known and a location exists, either from the
                // serialization context or from the workbench's current VWB.
                if ((null != this._iProgram) && (!string.IsNullOrEmpty(this.SerializationLocation)))
                {
                    this.LoadFromFile(this.SerializationLocation, false);
                }
            }
            catch
            {
            }

            strMessageText = string.Format(
                Properties.Resources.IDS_LOADING_SETTINGS_FINISHED,
                Properties.Resources.IDS_USERNAME);
            strUserName = strMessageText;

            Perception.Common.ProgressNotifier.Notify(
               "LoadVwb",
               new Perception.Common.EventArgs.ProgressNotifierEventArgs(100,
               strMessageText,
               strUserName,
               strCategory,
               eType));
        }

        /// <summary>
        /// Optionally, gets the set of tool items to display in the Spec 
        /// module.
        /// </summary>
        /// <returns></returns>
        public System.Windows.Forms.ToolStripItem[] GetDynamicMenu()
        {
            System.Windows.Forms.ContextMenuStrip contextMenu = this.contextMenuStrip1;
            // Returns null instead of items once the control is disposed or being disposed, so no
            // further menu changes happen at that point.
            if ((this.IsDisposed) || (this.Disposing) || (null == contextMenu))
            {
                return null;
            }

            // Setup mode can only be toggled while the inner control reports that it is idle.
            this.setupModeToolStripMenuItem.Enabled = this.hphV_SheetControl1.IsIdle;

            // A negative index means the update-setup item is currently not in the menu.
            int indexMenu = contextMenu.Items.IndexOf(this.ToolStripMenuItemUpdateSetup);

            // In edit mode the update item is shown, otherwise it is removed. For example, with
            // the designer order Load, Save, separator, Setup, Update, the stored index is 4;
            // after a removal the menu holds 4 items, so Insert(4) puts the item back at the end.
            if (this.hphV_SheetControl1.EditMode)
            {
                if (indexMenu < 0)
                {
                    if (this._indexDeployToolStripMenuItem > -1)
                    {
                        contextMenu.Items.Insert(this._indexDeployToolStripMenuItem, this.ToolStripMenuItemUpdateSetup);
                    }
                    else
                    {
                        contextMenu.Items.Add(this.ToolStripMenuItemUpdateSetup);
                    }
                }
            }
            else if (indexMenu >= 0)
            {
                contextMenu.Items.Remove(this.ToolStripMenuItemUpdateSetup);
            }

            // Restriction tags are refreshed on every call, before the items are handed out.
            this.hphV_SheetControl1.SetRestrictionIDs();

            // The result is a snapshot array of the live item objects in their current order.
            System.Windows.Forms.ToolStripItem[] retVal = new System.Windows.Forms.ToolStripItem[contextMenu.Items.Count];
            contextMenu.Items.CopyTo(retVal, 0);

            return retVal;
        }

        /// <summary>
        /// Optionally, gets the set of tool items to display in the Spec 
        /// tool bar.
        /// </summary>
        /// <returns></returns>
        public System.Windows.Forms.ToolStripItem[] GetDynamicToolBar()
        {
            System.Windows.Forms.ToolStrip toolStripMain = this.toolStrip1;
            // Same disposal guard as GetDynamicMenu: no toolbar items are returned after disposal.
            if ((this.IsDisposed) || (this.Disposing) || (null == toolStripMain))
            {
                return null;
            }

            // Mirrors the menu logic: the setup button is usable only while the inner control is
            // idle.
            this.toolStripSetup.Enabled = this.hphV_SheetControl1.IsIdle;

            int indexToolStrip = toolStripMain.Items.IndexOf(this.toolStripButtonUpdateSetup);

            // Adds or removes the update-setup button exactly as GetDynamicMenu does for its menu
            // item, using the index captured in the constructor.
            if (this.hphV_SheetControl1.EditMode)
            {
                if (indexToolStrip < 0)
                {
                    if (this._indexToolStripDeployButton > -1)
                    {
                        toolStripMain.Items.Insert(_indexToolStripDeployButton, this.toolStripButtonUpdateSetup);
                    }
                    else
                    {
                        toolStripMain.Items.Add(this.toolStripButtonUpdateSetup);
                    }
                }
            }
            else if (indexToolStrip >= 0)
            {
                toolStripMain.Items.Remove(this.toolStripButtonUpdateSetup);
            }

            System.Windows.Forms.ToolStripItem[] retItem = new System.Windows.Forms.ToolStripItem[toolStripMain.Items.Count];
            toolStripMain.Items.CopyTo(retItem, 0);

            // Tags are set before asking the inner control for its items, so both sets carry
            // current restriction IDs.
            this.hphV_SheetControl1.SetRestrictionIDs();
            System.Windows.Forms.ToolStripItem[] subItems = this.hphV_SheetControl1.GetDynamicToolBar();
            // With no inner items, only this control's items are returned and no separator is
            // added.
            if (null == subItems)
            {
                return retItem;
            }

            // Layout is own items, one new separator, then the inner items. For example, 5 own
            // items and 3 inner items give 9 slots, with the separator at index 5 and the inner
            // items at 6 to 8.
            System.Windows.Forms.ToolStripItem[] retVal = new System.Windows.Forms.ToolStripItem[retItem.Length + 1 + subItems.Length];
            retItem.CopyTo(retVal, 0);
            retVal[retItem.Length] = new System.Windows.Forms.ToolStripSeparator();
            subItems.CopyTo(retVal, retItem.Length + 1);

            return retVal;
        }

        #endregion
        #region Serialization

        /// <summary>
        /// Deserialization constructor. It reads nothing from info and only records the location.
        /// </summary>
        public SheetControl(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : this() // This will simply call the default constructor
        {
            // _iProgram is still null here, so only a string context sets a location; otherwise it
            // stays empty and SerializationLocation resolves it later.
            this.SetSerializiationLocation(context);
        }

        /// <summary>
        /// No return value, but this method is required to satisfy ISerializable.
        /// </summary>
        public void GetObjectData(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
        {
            // Nothing is written into info. Instead the settings are saved to the file named by
            // the context, or to the current VWB.
            this.SetSerializiationLocation(context);

            // Before Initialize there is no workbench to save through, so serialization writes
            // nothing.
            if (null == this._iProgram)
            {
                return;
            }

            // Exceptions are swallowed so a failed save does not abort the caller's serialization.
            // ShowError is true, so a rejected SaveData still shows a warning.
            try
            {
                string strFile = this.SerializationLocation;

                if (string.IsNullOrEmpty(strFile))
                {
                    return;
                }

                this.SaveToFile(strFile, true);
            }
            catch
            {
            }
        }

        protected string SerializationLocation
        {
            get
            {
                // An explicit location wins; otherwise the workbench's current VWB is used, and an
                // empty string is returned when neither is available.
                if ((string.IsNullOrEmpty(this.m_strSerializationLocation)) && (null != this._iProgram)
                    && (null != _iProgram.Workbench))
                {
                    return this._iProgram.Workbench.CurrentVwb;
                }

                return this.m_strSerializationLocation;
            }
        }

        private void SetSerializiationLocation(System.Runtime.Serialization.StreamingContext context)
        {
            // Cleared first, so a location from an earlier context does not survive a context that
            // carries none.
            m_strSerializationLocation = string.Empty;

            // A string context is taken as the file path; any other context falls back to the
            // current VWB, if the program is known.
            if (context.Context is string)
            {
                m_strSerializationLocation = context.Context as string;
            }
            else
            {
                if ((null != this._iProgram) && (null != this._iProgram.Workbench))
                {
                    this.m_strSerializationLocation = this._iProgram.Workbench.CurrentVwb;
                }
            }
        }

        private void LoadSettingsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.LoadFromFile();
        }

        private void SaveSettingsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.SaveToFile();
        }

        private void ToolStripButtonLoad_Click(object sender, EventArgs e)
        {
            this.LoadFromFile();
        }

        private void ToolStripButtonSave_Click(object sender, EventArgs e)
        {
            this.SaveToFile();
        }

        private void SetupModeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Toggles the inner edit mode and then raises ToolItemsUpdated. The update-setup item
            // is added or removed on the next GetDynamicMenu or GetDynamicToolBar call.
            this.hphV_SheetControl1.EditMode = !this.hphV_SheetControl1.EditMode;
            if (this.ToolItemsUpdated != null)
            {
                this.ToolItemsUpdated(this, e);
            }
        }

        private void ToolStripSetup_Click(object sender, EventArgs e)
        {
            // Toolbar twin of the setup menu handler, with the same toggle-then-notify order.
            this.hphV_SheetControl1.EditMode = !this.hphV_SheetControl1.EditMode;
            if (this.ToolItemsUpdated != null)
            {
                this.ToolItemsUpdated(this, e);
            }
        }

        /// <summary>
        /// The menu item and the toolbar button both route to one method, so the
        /// update-configuration request has a single entry point.
        /// </summary>
        private void deployToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.AskForUpdateConfiguration();
        }

        private void toolStripDeploy_Click(object sender, EventArgs e)
        {
            this.AskForUpdateConfiguration();
        }

        private void AskForUpdateConfiguration()
        {
            this.hphV_SheetControl1.AskForUpdateConfiguration();
        }

        #region ISaveLoadSheet Members

        public string Filter
        {
            get
            {
                // Returns the bare extension resource. The file dialogs build their full filter
                // strings from it with the IDS_LOADSAVE_FILTER_* formats.
                return Properties.Resources.IDS_FILE_EXTENSION_NAME;
            }
        }

        /// <summary>
        /// Loads the SheetControl from a file by showing a dialog box.
        /// </summary>
        /// <returns>
        /// True if the file loaded correctly, otherwise false.
        /// </returns>
        public bool Load()
        {
            return this.LoadFromFile();
        }

        /// <summary>
        /// Attempts to load the file at the specified location.
        /// </summary>
        /// <param name="Location"></param>
        /// <returns>
        /// True if the file loaded correctly, otherwise false.
        /// </returns>
        bool ISaveLoadSheet.Load(string Location)
        {
            // Path-based load with no error box; this is the same call PostLoad uses.
            return this.LoadFromFile(Location, false);
        }

        /// <summary>
        /// Saves the SheetControl by first showing a dialog box allowing
        /// the user to pick a location.
        /// </summary>
        /// <returns>
        /// The sheet saved to the location the user picked.
        /// </returns>
        public bool Save()
        {
            return this.SaveToFile();
        }

        public bool Save(string Location)
        {
            // Path-based save that does not show a warning when the workbench rejects the data.
            return this.SaveToFile(Location, false);
        }

        #endregion

        public bool SaveToFile()
        {
            // Cancelling the dialog returns false and writes nothing.
            System.Windows.Forms.SaveFileDialog sfd = new System.Windows.Forms.SaveFileDialog();

            sfd.Title = String.Format(Properties.Resources.IDS_SAVE_DIALOG_TITLE,
                Properties.Resources.IDS_USERNAME);
            sfd.Filter = String.Format(Properties.Resources.IDS_LOADSAVE_FILTER_SAVE,
                Properties.Resources.IDS_USERNAME,
                Properties.Resources.IDS_FILE_EXTENSION_NAME);

            if (System.Windows.Forms.DialogResult.OK != sfd.ShowDialog(this))
            {
                return false;
            }

            // Passing true means a SaveData rejection is reported to the user.
            return this.SaveToFile(sfd.FileName, true);
        }

        private bool SaveToFile(string strFile, bool ShowError)
        {
            // A null or empty path returns false before any serialization work.
            if (string.IsNullOrEmpty(strFile))
            {
                return false;
            }

            // The sheet is serialized to memory first, then handed to the workbench as one block
            // under the root entry name.
            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            try
            {
                if (!this.SaveToStream(ms))
                {
                    return false;
                }

                if (!this._iProgram.Workbench.SaveData(strFile, Properties.Resources.IDS_XMLROOTENTRYNAME, ms))
                {
                    // A warning appears only when the workbench rejects the data. A failed
                    // SaveToStream or a thrown exception returns false silently.
                    if (ShowError)
                    {
                        Perception.Common.PerceptionMessageBox.Show(this,
                            string.Format(Properties.Resources.IDS_ERRORSAVINGFILE,
                            strFile),
                            Properties.Resources.IDS_USERNAME,
                            System.Windows.Forms.MessageBoxButtons.OK,
                            System.Windows.Forms.MessageBoxIcon.Warning);
                    }

                    return false;
                }

                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                // finally runs on every path, including the early returns, so the memory stream is
                // always closed.
                if (null != ms)
                {
                    ms.Close();
                }
            }
        }

        /// <summary>
        /// Save the serialized sheet to a specified data stream.
        /// </summary>
        /// <param name="stream">
        /// Specified stream object.
        /// </param>
        /// <returns>
        /// True : Sheet is saved successfully.
        /// False : Sheet is not saved successfully.
        /// </returns>
        public bool SaveToStream(System.IO.Stream stream)
        {
            // A new document is used for each save, with the document itself as the parent of the
            // sheet node.
            System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();

            // The stream is written only when the whole XML tree was built; on failure the stream
            // is left untouched.
            if (!this.SaveToXml(xmlDoc, xmlDoc))
            {
                return false;
            }

            xmlDoc.Save(stream);

            return true;
        }

        /// <summary>
        /// Serializes data to XML.
        /// </summary>
        /// <param name="xmlDoc">
        /// An XmlDocument to save the data into.
        /// </param>
        /// <param name="xmlRoot">
        /// The XMLNode to save the tags under.
        /// </param>
        /// <returns>
        /// True : Serialization successful.
        /// False : Serialization Failed.
        /// </returns>
        public bool SaveToXml(System.Xml.XmlDocument xmlDoc, System.Xml.XmlNode xmlRoot)
        {
            System.Xml.XmlNode xmlThisSheet = null;
            try
            {
                // Reuses an existing sheet node if the document already has one. RemoveAll clears
                // its children and attributes, so saving twice into the same document does not
                // duplicate content.
                xmlThisSheet = Perception.XmlTools.XmlHelper.GetNode(xmlDoc, Properties.Resources.IDS_XMLROOTENTRYNAME);
                if (null != xmlThisSheet)
                {
                    xmlThisSheet.RemoveAll();
                }
                else
                {
                    // Otherwise a new node named with the root entry name is created under
                    // xmlRoot.
                    xmlThisSheet = Perception.XmlTools.XmlHelper.CreateNode(xmlDoc, xmlRoot, Properties.Resources.IDS_XMLROOTENTRYNAME);
                }
            }
            catch
            {
                // Errors while finding or creating the node report failure instead of throwing.
                return false;
            }

            if (null == xmlThisSheet)
            {
                return false;
            }

            // The inner control writes its settings beneath the sheet node, and its result is the
            // overall result.
            return this.hphV_SheetControl1.SaveToXml(xmlDoc, xmlThisSheet);
        }

        /// <summary>
        /// Loads sheet from file.
        /// </summary>
        /// <returns>
        /// Boolean flag indicating whether sheet is loaded successfully.
        /// </returns>
        public bool LoadFromFile()
        {
            System.Windows.Forms.OpenFileDialog ofd = new System.Windows.Forms.OpenFileDialog();
            ofd.Title = String.Format(Properties.Resources.IDS_OPEN_DIALOG_TITLE,
                Properties.Resources.IDS_USERNAME);
            ofd.Filter = String.Format(Properties.Resources.IDS_LOADSAVE_FILTER_LOAD,
                Properties.Resources.IDS_USERNAME,
                Properties.Resources.IDS_FILE_EXTENSION_NAME);

            // Cancelling the dialog returns false with no message.
            if (System.Windows.Forms.DialogResult.OK != ofd.ShowDialog(this))
            {
                return false;
            }

            // Passing true means any load failure is reported to the user.
            return this.LoadFromFile(ofd.FileName, true);
        }

        protected bool LoadFromFile(string FileName, bool ShowError)
        {
            bool bSuccess = false;
            System.IO.Stream stream = null;

            try
            {
                // Returning here still runs finally, so with ShowError a missing program also
                // shows the load warning.
                if (null == this._iProgram)
                {
                    return bSuccess;
                }

                // The workbench supplies the stored block for this file and root entry name
                // through the out stream; a false result counts as failure.
                if (!this._iProgram.Workbench.LoadData(FileName, Properties.Resources.IDS_XMLROOTENTRYNAME, out stream))
                {
                    return bSuccess;
                }

                this.LoadFromStream(stream);

                // Success here means LoadFromStream returned without throwing; it returns no
                // result of its own.
                bSuccess = true;
            }
            catch
            {
                bSuccess = false;
            }
            finally
            {
                // The stream comes from the workbench and is closed on every path, including
                // failures.
                if (null != stream)
                {
                    stream.Close();
                }

                // A single warning covers every failure: no program, a LoadData refusal, or an
                // exception.
                if (!bSuccess && ShowError)
                {
                    Perception.Common.PerceptionMessageBox.Show(this,
                        string.Format(Properties.Resources.IDS_ERRORLOADINGFILE, FileName),
                        Properties.Resources.IDS_USERNAME,
                        System.Windows.Forms.MessageBoxButtons.OK,
                        System.Windows.Forms.MessageBoxIcon.Warning);
                }
            }

            return bSuccess;
        }

        /// <summary>
        /// Loads data from a specified data stream and sets it.
        /// to all UI windows.
        /// </summary>
        /// <param name="stream">
        /// Specified data stream object.
        /// </param>
        public void LoadFromStream(System.IO.Stream stream)
        {
            System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
            // A null resolver stops Load from fetching external resources such as DTDs or entities
            // referenced by the data.
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(stream);

            // The bool result of LoadFromXml is not passed on from here.
            this.LoadFromXml(xmlDoc);
        }

        public bool LoadFromXml(System.Xml.XmlNode xmlRoot)
        {
            // Looks up the node named with the same root entry name that SaveToXml writes; without
            // it nothing is loaded and false is returned.
            System.Xml.XmlNode xmlThisSheet = Perception.XmlTools.XmlHelper.GetNode(xmlRoot, Properties.Resources.IDS_XMLROOTENTRYNAME);
            if (null == xmlThisSheet)
            {
                return false;
            }

            return this.hphV_SheetControl1.LoadFromXml(xmlThisSheet);
        }

        #endregion

        private void Register()
        {
            // Registration belongs to the inner control; this sheet only forwards the call from
            // Initialize.
            this.hphV_SheetControl1.Register();
        }

        private void UnRegister()
        {
            // Called from the disposal handler to undo Register.
            this.hphV_SheetControl1.UnRegister();
        }

        internal void RebuildDynamicMenu(EventArgs e)
        {
            // Raises RebuildDynamicMenuRequested first and ToolItemsUpdated second, so listeners
            // see the menu rebuild request before the general update.
            if (this.RebuildDynamicMenuRequested != null)
            {
                this.RebuildDynamicMenuRequested(this, e);
            }
            if (this.ToolItemsUpdated != null)
            {
                this.ToolItemsUpdated(this, e);
            }
        }

        internal void RebuildToolItems(EventArgs e)
        {
            // Lighter variant that signals only that the tool items changed.
            if (this.ToolItemsUpdated != null)
            {
                this.ToolItemsUpdated(this, e);
            }
        }

        internal void SetSetupMode(bool SetupEnabled)
        {
            // Keeps the menu item and the toolbar button checked in step, so both always show the
            // same setup state.
            this.setupModeToolStripMenuItem.Checked = SetupEnabled;
            this.toolStripSetup.Checked = SetupEnabled;
        }

        internal void SetRestrictionIDs()
        {
            // Both setup controls get the same EditMode restriction tag, so whatever reads the Tag
            // treats them alike.
            this.setupModeToolStripMenuItem.Tag = HPHVRestrictionID.EditMode;
            this.toolStripSetup.Tag = HPHVRestrictionID.EditMode;
        }

        private void SheetDisposed(object sender, EventArgs e)
        {
            // Skips unregistering when IsDisposed is already true when the event runs.
            if (this.IsDisposed)
            {
                return;
            }

            try
            {
                // Exceptions from unregistering are swallowed so disposal continues.
                this.UnRegister();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Raised after setup mode is toggled and from RebuildDynamicMenu and RebuildToolItems.
        /// </summary>
        public event EventHandler ToolItemsUpdated;

        /// <summary>
        /// Raised only from RebuildDynamicMenu.
        /// </summary>
        public event EventHandler RebuildDynamicMenuRequested;

        #region Component Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Designer disposal: the container that owns contextMenuStrip1 is released only on an
            // explicit Dispose.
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SheetControl));
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.loadSettingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveSettingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.setupModeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItemUpdateSetup = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonLoad = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonSave = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSetup = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonUpdateSetup = new System.Windows.Forms.ToolStripButton();
            this.hphV_SheetControl1 = new HPHV_SheetControl();
            this.toolStrip1.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonLoad,
            this.toolStripButtonSave,
            this.toolStripSeparator1,
            this.toolStripSetup,
            this.toolStripButtonUpdateSetup});
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.Name = "toolStrip1";
            // 
            // toolStripButtonLoad
            // 
            this.toolStripButtonLoad.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonLoad.Image = global::Perception.Sheets.HPHV.Formulas.Properties.Resources.Open24x24;
            resources.ApplyResources(this.toolStripButtonLoad, "toolStripButtonLoad");
            this.toolStripButtonLoad.Name = "toolStripButtonLoad";
            this.toolStripButtonLoad.Click += new System.EventHandler(this.ToolStripButtonLoad_Click);
            // 
            // toolStripButtonSave
            // 
            this.toolStripButtonSave.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonSave.Image = global::Perception.Sheets.HPHV.Formulas.Properties.Resources.Save24x24;
            resources.ApplyResources(this.toolStripButtonSave, "toolStripButtonSave");
            this.toolStripButtonSave.Name = "toolStripButtonSave";
            this.toolStripButtonSave.Click += new System.EventHandler(this.ToolStripButtonSave_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // toolStripSetup
            // 
            this.toolStripSetup.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripSetup.Image = global::Perception.Sheets.HPHV.Formulas.Properties.Resources.enter_edit_mode_simple_blue_16x16;
            resources.ApplyResources(this.toolStripSetup, "toolStripSetup");
            this.toolStripSetup.Name = "toolStripSetup";
            this.toolStripSetup.Click += new System.EventHandler(this.ToolStripSetup_Click);
            // 
            // toolStripButtonUpdateSetup
            // 
            this.toolStripButtonUpdateSetup.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonUpdateSetup.Image = global::Perception.Sheets.HPHV.Formulas.Properties.Resources.UpdateConfiguration_16_16;
            resources.ApplyResources(this.toolStripButtonUpdateSetup, "toolStripButtonUpdateSetup");
            this.toolStripButtonUpdateSetup.Name = "toolStripButtonUpdateSetup";
            this.toolStripButtonUpdateSetup.Click += new System.EventHandler(this.toolStripDeploy_Click);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.loadSettingsToolStripMenuItem,
            this.saveSettingsToolStripMenuItem,
            this.toolStripMenuItem1,
            this.setupModeToolStripMenuItem,
            this.ToolStripMenuItemUpdateSetup});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
            // 
            // loadSettingsToolStripMenuItem
            // 
            this.loadSettingsToolStripMenuItem.Image = global::Perception.Sheets.HPHV.Formulas.Properties.Resources.Open24x24;
            this.loadSettingsToolStripMenuItem.Name = "loadSettingsToolStripMenuItem";
            resources.ApplyResources(this.loadSettingsToolStripMenuItem, "loadSettingsToolStripMenuItem");
            this.loadSettingsToolStripMenuItem.Click += new System.EventHandler(this.LoadSettingsToolStripMenuItem_Click);
            // 
            // saveSettingsToolStripMenuItem
            // 
            this.saveSettingsToolStripMenuItem.Image = global::Perception.Sheets.HPHV.Formulas.Properties.Resources.Save24x24;
            this.saveSettingsToolStripMenuItem.Name = "saveSettingsToolStripMenuItem";
            resources.ApplyResources(this.saveSettingsToolStripMenuItem, "saveSettingsToolStripMenuItem");
            this.saveSettingsToolStripMenuItem.Click += new System.EventHandler(this.SaveSettingsToolStripMenuItem_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            resources.ApplyResources(this.toolStripMenuItem1, "toolStripMenuItem1");
            // 
            // setupModeToolStripMenuItem
            // 
            this.setupModeToolStripMenuItem.Image = global::Perception.Sheets.HPHV.Formulas.Properties.Resources.enter_edit_mode_simple_blue_16x16;
            this.setupModeToolStripMenuItem.Name = "setupModeToolStripMenuItem";
            resources.ApplyResources(this.setupModeToolStripMenuItem, "setupModeToolStripMenuItem");
            this.setupModeToolStripMenuItem.Click += new System.EventHandler(this.SetupModeToolStripMenuItem_Click);
            // 
            // ToolStripMenuItemUpdateSetup
            // 
            this.ToolStripMenuItemUpdateSetup.Image = global::Perception.Sheets.HPHV.Formulas.Properties.Resources.UpdateConfiguration_16_16;
            this.ToolStripMenuItemUpdateSetup.Name = "ToolStripMenuItemUpdateSetup";
            resources.ApplyResources(this.ToolStripMenuItemUpdateSetup, "ToolStripMenuItemUpdateSetup");
            this.ToolStripMenuItemUpdateSetup.Click += new System.EventHandler(this.deployToolStripMenuItem_Click);
            // 
            // hphV_SheetControl1
            // 
            resources.ApplyResources(this.hphV_SheetControl1, "hphV_SheetControl1");
            this.hphV_SheetControl1.Name = "hphV_SheetControl1";
            // 
            // SheetControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.hphV_SheetControl1);
            this.Controls.Add(this.toolStrip1);
            this.Name = "SheetControl";
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }

    /// <summary>
    /// Provides information about this sheet to VWB.
    /// </summary>
    public class SheetControlInfoProvider : ISheetInformationProvider
    {
        #region ISheetInformationProvider Members

        /// <summary>
        /// The name of the user control.
        /// </summary>
        public string Name
        {
            // Same resource name that SheetControl uses as its default UserName.
            get { return Properties.Resources.IDS_USERNAME; }
        }

        /// <summary>
        /// Icon for the user control.
        /// </summary>
        public System.Drawing.Icon Icon
        {
            // Same icon resource that SheetControl.Icon returns.
            get { return HPHV.Formulas.Properties.Resources.SheetIcon; }
        }

        /// <summary>
        /// Preferred sheet index.
        /// </summary>
        public int PreferredSheetIndex
        {
            // Always -1 for this sheet type.
            get { return -1; }
        }

        /// <summary>
        /// Indicates whether sheets of this type can be
        /// manually created by the user (via the New menu).
        /// </summary>
        public ManuallyCreateType ManuallyCreatable
        {
            // Sheets of this type can be created more than once.
            get { return ManuallyCreateType.Multiple; }
        }

        #endregion
    }

    /// <summary>
    /// Provides basic information about the sheet control to VWBN.
    /// </summary>
    public class SheetControlInfoRetriever : ISheetInfoRetriever
    {
        #region ISheetInfoRetriever Members

        /// <summary>
        /// Description of the sheet for VWB.
        /// </summary>
        /// <param name="item">Type of information being requested.</param>
        /// <param name="Information">Data providing requested information.</param>
        /// <returns>Returns the type of the object set in Information.</returns>
        public Type GetInformation(InformationItem item, out object Information)
        {
            // Each branch assigns the out value; the returned Type is that value's runtime type,
            // so the caller can check it before casting.
            switch (item)
            {
                case InformationItem.SheetDescription:
                    Information = HPHV.Formulas.Properties.Resources.IDS_SHEET_DESCRIPTION;
                    break;

                case InformationItem.LicenseKeyOption:
                    // The license option list holds a single entry.
                    List<long> licenseKeyOptions = new List<long>();

                    licenseKeyOptions.Add(0xA08L);

                    Information = licenseKeyOptions;
                    break;

                case InformationItem.SheetBaseID:
                    // The restriction ID is cast to RestrictionBase before it is boxed into
                    // Information.
                    Information = (Perception.RestrictionBase)Perception.RestrictionID.SP_SpecPane;
                    break;

                default:
                    // Unknown items get a plain object, so the returned type is System.Object.
                    Information = new object();
                    break;
            }

            return Information.GetType();
        }

        #endregion
    }

}
