/*
 * A WinForms user control that lets the user pick which cycle-providing measurement point a cycle
 * provider link is attached to. The constructor stores each collaborator through a setter that
 * detaches event handlers from the old object and attaches them to the new one. It then fills the
 * combo, selects the current link and sets the label, error icon and enabled state.
 * Property-change events from those objects refresh the matching parts of the UI, and every UI
 * method runs its work inside InvokeOnUI. A committed combo choice writes the selected point back
 * to the link's Link property, and the Disposed handler sets every reference to null so all
 * subscriptions are removed.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Perception.Common.ExtensionMethods;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Properties;

namespace Perception.PowerWizard
{
    public class LinkedCycleDetector : UserControl
    {
        /// <summary>
        /// The link being edited; the combo's committed choice is written to its Link property, and
        /// its Link and Valid changes drive the label and error icon.
        /// </summary>
        private IPWCycleProviderLink _cycleProviderLink;
        /// <summary>
        /// Tracks _cycleProviderLink.Link so that point's Enabled, Valid and CycleProvider changes
        /// can be observed; it is re-read whenever the link's Link or the point's CycleProvider
        /// changes.
        /// </summary>
        private IPWMeasurementPoint _linkedMeasurementPoint;
        private IPWCycleProviderManager _cycleProviderManager;
        private IPWHardwareManager _powerWizardHardwareManager;
        private IPWSetup _powerWizardSetup;
        /// <summary>
        /// The measurement point that owns this setting; only its Enabled state decides whether a
        /// missing or invalid link is flagged with an error.
        /// </summary>
        private IPWMeasurementPoint _measurementPoint;
        private IContainer components;
        private ToolTip toolTip;
        private ComboBox cmbLink;
        private Label lblLinkDesc;
        private Panel pnlLink;
        private Perception.Controls.Extended_Controls.TransparentLinedLabel tllLinkedCycleDetector;
        private ErrorProvider errorProvider;

        /// <summary>
        /// Order matters: the fields must all be assigned before SetupUI, because
        /// SetErrorProvidersUI reads _measurementPoint. The combo handler is attached last, after
        /// the combo has been filled and its selection set.
        /// </summary>
        public LinkedCycleDetector(IPWCycleProviderLink cycleProviderLink, IPWSetup powerWizardSetup, IPWMeasurementPoint measurementPoint)
        {
            InitializeComponent();
            // Allows a transparent background and double-buffered painting; ResizeRedraw is
            // switched off so resizing does not force a full repaint.
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.ResizeRedraw, false);
            InitUI();
            SetPowerWizardSetup(powerWizardSetup);
            // A null setup passes null here and below, which the hook methods ignore because a
            // type test on null is false.
            SetCycleProviderManager(powerWizardSetup?.CycleDetectorManager);
            SetCycleProviderLink(cycleProviderLink);
            SetLinkedMeasurementPoint(cycleProviderLink?.Link);
            SetPowerWizardHardwareManager(powerWizardSetup?.PowerWizardHardwareManager);
            SetMeasurementPoint(measurementPoint);
            SetupUI(_cycleProviderLink, _powerWizardSetup?.Diagram, _powerWizardHardwareManager);
            Disposed += OnDisposed;
            HookUIControls();
        }

        /// <summary>
        /// Passing null to each setter runs the unhook step on the current object and then a hook
        /// step on null, which does nothing, so every subscription made by this control is removed.
        /// </summary>
        private void OnDisposed(object sender, EventArgs e)
        {
            UnHookUIControls();
            SetMeasurementPoint(null);
            SetLinkedMeasurementPoint(null);
            SetCycleProviderLink(null);
            SetCycleProviderManager(null);
            SetPowerWizardHardwareManager(null);
            SetPowerWizardSetup(null);
        }

        private void SetPowerWizardSetup(IPWSetup powerWizardSetup)
        {
            _powerWizardSetup = powerWizardSetup;
        }

        /// <summary>
        /// Each setter unhooks the old value before assigning and hooks the new one. Passing the
        /// object already held removes and re-adds the same handlers, so subscriptions never double
        /// up.
        /// </summary>
        private void SetCycleProviderLink(IPWCycleProviderLink cycleProviderLink)
        {
            UnhookCycleDetector(_cycleProviderLink);
            _cycleProviderLink = cycleProviderLink;
            HookCycleDetector(_cycleProviderLink);
        }

        private void SetLinkedMeasurementPoint(IPWMeasurementPoint measurementPoint)
        {
            UnhookLinkedMeasurementPoint(_linkedMeasurementPoint);
            _linkedMeasurementPoint = measurementPoint;
            HookLinkedMeasurementPoint(_linkedMeasurementPoint);
        }

        private void SetMeasurementPoint(IPWMeasurementPoint measurementPoint)
        {
            UnhookMeasurementPoint(_measurementPoint);
            _measurementPoint = measurementPoint;
            HookMeasurementPoint(_measurementPoint);
        }

        private void SetCycleProviderManager(IPWCycleProviderManager cycleProviderManager)
        {
            UnhookCycleProviderManager(_cycleProviderManager);
            _cycleProviderManager = cycleProviderManager;
            HookCycleProviderManager(_cycleProviderManager);
        }

        private void SetPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            UnhookPowerWizardHardwareManager(_powerWizardHardwareManager);
            _powerWizardHardwareManager = powerWizardHardwareManager;
            HookPowerWizardHardwareManager(_powerWizardHardwareManager);
        }

        /// <summary>
        /// The selection must be set after the fill because SetSelectedCycleProviderComboUI
        /// searches the items that FillCycleProviderComboUI has just added.
        /// </summary>
        private void SetupUI(IPWCycleProviderLink cycleProviderLink, IPWDiagram diagram, IPWHardwareManager powerWizardHardwareManager)
        {
            this.InvokeOnUI(() =>
            {
                FillCycleProviderComboUI(diagram, cycleProviderLink);
                SetSelectedCycleProviderComboUI(cycleProviderLink?.Link);
                SetCycleProviderUI(cycleProviderLink?.Link);
                SetErrorProvidersUI(cycleProviderLink, _measurementPoint);
                SetEnabledUI(cycleProviderLink, powerWizardHardwareManager);
            });
        }

        private void InitUI()
        {
            this.InvokeOnUI(() =>
            {
                errorProvider.SetIconAlignment(cmbLink, ErrorIconAlignment.MiddleRight);
                // A negative padding of two scroll-bar widths pulls the error icon back over the
                // combo's right side instead of placing it beyond the control.
                errorProvider.SetIconPadding(cmbLink, -(2 * SystemInformation.VerticalScrollBarWidth));
                // The label and panel stay hidden until SetCycleProviderUI finds a link with a
                // non-null Link.
                tllLinkedCycleDetector.Visible = false;
                pnlLink.Visible = false;
                toolTip.SetToolTip(lblLinkDesc, Resources.IDS_TOOLTIP_CYCLEDETECTOR_LINK);
                toolTip.SetToolTip(cmbLink, Resources.IDS_TOOLTIP_CYCLEDETECTOR_LINK);
            });
        }

        /// <summary>
        /// Callers pass the link's current Link as measurementPoint. The label is visible only when
        /// both _cycleProviderLink and its Link are non-null.
        /// </summary>
        private void SetCycleProviderUI(IPWMeasurementPoint measurementPoint)
        {
            this.InvokeOnUI(() =>
            {
                tllLinkedCycleDetector.Visible = _cycleProviderLink != null
                                                 && _cycleProviderLink.Link != null;
                if (tllLinkedCycleDetector.Visible)
                {
                    // The legacy name is used when it is present and the point is not DAQ;
                    // otherwise the MeasurementPointName is remapped as a cycle detector. For
                    // example, a non-DAQ point whose LegacyMPName is "A" shows "A", while a DAQ
                    // point with the same name shows the remapped MeasurementPointName. IsDAQ is
                    // only read once LegacyMPName is known to be non-null.
                    tllLinkedCycleDetector.Text = _cycleProviderLink != null
                                                  && _cycleProviderLink.Link != null
                                                  && _cycleProviderLink.Link.LegacyMPName != null && !measurementPoint.IsDAQ
                                                      ? _cycleProviderLink.Link.LegacyMPName
                                                      : (PWLegacyMPNameHelper.LegacyRemap(PWLegacyMPNameHelper.LegacyTypeMap.Cycle_Detector, PWLegacyMPNameHelper.LegacyTypeMap.Cycle_Detector, _cycleProviderLink?.Link?.MeasurementPointName));  
                    pnlLink.Visible = true;
                }
            });
        }

        /// <summary>
        /// Rebuilds the choice list. The first item wraps null and stands for "no link". It is
        /// followed by the point on each block input, then each output, whose CycleProvider is a
        /// cycle detector, event or interval. Nothing removes duplicates, so a point reached
        /// through several ports is added once per port.
        /// </summary>
        private void FillCycleProviderComboUI(IPWDiagram diagram, IPWCycleProviderLink excludedCycleProviderLink)
        {   
            this.InvokeOnUI(() =>
                                                  {
                                                      // The old items are disposed and cleared first, so
                                                      // repeated refills do not pile up entries.
                                                      ComboBoxHelper.DisposeAndClearItems(cmbLink);
                                                      cmbLink.Items.Add(new ComboBoxMeasurementPointFormatter(null));
                                                      if (diagram?.Blocks != null)
                                                      {
                                                          foreach (var block in diagram?.Blocks)
                                                          {
                                                              foreach (var input in block?.Inputs)
                                                              {
                                                                  var mp = input?.MeasurementPoint;
                                                                  var mpOut = mp?.CycleProvider;
                                                                  // Points whose CycleProvider is the very link being
                                                                  // edited are left out, along with ports that have no
                                                                  // measurement point.
                                                                  if (mp != null && mpOut != excludedCycleProviderLink)
                                                                      if (mpOut is IPWCycleDetector || mpOut is IPWCycleEvent || mpOut is IPWCycleInterval)
                                                                      {
                                                                          cmbLink.Items.Add(new ComboBoxMeasurementPointFormatter(mp));
                                                                      }
                                                              }

                                                              foreach (var output in block?.Outputs)
                                                              {
                                                                  var mp = output?.MeasurementPoint;
                                                                  var mpOut = mp?.CycleProvider;
                                                                  if (mp != null && mpOut != excludedCycleProviderLink)
                                                                      if (mpOut is IPWCycleDetector || mpOut is IPWCycleEvent || mpOut is IPWCycleInterval)
                                                                      {
                                                                          cmbLink.Items.Add(new ComboBoxMeasurementPointFormatter(mp));
                                                                      }
                                                              }
                                                          }
                                                      }
                                                  });
        }

        /// <summary>
        /// Matches on Value by reference. A null point matches the leading "no link" item, so that
        /// item is selected. A point that is not in the list clears the selection instead of
        /// keeping a stale one.
        /// </summary>
        private void SetSelectedCycleProviderComboUI(IPWMeasurementPoint measurementPoint)
        {
            this.InvokeOnUI(() =>
            {
                if (cmbLink != null)
                {
                    foreach (var o in cmbLink.Items)
                    {
                        var v = o as ComboBoxMeasurementPointFormatter;
                        if (v != null && v.Value == measurementPoint)
                        {
                            cmbLink.SelectedItem = o;
                            return;
                        }
                    }

                    cmbLink.SelectedItem = null;
                }
            });
        }

        /// <summary>
        /// An error is shown only while the owning point is enabled; a null or disabled point
        /// leaves error empty, and an empty string removes the icon.
        /// </summary>
        private void SetErrorProvidersUI(IPWCycleProviderLink cycleProviderLink, IPWMeasurementPoint measurementPoint)
        {
            this.InvokeOnUI(() =>
            {
                var error = string.Empty;
                if (measurementPoint?.Enabled ?? false)
                {
                    // A missing link and a link with no Link both report the same "no linked cycle
                    // detector" message.
                    if (cycleProviderLink == null)
                    {
                        error = Resources.IDS_ERROR_NO_LINKED_CYCLE_DETECTOR;
                    }
                    else if (cycleProviderLink.Link == null)
                    {
                        error = Resources.IDS_ERROR_NO_LINKED_CYCLE_DETECTOR;
                    }
                    else if (!cycleProviderLink.Valid)
                    {
                        // The valid-link message takes the newline as its format argument, so the
                        // text can span two lines.
                        error = string.Format(Resources.IDS_ERROR_NO_VALID_LINKED_CYCLE_DETECTOR, Environment.NewLine);
                    }
                }

                errorProvider.SetError(cmbLink, error);
            });
        }

        private void SetEnabledUI(IPWCycleProviderLink cycleProviderLink, IPWHardwareManager powerWizardHardwareManager)
        {
            this.InvokeOnUI(() =>
            {
                // The choice is editable only while acquisition is Idle. A missing link
                // or missing hardware manager keeps the controls disabled.
                var enabled = cycleProviderLink != null && powerWizardHardwareManager?.AcquisitionState == PWAcquisitionState.Idle;
                lblLinkDesc.Enabled = enabled;
                cmbLink.Enabled = enabled;
            });
        }

        /**************************************************************************
          Hook and unhook events...
        **************************************************************************/
        private void HookCycleDetector(IPWCycleProviderLink cycleProviderLink)
        {
            // Only the interfaces the object actually implements are subscribed, and a null object
            // matches neither test. Each unhook method mirrors its hook method exactly.
            if (cycleProviderLink is INotifyPropertyChanged notifyPropertyChanged)
            {
                notifyPropertyChanged.PropertyChanged += OnCycleProviderLinkPropertyChanged;
            }
            if (cycleProviderLink is IPWDisposing disposing)
            {
                disposing.Disposing += OnCycleProviderLinkDisposing;
            }
        }

        private void UnhookCycleDetector(IPWCycleProviderLink cycleProviderLink)
        {
            if (cycleProviderLink is INotifyPropertyChanged notifyPropertyChanged)
            {
                notifyPropertyChanged.PropertyChanged -= OnCycleProviderLinkPropertyChanged;
            }
            if (cycleProviderLink is IPWDisposing disposing)
            {
                disposing.Disposing -= OnCycleProviderLinkDisposing;
            }   
        }

        /// <summary>
        /// The manager is only watched for changes to its list of existing providers.
        /// </summary>
        private void HookCycleProviderManager(IPWCycleProviderManager cycleProviderManager)
        {
            if (cycleProviderManager is INotifyPropertyChanged inpc)
            {
                inpc.PropertyChanged += OnCycleProviderManagerPropertyChanged;
            }
        }

        private void UnhookCycleProviderManager(IPWCycleProviderManager cycleProviderManager)
        {
            if (cycleProviderManager is INotifyPropertyChanged inpc)
            {
                inpc.PropertyChanged -= OnCycleProviderManagerPropertyChanged;
            }
        }

        private void HookLinkedMeasurementPoint(IPWMeasurementPoint measurementPoint)
        {
            if (measurementPoint is INotifyPropertyChanged notifyPropertyChanged)
            {
                notifyPropertyChanged.PropertyChanged += OnLinkedMeasurementPointPropertyChanged;
            }
        }

        private void UnhookLinkedMeasurementPoint(IPWMeasurementPoint measurementPoint)
        {
            if (measurementPoint is INotifyPropertyChanged notifyPropertyChanged)
            {
                notifyPropertyChanged.PropertyChanged -= OnLinkedMeasurementPointPropertyChanged;
            }
        }

        private void HookPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            if (powerWizardHardwareManager is INotifyPropertyChanged notifyPropertyChanged)
            {
                notifyPropertyChanged.PropertyChanged += OnPowerWizardHardwareManagerPropertyChanged;
            }
            if (powerWizardHardwareManager is IPWDisposing disposing)
            {
                disposing.Disposing += OnPowerWizardHardwareManagerDisposing;
            }
        }

        private void UnhookPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            if (powerWizardHardwareManager is INotifyPropertyChanged notifyPropertyChanged)
            {
                notifyPropertyChanged.PropertyChanged -= OnPowerWizardHardwareManagerPropertyChanged;
            }
            if (powerWizardHardwareManager is IPWDisposing disposing)
            {
                disposing.Disposing -= OnPowerWizardHardwareManagerDisposing;
            }
        }

        private void HookMeasurementPoint(IPWMeasurementPoint measurementPoint)
        {
            if (measurementPoint is INotifyPropertyChanged notifyPropertyChanged)
            {
                notifyPropertyChanged.PropertyChanged += OnMeasurementPointPropertyChanged;
            }
            if (measurementPoint is IPWDisposing disposing)
            {
                disposing.Disposing += OnMeasurementPointDisposing;
            }
        }

        private void UnhookMeasurementPoint(IPWMeasurementPoint measurementPoint)
        {
            if (measurementPoint is INotifyPropertyChanged notifyPropertyChanged)
            {
                notifyPropertyChanged.PropertyChanged -= OnMeasurementPointPropertyChanged;
            }
            if (measurementPoint is IPWDisposing disposing)
            {
                disposing.Disposing -= OnMeasurementPointDisposing;
            }
        }

        /// <summary>
        /// Only user-committed changes are handled, so setting SelectedItem in code does not write
        /// back to the link.
        /// </summary>
        private void HookUIControls()
        {
            cmbLink.SelectionChangeCommitted += cmbLink_SelectionChangeCommitted;
        }

        private void UnHookUIControls()
        {
            cmbLink.SelectionChangeCommitted -= cmbLink_SelectionChangeCommitted;
        }

        /**************************************************************************
          Event processing...
        **************************************************************************/
        private void OnCycleProviderLinkPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // On a Link change the linked point is re-tracked first, so later events come from the
            // new point, and then the label and error icon are refreshed. A Valid change only
            // needs the label and error refresh.
            switch (e.PropertyName)
            {
                case "Link":
                    SetLinkedMeasurementPoint(_cycleProviderLink?.Link);
                    SetCycleProviderUI(_cycleProviderLink?.Link);
                    SetErrorProvidersUI(_cycleProviderLink, _measurementPoint);
                    break;
                case "Valid":
                    SetCycleProviderUI(_cycleProviderLink?.Link);
                    SetErrorProvidersUI(_cycleProviderLink, _measurementPoint);
                    break;
            }
        }

        /// <summary>
        /// Detaches from the sender only; the field keeps its reference, and a later setter call
        /// will unhook it again, which does no harm because removing an absent handler has no
        /// effect.
        /// </summary>
        private void OnCycleProviderLinkDisposing(object sender, EventArgs e)
        {
            UnhookCycleDetector(sender as IPWCycleProviderLink);
        }

        private void OnCycleProviderManagerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Refilling clears the combo, so the current link's selection is restored right
            // afterwards.
            if (e.PropertyName == "ExistingCycleProviders")
            {
                FillCycleProviderComboUI(_powerWizardSetup.Diagram, _cycleProviderLink);
                SetSelectedCycleProviderComboUI(_cycleProviderLink?.Link);
            }
        }

        private void OnLinkedMeasurementPointPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Enabled":
                    SetErrorProvidersUI(_cycleProviderLink, _measurementPoint);
                    break;
                case "Valid":
                    SetErrorProvidersUI(_cycleProviderLink, _measurementPoint);
                    break;
                // A new CycleProvider on the linked point means the link's target may have
                // changed, so the tracked point, label and error icon are all refreshed.
                case "CycleProvider":
                    SetLinkedMeasurementPoint(_cycleProviderLink?.Link);
                    SetCycleProviderUI(_cycleProviderLink?.Link);
                    SetErrorProvidersUI(_cycleProviderLink, _measurementPoint);
                    break;
            }
        }

        /// <summary>
        /// The existing comment covers the only property handled; other property names are ignored.
        /// </summary>
        private void OnPowerWizardHardwareManagerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Acquisition leaving Idle locks the choice; returning to Idle unlocks it.
            if (e.PropertyName == "AcquisitionState")
            {
                SetEnabledUI(_cycleProviderLink, _powerWizardHardwareManager);
            }
        }

        private void OnPowerWizardHardwareManagerDisposing(object sender, EventArgs e)
        {
            UnhookPowerWizardHardwareManager(sender as IPWHardwareManager);
        }

        private void OnMeasurementPointPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Enabling or disabling the owning point turns the missing-link error on or off.
            if (e.PropertyName == "Enabled")
            {
                SetErrorProvidersUI(_cycleProviderLink, _measurementPoint);
            }
        }

        private void OnMeasurementPointDisposing(object sender, EventArgs e)
        {
            UnhookMeasurementPoint(sender as IPWMeasurementPoint);
        }

        /// <summary>
        /// Selecting the leading "no link" item writes null to Link. If the link then raises a
        /// "Link" change, OnCycleProviderLinkPropertyChanged updates the label and error icon.
        /// </summary>
        private void cmbLink_SelectionChangeCommitted(object sender, EventArgs e)
        {
            var cycleProviderLink = _cycleProviderLink;
            if (cycleProviderLink == null)
            {
                return;
            }
            // Nothing is written when no item is selected or the item is not a measurement-point
            // formatter.
            if (!(cmbLink.SelectedItem is ComboBoxMeasurementPointFormatter formatter))
            {
                return;
            }

            cycleProviderLink.Link = formatter.Value;
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components owns the tooltip and error provider. base.Dispose then raises Disposed,
            // which runs OnDisposed and removes all the event subscriptions.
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
        /// The tooltip and error provider are created inside components so they are disposed with
        /// it. Layout, text and position come from the localized resources applied to each control
        /// and to the control itself.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LinkedCycleDetector));
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.cmbLink = new System.Windows.Forms.ComboBox();
            this.lblLinkDesc = new System.Windows.Forms.Label();
            this.pnlLink = new System.Windows.Forms.Panel();
            this.tllLinkedCycleDetector = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // cmbLink
            // 
            resources.ApplyResources(this.cmbLink, "cmbLink");
            this.cmbLink.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbLink.FormattingEnabled = true;
            this.cmbLink.Name = "cmbLink";
            // 
            // lblLinkDesc
            // 
            resources.ApplyResources(this.lblLinkDesc, "lblLinkDesc");
            this.lblLinkDesc.BackColor = System.Drawing.Color.Transparent;
            this.lblLinkDesc.Name = "lblLinkDesc";
            // 
            // pnlLink
            // 
            resources.ApplyResources(this.pnlLink, "pnlLink");
            this.pnlLink.Name = "pnlLink";
            // 
            // tllLinkedCycleDetector
            // 
            resources.ApplyResources(this.tllLinkedCycleDetector, "tllLinkedCycleDetector");
            this.tllLinkedCycleDetector.ForeColor = System.Drawing.Color.Black;
            this.tllLinkedCycleDetector.Name = "tllLinkedCycleDetector";
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // LinkedCycleDetector
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.tllLinkedCycleDetector);
            this.Controls.Add(this.pnlLink);
            this.Controls.Add(this.cmbLink);
            this.Controls.Add(this.lblLinkDesc);
            this.Name = "LinkedCycleDetector";
            resources.ApplyResources(this, "$this");
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
