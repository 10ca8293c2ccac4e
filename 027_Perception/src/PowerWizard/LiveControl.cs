/*
 * A WinForms control that shows live views for one selected object at a time: a block, a diagram,
 * an efficiency block or a measurement point. Each Setup…LiveProperties method clears the other
 * selections and swaps the subscriptions for the new object. It then passes the object's data
 * slicer and setup interfaces to the scope display, spectral display and meter child controls.
 * Then it applies pane visibility and splitter positions from the object's live layout setup,
 * which stores each splitter as a percentage of splitContainer1's width. Property-change and
 * disposing events from the selected objects keep the identifiers and setup current. Splitter
 * drags write their positions back to the layout setup, with its handler unhooked during the
 * write.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Perception.Common.ExtensionMethods;
using Perception.Components;
using Perception.Controls;
using Perception.PowerWizard.Interfaces;
using Perception.Win32;

namespace Perception.PowerWizard
{
    internal class LiveControl : UserControl
    {
        private IPWBlock _block;
        private IPWDiagram _diagram;
        private IPWEfficiencyBlock _efficiencyBlock;
        private IPWMeasurementPoint _measurementPoint;
        private IPWMeasurementMethod _measurementMethod;
        private IPWFrozen _powerWizardFrozen;
        private IPWLiveLayoutSetup _powerWizardLiveLayoutSetup;
        private IPWDataProvidersSource _dataProvidersSource;
        /// <summary>
        /// Child pane that last received focus; ComponentEnter uses it to clear the previous pane's
        /// IsActive flag.
        /// </summary>
        private ISheetComponent _previousActiveComponent;
        /// <summary>
        /// True from the first SplitterMoving of a user drag on splitContainer1 until its
        /// SplitterMoved; it makes OnSplitter2Moved ignore the cascaded move of the second
        /// splitter.
        /// </summary>
        private bool _splitter1Moving;
        private IContainer components;
        private ToolTip toolTip;
        private DoubleBufferedCollapsableSplitContainer splitContainer1;
        private PowerWizardDisplayControl display;
        private DoubleBufferedCollapsableSplitContainer splitContainer2;
        private PowerWizardMeterControl meter;
        private PowerWizardSpectralDisplayControl spectralDisplay;
        /// <summary>
        /// Last layout flags applied by SetVisibilityUI. It starts with all three panes set, so a
        /// first layout that also shows all three leaves the collapse state and distances from
        /// InitializeComponent untouched.
        /// </summary>
        private PWLiveLayoutSetupType _liveLayoutSetupType = PWLiveLayoutSetupType.SCOPE | PWLiveLayoutSetupType.SPECTRAL | PWLiveLayoutSetupType.METER;

        public LiveControl()
        {
            InitializeComponent();
            // ResizeRedraw is turned off on the next line, so resizing does not invalidate the
            // whole control; the split containers lay out their own panes.
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.ResizeRedraw, false);
            Disposed += OnDisposed;
            HookSplitContainers();
            // Subscribing Enter on all three children lets ComponentEnter track which pane is
            // active.
            meter.ShowLinkSetting = false;
            meter.Enter += ComponentEnter;
            display.Enter += ComponentEnter;
            spectralDisplay.Enter += ComponentEnter;
        }

        /// <summary>
        /// Reverses every subscription made by the constructor and the Set… methods. It also hands
        /// null setups to the children so they drop their references to the data objects.
        /// </summary>
        private void OnDisposed(object sender, EventArgs e)
        {
            UnhookSplitContainers();
            SetMeasurementPoint(null);
            SetMeasurementMethod(null);
            SetBlock(null);
            SetEfficiencyBlock(null);
            SetDiagram(null);
            // The cast picks the IPWDataSlicer overload; a bare null would be ambiguous between
            // the two SetupControl overloads.
            SetupControl((IPWDataSlicer)null, null, null, null, null, null, null);
            meter.Enter -= ComponentEnter;
            display.Enter -= ComponentEnter;
            spectralDisplay.Enter -= ComponentEnter;
            _previousActiveComponent = null;
        }

        /// <summary>
        /// Clears the other three kinds of selection first, so only the block's handlers stay
        /// attached. The block's slicer, name and setup interfaces then go to the children, and the
        /// control is enabled only if the block is non-null.
        /// </summary>
        internal void SetupBlockLiveProperties(IPWBlock block, IPWFrozen powerWizardFrozen)
        {
            SetMeasurementPoint(null);
            SetMeasurementMethod(null);
            SetEfficiencyBlock(null);
            SetDiagram(null);
            SetBlock(block);
            SetupControl(_block?.DataSlicer, block as IPWDisplaySetup, block as IPWMeterSetup, block as IPWDataProvidersSource, block as IPWLiveLayoutSetup, block?.Name, powerWizardFrozen);
            SetupUI(block);
        }

        /// <summary>
        /// Unlike the other entry points, the diagram is stored and enabled inside the diagram
        /// overload of SetupControl. The diagram overload is also what the diagram itself is passed
        /// to.
        /// </summary>
        internal void SetupDiagramLiveProperties(IPWDiagram diagram, IPWFrozen powerWizardFrozen)
        {
            SetMeasurementPoint(null);
            SetMeasurementMethod(null);
            SetBlock(null);
            SetEfficiencyBlock(null);
            SetupControl(diagram, diagram as IPWDisplaySetup, diagram as IPWMeterSetup, diagram as IPWDataProvidersSource, diagram as IPWLiveLayoutSetup, Properties.Resources.IDS_OBJECT_DIAGRAM, powerWizardFrozen);
        }

        /// <summary>
        /// Stores and hooks the diagram before reading _diagram?.DataSlicer. Passing a null diagram
        /// gives a null slicer and leaves the control disabled.
        /// </summary>
        internal void SetupControl(IPWDiagram diagram, IPWDisplaySetup powerWizardDisplaySetup, IPWMeterSetup powerWizardMeterSetup, IPWDataProvidersSource dataProvidersSource, IPWLiveLayoutSetup powerWizardDisplayMeterSetup, string identifier, IPWFrozen powerWizardFrozen)
        {
            SetDiagram(diagram);
            SetupControl(_diagram?.DataSlicer, powerWizardDisplaySetup, powerWizardMeterSetup, dataProvidersSource, powerWizardDisplayMeterSetup, identifier, powerWizardFrozen);
            SetupUI(_diagram);
        }

        internal void SetupEfficiencyBlockLiveProperties(IPWEfficiencyBlock efficiencyBlock, IPWFrozen powerWizardFrozen)
        {
            SetMeasurementPoint(null);
            SetMeasurementMethod(null);
            SetBlock(null);
            SetDiagram(null);
            SetEfficiencyBlock(efficiencyBlock);
            SetupControl(efficiencyBlock?.DataSlicer, efficiencyBlock as IPWDisplaySetup, efficiencyBlock as IPWMeterSetup, efficiencyBlock as IPWDataProvidersSource, efficiencyBlock as IPWLiveLayoutSetup, efficiencyBlock?.Name, powerWizardFrozen);
            SetupUI(_efficiencyBlock);
        }

        /// <summary>
        /// The data slicer comes from the point's measurement method, not the point itself. Both
        /// the point and its method are hooked so later changes to either can rebuild the children.
        /// </summary>
        internal void SetupMeasurementPointLiveProperties(IPWMeasurementPoint measurementPoint, IPWFrozen powerWizardFrozen)
        {
            SetBlock(null);
            SetEfficiencyBlock(null);
            SetDiagram(null);
            SetMeasurementPoint(measurementPoint);
            SetMeasurementMethod(measurementPoint);
            SetupControl(measurementPoint?.MeasurementMethod?.DataSlicer, measurementPoint as IPWDisplaySetup, measurementPoint as IPWMeterSetup, measurementPoint as IPWDataProvidersSource, measurementPoint as IPWLiveLayoutSetup, measurementPoint?.Identifier, powerWizardFrozen);
            SetupUI(_measurementPoint, _measurementMethod);
        }

        /// <summary>
        /// Order matters: the children are set up before the layout setup is stored. Visibility is
        /// applied before splitter distances, so the stored percentages are requested after the
        /// equal split made by SetVisibilityUI. A null layout setup leaves both panes' layout
        /// unchanged.
        /// </summary>
        internal void SetupControl(IPWDataSlicer dataSlicer, IPWDisplaySetup powerWizardDisplaySetup, IPWMeterSetup powerWizardMeterSetup, IPWDataProvidersSource dataProvidersSource, IPWLiveLayoutSetup powerWizardLiveLayoutSetup, string identifier, IPWFrozen powerWizardFrozen)
        {
            meter?.SetupControl(dataSlicer, powerWizardMeterSetup, dataProvidersSource, identifier, powerWizardFrozen);
            display?.SetupControl(dataSlicer, powerWizardDisplaySetup, dataProvidersSource, identifier, powerWizardFrozen);
            // The spectral display receives the scope display control itself rather than a display
            // setup.
            spectralDisplay?.SetupControl(dataSlicer, display, identifier, powerWizardFrozen);
            SetDataProvidersSource(dataProvidersSource);
            SetPowerWizardLiveLayoutSetup(powerWizardLiveLayoutSetup);
            SetPowerWizardFrozen(powerWizardFrozen);
            SetVisibilityUI(_powerWizardLiveLayoutSetup);
            SetSplitterDistanceUI(_powerWizardLiveLayoutSetup);
        }

        /// <summary>
        /// Pushes a renamed identifier to all three children without rebuilding their data setup.
        /// </summary>
        internal void SetIdentifier(string identifier)
        {
            meter?.UpdateIdentifier(identifier);
            display?.UpdateIdentifier(identifier);
            spectralDisplay?.UpdateIdentifier(identifier);
        }

        /// <summary>
        /// The old value is unhooked before replacement so a previously selected block can no
        /// longer raise handlers here. The same unhook-assign-hook pattern is used by the other
        /// Set… methods.
        /// </summary>
        private void SetBlock(IPWBlock block)
        {
            UnhookBlock(_block);
            _block = block;
            HookBlock(_block);
        }

        /// <summary>
        /// Enabled is set through UIInvokers so the setup methods can be called from a thread other
        /// than the UI thread.
        /// </summary>
        private void SetupUI(IPWBlock block)
        {
            UIInvokers.InvokeOnUI(this, () =>
            {
                Enabled = block != null;
            });
        }

        private void SetDiagram(IPWDiagram diagram)
        {
            UnhookDiagram(_diagram);
            _diagram = diagram;
            HookDiagram(_diagram);
        }

        private void SetupUI(IPWDiagram diagram)
        {
            UIInvokers.InvokeOnUI(this, () =>
            {
                Enabled = diagram != null;
            });
        }

        private void SetEfficiencyBlock(IPWEfficiencyBlock efficiencyBlock)
        {
            UnhookEfficiencyBlock(_efficiencyBlock);
            _efficiencyBlock = efficiencyBlock;
            HookEfficiencyBlock(_efficiencyBlock);
        }

        private void SetupUI(IPWEfficiencyBlock efficiencyBlock)
        {
            UIInvokers.InvokeOnUI(this, () =>
            {
                Enabled = efficiencyBlock != null;
            });
        }

        private void SetMeasurementPoint(IPWMeasurementPoint measurementPoint)
        {
            UnhookMeasurementPoint(_measurementPoint);
            _measurementPoint = measurementPoint;
            HookMeasurementPoint(_measurementPoint);
        }

        /// <summary>
        /// The method is taken from the point at the time of the call. It is called again when the
        /// point reports a MeasurementMethod change.
        /// </summary>
        private void SetMeasurementMethod(IPWMeasurementPoint measurementPoint)
        {
            UnhookMeasurementMethod(_measurementMethod);
            _measurementMethod = measurementPoint?.MeasurementMethod;
            HookMeasurementMethod(_measurementMethod);
        }

        private void SetupUI(IPWMeasurementPoint measurementPoint, IPWMeasurementMethod measurementMethod)
        {
            UIInvokers.InvokeOnUI(this, () =>
            {
                Enabled = measurementPoint != null;
            });
        }

        /// <summary>
        /// Converts stored percentages of splitContainer1's width to pixels. For example, with a
        /// width of 900, Splitter1Distance 30 and Splitter2Distance 70, splitter one goes to 270.
        /// Splitter two's absolute position is 630, and with a SplitterWidth of 4 splitContainer2
        /// gets 630 - 270 - 4 = 356, never less than its Panel1MinSize. The splitter handlers are
        /// unhooked meanwhile so these assignments are not written back to the setup.
        /// </summary>
        private void SetSplitterDistanceUI(IPWLiveLayoutSetup powerWizardLiveLayoutSetup)
        {
            UIInvokers.InvokeOnUI(this, () =>
            {
                if (powerWizardLiveLayoutSetup == null)
                    return;

                UnhookSplitContainers();
                splitContainer1.SplitterDistance = (int)(splitContainer1.Width / 100d * powerWizardLiveLayoutSetup.Splitter1Distance);
                int splitter2Position = (int)(splitContainer1.Width / 100d * powerWizardLiveLayoutSetup.Splitter2Distance);
                splitContainer2.SplitterDistance = Math.Max(splitContainer2.Panel1MinSize, splitter2Position - splitContainer1.SplitterDistance - splitContainer1.SplitterWidth);
                HookSplitContainers();
            });
        }

        /// <summary>
        /// SetLiveAllowed runs on every call, but collapsing and re-spacing happen only when the
        /// flags differ from the last applied value. With three visible panes, both splitters get a
        /// third of splitContainer1's width. With two, both get half. With one or none, the
        /// distances are left as they were. Redraw is suspended around the changes and the whole
        /// tree is invalidated afterwards.
        /// </summary>
        private void SetVisibilityUI(IPWLiveLayoutSetup powerWizardLiveLayoutSetup)
        {
            UIInvokers.InvokeOnUI(this, () =>
            {
                if (powerWizardLiveLayoutSetup == null)
                    return;

                PWLiveLayoutSetupType previousLayoutSetupType = _liveLayoutSetupType;
                spectralDisplay?.SetLiveAllowed((powerWizardLiveLayoutSetup.LiveLayoutSetup & PWLiveLayoutSetupType.SPECTRAL) == PWLiveLayoutSetupType.SPECTRAL);
                _liveLayoutSetupType = powerWizardLiveLayoutSetup.LiveLayoutSetup;
                if (previousLayoutSetupType == _liveLayoutSetupType)
                    return;

                bool showDisplay = (_liveLayoutSetupType & PWLiveLayoutSetupType.SCOPE) == PWLiveLayoutSetupType.SCOPE;
                bool showSpectralDisplay = (_liveLayoutSetupType & PWLiveLayoutSetupType.SPECTRAL) == PWLiveLayoutSetupType.SPECTRAL;
                bool showMeter = (_liveLayoutSetupType & PWLiveLayoutSetupType.METER) == PWLiveLayoutSetupType.METER;

                int visibleCount = 0;
                if (showDisplay)
                    visibleCount++;
                if (showSpectralDisplay)
                    visibleCount++;
                if (showMeter)
                    visibleCount++;

                User32.SetRedraw(splitContainer1.Handle, false);
                splitContainer1.Panel1Collapsed = !showDisplay;
                // The right half of splitContainer1 holds splitContainer2, so it collapses only
                // when both the spectral display and the meter are hidden.
                splitContainer1.Panel2Collapsed = !showSpectralDisplay && !showMeter;
                splitContainer2.Panel1Collapsed = !showSpectralDisplay;
                splitContainer2.Panel2Collapsed = !showMeter;
                if (visibleCount == 3)
                {
                    splitContainer1.SplitterDistance = splitContainer1.Width / 3;
                    // splitContainer2's distance is measured inside splitContainer1's right panel.
                    // With a width of 900, the second splitter lands about 300 px past the first,
                    // near two thirds of the whole width.
                    splitContainer2.SplitterDistance = splitContainer1.Width / 3;
                }
                else if (visibleCount == 2)
                {
                    splitContainer1.SplitterDistance = splitContainer1.Width / 2;
                    splitContainer2.SplitterDistance = splitContainer1.Width / 2;
                }
                User32.SetRedraw(splitContainer1.Handle, true);
                Invalidate(true);
            });
        }

        /// <summary>
        /// Only the Disposing event is tracked for the data providers source; when it fires, every
        /// child is reset to an empty setup.
        /// </summary>
        private void SetDataProvidersSource(IPWDataProvidersSource dataProvidersSource)
        {
            IPWDisposing disposing = _dataProvidersSource as IPWDisposing;
            if (disposing != null)
                disposing.Disposing -= DataProvidersSource_Disposing;

            _dataProvidersSource = dataProvidersSource;

            disposing = _dataProvidersSource as IPWDisposing;
            if (disposing != null)
                disposing.Disposing += DataProvidersSource_Disposing;
        }

        private void SetPowerWizardLiveLayoutSetup(IPWLiveLayoutSetup powerWizardLiveLayoutSetup)
        {
            UnhookPowerWizardLiveLayoutSetup(_powerWizardLiveLayoutSetup);
            _powerWizardLiveLayoutSetup = powerWizardLiveLayoutSetup;
            HookPowerWizardLiveLayoutSetup(_powerWizardLiveLayoutSetup);
        }

        /// <summary>
        /// Kept so that rebuilds started by measurement point or method property changes can pass
        /// the same frozen state again.
        /// </summary>
        private void SetPowerWizardFrozen(IPWFrozen powerWizardFrozen)
        {
            _powerWizardFrozen = powerWizardFrozen;
        }

        /// <summary>
        /// Marks the entered pane active and deactivates the previously active one. If the sender
        /// is not an ISheetComponent, the previous pane is deactivated and no pane is recorded as
        /// active.
        /// </summary>
        private void ComponentEnter(object sender, EventArgs e)
        {
            ISheetComponent activeComponent = null;
            ISheetComponent sheetComponent = sender as ISheetComponent;
            if (sheetComponent != null)
            {
                sheetComponent.IsActive = true;
                activeComponent = sheetComponent;
            }

            if (activeComponent != _previousActiveComponent)
            {
                if (_previousActiveComponent != null)
                    _previousActiveComponent.IsActive = false;
                _previousActiveComponent = activeComponent;
            }
        }

        private void HookDiagram(IPWDiagram diagram)
        {
            IPWDisposing disposing = diagram as IPWDisposing;
            if (disposing != null)
                disposing.Disposing += OnDiagramDisposing;
        }

        private void UnhookDiagram(IPWDiagram diagram)
        {
            IPWDisposing disposing = diagram as IPWDisposing;
            if (disposing != null)
                disposing.Disposing -= OnDiagramDisposing;
        }

        private void HookBlock(IPWBlock block)
        {
            INotifyPropertyChanged notifyPropertyChanged = block as INotifyPropertyChanged;
            if (notifyPropertyChanged != null)
                notifyPropertyChanged.PropertyChanged += OnBlockPropertyChanged;

            IPWDisposing disposing = block as IPWDisposing;
            if (disposing != null)
                disposing.Disposing += OnBlockDisposing;
        }

        private void UnhookBlock(IPWBlock block)
        {
            INotifyPropertyChanged notifyPropertyChanged = block as INotifyPropertyChanged;
            if (notifyPropertyChanged != null)
                notifyPropertyChanged.PropertyChanged -= OnBlockPropertyChanged;

            IPWDisposing disposing = block as IPWDisposing;
            if (disposing != null)
                disposing.Disposing -= OnBlockDisposing;
        }

        private void HookEfficiencyBlock(IPWEfficiencyBlock efficiencyBlock)
        {
            INotifyPropertyChanged notifyPropertyChanged = efficiencyBlock as INotifyPropertyChanged;
            if (notifyPropertyChanged != null)
                notifyPropertyChanged.PropertyChanged += OnEfficiencyBlockPropertyChanged;

            IPWDisposing disposing = efficiencyBlock as IPWDisposing;
            if (disposing != null)
                disposing.Disposing += OnEfficiencyBlockDisposing;
        }

        private void UnhookEfficiencyBlock(IPWEfficiencyBlock efficiencyBlock)
        {
            INotifyPropertyChanged notifyPropertyChanged = efficiencyBlock as INotifyPropertyChanged;
            if (notifyPropertyChanged != null)
                notifyPropertyChanged.PropertyChanged -= OnEfficiencyBlockPropertyChanged;

            IPWDisposing disposing = efficiencyBlock as IPWDisposing;
            if (disposing != null)
                disposing.Disposing -= OnEfficiencyBlockDisposing;
        }

        private void HookMeasurementPoint(IPWMeasurementPoint measurementPoint)
        {
            INotifyPropertyChanged notifyPropertyChanged = measurementPoint as INotifyPropertyChanged;
            if (notifyPropertyChanged != null)
                notifyPropertyChanged.PropertyChanged += OnMeasurementPointPropertyChanged;

            IPWDisposing disposing = measurementPoint as IPWDisposing;
            if (disposing != null)
                disposing.Disposing += OnMeasurementPointDisposing;
        }

        private void UnhookMeasurementPoint(IPWMeasurementPoint measurementPoint)
        {
            INotifyPropertyChanged notifyPropertyChanged = measurementPoint as INotifyPropertyChanged;
            if (notifyPropertyChanged != null)
                notifyPropertyChanged.PropertyChanged -= OnMeasurementPointPropertyChanged;

            IPWDisposing disposing = measurementPoint as IPWDisposing;
            if (disposing != null)
                disposing.Disposing -= OnMeasurementPointDisposing;
        }

        private void HookMeasurementMethod(IPWMeasurementMethod measurementMethod)
        {
            INotifyPropertyChanged notifyPropertyChanged = measurementMethod as INotifyPropertyChanged;
            if (notifyPropertyChanged != null)
                notifyPropertyChanged.PropertyChanged += OnMeasurementMethodPropertyChanged;

            IPWDisposing disposing = measurementMethod as IPWDisposing;
            if (disposing != null)
                disposing.Disposing += OnMeasurementMethodDisposing;
        }

        private void UnhookMeasurementMethod(IPWMeasurementMethod measurementMethod)
        {
            INotifyPropertyChanged notifyPropertyChanged = measurementMethod as INotifyPropertyChanged;
            if (notifyPropertyChanged != null)
                notifyPropertyChanged.PropertyChanged -= OnMeasurementMethodPropertyChanged;

            IPWDisposing disposing = measurementMethod as IPWDisposing;
            if (disposing != null)
                disposing.Disposing -= OnMeasurementMethodDisposing;
        }

        /// <summary>
        /// The same three handlers are removed by UnhookSplitContainers while SetSplitterDistanceUI
        /// moves the splitters in code.
        /// </summary>
        private void HookSplitContainers()
        {
            splitContainer1.SplitterMoved += OnSplitter1Moved;
            splitContainer1.SplitterMoving += OnSplitter1Moving;
            splitContainer2.SplitterMoved += OnSplitter2Moved;
        }

        private void UnhookSplitContainers()
        {
            splitContainer1.SplitterMoved -= OnSplitter1Moved;
            splitContainer1.SplitterMoving -= OnSplitter1Moving;
            splitContainer2.SplitterMoved -= OnSplitter2Moved;
        }

        private void HookPowerWizardLiveLayoutSetup(IPWLiveLayoutSetup powerWizardLiveLayoutSetup)
        {
            INotifyPropertyChanged notifyPropertyChanged = powerWizardLiveLayoutSetup as INotifyPropertyChanged;
            if (notifyPropertyChanged != null)
                notifyPropertyChanged.PropertyChanged += OnPowerWizardLiveLayoutSetupPropertyChanged;
        }

        private void UnhookPowerWizardLiveLayoutSetup(IPWLiveLayoutSetup powerWizardLiveLayoutSetup)
        {
            INotifyPropertyChanged notifyPropertyChanged = powerWizardLiveLayoutSetup as INotifyPropertyChanged;
            if (notifyPropertyChanged != null)
                notifyPropertyChanged.PropertyChanged -= OnPowerWizardLiveLayoutSetupPropertyChanged;
        }

        /// <summary>
        /// Only a Name change is handled; other block properties do not affect the live view.
        /// </summary>
        private void OnBlockPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Name")
                SetIdentifier(_block?.Name);
        }

        private void OnEfficiencyBlockPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Name")
                SetIdentifier(_efficiencyBlock?.Name);
        }

        /// <summary>
        /// An Identifier change only renames the children. A MeasurementMethod change rehooks the
        /// new method and rebuilds all children from its data slicer.
        /// </summary>
        private void OnMeasurementPointPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Identifier":
                    SetIdentifier(_measurementPoint?.Identifier);
                    break;
                case "MeasurementMethod":
                    SetMeasurementMethod(_measurementPoint);
                    SetupControl(_measurementMethod?.DataSlicer, _measurementPoint as IPWDisplaySetup, _measurementPoint as IPWMeterSetup, _measurementPoint as IPWDataProvidersSource, _measurementPoint as IPWLiveLayoutSetup, _measurementPoint?.Identifier, _powerWizardFrozen);
                    break;
            }
        }

        /// <summary>
        /// A new data slicer on the current method rebuilds the children with the measurement
        /// point's setups and the stored frozen state.
        /// </summary>
        private void OnMeasurementMethodPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "DataSlicer")
                SetupControl(_measurementMethod?.DataSlicer, _measurementPoint as IPWDisplaySetup, _measurementPoint as IPWMeterSetup, _measurementPoint as IPWDataProvidersSource, _measurementPoint as IPWLiveLayoutSetup, _measurementPoint?.Identifier, _powerWizardFrozen);
        }

        /// <summary>
        /// Only the subscriptions to the disposing object are removed; the matching field keeps its
        /// reference until the next Set… call replaces it.
        /// </summary>
        private void OnMeasurementMethodDisposing(object sender, EventArgs e)
        {
            UnhookMeasurementMethod(sender as IPWMeasurementMethod);
        }

        private void OnDiagramDisposing(object sender, EventArgs e)
        {
            UnhookDiagram(sender as IPWDiagram);
        }

        private void OnBlockDisposing(object sender, EventArgs e)
        {
            UnhookBlock(sender as IPWBlock);
        }

        private void OnEfficiencyBlockDisposing(object sender, EventArgs e)
        {
            UnhookEfficiencyBlock(sender as IPWEfficiencyBlock);
        }

        private void OnMeasurementPointDisposing(object sender, EventArgs e)
        {
            UnhookMeasurementPoint(sender as IPWMeasurementPoint);
        }

        /// <summary>
        /// Reacts to changes made outside this control; writes done by the splitter handlers happen
        /// while this handler is unhooked, so they do not come back here.
        /// </summary>
        private void OnPowerWizardLiveLayoutSetupPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Splitter1Distance":
                case "Splitter2Distance":
                    SetSplitterDistanceUI(_powerWizardLiveLayoutSetup);
                    break;
                case "LiveLayoutSetup":
                    SetVisibilityUI(_powerWizardLiveLayoutSetup);
                    break;
            }
        }

        /// <summary>
        /// Acts only when a user drag was started in OnSplitter1Moving. It stores splitter one as a
        /// percentage, for example 270 / 900 * 100 = 30. It then repositions splitter two so that
        /// it stays at its stored absolute position. The flag is cleared last, so the SplitterMoved
        /// raised by that reposition is ignored by OnSplitter2Moved.
        /// </summary>
        private void OnSplitter1Moved(object sender, SplitterEventArgs e)
        {
            if (!_splitter1Moving)
                return;

            if (_powerWizardLiveLayoutSetup != null)
            {
                UnhookPowerWizardLiveLayoutSetup(_powerWizardLiveLayoutSetup);
                _powerWizardLiveLayoutSetup.Splitter1Distance = (double)splitContainer1.SplitterDistance / splitContainer1.Width * 100d;
                HookPowerWizardLiveLayoutSetup(_powerWizardLiveLayoutSetup);

                UnhookPowerWizardLiveLayoutSetup(_powerWizardLiveLayoutSetup);
                int splitter2Position = (int)(splitContainer1.Width / 100d * _powerWizardLiveLayoutSetup.Splitter2Distance);
                splitContainer2.SplitterDistance = Math.Max(splitContainer2.Panel1MinSize, splitter2Position - splitContainer1.SplitterDistance - splitContainer1.SplitterWidth);
                HookPowerWizardLiveLayoutSetup(_powerWizardLiveLayoutSetup);
            }

            // Restores proportional resizing of splitContainer2 and resumes the layout suspended
            // when the drag began.
            splitContainer2.FixedPanel = FixedPanel.None;
            splitContainer2.ResumeLayout(true);
            _splitter1Moving = false;
        }

        /// <summary>
        /// Stores splitter two's absolute position as a percentage of splitContainer1's width, for
        /// example (270 + 4 + 356) / 900 * 100 = 70. It is skipped while splitter one is being
        /// dragged.
        /// </summary>
        private void OnSplitter2Moved(object sender, SplitterEventArgs e)
        {
            if (_splitter1Moving)
                return;

            if (_powerWizardLiveLayoutSetup != null)
            {
                UnhookPowerWizardLiveLayoutSetup(_powerWizardLiveLayoutSetup);
                _powerWizardLiveLayoutSetup.Splitter2Distance = (double)(splitContainer1.SplitterDistance + splitContainer1.SplitterWidth + splitContainer2.SplitterDistance) / splitContainer1.Width * 100d;
                HookPowerWizardLiveLayoutSetup(_powerWizardLiveLayoutSetup);
            }
        }

        /// <summary>
        /// Runs only on the first moving event of a drag. Fixing the meter panel keeps its width
        /// constant while splitter one moves, and layout stays suspended until OnSplitter1Moved.
        /// </summary>
        private void OnSplitter1Moving(object sender, SplitterCancelEventArgs e)
        {
            if (_splitter1Moving)
                return;

            _splitter1Moving = true;
            splitContainer2.FixedPanel = FixedPanel.Panel2;
            splitContainer2.SuspendLayout();
        }

        /// <summary>
        /// Clears every child setup and, through SetupControl, the stored data providers source and
        /// layout setup. The selected object and the Enabled state stay unchanged.
        /// </summary>
        private void DataProvidersSource_Disposing(object sender, EventArgs e)
        {
            SetupControl((IPWDataSlicer)null, null, null, null, null, null, null);
        }

        /// <summary>
        /// Disposes the designer-created components, such as the tooltip. Event unhooking happens
        /// in OnDisposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the fixed pane tree: splitContainer1 holds the scope display on the left and
        /// splitContainer2 on the right, and splitContainer2 holds the spectral display on the left
        /// and the meter on the right. Sizes and docking come from the resource file.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(LiveControl));
            toolTip = new ToolTip(components);
            splitContainer1 = new DoubleBufferedCollapsableSplitContainer();
            splitContainer2 = new DoubleBufferedCollapsableSplitContainer();
            spectralDisplay = new PowerWizardSpectralDisplayControl();
            display = new PowerWizardDisplayControl();
            meter = new PowerWizardMeterControl();
            ((ISupportInitialize)splitContainer1).BeginInit();
            splitContainer1.Panel1.SuspendLayout();
            splitContainer1.Panel2.SuspendLayout();
            splitContainer1.SuspendLayout();
            ((ISupportInitialize)splitContainer2).BeginInit();
            splitContainer2.Panel1.SuspendLayout();
            splitContainer2.Panel2.SuspendLayout();
            splitContainer2.SuspendLayout();
            SuspendLayout();
            //
            // splitContainer1
            //
            splitContainer1.Collapsable = false;
            resources.ApplyResources(splitContainer1, "splitContainer1");
            splitContainer1.Name = "splitContainer1";
            splitContainer1.Panel1.Controls.Add(display);
            splitContainer1.Panel2.Controls.Add(splitContainer2);
            //
            // splitContainer2
            //
            splitContainer2.Collapsable = false;
            resources.ApplyResources(splitContainer2, "splitContainer2");
            splitContainer2.Name = "splitContainer2";
            splitContainer2.Panel1.Controls.Add(spectralDisplay);
            splitContainer2.Panel2.Controls.Add(meter);
            //
            // spectralDisplay
            //
            resources.ApplyResources(spectralDisplay, "spectralDisplay");
            spectralDisplay.Name = "spectralDisplay";
            //
            // display
            //
            resources.ApplyResources(display, "display");
            display.Name = "display";
            //
            // meter
            //
            resources.ApplyResources(meter, "meter");
            meter.Name = "meter";
            //
            // LiveControl
            //
            AutoScaleMode = AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            Controls.Add(splitContainer1);
            Name = "LiveControlBase";
            splitContainer1.Panel1.ResumeLayout(false);
            splitContainer1.Panel2.ResumeLayout(false);
            ((ISupportInitialize)splitContainer1).EndInit();
            splitContainer1.ResumeLayout(false);
            splitContainer2.Panel1.ResumeLayout(false);
            splitContainer2.Panel2.ResumeLayout(false);
            ((ISupportInitialize)splitContainer2).EndInit();
            splitContainer2.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
