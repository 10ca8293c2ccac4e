/*
 * Hosts an editor for one power-analysis setup: a canvas of blocks and measurement points, side
 * task panels, a context menu and a toolbar. The control owns at most one IPWSetup at a time,
 * which is loaded from a workbench file (the Creator stream first, then a classic stream that gets
 * converted), built from a template, or cleared. SetupControl hands that setup to every panel, and
 * CleanUpPowerWizardSetup takes it back and disposes it. A formulas-dirty flag drives real-time
 * formula generation on a background task behind a modal wait dialog. Generation runs only while
 * acquisition is Idle and the formula database is initialized, and afterwards rebuilds read-only
 * review sheets from the measurement points' data providers. The same setup is exposed through the
 * eDrive interfaces for remote values and configuration strings, and it is persisted through sheet
 * serialization, where OnHandleCreated either builds a fresh setup or leaves loading to PostLoad.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;

using Perception.Common;
using Perception.Common.ExtensionMethods;
using Perception.Common.Helpers;
using Perception.Components;
using Perception.Components.HarmonicAnalysis;
using Perception.EngineCommon;
using Perception.ILO.Engine;
using Perception.ILO.Interops.Engine;
using Perception.Interfaces;
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Data.DataHandling;
using Perception.PowerWizard.Data.Formula;
using Perception.PowerWizard.Data.MeasurementMethods;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Properties;
using Perception.PowerWizard.RPC;
using Perception.Serialization;
using Perception.Sheets;
using Perception.Controls;

using Perception.Core;
using Perception.Core.Binding;
using Perception.Core.Diagnostics;
using Perception.Core.Property;
using Perception.Core.Extensions;

using TimeDisplayLib;

using TimeView;
using Perception.PowerWizard.Classic;

namespace Perception.PowerWizard
{
    /// <summary>
    /// Besides being the editor UI, the class answers the host sheet through IeDriveSetup and
    /// IeDriveSetupControl: menus, toolbar, serialization, pre-start checks and remote actions. It
    /// carries a freeze flag through IPWFrozen, and after deserialization it turns stored harmonics
    /// sheet names back into sheet objects through IDeserializationCallback.
    /// </summary>
    public class PowerWizardUserControl : UserControl, IeDriveSetup, IeDriveSetupControl, INotifyPropertyChanged, IPWFrozen, IDeserializationCallback
    {

        #region Fields

        /// <summary>
        /// Drop-down property window for the selected block, measurement point or efficiency block.
        /// OnDisposed disposes it and sets it to null, which is why the rest of the class reaches
        /// it with null-conditional calls.
        /// </summary>
        private PropertiesForm _propertiesForm = new PropertiesForm();

        /// <summary>
        /// The one active setup. It stays null until InitializePowerWizardSetup, a load or a
        /// template build creates it. SetupControl refuses to replace a non-null value, so every
        /// path that installs a new setup must call CleanUpPowerWizardSetup first.
        /// </summary>
        private IPWSetup _powerWizardSetup;
        /// <summary>
        /// Kept apart from the setup so that SetPowerWizardHardwareManager can unhook the previous
        /// manager's events before it switches to a new one.
        /// </summary>
        private IPWHardwareManager _powerWizardHardwareManager;
        /// <summary>
        /// Default template. The constructor always overwrites it, and it picks the diagram that
        /// TemplateHelper builds and the channel assignment it applies.
        /// </summary>
        private PWTemplateType _templateType = PWTemplateType.ThreePhase_DriveLine;
        private Deployer _deployer = Deployer.Instance;
        private OpenFileDialog _openSetupFileDialog;
        private SaveFileDialog _saveSetupFileDialog;
        /// <summary>
        /// Read and written only through FormulasDirty and SetFormulasDirty, so that
        /// FormulasDirtyChanged is raised. GenerateRTFDBFormulasInternal clears it as soon as
        /// generation has started.
        /// </summary>
        private bool _formulasDirty;
        /// <summary>
        /// Deserialize sets this flag and every load attempt clears it again. OnHandleCreated reads
        /// it to choose between building a default setup and leaving the stored setup for PostLoad.
        /// </summary>
        private bool _deserialized = false;
        /// <summary>
        /// True between an auto-connect made at the end of SetMainframeConnections and the
        /// following MainframeConnection end event. While it is set, SetFormulasDirty does not
        /// generate, because the MainframeConnection handler does that itself.
        /// </summary>
        private bool _autoConnectCalled = false;
        /// <summary>
        /// Backing value for IPWFrozen.Frozen. The hardware-manager handler resets it automatically
        /// when acquisition returns to Idle.
        /// </summary>
        private bool _frozen = false;
        private OpenFileDialog _openSetpointMappingFileDialog;
        private SaveFileDialog _saveSetpointMappingFileDialog;
        private IeDriveSetupSheet _eDriveSetupSheet;
        /// <summary>
        /// Sheet objects made by CreateHarmonicAnalysisSheet. At the next rebuild they are removed,
        /// and the list is filled again.
        /// </summary>
        private List<ISheet> _createdHarmonicsSheets = new List<ISheet>();
        /// <summary>
        /// Holds sheet names only between Deserialize and OnDeserialization, which resolves them
        /// into _createdHarmonicsSheets and then empties this list.
        /// </summary>
        private List<string> _loadedHarmonicsSheets = new List<string>();
        /// <summary>
        /// Used three ways: as a SerializationInfo key, as the workbench data-stream name for the
        /// setup XML, and as the property name in the notification sent after a load.
        /// </summary>
        private const string serPowerWizardSetup = "PowerWizardSetup";
        private const string serSetpointFileEnabled = "SetpointFileEnabled";
        private const string serCreatedHarmonicsSheets = "CreatedHarmonicsSheets";
        private IProgram _program;
        private IPWLiveLayoutSetup _powerWizardLiveLayoutSetup;
        private PowerWizardRPC m_RpcServer;
        private Type _eDriveClassicSetupType;
        /// <summary>
        /// Set after a template diagram has been built without channels, so that the first
        /// channel-collection change assigns the template's channels. It is cleared once they are
        /// assigned and also on clean-up.
        /// </summary>
        private bool _applyTemplateChannels = false;
        /// <summary>
        /// Kept after a classic setup has been converted, so that its channels can be attached once
        /// the hardware channel list changes. It is disposed and set to null when AttachChannels
        /// succeeds.
        /// </summary>
        private ClassicToCreatorConverter _classicConverter = null;
        private RecordingManager _recordingManager;
        const string SETPOINT_MAPPING_FOLDER = @"Setpoint Mapping";
        /// <summary>
        /// Set only while ForceIdleAndGenerateRTFDBFormulas drives acquisition to Idle and
        /// generates. It keeps GenerateRTFDBFormulasIfNeeded from starting a second generation from
        /// the state-change notification.
        /// </summary>
        bool _forcingIdle = false;

        /// <summary>
        /// Each result sheet has a current name, one or two older names that are looked up so that
        /// an existing sheet is reused and renamed, and a name for its display component.
        /// </summary>
        const string SHEETNAME_INPUT_SIGNALS = @"Input Signals";
        const string SHEETNAME_INPUT_SIGNALS_OLD1 = @"eDrive - Display";
        const string SHEETNAME_INPUT_SIGNALS_OLD2 = @"eDrive - Input Signals";
        const string DISPLAYNAME_INPUT_SIGNALS = @"Display - Input Signals";

        const string SHEETNAME_CYCLE_CHECK = @"CycleCheck";
        const string SHEETNAME_CYCLE_CHECK_OLD = @"eDrive - CycleCheck";
        const string DISPLAYNAME_CYCLE_CHECK = @"Display - CycleCheck";

        const string SHEETNAME_POWER = @"Power";
        const string SHEETNAME_POWER_OLD = @"eDrive - Power";
        const string DISPLAYNAME_POWER = @"Display - Power";

        const string SHEETNAME_SPACEVECTOR = @"SpaceVectors";
        const string SHEETNAME_SPACEVECTOR_OLD1 = @"SpaceVector";
        const string SHEETNAME_SPACEVECTOR_OLD2 = @"eDrive - SpaceVector";
        const string DISPLAYNAME_SPACEVECTOR = @"Display - SpaceVectors";

        const string SHEETNAME_PHASOR = @"Phasors";
        const string SHEETNAME_PHASOR_OLD1 = @"Phasor";
        const string SHEETNAME_PHASOR_OLD2 = @"eDrive - Phasor";
        const string DISPLAYNAME_PHASOR = @"Display - Phasors";

        /// <summary>
        /// The harmonics sheet names get a quoted measurement-point name appended, and there is one
        /// sheet per point.
        /// </summary>
        const string SHEETNAME_HARMONICS = @"Harmonics";
        const string DISPLAYNAME_HARMONICS = @"Display - Harmonics";
        const string DISPLAYNAME_HARMONICS_CURRENTS = @"Harmonic Display - Currents";
        const string DISPLAYNAME_HARMONICS_VOLTAGES = @"Harmonic Display - Voltages";

        #endregion

        #region Events

        /// <summary>
        /// The backing delegate is private, so the interface event can be raised only through
        /// NotifyPropertyChanged, and OnDisposed can check that every subscriber has left.
        /// </summary>
        private event PropertyChangedEventHandler _propertyChanged;

        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { _propertyChanged += value; }
            remove { _propertyChanged -= value; }
        }

        private void NotifyPropertyChanged(string name)
        {
            _propertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// Raised by SetFormulasDirty only when the flag actually changes value, never when the
        /// same value is set again.
        /// </summary>
        internal event EventHandler FormulasDirtyChanged;

        #endregion

        #region Constructor

        /// <summary>
        /// InitUserControl must run first, because it creates the designer controls that the later
        /// steps and the event handlers reach. The Preferences hook feeds
        /// OnPreferencesPropertyChanged. The recording-manager hook keeps the setpoint folder
        /// current when the remote storage location moves.
        /// </summary>
        public PowerWizardUserControl(IeDriveSetupSheet eDriveSetupSheet, PWTemplateType templateType, Type eDriveClassicSetupType)
        {
            InitUserControl();
            _eDriveSetupSheet = eDriveSetupSheet;
            _templateType = templateType;
            _eDriveClassicSetupType = eDriveClassicSetupType;
            // Monitor persistent properties
            PropertyChanged.HookPropertyChanged(Preferences.Instance,
                new PropertyChangedEventHandler(OnPreferencesPropertyChanged));


            // The factory may return null. SetStorageLocation still works then, because
            // GetStorageLocation gives an empty folder for a null manager.
            _recordingManager = RecordingManagerFactory.Create();
            if (_recordingManager != null)
                _recordingManager.RemoteStorageLocationChanged += new RecordingManager.RemoteStorageLocationChangedDelegate(recordingManager_RemoteStorageLocationChanged);

            SetStorageLocation(_recordingManager, SETPOINT_MAPPING_FOLDER);
        }

        /// <summary>
        /// Reverses every subscription made in the constructor and in InitUserControl, then tears
        /// down the setup and the RPC server. It is hooked to Disposed, so it runs in addition to
        /// the designer's Dispose override.
        /// </summary>
        private void OnDisposed(object sender, EventArgs e)
        {
            taskpanelAcquisition.SizeChanged -= TaskpanelControlSizeChanged;
            taskpanelAcquisitionSetup.SizeChanged -= TaskpanelControlSizeChanged;

            if (_recordingManager != null)
                _recordingManager.RemoteStorageLocationChanged -= new RecordingManager.RemoteStorageLocationChangedDelegate(recordingManager_RemoteStorageLocationChanged);
            _recordingManager = null;

            PropertyChanged.UnhookPropertyChanged(Preferences.Instance,
                new PropertyChangedEventHandler(OnPreferencesPropertyChanged));
            UpdatePerformanceManager.EndDeferUpdates -= UpdatePerformanceManager_EndDeferUpdates;

            // Passing null unhooks the live-layout object currently tracked and tracks nothing
            // afterwards.
            SetPowerWizardLiveLayoutSetup(null);
            _deployer.DeployRequested -= OnDeployRequested;
            if (canvas != null)
            {
                canvas.ActiveObjectChanged -= Canvas_ActiveObjectChanged;
                canvas.ActiveObjectDoubleClicked -= Canvas_ActiveObjectDoubleClicked;

            }

            UnhookSplitContainer();

            if (_saveSetupFileDialog != null)
                _saveSetupFileDialog.FileOk -= SaveSetupFileDialog_FileOk;

            if (_propertyChanged != null)
            {
                // By this point every outside subscriber should have unsubscribed. The assert logs
                // it when any are left, and the delegate is then dropped in any case.
                DiagnosticsLogger.Assert(_propertyChanged.GetInvocationList().Length == 0, @"PowerWizardUserControl::OnDisposed -> Not all propertychanged subscribers have unhooked");
                _propertyChanged = null;
            }

            _propertiesForm?.Dispose();
            _propertiesForm = null;

            // Detaches every panel from the setup and disposes the setup. Nothing happens when no
            // setup exists.
            CleanUpPowerWizardSetup();

            RemoveResultSheets();

            if (m_RpcServer != null)
            {
                m_RpcServer.Dispose();
            }
            m_RpcServer = null;
        }

        /// <summary>
        /// Builds the designer controls, configures painting and dialogs, and subscribes to canvas,
        /// performance-manager, deployer, panel-size and splitter events. It runs once, from the
        /// constructor.
        /// </summary>
        private void InitUserControl()
        {
            InitializeComponent();
            // Double buffering and all-painting-in-WM_PAINT reduce flicker. ResizeRedraw is
            // switched off, so a resize does not force a full repaint; TaskpanelControlSizeChanged
            // invalidates explicitly instead.
            this.SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.ResizeRedraw, false);

            // The task panel gets a vertical gradient between two ColorHelper colours, with a
            // third colour for the border.
            taskPanel.GradientColor1 = ColorHelper.SELDAVIK_NAVY_BLUE;
            taskPanel.GradientColor2 = ColorHelper.SELDAVIK_MACHINE_BLUE;
            taskPanel.BorderColor = ColorHelper.SELDAVIK_DARK_BLUE;
            taskPanel.LinearGradientMode = LinearGradientMode.Vertical;

            // Load/Save File Dialogs
            _openSetupFileDialog = new OpenFileDialog();
            _openSetupFileDialog.Title = Resources.IDS_LOADSETUP_TITLE;
            _openSetupFileDialog.Filter = Resources.IDS_LOADSAVESETUP_FILTER_LOAD;
            _openSetupFileDialog.DefaultExt = Resources.IDS_LOADSAVESETUP_DEFAULTEXT;
            _saveSetupFileDialog = new SaveFileDialog();
            _saveSetupFileDialog.Title = Resources.IDS_SAVESETUP_TITLE;
            _saveSetupFileDialog.Filter = Resources.IDS_LOADSAVESETUP_FILTER_SAVE;
            _saveSetupFileDialog.DefaultExt = Resources.IDS_LOADSAVESETUP_DEFAULTEXT;
            // The built-in overwrite prompt is turned off because SaveSetupFileDialog_FileOk shows
            // its own confirmation.
            _saveSetupFileDialog.OverwritePrompt = false;
            _saveSetupFileDialog.FileOk += SaveSetupFileDialog_FileOk;

            // SetpointMap Load/Save File Dialogs
            _openSetpointMappingFileDialog = new OpenFileDialog();
            _openSetpointMappingFileDialog.Title = Resources.IDS_LOADMAPPING_TITLE;
            _openSetpointMappingFileDialog.Filter = Resources.IDS_LOADMAPPING_FILTER;
            _openSetpointMappingFileDialog.DefaultExt = Resources.IDS_LOADMAPPING_DEFAULT_EXT;
            _saveSetpointMappingFileDialog = new SaveFileDialog();
            _saveSetpointMappingFileDialog.Title = Resources.IDS_SAVEMAPPING_TITLE;
            _saveSetpointMappingFileDialog.Filter = Resources.IDS_SAVEMAPPING_FILTER;
            _saveSetpointMappingFileDialog.DefaultExt = Resources.IDS_SAVEMAPPING_DEFAULT_EXT;

            if (canvas != null)
            {
                canvas.ActiveObjectChanged += Canvas_ActiveObjectChanged;
                canvas.ActiveObjectDoubleClicked += Canvas_ActiveObjectDoubleClicked;
            }
            // The initial call with a null old object sets up the live properties and the
            // drop-down for whatever the canvas has active at start, or for nothing.
            Canvas_ActiveObjectChanged(null, canvas?.ActiveObject);

            // Monitor Common Performance Manager to Enable Auto-Connect when not in UserMode!!
            UpdatePerformanceManager.EndDeferUpdates += UpdatePerformanceManager_EndDeferUpdates;

            _deployer.DeployRequested += OnDeployRequested;
            taskpanelAcquisition.SizeChanged += TaskpanelControlSizeChanged;
            taskpanelAcquisitionSetup.SizeChanged += TaskpanelControlSizeChanged;
            // Monitor Splitter Setting
            HookSplitContainer();

            // Lets the split container ask the canvas for its vertical splitter positions.
            splitContainer.SetSplitterPositionsCallback(canvas.SplitterVerticalPositions);

            // Cleanup is tied to the Disposed event rather than to the Dispose override, which is
            // left as the designer wrote it.
            this.Disposed += OnDisposed;
        }

        /// <summary>
        /// Marshals to the UI thread. An object that implements several of these interfaces gets
        /// each matching live-properties setup in turn. The live-layout tracking then switches to
        /// the object (null when it is not an IPWLiveLayoutSetup), and panel 2 collapses or shows
        /// to match.
        /// </summary>
        private void SetActiveObjectPropertiesUI(object sender, bool enabled)
        {
            UIInvokers.InvokeOnUI(this, delegate
                                            {
                                                if (sender is IPWBlock)
                                                    _liveProperties.SetupBlockLiveProperties(sender as IPWBlock, this);

                                                if (sender is IPWMeasurementPoint)
                                                    _liveProperties.SetupMeasurementPointLiveProperties(sender as IPWMeasurementPoint, this);

                                                if (sender is IPWEfficiencyBlock)
                                                    _liveProperties.SetupEfficiencyBlockLiveProperties(sender as IPWEfficiencyBlock, this);

                                                if (sender is IPWDiagram)
                                                    _liveProperties.SetupDiagramLiveProperties(sender as IPWDiagram, this);

                                                SetPowerWizardLiveLayoutSetup(sender as IPWLiveLayoutSetup);
                                                SetLiveLayoutSetupUI(_powerWizardLiveLayoutSetup);
                                            });
        }

        /// <summary>
        /// Shows the drop-down only for objects that have properties. With the
        /// ShowSetupOnDoubleClick preference on, a plain selection does nothing and only a
        /// double-click opens it. With the preference off, any selection opens it. Objects without
        /// properties force it hidden.
        /// </summary>
        private void ShowPropertiesUI(object sender, bool doubleClick)
        {
            UIInvokers.InvokeOnUI(this, delegate
            {
                if (ShowProperties(sender))
                {
                    if (doubleClick || !Preferences.Instance.ShowSetupOnDoubleClick)
                        BaseDropDownControl.ShowDropDownControl(_propertiesForm, this, taskPanel.Location, PropertiesCloseAllowed);
                }
                else
                {
                    BaseDropDownControl.HideDropDownControl(_propertiesForm, true);
                }
            });
        }

        /// <summary>
        /// The drop-down may close only once the canvas's active object no longer has properties,
        /// for example after the user selects empty canvas or the diagram.
        /// </summary>
        private bool PropertiesCloseAllowed()
        {
            return !ShowProperties(canvas?.ActiveObject);
        }

        /// <summary>
        /// Only blocks, measurement points and efficiency blocks open the drop-down. A diagram
        /// still gets live properties in SetActiveObjectPropertiesUI, but no drop-down.
        /// </summary>
        private bool ShowProperties(object activeObject)
        {
            if (activeObject is IPWBlock)
                return true;

            if (activeObject is IPWMeasurementPoint)
                return true;

            if (activeObject is IPWEfficiencyBlock)
                return true;

            return false;
        }

        /// <summary>
        /// Unhooking before replacing keeps the old object from raising events into this control.
        /// Null is accepted and just leaves nothing tracked.
        /// </summary>
        private void SetPowerWizardLiveLayoutSetup(IPWLiveLayoutSetup powerWizardLiveLayoutSetup)
        {
            UnhookPowerWizardLiveLayoutSetup(_powerWizardLiveLayoutSetup);
            _powerWizardLiveLayoutSetup = powerWizardLiveLayoutSetup;
            HookPowerWizardLiveLayoutSetup(_powerWizardLiveLayoutSetup);
        }

        #endregion

        #region Properties

        public IPWSetup PowerWizardSetup
        {
            get { return _powerWizardSetup; }
        }

        internal IeDriveSetupSheet eDriveSetupSheet
        {
            get { return _eDriveSetupSheet; }
        }

        #endregion

        #region Menu

        /// <summary>
        /// Returns null once the control is disposed. Restriction IDs are stamped on the items
        /// before they are returned, and only items marked Available are returned; disabled items
        /// are still included.
        /// </summary>
        private ToolStripItem[] GetDynamicMenuInternal()
        {
            var contextMenu = cmsPowerWizard;
            if (IsDisposed || contextMenu == null)
            {
                return null;
            }

            // The host reads the Tag of each returned item, so the tags must be in place before
            // the items leave this method.
            SetRestrictionIDs();

            var items = new List<ToolStripItem>();
            foreach (ToolStripItem item in contextMenu.Items)
            {
                if (item.Available)
                {
                    items.Add(item);
                }
            }

            return items.ToArray();
        }

        #endregion

        #region ToolBar

        /// <summary>
        /// Unlike the menu, every toolbar item is returned whatever its availability, copied into a
        /// new array.
        /// </summary>
        private ToolStripItem[] GetDynamicToolBarInternal()
        {
            var toolStrip = DynamicToolstrip;
            if (IsDisposed || toolStrip == null)
            {
                return null;
            }

            SetRestrictionIDs();

            var retItems = new ToolStripItem[toolStrip.Items.Count];
            toolStrip.Items.CopyTo(retItems, 0);
            return retItems;
        }

        #endregion

        #region Setup File IO Methods

        /// <summary>
        /// Serializes the current setup to XML in memory under a "PowerWizard" root, stamped with
        /// the application version. The stream is rewound to 0 so the caller reads from the start,
        /// and the caller owns it and must close it. Any failure is logged and gives null.
        /// </summary>
        private Stream GetPowerWizardSetup()
        {
            try
            {
                XmlFormatter formatter = new XmlFormatter();
                formatter.DocumentElementName = "PowerWizard";
                formatter.ObjectRootName = "setup";
                formatter.Version = Application.ProductVersion;
                MemoryStream memoryStream = new MemoryStream(1024);
                formatter.Serialize(memoryStream, _powerWizardSetup);
                memoryStream.Seek(0, SeekOrigin.Begin);
                return memoryStream;
            }
            catch (Exception e)
            {
                DiagnosticsLogger.ReportException(e);
                return null;
            }
        }

        /// <summary>
        /// Runs a progress dialog on its own UI thread while the load runs on the calling thread,
        /// so the dialog keeps painting during a long load. The dialog and its icon image are
        /// disposed in finally, whatever the outcome.
        /// </summary>
        private bool LoadFromFileWithWaitDialog(string fileName)
        {
            Perception.Dialogs.ProgressWaitDialog progressForm = null;
            Image imageProgress = null;

            try
            {
                Perception.Dialogs.Threads.ProgressInfo progressInfo = new Perception.Dialogs.Threads.ProgressInfo(false);
                progressInfo.Message = Resources.IDS_PLEASE_WAIT_MESSAGE_LOADING;

                imageProgress = ImageHelper.GetResizedImageFromIcon(Resources.SheetIcon, 32, 32);
                progressForm = new Perception.Dialogs.ProgressWaitDialog((Thread)null, progressInfo, true, imageProgress);
                PerceptionThread thread = PerceptionThread.CreateUIThread(delegate
                {
                    try
                    {
                        progressForm.TopMost = true;
                        progressForm.KeepFocussed = true;
                        progressForm.ShowDialog();
                    }
                    catch (Exception e)
                    {
                        DiagnosticsLogger.ReportException(e);
                    }
                }, "LoadTemplate_ProgressDialog");
                thread.Start();

                // The flag is set and generation requested whether or not the load succeeded.
                // GenerateRTFDBFormulas checks the flag again, so it does nothing if the property
                // setter has already generated and cleared it.
                bool result = LoadFromFile(fileName);
                FormulasDirty = true;

                GenerateRTFDBFormulas(true);

                return result;
            }
            catch (Exception e)
            {
                DiagnosticsLogger.ReportException(e);
                return false;
            }
            finally
            {
                progressForm?.SafeDispose();
                progressForm = null;

                imageProgress?.Dispose();
                imageProgress = null;
            }
        }

        /// <summary>
        /// An empty or null name fails at once. Otherwise the load is made with error prompts
        /// turned on.
        /// </summary>
        private bool LoadFromFile(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return false;
            }
            return LoadFromFile(fileName, true);
        }

        /// <summary>
        /// Reads a recording file's setup stream and engine-settings stream. It builds a map from
        /// the key "mainframe~recorder physical name~channel physical name" to formula inputs for
        /// the two power groups, and deserializes the setup into the out parameter. When either
        /// stream is missing, a message is shown and both results are null. A later deserialization
        /// failure still returns the map, with a null setup. The caller must dispose the setup.
        /// </summary>
        private Dictionary<String, IPWChannelFormulaInput> LoadFormulaPropertiesFile(string fileName, out IPWSetup powerWizardSetup)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                powerWizardSetup = null;
                return null;
            }
            Stream powerWizardStream = null;
            Stream engineSettingsStream = null;
            var physicalToUserName = new Dictionary<String, IPWChannelFormulaInput>();

            powerWizardSetup = null;
            try
            {
                // Writing !(... == true) treats a missing program or workbench the same as a
                // failed read.
                if (!(_program?.Workbench?.LoadData(fileName, serPowerWizardSetup, out powerWizardStream) == true))
                {
                    PerceptionMessageBox.Show((IWin32Window)this, string.Format(Resources.IDS_LOAD_NO_EPOWER_STREAM, fileName), Application.ProductName, PerceptionMessageBoxButtons.OK, PerceptionMessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    return null;
                }

                if (!(_program?.Workbench?.LoadData(fileName, NssRegion.Settings, out engineSettingsStream) == true))
                {
                    PerceptionMessageBox.Show((IWin32Window)this, string.Format(Resources.IDS_LOAD_NO_SETTINGS_STREAM, fileName), Application.ProductName, PerceptionMessageBoxButtons.OK, PerceptionMessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    return null;
                }
            }
            catch (Exception e)
            {
                DiagnosticsLogger.ReportException(e);
                return null;
            }

            if (engineSettingsStream != null)
            {
                try
                {
                    // The settings are copied into a MemoryStream because GetEngineSettingsXML
                    // takes one and rewinds it before parsing.
                    using (MemoryStream memStream = new MemoryStream())
                    {
                        engineSettingsStream.CopyTo(memStream);
                        XmlDocument doc = GetEngineSettingsXML(memStream);

                        // The first child of each group element holds the group's tag name. Only
                        // the two power groups are scanned, and each has its own Recorders node.
                        foreach (XmlNode group in doc.DocumentElement.SelectSingleNode("/AcquisitionSystem/Groups").ChildNodes)
                        {
                            // For example, a group whose first child reads "ePowerGroupSlow"
                            // passes the test, and its channels are named
                            // "Active.ePowerGroupSlow....".
                            string tagName = group.FirstChild.InnerText;
                            if (tagName.Equals("ePowerGroup") || tagName.Equals("ePowerGroupSlow"))
                            {
                                var recordersNode = group.SelectSingleNode("Recorders");
                                GetChannelsFromNode(tagName, recordersNode, physicalToUserName);
                            }

                        }
                    }
                }
                catch (Exception e)
                {
                    // A parse or lookup failure here is only logged. The map keeps whatever was
                    // added before the failure, and the setup is still read below.
                    DiagnosticsLogger.ReportException(e);
                }
                finally
                {
                    engineSettingsStream?.Close();
                }
            }

            if (powerWizardStream != null)
            {
                try
                {

                    XmlFormatter surrogateFormatter = new XmlFormatter();
                    powerWizardSetup = surrogateFormatter.Deserialize(powerWizardStream) as IPWSetup;
                    if (powerWizardSetup == null)
                    {
                        throw new NullReferenceException();
                    }
                }
                catch (Exception e)
                {
                    DiagnosticsLogger.ReportException(e);
                }
                finally
                {
                    powerWizardStream?.Close();
                }
            }

            return physicalToUserName;
        }

        /// <summary>
        /// Gets physical name of recorder, mainframe for each channel
        /// </summary>
        static void GetChannelsFromNode(string groupName, XmlNode ePowerGroupRecordersNode, Dictionary<String, IPWChannelFormulaInput> physicalToUserName)
        {
            var recorderPhysicalName = String.Empty;
            var recorderUserName = string.Empty;
            var channelUserName = string.Empty;
            foreach (XmlNode recorder in ePowerGroupRecordersNode)
            {
                recorderPhysicalName = recorder.SelectSingleNode("RecorderSettings/RecorderInfoSettings/PhysicalName").InnerText;
                recorderUserName = recorder.SelectSingleNode("RecorderSettings/RecorderCommonSettings/Name").InnerText;
                //convert to Perception path
                recorderUserName = recorderUserName.Replace(" ", "_");
                var mainframeName = recorder.SelectSingleNode("MainframeData/Name").InnerText;
                mainframeName = mainframeName.Replace(" ", "_");

                // loop through channels
                foreach (XmlNode channelNode in recorder.SelectSingleNode("Channels"))
                {
                    var channelPhysicalName = channelNode.SelectSingleNode("ChannelInfoSettings/PhysicalName").InnerText;
                    channelUserName = channelNode.SelectSingleNode("Common/Name").InnerText;
                    var key = mainframeName + "~" + recorderPhysicalName + "~" + channelPhysicalName;
                    var formuluaInput = new Perception.PowerWizard.Data.Formula.FormulaStringInput("Active." + groupName + "." + recorderUserName + "." + channelUserName);
                    var span = channelNode.SelectSingleNode("ModeSpecific/Range/Span").InnerText;
                    // The settings write the span with a dot, so it is read in the invariant
                    // culture. A span it cannot parse throws and ends the scan, as described above.
                    formuluaInput.Span = Double.Parse(span, System.Globalization.CultureInfo.InvariantCulture);
                    physicalToUserName[key] = formuluaInput;
                }

                // loop through timer channels aswell
                foreach (XmlNode timerChannelNode in recorder.SelectSingleNode("TimerCounterChannels"))
                {
                    var channelPhysicalName = timerChannelNode.SelectSingleNode("ChannelInfoSettings/PhysicalName").InnerText;
                    channelUserName = timerChannelNode.SelectSingleNode("Common/Name").InnerText;
                    var key = mainframeName + "~" + recorderPhysicalName + "~" + channelPhysicalName;
                    var formuluaInput = new Perception.PowerWizard.Data.Formula.FormulaStringInput("Active." + groupName + "." + recorderUserName + "." + channelUserName);
                    // no span for counters
                    physicalToUserName[key] = formuluaInput;
                }
            }
        }

        /// <summary>
        /// The stream is rewound because CopyTo has left it at the end. External resources are not
        /// resolved, because XmlResolver is null. A document that fails to parse gives null.
        /// </summary>
        private XmlDocument GetEngineSettingsXML(System.IO.MemoryStream stream)
        {
            if (stream == null)
                return null;

            stream.Seek(0, SeekOrigin.Begin);
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            try
            {
                doc.Load(stream);
            }
            catch
            {
                return null;
            }

            return doc;
        }


        /// <summary>
        /// A file without a Creator stream falls through quietly to the classic path, because
        /// LoadeDriveCreatorFromFile returns false before any prompt when the stream is missing.
        /// </summary>
        private bool LoadFromFile(string FileName, bool ShowError)
        {
            // First try the Creator setup
            bool result = LoadeDriveCreatorFromFile(FileName, ShowError);

            // if first failed then try Classic
            if (result == false)
                result = LoadAndConverteDriveClassicFromFile(FileName, ShowError);

            return result;
        }

        /// <summary>
        /// Reads the "eDriveSetup" stream and converts it into the current setup. The surrogate
        /// registered for the classic setup type makes the formatter produce a
        /// Perception.Sheets.eDrive.eDriveSetup object. The control is disabled first. SetEnabled
        /// is next called with the channel count when SetupControl runs or when the hardware
        /// channel list changes.
        /// </summary>
        private bool LoadAndConverteDriveClassicFromFile(string FileName, bool ShowError)
        {
            bool result = false;

            SetEnabled(false);

            Stream Stream = null;
            try
            {
                if (_program?.Workbench?.LoadData(FileName, "eDriveSetup", out Stream) != true)
                {
                    return result;
                }
                StreamingContext StreamingContext = new StreamingContext(StreamingContextStates.All);
                SurrogateSelector SurrogateSelector = new SurrogateSelector();
                // The surrogate maps the external classic type, passed in at construction, onto
                // the local class, so the stream can be read without that type being instantiated
                // directly.
                SurrogateSelector.AddSurrogate(_eDriveClassicSetupType, StreamingContext, new Perception.Sheets.eDrive.eDriveSetup());
                XmlFormatter SurrogateFormatter = new XmlFormatter(SurrogateSelector, StreamingContext);
                Perception.Sheets.eDrive.eDriveSetup eDriveSetup = SurrogateFormatter.Deserialize(Stream) as Perception.Sheets.eDrive.eDriveSetup;
                if (eDriveSetup == null)
                {
                    throw new NullReferenceException();
                }

                InitializeFromClassicSetup(eDriveSetup);
                

                result = true;
            }
            catch (Exception e)
            {
                DiagnosticsLogger.ReportException(e);
                result = false;
            }
            finally
            {
                if (Stream != null)
                {
                    Stream.Close();
                }

                // Cleared on every outcome, so a failed load does not leave OnHandleCreated
                // believing a deserialized setup is pending.
                _deserialized = false;

                if (!result)
                {
                    if (ShowError)
                    {
                        // On failure with prompts on, the user may accept a reset. The reset
                        // discards whatever setup exists and builds the default template setup.
                        if (PerceptionMessageBox.Show(this, string.Format(Resources.IDS_ERROR_LOAD_RESET, FileName), Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                        {
                            CleanUpPowerWizardSetup();
                            InitializePowerWizardSetup();
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Creates a setup first when none exists. The converter is kept in a field because channel
        /// attachment may have to wait for OnHardwareManagerChannelCollectionChanged.
        /// </summary>
        private void InitializeFromClassicSetup(Perception.Sheets.eDrive.eDriveSetup eDriveSetup)
        {
            if (_powerWizardSetup == null)
                CreatePowerWizardSetup();

            _classicConverter = new ClassicToCreatorConverter(eDriveSetup, _powerWizardSetup);
            _classicConverter.Convert();

        }

        /// <summary>
        /// Loads the Creator-format setup stream. A missing stream or a read error returns false
        /// with no prompt, so LoadFromFile can try the classic format next.
        /// </summary>
        private bool LoadeDriveCreatorFromFile(string FileName, bool ShowError)
        {
            bool result = false;

            Stream Stream = null;
            try
            {
                if (_program?.Workbench?.LoadData(FileName, serPowerWizardSetup, out Stream) != true)
                {
                    return result;
                }
            }
            catch (Exception e)
            {
                DiagnosticsLogger.ReportException(e);
                return result;
            }
                

            try
            {
                XmlFormatter Formatter = new XmlFormatter();
                // The current setup is disposed before deserializing. When deserialization fails,
                // the control is left without a setup unless the user accepts the reset prompt
                // below.
                CleanUpPowerWizardSetup();

                object deserializedObject = Formatter.Deserialize(Stream);
                IPWSetup ePowerSetup = deserializedObject as IPWSetup;
                if (ePowerSetup == null)
                {
                    throw new NullReferenceException();
                }

                // The deserialized setup brings its own hardware manager, and it is installed
                // together with the setup.
                SetupControl(ePowerSetup, ePowerSetup.PowerWizardHardwareManager);

                result = true;
            }
            catch (Exception e)
            {
                DiagnosticsLogger.ReportException(e);
                result = false;
            }
            finally
            {
                if (Stream != null)
                {
                    Stream.Close();
                }

                _deserialized = false;

                if (!result)
                {
                    if (ShowError)
                    {
                        if (PerceptionMessageBox.Show(this, string.Format(Resources.IDS_ERROR_LOAD_RESET, FileName), Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                        {
                            CleanUpPowerWizardSetup();
                            InitializePowerWizardSetup();
                        }
                    }
                }
            }

            // Raised after both success and failure, because the setup has changed either way: it
            // was replaced, or it was cleared or reset.
            NotifyPropertyChanged(serPowerWizardSetup);
            return result;
        }

        /// <summary>
        /// Fails for an empty name. A serialization failure and a failed workbench write show the
        /// same error message. The memory stream is closed in finally in every case.
        /// </summary>
        private bool SaveToFile(string strFile)
        {
            if (string.IsNullOrEmpty(strFile))
            {
                return false;
            }
            Stream stream = null;
            try
            {
                stream = GetPowerWizardSetup();
                if (stream == null)
                {
                    MessageBox.Show(string.Format(Resources.IDS_ERROR_SAVING_FILE, strFile), Application.ProductName);
                    return false;
                }

                if (_program?.Workbench?.SaveData(strFile, serPowerWizardSetup, stream) != true)
                {
                    MessageBox.Show(string.Format(Resources.IDS_ERROR_SAVING_FILE, strFile), Application.ProductName);
                    return false;
                }

                return true;
            }
            catch (Exception e)
            {
                DiagnosticsLogger.ReportException(e);
                return false;
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
            }
        }

        /// <summary>
        /// A control without a sheet is treated as read-only, which disables most menu and toolbar
        /// items.
        /// </summary>
        private bool IsReadWrite()
        {
            if (_eDriveSetupSheet == null)
                return false;

            return !(_eDriveSetupSheet.Restrictions == RestrictionsType.ReadOnly);
        }

        #endregion

        #region Setup Control Methods

        /// <summary>
        /// The menu entry and the toolbar button for the same action share one restriction ID, so a
        /// single restriction governs both.
        /// </summary>
        private void SetRestrictionIDs()
        {
            tsmiLoadSetup.Tag = PowerWizardRestrictionID.LoadSetup;
            tsmiSaveSetupAs.Tag = PowerWizardRestrictionID.SaveSetup;
            tsmiClearSetup.Tag = PowerWizardRestrictionID.ClearSetup;
            tsmiSelectApplication.Tag = PowerWizardRestrictionID.ApplicationSelection;
            tsmiChannelAssignment.Tag = PowerWizardRestrictionID.ChannelAssignment;
            tsmiGettingStarted.Tag = PowerWizardRestrictionID.GettingStarted;
            tsmiLoadSetpointMapping.Tag = PowerWizardRestrictionID.LoadSetpointMapping;
            tsmiLoadFormulasFromActiveRecording.Tag = PowerWizardRestrictionID.LoadFormulasFromActiveRecording;
            tsmiSaveSetpointMapping.Tag = PowerWizardRestrictionID.SaveSetpointMapping;
            tsbLoadSetup.Tag = PowerWizardRestrictionID.LoadSetup;
            tsbSaveSetupAs.Tag = PowerWizardRestrictionID.SaveSetup;
        }

        /// <summary>
        /// Worked example, read-write and enabled while in Preview: every Idle-gated item is off.
        /// Channel assignment stays on, setpoint saving stays on if setpoints exist, and loading
        /// formulas depends only on an active recording. In Idle, load, save and clear are also
        /// enabled. Select Application ignores the control's Enabled state.
        /// </summary>
        private void SetMenuItemsRestrictions(bool readWrite)
        {
            PWAcquisitionState acquisitionState = GetAcquisitionState(_powerWizardSetup?.PowerWizardHardwareManager);

            bool enabled = Enabled;

            bool defaultRights = readWrite && acquisitionState == PWAcquisitionState.Idle;
            bool idleEnabled = enabled && readWrite && acquisitionState == PWAcquisitionState.Idle;
            bool idleReadOnly = enabled && readWrite && acquisitionState == PWAcquisitionState.Idle;

            bool ReadOnly = enabled;
            bool idleLiveReadWrite = enabled && readWrite && acquisitionState == PWAcquisitionState.Idle;
            // Setpoint saving depends on the setpoint manager's count and not on the acquisition
            // state.
            bool hasSetpoints = enabled && readWrite && SetpointManager.Instance.Setpoints.Count > 0;

            tsmiSelectApplication.Enabled = defaultRights;
            tsmiLoadSetup.Enabled = idleReadOnly;
            tsmiSaveSetupAs.Enabled = idleReadOnly;
            tsmiClearSetup.Enabled = idleEnabled;
            tsmiChannelAssignment.Enabled = ReadOnly;
            tsmiGettingStarted.Enabled = acquisitionState == PWAcquisitionState.Idle;
            tsmiLoadFormulasFromActiveRecording.Enabled = RecordingHelper.GetActiveRecording() != null;

            tsmiLoadSetpointMapping.Enabled = idleLiveReadWrite;
            tsmiSaveSetpointMapping.Enabled = hasSetpoints;

            SetControlRestrictions();
        }

        /// <summary>
        /// Load and save on the toolbar follow the same Idle, read-write and enabled rule as the
        /// menu entries.
        /// </summary>
        private void SetToolBarItemsRestrictions(bool readWrite)
        {
            PWAcquisitionState acquisitionState = GetAcquisitionState(_powerWizardSetup?.PowerWizardHardwareManager);

            bool enabled = Enabled;

            bool idleEnabled = enabled && readWrite && acquisitionState == PWAcquisitionState.Idle;

            tsbLoadSetup.Enabled = idleEnabled;
            tsbSaveSetupAs.Enabled = idleEnabled;
        }

        private void SetControlRestrictions()
        {
            UIInvokers.InvokeOnUI(this, delegate
                                            {
                                            });
        }

        /// <summary>
        /// A missing manager counts as Idle. With no setup, the Idle-gated items then depend only
        /// on read-write rights and on Enabled.
        /// </summary>
        private PWAcquisitionState GetAcquisitionState(IPWHardwareManager powerWizardHardwareManager)
        {
            if (powerWizardHardwareManager != null)
                return powerWizardHardwareManager.AcquisitionState;
            else
                return PWAcquisitionState.Idle;
        }

        /// <summary>
        /// Runs on the UI thread. The command-line switch /POWERWIZARDALWAYSENABLED forces enabled.
        /// Only the listed task panels and the split container are toggled, and the control's own
        /// Enabled is not, so the acquisition panel and the experiment-name panel stay usable.
        /// Menus and toolbar are refreshed and the sheet is asked to rebuild them. Disabling also
        /// clears the canvas selection.
        /// </summary>
        private void SetEnabled(bool enabled)
        {
            UIInvokers.InvokeOnUI(this, delegate
                                            {
                                                if (Environment.CommandLine.ToUpper().Contains(@"/POWERWIZARDALWAYSENABLED"))
                                                    enabled = true;
                                                splitContainer.Enabled = enabled;
                                                taskpanelComment.Enabled = enabled;
                                                taskpanelSetpointFile.Enabled = enabled;
                                                taskpanelScreenLayout.Enabled = enabled;
                                                taskPanelActiveItem.Enabled = enabled;
                                                taskPanelSettings.Enabled = enabled;
                                                taskpanelDeploy.Enabled = enabled;
                                                taskpanelAcquisitionSetup.Enabled = enabled;

                                                ((IeDriveSetupControl)this).UpdateMenuItems();
                                                ((IeDriveSetupControl)this).UpdateToolBarItems();

                                                _eDriveSetupSheet?.FireOnRebuildDynamicMenuRequested();
                                                _eDriveSetupSheet?.FireOnToolItemsUpdated();

                                                if (!enabled)
                                                {
                                                    canvas?.SetActiveObjects(PowerWizardSetup?.Diagram, null);
                                                }
                                            });
        }

        /// <summary>
        /// Keeps the live-properties panel in step with the control's own Enabled state.
        /// </summary>
        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            SetActiveObjectPropertiesUI(canvas?.ActiveObject, this.Enabled);
        }

        /// <summary>
        /// The fields are cleared first, which unhooks the hardware manager's events. Then every
        /// consumer is detached, and the old setup is disposed last, so no panel still holds it at
        /// the moment it is disposed. Nothing happens when no setup exists.
        /// </summary>
        private void CleanUpPowerWizardSetup()
        {
            if (_powerWizardSetup == null)
                return;

            IPWSetup oldSetup = _powerWizardSetup;

            SetPowerWizardSetup(null);
            SetPowerWizardHardwareManager(null);

            _deployer.SetupControl(null, null);
            canvas.SetupControl(null, null);
            _propertiesForm?.SetupControl(null, null, null);
            taskpanelAcquisitionSetup.SetupControl(null);
            taskpanelAcquisition.SetupControl(null);
            taskpanelComment.SetupControl(null);
            taskpanelSetpointFile.SetupControl(null);
            taskPanelActiveItem.SetupControl(null, null);
            taskpanelScreenLayout.SetupControl(null);
            taskPanelSettings.SetupControl(null);

            _applyTemplateChannels = false;

            oldSetup?.Dispose();
        }

        /// <summary>
        /// Ignores the call while a setup is installed, so callers must clean up first. The setup
        /// reaches the deployer (together with the engine's acquisition setup), the canvas, the
        /// properties form and each panel. The control is enabled only when the manager has at
        /// least one channel; a null manager or channel list compares as false.
        /// </summary>
        private void SetupControl(IPWSetup powerWizardSetup, IPWHardwareManager powerWizardHardwareManager)
        {
            if (_powerWizardSetup != null)
                return;

            SetPowerWizardSetup(powerWizardSetup);
            SetPowerWizardHardwareManager(powerWizardHardwareManager);

            _deployer.SetupControl(_powerWizardSetup, EngineHelper.Engine.AcquisitionSetup);
            canvas.SetupControl(_powerWizardSetup, this);
            _propertiesForm?.SetupControl(_powerWizardSetup, this, canvas);
            taskpanelComment.SetupControl(_powerWizardSetup);
            taskpanelSetpointFile.SetupControl(_powerWizardSetup);
            taskpanelScreenLayout.SetupControl(canvas);
            taskPanelActiveItem.SetupControl(this, _powerWizardSetup);
            taskPanelSettings.SetupControl(_powerWizardSetup);
            taskpanelAcquisition.SetupControl(_powerWizardSetup);
            taskpanelAcquisitionSetup.SetupControl(_powerWizardSetup);

            SetEnabled(_powerWizardHardwareManager?.Channels?.Count > 0);

            SetSplitterUI(_powerWizardSetup);
        }

        /// <summary>
        /// The setup stores the splitter as a percentage of the height. For example, a height of
        /// 600 and a stored 40 give 240. The SplitterMoved handler is unhooked while the value is
        /// applied, so the assignment is not written straight back.
        /// </summary>
        private void SetSplitterUI(IPWSetup powerWizardSetup)
        {
            UIInvokers.InvokeOnUI(this, delegate
                                            {
                                                if (powerWizardSetup != null)
                                                {
                                                    UnhookSplitContainer();
                                                    splitContainer.SplitterDistance = (int)(splitContainer.Height / 100.0 * powerWizardSetup.CanvasLiveControlSplitterDistance);
                                                    splitContainer.SetSplitterState(splitContainer.SplitterDistance);
                                                    HookSplitContainer();
                                                }
                                            });
        }

        #endregion

        #region Setpoint Manager

        /// <summary>
        /// The recording manager's current folder wins over its remote storage location. The folder
        /// name is appended only when a location was found. For example, "C:\Data" and "Setpoint
        /// Mapping" give "C:\Data\Setpoint Mapping", while a null manager gives an empty string.
        /// </summary>
        internal static string GetStorageLocation(RecordingManager recordingManager, string folder)
        {
            string result = string.Empty;
            if (recordingManager != null)
            {
                if (recordingManager.CurrentFolder != null)
                    result = recordingManager.CurrentFolder.Path;
                else
                    result = recordingManager.RemoteStorageLocation;
            }

            // Only attach Setpoint file name if not empty Storage Location
            if (string.IsNullOrEmpty(result))
                return result;
            else
                return System.IO.Path.Combine(result, folder);
        }

        #endregion

        #region PowerWizard Setup

        private void SetPowerWizardSetup(IPWSetup powerWizardSetup)
        {
            _powerWizardSetup = powerWizardSetup;
        }

        /// <summary>
        /// Unhook, assign, hook: the order keeps events from the previous manager out of this
        /// control. Null just unhooks.
        /// </summary>
        private void SetPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            UnhookPowerWizardHardwareManager(_powerWizardHardwareManager);
            _powerWizardHardwareManager = powerWizardHardwareManager;
            HookPowerWizardHardwareManager(_powerWizardHardwareManager);
        }

        /// <summary>
        /// The RPC server is created whenever a program is available, before the early return, so
        /// it is also created when a setup already exists. Only a missing setup leads to a new one
        /// being built from the template.
        /// </summary>
        private void InitializePowerWizardSetup()
        {
            var program = ProgramProvider.Program;
            if (program != null)
            {
                m_RpcServer = new PowerWizardRPC(program.RPC_CallbackManager, this);
            }

            if (_powerWizardSetup != null)
                return;

            CreatePowerWizardSetup();
            SetupInitialBlocks(_powerWizardSetup);
        }

        /// <summary>
        /// A new setup comes with its own hardware manager, and both are installed through
        /// SetupControl.
        /// </summary>
        private void CreatePowerWizardSetup()
        {
            IPWSetup powerWizardSetup = new PowerWizardSetup();
            SetupControl(powerWizardSetup, powerWizardSetup.PowerWizardHardwareManager);
        }

        #endregion

        #region Setup Blocks

        /// <summary>
        /// Rebuilds the diagram from the template. The canvas is detached and deployment deferred
        /// while blocks are cleared and recreated, and the deferral ends without deploying. Without
        /// channels, the template channels are left for the channel-collection handler to assign.
        /// With channels, acquisition is forced to Idle, the channels are assigned and deployed,
        /// and a valid setup then gets formulas generated and a move to Preview.
        /// </summary>
        private void SetupInitialBlocks(IPWSetup powerWizardSetup)
        {
            if (powerWizardSetup == null)
                return;
            if (powerWizardSetup.Diagram == null)
                return;

            Deployer.Instance.BeginDeferDeploy();
            canvas?.SetupControl(null, null);
            ClearSetup(powerWizardSetup);

            TemplateHelper.CreateDiagram(_templateType, powerWizardSetup);

            canvas?.SetupControl(_powerWizardSetup, this);

            Deployer.Instance.EndDeferDeploy(false);
            _applyTemplateChannels = true;
            if (_powerWizardHardwareManager?.Channels?.Count > 0)
            {
                Deployer.Instance.BeginDeferDeploy();
                var hm = _powerWizardHardwareManager;
                if (hm != null)
                {
                    // Channel assignment happens in Idle, so any running acquisition is stopped
                    // first.
                    if (hm.AcquisitionState != PWAcquisitionState.Idle)
                        hm.AcquisitionState = PWAcquisitionState.Idle;
                }

                TemplateHelper.AssignChannels(_templateType, powerWizardSetup);
                Deployer.Instance.EndDeferDeploy(true);
                _applyTemplateChannels = false;
                if (IsValidSetup(_powerWizardSetup?.Diagram))
                {
                    // The switch to Preview is queued after the generation call, so it happens
                    // once that call has returned. It happens only if nothing moved the state away
                    // from Idle in the meantime.
                    UIInvokers.InvokeOnUI(this, delegate
                                                    {
                                                        GenerateRTFDBFormulas(true);
                                                        UIInvokers.QueueOnUI(this, delegate
                                                                                        {
                                                                                            
                                                                                            if (hm != null)
                                                                                            {
                                                                                                if (hm.AcquisitionState == PWAcquisitionState.Idle)
                                                                                                    hm.AcquisitionState = PWAcquisitionState.Preview;
                                                                                            }

                                                                                        });
                                                    });
                }
            }
            else
            {
                FormulasDirty = false;
            }
        }

        /// <summary>
        /// Clears the diagram down to one block with one "in" and one "out" connector at location
        /// (0, 0), then deploys.
        /// </summary>
        private void SetupEmptyCanvas(IPWSetup powerWizardSetup)
        {
            if (powerWizardSetup == null)
                return;

            IPWDiagram Diagram = powerWizardSetup.Diagram;
            if (Diagram == null)
                return;

            Deployer.Instance.BeginDeferDeploy();
            canvas?.SetupControl(null, null);
            ClearSetup(powerWizardSetup);

            IPWBlock Block = Diagram.CreateBlock();
            Block.Inputs.Add(new BlockConnector(Block, "in"));
            Block.Outputs.Add(new BlockConnector(Block, "out"));
            ((IPWBlockLocation)Block).Location = new Tuple<int, int>(0, 0);
            Diagram.Blocks.Add(Block);

            canvas?.SetupControl(_powerWizardSetup, this);

            Deployer.Instance.EndDeferDeploy(true);
        }

        /// <summary>
        /// Always deletes the first provider, so DeleteCycleProvider must remove it from
        /// ExistingCycleProviders or the loop would not end. A provider that is not IDisposable
        /// makes the using statement a no-op.
        /// </summary>
        private void DeleteAllCycleProviders(IPWCycleProviderManager cycleDetectorManager)
        {
            var cycleProviders = cycleDetectorManager?.ExistingCycleProviders;
            if (cycleProviders == null)
                return;

            while (cycleProviders.Count > 0)
            {
                var cycleProvider = cycleProviders[0];
                using (cycleProvider as IDisposable)
                {
                    cycleDetectorManager.DeleteCycleProvider(cycleProvider);
                }
            }
        }

        /// <summary>
        /// Removes the first block each time and disposes it when the using block ends. Blocks that
        /// are not IDisposable are only removed.
        /// </summary>
        private static void DeleteAllBlocks(IPWDiagram diagram)
        {
            var blocks = diagram?.Blocks;
            if (blocks == null)
                return;

            while (blocks.Count > 0)
            {
                var block = blocks[0];
                using (block as IDisposable)
                {
                    blocks.Remove(block);
                }
            }
        }

        /// <summary>
        /// Here each efficiency block is removed before it is disposed.
        /// </summary>
        private static void DeleteAllEfficiencyblocks(IPWDiagram diagram)
        {
            var efficiencyBlocks = diagram?.EfficiencyBlocks;
            if (efficiencyBlocks == null)
                return;

            while (efficiencyBlocks.Count > 0)
            {
                var efficiencyBlock = efficiencyBlocks[0];
                efficiencyBlocks?.Remove(efficiencyBlock);
                using (efficiencyBlock as IDisposable)
                {
                }
            }
        }

        /// <summary>
        /// Gets availability for editing setup during measurement
        /// </summary>
        /// <returns></returns>
        internal bool EditModeAllowed()
        {
            bool Retval = true;

            bool DefinerMode = false;
            if (_program != null)
                DefinerMode = _program.DefinerMode;

            IRestrictionsManager RestrictionsManager = null;
            IRestrictionsID_Callback RestrictionsIdCallback = null;
            if (_program != null)
            {
                RestrictionsManager = _program.RestrictionsManager;
                RestrictionsIdCallback = _program.SheetManager as IRestrictionsID_Callback;
            }

            int RestrictionsID = -1;

            if (RestrictionsManager != null && RestrictionsIdCallback != null)
            {
                if (RestrictionsManager.ContainsRestrictions)
                    RestrictionsID = RestrictionsIdCallback.GetRestrictionsID(this);
                else
                    RestrictionsID = RestrictionsIdCallback.GetRestrictionsID(this);
            }
            if (RestrictionsID < 0)
                RestrictionsID = (int)PowerWizardRestrictionID.Common;

            return Retval || DefinerMode;
        }

        #endregion

        #region Template Buttons

        /// <summary>
        /// Asks for confirmation, then rebuilds the template diagram. With channels present, this
        /// also reassigns them and may switch to Preview.
        /// </summary>
        private void RevertToDefaultSetup()
        {
            string msg = string.Format(Resources.IDS_REVERT_TO_SINGLE_DRIVE_LINE_MESSAGE, Environment.NewLine);
            string caption = Resources.IDS_CONFIRM_REVERT_TO_SINGLE_DRIVE_LINE;
            if (PerceptionMessageBox.Show(this,
                msg, caption,
                PerceptionMessageBoxButtons.OKCancel, PerceptionMessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1) != DialogResult.OK)
                return;

            SetupInitialBlocks(_powerWizardSetup);
        }

        /// <summary>
        /// Asks for confirmation, then leaves a single empty block on the canvas.
        /// </summary>
        private void ClearSetup()
        {
            string msg = string.Format(Resources.IDS_CLEAR_SETUP_MESSAGE, Environment.NewLine);
            string caption = Resources.IDS_CONFIRM_CLEAR_SETUP;
            if (PerceptionMessageBox.Show(this,
                msg, caption,
                PerceptionMessageBoxButtons.OKCancel, PerceptionMessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1) != DialogResult.OK)
                return;

            SetupEmptyCanvas(_powerWizardSetup);
        }

        /// <summary>
        /// Efficiency blocks go before blocks, then cycle providers, then the meter and display
        /// provider selections. The averager settings are reset and the default generics reloaded.
        /// Everything runs inside one deploy deferral, which ends with a deploy.
        /// </summary>
        private void ClearSetup(IPWSetup powerWizardSetup)
        {
            if (powerWizardSetup == null)
                return;

            IPWDiagram diagram = powerWizardSetup.Diagram;
            if (diagram == null)
                return;

            Deployer.Instance.BeginDeferDeploy();

            DeleteAllEfficiencyblocks(diagram);
            DeleteAllBlocks(diagram);

            IPWCycleProviderManager effectiveCycleDetectorManager = powerWizardSetup?.CycleDetectorManager;
            DeleteAllCycleProviders(effectiveCycleDetectorManager);

            ((diagram as IPWMeterSetup)?.DataProvidersSetup)?.SelectedDataProviders?.Clear();
            ((diagram as IPWDisplaySetup)?.DataProvidersSetup)?.SelectedDataProviders?.Clear();

            // Add default efficiency averager
            powerWizardSetup.AveragerSettings = new AveragerSettings(PWAveragingMode.Interval, 0.2d, 1);
            Preferences.Instance.LoadDefaultGenerics();

            Deployer.Instance.EndDeferDeploy(true);
        }

        #endregion

        #region Live Layout

        /// <summary>
        /// Panel 2 collapses only when the layout type is NONE. A null setup gives a null on the
        /// left, which does not equal NONE, so the panel stays open.
        /// </summary>
        private void SetLiveLayoutSetupUI(IPWLiveLayoutSetup powerWizardLiveLayoutSetup)
        {
            UIInvokers.InvokeOnUI(this, delegate
                                            {
                                                bool collapsed = (powerWizardLiveLayoutSetup?.LiveLayoutSetup == PWLiveLayoutSetupType.NONE);
                                                splitContainer.Panel2Collapsed = collapsed;
                                            });
        }

        #endregion

        /// <summary>
        /// Skipped in User mode. The system name comes from the integrated system type. When that
        /// type is not one of the two listed and exactly one mainframe is configured whose type
        /// starts with "gen" in any case, that mainframe's name is used. Every other mainframe is
        /// disconnected. The method returns true only when a connection to the named system was
        /// started, so it returns false when that system was already connected.
        /// </summary>
        internal bool PerformAutoConnect()
        {
            // Are in User Mode?
            if (Perception.Common.ProgramProvider.Program.UserMode == UserMode.User)
                return false;

            string SystemName = string.Empty;


            CtrlAcquisitionSystem AcqSys = CtrlAcquisitionSystemFactory.Create();

            // Check if an Gen7 or Gen3 exists
            switch (AcqSys.IntegratedSystemType)
            {
                case CtrlIntegratedSystemType.DaqIntegratedSystemTypeGenesis3i:
                    SystemName = @"GEN3i";
                    break;
                case CtrlIntegratedSystemType.DaqIntegratedSystemTypeGenesis7i:
                    SystemName = @"GEN7i";
                    break;
            }

            // Not found, then get a Gen, for simulation purposes!!
            if (string.IsNullOrEmpty(SystemName) && AcqSys.Configuration.Count == 1)
            {
                string type = AcqSys.Configuration[1].Type;

                if (!String.IsNullOrEmpty(type) && type.ToLower().StartsWith("gen"))
                    SystemName = AcqSys.Configuration[1].Name;
            }

            if (!string.IsNullOrEmpty(SystemName))
            {
                // Remove Systems that do not match First!!!
                var SystemsToDelete = new List<CtrlMainFrame>();

                bool Found = false;

                foreach (var objUnit in AcqSys.MainFrames)
                {
                    // An exact, case-sensitive name comparison decides which mainframes stay
                    // connected.
                    if (String.Compare(objUnit.Name, SystemName) != 0)
                    {
                        SystemsToDelete.Add(objUnit);
                    }
                    else
                    {
                        Found = true;
                    }
                }

                foreach (var Unit in SystemsToDelete)
                {
                    Unit.Disconnect();
                }


                // A connection is started only when the named system was not among the connected
                // mainframes.
                if (Found == false)
                {
                    return ConnectMainframe(AcqSys, SystemName);
                }
            }

            return false;
        }

        /// <summary>
        /// The connection dialog runs on the UI thread, owned by the primary workbook form when one
        /// exists, and is wrapped in the begin and end defer events for
        /// InitializationConnectMainframe. The method returns true once the invoke has been issued,
        /// even if the delegate finds no configuration entry and returns early.
        /// </summary>
        private bool ConnectMainframe(CtrlAcquisitionSystem objAcqSys, string strSystemName)
        {
           

            try
            {
                Form owner = null;

                if (Perception.Common.ProgramProvider.Program != null)
                {
                    owner = Perception.Common.ProgramProvider.Program.Workbench.PrimaryWorkbook as Form;
                }

                UIInvokers.InvokeOnUI(this, delegate
                    {
                        // If it's not found don't run as the app will crash!
                        
                        if (objAcqSys.Configuration[strSystemName] == null)
                            return;

                        UpdatePerformanceManager.FireBeginDeferUpdatesEvent(UpdatePerformanceManager.Action.InitializationConnectMainframe);

                        using (Perception.Dialogs.MainframeConnectionDialog dlg = new Perception.Dialogs.MainframeConnectionDialog())
                        {
                            dlg.AutoClose = true;
                            ConnectionInfo ConnectionInfo = new ConnectionInfo();
                            dlg.Connect(owner, new CfgMainFrame[] {objAcqSys.Configuration[strSystemName] }, ConnectionInfo);
                        }


                        UpdatePerformanceManager.FireEndDeferUpdatesEvent(UpdatePerformanceManager.Action.InitializationConnectMainframe);
                    });
                return true;
            }
            catch (Exception e)
            {
                DiagnosticsLogger.ReportException(e);
                return false;
            }
        }

        #region Connection Paramerter

        /// <summary>
        /// Gets whether setup is valid, from the powerwizard point of view
        /// </summary>
        private bool IsValidSetup(IPWDiagram diagram)
        {
            bool valid = false;
            if (diagram == null) // No diagram = no more checks
                return false;

            foreach (IPWBlock block in diagram.Blocks)
            {
                foreach (IPWBlockConnector connector in block.InAndOutputs)
                {
                    IPWMeasurementPoint measurementPoint = connector?.MeasurementPoint;
                    if (measurementPoint is null)
                    {
                        continue;
                    }
                    valid = measurementPoint.Enabled && measurementPoint.Valid;
                    if (valid)
                        return true;
                }
            }

            return false;
        }

        #endregion

        #region Setpoint Manager

        /// <summary>
        /// Points the setpoint manager singleton at the computed folder. It runs at construction
        /// and whenever the remote storage location changes.
        /// </summary>
        private void SetStorageLocation(RecordingManager recordingManager, string folder)
        {
            SetpointManager.Instance.SetpointsFileFolder = PowerWizardUserControl.GetStorageLocation(recordingManager, folder);
        }

        #endregion

        #region Load/Save Formulas

        #region Activesheet button
        /// <summary>
        /// With no active recording, the file name is null, so the later load returns no setup and
        /// nothing is generated after the user has confirmed.
        /// </summary>
        private void tsmiLoadFormulasFromActiveRecording_Click(object sender, EventArgs e)
        {
            string fileName = RecordingHelper.GetActiveRecording()?.Filename;

            string msg = string.Format(Resources.IDS_CREATEFORMULAS_MESSAGE, Environment.NewLine);
            string caption = Resources.IDS_SHEETNAME_POWER_WIZARD;
            if (PerceptionMessageBox.Show(this,
                msg, caption,
                MessageBoxButtons.OKCancel, PerceptionMessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1) != DialogResult.OK)
            {
                return;
            }

            LoadFormulasFromFile(fileName);
        }

        #endregion

        /// <summary>
        /// Builds a temporary setup from the recording and uses it, together with the channel map,
        /// to generate non-real-time formulas into the formula sheet. The current setup is not
        /// touched, and the temporary one is disposed in finally.
        /// </summary>
        private bool LoadFormulasFromFile(string fileName)
        {
            bool result = false;

            IPWSetup tempPWSetup = null;

            try
            {
                var template = LoadFormulaPropertiesFile(fileName, out tempPWSetup);
                if (tempPWSetup != null)
                {
                    ShowFormulaSheet();
                    tempPWSetup.GenerateFormulas(false, AcquisitionModeSetup_Cycle.IsMultiCycleSetup(EngineHelper.Engine?.AcquisitionSetup), template);
                    result = true;
                }
            }
            catch (Exception e)
            {
                DiagnosticsLogger.ReportException(e);

                result = false;
            }
            finally
            {
                tempPWSetup?.Dispose();
                tempPWSetup = null;
            }

            return result;
        }

        /// <summary>
        /// Does nothing when no formula sheet exists and none can be created.
        /// </summary>
        internal static void ShowFormulaSheet()
        {

            var program = ProgramProvider.Program;
            var sheet = GetFormulaSheet(program);

            if (sheet != null && program != null)
                program.SheetManager?.Show(sheet);
        }

        /// <summary>
        /// Returns the first existing formula sheet. When there is none, it creates one from the
        /// first loaded formula-sheet type and queries again. It returns null when no such type is
        /// loaded.
        /// </summary>
        private static IFormulaSheet GetFormulaSheet(IProgram program)
        {
            ReadOnlyCollection<IFormulaSheet> userSheets = program.SheetManager.GetAllOfType<IFormulaSheet>();
            if (userSheets.Count > 0)
            {
                return userSheets[0];
            }
            else
            {
                List<Type> loadedTypes = program.SheetManager.GetAllLoadedTypes<IFormulaSheet>();
                if (loadedTypes.Count > 0)
                {
                    program.SheetManager.Create(loadedTypes[0]);
                    userSheets = program.SheetManager.GetAllOfType<IFormulaSheet>();
                    if (userSheets.Count > 0)
                    {
                        return userSheets[0];
                    }
                }

            }

            return null;
        }




        #endregion

        #region Load/Save SetpointMapping

        /// <summary>
        /// The format follows the extension, ignoring case: ".csv" gives CSV_Matlab and ".xml"
        /// gives XML. Any other extension keeps the cast value. A false result from the setpoint
        /// manager shows an error box.
        /// </summary>
        private void SaveSetpointMapping(string fileName)
        {
            PWSetpointManagerOutputFileType fileType = (PWSetpointManagerOutputFileType)(-1); // no format: 022 declares no Unknown

            if (System.IO.Path.GetExtension(fileName)?.ToUpper() == @".CSV")
            {
                fileType = PWSetpointManagerOutputFileType.CSV_Matlab;
            }
            else if (System.IO.Path.GetExtension(fileName)?.ToUpper() == @".XML")
            {
                fileType = PWSetpointManagerOutputFileType.XML;
            }

            if (!SetpointManager.Instance.SaveToFile(fileName, fileType))
            {
                var msg = string.Format(Resources.IDS_ERROR_SAVING_SETPOINT_FILE, fileName);
                var caption = Application.ProductName;
                PerceptionMessageBox.Show(this,
                    msg, caption,
                    PerceptionMessageBoxButtons.OK, PerceptionMessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }
        }

        /// <summary>
        /// Uses the same extension rule as saving, and a false result shows the loading error.
        /// </summary>
        private void LoadSetpointMapping(string fileName)
        {
            PWSetpointManagerOutputFileType fileType = (PWSetpointManagerOutputFileType)(-1); // no format: 022 declares no Unknown

            if (System.IO.Path.GetExtension(fileName)?.ToUpper() == @".CSV")
            {
                fileType = PWSetpointManagerOutputFileType.CSV_Matlab;
            }
            else if (System.IO.Path.GetExtension(fileName)?.ToUpper() == @".XML")
            {
                fileType = PWSetpointManagerOutputFileType.XML;
            }

            if (!SetpointManager.Instance.LoadFromFile(fileName, fileType))
            {
                var msg = string.Format(Resources.IDS_ERROR_LOADING_SETPOINT_FILE, fileName);
                var caption = Application.ProductName;
                PerceptionMessageBox.Show(this,
                    msg, caption,
                    PerceptionMessageBoxButtons.OK, PerceptionMessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }
        }

        #endregion

        #region Hook/Unhook Events

        /// <summary>
        /// Each of the three subscriptions depends on the interface the manager implements, and a
        /// null manager adds none. UnhookPowerWizardHardwareManager must stay the exact mirror of
        /// this method.
        /// </summary>
        private void HookPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            var powerWizardHardwareManagerPropertyChanged = powerWizardHardwareManager as INotifyPropertyChanged;
            if (powerWizardHardwareManagerPropertyChanged != null)
                powerWizardHardwareManagerPropertyChanged.PropertyChanged += OnPowerWizardHardwareManagerPropertyChanged;

            var powerWizardHardwareManagerDisposing = powerWizardHardwareManager as IPWDisposing;
            if (powerWizardHardwareManagerDisposing != null)
                powerWizardHardwareManagerDisposing.Disposing += OnPowerWizardHardwareManagerDisposing;

            INotifyCollectionChanged channels = powerWizardHardwareManager?.Channels;
            if (channels != null)
                channels.CollectionChanged += OnHardwareManagerChannelCollectionChanged;
        }

        private void UnhookPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            var powerWizardHardwareManagerPropertyChanged = powerWizardHardwareManager as INotifyPropertyChanged;
            if (powerWizardHardwareManagerPropertyChanged != null)
                powerWizardHardwareManagerPropertyChanged.PropertyChanged -= OnPowerWizardHardwareManagerPropertyChanged;

            var powerWizardHardwareManagerDisposing = powerWizardHardwareManager as IPWDisposing;
            if (powerWizardHardwareManagerDisposing != null)
                powerWizardHardwareManagerDisposing.Disposing -= OnPowerWizardHardwareManagerDisposing;

            INotifyCollectionChanged channels = powerWizardHardwareManager?.Channels;
            if (channels != null)
                channels.CollectionChanged -= OnHardwareManagerChannelCollectionChanged;
        }

        /// <summary>
        /// Watches the live-layout type and drops the object when it reports Disposing.
        /// </summary>
        private void HookPowerWizardLiveLayoutSetup(IPWLiveLayoutSetup powerWizardLiveLayoutSetup)
        {
            var powerWizardLiveLayoutSetupPropertyChanged = powerWizardLiveLayoutSetup as INotifyPropertyChanged;
            if (powerWizardLiveLayoutSetupPropertyChanged != null)
                powerWizardLiveLayoutSetupPropertyChanged.PropertyChanged += OnPowerWizardLiveLayoutSetupPropertyChanged;

            var powerWizardLiveLayoutSetupDisposing = powerWizardLiveLayoutSetup as IPWDisposing;
            if (powerWizardLiveLayoutSetupDisposing != null)
                powerWizardLiveLayoutSetupDisposing.Disposing += OnPowerWizardLiveLayoutDisposing;
        }

        private void UnhookPowerWizardLiveLayoutSetup(IPWLiveLayoutSetup powerWizardLiveLayoutSetup)
        {
            var powerWizardLiveLayoutSetupPropertyChanged = powerWizardLiveLayoutSetup as INotifyPropertyChanged;
            if (powerWizardLiveLayoutSetupPropertyChanged != null)
                powerWizardLiveLayoutSetupPropertyChanged.PropertyChanged -= OnPowerWizardLiveLayoutSetupPropertyChanged;

            var powerWizardLiveLayoutSetupDisposing = powerWizardLiveLayoutSetup as IPWDisposing;
            if (powerWizardLiveLayoutSetupDisposing != null)
                powerWizardLiveLayoutSetupDisposing.Disposing -= OnPowerWizardLiveLayoutDisposing;
        }

        private void HookSplitContainer()
        {
            splitContainer.SplitterMoved += SplitContainer_SplitterMoved;
        }

        private void UnhookSplitContainer()
        {
            splitContainer.SplitterMoved -= SplitContainer_SplitterMoved;
        }

        #endregion

        #region LiveSetup Events

        /// <summary>
        /// The live properties follow the new object. The drop-down decision reads the canvas's
        /// current active object, as a single click.
        /// </summary>
        private void Canvas_ActiveObjectChanged(object oldActiveObject, object newActiveObject)
        {
            SetActiveObjectPropertiesUI(newActiveObject, Enabled);
            ShowPropertiesUI(canvas?.ActiveObject, false);
        }

        private void Canvas_ActiveObjectDoubleClicked(object sender, EventArgs e)
        {
            ShowPropertiesUI(canvas?.ActiveObject, true);
        }

        #endregion

        #region Control Events

        /// <summary>
        /// Shared by the menu entry and the toolbar button; see InitializeComponent.
        /// </summary>
        private void tsmiLoadSetup_Click(object sender, EventArgs e)
        {
            if (_openSetupFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                LoadFromFileWithWaitDialog(_openSetupFileDialog.FileName);
            }
        }

        /// <summary>
        /// Runs a command found by its identifier string, with this control as its argument.
        /// </summary>
        private void tsmiGettingStarted_Click(object sender, EventArgs e)
        {
            var helpCommand = CommandProvider.GetCommand(@"ePower://GettingStarted");
            helpCommand.Execute(this);
        }

        private void tsmiSaveSetupAs_Click(object sender, EventArgs e)
        {
            if (_saveSetupFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                SaveToFile(_saveSetupFileDialog.FileName);
            }
        }

        private void tsmiClearSetup_Click(object sender, EventArgs e)
        {
            ClearSetup();
        }

        /// <summary>
        /// The channel-assignment dialog is modal, and it is disposed when closed.
        /// </summary>
        private void tsmiChannelAssignment_Click(object sender, EventArgs e)
        {
            using (ChannelAssignmentForm frm = new ChannelAssignmentForm(_powerWizardSetup))
            {
                frm.ShowDialog();
            }
        }

        #endregion

        #region File Dialog Events

        /// <summary>
        /// Asks only when the chosen file already exists. Answering No sets Cancel, which keeps the
        /// save dialog open, so the user can choose another name.
        /// </summary>
        private void SaveSetupFileDialog_FileOk(object sender, CancelEventArgs e)
        {
            SaveFileDialog dialog = sender as SaveFileDialog;
            if (dialog == null)
            {
                return;
            }

            if (!File.Exists(dialog.FileName))
            {
                // no message as the file doesn't exist!
                return;
            }

            DialogResult result = PerceptionMessageBox.Show(string.Format(Resources.IDS_SAVE_REPLACE_MSG, dialog.FileName, Environment.NewLine),
                                                dialog.Title,
                                                MessageBoxButtons.YesNo,
                                                MessageBoxIcon.Warning);
            e.Cancel = !(result == DialogResult.Yes);
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// On an acquisition-state change, menus and toolbar are refreshed, a freeze is lifted once
        /// the state is Idle, and pending formula generation is retried. Generation is also retried
        /// when the real-time formula database reports that it is initialized.
        /// </summary>
        private void OnPowerWizardHardwareManagerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case @"AcquisitionState":
                    ((IeDriveSetupControl)this).UpdateMenuItems();
                    ((IeDriveSetupControl)this).UpdateToolBarItems();

                    _eDriveSetupSheet?.FireOnRebuildDynamicMenuRequested();
                    _eDriveSetupSheet?.FireOnToolItemsUpdated();

                    if (_frozen && (_powerWizardHardwareManager?.AcquisitionState == PWAcquisitionState.Idle))
                        ((IPWFrozen)this).Frozen = false;

                    GenerateRTFDBFormulasIfNeeded();
                    break;
                case @"RealTimeFormulaDatabaseInitialized":
                    GenerateRTFDBFormulasIfNeeded();
                    break;
            }
        }

        /// <summary>
        /// Generation needs all of these: a dirty flag, the Idle state, an initialized formula
        /// database, and no forced idle in progress.
        /// </summary>
        void GenerateRTFDBFormulasIfNeeded()
        {
            if (_formulasDirty && _powerWizardHardwareManager?.AcquisitionState == PWAcquisitionState.Idle)
            {
                var hw = _powerWizardHardwareManager;
                if (hw != null)
                {
                    if (hw.RealTimeFormulaDatabaseInitialized && !_forcingIdle)
                    {
                        GenerateRTFDBFormulas(true);
                    }
                }
            }
        }

        /// <summary>
        /// Drops only the subscriptions to the sender. The field keeps its value until the next
        /// SetPowerWizardHardwareManager.
        /// </summary>
        private void OnPowerWizardHardwareManagerDisposing(object sender, EventArgs e)
        {
            UnhookPowerWizardHardwareManager(sender as IPWHardwareManager);
        }

        /// <summary>
        /// The control is enabled while channels exist. A pending classic conversion retries
        /// attaching channels under a deploy deferral, and its converter is released only after a
        /// successful attach. The template channel assignment runs once when the template flag is
        /// set and channels exist.
        /// </summary>
        private void OnHardwareManagerChannelCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            SetEnabled(_powerWizardHardwareManager?.Channels?.Count > 0);
            if (_classicConverter != null)
            {
                Deployer.Instance.BeginDeferDeploy();
                var res = _classicConverter.AttachChannels();
                Deployer.Instance.EndDeferDeploy(true);
                if (res)
                {
                    _classicConverter.Dispose();
                    _classicConverter = null;
                }
            }

            if (_applyTemplateChannels && _powerWizardHardwareManager?.Channels?.Count > 0)
            {
                Deployer.Instance.BeginDeferDeploy();
                TemplateHelper.AssignChannels(_templateType, _powerWizardSetup);
                _applyTemplateChannels = false;
                Deployer.Instance.EndDeferDeploy(true);
            }



        }

        private void tsmiSelectApplication_Click(object sender, EventArgs e)
        {
            _eDriveSetupSheet?.PerformApplicationModeSelection();
        }

        private void OnPowerWizardLiveLayoutSetupPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case @"LiveLayoutSetup":
                    SetLiveLayoutSetupUI(_powerWizardLiveLayoutSetup);
                    break;
            }
        }

        private void OnPowerWizardLiveLayoutDisposing(object sender, EventArgs e)
        {
            UnhookPowerWizardLiveLayoutSetup(sender as IPWLiveLayoutSetup);
        }

        /// <summary>
        /// The action is a set of flags, so one event may carry both bits. The first test then sets
        /// _autoConnectCalled, and the second test consumes it in the same call.
        /// </summary>
        private void UpdatePerformanceManager_EndDeferUpdates(UpdatePerformanceManager.Action action)
        {
            // Action option used by SetMainframeConnections, which is what we need here!
            if ((action & UpdatePerformanceManager.Action.SetMainframeConnections) == UpdatePerformanceManager.Action.SetMainframeConnections)
                _autoConnectCalled = PerformAutoConnect();

            // Action option used by the main connection dialog!
            if ((action & UpdatePerformanceManager.Action.MainframeConnection) == UpdatePerformanceManager.Action.MainframeConnection)
            {
                // Only a connection that this control started leads to generation and a move to
                // Preview; connections made by the user are ignored here.
                if (!_autoConnectCalled)
                    return;

                _autoConnectCalled = false;

                if (IsValidSetup(_powerWizardSetup?.Diagram))
                {
                    // Use UIInvoker, as this is triggered by a Background Thread!
                    UIInvokers.InvokeOnUI(this, delegate
                                                    {
                                                        GenerateRTFDBFormulas(true);
                                                        UIInvokers.QueueOnUI(this, delegate
                                                                                        {
                                                                                            var hm = _powerWizardHardwareManager;
                                                                                            if (hm != null)
                                                                                            {
                                                                                                if (hm.AcquisitionState == PWAcquisitionState.Idle)
                                                                                                    hm.AcquisitionState = PWAcquisitionState.Preview;
                                                                                            }
                                                                                        });
                                                    });
                }
            }
        }

        /// <summary>
        /// Marking formulas dirty can start generation at once through SetFormulasDirty.
        /// </summary>
        private void OnPreferencesPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == @"UseGreekCharacters")
            {
                FormulasDirty = true;
            }
        }

        private void recordingManager_RemoteStorageLocationChanged(object sender, string OldLocation, string NewLocation)
        {
            SetStorageLocation(_recordingManager, SETPOINT_MAPPING_FOLDER);
        }

        /// <summary>
        /// Invalidate(true) also repaints child controls. It makes up for ResizeRedraw being
        /// switched off.
        /// </summary>
        private void TaskpanelControlSizeChanged(object sender, EventArgs e)
        {
            Invalidate(true);
        }

        private void tsmiLoadSetpointMapping_Click(object sender, EventArgs e)
        {
            if (_openSetpointMappingFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                LoadSetpointMapping(_openSetpointMappingFileDialog.FileName);
            }
        }

        private void tsmiSaveSetpointMapping_Click(object sender, EventArgs e)
        {
            if (_saveSetpointMappingFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                SaveSetpointMapping(_saveSetpointMappingFileDialog.FileName);
            }
        }

        /// <summary>
        /// Stores the splitter as a percentage of the height, the inverse of SetSplitterUI. For
        /// example, 240 of 600 pixels gives 40.0.
        /// </summary>
        private void SplitContainer_SplitterMoved(object sender, SplitterEventArgs e)
        {
            if (_powerWizardSetup != null)
            {
                _powerWizardSetup.CanvasLiveControlSplitterDistance = (splitContainer.SplitterDistance / (double)splitContainer.Height) * 100.0;
            }
        }

        /// <summary>
        /// The deployer decides whether the result sheets are rebuilt.
        /// </summary>
        private void OnDeployRequested(object sender, bool createResultSheets)
        {
            SetFormulasDirty(true, createResultSheets);
        }

        #endregion


        #region Create ResultSheets
        /// <summary>
        /// The setter always asks for result sheets to be created.
        /// </summary>
        internal bool FormulasDirty
        {
            get { return _formulasDirty; }
            set
            {
                SetFormulasDirty(value, true);
            }
        }

        /// <summary>
        /// The change event fires only on a real change, while generation is attempted on every
        /// true assignment. Setting true twice gives one event and two attempts. No attempt is made
        /// before the window handle exists, while an auto-connect is pending, or when there are no
        /// channels. Setting false never generates.
        /// </summary>
        private void SetFormulasDirty(bool formulasDirty, bool createResultSheets)
        {
            if (_formulasDirty != formulasDirty)
            {
                _formulasDirty = formulasDirty;

                if (FormulasDirtyChanged != null)
                    FormulasDirtyChanged(this, EventArgs.Empty);
            }

            if (_formulasDirty)
            {
                if (this.IsHandleCreated == false)
                    return;

                if (_autoConnectCalled)
                    return;

                if (_powerWizardSetup?.PowerWizardHardwareManager?.Channels?.Count > 0)
                {
                    GenerateRTFDBFormulas(createResultSheets);
                }
            }
        }

        /// <summary>
        /// Runs non-real-time generation on a background task with no wait dialog, and returns
        /// without waiting for it.
        /// </summary>
        internal void GeneratePostProcessingFormulas()
        {
            Task dataLoadingTask = new Task(delegate
            {
                _powerWizardSetup?.GenerateFormulas(false, AcquisitionModeSetup_Cycle.IsMultiCycleSetup(EngineHelper.Engine?.AcquisitionSetup), null);
            });
            dataLoadingTask.Start();
        }

        // Forces the acquisition to idle before generating the formulas
        private void ForceIdleAndGenerateRTFDBFormulas(bool createResultSheets)
        {
            // Generates only when the flag is set. Unlike GenerateRTFDBFormulas, it does not check
            // whether the formula database is initialized.
            UIInvokers.InvokeOnUI(this, delegate
            {
                if (_formulasDirty)
                {
                    // only if not idle
                    if (_powerWizardHardwareManager != null && _powerWizardHardwareManager.AcquisitionState != PWAcquisitionState.Idle)
                    {
                        _forcingIdle = true;
                        _powerWizardHardwareManager.AcquisitionState = PWAcquisitionState.Idle;
                    }

                    GenerateRTFDBFormulasInternal(createResultSheets);
                    // The flag is cleared only after GenerateRTFDBFormulasInternal has returned,
                    // that is, after its modal wait dialog has closed.
                    _forcingIdle = false;
                }


            });
        }

        /// <summary>
        /// Runs on the UI thread and returns without doing anything unless the flag is set, a
        /// manager exists, acquisition is Idle and the formula database is initialized.
        /// </summary>
        internal void GenerateRTFDBFormulas(bool createResultSheets)
        {
            UIInvokers.InvokeOnUI(this, delegate
                                            {
                                                if (_formulasDirty)
                                                {
                                                    if (_powerWizardHardwareManager == null)
                                                        return;
                                                    if (_powerWizardHardwareManager.AcquisitionState != PWAcquisitionState.Idle)
                                                        return;
                                                    if (!_powerWizardHardwareManager.RealTimeFormulaDatabaseInitialized)
                                                        return;

                                                    GenerateRTFDBFormulasInternal(createResultSheets);
                                                }
                                            });
        }


        /// <summary>
        /// Generation runs on a task, and a continuation then creates the result sheets on the UI
        /// thread if they were requested. The flag is cleared right after the task starts, so a
        /// dirty mark made during generation stays set for a later pass. The modal dialog is given
        /// the continuation rather than the generation task, so the sheet step is included in what
        /// it waits on.
        /// </summary>
        internal void GenerateRTFDBFormulasInternal(bool createResultSheets)
        {
            Task dataLoadingTask = new Task(delegate
                                                {
                                                    _powerWizardSetup?.GenerateFormulas(true, AcquisitionModeSetup_Cycle.IsMultiCycleSetup(EngineHelper.Engine?.AcquisitionSetup), null);
                                                });

            Task dataLoadingContinuedTask = dataLoadingTask.ContinueWith(delegate (Task t)
                                                                            {
                                                                                if (createResultSheets)
                                                                                {
                                                                                    UIInvokers.InvokeOnUI(this, delegate
                                                                                    {
                                                                                            CreateResultSheets();
                                                                                    });
                                                                                }
                                                                            });
            dataLoadingTask.Start();

            FormulasDirty = false;
            Dialogs.Threads.ProgressInfo progInfo = new Dialogs.Threads.ProgressInfo(false);
            progInfo.Message = Resources.IDS_PLEASE_WAIT_MESSAGE_APPLYING;
            using (Image progImage = ImageHelper.GetResizedImageFromIcon(Resources.SheetIcon, 32, 32))
            {
                Dialogs.ProgressWaitDialog progDlg = new Dialogs.ProgressWaitDialog(dataLoadingContinuedTask, progInfo, true, progImage);
                progDlg.ShowDialog(this);
            }
        }

        /// <summary>
        /// Adds a new sheet with a setpoint map and a setpoint table and gives each a unique name.
        /// Both get the preferred X, Y and Z providers or table providers, and both get the setup
        /// sheet. The sheet is switched to View while it is built and restored in finally. The
        /// setpoint manager is enabled there too, even after an exception.
        /// </summary>
        internal void CreateMappingSheet(string sheetNamePrefix, string namePostFix, IPWPreferredSetpointSetup powerWizardPreferredSetpointSetup)
        {
            IUserSheet userSheet = CreateUserSheet(_program, _eDriveSetupSheet, sheetNamePrefix, namePostFix);
            if (userSheet == null)
                return;

            UIState previousUIState = userSheet.UIState;
            userSheet.UIState = UIState.View;
            userSheet.ClearSheet();

            try
            {
                SetpointMapControl setpointMapControl = userSheet.AddComponent<ISetpointMap>() as SetpointMapControl;
                if (setpointMapControl != null)
                {
                    if (setpointMapControl is ISheetComponent sheetSetpointMap)
                    {
                        string userName = CreateUniqueComponentName(_program, Resources.IDS_EFFICIENCY_SETPOINTMAP_NAME_PREFIX, namePostFix);
                        sheetSetpointMap.UserName = userName;
                    }
                    if (setpointMapControl is IPWSetpointMapSetup pwsmSetup && powerWizardPreferredSetpointSetup != null)
                    {
                        pwsmSetup.XDataProvider = powerWizardPreferredSetpointSetup.MapXDataProvider;
                        pwsmSetup.YDataProvider = powerWizardPreferredSetpointSetup.MapYDataProvider;
                        pwsmSetup.ZDataProvider = powerWizardPreferredSetpointSetup.MapZDataProvider;
                    }
                    if (setpointMapControl is ISetpointMap sm)
                    {
                        sm.SetupControl(_eDriveSetupSheet);
                    }
                }

                SetpointTableControl setpointTableControl = userSheet.AddComponent<ISetpointTable>() as SetpointTableControl;
                if (setpointTableControl != null)
                {
                    if (setpointTableControl is ISheetComponent sheetSetpointTable)
                    {
                        string userName = CreateUniqueComponentName(_program, Resources.IDS_EFFICIENCY_SETPOINTTABLE_NAME_PREFIX, namePostFix);
                        sheetSetpointTable.UserName = userName;
                    }
                    if (setpointTableControl is IPWDataProvidersSetup pwDataProvidersSetup && powerWizardPreferredSetpointSetup != null)
                    {
                        RangeObservableCollection<IPWDataProvider> tableDataProviders = pwDataProvidersSetup.SelectedDataProviders;
                        if (tableDataProviders != null)
                        {
                            // The table's provider list is replaced as one batch between
                            // SuspendNotifications and ResumeNotifications.
                            tableDataProviders.SuspendNotifications();
                            tableDataProviders.Clear();
                            tableDataProviders.AddRange(powerWizardPreferredSetpointSetup.TableDataProviders);
                            tableDataProviders.ResumeNotifications();
                        }
                    }
                    if (setpointTableControl is ISetpointTable sm)
                    {
                        sm.SetupControl(_eDriveSetupSheet);
                    }
                }
            }
            finally
            {
                userSheet.UIState = previousUIState;
                SetpointManager.Instance.Enabled = true;
            }
        }

        /// <summary>
        /// Builds a new sheet with a display and a meter. The meter is linked to the display
        /// through the display's unique user name. The display and meter setups are wrapped in new
        /// PowerWizard setup objects, and the icon and UI state are set in finally.
        /// </summary>
        internal static void CreatePowerResultsSheet(IProgram program, IeDriveSetupSheet eDriveSetupSheet, string sheetNamePrefix, string namePostFix, IPWDisplaySetup powerWizardDisplaySetup, IPWMeterSetup powerWizardMeterSetup)
        {
            IUserSheet userSheet = CreateUserSheet(program, eDriveSetupSheet, sheetNamePrefix, namePostFix);
            if (userSheet == null)
                return;

            UIState previousUIState = userSheet.UIState;
            userSheet.UIState = UIState.View;
            userSheet.ClearSheet();

            try
            {
                Display display = userSheet.AddComponent<IDisplay>() as Display;
                if (display != null)
                {
                    PowerWizardDisplaySetup PWdisplaySetup = new PowerWizardDisplaySetup(powerWizardDisplaySetup);
                    InitDisplayLayoutProperties(display, PWdisplaySetup);
                    string userName = CreateUniqueComponentName(program, Resources.IDS_POWERWIZARDDISPLAY_CAPTION_REVIEW, namePostFix);
                    display.UserName = userName;
                }

                PowerWizardMeterControl meterControl = userSheet.AddComponent<IPWMeter>() as PowerWizardMeterControl;
                if (meterControl != null)
                {
                    PowerWizardMeterSetup PWmeterSetup = new PowerWizardMeterSetup(powerWizardMeterSetup);
                    IPWMeter PWMeter = meterControl as IPWMeter;
                    if (PWMeter != null)
                    {
                        if (display != null)
                        {
                            PWmeterSetup.LinkedDisplayName = display.UserName;
                        }
                        PWMeter.SetupControl(eDriveSetupSheet, PWmeterSetup);
                    }
                    if (PWMeter is ISheetComponent sheetPWMeterControl)
                    {
                        string userName = CreateUniqueComponentName(program, Resources.IDS_POWERWIZARDMETER_CAPTION_EMPTY, namePostFix);
                        sheetPWMeterControl.UserName = userName;
                    }
                }
            }
            finally
            {
                userSheet.Icon = Resources.SheetIcon;
                userSheet.UIState = previousUIState;
            }
        }

        /// <summary>
        /// Switches the display to the Y acquisition view with live peak-to-peak and no trigger,
        /// and applies the PowerWizard colours. The grid and the trace panes come from the setup,
        /// when one is given.
        /// </summary>
        private static void InitDisplayLayoutProperties(Display displayControl, IPWDisplaySetup powerWizardDisplaySetup)
        {
            if (displayControl == null)
                return;

            displayControl.AcquisitionView = AcquisitionView.AcquisitionViewY;

            ITimeDisplay TimeDisplay = displayControl.ComInterface as ITimeDisplay;
            if (TimeDisplay != null)
            {
                DLayout TimeDisplayLayout = TimeDisplay.Layout;
                if (TimeDisplayLayout != null)
                {


                    TimeDisplayLayout.LiveDisplayMode = LiveDisplayMode.Live_PeakPeak;

                    TimeDisplayLayout.LiveTriggerMode = LiveTriggerModeType.TM_OFF;
                    PowerWizardDisplay.SetColors(TimeDisplayLayout);

                    if (powerWizardDisplaySetup != null)
                    {
                        TimeDisplayLayout.LayoutProp.PaneProp.GridShow = powerWizardDisplaySetup.ShowGrid;
                        // The panes are worked out from the overlapped flag and the selected
                        // providers. The traces are then set up against a Copy-mode view of the
                        // display.
                        var panes = PowerWizardDisplayControl.GetPanes(new PowerWizardDisplayControl.DisplayTracesSetup(powerWizardDisplaySetup.Overlapped, powerWizardDisplaySetup?.DataProvidersSetup?.SelectedDataProviders?.ReadOnlyCollection));
                        TimeDisplay.GetView(DisplayModeType.Copy, out IDView TimeDisplayView);
                        PowerWizardDisplay.SetupDisplayTraces(TimeDisplayLayout, panes, TimeDisplayView);
                    }
                }
            }
        }

        /// <summary>
        /// A null program gives a null name.
        /// </summary>
        private static string CreateUniqueComponentName(IProgram program, string componentNamePrefix, string componentNamePostFix)
        {
            if (program == null)
                return null;

            return program.ComponentManager?.CreateUniqueName(componentNamePrefix, componentNamePostFix);
        }

        /// <summary>
        /// Uses the first loaded sheet type that is a user sheet but not an active sheet, and names
        /// the new sheet uniquely from the prefix and postfix.
        /// </summary>
        private static IUserSheet CreateUserSheet(IProgram program, IeDriveSetupSheet eDriveSetupSheet, string sheetNamePrefix, string sheetNamePostFix)
        {
            if (program == null)
                return null;

            List<Type> list = program.SheetManager?.GetAllLoadedTypes<ISheet>();
            Type readOnlyUserSheetType = null;
            foreach (Type type in list)
            {
                if (typeof(IUserSheet).IsAssignableFrom(type) && !typeof(IActiveSheet).IsAssignableFrom(type))
                {
                    readOnlyUserSheetType = type;
                    break;
                }
            }

            string sheetName = program.SheetManager.CreateUniqueName(sheetNamePrefix, sheetNamePostFix);
            ISheet sheet = program.Workbench.NewSheet(eDriveSetupSheet, readOnlyUserSheetType);
            sheet.UserName = sheetName;
            return sheet as IUserSheet;
        }

        /// <summary>
        /// Captures only the part to the right of the task panel. For example, a client width of
        /// 1000 with the task panel ending at 250 gives a 750-pixel-wide image starting at x = 250.
        /// The device contexts are released in the reverse of the order they were taken.
        /// </summary>
        internal void CopyAsImageToClipboard()
        {
            var viewRectangle = this.ClientRectangle;
            var clientRectangle = new Rectangle(taskPanel.Right, viewRectangle.Top, viewRectangle.Width - taskPanel.Right, viewRectangle.Height);
            using (System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(clientRectangle.Width, clientRectangle.Height))
            {
                using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bmp))
                {
                    using (System.Drawing.Graphics form = this.CreateGraphics())
                    {
                        IntPtr gDC = form.GetHdc();
                        IntPtr destDC = g.GetHdc();

                        Win32.Gdi.BitBlt(destDC, 0, 0, clientRectangle.Width, clientRectangle.Height, gDC, clientRectangle.X, clientRectangle.Y, unchecked((int)Win32.Gdi.TernaryRasterOperations.SRCCOPY));

                        form.ReleaseHdc(gDC);
                        g.ReleaseHdc(destDC);
                    }
                }
                Clipboard.SetImage(bmp);
            }
        }
        #endregion

        #region IeDriveSetup Members

        /// <summary>
        /// The empty accessors discard subscriptions, so these two events are never raised.
        /// </summary>
        event EventHandler IeDriveSetup.DeploymentStarted
        {
            add { }
            remove { }
        }

        event EventHandler IeDriveSetup.DeploymentFinished
        {
            add { }
            remove { }
        }

        /// <summary>
        /// Not supported: both out lists are null.
        /// </summary>
        eDriveCallBackResult IeDriveSetup.GetValues(out List<Sheets.eDrive.eDriveKeys> keys, out List<object> values)
        {
            keys = null;
            values = null;
            return eDriveCallBackResult.NotSupported;
        }

        eDriveCallBackResult IeDriveSetup.GetConfiguration(out List<Sheets.eDrive.eDriveConfigKey> keys, out List<double> values)
        {
            keys = null;
            values = null;
            return eDriveCallBackResult.NotSupported;
        }

        eDriveCallBackResult IeDriveSetup.SetConfiguration(List<Sheets.eDrive.eDriveConfigKey> keys, List<double> values)
        {
            return eDriveCallBackResult.NotSupported;
        }

        /// <summary>
        /// Fails with an empty comment when there is no setup or no comment handler.
        /// </summary>
        eDriveCallBackResult IeDriveSetup.GetComment(out string comment)
        {
            comment = string.Empty;
            if (PowerWizardSetup?.PowerWizardCommentHandler == null)
            {
                return eDriveCallBackResult.Failed;
            }

            comment = PowerWizardSetup.PowerWizardCommentHandler.Comment;
            return eDriveCallBackResult.OK;
        }

        eDriveCallBackResult IeDriveSetup.SetComment(string comment)
        {
            if (PowerWizardSetup?.PowerWizardCommentHandler == null)
            {
                return eDriveCallBackResult.Failed;
            }

            PowerWizardSetup.PowerWizardCommentHandler.Comment = comment;
            return eDriveCallBackResult.OK;
        }
        /// <summary>
        /// A trigger needs a hardware manager. Freeze and unfreeze go through the IPWFrozen
        /// property, so subscribers get "Frozen" notifications. Other actions are not supported.
        /// </summary>
        eDriveCallBackResult IeDriveSetup.PerformAction(Sheets.eDrive.eDriveActions action, ref object value)
        {

            switch (action)
            {
                case Sheets.eDrive.eDriveActions.eDriveActionTrigger:
                    if (PowerWizardSetup != null && PowerWizardSetup.PowerWizardHardwareManager != null)
                    {
                        PowerWizardSetup.PowerWizardHardwareManager?.GenerateTrigger();
                        return eDriveCallBackResult.OK;
                    }
                    return eDriveCallBackResult.Failed;

                case Sheets.eDrive.eDriveActions.eDriveActionFreeze:
                    IPWFrozen pwFrozen = this;
                    if (pwFrozen != null)
                    {
                        pwFrozen.Frozen = true;
                        return eDriveCallBackResult.OK;
                    }
                    else
                        return eDriveCallBackResult.Failed;

                case Sheets.eDrive.eDriveActions.eDriveActionUnfreeze:
                    pwFrozen = this;
                    if (pwFrozen != null)
                    {
                        pwFrozen.Frozen = false;
                        return eDriveCallBackResult.OK;
                    }
                    else
                        return eDriveCallBackResult.Failed;

                default:
                    return eDriveCallBackResult.NotSupported;
            }
        }

        eDriveCallBackResult IeDriveSetup.GetConfigurationStrings(out List<Sheets.eDrive.eDriveConfigStringKey> keys, out List<string> values)
        {
            keys = null;
            values = null;
            return eDriveCallBackResult.NotSupported;
        }

        eDriveCallBackResult IeDriveSetup.SetConfigurationStrings(List<Sheets.eDrive.eDriveConfigStringKey> keys, List<string> values)
        {
            return eDriveCallBackResult.NotSupported;
        }

        /// <summary>
        /// Each async data provider's full data range is read. The key is its name with Greek
        /// characters replaced, and the value is its last x sample, or NaN when there are no
        /// samples. A final "RecordingTime" entry holds the largest last t value. For example,
        /// providers ending at t = 3.5 and 4.0 give 4.0. It stays double.MinValue when no provider
        /// has data.
        /// </summary>
        eDriveCallBackResult IeDriveSetup.GetCreatorValues(out List<string> keys, out List<double> values)
        {
            keys = new List<string>();
            values = new List<double>();
            double maxtime = double.MinValue;
            var pws = (_powerWizardSetup.Diagram as IPWDataProvidersSource)?.AvailableAsyncDataProviders;
            if (pws != null)
            {
                foreach (var dp in pws)
                {
                    double[] x;
                    double[] t;
                    double[] y;
                    dp.GetData(double.MinValue, double.MaxValue, out x, out t, out y);
                    keys.Add(GreekCharactersAndNames.ReplaceGreekCharacters(dp.Name));
                    if (t == null || t.Count() == 0 || x == null || x.Count() == 0)
                    {
                        values.Add(double.NaN);
                        continue;
                    }
                    if (t.Last() > maxtime)
                    {
                        maxtime = t.Last();
                    }
                    values.Add(x.Last());
                }
            }
            keys.Add("RecordingTime");
            values.Add(maxtime);

            return eDriveCallBackResult.OK;
        }

        /// <summary>
        /// Lists the hardware manager's common settings first. Then, for each enabled measurement
        /// point with a measurement method, it lists the method and cycle-provider settings under
        /// keys like "Motor.in!Range" for block "Motor" and connector "in". Keys and values come
        /// from the same dictionary, so the two lists stay paired index by index. Fails with empty
        /// lists when there is no setup.
        /// </summary>
        eDriveCallBackResult IeDriveSetup.GetCreatorConfigurationStrings(out List<string> keys, out List<string> values)
        {
            keys = new List<string>();
            values = new List<string>();


            if (_powerWizardSetup == null)
                return eDriveCallBackResult.Failed;

            var commonConfigs = new Dictionary<string, string>();

            _powerWizardSetup.PowerWizardHardwareManager.GetConfig(ref commonConfigs);
            foreach (var name in commonConfigs?.Keys)
            {
                keys.Add(name);

            }
            values.AddRange(commonConfigs?.Values);


            foreach (var block in _powerWizardSetup.Diagram.Blocks)
            {
                var blockConnectors = new List<IPWBlockConnector>(block.Inputs);
                blockConnectors.AddRange(block.Outputs);
                foreach (var blockConnector in blockConnectors)
                {
                    if (blockConnector?.MeasurementPoint?.MeasurementMethod != null && blockConnector.MeasurementPoint.Enabled)
                    {
                        Dictionary<string, string> config = null;
                        (blockConnector.MeasurementPoint.MeasurementMethod.ConfigSetup as IPWConfigViaKeyValuePairs)?.GetConfig(ref config);
                        (blockConnector.MeasurementPoint.CycleProvider as IPWConfigViaKeyValuePairs)?.GetConfig(ref config);

                        foreach (var name in config?.Keys)
                        {
                            keys.Add(block.Name + "." + blockConnector.Name + "!" + name);

                        }
                        values.AddRange(config?.Values);
                    }
                }
            }

            return eDriveCallBackResult.OK;

        }

        /// <summary>
        /// The checks run in order: unequal list lengths, no setup, empty lists (OK), then a state
        /// other than Idle. All pairs go to the hardware manager. Keys carrying a block's "Name."
        /// prefix are then removed from the caller's own lists and split per connector, where
        /// "IPWCycleProvider" picks the provider type. Formulas are regenerated. The result is OK
        /// only if every key was taken by some block and no connector dictionary still holds
        /// entries after both SetConfig calls.
        /// </summary>
        eDriveCallBackResult IeDriveSetup.SetCreatorConfigurationStrings(List<string> keys, List<string> values)
        {

            if (keys.Count != values.Count)
                return eDriveCallBackResult.General_Error;

            if (_powerWizardSetup == null)
                return eDriveCallBackResult.Failed;

            if (keys.Count <= 0)
                return eDriveCallBackResult.OK;

            if (GetAcquisitionState(_powerWizardSetup?.PowerWizardHardwareManager) != PWAcquisitionState.Idle)
            {
                // Not possible to set Values in Live.
                return eDriveCallBackResult.Recording;
            }

            var commonConfigs = new Dictionary<string, string>();
            for (int i = 0; i < keys.Count; i++)
            {
                // The indexer lets a repeated key keep its last value here, whereas Add in the
                // block loop below throws on a repeated key within one block.
                commonConfigs[keys[i]] = values[i];


            }

            _powerWizardSetup.PowerWizardHardwareManager.SetConfig(ref commonConfigs);

            int numberOfKeysInBlocks = 0;
            foreach (var block in _powerWizardSetup.Diagram.Blocks)
            {

                var config = new Dictionary<string, string>();
                var blockPrefix = block.Name + ".";

                // The index advances only when a key is kept, because RemoveAt shifts the next key
                // into the same position.
                for (int i = 0; i < keys.Count; )
                {
                    if (keys[i].StartsWith(blockPrefix))
                    {
                        config.Add(keys[i].Remove(0, blockPrefix.Length), values[i]);
                        keys.RemoveAt(i);
                        values.RemoveAt(i);
                    }
                    else
                        i++;
                }

                var blockConnectors = new List<IPWBlockConnector>(block.Inputs);
                blockConnectors.AddRange(block.Outputs);

                foreach (var blockConnector in blockConnectors)
                {

                    var config_blockConnector = new Dictionary<string, string>();
                    var blockConnectorPrefixname = blockConnector.Name + "!";

                    foreach (var keyValuePair in config)
                    {
                        if (keyValuePair.Key.StartsWith(blockConnectorPrefixname))
                        {
                            var trimmedConfigKey = keyValuePair.Key.Remove(0, blockConnectorPrefixname.Length);
                            // For example, "Motor.in!IPWCycleProvider" reaches connector "in" as
                            // "IPWCycleProvider". It selects the provider by name and is not
                            // counted among the remaining entries.
                            if (trimmedConfigKey == "IPWCycleProvider")
                            {
                                SetCycleProviderType(blockConnector, keyValuePair.Value);
                                continue;
                            }

                            config_blockConnector.Add(trimmedConfigKey, keyValuePair.Value);
                        }
                    }

                    blockConnector?.MeasurementPoint?.MeasurementMethod?.ConfigSetup?.SetConfig(ref config_blockConnector);
                    blockConnector?.MeasurementPoint?.CycleProvider?.SetConfig(ref config_blockConnector);
                    numberOfKeysInBlocks += config_blockConnector.Count();
                }

            }

            _powerWizardSetup?.GenerateFormulas(true, AcquisitionModeSetup_Cycle.IsMultiCycleSetup(EngineHelper.Engine?.AcquisitionSetup), null);


            if (keys.Count != 0 || numberOfKeysInBlocks != 0)
            {
                return eDriveCallBackResult.General_Error;
            }

            return eDriveCallBackResult.OK;
        }

        /// <summary>
        /// Sets the cycle provider of the block connector by the provider name.
        /// </summary>
        /// <param name="blockConnector"></param>
        /// <param name="value"></param>
        private void SetCycleProviderType(IPWBlockConnector blockConnector, string value)
        {
            var CycleDetectorManager = this.PowerWizardSetup.CycleDetectorManager;

            foreach (IPWCycleProviderInfo objPWCycleProviderInfo in (CycleDetectorManager.AvailableProviders))
            {
                if (!(objPWCycleProviderInfo.Name != value))
                {
                    blockConnector.MeasurementPoint.CycleProvider = CycleDetectorManager.CreateCycleProvider(objPWCycleProviderInfo);
                    return;
                }

            }
            blockConnector.MeasurementPoint.CycleProvider = null;
        }


        #endregion

        #region IPWFrozen Implementation
        /// <summary>
        /// Raises "Frozen" only when the value changes.
        /// </summary>
        bool IPWFrozen.Frozen
        {
            get { return _frozen; }
            set
            {
                if (_frozen != value)
                {
                    _frozen = value;

                    NotifyPropertyChanged(@"Frozen");
                }
            }
        }
        #endregion

        #region IeDriveSetupControl Members

        string IeDriveSetupControl.MenuName
        {
            get { return Resources.IDS_MENUNAME_POWER_WIZARD; }
        }

        string IeDriveSetupControl.UserName
        {
            get { return Resources.IDS_SHEETNAME_POWER_WIZARD; }
        }

        Icon IeDriveSetupControl.Icon
        {
            get { return Resources.SheetIcon; }
        }

        void IeDriveSetupControl.UpdateMenuItems()
        {
            SetMenuItemsRestrictions(IsReadWrite());
        }

        void IeDriveSetupControl.UpdateToolBarItems()
        {
            SetToolBarItemsRestrictions(IsReadWrite());
        }

        /// <summary>
        /// Restrictions are refreshed before the items are handed out, so the host sees current
        /// Enabled states.
        /// </summary>
        ToolStripItem[] IeDriveSetupControl.GetDynamicMenu()
        {
            ((IeDriveSetupControl)this).UpdateMenuItems();
            return GetDynamicMenuInternal();
        }

        ToolStripItem[] IeDriveSetupControl.GetDynamicToolBar()
        {
            ((IeDriveSetupControl)this).UpdateToolBarItems();
            return GetDynamicToolBarInternal();
        }

        /// <summary>
        /// Restores only the setpoint-file switch and the harmonics sheet names, with the current
        /// values as defaults. The setup itself is loaded later in PostLoad. Setting _deserialized
        /// stops OnHandleCreated from building a default setup in the meantime.
        /// </summary>
        void IeDriveSetupControl.Deserialize(SerializationInfo info, StreamingContext context)
        {
            taskpanelSetpointFile.SetpointManagerEnabled = Tools.GetValue(info, serSetpointFileEnabled, taskpanelSetpointFile.SetpointManagerEnabled);

            _loadedHarmonicsSheets = Tools.GetValue(info, serCreatedHarmonicsSheets, _loadedHarmonicsSheets);

            _deserialized = true;
        }

        /// <summary>
        /// The flag and the harmonics sheet names always go into the info. The setup XML is written
        /// as a workbench stream only when a location is given.
        /// </summary>
        void IeDriveSetupControl.Serialize(SerializationInfo info, StreamingContext context, string serializationLocation)
        {
            info.AddValue(serSetpointFileEnabled, taskpanelSetpointFile.SetpointManagerEnabled, typeof(bool));

            List<string> createdHarmonicsSheetsNames = new List<string>();
            foreach (ISheet sheet in _createdHarmonicsSheets)
            {
                createdHarmonicsSheetsNames.Add(sheet.UserName);
            }
            info.AddValue(serCreatedHarmonicsSheets, createdHarmonicsSheetsNames, typeof(List<string>));

            if (string.IsNullOrEmpty(serializationLocation))
            {
                return;
            }

            Stream stream = GetPowerWizardSetup();
            if (stream == null)
            {
                return;
            }
            _program?.Workbench?.SaveData(serializationLocation, serPowerWizardSetup, stream);
        }

        /// <summary>
        /// Loads with error prompts off. An exception is logged and clears the deserialized flag.
        /// </summary>
        void IeDriveSetupControl.PostLoad(string serializationLocation)
        {
            try
            {
                if (!string.IsNullOrEmpty(serializationLocation))
                {
                    LoadFromFile(serializationLocation, false);
                }
            }
            catch (Exception exception)
            {
                DiagnosticsLogger.ReportException(exception);
                _deserialized = false;
            }
        }

        /// <summary>
        /// Names whose sheet no longer exists are dropped. The name list is emptied afterwards.
        /// </summary>
        void IDeserializationCallback.OnDeserialization(object sender)
        {
            _createdHarmonicsSheets.Clear();
            foreach (string name in _loadedHarmonicsSheets)
            {
                ISheet sheet = ProgramProvider.Program.SheetManager[name];
                if (sheet != null)
                {
                    _createdHarmonicsSheets.Add(sheet);
                }
            }
            _loadedHarmonicsSheets.Clear();
        }

        /// <summary>
        /// With pending formula changes, acquisition is forced to Idle and formulas and result
        /// sheets are generated, and Message is returned instead of Continue. The details string is
        /// always empty.
        /// </summary>
        StartCondition IeDriveSetupControl.PreStart(IWin32Window WindowHandle, out string StartConditionDetails)
        {
            StartConditionDetails = string.Empty;

            if (FormulasDirty)
            {
                ForceIdleAndGenerateRTFDBFormulas(true);
                return StartCondition.Message;
            }

            return StartCondition.Continue;
        }

        void IeDriveSetupControl.SetRestrictions()
        {
            ((IeDriveSetupControl)this).UpdateMenuItems();
            ((IeDriveSetupControl)this).UpdateToolBarItems();

            _eDriveSetupSheet?.FireOnRebuildDynamicMenuRequested();
            _eDriveSetupSheet?.FireOnToolItemsUpdated();
        }

        void IeDriveSetupControl.SetDefaultStorageLocation()
        {

        }

        /// <summary>
        /// Load and save go through this program's workbench, and they fail with no error until it
        /// has been set.
        /// </summary>
        void IeDriveSetupControl.Initialize(IProgram IProgram)
        {
            _program = IProgram;
            taskpanelExperimentName.SetIProgram(_program);
        }

        #endregion

        /// <summary>
        /// A fresh control builds the default setup, which also creates the RPC server, and
        /// announces the setup. A deserialized control creates only the RPC server and waits for
        /// PostLoad to bring the setup.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);

            if (!_deserialized)
            {
                InitializePowerWizardSetup();
     
                NotifyPropertyChanged(@"PowerWizardSetup");
            }
            else
            {
                var program = ProgramProvider.Program;
                if (program != null)
                {
                    m_RpcServer = new PowerWizardRPC(program.RPC_CallbackManager, this);
                }
            }

        }

        /// <summary>
        /// The active sheet is remembered and restored afterwards, and updates are deferred around
        /// the rebuild. Each Create method removes its sheet when its signals are missing. The
        /// cycle-check sheet is hidden and left in View state.
        /// </summary>
        private void CreateResultSheets()
        {
            ISheet activeSheet = GetActiveSheet();

            UpdatePerformanceManager.FireBeginDeferUpdatesEvent(UpdatePerformanceManager.Action.AddComponent);
            CreateRawChannelsSheet();

            IUserSheet cycleCheckSheet = CreateCycleCheckSheet(); // empty sheet is returned if setup does not contain the needed signals
            if (cycleCheckSheet != null)
            {
                _program?.SheetManager?.Hide(cycleCheckSheet);
                cycleCheckSheet.UIState = UIState.View;
            }

            CreatePowerSheet();
            CreateSpaceVectorSheet();
            CreatePhasorSheet();

            CreateHarmonicAnalysisSheets();
            SetAsActiveSheet(activeSheet);
            UpdatePerformanceManager.FireEndDeferUpdatesEvent(UpdatePerformanceManager.Action.AddComponent);
        }

        private void RemoveResultSheets()
        {
            CreateResultSheets();
        }

        private ISheet GetActiveSheet()
        {
            return _program?.SheetManager?.GetActiveSheet();
        }

        /// <summary>
        /// Shows the sheet only when it differs from the current active sheet and a program exists.
        /// </summary>
        private void SetAsActiveSheet(ISheet sheet)
        {
            if (sheet == null)
                return;

            var activeSheet = GetActiveSheet();
            if (sheet == activeSheet)
                return;

            if (_program == null)
                return;
            _program.SheetManager.Show(sheet);
        }

        /// <summary>
        /// Names are tried in order. A name that is not found is tried again with its hyphens
        /// replaced by en dashes, and a sheet found that way is renamed to the hyphen form. For
        /// example, "eDrive - Power" also matches "eDrive – Power". The first hit is returned, and
        /// a null array gives null.
        /// </summary>
        private IUserSheet GetReadOnlyUserSheet(params string[] oldSheetNames)
        {
            if (oldSheetNames == null)
            {
                return null;
            }

            foreach (string sheetName in oldSheetNames)
            {
                ISheet sheet = _program?.SheetManager?[sheetName];
                if (sheet == null)
                {
                    string fixtedSheetName = sheetName.Replace(@"-", @"–");
                    sheet = _program?.SheetManager?[fixtedSheetName];
                    if (sheet != null)
                        sheet.UserName = sheetName;
                }
                if (sheet != null)
                {
                    return sheet as IUserSheet;
                }
            }
            return null;
        }

        /// <summary>
        /// Uses the same sheet-type choice as CreateUserSheet, but keeps the given name as it is
        /// instead of making it unique.
        /// </summary>
        private IUserSheet CreateReadOnlyUserSheet(string sheetName)
        {
            if (_program == null)
                return null;

            List<Type> list = _program.SheetManager?.GetAllLoadedTypes<ISheet>();
            Type readOnlyUserSheetType = null;
            foreach (Type type in list)
            {
                if (typeof(IUserSheet).IsAssignableFrom(type) && !typeof(IActiveSheet).IsAssignableFrom(type))
                {
                    readOnlyUserSheetType = type;
                    break;
                }
            }

            ISheet sheet = _program.Workbench.NewSheet(_eDriveSetupSheet, readOnlyUserSheetType);
            sheet.UserName = sheetName;
            return sheet as IUserSheet;
        }

        /// <summary>
        /// GetSignalsPerPage adds an entry for every enabled, valid measurement point, even when
        /// its list is empty. So the five dictionaries share the same keys, and they are all empty
        /// only when no such point exists. Each point then becomes a page with five trace groups:
        /// voltage, calculated voltage, current, calculated current and cycle frequency.
        /// </summary>
        private void CreateRawChannelsSheet()
        {
            Dictionary<string, List<IPWDataProvider>> Dp1Voltage = GetSignalsPerPage(PWSignalType.Voltage);
            Dictionary<string, List<IPWDataProvider>> Dp1VoltageMask = GetSignalsPerPage(PWSignalType.Voltage_Calculated);
            Dictionary<string, List<IPWDataProvider>> Dp1Current = GetSignalsPerPage(PWSignalType.Current);
            Dictionary<string, List<IPWDataProvider>> Dp1CurrentMask = GetSignalsPerPage(PWSignalType.Current_Calculated);
            Dictionary<string, List<IPWDataProvider>> Dp1Freq = GetSignalsPerPage(PWSignalType.Cycle_Freq);

            if ((Dp1Voltage == null || Dp1Voltage.Count == 0)
                && (Dp1VoltageMask == null || Dp1VoltageMask.Count == 0)
                && (Dp1Current == null || Dp1Current.Count == 0)
                && (Dp1CurrentMask == null || Dp1CurrentMask.Count == 0)
                && (Dp1Freq == null || Dp1Freq.Count == 0))
            {
                // No needed csignals to show the sheet, so remove the sheet
                RemoveReviewSheet(SHEETNAME_INPUT_SIGNALS, SHEETNAME_INPUT_SIGNALS_OLD1, SHEETNAME_INPUT_SIGNALS_OLD2);
                return;
            }

            // Transform to overall structure
            Dictionary<string, List<List<IPWDataProvider>>> totalVisualization = new Dictionary<string, List<List<IPWDataProvider>>>();
            foreach (var page in Dp1Voltage)
            {
                List<List<IPWDataProvider>> VoltageCurrentMaskEtc = new List<List<IPWDataProvider>>();
                VoltageCurrentMaskEtc.Add(Dp1Voltage[page.Key]);
                VoltageCurrentMaskEtc.Add(Dp1VoltageMask[page.Key]);
                VoltageCurrentMaskEtc.Add(Dp1Current[page.Key]);
                VoltageCurrentMaskEtc.Add(Dp1CurrentMask[page.Key]);
                VoltageCurrentMaskEtc.Add(Dp1Freq[page.Key]);

                totalVisualization.Add(page.Key, VoltageCurrentMaskEtc);
            }

            IUserSheet userSheet = CreateReviewSheet(SHEETNAME_INPUT_SIGNALS, DISPLAYNAME_INPUT_SIGNALS, totalVisualization, false,
                                                        SHEETNAME_INPUT_SIGNALS_OLD1, SHEETNAME_INPUT_SIGNALS_OLD2);
        }

        /// <summary>
        /// Builds one page per measurement point with a single group of cycle-check signals. It
        /// returns the sheet, or null after removing it when no point qualifies.
        /// </summary>
        private IUserSheet CreateCycleCheckSheet()
        {
            Dictionary<string, List<IPWDataProvider>> DpCycleCheck = GetSignalsPerPage(PWSignalType.Cycle_Check);

            if ((DpCycleCheck == null || DpCycleCheck.Count == 0))
            {
                // No needed csignals to show the sheet, so remove the sheet
                RemoveReviewSheet(SHEETNAME_CYCLE_CHECK, SHEETNAME_CYCLE_CHECK_OLD);
                return null;
            }

            // Transform to overall structure
            Dictionary<string, List<List<IPWDataProvider>>> totalVisualization = new Dictionary<string, List<List<IPWDataProvider>>>();
            foreach (var page in DpCycleCheck)
            {
                List<List<IPWDataProvider>> VoltageCurrentMaskEtc = new List<List<IPWDataProvider>>();
                VoltageCurrentMaskEtc.Add(DpCycleCheck[page.Key]);

                totalVisualization.Add(page.Key, VoltageCurrentMaskEtc);
            }

            return CreateReviewSheet(SHEETNAME_CYCLE_CHECK, DISPLAYNAME_CYCLE_CHECK,
                                     totalVisualization,
                                     false,
                                     SHEETNAME_CYCLE_CHECK_OLD);
        }

        /// <summary>
        /// Each measurement point gets a page with eleven groups in a fixed order. The efficiency
        /// signals of all valid efficiency blocks are added as one extra page under the efficiency
        /// page name when there are any.
        /// </summary>
        private void CreatePowerSheet()
        {
            Dictionary<string, List<IPWDataProvider>> Dp2Voltage = GetSignalsPerPage(PWSignalType.CycleVoltage);
            Dictionary<string, List<IPWDataProvider>> Dp2VoltageMask = GetSignalsPerPage(PWSignalType.Voltage_Fund);
            Dictionary<string, List<IPWDataProvider>> Dp2VoltageRms = GetSignalsPerPage(PWSignalType.Voltage_Calculated);
            Dictionary<string, List<IPWDataProvider>> Dp2VoltageHar = GetSignalsPerPage(PWSignalType.Voltage_HarmonicAnalysis);
            Dictionary<string, List<IPWDataProvider>> Dp2VoltageInter = GetSignalsPerPage(PWSignalType.Voltage_Fund_Sum);
            Dictionary<string, List<IPWDataProvider>> Dp2CurrentSingle = GetSignalsPerPage(PWSignalType.Current);
            Dictionary<string, List<IPWDataProvider>> Dp2CurrentSingleMask = GetSignalsPerPage(PWSignalType.Current_Calculated);
            Dictionary<string, List<IPWDataProvider>> Dp2Current = GetSignalsPerPage(PWSignalType.CycleCurrent);
            Dictionary<string, List<IPWDataProvider>> Dp2CurrentMask = GetSignalsPerPage(PWSignalType.Current_Fund);
            Dictionary<string, List<IPWDataProvider>> Dp2Freq = GetSignalsPerPage(PWSignalType.Cycle_Freq);
            Dictionary<string, List<IPWDataProvider>> Dp2Power = GetSignalsPerPage(PWSignalType.ActivePower);
            List<IPWDataProvider> DpEfficiency = GetEfficiencySignals(PWSignalType.Efficiency);

            // If there is no data for a sheet, then removed the sheet
            if ((Dp2Voltage == null || Dp2Voltage.Count == 0)
                && (Dp2VoltageMask == null || Dp2VoltageMask.Count == 0)
                && (Dp2VoltageRms == null || Dp2VoltageRms.Count == 0)
                && (Dp2VoltageHar == null || Dp2VoltageHar.Count == 0)
                && (Dp2VoltageInter == null || Dp2VoltageInter.Count == 0)
                && (Dp2CurrentSingle == null || Dp2CurrentSingle.Count == 0)
                && (Dp2CurrentSingleMask == null || Dp2CurrentSingleMask.Count == 0)
                && (Dp2Freq == null || Dp2Freq.Count == 0)
                && (Dp2Power == null || Dp2Power.Count == 0)
                && (Dp2Current == null || Dp2Current.Count == 0)
                && (Dp2CurrentMask == null || Dp2CurrentMask.Count == 0)
                && (DpEfficiency == null || DpEfficiency.Count == 0))
            {
                // No needed signals to show the sheet, so remove the sheet
                RemoveReviewSheet(SHEETNAME_POWER, SHEETNAME_POWER_OLD);
                return;
            }

            // Transform to overall structure
            Dictionary<string, List<List<IPWDataProvider>>> totalVisualization = new Dictionary<string, List<List<IPWDataProvider>>>();
            foreach (var page in Dp2Voltage)
            {
                List<List<IPWDataProvider>> Temp = new List<List<IPWDataProvider>>();
                Temp.Add(Dp2Voltage[page.Key]);
                Temp.Add(Dp2VoltageMask[page.Key]);
                Temp.Add(Dp2VoltageRms[page.Key]);
                Temp.Add(Dp2VoltageHar[page.Key]);
                Temp.Add(Dp2VoltageInter[page.Key]);
                Temp.Add(Dp2Current[page.Key]);
                Temp.Add(Dp2CurrentSingle[page.Key]);
                Temp.Add(Dp2CurrentMask[page.Key]);
                Temp.Add(Dp2CurrentSingleMask[page.Key]);
                Temp.Add(Dp2Freq[page.Key]);
                Temp.Add(Dp2Power[page.Key]);
                totalVisualization.Add(page.Key, Temp);
            }
            // Do efficiency different, because of a other type of page
            if (DpEfficiency != null && DpEfficiency.Count > 0)
            {
                List<List<IPWDataProvider>> EffciencyPage = new List<List<IPWDataProvider>>();
                EffciencyPage.Add(DpEfficiency);
                totalVisualization.Add(Resources.IDS_EFFICIENCIES_PAGE, EffciencyPage);
            }

            CreateReviewSheet(SHEETNAME_POWER, DISPLAYNAME_POWER, totalVisualization, false, SHEETNAME_POWER_OLD);
        }

        /// <summary>
        /// Unlike the other sheets, this one needs at least one point that actually has a
        /// space-vector signal. An empty list on every point removes the sheet. The sheet also gets
        /// an XY display linked to the time display.
        /// </summary>
        private void CreateSpaceVectorSheet()
        {
            Dictionary<string, List<IPWDataProvider>> dpSpaceVectorT = GetSignalsPerPage(PWSignalType.SpaceVector);
            bool SpaceVectorDataAvailable = false;
            if (dpSpaceVectorT != null && dpSpaceVectorT.Count > 0)
            {
                foreach (var page in dpSpaceVectorT)
                {
                    if (page.Value.Count > 0)
                    {
                        SpaceVectorDataAvailable = true;
                        break;
                    }
                }
            }

            if (!SpaceVectorDataAvailable)
            {
                // No signals for SpaceVector, so remove the sheet 
                RemoveReviewSheet(SHEETNAME_SPACEVECTOR, SHEETNAME_SPACEVECTOR_OLD1, SHEETNAME_SPACEVECTOR_OLD2);
                return;
            }

            // Transform to overall structure
            Dictionary<string, List<List<IPWDataProvider>>> totalVisualization = new Dictionary<string, List<List<IPWDataProvider>>>();
            foreach (var page in dpSpaceVectorT)
            {
                List<List<IPWDataProvider>> Temp = new List<List<IPWDataProvider>>();
                Temp.Add(dpSpaceVectorT[page.Key]);
                totalVisualization.Add(page.Key, Temp);
            }

            CreateReviewSheet(SHEETNAME_SPACEVECTOR, DISPLAYNAME_SPACEVECTOR, totalVisualization, true,
                                SHEETNAME_SPACEVECTOR_OLD1, SHEETNAME_SPACEVECTOR_OLD2);
        }

        /// <summary>
        /// All six dictionaries must be non-empty with equal counts, and at least one point must
        /// have a voltage-to-voltage or voltage-to-current angle signal. Otherwise the sheet is
        /// removed.
        /// </summary>
        private void CreatePhasorSheet()
        {
            Dictionary<string, List<IPWDataProvider>> dpVoltageT = GetSignalsPerPage(PWSignalType.Voltage);
            Dictionary<string, List<IPWDataProvider>> dpCurrentT = GetSignalsPerPage(PWSignalType.Current);
            Dictionary<string, List<IPWDataProvider>> dpVoltageR = GetSignalsPerPage(PWSignalType.Voltage_Fund);
            Dictionary<string, List<IPWDataProvider>> dpCurrentR = GetSignalsPerPage(PWSignalType.Current_Fund);
            Dictionary<string, List<IPWDataProvider>> dpPhaseAngleUtoU = GetSignalsPerPage(PWSignalType.PhasorAngleUtoU);
            Dictionary<string, List<IPWDataProvider>> dpPhaseAngleUtoI = GetSignalsPerPage(PWSignalType.PhasorAngleUtoI);

            bool PhasorDataAvailable = false;
            if (dpVoltageT != null && dpCurrentT != null && dpVoltageR != null && dpCurrentR != null && dpPhaseAngleUtoU != null && dpPhaseAngleUtoI != null &&
                dpVoltageT.Count > 0 && dpCurrentT.Count == dpVoltageT.Count && dpVoltageR.Count == dpVoltageT.Count &&
                dpCurrentR.Count == dpVoltageT.Count && dpPhaseAngleUtoU.Count == dpVoltageT.Count && dpPhaseAngleUtoI.Count == dpVoltageT.Count)
            {
                foreach (var page in dpPhaseAngleUtoU)
                {
                    if (page.Value.Count > 0)
                    {
                        PhasorDataAvailable = true;
                        break;
                    }
                }
                foreach (var page in dpPhaseAngleUtoI)
                {
                    if (page.Value.Count > 0)
                    {
                        PhasorDataAvailable = true;
                        break;
                    }
                }
            }

            if (!PhasorDataAvailable)
            {
                // No signals for Phasor, so remove the sheet 
                RemoveReviewSheet(SHEETNAME_PHASOR, SHEETNAME_PHASOR_OLD1, SHEETNAME_PHASOR_OLD2);
                return;
            }

            CreatePhasorSheet(ProgramProvider.Program, SHEETNAME_PHASOR, DISPLAYNAME_PHASOR,
                                dpVoltageT, dpCurrentT, dpVoltageR, dpCurrentR, dpPhaseAngleUtoU, dpPhaseAngleUtoI,
                                SHEETNAME_PHASOR_OLD1, SHEETNAME_PHASOR_OLD2);
        }

        /// <summary>
        /// Sheets from the previous run are removed first, so a point that loses its harmonic
        /// signals loses its sheet. Each point with any harmonic signals gets its own sheet. For
        /// example, point "Motor.in" gives the sheet name "Harmonics \"Motor.in\"".
        /// </summary>
        private void CreateHarmonicAnalysisSheets()
        {
            foreach (ISheet item in _createdHarmonicsSheets)
            {
                RemoveReviewSheet(item?.UserName);
            }
            _createdHarmonicsSheets.Clear();

            Dictionary<string, List<IPWDataProvider>> dpVoltageHA = GetSignalsPerPage(PWSignalType.Voltage_HarmonicAnalysis);
            Dictionary<string, List<IPWDataProvider>> dpCurrentHA = GetSignalsPerPage(PWSignalType.Current_HarmonicAnalysis);
            bool HarmonicAnalysisAvailable = false;
            if (dpVoltageHA != null)
            {
                foreach (var page in dpVoltageHA)
                {
                    if (page.Value.Count > 0)
                    {
                        HarmonicAnalysisAvailable = true;
                        break;
                    }
                }
            }
            if (!HarmonicAnalysisAvailable && dpCurrentHA != null)
            {
                foreach (var page in dpCurrentHA)
                {
                    if(page.Value.Count > 0)
                    {
                        HarmonicAnalysisAvailable = true;
                        break;
                    }
                }
            }
            // GetSignalsPerPage always returns a dictionary, so both counts can be read here even
            // after the null checks above.
            if (dpVoltageHA.Count != dpCurrentHA.Count)
            {
                HarmonicAnalysisAvailable = false;
            }

            if (HarmonicAnalysisAvailable)
            {
                foreach (var group in dpVoltageHA)
                {
                    if (dpCurrentHA.ContainsKey(group.Key))
                    {
                        var voltage = dpVoltageHA[group.Key];
                        var current = dpCurrentHA[group.Key];
                        string suffix = " \"" + group.Key + "\"";
                        if(voltage.Count + current.Count > 0)
                            CreateHarmonicAnalysisSheet(ProgramProvider.Program, SHEETNAME_HARMONICS + suffix, DISPLAYNAME_HARMONICS + suffix, group.Key,
                                                    voltage, current);
                    }
                }
            }
        }

        /// <summary>
        /// The keys have the form "Block.Point", for example "Motor.in". Each list is sorted by
        /// signal name with the default string comparer, and a repeated signal name keeps its first
        /// provider. Points that are disabled or invalid are left out, and Add requires the
        /// "Block.Point" names to be distinct.
        /// </summary>
        private Dictionary<string, List<IPWDataProvider>> GetSignalsPerPage(PWSignalType signalType)
        {
            Dictionary<string, List<IPWDataProvider>> result = new Dictionary<string, List<IPWDataProvider>>();

            IReadOnlyList<IPWMeasurementPoint> diagramMeasurePoints = _powerWizardSetup?.Diagram?.SortedMeasurementPoints;
            if (diagramMeasurePoints != null)
            {
                foreach (IPWMeasurementPoint measurementPoint in diagramMeasurePoints)
                {
                    if (measurementPoint != null && measurementPoint.Enabled && measurementPoint.Valid)
                    {
                        SortedDictionary<string, IPWDataProvider> tmpResult = new SortedDictionary<string, IPWDataProvider>();
                        IReadOnlyList<IPWDataProvider> availableSignalDataProvider = (measurementPoint as IPWDataProvidersSource)?.AvailableSignalDataProviders;
                        if (availableSignalDataProvider != null)
                        {
                            foreach (IPWDataProvider signal in availableSignalDataProvider)
                            {
                                if (signalType == signal.SignalType)
                                {
                                    string anme = signal.Name;
                                    if (!tmpResult.ContainsKey(anme))
                                    {
                                        tmpResult.Add(anme, signal);
                                    }
                                }
                            }
                        }
                        string name = measurementPoint?.Parent?.Block?.Name + "." + measurementPoint?.Name;
                        result.Add(name, new List<IPWDataProvider>(tmpResult.Values));
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Returns one flat list over all valid efficiency blocks. Each block's part is sorted by
        /// name and keeps the first provider of a repeated name.
        /// </summary>
        private List<IPWDataProvider> GetEfficiencySignals(PWSignalType signalType)
        {
            List<IPWDataProvider> result = new List<IPWDataProvider>();

            IReadOnlyList<IPWEfficiencyBlock> diagramEfficiencyBlocks = _powerWizardSetup?.Diagram?.EfficiencyBlocks;
            if (diagramEfficiencyBlocks != null)
            {
                foreach (IPWEfficiencyBlock effbl in diagramEfficiencyBlocks)
                {
                    if (effbl != null && effbl.Valid)
                    {
                        SortedDictionary<string, IPWDataProvider> tmpResult = new SortedDictionary<string, IPWDataProvider>();
                        IReadOnlyList<IPWDataProvider> availableSignalDataProvider = (effbl as IPWDataProvidersSource)?.AvailableSignalDataProviders;
                        if (availableSignalDataProvider != null)
                        {
                            foreach (IPWDataProvider signal in availableSignalDataProvider)
                            {
                                if (signalType == signal.SignalType)
                                {
                                    string anme = signal.Name;
                                    if (!tmpResult.ContainsKey(anme))
                                    {
                                        tmpResult.Add(anme, signal);
                                    }
                                }
                            }
                        }
                        result.AddRange(tmpResult.Values);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Removes only the first sheet found among the given names.
        /// </summary>
        private void RemoveReviewSheet(params string[] sheetNames)
        {
            IUserSheet oldUserSheet = GetReadOnlyUserSheet(sheetNames);
            if (oldUserSheet != null)
            {
                _program?.SheetManager?.Remove(oldUserSheet);
            }
        }

        /// <summary>
        /// Older names are tried before the current one, and a sheet found under any of them is
        /// renamed to the current name. If none is found, a new sheet is created, and an error box
        /// appears if that fails too. The sheet always gets the icon and read-only restrictions.
        /// Without a setup, null is returned.
        /// </summary>
        private IUserSheet GetOrCreateReadOnlyUserSheet(string sheetName, params string[] oldSheetNames)
        {
            if (_powerWizardSetup == null)
                return null;

            List<string> testSheetNames = new List<string>();
            if (oldSheetNames != null && oldSheetNames.Length > 0)
            {
                testSheetNames.AddRange(oldSheetNames);
            }
            testSheetNames.Add(sheetName);

            IUserSheet userSheet = GetReadOnlyUserSheet(testSheetNames.ToArray());
            if (userSheet == null)
            {
                userSheet = CreateReadOnlyUserSheet(sheetName);
            }
            else
            {
                userSheet.UserName = sheetName;
            }

            if (userSheet == null)
            {
                var msg = string.Format(Resources.IDS_MESSAGE_WRONG_SHEET_TYPE, sheetName);
                PerceptionMessageBox.Show(this, msg, Resources.IDS_SHEETNAME_POWER_WIZARD,
                    PerceptionMessageBoxButtons.OK, PerceptionMessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                return null;
            }

            userSheet.Icon = Resources.SheetIcon;
            IRestrictions restrictions = userSheet as IRestrictions;
            if (restrictions != null)
            {
                restrictions.Restrictions = RestrictionsType.ReadOnly;
            }

            return userSheet;
        }

        /// <summary>
        /// The sheet is cleared in View state, and the state is restored in finally even after an
        /// early return. Every existing page is deleted, then each dictionary entry becomes a page
        /// named after its key. A layout left with no pages is initialized, the first page is made
        /// active, and the cycle source is cleared.
        /// </summary>
        private IUserSheet CreateReviewSheet(string sheetName, string displayname,
                                                Dictionary<string, List<List<IPWDataProvider>>> pages, bool addXYDisplay,
                                                params string[] oldSheetNames)
        {
            IUserSheet userSheet = GetOrCreateReadOnlyUserSheet(sheetName, oldSheetNames);
            if (userSheet == null)
                return userSheet;

            UIState uiState = userSheet.UIState;
            userSheet.UIState = UIState.View;
            userSheet.ClearSheet();

            IRestrictions restrictions = userSheet as IRestrictions;
            if (restrictions != null)
            {
                restrictions.Restrictions = RestrictionsType.ReadOnly;
            }

            try
            {
                Display display = userSheet.AddComponent<IDisplay>() as Display;
                if (display == null)
                    return userSheet;

                display.UserName = displayname;
                if (addXYDisplay)
                    display.AcquisitionView = AcquisitionView.AcquisitionViewY;
                // Sheets contain the panes so that they should not be kept on the display when measurement start.
                display.SetZoomStyle(ZoomModeType.ZoomModeOff);

                ITimeDisplay timeDisplay = display.ComInterface as ITimeDisplay;
                if (timeDisplay == null)
                    return userSheet;

                DLayout TimeDisplayLayout = timeDisplay.Layout;
                if (TimeDisplayLayout == null)
                    return userSheet;

                // Deletes the page at index 1 again and again until the collection is empty.
                while (TimeDisplayLayout.Pages.Count > 0)
                {
                    TimeDisplayLayout.Pages[1].Delete();
                }

                if (TimeDisplayLayout?.LayoutProp?.PageProp != null)
                {
                    TimeDisplayLayout.LayoutProp.PageProp.YAnnoWidth = 200;
                }


                foreach (var page in pages)
                {
                    AddSignalsToDisplay(page.Value, TimeDisplayLayout.Pages, page.Key);
                }

                if (TimeDisplayLayout.Pages.Count <= 0)
                {
                    TimeDisplayLayout.InitLayout();

                }

                if (TimeDisplayLayout.Pages.Count > 0)
                {
                    TimeDisplayLayout.Pages.ActivePageIndex = 1;
                }

                PowerWizardDisplay.SetDisplayCycleSource(TimeDisplayLayout, null);

                if (addXYDisplay)
                    AddXYDisplayToUserSheet(userSheet, timeDisplay);
            }
            finally
            {
                userSheet.UIState = uiState;
            }

            return userSheet;
        }

        /// <summary>
        /// The sheet is recorded as created before it is filled, so the next rebuild removes it
        /// even if filling stops early. The sheet gets a time display and two harmonic displays,
        /// currents first, each linked to the time display by name. Every harmonic provider must be
        /// an ISourceNamesProvider and an IPWFormulaOperation with at least one input. The time
        /// display's page shows those first inputs: one pane for currents and one for voltages.
        /// </summary>
        private void CreateHarmonicAnalysisSheet(IProgram program, string sheetName, string displayname, string groupName,
                                                    List<IPWDataProvider> voltageHA, List<IPWDataProvider> currentHA,
                                                    params string[] oldSheetNames)
        {
            IUserSheet userSheet = GetOrCreateReadOnlyUserSheet(sheetName, oldSheetNames);
            if (userSheet == null)
                return;
            _createdHarmonicsSheets.Add(userSheet);

            UIState uiState = userSheet.UIState;
            userSheet.UIState = UIState.View;
            userSheet.ClearSheet();

            IRestrictions restrictions = userSheet as IRestrictions;
            if (restrictions != null)
            {
                restrictions.Restrictions = RestrictionsType.ReadOnly;
            }

            try
            {
                Display display = userSheet.AddComponent<IDisplay>() as Display;
                if (display == null)
                    return;

                string userName = program.ComponentManager.CreateUniqueName(displayname);
                display.UserName = userName;
                display.AcquisitionView = AcquisitionView.AcquisitionViewY;
                // Sheets contain the panes so that they should not be kept on the display when measurement start.
                display.SetZoomStyle(ZoomModeType.ZoomModeOff);

                ITimeDisplay timeDisplay = display.ComInterface as ITimeDisplay;
                if (timeDisplay == null)
                    return;

                DLayout TimeDisplayLayout = timeDisplay.Layout;
                if (TimeDisplayLayout == null)
                    return;

                while (TimeDisplayLayout.Pages.Count > 0)
                {
                    TimeDisplayLayout.Pages[1].Delete();
                }

                if (TimeDisplayLayout?.LayoutProp?.PageProp != null)
                {
                    TimeDisplayLayout.LayoutProp.PageProp.YAnnoWidth = 200;
                }

                HarmonicAnalysisDisplay harmonicAnalysisDisplay = userSheet.AddComponent<IHarmonicAnalysisDisplay>() as HarmonicAnalysisDisplay;
                if (harmonicAnalysisDisplay == null)
                    return;
                harmonicAnalysisDisplay.LinkedDisplayName = display.UserName;
                userName = program.ComponentManager.CreateUniqueName(DISPLAYNAME_HARMONICS_CURRENTS + " \"" + groupName + "\"");
                ((ISheetComponent)harmonicAnalysisDisplay).UserName = userName;
                harmonicAnalysisDisplay.DisplayModel.DisplaySetup.ControlAreaStyle = Perception.HarmonicAnalysis.Data.Interfaces.HAControlAreaStyle.AllControls;
                List<List<IPWDataProvider>> doubleList = new List<List<IPWDataProvider>>();
                List<IPWDataProvider> haDataProviders = new List<IPWDataProvider>();
                foreach (var haDataProvider in currentHA)
                {
                    ISourceNamesProvider sourceNamesProvider = haDataProvider as ISourceNamesProvider;
                    Perception.HarmonicAnalysis.Data.Interfaces.IHATrace harmonicTrace = harmonicAnalysisDisplay.DisplayModel.DisplayLayout.CreateChannel(sourceNamesProvider.DataSourceName);
                    harmonicAnalysisDisplay.DisplayModel.DisplayLayout.AddChannel(harmonicTrace);

                    var input = ((IPWFormulaOperation)haDataProvider).Inputs[0] as IPWDataProvider;
                    haDataProviders.Add(input);
                }
                doubleList.Add(haDataProviders);

                // Using the same as the current part
                harmonicAnalysisDisplay = userSheet.AddComponent<IHarmonicAnalysisDisplay>() as HarmonicAnalysisDisplay;
                if (harmonicAnalysisDisplay == null)
                    return;
                harmonicAnalysisDisplay.LinkedDisplayName = display.UserName;
                userName = program.ComponentManager.CreateUniqueName(DISPLAYNAME_HARMONICS_VOLTAGES + " \"" + groupName + "\"");
                ((ISheetComponent)harmonicAnalysisDisplay).UserName = userName;
                harmonicAnalysisDisplay.DisplayModel.DisplaySetup.ControlAreaStyle = Perception.HarmonicAnalysis.Data.Interfaces.HAControlAreaStyle.AllControls;

                List<IPWDataProvider> haVolatageDataProviders = new List<IPWDataProvider>();
                foreach (var haDataProvider in voltageHA)
                {
                    ISourceNamesProvider sourceNamesProvider = haDataProvider as ISourceNamesProvider;
                    Perception.HarmonicAnalysis.Data.Interfaces.IHATrace harmonicTrace = harmonicAnalysisDisplay.DisplayModel.DisplayLayout.CreateChannel(sourceNamesProvider.DataSourceName);
                    harmonicAnalysisDisplay.DisplayModel.DisplayLayout.AddChannel(harmonicTrace);

                    var input = ((IPWFormulaOperation)haDataProvider).Inputs[0] as IPWDataProvider;
                    haVolatageDataProviders.Add(input);
                }
                doubleList.Add(haVolatageDataProviders);

                AddSignalsToDisplay(doubleList, TimeDisplayLayout.Pages, groupName);
                PowerWizardDisplay.SetDisplayCycleSource(TimeDisplayLayout, null);

                if (TimeDisplayLayout.Pages.Count <= 0)
                {
                    TimeDisplayLayout.InitLayout();
                }

                if (TimeDisplayLayout.Pages.Count > 0)
                {
                    TimeDisplayLayout.Pages.ActivePageIndex = 1;
                }
            }
            finally
            {
                userSheet.UIState = uiState;
            }
        }

        /// <summary>
        /// Old plots are removed first. Every group whose six lists are non-empty and of equal
        /// length gets a time page with a voltage pane and a current pane, plus a plot with voltage
        /// and current phasor groups. Magnitudes are normalized to a fixed value taken from the
        /// first fundamental's DisplayFrom. Each angle is paired with the fundamental at the same
        /// position, so the third angle takes the third fundamental's source.
        /// </summary>
        private void CreatePhasorSheet(IProgram program, string sheetName, string displayname,
                                        Dictionary<string, List<IPWDataProvider>> pagesVoltage,
                                        Dictionary<string, List<IPWDataProvider>> pagesCurrent,
                                        Dictionary<string, List<IPWDataProvider>> pagesVoltageFund,
                                        Dictionary<string, List<IPWDataProvider>> pagesCurrentFund,
                                        Dictionary<string, List<IPWDataProvider>> pagesAngleUtoU,
                                        Dictionary<string, List<IPWDataProvider>> pagesAngleUtoI,
                                        params string[] oldSheetNames)
        {
            IUserSheet userSheet = GetOrCreateReadOnlyUserSheet(sheetName, oldSheetNames);
            if (userSheet == null)
                return;

            UIState uiState = userSheet.UIState;
            userSheet.UIState = UIState.View;
            userSheet.ClearSheet();

            IRestrictions restrictions = userSheet as IRestrictions;
            if (restrictions != null)
            {
                restrictions.Restrictions = RestrictionsType.ReadOnly;
            }

            try
            {
                Display display = userSheet.AddComponent<IDisplay>() as Display;
                if (display == null)
                    return;

                string userName = program.ComponentManager.CreateUniqueName(displayname);
                display.UserName = userName;
                display.AcquisitionView = AcquisitionView.AcquisitionViewY;
                // Sheets contain the panes so that they should not be kept on the display when measurement start.
                display.SetZoomStyle(ZoomModeType.ZoomModeOff);

                ITimeDisplay timeDisplay = display.ComInterface as ITimeDisplay;
                if (timeDisplay == null)
                    return;

                DLayout TimeDisplayLayout = timeDisplay.Layout;
                if (TimeDisplayLayout == null)
                    return;

                while (TimeDisplayLayout.Pages.Count > 0)
                {
                    TimeDisplayLayout.Pages[1].Delete();
                }

                if (TimeDisplayLayout?.LayoutProp?.PageProp != null)
                {
                    TimeDisplayLayout.LayoutProp.PageProp.YAnnoWidth = 200;
                }

                PhasorDisplay phasorDisplay = userSheet.AddComponent<IPhasorDisplay>() as PhasorDisplay;
                if (phasorDisplay == null)
                    return;

                while (phasorDisplay.PhasorDataViewModel.Plots.Count > 0)
                {
                    phasorDisplay.PhasorDataViewModel.RemovePlot(phasorDisplay.PhasorDataViewModel.Plots[0]);
                }

                phasorDisplay.LinkedDisplayName = display.UserName;

                phasorDisplay.PhasorDataViewModel.Grid.OverrangeEnabled = true; // turn this on

                foreach (var group in pagesVoltage.Keys)
                {
                    List<IPWDataProvider> groupVoltage;
                    List<IPWDataProvider> groupCurrent;
                    List<IPWDataProvider> groupVoltageFund;
                    List<IPWDataProvider> groupCurrentFund;
                    List<IPWDataProvider> groupAngleUtoU;
                    List<IPWDataProvider> groupAngleUtoI;

                    if (pagesVoltage.TryGetValue(group, out groupVoltage)
                        && pagesCurrent.TryGetValue(group, out groupCurrent)
                        && pagesVoltageFund.TryGetValue(group, out groupVoltageFund)
                        && pagesCurrentFund.TryGetValue(group, out groupCurrentFund)
                        && pagesAngleUtoU.TryGetValue(group, out groupAngleUtoU)
                        && pagesAngleUtoI.TryGetValue(group, out groupAngleUtoI)
                        && groupVoltage.Count != 0
                        && groupVoltage.Count == groupCurrent.Count
                        && groupVoltage.Count == groupVoltageFund.Count
                        && groupVoltage.Count == groupCurrentFund.Count
                        && groupVoltage.Count == groupAngleUtoU.Count
                        && groupVoltage.Count == groupAngleUtoI.Count)
                    {
                        List<List<IPWDataProvider>> Totalpages = new List<List<IPWDataProvider>>();
                        Totalpages.Add(groupVoltage);
                        Totalpages.Add(groupCurrent);

                        AddSignalsToDisplay(Totalpages, TimeDisplayLayout.Pages, group);
                        PowerWizardDisplay.SetDisplayCycleSource(TimeDisplayLayout, null);

                        var plot = phasorDisplay.PhasorDataViewModel.AddPlot();
                        var groupVoltagePhasor = plot.AddGroup();
                        if (groupVoltagePhasor != null)
                        {
                            groupVoltagePhasor.Name = Resources.IDS_PHASOR_GROUP_VOLTAGES;
                            groupVoltagePhasor.Normalization = Perception.PhasorData.Model.PhasorNormalization.Fixed;
                            groupVoltagePhasor.NormalizationValue = groupVoltageFund[0].DisplayFrom;
                            int index = 0;
                            foreach (var phasor in groupAngleUtoU)
                            {
                                var phasorPhasor = groupVoltagePhasor.AddPhasor();
                                if (phasorPhasor != null)
                                {
                                    ISourceNamesProvider sourceNamesProvider = phasor as ISourceNamesProvider;
                                    phasorPhasor.AngleSource = sourceNamesProvider?.DataSourceName;
                                    sourceNamesProvider = groupVoltageFund[index++] as ISourceNamesProvider;
                                    phasorPhasor.ValueSource = sourceNamesProvider?.DataSourceName;
                                }
                            }

                            var groupCurrentPhasor = plot.AddGroup();
                            if (groupCurrentPhasor != null)
                            {
                                groupCurrentPhasor.Name = Resources.IDS_PHASOR_GROUP_CURRENTS;
                                groupCurrentPhasor.Normalization = Perception.PhasorData.Model.PhasorNormalization.Fixed;
                                groupCurrentPhasor.NormalizationValue = groupCurrentFund[0].DisplayFrom;
                                index = 0;
                                foreach (var phasor in groupAngleUtoI)
                                {
                                    var phasorPhasor = groupCurrentPhasor.AddPhasor();
                                    if (phasorPhasor != null)
                                    {
                                        ISourceNamesProvider sourceNamesProvider = phasor as ISourceNamesProvider;
                                        phasorPhasor.AngleSource = sourceNamesProvider?.DataSourceName;
                                        sourceNamesProvider = groupCurrentFund[index++] as ISourceNamesProvider;
                                        phasorPhasor.ValueSource = sourceNamesProvider?.DataSourceName;
                                    }
                                }
                            }
                        }
                    }
                }

                if (TimeDisplayLayout.Pages.Count <= 0)
                {
                    TimeDisplayLayout.InitLayout();
                }

                if (TimeDisplayLayout.Pages.Count > 0)
                {
                    TimeDisplayLayout.Pages.ActivePageIndex = 1;
                }
            }
            finally
            {
                userSheet.UIState = uiState;
            }
        }

        /// <summary>
        /// Each inner list becomes one pane on a single page, which is created only for the first
        /// non-empty list. All-empty input adds no page. A provider that is not an
        /// ISourceNamesProvider ends the whole method, so a page built so far keeps its default
        /// name and active pane.
        /// </summary>
        private void AddSignalsToDisplay(IReadOnlyList<IReadOnlyList<IPWDataProvider>> availableSignalDataProvider, DPages pages, string pageName)
        {
            if (availableSignalDataProvider == null)
                return;

            DPage tmpPage = null;
            foreach (IReadOnlyList<IPWDataProvider> pDataProvider in availableSignalDataProvider)
            {
                List<string> lstDataSources = new List<string>();
                foreach (IPWDataProvider PWDataProvider in pDataProvider)
                {
                    ISourceNamesProvider iSourceNamesProvider = PWDataProvider as ISourceNamesProvider;
                    if (iSourceNamesProvider == null)
                        return;

                    lstDataSources.Add(iSourceNamesProvider.DataSourceName);
                }
                if (lstDataSources.Count > 0)
                {
                    tmpPage = AddDataSourcesToDisplayPane(pages, tmpPage, lstDataSources);
                }
            }
            if (tmpPage != null)
            {
                if (!string.IsNullOrEmpty(pageName))
                    tmpPage.Name = pageName;

                if (tmpPage.Panes.Count > 0)
                {
                    tmpPage.Panes.ActivePaneIndex = 1;
                }

                // Reset for next page
                tmpPage = null;
            }
        }

        // Adds a List of DataSources to a new Page
        private DPage AddDataSourcesToDisplayPane(DPages pages, DPage page, List<string> lstDataSources)
        {
            if (page == null)
            {
                page = pages.AddPage();
                if (page == null)
                    return page;

                page.Activate();
            }

            DPane pane = page.Panes.AddPane();
            if (pane == null)
                return page;

            pane.Activate();

            DTrace trace = default(DTrace);
            foreach (var fromSource in lstDataSources)
            {
                pane.Traces.AddDataSource(out trace, fromSource);
                if (trace != null)
                {
                    trace.Activate();
                    DTraceProp props = trace.TraceProp;
                    if (props != null)
                    {
                        props.ShowZeroLine = true;
                    }
                }
                if (pane.Traces.Count > 0)
                    pane.Traces.ActiveTraceIndex = 1;

            }

            return page;
        }

        /// <summary>
        /// Adds an XY display that takes its data from the given time display.
        /// </summary>
        private void AddXYDisplayToUserSheet(IUserSheet userSheet, ITimeDisplay linkedDisplay)
        {
            var spectralDisplay = userSheet.AddComponent<IXYDisplay>() as IBaseDisplay;
            spectralDisplay.Layout.LinkedDisplay = linkedDisplay;
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Only the designer container is disposed here. Everything the class itself set up is
        /// released in OnDisposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Menus, toolbar, task panels and split container as laid out by the designer. The toolbar
        /// buttons reuse the menu entries' click handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PowerWizardUserControl));
            this.cmsPowerWizard = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiLoadSetup = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiSaveSetupAs = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiClearSetup = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiSelectApplication = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiChannelAssignment = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiLoadSetpointMapping = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiSaveSetpointMapping = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiLoadFormulasFromActiveRecording = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiGettingStarted = new System.Windows.Forms.ToolStripMenuItem();
            this.DynamicToolstrip = new System.Windows.Forms.ToolStrip();
            this.tsbLoadSetup = new System.Windows.Forms.ToolStripButton();
            this.tsbSaveSetupAs = new System.Windows.Forms.ToolStripButton();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.taskPanel = new Perception.Controls.Extended_Controls.GradientPanel();
            this.taskpanelComment = new Perception.PowerWizard.CommentControl();
            this.taskpanelSetpointFile = new Perception.PowerWizard.SetpointFileControl();
            this.taskpanelScreenLayout = new Perception.PowerWizard.ScreenLayoutControl();
            this.taskPanelActiveItem = new Perception.PowerWizard.ActiveItemControl();
            this.taskPanelSettings = new Perception.PowerWizard.SettingsControl();
            this.taskpanelDeploy = new Perception.PowerWizard.DeployControl();
            this.taskpanelAcquisitionSetup = new Perception.PowerWizard.AcquisitionSetupControl();
            this.taskpanelAcquisition = new Perception.PowerWizard.AcquisitionControl();
            this.taskpanelExperimentName = new Perception.Controls.Aquisition_Control.Controls.ExperimentNameControl();
            this.splitContainer = new Perception.Controls.DoubleBufferedThreeStateCollapsableSplitContainer();
            this.canvas = new Perception.PowerWizard.Canvas();
            this._liveProperties = new Perception.PowerWizard.LiveControl();
            this.cmsPowerWizard.SuspendLayout();
            this.DynamicToolstrip.SuspendLayout();
            this.taskPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // cmsPowerWizard
            // 
            this.cmsPowerWizard.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiLoadSetup,
            this.tsmiSaveSetupAs,
            this.tsmiClearSetup,
            this.toolStripSeparator1,
            this.tsmiSelectApplication,
            this.toolStripSeparator3,
            this.tsmiChannelAssignment,
            this.toolStripSeparator2,
            this.tsmiLoadSetpointMapping,
            this.tsmiSaveSetpointMapping,
            this.tsmiLoadFormulasFromActiveRecording,
            this.toolStripSeparator4,
            this.tsmiGettingStarted});
            this.cmsPowerWizard.Name = "cmsPowerWizard";
            resources.ApplyResources(this.cmsPowerWizard, "cmsPowerWizard");
            // 
            // tsmiLoadSetup
            // 
            this.tsmiLoadSetup.Image = global::Perception.PowerWizard.Properties.Resources.Open_ePower;
            this.tsmiLoadSetup.Name = "tsmiLoadSetup";
            resources.ApplyResources(this.tsmiLoadSetup, "tsmiLoadSetup");
            this.tsmiLoadSetup.Click += new System.EventHandler(this.tsmiLoadSetup_Click);
            // 
            // tsmiSaveSetupAs
            // 
            this.tsmiSaveSetupAs.Image = global::Perception.PowerWizard.Properties.Resources.SaveAs_ePower;
            this.tsmiSaveSetupAs.Name = "tsmiSaveSetupAs";
            resources.ApplyResources(this.tsmiSaveSetupAs, "tsmiSaveSetupAs");
            this.tsmiSaveSetupAs.Click += new System.EventHandler(this.tsmiSaveSetupAs_Click);
            // 
            // tsmiClearSetup
            // 
            this.tsmiClearSetup.Image = global::Perception.PowerWizard.Properties.Resources.RevertToDefaultSetup;
            this.tsmiClearSetup.Name = "tsmiClearSetup";
            resources.ApplyResources(this.tsmiClearSetup, "tsmiClearSetup");
            this.tsmiClearSetup.Click += new System.EventHandler(this.tsmiClearSetup_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // tsmiSelectApplication
            // 
            this.tsmiSelectApplication.Name = "tsmiSelectApplication";
            resources.ApplyResources(this.tsmiSelectApplication, "tsmiSelectApplication");
            this.tsmiSelectApplication.Click += new System.EventHandler(this.tsmiSelectApplication_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            // 
            // tsmiChannelAssignment
            // 
            this.tsmiChannelAssignment.Name = "tsmiChannelAssignment";
            resources.ApplyResources(this.tsmiChannelAssignment, "tsmiChannelAssignment");
            this.tsmiChannelAssignment.Click += new System.EventHandler(this.tsmiChannelAssignment_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // tsmiLoadSetpointMapping
            // 
            this.tsmiLoadSetpointMapping.Name = "tsmiLoadSetpointMapping";
            resources.ApplyResources(this.tsmiLoadSetpointMapping, "tsmiLoadSetpointMapping");
            this.tsmiLoadSetpointMapping.Click += new System.EventHandler(this.tsmiLoadSetpointMapping_Click);
            // 
            // tsmiSaveSetpointMapping
            // 
            this.tsmiSaveSetpointMapping.Name = "tsmiSaveSetpointMapping";
            resources.ApplyResources(this.tsmiSaveSetpointMapping, "tsmiSaveSetpointMapping");
            this.tsmiSaveSetpointMapping.Click += new System.EventHandler(this.tsmiSaveSetpointMapping_Click);
            // 
            // tsmiLoadFormulasFromActiveRecording
            // 
            this.tsmiLoadFormulasFromActiveRecording.Name = "tsmiLoadFormulasFromActiveRecording";
            resources.ApplyResources(this.tsmiLoadFormulasFromActiveRecording, "tsmiLoadFormulasFromActiveRecording");
            this.tsmiLoadFormulasFromActiveRecording.Click += new System.EventHandler(this.tsmiLoadFormulasFromActiveRecording_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
            // 
            // tsmiGettingStarted
            // 
            this.tsmiGettingStarted.Name = "tsmiGettingStarted";
            resources.ApplyResources(this.tsmiGettingStarted, "tsmiGettingStarted");
            this.tsmiGettingStarted.Click += new System.EventHandler(this.tsmiGettingStarted_Click);
            // 
            // DynamicToolstrip
            // 
            this.DynamicToolstrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbLoadSetup,
            this.tsbSaveSetupAs});
            resources.ApplyResources(this.DynamicToolstrip, "DynamicToolstrip");
            this.DynamicToolstrip.Name = "DynamicToolstrip";
            // 
            // tsbLoadSetup
            // 
            this.tsbLoadSetup.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbLoadSetup.Image = global::Perception.PowerWizard.Properties.Resources.Open_ePower;
            this.tsbLoadSetup.Name = "tsbLoadSetup";
            resources.ApplyResources(this.tsbLoadSetup, "tsbLoadSetup");
            this.tsbLoadSetup.Click += new System.EventHandler(this.tsmiLoadSetup_Click);
            // 
            // tsbSaveSetupAs
            // 
            this.tsbSaveSetupAs.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbSaveSetupAs.Image = global::Perception.PowerWizard.Properties.Resources.SaveAs_ePower;
            this.tsbSaveSetupAs.Name = "tsbSaveSetupAs";
            resources.ApplyResources(this.tsbSaveSetupAs, "tsbSaveSetupAs");
            this.tsbSaveSetupAs.Click += new System.EventHandler(this.tsmiSaveSetupAs_Click);
            // 
            // taskPanel
            // 
            resources.ApplyResources(this.taskPanel, "taskPanel");
            this.taskPanel.Controls.Add(this.taskpanelComment);
            this.taskPanel.Controls.Add(this.taskpanelSetpointFile);
            this.taskPanel.Controls.Add(this.taskpanelScreenLayout);
            this.taskPanel.Controls.Add(this.taskPanelActiveItem);
            this.taskPanel.Controls.Add(this.taskPanelSettings);
            this.taskPanel.Controls.Add(this.taskpanelDeploy);
            this.taskPanel.Controls.Add(this.taskpanelAcquisitionSetup);
            this.taskPanel.Controls.Add(this.taskpanelAcquisition);
            this.taskPanel.Controls.Add(this.taskpanelExperimentName);
            this.taskPanel.Name = "taskPanel";
            // 
            // taskpanelComment
            // 
            resources.ApplyResources(this.taskpanelComment, "taskpanelComment");
            this.taskpanelComment.BackColor = System.Drawing.Color.Transparent;
            this.taskpanelComment.Name = "taskpanelComment";
            // 
            // taskpanelSetpointFile
            // 
            resources.ApplyResources(this.taskpanelSetpointFile, "taskpanelSetpointFile");
            this.taskpanelSetpointFile.BackColor = System.Drawing.Color.Transparent;
            this.taskpanelSetpointFile.Name = "taskpanelSetpointFile";
            // 
            // taskpanelScreenLayout
            // 
            resources.ApplyResources(this.taskpanelScreenLayout, "taskpanelScreenLayout");
            this.taskpanelScreenLayout.BackColor = System.Drawing.Color.Transparent;
            this.taskpanelScreenLayout.Name = "taskpanelScreenLayout";
            // 
            // taskPanelActiveItem
            // 
            resources.ApplyResources(this.taskPanelActiveItem, "taskPanelActiveItem");
            this.taskPanelActiveItem.BackColor = System.Drawing.Color.Transparent;
            this.taskPanelActiveItem.Name = "taskPanelActiveItem";
            // 
            // taskPanelSettings
            // 
            resources.ApplyResources(this.taskPanelSettings, "taskPanelSettings");
            this.taskPanelSettings.BackColor = System.Drawing.Color.Transparent;
            this.taskPanelSettings.Name = "taskPanelSettings";
            // 
            // taskpanelDeploy
            // 
            resources.ApplyResources(this.taskpanelDeploy, "taskpanelDeploy");
            this.taskpanelDeploy.BackColor = System.Drawing.Color.Transparent;
            this.taskpanelDeploy.Name = "taskpanelDeploy";
            // 
            // taskpanelAcquisitionSetup
            // 
            resources.ApplyResources(this.taskpanelAcquisitionSetup, "taskpanelAcquisitionSetup");
            this.taskpanelAcquisitionSetup.BackColor = System.Drawing.Color.Transparent;
            this.taskpanelAcquisitionSetup.Name = "taskpanelAcquisitionSetup";
            // 
            // taskpanelAcquisition
            // 
            resources.ApplyResources(this.taskpanelAcquisition, "taskpanelAcquisition");
            this.taskpanelAcquisition.BackColor = System.Drawing.Color.Transparent;
            this.taskpanelAcquisition.Name = "taskpanelAcquisition";
            // 
            // taskpanelExperimentName
            // 
            resources.ApplyResources(this.taskpanelExperimentName, "taskpanelExperimentName");
            this.taskpanelExperimentName.BackColor = System.Drawing.Color.Transparent;
            this.taskpanelExperimentName.Collapsed = false;
            this.taskpanelExperimentName.Name = "taskpanelExperimentName";
            // 
            // splitContainer
            // 
            resources.ApplyResources(this.splitContainer, "splitContainer");
            this.splitContainer.Collapsable = true;
            this.splitContainer.Name = "splitContainer";
            // 
            // splitContainer.Panel1
            // 
            this.splitContainer.Panel1.Controls.Add(this.canvas);
            // 
            // splitContainer.Panel2
            // 
            this.splitContainer.Panel2.Controls.Add(this._liveProperties);
            // 
            // canvas
            // 
            resources.ApplyResources(this.canvas, "canvas");
            this.canvas.Name = "canvas";
            // 
            // _liveProperties
            // 
            resources.ApplyResources(this._liveProperties, "_liveProperties");
            this._liveProperties.Name = "_liveProperties";
            // 
            // PowerWizardUserControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.DynamicToolstrip);
            this.Controls.Add(this.taskPanel);
            this.Controls.Add(this.splitContainer);
            this.Name = "PowerWizardUserControl";
            this.cmsPowerWizard.ResumeLayout(false);
            this.DynamicToolstrip.ResumeLayout(false);
            this.DynamicToolstrip.PerformLayout();
            this.taskPanel.ResumeLayout(false);
            this.taskPanel.PerformLayout();
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
            this.splitContainer.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #region Private Fields

        private System.ComponentModel.IContainer components;
        private ContextMenuStrip cmsPowerWizard;
        private ToolStrip DynamicToolstrip;
        internal System.Windows.Forms.ToolStripButton tsbLoadSetup;
        internal System.Windows.Forms.ToolStripButton tsbSaveSetupAs;
        private ToolTip toolTip1;
        private Perception.Controls.DoubleBufferedThreeStateCollapsableSplitContainer splitContainer;
        private Perception.Controls.Extended_Controls.GradientPanel taskPanel;
        internal Canvas canvas;
        private ToolStripMenuItem tsmiLoadSetup;
        private ToolStripMenuItem tsmiSaveSetupAs;
        private ToolStripSeparator toolStripSeparator1;
        private AcquisitionControl taskpanelAcquisition;
        private AcquisitionSetupControl taskpanelAcquisitionSetup;
        private Perception.Controls.Aquisition_Control.Controls.ExperimentNameControl taskpanelExperimentName;
        private DeployControl taskpanelDeploy;
        private ToolStripSeparator toolStripSeparator3;
        private ActiveItemControl taskPanelActiveItem;
        private SettingsControl taskPanelSettings;
        private ToolStripMenuItem tsmiSelectApplication;
        private SetpointFileControl taskpanelSetpointFile;
        private ToolStripMenuItem tsmiClearSetup;
        private ToolStripMenuItem tsmiChannelAssignment;
        private CommentControl taskpanelComment;
        private ScreenLayoutControl taskpanelScreenLayout;
        /// <summary>
        /// Sits in panel 2 of the split container, which SetLiveLayoutSetupUI collapses when the
        /// live layout type is NONE.
        /// </summary>
        private LiveControl _liveProperties;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem tsmiGettingStarted;
        private ToolStripMenuItem tsmiLoadSetpointMapping;
        private ToolStripMenuItem tsmiLoadFormulasFromActiveRecording;
        private ToolStripMenuItem tsmiSaveSetpointMapping;
        private ToolStripSeparator toolStripSeparator4;

        #endregion
    }
}
