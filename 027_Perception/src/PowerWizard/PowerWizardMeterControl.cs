/*
 * Shows one meter panel on a sheet: a header label, a values control holding the meters, a
 * time-link label, and buttons that open a setup drop-down, clear or delete the active meter, or
 * insert an empty meter or a header before it. SetupControl builds a new averager over a data
 * slicer and passes it, with the meter setup and provider source, to the values control. It then
 * moves event subscriptions onto the new setup, provider source and data-source manager and
 * recomputes the meter's data providers; later change events from those objects rerun that
 * recompute or refresh the link label. After deserialization the objects come from the first
 * IeDriveSetupSheet the sheet manager returns, and a change to that sheet's PowerWizardSetup
 * rebuilds the control. The header text also serves as the component's user name, and the
 * right-click menu is filtered by the program's restrictions manager before it is cloned into
 * dynamic menus.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Perception.Common;
using Perception.Common.ExtensionMethods;
using Perception.Components;
using Perception.Controls;
using Perception.Core;
using Perception.Core.Extensions;
using Perception.Core.Property;
using Perception.Interfaces;
using Perception.Interfaces.Components;
using Perception.Interfaces.Extensions.GraphicsDeviceContextExtensions;
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Data.DataHandling;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Properties;
using Perception.Sheets;
using Perception.UserVariables;

namespace Perception.PowerWizard
{
    public partial class PowerWizardMeterControl : UserControl, IPWMeter, ISheetComponent, ISerializable, ISheetComponentDragDrop, ISheetComponentMaximize, ISheetComponentClose, IDeserializationCallback, IRestrictionsID_Callback_Setter
    {
        /// <summary>
        /// Passed to the setup drop-down only when the drop-down is built. Changing it has no
        /// effect until SetupControl discards the existing drop-down and the next click builds a
        /// new one.
        /// </summary>
        internal bool ShowLinkSetting { get; set; } = true;

        /// <summary>
        /// Built on the first click of the setup button and reused after that. Every SetupControl
        /// overload disposes it, so the next click rebuilds it around the setup, provider source
        /// and data-source manager current at that time.
        /// </summary>
        private DataProviderDropDownSetupControl _meterSetupControl;

        // Serialization Setup Strings
        private const string serMeterSetup = @"PowerWizardMeterControl.MeterSetup";
        /// <summary>
        /// Keys for the three entries written by IPWMeter.Serialize and read by
        /// IPWMeter.Deserialize. Renaming a key means entries saved under the old name are no
        /// longer found on load.
        /// </summary>
        private const string serUserName = @"PowerWizardMeterControl.UserName";
        private const string serIdentifier = @"SetpointTableControl.Identifier";

        /// <summary>
        /// _dataProvidersSource, _dataSourceManager, _meterSetup and _eDriveSetupSheet are changed
        /// through their Set methods, which unhook the old object before hooking the new one.
        /// OnDeserialization assigns _eDriveSetupSheet directly, and the SetupControl call right
        /// after it hooks the sheet.
        /// </summary>
        private IPWDataProvidersSource _dataProvidersSource;
        private IPWDataSourceManager _dataSourceManager;
        /// <summary>
        /// Shown in the header caption when it is not empty. Deserialize assigns it directly,
        /// without rewriting the header.
        /// </summary>
        private string _identifier = String.Empty;
        private IPWMeterSetup _meterSetup;
        /// <summary>
        /// Owned here. Each SetupControl call disposes and replaces it, and OnDisposed disposes it.
        /// OnPreferencesPropertyChanged keeps its Settings equal to the preference averager
        /// settings.
        /// </summary>
        private IPWDataAverager _averager;
        private IeDriveSetupSheet _eDriveSetupSheet;
        /// <summary>
        /// The disabled child whose tooltip lblHeader_MouseMove put up by hand, or null.
        /// Remembering it lets the tip be hidden once, instead of being re-shown on every mouse
        /// move over the same child.
        /// </summary>
        private Control _currentToolTipControl;

        #region Constructors
        public PowerWizardMeterControl()
        {
            Construct();
        }

        /// <summary>
        /// Construct runs first, so the header label exists when UserName writes to it. The setter
        /// also updates the delete text in the context menu.
        /// </summary>
        public PowerWizardMeterControl(string userName)
        {
            Construct();

            ((ISheetComponent)this).UserName = userName;
        }
        /// <summary>
        /// Undoes what Construct and SetupControl attached: the component-manager and preferences
        /// subscriptions and the UI handlers. Setting each source to null through its Set method
        /// also removes the handlers on the setup sheet, provider source, meter setup and
        /// data-source manager. The drop-down and the averager are owned by this control and are
        /// disposed here.
        /// </summary>
        private void OnDisposed(object sender, EventArgs e)
        {
            ProgramProvider.Program.ComponentManager.ItemRemoved -= ComponentManager_ItemRemoved;

            UnHookUIControls();
            
            Preferences.Instance.UnhookPropertyChanged(OnPreferencesPropertyChanged);

            SeteDriveSetupSheet(null);
            SetDataProvidersSource(null);
            SetPowerWizardMeterSetup(null);
            SetDataSourceManager(null);

            _meterSetupControl?.Dispose();
            _meterSetupControl = null;

            _averager?.Dispose();
            _averager = null;
        }

        /// <summary>
        /// Used when the caller supplies a data-source manager. The identifier is not changed; the
        /// current _identifier goes to the values control. The three setters must run before
        /// UpdateMeterPowerWizardDataProviders, which reads the new setup, source and manager.
        /// SetupUI runs last, so button states reflect the active meter the values control has
        /// after its own setup.
        /// </summary>
        internal void SetupControl(IPWDataSlicer dataSlicer, IPWMeterSetup meterSetup, IPWDataProvidersSource dataProvidersSource, IPWFrozen powerWizardFrozen, IPWDataSourceManager dataSourceManager)
        {
            // The previous averager is disposed before the new one is built for this slicer with
            // the current preference settings, so only one averager is alive at a time.
            _averager?.Dispose();
            _averager = new DataAverager(dataSlicer, Preferences.Instance.AveragerSettings);

            powerWizardMeterValuesControl.SetupControl(_averager, meterSetup, dataProvidersSource, _identifier, powerWizardFrozen, false);

            SetPowerWizardMeterSetup(meterSetup);
            SetDataProvidersSource(dataProvidersSource);
            SetDataSourceManager(dataSourceManager);

            UpdateMeterPowerWizardDataProviders();

            // Discarding the drop-down makes btnSetup_Click build a new one bound to the new
            // references, instead of reusing one that holds the old ones.
            _meterSetupControl?.Dispose();
            _meterSetupControl = null;
            SetupUI(_meterSetup);
        }

        /// <summary>
        /// This overload also sets the identifier and header caption. It always clears the
        /// data-source manager, so providers for active data sources are not added to the available
        /// list.
        /// </summary>
        internal void SetupControl(IPWDataSlicer dataSlicer, IPWMeterSetup meterSetup, IPWDataProvidersSource dataProvidersSource, string identifier, IPWFrozen powerWizardFrozen)
        {
            _averager?.Dispose();
            _averager = new DataAverager(dataSlicer, Preferences.Instance.AveragerSettings);

            powerWizardMeterValuesControl.SetupControl(_averager, meterSetup, dataProvidersSource, identifier, powerWizardFrozen, false);

            SetPowerWizardMeterSetup(meterSetup);
            SetDataProvidersSource(dataProvidersSource);
            SetDataSourceManager(null);

            UpdateMeterPowerWizardDataProviders();

            _meterSetupControl?.Dispose();
            _meterSetupControl = null;

            // Runs after the setters, so the caption is written once the sources are in place.
            // SetupUI then enables or disables the whole control depending on whether a meter
            // setup exists.
            SetIdentifier(identifier);
            SetupUI(_meterSetup);
        }

        /// <summary>
        /// Keeps the header caption and the values control on the same identifier, without
        /// rebuilding the averager or the provider lists.
        /// </summary>
        internal void UpdateIdentifier(string identifier)
        {
            SetIdentifier(identifier);

            powerWizardMeterValuesControl.UpdateIdentifier(identifier);
        }

        /// <summary>
        /// Construct turns ResizeRedraw off, so a resize repaints through this call. Passing true
        /// also invalidates every child control.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            Invalidate(true);
        }

        /// <summary>
        /// Places the setup button once the handle exists. The Maximize and Close visibility
        /// setters reposition it only after the handle is created, so changes made earlier are
        /// applied here.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);

            PositionSetupButton();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Shared by all three constructors. InitializeComponent must come first because every
        /// later step uses controls it creates. The three null setters leave the control with no
        /// sources and no source subscriptions; real objects arrive through SetupControl.
        /// OnDisposed is hooked so it can release what is subscribed here.
        /// </summary>
        private void Construct()
        {
            InitializeComponent();

            // Double buffering, with all painting done in WM_PAINT, reduces flicker. The first
            // style also allows transparent back colours.
            this.SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.ResizeRedraw, false);

            powerWizardMeterValuesControl.ShowActiveMeter = true;

            InitUI();

            SetPowerWizardMeterSetup(null);
            SetDataProvidersSource(null);
            SetDataSourceManager(null);

            Disposed += OnDisposed;

            // Skipped when running in a designer. Otherwise the removal of any sheet component is
            // watched, so a link to it can be cleared.
            if (!IsInDesignMode)
                ProgramProvider.Program.ComponentManager.ItemRemoved += ComponentManager_ItemRemoved;

            Preferences.Instance.HookPropertyChanged(OnPreferencesPropertyChanged);

            HookUIControls();
        }

        /// <summary>
        /// DesignMode becomes true only after the control is sited, so it is still false inside the
        /// constructor even in a designer. LicenseManager.UsageMode reports design time from the
        /// start, which covers the check in Construct.
        /// </summary>
        private bool IsInDesignMode
        {
            get
            {
                if (DesignMode)
                    return true;

                return LicenseManager.UsageMode == LicenseUsageMode.Designtime;
            }
        }
        /// <summary>
        /// The field is written before SetIdentifierUI passes its delegate to InvokeOnUI, and the
        /// delegate writes the same value again.
        /// </summary>
        private void SetIdentifier(string identifier)
        {
            _identifier = identifier;

            SetIdentifierUI(identifier);
        }

        private void SetIdentifierUI(string identifier)
        {
            this.InvokeOnUI(() =>
            {
                _identifier = identifier;

                // Build the title
                string title = Resources.IDS_POWERWIZARDMETER_CAPTION_EMPTY;
                // Example: a null or empty identifier gives the empty caption; "M1" gives the
                // caption format with "M1" filled in. The header text is also the user name, so
                // this replaces any name set earlier.
                if (!String.IsNullOrEmpty(_identifier))
                {
                    title = String.Format(Resources.IDS_POWERWIZARDMETER_CAPTION, _identifier);
                }

                lblHeader.Text = title;
            });
        }

        /// <summary>
        /// Unhooking the old setup before storing the new one stops a replaced setup from calling
        /// back into this control. Passing null only detaches.
        /// </summary>
        private void SetPowerWizardMeterSetup(IPWMeterSetup meterSetup)
        {
            UnhookMeterSetup(_meterSetup);

            _meterSetup = meterSetup;

            HookMeterSetup(_meterSetup);
        }

        /// <summary>
        /// Same swap pattern. PropertyChanged and Disposing are each hooked only when the source
        /// implements the matching interface.
        /// </summary>
        private void SetDataProvidersSource(IPWDataProvidersSource dataProvidersSource)
        {
            UnhookDataProvidersSource(_dataProvidersSource);

            _dataProvidersSource = dataProvidersSource;

            HookDataProvidersSource(_dataProvidersSource);
        }
        /// <summary>
        /// The manager itself is not watched, only its DataSources collection. A manager with no
        /// collection is stored but not hooked.
        /// </summary>
        private void SetDataSourceManager(IPWDataSourceManager dataSourceManager)
        {
            UnhookDataSourceManager(_dataSourceManager);

            _dataSourceManager = dataSourceManager;

            HookDataSourceManager(_dataSourceManager);
        }

        /// <summary>
        /// With no meter setup the whole control, child buttons included, is disabled. After that,
        /// the three meter buttons follow the active meter and the time-link label follows
        /// LinkedDisplayName.
        /// </summary>
        private void SetupUI(IPWMeterSetup powerWizardMeterSetup)
        {
            this.InvokeOnUI(() =>
            {
                if (powerWizardMeterSetup == null)
                    Enabled = false;
                else
                    Enabled = true;

                SetActiveMeterPropertiesUI(powerWizardMeterValuesControl?.ActiveMeter);

                UpdateLinkedDisplayName(powerWizardMeterSetup?.LinkedDisplayName);
            });
        }

        /// <summary>
        /// Sets colours and tooltips that never change. The delete button's tooltip is left out
        /// because it depends on the active meter and is set in SetActiveMeterPropertiesUI.
        /// </summary>
        private void InitUI()
        {
            this.InvokeOnUI(() =>
            {
                powerWizardMeterValuesControl.BackColor = Perception.Common.Helpers.ColorHelper.SELDAVIK_NEUTRAL_GRAY;
                powerWizardMeterValuesControl.MetersBackColor = Perception.Common.Helpers.ColorHelper.SELDAVIK_BABY_BLUE;

                toolTip.SetToolTip(btnSetup, Resources.IDS_TOOLTIP_METER_SETUP);

                toolTip.SetToolTip(btnAddEmptyMeter, Resources.IDS_TOOLTIP_METER_ADD_EMPTY);

                toolTip.SetToolTip(btnInsertHeader, Resources.IDS_TOOLTIP_METER_ADD_HEADER);
            });
        }

        /// <summary>
        /// Delete, add-empty and insert-header all act on the active meter, so they are enabled
        /// only when one exists. A PowerWizardMeter gets the clear tooltip; any other value, null
        /// included, gets the delete tooltip.
        /// </summary>
        private void SetActiveMeterPropertiesUI(PowerWizardMeterBase activeMeter)
        {
            this.InvokeOnUI(() =>
            {
                btnDelete.Enabled = activeMeter != null;
                btnAddEmptyMeter.Enabled = activeMeter != null;
                btnInsertHeader.Enabled = activeMeter != null;

                if (activeMeter is PowerWizardMeter)
                    toolTip.SetToolTip(btnDelete, Resources.IDS_TOOLTIP_METER_CLEAR);
                else
                    toolTip.SetToolTip(btnDelete, Resources.IDS_TOOLTIP_METER_DELETE);
            });
        }

        /// <summary>
        /// Same unhook-then-hook swap. Only sheets that implement INotifyPropertyChanged are
        /// watched; null and other sheets are skipped.
        /// </summary>
        private void SeteDriveSetupSheet(IeDriveSetupSheet eDriveSetupSheet)
        {
            UnhookeDriveSetupSheet(_eDriveSetupSheet);

            _eDriveSetupSheet = eDriveSetupSheet;

            HookeDriveSetupSheet(_eDriveSetupSheet);
        }

        /// <summary>
        /// Reconciles the meter's selected providers with everything currently available. It runs
        /// after setup and whenever the source's async or signal lists, or the manager's data
        /// sources, change. When the meter setup or its DataProvidersSetup is null, a null
        /// selection is passed.
        /// </summary>
        private void UpdateMeterPowerWizardDataProviders()
        {
            DataProviderHelper.UpdatePowerWizardDataProviders(_meterSetup?.DataProvidersSetup?.SelectedDataProviders, GetAvailableMeterPowerWizardDataProviders());
        }

        /// <summary>
        /// Builds the list in three steps. It starts with the source's async providers, which are
        /// null when there is no source. It then adds signal providers from the source and then
        /// providers for the manager's active data sources. Each helper receives the list built so
        /// far, and its result replaces that list.
        /// </summary>
        private IReadOnlyList<IPWDataProvider> GetAvailableMeterPowerWizardDataProviders()
        {
            IReadOnlyList<IPWDataProvider> availableMeterPowerWizardDataProviders;
            availableMeterPowerWizardDataProviders = _dataProvidersSource?.AvailableAsyncDataProviders;

            availableMeterPowerWizardDataProviders =
                DataProviderHelper.AddAvailableSignalDataProviders(_dataProvidersSource, availableMeterPowerWizardDataProviders);

            availableMeterPowerWizardDataProviders =
                DataProviderHelper.AddAvailableActiveDatasourcesDataProviders(_dataSourceManager, availableMeterPowerWizardDataProviders);

            return availableMeterPowerWizardDataProviders;
        }

        /// <summary>
        /// Dropping a source that is disposing also removes both handlers from it, so this
        /// control's field and subscriptions no longer refer to it.
        /// </summary>
        private void OnDataProvidersSourceDisposing(object sender, EventArgs e)
        {
            SetDataProvidersSource(null);
        }

        /// <summary>
        /// A null or empty name hides the time-link control. The name is still assigned, so the old
        /// one does not linger in it.
        /// </summary>
        private void UpdateLinkedDisplayName(string linkedDisplayName)
        {
            this.InvokeOnUI(() =>
            {
                timeLinkControl.Visible = !String.IsNullOrEmpty(linkedDisplayName);

                timeLinkControl.LinkedDisplayName = linkedDisplayName;
            });
        }

        /// <summary>
        /// Each handler added here has a matching removal in UnHookUIControls; keep the two lists
        /// in step. The header's MouseMove also has a handler from the designer code that forwards
        /// drags, so two handlers run for each move.
        /// </summary>
        private void HookUIControls()
        {
            btnSetup.Click += btnSetup_Click;
            btnDelete.Click += btnDelete_Click;
            btnAddEmptyMeter.Click += btnAddEmptyMeter_Click;
            btnInsertHeader.Click += btnInsertHeader_Click;
            ((INotifyPropertyChanged)powerWizardMeterValuesControl).HookPropertyChanged(MeterValuesControlPropertyChanged);

            tsmiDeleteMe.Click += tsmiDeleteMe_Click;
            tsmiRename.Click += tsmiRename_Click;

            lblHeader.MouseMove += lblHeader_MouseMove;
            lblHeader.MouseLeave += lblHeader_MouseLeave;
        }

        private void UnHookUIControls()
        {
            btnSetup.Click -= btnSetup_Click;
            btnDelete.Click -= btnDelete_Click;
            btnAddEmptyMeter.Click -= btnAddEmptyMeter_Click;
            btnInsertHeader.Click -= btnInsertHeader_Click;
            ((INotifyPropertyChanged)powerWizardMeterValuesControl).UnhookPropertyChanged(MeterValuesControlPropertyChanged);

            tsmiDeleteMe.Click -= tsmiDeleteMe_Click;
            tsmiRename.Click -= tsmiRename_Click;

            lblHeader.MouseMove -= lblHeader_MouseMove;
            lblHeader.MouseLeave -= lblHeader_MouseLeave;
        }

        /// <summary>
        /// Null and sheets without INotifyPropertyChanged are simply not watched.
        /// </summary>
        private void HookeDriveSetupSheet(IeDriveSetupSheet eDriveSetupSheet)
        {
            if (!(eDriveSetupSheet is INotifyPropertyChanged notifyPropertyChanged))
                return;

            notifyPropertyChanged.PropertyChanged += OneDriveSetupSheet_PropertyChanged;
        }

        private void UnhookeDriveSetupSheet(IeDriveSetupSheet eDriveSetupSheet)
        {
            if (!(eDriveSetupSheet is INotifyPropertyChanged notifyPropertyChanged))
                return;

            notifyPropertyChanged.PropertyChanged -= OneDriveSetupSheet_PropertyChanged;
        }

        private void HookDataProvidersSource(IPWDataProvidersSource dataProvidersSource)
        {
            if (dataProvidersSource is INotifyPropertyChanged notifyPropertyChanged)
                notifyPropertyChanged.PropertyChanged += OnDataProvidersSourcePropertyChanged;

            if (dataProvidersSource is IPWDisposing iPWDisposing)
                iPWDisposing.Disposing += OnDataProvidersSourceDisposing;
        }

        private void UnhookDataProvidersSource(IPWDataProvidersSource dataProvidersSource)
        {
            if (dataProvidersSource is INotifyPropertyChanged notifyPropertyChanged)
                notifyPropertyChanged.PropertyChanged -= OnDataProvidersSourcePropertyChanged;
            if (dataProvidersSource is IPWDisposing iPWDisposing)
                iPWDisposing.Disposing -= OnDataProvidersSourceDisposing;
        }

        private void HookMeterSetup(IPWMeterSetup meterSetup)
        {
            if (meterSetup is INotifyPropertyChanged notifyPropertyChanged)
                notifyPropertyChanged.PropertyChanged += OnMeterSetup_PropertyChanged;
        }

        private void UnhookMeterSetup(IPWMeterSetup meterSetup)
        {
            if (meterSetup is INotifyPropertyChanged notifyPropertyChanged)
                notifyPropertyChanged.PropertyChanged -= OnMeterSetup_PropertyChanged;
        }
        /// <summary>
        /// Only changes to the data-source collection matter here. Any add, remove, replace or
        /// reset reruns the provider recompute.
        /// </summary>
        private void HookDataSourceManager(IPWDataSourceManager dataSourceManager)
        {
            INotifyCollectionChanged dataSources = dataSourceManager?.DataSources;
            if (dataSources != null)
                dataSources.CollectionChanged += OnDataSourceManagerCollectionChanged;
        }

        private void UnhookDataSourceManager(IPWDataSourceManager dataSourceManager)
        {
            INotifyCollectionChanged dataSources = dataSourceManager?.DataSources;
            if (dataSources != null)
                dataSources.CollectionChanged -= OnDataSourceManagerCollectionChanged;
        }

        /// <summary>
        /// Fires for every sheet component removed from the program. When the removed component's
        /// user name equals this meter's linked display name, the link is cleared; String.Compare
        /// also returns 0 when both are null. If the setup raises PropertyChanged for that change,
        /// OnMeterSetup_PropertyChanged then hides the time-link control.
        /// </summary>
        private void ComponentManager_ItemRemoved(object sender, GenericEventArgs<ISheetComponent> e)
        {
            if (_meterSetup == null)
                return;

            if (String.Compare(e?.Data?.UserName, _meterSetup.LinkedDisplayName) == 0)
                _meterSetup.LinkedDisplayName = String.Empty;
        }

        /// <summary>
        /// Only averager settings matter here. A change is pushed into the live averager, so it
        /// applies without a new SetupControl call.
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

        #endregion

        #region UI Events

        /// <summary>
        /// Built once with the references current at that moment and reused on later clicks until
        /// SetupControl disposes it. The drop-down is anchored to the clicked button.
        /// </summary>
        private void btnSetup_Click(object sender, EventArgs e)
        {
            if (_meterSetupControl == null)
                _meterSetupControl = new MeterDropDownSetupControl(_meterSetup, _dataProvidersSource, ShowLinkSetting, _dataSourceManager);

            BaseDropDownControl.ShowDropDownControl(_meterSetupControl, this, (Control)sender);
        }

        /// <summary>
        /// Clears or removes the active meter's entry in the setup's selected provider list, rather
        /// than changing the meter directly.
        /// </summary>
        private void btnDelete_Click(object sender, EventArgs e)
        {
            PowerWizardMeterBase activeMeter = powerWizardMeterValuesControl.ActiveMeter;

            if (activeMeter == null)
                return;

            IPWDataProvider dataProvider = activeMeter?.DataSource?.DataProvider;

            // IndexOf is skipped, giving null, when any link in the chain is null. It gives -1
            // when the active meter's provider is not in the selection. In both cases nothing
            // changes.
            int? selectedDataProviderIndex = _meterSetup?.DataProvidersSetup?.SelectedDataProviders?.IndexOf(dataProvider);
            if (selectedDataProviderIndex.HasValue && selectedDataProviderIndex.Value >= 0)
            {
                // Both the remove and the optional insert happen while notifications are
                // suspended, and ResumeNotifications is reached on both branches.
                _meterSetup?.DataProvidersSetup?.SelectedDataProviders?.SuspendNotifications();

                // Example: the selection is [A, B, C] and the active meter shows B at index 1. B
                // is removed, giving [A, C]. Unless B is a SpecialDataProvider, a
                // BlankDataProvider goes back at index 1, giving [A, blank, C], so the slot stays
                // but is empty. A SpecialDataProvider leaves [A, C], and the slot is gone.
                _meterSetup?.DataProvidersSetup?.SelectedDataProviders?.RemoveAt(selectedDataProviderIndex.Value);

                if (!(dataProvider is SpecialDataProvider))
                {
                    // Empty the meter by adding a blank.
                    _meterSetup?.DataProvidersSetup?.SelectedDataProviders?.Insert(selectedDataProviderIndex.Value, new BlankDataProvider());
                }
                _meterSetup?.DataProvidersSetup?.SelectedDataProviders?.ResumeNotifications();
            }
        }

        /// <summary>
        /// The insert goes before the active meter. Without an active meter the click does nothing;
        /// the button is also disabled in that state.
        /// </summary>
        private void btnAddEmptyMeter_Click(object sender, EventArgs e)
        {
            PowerWizardMeterBase activeMeter = powerWizardMeterValuesControl.ActiveMeter;

            if (activeMeter == null)
                return;

            powerWizardMeterValuesControl.InsertEmptyMeterBefore(activeMeter);
        }

        private void btnInsertHeader_Click(object sender, EventArgs e)
        {
            PowerWizardMeterBase activeMeter = powerWizardMeterValuesControl.ActiveMeter;

            if (activeMeter == null)
                return;

            powerWizardMeterValuesControl.InsertHeaderBefore(activeMeter);
        }

        /// <summary>
        /// Only ActiveMeter changes matter. They refresh the enabled state of the three buttons and
        /// the delete tooltip.
        /// </summary>
        private void MeterValuesControlPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(powerWizardMeterValuesControl.ActiveMeter))
                SetActiveMeterPropertiesUI(powerWizardMeterValuesControl?.ActiveMeter);
        }

        /// <summary>
        /// Only raises DeleteRequested; removing the control is left to the subscribers.
        /// </summary>
        private void tsmiDeleteMe_Click(object sender, EventArgs e)
        {
            NotifyDeleteRequested();
        }

        /// <summary>
        /// UserName changes only when the dialog returns OK. Its setter updates the header and the
        /// delete text and raises UserNameChanged. The form is closed on both paths.
        /// </summary>
        private void tsmiRename_Click(object sender, EventArgs e)
        {
            var inputForm = new ControlRenameInputForm(Resources.IDS_RENAME_PWMETER_CAPTION);

            inputForm.ControlName = ((ISheetComponent)this).UserName;
            if (inputForm.ShowDialog(this) == DialogResult.OK)
            {
                ((ISheetComponent)this).UserName = inputForm.ControlName;

                Focus();
                Invalidate();
            }

            inputForm.Close();
        }

        /// <summary>
        /// Hides only a tip this class put up itself for a disabled child.
        /// </summary>
        private void lblHeader_MouseLeave(object sender, EventArgs e)
        {
            if (_currentToolTipControl != null)
                toolTip.Hide(_currentToolTipControl);
            _currentToolTipControl = null;
        }
        /// <summary>
        /// The meter buttons are disabled while there is no active meter, and a disabled control
        /// does not show its ToolTip on hover. This handler shows the tip itself, below the child's
        /// horizontal middle, for AutoPopDelay. Enabled children are left to the ToolTip component.
        /// Moving over the same disabled child again does nothing, so the tip is not re-shown on
        /// every move.
        /// </summary>
        private void lblHeader_MouseMove(object sender, MouseEventArgs e)
        {
            Control childControl = GetChildAtPoint(e.Location);

            if (childControl != null)
            {
                // See if anything changed from last time...
                if (childControl.Enabled == false && _currentToolTipControl != childControl)
                {
                    // Something changed.  First, take down the current tip if there is one...
                    if (_currentToolTipControl != null)
                        toolTip.Hide(_currentToolTipControl);

                    _currentToolTipControl = null;

                    // See if we need a tooltip for this one...
                    string tip = toolTip.GetToolTip(childControl);

                    // And finally, see if we need to put one up... 
                    toolTip.Show(tip, childControl, childControl.Width/2, childControl.Height, toolTip.AutoPopDelay);

                    // Remembered so the next move over this child skips re-showing it, and so the
                    // leave handler knows which tip to hide.
                    _currentToolTipControl = childControl;
                }
            }
            else
            {
                // We are not hovering over a child control.  Clear any tooltip we were showing...
                if (_currentToolTipControl != null)
                    toolTip.Hide(_currentToolTipControl);

                // Cleared on every move that is not over a child, so moving back onto the child
                // later shows its tip again.
                _currentToolTipControl = null;
            }
        }

        /// <summary>
        /// nameof on the field expression yields the plain "LinkedDisplayName", the property name
        /// the setup reports.
        /// </summary>
        private void OnMeterSetup_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(_meterSetup.LinkedDisplayName))
                UpdateLinkedDisplayName(_meterSetup?.LinkedDisplayName);
        }

        /// <summary>
        /// Other property changes on the source are ignored. Only the provider lists are
        /// recomputed; the averager and meter setup stay as they are.
        /// </summary>
        private void OnDataProvidersSourcePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch(e.PropertyName)
            {
                case nameof(IPWDataProvidersSource.AvailableAsyncDataProviders):
                case nameof(IPWDataProvidersSource.AvailableSignalDataProviders):
                    UpdateMeterPowerWizardDataProviders();
                    break;
            }
        }

        /// <summary>
        /// When the sheet's PowerWizardSetup is replaced, the control is rebuilt against the new
        /// diagram's slicer, provider source and data-source manager, keeping the current meter
        /// setup. The frozen argument is null, and the identifier stays the same because this
        /// overload takes none. The diagram becomes the provider source only if it implements
        /// IPWDataProvidersSource.
        /// </summary>
        private void OneDriveSetupSheet_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IeDriveSetupSheet.PowerWizardSetup))
            {
                var powerWizardSetup = _eDriveSetupSheet?.PowerWizardSetup;
                var powerWizardDiagram = powerWizardSetup?.Diagram;
                var dataProvidersSource = powerWizardDiagram as IPWDataProvidersSource;
                var dataSourceManager = powerWizardSetup?.PowerWizardDataSourceManager;

                SetupControl(
                    powerWizardDiagram?.DataSlicer,
                    _meterSetup,
                    dataProvidersSource,
                    null,
                    dataSourceManager);
            }
        }
        /// <summary>
        /// Any kind of collection change, reset included, triggers the same full recompute.
        /// </summary>
        private void OnDataSourceManagerCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateMeterPowerWizardDataProviders();
        }

        #endregion

        #region ISheetComponent

        /// <summary>
        /// The ISheetComponent events are backed by private delegates, so this class can raise them
        /// while callers reach them only through the interface.
        /// </summary>
        private event EventHandler _userNameChanged;
        event EventHandler ISheetComponent.UserNameChanged
        {
            add { _userNameChanged += value; }
            remove { _userNameChanged -= value; }
        }
        private void NotifyUserNameChanged()
        {
            _userNameChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// DeleteRequested also decides whether the values control gets the right-click menu.
        /// </summary>
        private event EventHandler _deleteRequested;
        event EventHandler ISheetComponent.DeleteRequested
        {
            add
            {
                // Example: the first subscriber gives an invocation list of length 1, and the menu
                // is attached; a second subscriber makes it 2, and nothing changes.
                _deleteRequested += value;

                // if this is our only registered sheet, then add our right-click menu
                if (_deleteRequested?.GetInvocationList()?.Length == 1)
                {
                    powerWizardMeterValuesControl.ContextMenuStrip = contextMenuStrip;
                }
            }
            remove
            {
                // Example: removing one of two subscribers leaves 1, and the menu stays. Removing
                // the last one makes the delegate null, the ?? 0 turns the count into 0, and the
                // menu is detached.
                _deleteRequested -= value;

                // remove our rright-click menu if we no longer have registered sheets
                if ((_deleteRequested?.GetInvocationList()?.Length ?? 0) == 0)
                {
                    powerWizardMeterValuesControl.ContextMenuStrip = null;
                }
            }
        }
        private void NotifyDeleteRequested()
        {
            _deleteRequested?.Invoke(this, EventArgs.Empty);
        }

        private event EventHandler _enter;
        event EventHandler ISheetComponent.Enter
        {
            add { _enter += value; }
            remove { _enter -= value; }
        }

        /// <summary>
        /// Raised through InvokeOnUI. OnEnter calls it when focus enters the control, and WndProc
        /// can move focus here on a mouse click.
        /// </summary>
        public void FireEntered()
        {
            this.InvokeOnUI(() =>
            {
                _enter?.Invoke(this, EventArgs.Empty);
            });
        }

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
        /// UserName is the header label's text. SetIdentifierUI also overwrites that text with the
        /// identifier caption, so the name reads back as whichever was written last.
        /// </summary>
        string ISheetComponent.UserName
        {
            get => lblHeader.Text;
            set
            {
                lblHeader.Text = value;

                // The delete text is built from the name just written to the header, so it must
                // come after that assignment.
                SetContextDeleteMeText();

                NotifyUserNameChanged();
            }
        }

        /// <summary>
        /// Returns null once the control is disposed or disposing. Otherwise it first refreshes the
        /// enabled state and the restriction-based availability, then copies the menu. Each
        /// available ClonableToolStripMenuItem is cloned, each separator becomes a new
        /// ToolStripSeparator, and unavailable items are left out. Handing out copies keeps this
        /// control's own items in contextMenuStrip.
        /// </summary>
        ToolStripItem[] ISheetComponent.GetDynamicMenu()
        {
            if (IsDisposed || Disposing)
                return null;

            UpdateContextMenu();
            SetRestrictionIDs();

            var toolStripItems = new List<ToolStripItem>();

            for (int i = 0; i < contextMenuStrip.Items.Count; i++)
            {
                if (!(contextMenuStrip.Items[i] is ClonableToolStripMenuItem toolStrip))
                {
                    if (contextMenuStrip.Items[i] is ToolStripSeparator)
                        toolStripItems.Add(new ToolStripSeparator());
                }
                else if (toolStrip.Available)
                {
                    ToolStripItem clone = toolStrip.Clone();
                    toolStripItems.Add(clone);
                }
            }

            return toolStripItems.ToArray();
        }

        ToolStripItem[] ISheetComponent.GetDynamicToolBar()
        {
            return null;
        }

        void ISheetComponent.PostLoad()
        {
        }

        /// <summary>
        /// Called when the host refreshes menu status. It re-applies the delete item's enabled
        /// state and the restrictions.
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
        /// Construct runs first, so controls, handlers and subscriptions exist before the stored
        /// values are applied.
        /// </summary>
        protected PowerWizardMeterControl(SerializationInfo info, StreamingContext context)
        {
            Construct();

            ((IPWMeter)this).Deserialize(info, context);
        }

        /// <summary>
        /// Both serialization entry points go through IPWMeter.Serialize, so they store the same
        /// three entries.
        /// </summary>
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            ((IPWMeter)this).Serialize(info, context);
        }

        void IPWMeter.SetupControl(IeDriveSetupSheet eDriveSetupSheet, IPWMeterSetup meterSetup)
        {
            SetupControl(eDriveSetupSheet, meterSetup);
        }

        /// <summary>
        /// The sheet is stored and hooked first, so later PowerWizardSetup changes reach
        /// OneDriveSetupSheet_PropertyChanged. A null meterSetup is replaced by a new
        /// PowerWizardMeterSetup with PWMeterStyles.Large and the other constructor values shown,
        /// so this path always leaves the control enabled. With a null sheet, every derived value
        /// is null and the averager gets a null slicer.
        /// </summary>
        private void SetupControl(IeDriveSetupSheet eDriveSetupSheet, IPWMeterSetup meterSetup)
        {
            SeteDriveSetupSheet(eDriveSetupSheet);

            var powerWizardSetup = eDriveSetupSheet?.PowerWizardSetup;
            var powerWizardDiagram = powerWizardSetup?.Diagram;
            var dataProvidersSource = powerWizardDiagram as IPWDataProvidersSource;
            var dataSourceManager = powerWizardSetup?.PowerWizardDataSourceManager;

            if (meterSetup == null)
                meterSetup = new PowerWizardMeterSetup(PWMeterStyles.Large, 3, false, String.Empty);

            SetupControl(
                powerWizardDiagram?.DataSlicer,
                meterSetup,
                dataProvidersSource,
                null,
                dataSourceManager);
        }

        void IPWMeter.Serialize(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(serUserName, ((ISheetComponent)this).UserName, typeof(string));
            info.AddValue(serMeterSetup, _meterSetup, typeof(IPWMeterSetup));
            info.AddValue(serIdentifier, _identifier, typeof(string));
        }

        /// <summary>
        /// Each value is read with the current one passed as the default. The name is applied
        /// first. _identifier is assigned directly, so the header keeps the restored name instead
        /// of the caption. SetupControl with a null sheet then gives the restored setup a working
        /// control; OnDeserialization attaches the sheet afterwards.
        /// </summary>
        void IPWMeter.Deserialize(SerializationInfo info, StreamingContext context)
        {
            string userName = Tools.GetValue(info, serUserName, lblHeader.Text);
            ((ISheetComponent)this).UserName = userName;

            _identifier = Tools.GetValue(info, serIdentifier, _identifier);

            var meterSetup = Tools.GetValue(info, serMeterSetup, _meterSetup);

            SetupControl(null, meterSetup);
        }

        /// <summary>
        /// Runs once the deserialized object graph is complete. If no setup sheet is attached yet,
        /// the first IeDriveSetupSheet from the sheet manager is used and the control is set up
        /// again with the restored meter setup. With no such sheet, SetupControl runs again with
        /// null.
        /// </summary>
        void IDeserializationCallback.OnDeserialization(object sender)
        {
            if (_eDriveSetupSheet == null)
            {
                // Assigned directly here. SeteDriveSetupSheet inside SetupControl then removes and
                // re-adds the handler on this same sheet, leaving exactly one subscription.
                _eDriveSetupSheet = GeteDriveSetupSheet();
                SetupControl(_eDriveSetupSheet, _meterSetup);
            }
        }

        /// <summary>
        /// Returns null when the sheet manager holds no IeDriveSetupSheet.
        /// </summary>
        private IeDriveSetupSheet GeteDriveSetupSheet()
        {
            ReadOnlyCollection<IeDriveSetupSheet> list = ProgramProvider.Program.SheetManager.GetAllOfType<IeDriveSetupSheet>();
            return list.Count > 0 ? list[0] : null;
        }
        #endregion

        #region Mouse Events for Docking
        #region ISheetComponentDragDrop

        /// <summary>
        /// These events are forwarded with this control as the sender, so listeners see the meter
        /// rather than the header label that raised them.
        /// </summary>
        public event MouseEventHandler ComponentMouseDown;
        protected virtual void OnComponentMouseDown(object sender, MouseEventArgs e)
        {
            ComponentMouseDown?.Invoke(this, e);
        }

        public event MouseEventHandler ComponentMouseMove;
        /// <summary>
        /// Only moves with the left button held, the drag gesture, are forwarded; plain hover moves
        /// are dropped.
        /// </summary>
        protected virtual void OnComponentMouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
                ComponentMouseMove?.Invoke(this, e);
        }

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
        /// Forwarded from the header with this control as sender and empty event data.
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

        bool ISheetComponentMaximize.MaximizeEnabled
        {
            get => lblHeader.EnableMaximizeButton;
            set => lblHeader.EnableMaximizeButton = value;
        }

        /// <summary>
        /// The header's buttons shift when one is shown or hidden, so the setup button is moved to
        /// stay just left of them. Before a handle exists, OnHandleCreated does the same.
        /// </summary>
        bool ISheetComponentMaximize.MaximizeVisible
        {
            get => lblHeader.ShowMaximizeButton;
            set
            {
                lblHeader.ShowMaximizeButton = value;
                if (IsHandleCreated)
                {
                    PositionSetupButton();
                }
            }
        }

        void ISheetComponentMaximize.Maximize()
        {
            lblHeader?.Maximize(this, EventArgs.Empty);
        }

        void ISheetComponentMaximize.Restore()
        {
            lblHeader?.Restore(this, EventArgs.Empty);
        }

        /// <summary>
        /// Example: LastHeaderButtonLeft 300 with a setup button 20 wide puts the button at Left
        /// 280, touching the leftmost header button.
        /// </summary>
        private void PositionSetupButton()
        {
            btnSetup.Left = lblHeader.LastHeaderButtonLeft - btnSetup.Width;
        }
        #endregion

        #region ISheetComponentClose

        public event EventHandler CloseRequested;
        private void OnCloseRequested(object sender, EventArgs e)
        {
            CloseRequested?.Invoke(this, EventArgs.Empty);
        }

        #region ISheetComponentClose
        bool ISheetComponentClose.CloseEnabled
        {
            get => lblHeader.EnableCloseButton;
            set => lblHeader.EnableCloseButton = value;
        }

        /// <summary>
        /// Same repositioning as MaximizeVisible, because showing or hiding the close button also
        /// shifts the header buttons.
        /// </summary>
        bool ISheetComponentClose.CloseVisible
        {
            get => lblHeader.ShowCloseButton;
            set
            {
                lblHeader.ShowCloseButton = value;
                if (IsHandleCreated)
                {
                    PositionSetupButton();
                }
            }
        }

        void ISheetComponentClose.Close()
        {
            lblHeader?.Close(this, EventArgs.Empty);
        }
        #endregion
        #endregion
        #endregion

        /// <summary>
        /// The same caption the header shows when no identifier is set.
        /// </summary>
        public static string GetDefaultUserName()
        {
            return Resources.IDS_POWERWIZARDMETER_CAPTION_EMPTY;
        }

        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);

            FireEntered();
        }

        /// <summary>
        /// The base handles the message first. A mouse activation while this control lacks focus
        /// then focuses it, which can lead to OnEnter and the Enter event.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);

            if (m.Msg == (int)WindowsMessage.WM_MOUSEACTIVATE && !Focused)
            {
                Focus();
            }
        }

        #region ISheetComponentContextMenu

        /// <summary>
        /// Tags must be set first, because the restriction pass touches only items with a Tag.
        /// Delete is enabled exactly when the header's close button is enabled.
        /// </summary>
        private void UpdateContextMenu()
        {
            SetRestrictionIDs();

            tsmiDeleteMe.Enabled = lblHeader.EnableCloseButton;
            SetContextMenuRestrictions();
        }

        /// <summary>
        /// Each Tag is an offset added to the base restriction ID in SetRecursiveMenuRestrictions.
        /// </summary>
        private void SetRestrictionIDs()
        {
            tsmiDeleteMe.Tag = PWMeterRestrictionsID.Delete;
            tsmiRename.Tag = PWMeterRestrictionsID.Rename;
        }

        /// <summary>
        /// Without a program, nBaseID stays -1, is raised to 0, and every tagged item counts as
        /// unrestricted. With a manager but no callback, offsets are looked up from base 0. A
        /// negative ID from the callback is also raised to 0. After availability is set, separators
        /// are tidied.
        /// </summary>
        private void SetContextMenuRestrictions()
        {
            IProgram program = Common.ProgramProvider.Program;

            bool bDefinerMode = false;
            IRestrictionsManager localRestrictionsManager = null;
            IRestrictionsID_Callback idGetter = RestrictionsID_Callback;

            if (program != null)
            {
                bDefinerMode = program.DefinerMode;
                localRestrictionsManager = program.RestrictionsManager;
            }

            bool bContainsRestrictions = false;
            int nBaseID = -1;
            if (localRestrictionsManager != null && idGetter != null)
            {
                bContainsRestrictions = localRestrictionsManager.ContainsRestrictions;
                nBaseID = idGetter.GetRestrictionsID(this);
            }

            if (nBaseID < 0)
                nBaseID = 0;

            SetRecursiveMenuRestrictions(contextMenuStrip.Items, bDefinerMode, localRestrictionsManager, bContainsRestrictions, nBaseID);

            RemoveUnwantedToolStripSeparators(contextMenuStrip.Items);
        }

        /// <summary>
        /// Trace for [Delete, separator, Rename]: currentAvailible records whether any item since
        /// the last separator is available, and at the separator that value moves to
        /// previousAvailible. After the loop the separator gets previous &amp;&amp; current, so
        /// with Delete restricted and Rename allowed it is hidden. A separator shows only when both
        /// sides hold an available item. With several separators, each is settled when the next is
        /// reached; a submenu is processed when its item is reached.
        /// </summary>
        private void RemoveUnwantedToolStripSeparators(ToolStripItemCollection toolStripItemCollection)
        {
            if (toolStripItemCollection == null)
                return;

            ToolStripSeparator previousToolStripSeparator = null;
            bool previousAvailible = false;
            bool currentAvailible = false;

            for (int i = 0; i < toolStripItemCollection.Count; i++)
            {
                ToolStripItem toolStripItem = toolStripItemCollection[i];
                if (toolStripItem is ToolStripMenuItem toolStripMenuItem)
                {
                    RemoveUnwantedToolStripSeparators(toolStripMenuItem.DropDownItems);
                }

                if (toolStripItem is ToolStripSeparator toolStripSeparator)
                {
                    if (previousToolStripSeparator != null)
                    {
                        previousToolStripSeparator.Available = previousAvailible && currentAvailible;
                    }

                    previousToolStripSeparator = toolStripSeparator;
                    previousAvailible = currentAvailible;
                    currentAvailible = false;
                }
                else
                {
                    currentAvailible = currentAvailible || toolStripItem.Available;
                }
            }

            if (previousToolStripSeparator != null)
            {
                previousToolStripSeparator.Available = previousAvailible && currentAvailible;
            }
        }

        /// <summary>
        /// Only items with a Tag are touched. The Tag holds an offset, and the restriction looked
        /// up is nBaseID + Tag. An item is available when the manager, if any, reports no restriction for it or
        /// when definer mode is on. In definer mode, restricted items still show but get a light
        /// gray background.
        /// </summary>
        private void SetRecursiveMenuRestrictions(
            ToolStripItemCollection toolStripItemCollection,
            bool bDefinerMode,
            IRestrictionsManager localRestrictionsManager,
            bool bContainsRestrictions,
            int nBaseID)
        {
            if (toolStripItemCollection == null)
                return;

            foreach (ToolStripItem toolStripItem in toolStripItemCollection)
            {
                if (toolStripItem is ToolStripMenuItem toolStripMenuItem)
                {
                    SetRecursiveMenuRestrictions(toolStripMenuItem.DropDownItems, bDefinerMode, localRestrictionsManager, bContainsRestrictions, nBaseID);
                }

                if (toolStripItem.Tag != null)
                {
                    // Example: nBaseID 100 and a Tag whose integer value is 2 look up restriction
                    // 102. With no manager the result defaults to RESTRICTION_NONE, so the item is
                    // user visible.
                    bool userVisible = ((localRestrictionsManager?.GetRestriction(nBaseID + (int)toolStripItem.Tag) ?? RestrictionsType.RESTRICTION_NONE) == RestrictionsType.RESTRICTION_NONE);
                    bool enabled = userVisible || bDefinerMode;

                    // In definer mode a restricted item stays available, but the gray background
                    // marks it as restricted.
                    toolStripItem.Available = enabled;
                    toolStripItem.BackColor = userVisible ? Color.Transparent : Color.LightGray;
                }
            }
        }

        /// <summary>
        /// Set the Delete right-click menu text to include our username
        /// </summary>
        private void SetContextDeleteMeText()
        {
            // "&" marks a mnemonic in menu text, and doubling it shows a literal ampersand: the
            // name "A&B" becomes "A&&B" and displays as "A&B". A null name gives a null argument,
            // which String.Format writes as empty.
            string userName = ((ISheetComponent)this).UserName?.Replace("&", "&&");
            tsmiDeleteMe.Text = String.Format(Resources.IDS_CONTEXTMENU_DELETE, userName);
        }
        #endregion
        #region IRestrictionsID_Callback
        /// <summary>
        /// Read by SetContextMenuRestrictions to get the base restriction ID; while it is null the
        /// base is 0. Hidden from the property browser.
        /// </summary>
        [Browsable(false)]
        public IRestrictionsID_Callback RestrictionsID_Callback
        {
            get;
            set;
        }
        #endregion

        /// <summary>
        /// Stored for the host; nothing in this class reads IsActive or ComponentVisible.
        /// </summary>
        bool ISheetComponent.IsActive { get; set; }

        bool ISheetComponent.ComponentVisible { get; set; }
    }
}
