/*
 * Hosts a PowerWizardDisplay trace view inside a frame of header, setup and zoom buttons, and
 * connects it to the PowerWizard data pipeline. SetupControl swaps in a data slicer, wrapped in a
 * new DataAverager that registers this control as a Viewer consumer, plus a display setup, a
 * data-provider source and a frozen-state source. Each goes through a Set method that unhooks the
 * old object's events before hooking the new one. Changes to the display setup or its
 * selected-provider collection rebuild the pane layout: GetPanes groups visible providers by
 * signal type and group, and a background task hands the result to the display through a
 * lock-protected pending-request slot. Serialization stores user name, display setup and
 * identifier, and after loading the control binds to the first eDrive setup sheet found. The
 * remaining interface members forward to the inner display or the header label, and the context
 * menu is filtered by restriction IDs before being cloned into the host's dynamic menu.
 */
using Perception.Common;
using Perception.Common.ExtensionMethods;
using Perception.Components;
using Perception.Controls;
using Perception.DataSrc.Core;
using Perception.Interfaces;
using Perception.Interfaces.Components;
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Data.DataHandling;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Properties;
using Perception.Core.Extensions;
using Perception.Core.Property;
using Perception.Win32;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing.Imaging;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Drawing;

namespace Perception.PowerWizard
{
    public partial class PowerWizardDisplayControl : UserControl, IPWDataConsumer, IPWDisplay, ISheetComponent, ISerializable,
        ISheetComponentDragDrop, ISheetComponentMaximize, ISheetComponentClose, IDeserializationCallback, IDisplayEx, IDisplay,
        IComComponent, IOfficeDisplay, IOfficeMetaFile, IOfficeObject, IComponentAcquisitionState, IRestrictionsID_Callback_Setter
    {
        /// <summary>
        /// Guards _displayTracesSetup, which SetupDisplayTracesUI writes on the calling thread and
        /// the background configure task reads and clears.
        /// </summary>
        private readonly object _displayTracesSetupLock = new object();

        /// <summary>
        /// Starts empty, so until an identifier is set the caption built by SetIdentifierUI is the
        /// empty-caption resource.
        /// </summary>
        private string _identifier = string.Empty;
        /// <summary>
        /// Created lazily on the first setup-button click. It is disposed and nulled whenever the
        /// control is set up again, because it captures the setup and source it was built with.
        /// </summary>
        private DisplayDropDownSetupControl _displaySetupControl;

        /// <summary>
        /// These five dependencies should be replaced only through their Set methods, which move
        /// the event subscriptions from the old object to the new one.
        /// </summary>
        private IPWDataProvidersSource _dataProvidersSource;
        private IPWDisplaySetup _displaySetup;
        private IPWDataAverager _averager;
        private IeDriveSetupSheet _eDriveSetupSheet;
        private IPWFrozen _powerWizardFrozen;

        /// <summary>
        /// SerializationInfo keys. Serialize writes and Deserialize reads the same names, so they
        /// must stay stable for saved data to load.
        /// </summary>
        private const string serDisplaySetup = "PowerWizardDisplayControl.DisplaySetup";
        private const string serUserName = "PowerWizardDisplayControl.UserName";
        private const string serIdentifier = "PowerWizardDisplayControl.Identifier";

        /// <summary>
        /// Win32 message sent when a mouse click activates a window; WndProc handles it to pull
        /// focus onto this control.
        /// </summary>
        private const int WM_MOUSEACTIVATE = 0x21;

        /// <summary>
        /// Rebuilt by SetupTimeProviders from the slicer's registered providers; left empty when
        /// there is no slicer.
        /// </summary>
        private List<IPWCycleTimeProvider> _cycleTimeProviders = new List<IPWCycleTimeProvider>();

        /// <summary>
        /// The last scheduled configure task, passed to StartNewInMta when the next one is
        /// scheduled.
        /// </summary>
        private Task _configureDisplayTask;
        /// <summary>
        /// The newest pane-layout request not yet taken by a task; null when none is pending.
        /// </summary>
        private DisplayTracesSetup _displayTracesSetup;

        /// <summary>
        /// Builds the control in its empty state, with no data dependencies attached.
        /// </summary>
        public PowerWizardDisplayControl()
        {
            Construct();
        }
        /// <summary>
        /// The name is assigned after Construct, through the UserName setter, so header text,
        /// display name and delete-menu text are all updated and UserNameChanged fires.
        /// </summary>
        public PowerWizardDisplayControl(string userName)
        {
            Construct();
            ((ISheetComponent)this).UserName = userName;
        }

        /// <summary>
        /// Runs on Disposed. Setting each dependency to null unhooks this control's handlers from
        /// the shared objects, so they stop calling into a disposed control. The null averager also
        /// makes SetDataAverager unregister and dispose the old averager.
        /// </summary>
        private void OnDisposed(object sender, EventArgs e)
        {
            UnHookUIControls();
            Preferences.Instance.UnhookPropertyChanged(OnPreferencesPropertyChanged);

            SeteDriveSetupSheet(null);
            SetPowerWizardFrozen(null);
            SetDataProvidersSource(null);
            SetDataAverager(null);
            SetupTimeProviders(null);
            SetPowerWizardDisplaySetup(null);

            // The drop-down is owned here and disposed with the control.
            _displaySetupControl?.Dispose();
            _displaySetupControl = null;
        }

        /// <summary>
        /// Order matters. Time providers and a fresh averager are built from the slicer first, and
        /// the previous averager is disposed in SetDataAverager. Then setup, source and frozen
        /// state are hooked. The selected providers are reconciled against the source's available
        /// ones before the UI is rebuilt with the current identifier.
        /// </summary>
        internal void SetupControl(IPWDataSlicer dataSlicer, IPWDisplaySetup displaySetup, IPWDataProvidersSource dataProvidersSource, IPWFrozen powerWizardFrozen)
        {
            SetupTimeProviders(dataSlicer);
            SetDataAverager(new DataAverager(dataSlicer, Preferences.Instance.AveragerSettings));
            SetPowerWizardDisplaySetup(displaySetup);
            SetDataProvidersSource(dataProvidersSource);
            SetPowerWizardFrozen(powerWizardFrozen);

            UpdateDisplayPowerWizardDataProviders();
            // The cached drop-down holds the previous setup and source, so it is dropped here and
            // rebuilt on the next setup click.
            _displaySetupControl?.Dispose();
            _displaySetupControl = null;
            SetupUI(_averager, _displaySetup, _dataProvidersSource, _identifier);
        }
        /// <summary>
        /// Same as the other overload but also takes an identifier, which updates the caption. This
        /// path does not call UpdateDisplayPowerWizardDataProviders.
        /// </summary>
        internal void SetupControl(IPWDataSlicer dataSlicer, IPWDisplaySetup displaySetup, IPWDataProvidersSource dataProvidersSource, string identifier, IPWFrozen powerWizardFrozen)
        {
            SetupTimeProviders(dataSlicer);
            SetDataAverager(new DataAverager(dataSlicer, Preferences.Instance.AveragerSettings));
            SetPowerWizardDisplaySetup(displaySetup);
            SetDataProvidersSource(dataProvidersSource);
            SetPowerWizardFrozen(powerWizardFrozen);

            _displaySetupControl?.Dispose();
            _displaySetupControl = null;
            SetIdentifier(identifier);
            SetupUI(_averager, _displaySetup, _dataProvidersSource, _identifier);
        }
        /// <summary>
        /// Changes the caption and re-applies enablement, grid and traces from the dependencies
        /// already attached.
        /// </summary>
        internal void UpdateIdentifier(string identifier)
        {
            SetIdentifier(identifier);
            SetupUI(_averager, _displaySetup, _dataProvidersSource, _identifier);
        }
        /// <summary>
        /// COM interface of the inner display cast to the TimeDisplayLib type. It is null when
        /// display or its inner object is null, or when the cast fails.
        /// </summary>
        internal TimeDisplayLib.ITimeDisplay TimeDisplay
        {
            get { return display?.Display?.ComInterface as TimeDisplayLib.ITimeDisplay; }
        }
        internal PowerWizardDisplay Display
        {
            get { return display; }
        }
        /// <summary>
        /// ResizeRedraw is turned off in Construct, so a resize repaints here instead; the true
        /// argument also invalidates child controls.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            this.Invalidate(true);
        }
        /// <summary>
        /// The setup button's position depends on the header's button layout, so it is placed once
        /// the handle exists. The maximize and close visibility setters reposition it after that.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            PositionSetupButton();
        }
        /// <summary>
        /// Shared by every constructor, including the deserialization one. InitializeComponent must
        /// run first because all later steps use the designer-created controls. The null Set calls
        /// establish an empty, unhooked state; with the fields still null, their unhook steps do
        /// nothing.
        /// </summary>
        private void Construct()
        {
            InitializeComponent();

            // Double buffering with all painting in WM_PAINT reduces flicker for the frame around
            // the display.
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.ResizeRedraw, false);

            InitUI();

            SetupTimeProviders(null);
            SetDataAverager(null);
            SetPowerWizardDisplaySetup(null);
            SetDataProvidersSource(null);

            Disposed += OnDisposed;

            // Unhooked again in OnDisposed. The Preferences instance would otherwise keep calling
            // this control after disposal.
            Preferences.Instance.HookPropertyChanged(OnPreferencesPropertyChanged);

            HookUIControls();
        }
        /// <summary>
        /// Unhook the old setup, then store and hook the new one; a null argument just detaches.
        /// </summary>
        private void SetPowerWizardDisplaySetup(IPWDisplaySetup displaySetup)
        {
            UnhookPowerWizardDisplaySetup(_displaySetup);
            _displaySetup = displaySetup;
            HookPowerWizardDisplaySetup(_displaySetup);
        }
        /// <summary>
        /// Same swap pattern for the provider source, covering both PropertyChanged and Disposing.
        /// </summary>
        private void SetDataProvidersSource(IPWDataProvidersSource dataProvidersSource)
        {
            UnhookDataProvidersSource(_dataProvidersSource);
            _dataProvidersSource = dataProvidersSource;
            HookDataProvidersSource(_dataProvidersSource);
        }

        /// <summary>
        /// The frozen object's PropertyChanged drives OnFrozenPropertiesChanged, which stops or
        /// starts the display and toggles the zoom buttons.
        /// </summary>
        private void SetPowerWizardFrozen(IPWFrozen powerWizardFrozen)
        {
            (_powerWizardFrozen as INotifyPropertyChanged).UnhookPropertyChanged(OnFrozenPropertiesChanged);

            _powerWizardFrozen = powerWizardFrozen;

            (_powerWizardFrozen as INotifyPropertyChanged).HookPropertyChanged(OnFrozenPropertiesChanged);
        }


        /// <summary>
        /// Clears first, so a null slicer leaves the list empty rather than keeping providers from
        /// an earlier slicer. Only registered providers that implement IPWCycleTimeProvider are
        /// kept.
        /// </summary>
        private void SetupTimeProviders(IPWDataSlicer dataSlicer)
        {
            _cycleTimeProviders.Clear();
            if (dataSlicer == null) { return; }

            foreach (var dataProvider in dataSlicer.RegisteredDataProviders)
            {
                if (dataProvider is IPWCycleTimeProvider)
                {
                    _cycleTimeProviders.Add(dataProvider as IPWCycleTimeProvider);
                }
            }
        }
        /// <summary>
        /// This control owns the averager it is given. It unregisters itself from the old averager,
        /// disposes it, then registers as a consumer of the new one. Example: a second SetupControl
        /// call disposes the averager created by the first.
        /// </summary>
        private void SetDataAverager(IPWDataAverager averager)
        {
            _averager?.UnregisterConsumer(this);

            var oldAverager = _averager;
            if (oldAverager != null)
            {
                DisposeExtensions.Dispose(oldAverager);
            }
            _averager = averager;

            _averager?.RegisterConsumer(this);
        }
        /// <summary>
        /// Same unhook, store and hook pattern for the eDrive setup sheet, whose PowerWizardSetup
        /// changes trigger a full re-setup.
        /// </summary>
        private void SeteDriveSetupSheet(IeDriveSetupSheet eDriveSetupSheet)
        {
            UnhookeDriveSetupSheet(_eDriveSetupSheet);
            _eDriveSetupSheet = eDriveSetupSheet;
            HookeDriveSetupSheet(_eDriveSetupSheet);
        }

        /// <summary>
        /// Runs on the UI thread. The whole control is enabled only when a display setup is
        /// present, while the inner display is always disabled here. With a setup, the grid and
        /// pane layout are applied from it.
        /// </summary>
        private void SetupUI(IPWDataAverager dataAverager, IPWDisplaySetup powerWizardDisplaySetup, IPWDataProvidersSource dataProvidersSource, string identifier)
        {
            this.InvokeOnUI(() =>
            {
                Enabled = powerWizardDisplaySetup != null;
                display.Enabled = false;

                if (powerWizardDisplaySetup != null)
                {
                    SetGridVisibleUI(powerWizardDisplaySetup.ShowGrid);
                    // Passes the read-only view of the selected providers, or null when any link
                    // in the chain is missing.
                    SetupDisplayTracesUI(powerWizardDisplaySetup.Overlapped, powerWizardDisplaySetup?.DataProvidersSetup?.SelectedDataProviders?.ReadOnlyCollection);
                }
            });
        }
        /// <summary>
        /// Tooltips come from string resources and are set once, during construction.
        /// </summary>
        private void InitUI()
        {
            this.InvokeOnUI(() =>
            {
                toolTip.SetToolTip(btnZoomIn, Resources.IDS_TOOLTIP_DISPLAY_ZOOMIN);
                toolTip.SetToolTip(btnZoomOut, Resources.IDS_TOOLTIP_DISPLAY_ZOOMOUT);
                toolTip.SetToolTip(btnSetup, Resources.IDS_TOOLTIP_DISPLAY_SETUP);
            });
        }
        /// <summary>
        /// Stores the identifier and refreshes the caption on the UI thread; the lambda assigns the
        /// field again.
        /// </summary>
        private void SetIdentifier(string identifier)
        {
            _identifier = identifier;
            SetIdentifierUI(identifier);
        }
        /// <summary>
        /// An empty or null identifier gives the empty-caption resource; otherwise the identifier
        /// is formatted into the caption resource. The header text is written directly, not through
        /// UserName, so UserNameChanged does not fire and UserName afterwards returns this caption.
        /// </summary>
        private void SetIdentifierUI(string identifier)
        {
            this.InvokeOnUI(() =>
            {
                _identifier = identifier;
                string caption = Resources.IDS_POWERWIZARDDISPLAY_CAPTION_EMPTY;
                if (!string.IsNullOrEmpty(_identifier))
                {
                    caption = string.Format(Resources.IDS_POWERWIZARDDISPLAY_CAPTION, _identifier);
                }
                display.SetDisplayName(caption);
                lblHeader.Text = caption;
            });
        }
        /// <summary>
        /// Marshals the grid flag onto the UI thread before passing it to the display.
        /// </summary>
        private void SetGridVisibleUI(bool showGrid)
        {
            this.InvokeOnUI(() =>
            {
                display.SetGridVisible(showGrid);
            });
        }
        /// <summary>
        /// Records the request under the lock, then schedules a task that takes and clears it. If
        /// several calls land before a task runs, the slot is overwritten each time. The first task
        /// applies only the newest request, and later tasks find the slot empty and return.
        /// </summary>
        private void SetupDisplayTracesUI(bool overlapped, ReadOnlyCollection<IPWDataProvider> visibleDataProviders)
        {
            lock (_displayTracesSetupLock)
            {
                _displayTracesSetup = new DisplayTracesSetup(overlapped, visibleDataProviders);
            }

            // The previous task is handed to the helper along with the new work.
            _configureDisplayTask = Task.Factory.StartNewInMta(_configureDisplayTask, () =>
            {
                DisplayTracesSetup displayTracesSetup = null;
                lock (_displayTracesSetupLock)
                {
                    displayTracesSetup = _displayTracesSetup;
                    _displayTracesSetup = null;
                }

                if (displayTracesSetup == null) { return; }

                // Pane computation runs on the task thread, not the UI thread.
                var groupedSignals = GetPanes(displayTracesSetup);

                display.SetupDisplayTraces(groupedSignals);
            });
        }

        /// <summary>
        /// Turns visible providers into a list of panes, each a list of data-source names.
        /// Providers without a data-source name are skipped. A (name, group) pair is kept once per
        /// signal-type bucket. The Overlapped flag chooses between one pane per signal type and
        /// stacked panes per group.
        /// </summary>
        internal static List<List<string>> GetPanes(DisplayTracesSetup displayTracesSetup)
        {
            // Bucket by signal type: voltage goes to analogSignals, current to
            // digitalSetPointSignals, speed to intSignals, torque to bitFieldSignals and angle to
            // digitalSignals. Each entry is a (data-source name, group name) tuple.
            List<Tuple<string, string>> analogSignals = new List<Tuple<string, string>>();
            List<Tuple<string, string>> digitalSetPointSignals = new List<Tuple<string, string>>();
            List<Tuple<string, string>> intSignals = new List<Tuple<string, string>>();
            List<Tuple<string, string>> bitFieldSignals = new List<Tuple<string, string>>();
            List<Tuple<string, string>> digitalSignals = new List<Tuple<string, string>>();
            List<string> groups = new List<string>();

            // Iterates a copied list, so later changes to the collection behind the read-only view
            // do not disturb the loop.
            foreach (var dataProvider in new List<IPWDataProvider>(displayTracesSetup.VisibleDataProviders))
            {
                string dataSourceName = (dataProvider as ISourceNamesProvider)?.DataSourceName;
                if (string.IsNullOrEmpty(dataSourceName))
                {
                    continue;
                }

                string groupName = dataProvider.GroupName;
                // Groups keep first-seen order, which sets the pane order in per-group mode. A
                // group is recorded even if its signal type is Unknown; such a group adds no panes
                // because its offset never advances.
                if (!groups.Contains(groupName))
                {
                    groups.Add(groupName);
                }

                // Types that have no case here are dropped the same way as Unknown.
                switch (dataProvider.SignalType)
                {
                    case PWSignalType.Unknown:
                        {
                            break;
                        }
                    // Measured and calculated variants of a quantity share one bucket, so they end
                    // up in the same pane.
                    case PWSignalType.Voltage:
                    case PWSignalType.Voltage_Calculated:
                        {
                            AddToList(analogSignals, dataSourceName, groupName);
                            break;
                        }
                    case PWSignalType.Current:
                    case PWSignalType.Current_Calculated:
                        {
                            AddToList(digitalSetPointSignals, dataSourceName, groupName);
                            break;
                        }
                    case PWSignalType.Speed:
                        {
                            AddToList(intSignals, dataSourceName, groupName);
                            break;
                        }
                    case PWSignalType.Torque:
                        {
                            AddToList(bitFieldSignals, dataSourceName, groupName);
                            break;
                        }
                    case PWSignalType.Angle:
                        {
                            AddToList(digitalSignals, dataSourceName, groupName);
                            break;
                        }
                }
            }

            var panes = new List<List<string>>();
            // One pane per non-empty bucket, in the order current, voltage, angle, speed, torque.
            // Example: two voltage and one speed signal give [[V1, V2], [S1]].
            if (displayTracesSetup.Overlapped)
            {
                if (digitalSetPointSignals.Count > 0) { panes.Add(GetDataSourceNamesFromSignals(digitalSetPointSignals)); }
                if (analogSignals.Count > 0) { panes.Add(GetDataSourceNamesFromSignals(analogSignals)); }
                if (digitalSignals.Count > 0) { panes.Add(GetDataSourceNamesFromSignals(digitalSignals)); }
                if (intSignals.Count > 0) { panes.Add(GetDataSourceNamesFromSignals(intSignals)); }
                if (bitFieldSignals.Count > 0) { panes.Add(GetDataSourceNamesFromSignals(bitFieldSignals)); }
            }
            else
            {
                // Groups are laid out in first-seen order, each starting at offset, the pane count
                // so far. Within a group, the j-th signal of every bucket goes into pane offset +
                // j. Example: group A with current C1 and voltages V1, V2 gives [[C1, V1], [V2]],
                // and group B then starts at offset 2.
                for (int i = 0; i < groups.Count; i++)
                {
                    string groupName = groups[i];
                    int offset = panes.Count;

                    var dataSourceNames = GetGroupDataSourceNamesFromSignals(digitalSetPointSignals, groupName);
                    for (int j = 0; j < dataSourceNames.Count; j++)
                    {
                        string dataSourceName = dataSourceNames[j];
                        // Adds a pane only when this bucket reaches further than any earlier
                        // bucket of the same group; otherwise it joins an existing pane.
                        if (panes.Count <= j + offset)
                        {
                            panes.Add(new List<string>());
                        }
                        panes[j + offset].Add(dataSourceName);
                    }
                    dataSourceNames = GetGroupDataSourceNamesFromSignals(analogSignals, groupName);
                    for (int j = 0; j < dataSourceNames.Count; j++)
                    {
                        string dataSourceName = dataSourceNames[j];
                        if (panes.Count <= j + offset)
                        {
                            panes.Add(new List<string>());
                        }
                        panes[j + offset].Add(dataSourceName);

                    }
                    dataSourceNames = GetGroupDataSourceNamesFromSignals(digitalSignals, groupName);
                    for (int j = 0; j < dataSourceNames.Count; j++)
                    {
                        string dataSourceName = dataSourceNames[j];
                        if (panes.Count <= j + offset)
                        {
                            panes.Add(new List<string>());
                        }
                        panes[j + offset].Add(dataSourceName);
                    }
                    dataSourceNames = GetGroupDataSourceNamesFromSignals(intSignals, groupName);
                    for (int j = 0; j < dataSourceNames.Count; j++)
                    {
                        string dataSourceName = dataSourceNames[j];
                        if (panes.Count <= j + offset)
                        {
                            panes.Add(new List<string>());
                        }
                        panes[j + offset].Add(dataSourceName);
                    }
                    dataSourceNames = GetGroupDataSourceNamesFromSignals(bitFieldSignals, groupName);
                    for (int j = 0; j < dataSourceNames.Count; j++)
                    {
                        string dataSourceName = dataSourceNames[j];
                        if (panes.Count <= j + offset)
                        {
                            panes.Add(new List<string>());
                        }
                        panes[j + offset].Add(dataSourceName);
                    }
                }
            }
            return panes;
        }
        private void AddToDictionary(Dictionary<string, List<string>> groupedSignals, string dataSourceName, string groupName)
        {
            if (!groupedSignals.ContainsKey(groupName))
            {
                groupedSignals.Add(groupName, new List<string>());
            }
            groupedSignals[groupName].Add(dataSourceName);
        }
        /// <summary>
        /// Linear search keeps each (name, group) pair unique within one bucket. The same name
        /// under two groups is stored twice.
        /// </summary>
        private static void AddToList(List<Tuple<string, string>> signals, string dataSourceName, string groupName)
        {
            foreach (var signal in signals)
            {
                if (string.Equals(signal.Item1, dataSourceName) && string.Equals(signal.Item2, groupName))
                {
                    return;
                }
            }
            signals.Add(new Tuple<string,string>(dataSourceName, groupName));
        }
        /// <summary>
        /// Keeps bucket insertion order, which is the order traces appear in an overlapped pane.
        /// </summary>
        private static List<string> GetDataSourceNamesFromSignals(List<Tuple<string, string>> signals)
        {
            List<string> dataSourceNames = new List<string>();
            foreach (var signal in signals)
            {
                dataSourceNames.Add(signal.Item1);
            }
            return dataSourceNames;
        }
        /// <summary>
        /// string.Equals treats two nulls as equal, so providers with a null group still match a
        /// null group name from the groups list.
        /// </summary>
        private static List<string> GetGroupDataSourceNamesFromSignals(List<Tuple<string, string>> signals, string groupName)
        {
            List<string> dataSourceNames = new List<string>();
            foreach (var signal in signals)
            {
                if (string.Equals(signal.Item2, groupName))
                {
                    dataSourceNames.Add(signal.Item1);
                }
            }
            return dataSourceNames;
        }
        /// <summary>
        /// Reconciles the selected providers with the source's available signal providers. Runs
        /// during setup and whenever the source reports changed provider lists.
        /// </summary>
        private void UpdateDisplayPowerWizardDataProviders()
        {
            DataProviderHelper.UpdatePowerWizardDataProviders(_displaySetup?.DataProvidersSetup?.SelectedDataProviders, GetAvailableDisplayPowerWizardDataProviders());
        }
        /// <summary>
        /// Null when no source is attached.
        /// </summary>
        private IReadOnlyList<IPWDataProvider> GetAvailableDisplayPowerWizardDataProviders()
        {
            return _dataProvidersSource?.AvailableSignalDataProviders;
        }
        /// <summary>
        /// Subscribes to setup property changes (Overlapped, ShowGrid) and to add/remove on the
        /// selected-provider collection instance present right now. Unhook reaches that collection
        /// through the same path.
        /// </summary>
        private void HookPowerWizardDisplaySetup(IPWDisplaySetup displaySetup)
        {
            if (displaySetup is INotifyPropertyChanged notifyPropertyChanged)
            {
                notifyPropertyChanged.PropertyChanged += OnPowerWizardDisplaySetupPropertyChanged;
            }

            var selectedDataProviders = displaySetup?.DataProvidersSetup?.SelectedDataProviders;
            if (selectedDataProviders != null)
            {
                selectedDataProviders.CollectionChanged += OnDataProvidersCollectionChanged;
            }
        }
        /// <summary>
        /// Mirror of the hook; a null setup detaches nothing.
        /// </summary>
        private void UnhookPowerWizardDisplaySetup(IPWDisplaySetup displaySetup)
        {
            if (displaySetup is INotifyPropertyChanged notifyPropertyChanged)
            {
                notifyPropertyChanged.PropertyChanged -= OnPowerWizardDisplaySetupPropertyChanged;
            }

            var selectedDataProviders = displaySetup?.DataProvidersSetup?.SelectedDataProviders;
            if (selectedDataProviders != null)
            {
                selectedDataProviders.CollectionChanged -= OnDataProvidersCollectionChanged;
            }
        }
        /// <summary>
        /// Disposing is watched so the control lets go of the source before the source goes away.
        /// </summary>
        private void HookDataProvidersSource(IPWDataProvidersSource dataProvidersSource)
        {
            if (dataProvidersSource is INotifyPropertyChanged notifyPropertyChanged)
            {
                notifyPropertyChanged.PropertyChanged += OnDataProvidersSourcePropertyChanged;
            }

            if (dataProvidersSource is IPWDisposing pwDisposing)
            {
                pwDisposing.Disposing += OnDataProvidersSourceDisposing;
            }
        }
        private void UnhookDataProvidersSource(IPWDataProvidersSource dataProvidersSource)
        {
            if (dataProvidersSource is INotifyPropertyChanged notifyPropertyChanged)
            {
                notifyPropertyChanged.PropertyChanged -= OnDataProvidersSourcePropertyChanged;
            }

            if (dataProvidersSource is IPWDisposing pwDisposing)
            {
                pwDisposing.Disposing -= OnDataProvidersSourceDisposing;
            }
        }
        /// <summary>
        /// Only a sheet implementing INotifyPropertyChanged can report PowerWizardSetup changes.
        /// </summary>
        private void HookeDriveSetupSheet(IeDriveSetupSheet eDriveSetupSheet)
        {
            if (eDriveSetupSheet is INotifyPropertyChanged notyfyPropertyChanged)
            {
                notyfyPropertyChanged.PropertyChanged += OneDriveSetupSheet_PropertyChanged;
            }
        }
        private void UnhookeDriveSetupSheet(IeDriveSetupSheet eDriveSetupSheet)
        {
            if (eDriveSetupSheet is INotifyPropertyChanged notyfyPropertyChanged)
            {
                notyfyPropertyChanged.PropertyChanged -= OneDriveSetupSheet_PropertyChanged;
            }
        }

        /// <summary>
        /// Attached once in Construct and removed in OnDisposed.
        /// </summary>
        private void HookUIControls()
        {
            btnSetup.Click += btnSetup_Click;
            btnZoomIn.Click += btnZoomIn_Click;
            btnZoomOut.Click += btnZoomOut_Click;

            tsmiDeleteMe.Click += tsmiDeleteMe_Click;
            tsmiRename.Click += tsmiRename_Click;
        }
        private void UnHookUIControls()
        {
            btnSetup.Click -= btnSetup_Click;
            btnZoomIn.Click -= btnZoomIn_Click;
            btnZoomOut.Click -= btnZoomOut_Click;

            tsmiDeleteMe.Click -= tsmiDeleteMe_Click;
            tsmiRename.Click -= tsmiRename_Click;
        }
        /// <summary>
        /// Only AveragerSettings matters here; it is pushed into the live averager so the new
        /// settings apply without a re-setup.
        /// </summary>
        private void OnPreferencesPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Preferences.AveragerSettings))
            {
                if (_averager != null)
                {
                    _averager.Settings = Preferences.Instance.AveragerSettings;
                }
            }
        }
        /// <summary>
        /// Copies _displaySetup to a local so a concurrent swap cannot null it between the check
        /// and its use. Overlapped rebuilds the panes, ShowGrid toggles the grid, and other
        /// properties are ignored.
        /// </summary>
        private void OnPowerWizardDisplaySetupPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var displaySetup = _displaySetup;
            if (displaySetup == null) { return; }

            switch (e.PropertyName)
            {
                case nameof(IPWDisplaySetup.Overlapped):
                    {
                        SetupDisplayTracesUI(displaySetup.Overlapped, displaySetup?.DataProvidersSetup?.SelectedDataProviders?.ReadOnlyCollection);
                        break;
                    }
                case nameof(IPWDisplaySetup.ShowGrid):
                    {
                        SetGridVisibleUI(displaySetup.ShowGrid);
                        break;
                    }
            }
        }

        /// <summary>
        /// Any change to the selected-provider collection rebuilds the pane layout in the current
        /// overlapped mode.
        /// </summary>
        private void OnDataProvidersCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var displaySetup = _displaySetup;
            if (displaySetup == null) { return; }

            SetupDisplayTracesUI(displaySetup.Overlapped, displaySetup?.DataProvidersSetup?.SelectedDataProviders?.ReadOnlyCollection);
        }
        /// <summary>
        /// A change to either available-provider list triggers reconciliation, though
        /// reconciliation reads only the signal list.
        /// </summary>
        private void OnDataProvidersSourcePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IPWDataProvidersSource.AvailableAsyncDataProviders):
                case nameof(IPWDataProvidersSource.AvailableSignalDataProviders):
                    {
                        UpdateDisplayPowerWizardDataProviders();
                        break;
                    }
            }
        }
        /// <summary>
        /// Detaches from the source as it disposes, leaving _dataProvidersSource null.
        /// </summary>
        private void OnDataProvidersSourceDisposing(object sender, EventArgs e)
        {
            SetDataProvidersSource(null);
        }
        /// <summary>
        /// When the sheet's PowerWizardSetup is replaced, the control is rebuilt on the new
        /// diagram's slicer and source, keeping the current display setup. The frozen source is
        /// cleared. A diagram that is not an IPWDataProvidersSource gives a null source.
        /// </summary>
        private void OneDriveSetupSheet_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IeDriveSetupSheet.PowerWizardSetup))
            {
                var powerWizardSetup = _eDriveSetupSheet?.PowerWizardSetup;
                var powerWizardDiagram = powerWizardSetup?.Diagram;
                var powerWizardDataProvidersSource = powerWizardDiagram as IPWDataProvidersSource;
                SetupControl(powerWizardDiagram?.DataSlicer, _displaySetup, powerWizardDataProvidersSource, (IPWFrozen)null);
            }
        }
        /// <summary>
        /// Reuses the cached drop-down until SetupControl or disposal discards it.
        /// </summary>
        private void btnSetup_Click(object sender, EventArgs e)
        {
            if (_displaySetupControl == null)
            {
                _displaySetupControl = new DisplayDropDownSetupControl(_displaySetup, _dataProvidersSource);
            }
            BaseDropDownControl.ShowDropDownControl(_displaySetupControl, this, btnSetup, null);
        }
        /// <summary>
        /// The zoom buttons are also disabled while the frozen source reports frozen.
        /// </summary>
        private void btnZoomOut_Click(object sender, EventArgs e)
        {
            display?.ZoomDisplay(false);
        }
        private void btnZoomIn_Click(object sender, EventArgs e)
        {
            display?.ZoomDisplay(true);
        }
        /// <summary>
        /// The host handles removal; the control only raises DeleteRequested.
        /// </summary>
        private void tsmiDeleteMe_Click(object sender, EventArgs e)
        {
            NotifyDeleteRequested();
        }
        /// <summary>
        /// Opens the rename dialog pre-filled with the current name. On OK the name goes through
        /// the interface setter, which updates header, display name and delete text and raises
        /// UserNameChanged.
        /// </summary>
        private void tsmiRename_Click(object sender, EventArgs e)
        {
            ControlRenameInputForm renameForm = new ControlRenameInputForm(Resources.IDS_RENAME_PWDISPLAY_CAPTION);
            renameForm.ControlName = ((ISheetComponent)this).UserName;
            if (renameForm.ShowDialog(this) == DialogResult.OK)
            {
                ((ISheetComponent)this).UserName = renameForm.ControlName;
                //Fixed an issue with the menu not going away when changing the UserName while the context menu opened
                this.Focus();
                this.Invalidate();
            }
            renameForm.Close();
        }
        /// <summary>
        /// Reacts to any property change. Frozen stops the display and disables zoom; not frozen,
        /// including no frozen source, starts it and enables zoom.
        /// </summary>
        private void OnFrozenPropertiesChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_powerWizardFrozen != null && _powerWizardFrozen.Frozen)
            {
                display?.Stopped();
                btnZoomIn.Enabled = btnZoomOut.Enabled = false;
            }
            else
            {
                display?.Started();
                btnZoomIn.Enabled = btnZoomOut.Enabled = true;
            }
        }

        #region IPWDataConsumer

        void IPWDataConsumer.DataAvailable(double start, double end, PWDataSliceReason reason, string firstMissingDataProvider)
        {
        }

        /// <summary>
        /// The averager starting or stopping restarts or halts the display and resets its time
        /// range.
        /// </summary>
        void IPWDataConsumer.Started()
        {
            display?.Started();
            display?.ResetDisplayTimes();
        }

        void IPWDataConsumer.Stopped()
        {
            display?.Stopped();
            display?.ResetDisplayTimes();
        }

        /// <summary>
        /// Tells the averager this consumer is a viewer.
        /// </summary>
        PWConsumerType IPWDataConsumer.ConsumerType
        {
            get { return PWConsumerType.Viewer; }
        }

        #endregion

        #region ISheetComponent Members
        //UserNameChanged
        private event EventHandler _userNameChanged;
        /// <summary>
        /// Explicit interface event backed by a private delegate, raised from
        /// NotifyUserNameChanged.
        /// </summary>
        event EventHandler ISheetComponent.UserNameChanged
        {
            add { _userNameChanged += value; }
            remove { _userNameChanged -= value; }
        }
        private void NotifyUserNameChanged()
        {
            _userNameChanged?.Invoke(this, EventArgs.Empty);
        }
        //DeleteRequested
        private event EventHandler _deleteRequested;
        event EventHandler ISheetComponent.DeleteRequested
        {
            // Adding the first handler assigns the context menu to pnlMain, so the delete and
            // rename menu appears only once a host listens for deletion.
            add
            {
                _deleteRequested += value;
                if (_deleteRequested?.GetInvocationList()?.Length == 1)
                {
                    pnlMain.ContextMenuStrip = contextMenuStrip;
                }
            }
            remove
            {
                _deleteRequested -= value;
                if (_deleteRequested?.GetInvocationList()?.Length == 0)
                {
                    pnlMain.ContextMenuStrip = null;
                }
            }
        }
        private void NotifyDeleteRequested()
        {
            _deleteRequested?.Invoke(this, EventArgs.Empty);
        }
        //Enter
        private event EventHandler _enter;
        event EventHandler ISheetComponent.Enter
        {
            add { _enter += value; }
            remove { _enter -= value; }
        }
        /// <summary>
        /// Marshals to the UI thread before raising Enter; OnEnter calls this.
        /// </summary>
        public void FireEntered()
        {
            this.InvokeOnUI(() =>
            {
                if (_enter != null)
                {
                    _enter(this, EventArgs.Empty);
                }
            });
        }
        //ToolItemsUpdated
        private event EventHandler _toolItemsUpdated;
        event EventHandler ISheetComponent.ToolItemsUpdated
        {
            add { _toolItemsUpdated += value; }
            remove { _toolItemsUpdated -= value; }
        }
        private void NotifyToolItemsUpdated()
        {
            _toolItemsUpdated?.Invoke(this, EventArgs.Empty);
        }
        //RebuildDynamicMenuRequested
        private event EventHandler _rebuildDynamicMenuRequested;
        event EventHandler ISheetComponent.RebuildDynamicMenuRequested
        {
            add { _rebuildDynamicMenuRequested += value; }
            remove { _rebuildDynamicMenuRequested -= value; }
        }
        private void NotifyRebuildDynamicMenuRequested()
        {
            _rebuildDynamicMenuRequested?.Invoke(this, EventArgs.Empty);
        }
        /// <summary>
        /// Forwards to the public UserName property.
        /// </summary>
        string ISheetComponent.UserName
        {
            get
            {
                return UserName;
            }
            set
            {
                UserName = value;
            }
        }
        /// <summary>
        /// The header label's text is the storage for the name. The setter also renames the inner
        /// display, refreshes the delete-menu text and raises UserNameChanged.
        /// </summary>
        public string UserName
        {
            get
            {
                return this.lblHeader.Text;
            }
            set
            {
                display.SetDisplayName(value);
                this.lblHeader.Text = value;
                SetContextDeleteMeText();
                NotifyUserNameChanged();
            }
        }
        /// <summary>
        /// Returns null while disposing. Otherwise it refreshes enablement and restrictions, then
        /// clones available ClonableToolStripMenuItems. Each separator gets a fresh
        /// ToolStripSeparator whatever its availability, and other item types are skipped. Clones
        /// are needed because a ToolStripItem belongs to one owner, and adding the originals to the
        /// host menu would take them out of contextMenuStrip.
        /// </summary>
        ToolStripItem[] ISheetComponent.GetDynamicMenu()
        {
            if (IsDisposed || Disposing) { return null; }

            UpdateContextMenu();
            SetRestrictionIDs();

            var retList = new List<ToolStripItem>();
            for (int i = 0; i < contextMenuStrip.Items.Count; i++)
            {
                var toolStripMenuItem = contextMenuStrip.Items[i] as ClonableToolStripMenuItem;
                if (toolStripMenuItem == null)
                {
                    if (contextMenuStrip.Items[i] is ToolStripSeparator)
                    {
                        retList.Add(new ToolStripSeparator());
                    }
                    continue;
                }
                if (!toolStripMenuItem.Available)
                {
                    continue;
                }
                var tsmi = toolStripMenuItem.Clone();
                retList.Add(tsmi);
            }
            return retList.ToArray();
        }
        /// <summary>
        /// This component contributes no toolbar items.
        /// </summary>
        ToolStripItem[] ISheetComponent.GetDynamicToolBar()
        {
            return null;
        }
        void ISheetComponent.PostLoad()
        {
        }
        /// <summary>
        /// Reapplies enablement and restrictions to the local context menu.
        /// </summary>
        void ISheetComponent.UpdateDynamicMenuStatus()
        {
            UpdateContextMenu();
        }
        void ISheetComponent.UpdateDynamicToolBarStatus()
        {
        }
        #endregion

        #region Serialization
        /// <summary>
        /// Deserialization constructor: builds the empty control, then reads the stored values.
        /// Binding to a setup sheet waits until OnDeserialization.
        /// </summary>
        protected PowerWizardDisplayControl(SerializationInfo info, StreamingContext context)
        {
            Construct();
            ((IPWDisplay)this).Deserialize(info, context);
        }
        /// <summary>
        /// Delegates to IPWDisplay.Serialize so both paths write the same keys.
        /// </summary>
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            ((IPWDisplay)this).Serialize(info, context);
        }
        void IPWDisplay.SetupControl(IeDriveSetupSheet eDriveSetupSheet, IPWDisplaySetup displaySetup) 
        {
            SetupControl(eDriveSetupSheet, displaySetup);
        }
        /// <summary>
        /// Hooks the sheet and derives slicer and provider source from its PowerWizardSetup
        /// diagram; a null sheet yields a null slicer and source. A missing display setup is
        /// replaced with a new default PowerWizardDisplaySetup so the control is always enabled
        /// after this call.
        /// </summary>
        private void SetupControl(IeDriveSetupSheet eDriveSetupSheet, IPWDisplaySetup displaySetup) 
        {
            SeteDriveSetupSheet(eDriveSetupSheet);

            var powerWizardSetup = eDriveSetupSheet?.PowerWizardSetup;
            var powerWizardDiagram = powerWizardSetup?.Diagram;
            var powerWizardDataProvidersSource = powerWizardDiagram as IPWDataProvidersSource;
            if (displaySetup == null)
            {
                displaySetup = new PowerWizardDisplaySetup();
            }

            SetupControl(powerWizardDiagram?.DataSlicer, displaySetup, powerWizardDataProvidersSource, (IPWFrozen)null);
        }

        /// <summary>
        /// The display setup is stored as an object under the interface type, so the setup instance
        /// itself must be serializable.
        /// </summary>
        void IPWDisplay.Serialize(SerializationInfo info, StreamingContext context) 
        {
            info.AddValue(serUserName, ((ISheetComponent)this).UserName, typeof(string));
            info.AddValue(serDisplaySetup, _displaySetup, typeof(IPWDisplaySetup));
            info.AddValue(serIdentifier, _identifier, typeof(string));
        }
        /// <summary>
        /// User name is applied first, through the interface setter. The identifier is assigned to
        /// the field only, so the caption stays as the restored name. The setup is applied with no
        /// sheet, leaving slicer and source null until OnDeserialization attaches a sheet.
        /// </summary>
        void IPWDisplay.Deserialize(SerializationInfo info, StreamingContext context) 
        {
            string userName = Tools.GetValue<string>(info, serUserName, lblHeader.Text);
            ((ISheetComponent)this).UserName = userName;

            _identifier = Tools.GetValue<string>(info, serIdentifier, _identifier);

            var displaySetup = Tools.GetValue<IPWDisplaySetup>(info, serDisplaySetup, _displaySetup);
            SetupControl((IeDriveSetupSheet)null, displaySetup);
        }
        /// <summary>
        /// Runs after the object graph is complete. If no sheet is attached yet, the first eDrive
        /// setup sheet known to the sheet manager is bound and the control is set up again with the
        /// restored display setup.
        /// </summary>
        void IDeserializationCallback.OnDeserialization(object sender)
        {
            if (_eDriveSetupSheet == null)
            {
                // The field is assigned before SetupControl calls SeteDriveSetupSheet. Its unhook
                // step removes a handler that was never added, which C# treats as a no-op, and
                // then the hook attaches it.
                _eDriveSetupSheet = GeteDriveSetupSheet();
                SetupControl(_eDriveSetupSheet, _displaySetup);
            }
        }
        /// <summary>
        /// Returns the first sheet of that type, or null when there is none.
        /// </summary>
        private IeDriveSetupSheet GeteDriveSetupSheet()
        {
            var eDriveSetupSheets = ProgramProvider.Program.SheetManager.GetAllOfType<IeDriveSetupSheet>();
            if (eDriveSetupSheets.Count > 0)
            {
                return eDriveSetupSheets[0];
            }
            return null;            
        }
        #endregion

        #region Overrides

        /// <summary>
        /// Raises the sheet-level Enter event whenever focus enters this control or a child.
        /// </summary>
        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);

            FireEntered();
        }
        /// <summary>
        /// The base handler runs first, then a mouse-activation message moves focus to this control
        /// if it lacks it.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            switch (m.Msg)
            {
                case WM_MOUSEACTIVATE:
                    {
                        // We want the active recording display to be active / focused when clicked
                        if (!Focused)
                        {
                            this.Focus();
                        }
                        break;
                    }
            }
        }

        #endregion

        #region ContextMenu

        /// <summary>
        /// Delete is enabled only while the header's close button is enabled; restrictions then may
        /// hide or grey the items.
        /// </summary>
        private void UpdateContextMenu()
        {
            SetRestrictionIDs();
            tsmiDeleteMe.Enabled = lblHeader.EnableCloseButton;
            SetContextMenuRestrictions();
        }
        /// <summary>
        /// Tags hold each item's restriction offset, which SetRecursiveMenuRestrictions adds to the
        /// base ID. Items without a tag are not restriction-checked.
        /// </summary>
        private void SetRestrictionIDs()
        {
            tsmiDeleteMe.Tag = PWMeterRestrictionsID.Delete;
            tsmiRename.Tag = PWMeterRestrictionsID.Rename;
        }
        /// <summary>
        /// The base ID comes from RestrictionsID_Callback. With no program, no restrictions manager
        /// or no callback it stays -1 and is raised to 0, as is any negative ID from the callback.
        /// After restrictions, separators are tidied.
        /// </summary>
        private void SetContextMenuRestrictions()
        {
            var program = ProgramProvider.Program;

            bool bDefinerMode = false;
            IRestrictionsManager localRestrictionsManager = null;
            IRestrictionsID_Callback restrictionsID_Callback = RestrictionsID_Callback;

            if (program != null)
            {
                bDefinerMode = program.DefinerMode;
                localRestrictionsManager = program.RestrictionsManager;
            }

            bool bContainsRestrictions = false;
            int nIDMax = -1;

            if (localRestrictionsManager != null && restrictionsID_Callback != null)
            {
                bContainsRestrictions = localRestrictionsManager.ContainsRestrictions;
                nIDMax = restrictionsID_Callback.GetRestrictionsID(this);
            }

            if (nIDMax < 0)
            {
                nIDMax = 0;
            }

            SetRecursiveMenuRestrictions(contextMenuStrip.Items, bDefinerMode, localRestrictionsManager, bContainsRestrictions, nIDMax);
            RemoveUnwantedToolStripSeparators(contextMenuStrip.Items);
        }
        /// <summary>
        /// A separator stays available only when at least one item before it, back to the previous
        /// separator, and one item after it, up to the next separator, are available. Submenus are
        /// processed recursively first. Example: Delete, separator, Rename with Rename hidden
        /// leaves the separator hidden.
        /// </summary>
        private void RemoveUnwantedToolStripSeparators(ToolStripItemCollection toolStripItemCollection)
        {
            if (toolStripItemCollection == null) { return; }

            ToolStripSeparator lastToolStripSeparator = null;
            bool previousAvailable = false;
            bool currentAvailable = false;

            for (int i = 0; i < toolStripItemCollection.Count; i++)
            {
                var toolStripItem = toolStripItemCollection[i];

                if (toolStripItem is ToolStripMenuItem toolStripMenuItem)
                {
                    RemoveUnwantedToolStripSeparators(toolStripMenuItem.DropDownItems);
                }

                if (toolStripItem is ToolStripSeparator toolStripSeparator)
                {
                    if (lastToolStripSeparator != null)
                    {
                        // Settles the previous separator now that the run of items following it is
                        // complete.
                        bool available = (currentAvailable && previousAvailable);
                        lastToolStripSeparator.Available = available;
                    }

                    lastToolStripSeparator = toolStripSeparator;
                    previousAvailable = currentAvailable;
                    currentAvailable = false;
                }
                else
                {
                    // Any available item in the current run makes the run count as available.
                    currentAvailable |= toolStripItem.Available;
                }
            }
            // The last separator is judged against the items after it up to the end of the
            // collection.
            if (lastToolStripSeparator != null)
            {
                bool available = (currentAvailable && previousAvailable);
                lastToolStripSeparator.Available = available;
            }
        }
        /// <summary>
        /// Each tagged item is looked up by the base ID plus its tag offset. No restriction, or no
        /// restrictions manager, shows the item normally. Any other restriction hides it, except in
        /// definer mode, where it stays visible with a grey background. Submenus are processed
        /// before their parent item.
        /// </summary>
        private void SetRecursiveMenuRestrictions(ToolStripItemCollection toolStripItemCollection, bool bDefinerMode, IRestrictionsManager localRestrictionsManager, bool bContainsRestrictions, int nBaseID)
        {
            if (toolStripItemCollection == null) { return; }

            foreach (ToolStripItem toolStripItem in toolStripItemCollection)
            {
                if (toolStripItem is ToolStripMenuItem toolStripMenuItem)
                {
                    SetRecursiveMenuRestrictions(toolStripMenuItem.DropDownItems, bDefinerMode, localRestrictionsManager, bContainsRestrictions, nBaseID);
                }

                if (toolStripItem.Tag != null)
                {
                    // With base 0 the looked-up ID is just the tag value. Without a manager every
                    // tagged item counts as unrestricted.
                    var restriction = localRestrictionsManager?.GetRestriction(nBaseID + (int)toolStripItem.Tag) ?? RestrictionsType.RESTRICTION_NONE;
                    bool bEditAllowed = (restriction == RestrictionsType.RESTRICTION_NONE);
                    bool bViewAllowed = bEditAllowed || bDefinerMode;
                    toolStripItem.Available = bViewAllowed;
                    toolStripItem.BackColor = bEditAllowed ? Color.Transparent : Color.LightGray;
                }
            }
        }
        /// <summary>
        /// Ampersands are doubled so a name such as A&amp;B shows literally instead of turning B
        /// into a menu mnemonic.
        /// </summary>
        private void SetContextDeleteMeText()
        {
            string deleteText = ((ISheetComponent)this).UserName?.Replace("&", "&&");
            tsmiDeleteMe.Text = string.Format(Resources.IDS_CONTEXTMENU_DELETE, deleteText);
        }

        /// <summary>
        /// Set by the host to supply this component's restriction base ID; hidden from the designer
        /// property grid.
        /// </summary>
        [Browsable(false)]
        public IRestrictionsID_Callback RestrictionsID_Callback { get; set; }

        #endregion

        /// <summary>
        /// Same text the caption shows when no identifier is set.
        /// </summary>
        public static string GetDefaultUserName()
        {
            return Resources.IDS_POWERWIZARDDISPLAY_CAPTION_EMPTY;
        }

        #region IDisplayEx Interface

        /// <summary>
        /// These IDisplayEx and IDisplay members forward straight to the inner display object.
        /// </summary>
        bool IDisplayEx.AutoExpandOnRecordingFinished
        {
            get { return display.Display.AutoExpandOnRecordingFinished; }
            set { display.Display.AutoExpandOnRecordingFinished = value; }
        }

        bool IDisplayEx.AutoScaleYAxisOnRecordingFinished
        {
            get { return display.Display.AutoScaleYAxisOnRecordingFinished; }
            set { display.Display.AutoScaleYAxisOnRecordingFinished = value; }
        }

        #endregion

        #region IDisplay Interface

        bool IDisplay.CursorWindowShowing
        {
            get { return display.Display.CursorWindowShowing; }
            set { display.Display.CursorWindowShowing = value; }
        }
        bool IDisplay.StatisticsWindowShowing
        {
            get { return display.Display.StatisticsWindowShowing; }
            set { display.Display.StatisticsWindowShowing = value; }
        }
        /// <summary>
        /// Write-only; the value is handed to the inner display.
        /// </summary>
        double IDisplay.TimeLive
        {
            set { display.Display.TimeLive = value; }
        }

        #endregion

        #region IComponentAcquisitionState Interface

        /// <summary>
        /// Acquisition flags are passed through unchanged to the inner display.
        /// </summary>
        void IComponentAcquisitionState.SetAcquisitionState(int Running, int OneShot, int Stopping, int Paused, int Idle)
        {
            display.Display.SetAcquisitionState(Running, OneShot, Stopping, Paused, Idle);
        }

        /// <summary>
        /// Forwards the load, including the by-reference warning flag the inner display may set.
        /// </summary>
        bool IDisplay.LoadRecordings(List<string> FileNames, string ReferenceName, bool UseRecordingLayout, ref bool ShowDisplaySetupWarning)
        {
            return display.Display.LoadRecordings(FileNames, ReferenceName, UseRecordingLayout, ref ShowDisplaySetupWarning);
        }

        #endregion

        #region ISheetComponent Interface

        /// <summary>
        /// Plain auto-property kept for the host; this control does not read it.
        /// </summary>
        bool ISheetComponent.IsActive { get; set; }

        /// <summary>
        /// Reports visible when the inner display does not implement ISheetComponent, and a set is
        /// then ignored.
        /// </summary>
        bool ISheetComponent.ComponentVisible
        {
            get
            {
                var sheetComponent = (display.Display as ISheetComponent);
                return sheetComponent == null ? true : sheetComponent.ComponentVisible;
            }
            set
            {
                var sheetComponent = (display.Display as ISheetComponent);
                if (sheetComponent != null)
                {
                    sheetComponent.ComponentVisible = value;
                }
            }
        }

        #endregion

        #region IComComponent Interface

        /// <summary>
        /// Exposes the inner display's COM object; TimeDisplay returns the same object cast to the
        /// TimeDisplayLib type.
        /// </summary>
        object IComComponent.ComInterface
        {
            get { return display.Display.ComInterface; }
        }

        #endregion

        #region IOfficeDisplay Interface

        /// <summary>
        /// Office export defaults and print settings come from the inner display.
        /// </summary>
        IDisplaySettings IOfficeDisplay.GetDefaultDisplaySettings()
        {
            return display.Display.GetDefaultDisplaySettings();
        }

        void IOfficeDisplay.SetPrintDisplaySettings(IDisplaySettings Settings)
        {
            display.Display.SetPrintDisplaySettings(Settings);
        }

        #endregion

        #region IOfficeMetaFile Interface

        /// <summary>
        /// Metafile rendering and physical size are delegated to the inner display.
        /// </summary>
        bool IOfficeMetaFile.RenderMetafile(RectangleF ImageRectangle, Metafile metafile)
        {
            return display.Display.RenderMetafile(ImageRectangle, metafile);
        }

        SizeF IOfficeMetaFile.SizeInMM
        {
            get { return display.Display.SizeInMM; }
        }

        #endregion

        #region IOfficeObject Interface

        /// <summary>
        /// The Office object type is whatever the inner display reports.
        /// </summary>
        OfficeObjectType IOfficeObject.Type
        {
            get { return display.Display.Type; }
        }

        #endregion

        #region IMouseHandler

        /// <summary>
        /// Mouse events from the header label are re-raised with this control as sender, so the
        /// host sees the whole component.
        /// </summary>
        public event MouseEventHandler ComponentMouseDown;
        protected virtual void OnComponentMouseDown(object sender, MouseEventArgs e)
        {
            ComponentMouseDown?.Invoke(this, e);
        }
        public event MouseEventHandler ComponentMouseMove;
        /// <summary>
        /// Only left-button moves are passed on, which is the case a drag starts from.
        /// </summary>
        protected virtual void OnComponentMouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                ComponentMouseMove?.Invoke(this, e);
            }
        }

        #endregion

        #region ISheetComponentDragDrop

        /// <summary>
        /// Drag events arriving on the header are re-raised with this control as sender, so the
        /// host treats the header as the component's drag source and drop target.
        /// </summary>
        public event DragEventHandler ComponentDragEnter;
        private void OnComponentDragEnter(object sender, DragEventArgs e)
        {
            ComponentDragEnter?.Invoke(this, e);
        }
        public event DragEventHandler ComponentDragDrop;
        private void OnComponentDragDrop(object sender, DragEventArgs e)
        {
            ComponentDragDrop?.Invoke(this, e);
        }
        public event DragEventHandler ComponentDragOver;
        private void OnComponentDragOver(object sender, DragEventArgs e)
        {
            ComponentDragOver?.Invoke(this, e);
        }
        public event EventHandler ComponentDragLeave;
        private void OnComponentDragLeave(object sender, EventArgs e)
        {
            ComponentDragLeave?.Invoke(this, e);
        }

        #endregion

        #region ISheetComponentMaximize

        /// <summary>
        /// Header maximize and restore requests are re-raised as this component's events.
        /// </summary>
        public event EventHandler MaximizeRequested;
        private void OnMaximizeRequested(object sender, EventArgs e)
        {
            MaximizeRequested?.Invoke(this, EventArgs.Empty);
        }
        public event EventHandler RestoreRequested;
        private void OnRestoreRequested(object sender, EventArgs e)
        {
            RestoreRequested?.Invoke(this, EventArgs.Empty);
        }
        /// <summary>
        /// The maximize button's enabled state lives in the header label.
        /// </summary>
        bool ISheetComponentMaximize.MaximizeEnabled
        {
            get
            {
                return lblHeader.EnableMaximizeButton;
            }
            set
            {
                lblHeader.EnableMaximizeButton = value;
            }
        }
        /// <summary>
        /// Showing or hiding the maximize button shifts the header buttons, so the setup button is
        /// repositioned once a handle exists. Before that, OnHandleCreated positions it.
        /// </summary>
        bool ISheetComponentMaximize.MaximizeVisible
        {
            get
            {
                return lblHeader.ShowMaximizeButton;
            }
            set
            {
                lblHeader.ShowMaximizeButton = value;
                if (this.IsHandleCreated)
                {
                    PositionSetupButton();
                }
            }
        }
        /// <summary>
        /// Lets the header carry out the maximize as if its button had been used.
        /// </summary>
        void ISheetComponentMaximize.Maximize()
        {
            lblHeader?.Maximize(this, EventArgs.Empty);
        }
        void ISheetComponentMaximize.Restore()
        {
            lblHeader?.Restore(this, EventArgs.Empty);
        }
        /// <summary>
        /// Places the setup button flush against the left edge of the header's leftmost button.
        /// Example: a leftmost button at 300 and a 20-pixel setup button give Left = 280.
        /// </summary>
        private void PositionSetupButton()
        {
            btnSetup.Left = lblHeader.LastHeaderButtonLeft - btnSetup.Width;
        }

        #endregion

        #region ISheetComponentClose

        /// <summary>
        /// Header close requests are re-raised with this control as sender.
        /// </summary>
        public event EventHandler CloseRequested;
        private void OnCloseRequested(object sender, EventArgs e)
        {
            CloseRequested?.Invoke(this, EventArgs.Empty);
        }
        /// <summary>
        /// Also governs the delete menu item, which UpdateContextMenu enables only when close is
        /// enabled.
        /// </summary>
        bool ISheetComponentClose.CloseEnabled
        {
            get
            {
                return lblHeader.EnableCloseButton;
            }
            set
            {
                lblHeader.EnableCloseButton = value;
            }
        }
        /// <summary>
        /// Close-button visibility shifts the header buttons, so the setup button is repositioned
        /// just as for maximize.
        /// </summary>
        bool ISheetComponentClose.CloseVisible
        {
            get
            {
                return lblHeader.ShowCloseButton;
            }
            set
            {
                lblHeader.ShowCloseButton = value;
                if (this.IsHandleCreated)
                {
                    PositionSetupButton();
                }
            }
        }
        /// <summary>
        /// Lets the header carry out the close as if its button had been used.
        /// </summary>
        void ISheetComponentClose.Close()
        {
            lblHeader?.Close(this, EventArgs.Empty);
        }

        #endregion

        /// <summary>
        /// Immutable snapshot of one pane-layout request: mode and visible providers, passed from
        /// SetupDisplayTracesUI to the background task and to GetPanes.
        /// </summary>
        internal class DisplayTracesSetup
        {
            public DisplayTracesSetup(bool overlapped, ReadOnlyCollection<IPWDataProvider> visibleDataProviders)
            {
                Overlapped = overlapped;
                VisibleDataProviders = visibleDataProviders;
            }

            public bool Overlapped { get; }
            public ReadOnlyCollection<IPWDataProvider> VisibleDataProviders { get; }
        }
    }
}
