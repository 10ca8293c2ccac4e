/*
 * Hosts a spectral display as a fill-docked child of this control, with its header, control bar,
 * cursors and input turned off, and switches its live behaviour on or off. InitUI creates the
 * display once in the constructor, except in design mode, where it stays null. SetLinkedDisplay
 * hands it the time display of a linked PowerWizardDisplayControl, and SetLiveAllowed, Started and
 * Stopped push the acquisition state. Freeze and Defrost pause and resume the live line plot.
 */
using System;
using System.Windows.Forms;

using Perception.Common.ExtensionMethods;
using Perception.Components.SpectralDisplay;
using Perception.Interfaces;
using Perception.SpectralDisplay.Data.ViewModel.LinePlot;
using TimeDisplayLib;

namespace Perception.PowerWizard
{
    internal partial class PowerWizardSpectralDisplay : UserControl
    {
        /// <summary>
        /// Null until InitUI runs outside design mode; every method except SetDisplayName and
        /// SetLinkedDisplay uses it without a null check.
        /// </summary>
        private Components.SpectralDisplay.SpectralDisplay _display;
        /// <summary>
        /// Read by Started and Stopped to decide whether the second acquisition-state call is made.
        /// </summary>
        private bool                _liveAllowed;
        private ITimeDisplay        _timeDisplay;

        public PowerWizardSpectralDisplay()
        {
            // Must run before InitUI because the display is built with this control's Name, which
            // InitializeComponent sets.
            InitializeComponent();
            SetStyle(
                ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint |
                ControlStyles.OptimizedDoubleBuffer,
                true);
            // Resizing does not force a full repaint of this control; the docked display handles
            // its own drawing.
            SetStyle(ControlStyles.ResizeRedraw, false);
            InitUI();

            Disposed += OnDisposed;
        }

        private void OnDisposed(object sender, EventArgs e)
        {
        }

        private void InitUI()
        {
            UIInvokers.InvokeOnUI(this, () =>
                                        {
                                            if (!DesignMode)
                                            {
                                                _display                  = new Components.SpectralDisplay.SpectralDisplay(Name);
                                                _display.ShowHeader    = false;
                                                _display.ActiveViewModel.ShowControlBar = false;
                                                _display.Dock          = DockStyle.Fill;
                                                // The display is disabled below, so it shows data
                                                // but takes no mouse or keyboard input.
                                                _display.LiveBehaviour = SpectralDisplayLiveBehaviour.TriggerSetupViaPollingAndFixRange;
                                                Controls.Add(_display);

                                                _display.ActiveViewModel.DisplayLayout.HorizontalCursorsVisible = false;
                                                _display.ActiveViewModel.DisplayLayout.VerticalCursorsVisible   = false;
                                                _display.Enabled                                                = false;
                                            }
                                        });
        }

        internal void SetLiveAllowed(bool liveAllowed)
        {
            // Stored before Started or Stopped runs, because both read the flag to pick the final
            // state.
            _liveAllowed = liveAllowed;
            if (_liveAllowed)
            {
                Started();
            }
            else
            {
                Stopped();
            }
        }

        internal Components.SpectralDisplay.SpectralDisplay Display => _display;

        internal void SetDisplayName(string displayName)
        {
            if (_display != null)
            {
                _display.UserName = displayName;
            }
        }

        internal void SetLinkedDisplay(PowerWizardDisplayControl linkedDisplay)
        {
            if (IsDisposed || Disposing)
            {
                return;
            }

            if (_display != null)
            {
                // A null linkedDisplay passes a null time display on, since the null-conditional
                // yields null.
                _timeDisplay = linkedDisplay?.TimeDisplay;
                _display.ActiveViewModel.DisplayLayout.SetLinkedDisplay(_timeDisplay, true, true);
                _display.SetFrameCursorVisibility(false);
                // Re-applies the acquisition state after relinking, so an allowed live view
                // restarts on the new time base.
                Started();
            }
        }

        internal void Started()
        {
            // Always sends the all-zero call first; with _liveAllowed the display then ends on the
            // call whose first argument is 1.
            _display.SetAcquisitionState(0, 0, 0, 0, 0);
            if (_liveAllowed)
            {
                _display.SetAcquisitionState(1, 0, 0, 0, 0);
            }
        }

        internal void Stopped()
        {
            _display.SetAcquisitionState(0, 0, 0, 0, 0);
            if (_liveAllowed)
            {
                _display.SetAcquisitionState(1, 0, 0, 0, 0);
            }
        }

        /// <summary>
        /// With no live view model the cast gives null and the null-conditional skips FreezeLive.
        /// </summary>
        internal void Freeze()
        {
            ((BaseLinePlotViewModel)_display.ActiveViewModel.LiveViewModel)?.FreezeLive();
        }

        /// <summary>
        /// 029's line plot is WPF: it is loaded (DefrostLive) only when there is a live plot, so
        /// that without one this runs where WPF does not load (Mono).
        /// </summary>
        internal void Defrost()
        {
            if (_display.ActiveViewModel.LiveViewModel != null)
            {
                DefrostLive();
            }
        }

        /// <summary>
        /// NoInlining keeps the BaseLinePlotViewModel reference in its own method, so the JIT
        /// resolves that type only when DefrostLive is actually called, not when Defrost is
        /// compiled.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void DefrostLive()
        {
            ((BaseLinePlotViewModel)_display.ActiveViewModel.LiveViewModel)?.Defrost();
        }
    }
}
