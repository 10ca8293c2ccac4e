/*
 * Wraps a spectral display under a header label as a sheet component. SetupControl registers this
 * control as a viewer consumer with a data slicer, subscribes to a frozen-state source whose
 * property changes freeze or defrost the display, links the display to another display, and puts
 * an identifier into the caption; the control is enabled only when a slicer is supplied. Start and
 * stop notifications from the slicer go to the inner display, while data-available notifications
 * are ignored. Mouse, drag/drop and maximize/restore events from the header are raised again with
 * this control as sender, and disposal removes both subscriptions.
 */
using Perception.Controls.Engine;
using System;
using System.Windows.Forms;
using Perception.DataSrc.Core;
using Perception.PowerWizard.Interfaces;
using Perception.SpectralDisplay.Data;
using Perception.PowerWizard.Properties;
using Perception.Components;
using System.Runtime.Serialization;
using Perception.Interfaces.Components;
using Perception.Common.ExtensionMethods;
using Perception.Core.Property;

namespace Perception.PowerWizard
{
    public partial class PowerWizardSpectralDisplayControl : UserControl, IPWDataConsumer, ISheetComponent, ISerializable, ISheetComponentMaximize
    {
        #region Private Fields
        /// <summary>
        /// Changed only through SetDataSlicer, so each registration with a slicer is paired with an
        /// unregistration.
        /// </summary>
        private IPWDataSlicer _dataSlicer;
        private IPWFrozen _powerWizardFrozen;
        private string _identifier = string.Empty;
        #endregion

        #region Construction / Destruction
        public PowerWizardSpectralDisplayControl()
        {
            InitializeComponent();
            // Double buffering and painting inside WM_PAINT cut flicker; ResizeRedraw is then
            // turned off, so a resize does not invalidate the whole control.
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint
                     | ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.ResizeRedraw, false);
            InitUI();
            // No slicer exists yet, so the null-conditional calls in SetDataSlicer skip both
            // unregistering and registering.
            SetDataSlicer(null);
            Disposed += OnDisposed;
            HookUIControls();
        }

        /// <summary>
        /// Drops the frozen-source subscription and the slicer registration, so neither keeps this
        /// disposed control as a handler or consumer.
        /// </summary>
        void OnDisposed(object sender, EventArgs e)
        {
            UnHookUIControls();
            SetPowerWizardFrozen(null);
            SetDataSlicer(null);
        }
        #endregion

        #region Internal Interface
        /// <summary>
        /// The slicer is set first because SetupUI enables the control from _dataSlicer, so passing
        /// null leaves the control disabled. A repeat call swaps subscriptions, since each setter
        /// releases the previous object.
        /// </summary>
        internal void SetupControl(IPWDataSlicer dataSlicer, PowerWizardDisplayControl linkedDisplay, string identifier,
            IPWFrozen powerWizardFrozen)
        {
            SetDataSlicer(dataSlicer);
            SetPowerWizardFrozen(powerWizardFrozen);
            powerWizardFFTDisplay?.SetLinkedDisplay(linkedDisplay);                        
            SetIdentifier(identifier);
            SetupUI(_dataSlicer);
        }

        internal void UpdateIdentifier(string identifier)
        {
            SetIdentifier(identifier);
        }

        internal void SetLiveAllowed(bool liveAllowed)
        {
            powerWizardFFTDisplay?.SetLiveAllowed(liveAllowed);
        }
        #endregion

        #region Private Implementation
        /// <summary>
        /// The old slicer is unregistered before it is replaced. Passing the same slicer again
        /// unregisters it and then registers it again.
        /// </summary>
        void SetDataSlicer(IPWDataSlicer dataSlicer)
        {
            _dataSlicer?.UnregisterConsumer(this);
            _dataSlicer = dataSlicer;
            _dataSlicer?.RegisterConsumer(this);
        }

        private void SetPowerWizardFrozen(IPWFrozen powerWizardFrozen)
        {
            // The as-cast gives null when the source does not implement INotifyPropertyChanged.
            PropertyChanged.UnhookPropertyChanged
                (_powerWizardFrozen as System.ComponentModel.INotifyPropertyChanged, this.OnFrozenPropertiesChanged);
            _powerWizardFrozen = powerWizardFrozen;
            PropertyChanged.HookPropertyChanged
                (_powerWizardFrozen as System.ComponentModel.INotifyPropertyChanged, this.OnFrozenPropertiesChanged);
        }

        private void SetIdentifier(string identifier)
        {
            _identifier = identifier;
            SetIdentifierUI(identifier);
        }

        /// <summary>
        /// A null identifier selects the empty caption. Any other value, including an empty string,
        /// is put into the formatted caption resource, so "A" fills the format placeholder.
        /// </summary>
        private void SetIdentifierUI(string identifier)
        {
            this.InvokeOnUI(() =>
            {
                var text = Resources.IDS_POWERWIZARDSPECTRALDISPLAY_CAPTION_EMPTY;

                if (identifier != null)
                {
                    text = string.Format(Resources.IDS_POWERWIZARDSPECTRALDISPLAY_CAPTION, identifier);
                }

                lblHeader.Text = text;
            });
        }

