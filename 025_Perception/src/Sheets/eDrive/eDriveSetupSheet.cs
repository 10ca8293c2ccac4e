/*
 * Hosts one Power Wizard setup control inside a Windows Forms sheet and forwards sheet-level calls
 * to it. A new sheet runs InitSheet and creates the control when its window handle first exists. A
 * deserialized sheet creates the control at once and lets it read its own data. Menus, toolbars,
 * restrictions, start checks, serialization and every IeDriveSetup call go to _eDriveSetupControl,
 * with empty, False or Continue results while it is null. The control's deployment events and its
 * "PowerWizardSetup" change are raised again with the sheet as sender. Initialize sets the state
 * from two security-key options and, on success, installs the eDrive object manager, which Dispose
 * removes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Xml.Linq;
using Perception;
using Perception.Common;
using Perception.Common.EventArgs;
using Perception.Controls;
using Perception.Core.Diagnostics;
using Perception.Core.Extensions;
using Perception.ILO;
using Perception.Interfaces;
using Perception.PowerWizard;
using Perception.PowerWizard.Interfaces;
using Perception.Sheets.eDrive.GettingStarted;
using Perception.Sheets.eDrive.Properties;
using Perception.Win32;
using Perception.XmlTools;
using Perception.XmlTools.Enumerations;

namespace Perception.Sheets.eDrive
{
   /// <summary>
   /// The retriever and provider types named in these attributes are the two small classes defined
   /// next to this sheet.
   /// </summary>
   [UserModePreferenceAttribute(UserMode.OpenEnviroment)]
    [SheetInfoRetrieverAttribute(typeof(eDriveSetupSheetInfoRetriever))]
    [SheetInformationProviderAttribute(typeof(eDriveSetupSheetInfoProvider))]
    public class eDriveSetupSheet : SheetBase, IApplicationSheet, ISheet, ISerializable, IRestrictions, IeDriveSetup, IStartClient, IeDriveSetupSheet, INotifyPropertyChanged, IDeserializationCallback
   {
      /// <summary>
      /// The single hosted control. It is null before the handle is created and after
      /// DiposeeDriveSetupUserControl, and each delegating member tests it for null.
      /// </summary>
      private IeDriveSetupControl _eDriveSetupControl;
      private Icon _icon;
      private RestrictionsType _restrictions;
      private IContainer components;
      /// <summary>
      /// Explicit interface event over the private _propertyChanged field, so OnDisposed can check
      /// its invocation list and clear it.
      /// </summary>
      event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
           add { _propertyChanged += value; }
           remove { _propertyChanged -= value; }
        }

      /// <summary>
      /// Raises with this sheet as sender; it is used only to pass on "PowerWizardSetup" from the
      /// hosted control.
      /// </summary>
      private void NotifyPropertyChanged(string name)
        {
            if (_propertyChanged != null)
                _propertyChanged(this, new PropertyChangedEventArgs(name));
        }

        private event PropertyChangedEventHandler _propertyChanged;

        /// <summary>
        /// Snapshot copied from the hosted control when that control is created; MenuName returns
        /// this copy rather than asking the control.
        /// </summary>
        private string _menuName = string.Empty;

        /// <summary>
        /// Snapshot like _menuName. It keeps its initial empty value until a control has been
        /// created.
        /// </summary>
        private string _userName = string.Empty;
        /// <summary>
        /// CreateApplicationUserControl handles only PowerWizardMode. GetObjectData writes this
        /// value as an Int32.
        /// </summary>
        private eDriveApplicationMode _eDriveApplicationMode;

        /// <summary>
        /// RunClassConstructor runs a type's static constructor at most once per application
        /// domain, so creating several sheets registers the command once.
        /// </summary>
        static eDriveSetupSheet()
        {
            // Registers "ePower://GettingStarted", which the Power Wizard's menu asks the CommandProvider for.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Perception.Sheets.ePower.Commands.ePowerCommands).TypeHandle);
        }

      /// <summary>
      /// Path for a new sheet: the control is not built here but in OnHandleCreated, once a window
      /// handle exists.
      /// </summary>
      public eDriveSetupSheet()
        {
         _eDriveApplicationMode = eDriveApplicationMode.PowerWizardMode;
         InitSheet(_eDriveApplicationMode);
      }

        /// <summary>
        /// Runs from base.Dispose after the Dispose override has finished its own steps. It clears
        /// both deployment events, then tears down the control, then clears property-changed,
        /// asserting each time that every subscriber has already unhooked.
        /// </summary>
        void OnDisposed(object sender, EventArgs e)
        {
            StartManager.Instance.UnregisterClient(this);

            if (_deploymentFinished != null)
            {
                DiagnosticsLogger.Assert(_deploymentFinished.GetInvocationList().Length == 0, "eDriveSetupSheet::OnDisposed -> Not all eDriveSetup.DeploymentFinished subscribers have unhooked");
                _deploymentFinished = null;
            }
            if (_deploymentStarted != null)
            {
                DiagnosticsLogger.Assert(_deploymentStarted.GetInvocationList().Length == 0, "eDriveSetupSheet::OnDisposed -> Not all eDriveSetup.DeploymentStarted subscribers have unhooked");
                _deploymentStarted = null;
            }

            DiposeeDriveSetupUserControl();
            if (_propertyChanged != null)
            {
                DiagnosticsLogger.Assert(_propertyChanged.GetInvocationList().Length == 0, "eDriveSetupSheet::OnDisposed -> Not all propertychanged subscribers have unhooked");
                _propertyChanged = null;
            }
        }

        /// <summary>
        /// Create Sheet 
        /// </summary>
        /// <param name="eDriveApplicationMode"></param>
        private void InitSheet(eDriveApplicationMode eDriveApplicationMode)
        {
            InitializeComponent();
            // Double-buffered painting with transparent back colour support; ResizeRedraw is
            // switched off, so a resize does not force a full repaint.
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.ResizeRedraw, false);

            // Registers as an IStartClient; Dispose and OnDisposed both unregister it.
            StartManager.Instance.RegisterClient(this);

            // Component disposal raises Disposed, so OnDisposed runs during base.Dispose.
            Disposed += new EventHandler(OnDisposed);
        }

        /// <summary>
        /// Called only from CreateApplicationUserControl, which has already disposed any previous
        /// control. It reads the template type from Settings, builds the control, wires its events,
        /// docks it and copies its menu name, user name and icon.
        /// </summary>
        private void CreatePowerWizardSetupUserControl()
        {
            // Get the currently selected template type
            PWTemplateType templateType = (PWTemplateType)Settings.Default.TemplateType;
            // Check if this is defined. If not, change to new setup
            if (!Enum.IsDefined(typeof(PWTemplateType), templateType))
            {
                templateType = PWTemplateType.Empty;
            }


            // The control gets this sheet, the template checked above and typeof(eDriveSetup).
            // Settings may hold any integer, so an undefined value falls back to Empty before
            // it reaches the control.
            PowerWizardUserControl eDriveSetupControl = new PowerWizardUserControl(this, templateType, typeof(eDriveSetup));
            _eDriveSetupControl = eDriveSetupControl;
            // The sheet's Initialize also passes the program to an existing control, so the
            // control gets it whichever of the two runs later.
            _eDriveSetupControl.Initialize(IProgram);
            HookPowerWizardUserControl(eDriveSetupControl);

            // If the control does not implement IeDriveSetup, its deployment events are not
            // forwarded.
            var callback = eDriveSetupControl as IeDriveSetup;
            if (callback != null)
            {
                callback.DeploymentFinished += new EventHandler(OneDriveSetupDeploymentFinished);
                callback.DeploymentStarted += new EventHandler(OneDriveSetupDeploymentStarted);
            }

            eDriveSetupControl.Dock = DockStyle.Fill;
            // Added to Controls here, so teardown must remove it again before disposing it.
            Controls.Add(eDriveSetupControl);

            // These three values are read once; a later change inside the control is not picked up
            // until a new control is built.
            _menuName = _eDriveSetupControl.MenuName;
            _userName = _eDriveSetupControl.UserName;
            _icon = _eDriveSetupControl.Icon;
        }

      /// <summary>
      /// Works when no control exists, because each step tests for null. This is why it can run
      /// first in CreateApplicationUserControl and again in OnDisposed.
      /// </summary>
      private void DiposeeDriveSetupUserControl()
        {
            Control control = _eDriveSetupControl as Control;
            if (control != null)
            {
                Controls.Remove(control);
            }
            UnhookPowerWizardUserControl(_eDriveSetupControl as PowerWizardUserControl);
            var callback = _eDriveSetupControl as IeDriveSetup;
            if (callback != null)
            {
                // Unsubscribing with a new delegate works because delegates compare equal when
                // their target and method match.
                callback.DeploymentFinished -= new EventHandler(OneDriveSetupDeploymentFinished);
                callback.DeploymentStarted -= new EventHandler(OneDriveSetupDeploymentStarted);
            }
            _eDriveSetupControl?.Dispose();
            // Null is the marker OnHandleCreated uses to decide whether a control still has to be
            // built.
            _eDriveSetupControl = null;
        }

        private void HookPowerWizardUserControl(PowerWizardUserControl powerWizardUserControl)
        {
          // Implicit conversion: PowerWizardUserControl implements INotifyPropertyChanged.
          INotifyPropertyChanged inp = powerWizardUserControl;
          if (inp != null)
            inp.PropertyChanged += OnPowerWizardUserControl_PropertyChanged;
        }

        private void UnhookPowerWizardUserControl(PowerWizardUserControl powerWizardUserControl)
        {
            INotifyPropertyChanged inp = powerWizardUserControl;
            if (inp != null)
                inp.PropertyChanged -= OnPowerWizardUserControl_PropertyChanged;
        }

        /// <summary>
        /// Only "PowerWizardSetup" is passed on, so sheet listeners know to re-read
        /// IeDriveSetupSheet.PowerWizardSetup. Other property names are dropped.
        /// </summary>
        void OnPowerWizardUserControl_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "PowerWizardSetup")
            {
                NotifyPropertyChanged("PowerWizardSetup");
            }
        }

        /// <summary>
        /// Both key options must be allowed; if either check fails, Initialize marks the sheet
        /// InitializationFailed.
        /// </summary>
        private bool eDriveSecurityCheck()
        {
            return SecurityKeyHelper.Instance.OptionAllowed(525503) && SecurityKeyHelper.Instance.OptionAllowed((int)PerceptionOptions.eDriveIntegrationSuite);
        }

        /// <summary>
        /// For each sheet the manager holds: this sheet is shown and set to LoadAndShow, IInfoSheet
        /// sheets are hidden and set to DontLoad, and all others are reset to Default and removed.
        /// </summary>
        private void ConfigureSheetsBehaviourSheets()
        {
            List<ISheet> toBeRemoved = new List<ISheet>();
            ISheet eDriveSheet = this;
            foreach (ISheet sheet in IProgram.SheetManager)
            {
                if (sheet == eDriveSheet)
                {
                    IProgram.SheetManager.Show(sheet);
                    IProgram.SheetManager.SetStartupBehavior(sheet.GetType(), SheetStartupBehavior.LoadAndShow);
                    continue;
                }

                if (sheet is IInfoSheet)
                {
                    IProgram.SheetManager.Hide(sheet);
                    IProgram.SheetManager.SetStartupBehavior(sheet.GetType(), SheetStartupBehavior.DontLoad);
                    continue;
                }

                // Removal is collected here and done after the loop, so the manager's collection
                // is not changed while it is being enumerated.
                toBeRemoved.Add(sheet);

                IProgram.SheetManager.SetStartupBehavior(sheet.GetType(), SheetStartupBehavior.Default);
            }
            foreach (ISheet sheet in toBeRemoved)
            {
                IProgram.SheetManager.Remove(sheet);
            }
        }

        private void SetRestrictions()
        {
         _eDriveSetupControl?.SetRestrictions();
      }

        /// <summary>
        /// The switch reads the field, not the parameter. Every caller passes that same field, so
        /// the two agree.
        /// </summary>
        private void CreateApplicationUserControl(eDriveApplicationMode eDriveApplicationMode)
        {
            DiposeeDriveSetupUserControl();
            switch (_eDriveApplicationMode)
            {
                case eDriveApplicationMode.PowerWizardMode:
                    CreatePowerWizardSetupUserControl();
                    break;
                // Any other mode leaves no hosted control, and the delegating members then return
                // their defaults.
                default:
                    break;
            }


            // Raised after the rebuild so the host re-reads the menu, toolbar and user name, which
            // now come from the new control.
            OnRebuildDynamicMenuRequested(EventArgs.Empty);
            OnToolItemsUpdated(EventArgs.Empty);
            OnUserNameChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Backing events for IeDriveSetup. The hosted control's events are raised again through
        /// these with the sheet as sender.
        /// </summary>
        private event EventHandler _deploymentStarted;
        event EventHandler IeDriveSetup.DeploymentStarted
        {
            add { _deploymentStarted += value; }
            remove { _deploymentStarted -= value; }
        }
        private event EventHandler _deploymentFinished;
        event EventHandler IeDriveSetup.DeploymentFinished
        {
            add { _deploymentFinished += value; }
            remove { _deploymentFinished -= value; }
        }

        private void OneDriveSetupDeploymentStarted(object sender, EventArgs e)
        {
            FireDeploymentStarted(this, e);
        }
        private void OneDriveSetupDeploymentFinished(object sender, EventArgs e)
        {
            FireDeploymentFinished(this, e);
        }


        /// <summary>
        /// The control is built only on the first handle creation. A re-created handle finds it
        /// already present, while ShowGettingStartedAtStart is still called each time.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);

            if (_eDriveSetupControl == null)
            {
                CreateApplicationUserControl(_eDriveApplicationMode);
            }

            ShowGettingStartedAtStart();
        }

        /// <summary>
        /// The getting-started window holds WPF (its video player): in a call of its own, so that
        /// OnHandleCreated compiles where WPF does not load (Mono), and only this call fails there.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ShowGettingStartedAtStart()
        {
            GettingStartedForm.ShowAtStart(this);
        }

      private void FireDeploymentStarted(object sender, EventArgs e)
      {
         // The delegate is copied to a local, so a handler removed between the null test and the
         // call cannot leave a null to invoke.
         EventHandler deploymentStarted = this._deploymentStarted;
         if (deploymentStarted != null)
            deploymentStarted(sender, e);
      }

      private void FireDeploymentFinished(object sender, EventArgs e)
      {
         EventHandler deploymentFinished = this._deploymentFinished;
         if (deploymentFinished != null)
            deploymentFinished(sender, e);
      }


      public override string MenuName
        {
            get { return _menuName; }
        }

        /// <summary>
        /// Assignments are ignored; the name comes only from the snapshot taken from the hosted
        /// control.
        /// </summary>
        public override string UserName
        {
            get { return _userName; }
            set { }
        }

        public override Icon Icon
        {
            get { return _icon; }
        }



        /// <summary>
        /// The base is initialized first, then the security check sets the state. The object
        /// manager is registered only on success, but an existing control is initialized either
        /// way.
        /// </summary>
        public override Perception.Sheets.InitializeState Initialize(IProgram iProgram)
        {
            base.Initialize(iProgram);

            if (!eDriveSecurityCheck())
            {
                base.InitializeState = Sheets.InitializeState.InitializationFailed;
            }
            else
            {
                base.InitializeState = Sheets.InitializeState.Initialized;
                RegisterExternalObjectManager();
            }
            _eDriveSetupControl?.Initialize(iProgram);
            return InitializeState;
        }

        public override void UpdateMenuItems()
        {
            base.UpdateMenuItems();
            _eDriveSetupControl?.UpdateMenuItems();
        }

        public override ToolStripItem[] GetDynamicMenu()
        {
            // Null when no control exists.
            return _eDriveSetupControl?.GetDynamicMenu();
        }

        public override ToolStripItem[] GetDynamicToolBar()
        {
            return _eDriveSetupControl?.GetDynamicToolBar();
        }

        /// <summary>
        /// Sends progress 0 and 100 around the control's PostLoad. An exception from PostLoad is
        /// reported and caught, so the 100 notice is still sent.
        /// </summary>
        public override void PostLoad()
        {
            base.PostLoad();

            string userName = UserName;

            // The first string is built from the invariant resource and the second from the
            // localized one; both take the user name.
            ProgressNotifier.Notify("LoadVwb",
                new ProgressNotifierEventArgs(0,
                                              string.Format(Tools.GetInvariantResourceString(Properties.Resources.ResourceManager, "IDS_LOAD_SHEET_SETUP"), userName),
                                              string.Format(Properties.Resources.IDS_LOAD_SHEET_SETUP, userName),
                                              "eDrive Suite",
                                              EntryType.Sheet));

            try
            {
                // The control's PostLoad is skipped while the sheet has no program.
                if (IProgram != null)
                {
                    _eDriveSetupControl?.PostLoad(SerializationLocation);
                }
            }
            catch (System.Exception ex)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            }

            ProgressNotifier.Notify("LoadVwb",
                            new ProgressNotifierEventArgs(100,
                            string.Format(Tools.GetInvariantResourceString(Properties.Resources.ResourceManager, "IDS_LOAD_SHEET_SETUP_END"), userName),
                            string.Format(Properties.Resources.IDS_LOAD_SHEET_SETUP_END, userName),
                            "eDrive Suite",
                            EntryType.Sheet));
        }

        public override RestrictionsType Restrictions
        {
            get { return _restrictions; }
            // The control is asked to apply restrictions only when the value actually changes, so
            // setting the same value twice applies it once.
            set
            {
                if (_restrictions != value)
                {
                    _restrictions = value;
                    SetRestrictions();
                }
            }
        }

        #region ISerializable Members

        /// <summary>
        /// Deserialization path. InitSheet must come before the control is built so the designer
        /// setup and styles are in place. The control is built here rather than in OnHandleCreated,
        /// which later finds it present and skips creation.
        /// </summary>
        protected eDriveSetupSheet(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {

            // Still the empty initial value here, because the control that supplies the user name
            // is created further down.
            string userName = UserName;

            ProgressNotifier.Notify("LoadVwb",
            new ProgressNotifierEventArgs(0, string.Format(Tools.GetInvariantResourceString(Properties.Resources.ResourceManager, "IDS_LOAD_SHEET"), userName),
            string.Format(Properties.Resources.IDS_LOAD_SHEET, userName),
            "Sheet",
            EntryType.Sheet));

            _eDriveApplicationMode = (eDriveApplicationMode)(Perception.Tools.GetValue<Int32>(info, "eDriveApplicationMode", (int)_eDriveApplicationMode));
           _eDriveApplicationMode = eDriveApplicationMode.PowerWizardMode;
         InitSheet(_eDriveApplicationMode);
            CreateApplicationUserControl(_eDriveApplicationMode);
            // No null test is needed, because PowerWizardMode always makes
            // CreateApplicationUserControl build the control.
            _eDriveSetupControl.Deserialize(info, context);

            ProgressNotifier.Notify("LoadVwb",
            new ProgressNotifierEventArgs(100, string.Format(Tools.GetInvariantResourceString(Properties.Resources.ResourceManager, "IDS_LOAD_SHEET_END"), userName),
            string.Format(Properties.Resources.IDS_LOAD_SHEET_END, userName),
            "Sheet",
            EntryType.Sheet));
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            // Stored under the same key the deserialization constructor reads; the control then
            // adds its own entries.
            info.AddValue("eDriveApplicationMode", (Int32)_eDriveApplicationMode, typeof(Int32));
            _eDriveSetupControl?.Serialize(info, context, SerializationLocation);
        }

        void IDeserializationCallback.OnDeserialization(Object sender)
        {
           (_eDriveSetupControl as IDeserializationCallback)?.OnDeserialization(sender);
        }

        #endregion
        #region IApplicationSheet Members

        /// <summary>
        /// The one-time setup runs only after the sheet has been added and while FirstTimeStarted
        /// is true. Clearing and saving the flag makes later additions skip it. The method always
        /// returns true.
        /// </summary>
        bool IApplicationSheet.PerformAction(ActionState state, Perception.Sheets.Action action, params object[] args)
        {
            if (state == ActionState.After && action == Perception.Sheets.Action.AddingToSheet && Settings.Default.FirstTimeStarted)
            {
                _eDriveSetupControl?.SetDefaultStorageLocation();

                ConfigureSheetsBehaviourSheets();
                Settings.Default.FirstTimeStarted = false;
                Settings.Default.Save();
            }

            return true;
        }

        #endregion

        #region IStartClient Members

        /// <summary>
        /// With no control the result is Continue with empty details; otherwise the control
        /// decides.
        /// </summary>
        StartCondition IStartClient.PreStart(IWin32Window WindowHandle, out string StartConditionDetails)
        {
          StartConditionDetails = string.Empty;

         if (_eDriveSetupControl == null)
         {
            return StartCondition.Continue;
         }

         return _eDriveSetupControl.PreStart(WindowHandle, out StartConditionDetails);
        }

        public string StatusDescription
        {
            get { return Properties.Resources.IDS_EDRIVE_CHECKING_START_CONDITION; }
        }

        #endregion
        #region IeDriveSetupSheet Members

        void IeDriveSetupSheet.FireOnRebuildDynamicMenuRequested()
        {
            OnRebuildDynamicMenuRequested(EventArgs.Empty);
        }

        void IeDriveSetupSheet.FireOnToolItemsUpdated()
        {
            OnToolItemsUpdated(EventArgs.Empty);
        }

        /// <summary>
        /// Power Wizard is offered unless restrictions are HideDesigntime. Cancel leaves settings
        /// and control unchanged. On OK the template is saved before the rebuild, because
        /// CreatePowerWizardSetupUserControl reads it back from Settings.
        /// </summary>
        void IeDriveSetupSheet.PerformApplicationModeSelection()
        {
            bool allowPowerWizard = Restrictions != RestrictionsType.HideDesigntime;
            PWTemplateType templateType = (PWTemplateType)Settings.Default.TemplateType;
            using (ApplicationModeForm applicationModeForm = new ApplicationModeForm(allowPowerWizard, templateType))
            {
                if (applicationModeForm.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }

                templateType = applicationModeForm.GetTemplateType();
            }

            // Save selection for next time
            Settings.Default.TemplateType = (int)templateType;
            Settings.Default.Save();

            _eDriveApplicationMode = eDriveApplicationMode.PowerWizardMode;
            CreateApplicationUserControl(_eDriveApplicationMode);
        }

        /// <summary>
        /// Null when no control exists or when the control is not a PowerWizardUserControl.
        /// </summary>
        IPWSetup IeDriveSetupSheet.PowerWizardSetup
        {
            get
            {
                PowerWizardUserControl pwUC = _eDriveSetupControl as PowerWizardUserControl;

                if (pwUC == null)
                {
                    return (null);
                }
                else
                {
                    return (pwUC.PowerWizardSetup);
                }
            }
        }

        #endregion

        #region IeDriveSetup Members

        /// <summary>
        /// The out lists start empty so callers get valid lists with a False result; when the call
        /// is forwarded, the control's lists replace them. The other getters below follow the same
        /// pattern.
        /// </summary>
        eDriveCallBackResult IeDriveSetup.GetValues(out List<eDriveKeys> keys, out List<object> values)
        {
            keys = new List<eDriveKeys>();
            values = new List<object>();
            IeDriveSetup callback = _eDriveSetupControl as IeDriveSetup;

            if (callback == null)
            {
                return eDriveCallBackResult.False;
            }

           return callback.GetValues(out keys, out values);
        }

      eDriveCallBackResult IeDriveSetup.GetConfiguration(out List<eDriveConfigKey> keys, out List<double> values)
        {
         keys = new List<eDriveConfigKey>();
         values = new List<double>();
         IeDriveSetup callback = _eDriveSetupControl as IeDriveSetup;

         if (callback == null)
         {
            return eDriveCallBackResult.False;
         }

         return callback.GetConfiguration(out keys, out values);
      }

      /// <summary>
      /// Without a control the keys and values are not applied anywhere and False is returned.
      /// </summary>
      eDriveCallBackResult IeDriveSetup.SetConfiguration(List<eDriveConfigKey> keys, List<double> values)
        {
         IeDriveSetup callback = _eDriveSetupControl as IeDriveSetup;

         if (callback == null)
         {
            return eDriveCallBackResult.False;
         }

         return callback.SetConfiguration(keys, values);
      }

      eDriveCallBackResult IeDriveSetup.GetConfigurationStrings(out List<eDriveConfigStringKey> keys, out List<string> values)
        {
         keys = new List<eDriveConfigStringKey>();
         values = new List<string>();

         IeDriveSetup callback = _eDriveSetupControl as IeDriveSetup;

         if (callback == null)
         {
            return eDriveCallBackResult.False;
         }

         return callback.GetConfigurationStrings(out keys, out values);
      }

      eDriveCallBackResult IeDriveSetup.SetConfigurationStrings(List<eDriveConfigStringKey> keys, List<string> values)
        {
         IeDriveSetup callback = _eDriveSetupControl as IeDriveSetup;

         if (callback == null)
         {
            return eDriveCallBackResult.False;
         }

         return callback.SetConfigurationStrings(keys, values);
      }

      eDriveCallBackResult IeDriveSetup.GetComment(out string comment)
        {
            comment = string.Empty;
            IeDriveSetup callback = _eDriveSetupControl as IeDriveSetup;

            if (callback == null)
            {
                return eDriveCallBackResult.False;
            }

            return callback.GetComment(out comment);
        }

      eDriveCallBackResult IeDriveSetup.SetComment(string comment)
        {
            IeDriveSetup callback = _eDriveSetupControl as IeDriveSetup;

            if (callback == null)
            {
                return eDriveCallBackResult.False;
            }

            return callback.SetComment(comment);
        }

      /// <summary>
      /// With no control, value is handed back unchanged along with False.
      /// </summary>
      eDriveCallBackResult IeDriveSetup.PerformAction(eDriveActions action, ref object value)
        {
            IeDriveSetup callback = _eDriveSetupControl as IeDriveSetup;

            if (callback == null)
            {
                return eDriveCallBackResult.False;
            }

            return callback.PerformAction(action, ref value);
        }

      eDriveCallBackResult IeDriveSetup.GetCreatorValues(out List<string> keys, out List<double> values)
        {
         keys = new List<string>();
         values = new List<double>();
         IeDriveSetup callback = _eDriveSetupControl as IeDriveSetup;

         if (callback == null)
         {
            return eDriveCallBackResult.False;
         }

         return callback.GetCreatorValues(out keys, out values);
      }

      eDriveCallBackResult IeDriveSetup.GetCreatorConfigurationStrings(out List<string> keys, out List<string> values)
        {
         keys = new List<string>();
         values = new List<string>();
         IeDriveSetup callback = _eDriveSetupControl as IeDriveSetup;

         if (callback == null)
         {
            return eDriveCallBackResult.False;
         }

         return callback.GetCreatorConfigurationStrings(out keys, out values);
      }

      eDriveCallBackResult IeDriveSetup.SetCreatorConfigurationStrings(List<string> keys, List<string> values)
        {
         IeDriveSetup callback = _eDriveSetupControl as IeDriveSetup;

         if (callback == null)
         {
            return eDriveCallBackResult.False;
         }

         return callback.SetCreatorConfigurationStrings(keys, values);
      }

      #endregion
        /// <summary>
        /// RegisterExternalObjectManager
        /// </summary>
        private void RegisterExternalObjectManager()
        {
            // Installs the shared eDriveObjectManager instance on the program; Initialize calls
            // this only when the security check passes.
            IProgram iprogram = IProgram;
            if (iprogram != null)
            {
                iprogram.ExternalObjectManager = Perception.Sheets.eDrive.eDriveObjectManager.Instance;
            }
        }
        /// <summary>
        /// UnregisterExternalObjectManager
        /// </summary>
        private void UnregisterExternalObjectManager()
        {
            IProgram iprogram = IProgram;
            // Cleared only if the program still holds the eDrive instance, so a manager set by
            // other code is left in place.
            if (iprogram != null && iprogram.ExternalObjectManager == Perception.Sheets.eDrive.eDriveObjectManager.Instance)
            {
                iprogram.ExternalObjectManager = (IPerceptionObjectManager)null;
            }
        }

        /// <summary>
        /// base.Dispose raises Disposed, so OnDisposed's control teardown runs after the steps
        /// here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                StartManager.Instance.UnregisterClient(this);
                this.UnregisterExternalObjectManager();
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-style setup that applies the resources stored under "$this" to the sheet.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(eDriveSetupSheet));
            SuspendLayout();
            AutoScaleMode = AutoScaleMode.None;
            Name = "eDriveSetupSheet";
            resources.ApplyResources(this, "$this");
            ResumeLayout(false);
        }
   }
}