        private void SetupUI(IPWDataSlicer dataSlicer)
        {
            this.InvokeOnUI(() =>
            {
                // True only when a slicer was given to SetupControl.
                Enabled = !object.ReferenceEquals(dataSlicer, null);
            });
        }

        private void InitUI()
        {
            this.InvokeOnUI(() =>
            {
            });
        }

        private void HookUIControls()
        {
        }
        private void UnHookUIControls()
        {
        }

        /// <summary>
        /// Every property change checks the state again, not only a change to Frozen. With no
        /// frozen source, the display is always defrosted.
        /// </summary>
        void OnFrozenPropertiesChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (null != _powerWizardFrozen && _powerWizardFrozen.Frozen)
            {
                this.powerWizardFFTDisplay.Freeze();
            }
            else
            {
                this.powerWizardFFTDisplay.Defrost();
            }
        }

        #endregion

        /// <summary>
        /// Slice notifications are accepted and discarded, so the inner display gets no data
        /// through this control.
        /// </summary>
        void IPWDataConsumer.DataAvailable(double start, double end, PWDataSliceReason reason, string firstMissingDataProvider)
        {
        }

        void IPWDataConsumer.Started()
        {
            powerWizardFFTDisplay?.Started();
        }

        void IPWDataConsumer.Stopped()
        {
            powerWizardFFTDisplay?.Stopped();
        }

        PWConsumerType IPWDataConsumer.ConsumerType
        {
            // Reports this control to the slicer as a viewer consumer.
            get { return PWConsumerType.Viewer; }
        }

        /// <summary>
        /// The add and remove accessors drop the handlers, so subscribers to these events are never
        /// called.
        /// </summary>
        event EventHandler ISheetComponent.UserNameChanged { add { } remove { } }
        event EventHandler ISheetComponent.DeleteRequested { add { } remove { } }
        event EventHandler ISheetComponent.ToolItemsUpdated { add { } remove { } }
        event EventHandler ISheetComponent.RebuildDynamicMenuRequested { add { } remove { } }
        /// <summary>
        /// Subscribers are attached to the control's own Enter event, so focus entry raises this
        /// event with this control as sender.
        /// </summary>
        event EventHandler ISheetComponent.Enter { add { this.Enter += value; } remove { this.Enter -= value; } }

        /// <summary>
        /// Plain stored values; setting them has no effect on the display or the header.
        /// </summary>
        string ISheetComponent.UserName { get; set; }
        bool ISheetComponent.IsActive { get; set; }
        bool ISheetComponent.ComponentVisible { get; set; }

        ToolStripItem[] ISheetComponent.GetDynamicMenu()
        {
            // Returns null rather than an empty array, so callers get no menu items.
            return null;
        }
        ToolStripItem[] ISheetComponent.GetDynamicToolBar()
        {
            return null;
        }

        void ISheetComponent.PostLoad()
        {
        }
        void ISheetComponent.UpdateDynamicMenuStatus()
        {
        }
        void ISheetComponent.UpdateDynamicToolBarStatus()
        {
        }

        /// <summary>
        /// Writes nothing to the SerializationInfo, so serializing this control stores no state.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
        }

        #region I.Forms.Control Mouse Events

        public event MouseEventHandler ComponentMouseDown;

        protected virtual void OnComponentMouseDown(object sender, MouseEventArgs e)
        {
            ComponentMouseDown?.Invoke(this, e);
        }

        public event MouseEventHandler ComponentMouseMove;

        protected virtual void OnComponentMouseMove(object sender, MouseEventArgs e)
        {
            // Only moves with the left button held are passed on, which matches a drag gesture
            // started from the header.
            if (e.Button == MouseButtons.Left)
            {
                ComponentMouseMove?.Invoke(this, e);
            }
        }
        #endregion

        #region I.Forms.Control Drag/Drop Events

        public event DragEventHandler ComponentDragEnter;

        private void OnComponentDragEnter(object sender, DragEventArgs e)
        {
            // Each drag handler raises the event again with this control as sender and passes on
            // the header's DragEventArgs unchanged, so subscribers can set the drop effect.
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

        #region ISheetComponentMaximize implementation
        public event EventHandler MaximizeRequested;

        private void OnMaximizeRequested(object sender, EventArgs e)
        {
            // The header's event arguments are replaced with EventArgs.Empty, and this control
            // becomes the sender.
            MaximizeRequested?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler RestoreRequested;

        private void OnRestoreRequested(object sender, EventArgs e)
        {
            RestoreRequested?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Both maximize properties read and write the header's button state directly and keep no
        /// copy here.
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

        bool ISheetComponentMaximize.MaximizeVisible
        {
            get
            {
                return lblHeader.ShowMaximizeButton;
            }
            set
            {
                lblHeader.ShowMaximizeButton = value;
            }
        }

        void ISheetComponentMaximize.Maximize()
        {
            // Passes this control as the sender to the header's Maximize method.
            lblHeader?.Maximize(this, EventArgs.Empty);
        }

        void ISheetComponentMaximize.Restore()
        {
            lblHeader?.Restore(this, EventArgs.Empty);
        }
        #endregion

    }
}
