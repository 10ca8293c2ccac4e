/*
 * Keeps an AcquisitionModeSetup's cycle settings and the IPWSetup configuration in step, in both
 * directions. The constructor copies the stored cycle flag, cycle count and cycle provider into
 * the mode setup. It also subscribes to property changes on the trigger setup, the acquisition
 * setup and the IPWSetup, and to collection changes on the existing cycle providers. IPWSetup
 * changes are mirrored into the mode setup as they happen, while trigger and acquisition changes
 * can only switch cycle use off; values flow back to IPWSetup only when Apply is called. Cycle
 * providers are shown through ComboBoxCycleProviderFormatter wrappers in a lazily built list that
 * is rebuilt whenever the provider collection changes, and Dispose(true) removes the
 * subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Forms;

using Perception.Common;

using Perception.Controls.Aquisition_Control.Controls;

using Perception.Core.Extensions;
using Perception.Core.Property;

using Perception.ILO.Engine;
using Perception.ILO.Engine.Interfaces;

using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard
{
    /// <summary>
    /// Class used to manage the <see cref="AcquisitionModeSetup"/> maintained by <see cref="Wizard_Functions"/>.
    /// </summary>
    internal class AcquisitionModeSetup_Cycle : IDisposable
    {
        #region Constructor
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="acquisitionModeSetup">The <see cref="AcquisitionModeSetup"/> we are managing.</param>
        /// <param name="powerWizardSetup">A reference to the <see cref="IPWSetup"/> in order to read/store the configuration.</param>
        /// <param name="owner">The owner an <see cref="AcquisitionModeSetup"/>.</param>
        public AcquisitionModeSetup_Cycle(AcquisitionModeSetup acquisitionModeSetup, IPWSetup powerWizardSetup, Control owner)
        {
            #region Initialize

            // The three references are kept so that Dispose, Apply and the handlers reach the same
            // objects the constructor subscribed to.
            AcquisitionModeSetup = acquisitionModeSetup;
            PowerWizardSetup = powerWizardSetup;
            Owner = owner;

            #endregion

            #region Hook

            // These subscriptions are matched by the unhooks in Dispose; Apply also removes and
            // re-adds the first three around its writes.
            acquisitionModeSetup.AcquisitionSetup.TriggerSetup.HookPropertyChanged(OnTriggerSetupPropertyChanged);
            acquisitionModeSetup.AcquisitionSetup.HookPropertyChanged(OnAcquisitionSetupPropertyChanged);

            (powerWizardSetup as INotifyPropertyChanged).HookPropertyChanged(OnPowerWizardSetupPropertyChanged);
            // The provider collection can be absent, in which case no collection handler is
            // attached and the provider list holds only the leading entry built from null.
            var existingCycleProviders = powerWizardSetup.CycleDetectorManager?.ExistingCycleProviders;
            if (existingCycleProviders != null)
                existingCycleProviders.CollectionChanged += OnExistingCycleProvidersCollectionChanged;

            #endregion

            #region Prepare AcquisitionModeSetup

            //--> this code update the AcquisitionModeSetup with the current configuration of the IPWSetup.

            if (powerWizardSetup != null)
            {
                ((IAcquisitionModeSetup)acquisitionModeSetup).UseCycleSetup = powerWizardSetup.UseAcquisitionCycleSetup;
                ((IAcquisitionModeSetup)acquisitionModeSetup).CycleCount = powerWizardSetup.AcquisitionNrOfCycles;
                ((IAcquisitionModeSetup)acquisitionModeSetup).CycleProvider = GetWrapper(powerWizardSetup.AcquisitionCycleProvider);
            }

            #endregion
        }
        #endregion

        #region Dispose
        /// <summary>
        /// Only the disposing path does work: it drops the cached provider list and removes the
        /// handlers added in the constructor, reading the provider collection from IPWSetup again
        /// to detach from it.
        /// </summary>
        internal virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                _availableCycleProviders?.Dispose();
                _availableCycleProviders = null;

                AcquisitionModeSetup.AcquisitionSetup.TriggerSetup.UnhookPropertyChanged(OnTriggerSetupPropertyChanged);
                AcquisitionModeSetup.AcquisitionSetup.UnhookPropertyChanged(OnAcquisitionSetupPropertyChanged);

                (PowerWizardSetup as INotifyPropertyChanged).UnhookPropertyChanged(OnPowerWizardSetupPropertyChanged);
                var existingCycleProviders = PowerWizardSetup.CycleDetectorManager?.ExistingCycleProviders;
                if (existingCycleProviders != null)
                    existingCycleProviders.CollectionChanged -= OnExistingCycleProvidersCollectionChanged;
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Set once in the constructor and used by every handler; this is the object whose cycle
        /// values are shown and edited.
        /// </summary>
        AcquisitionModeSetup AcquisitionModeSetup { get; set; }
        IPWSetup PowerWizardSetup { get; set; }
        /// <summary>
        /// Passed to every ComboBoxCycleProviderFormatter created for the provider list.
        /// </summary>
        Control Owner { get; set; }

        /// <summary>
        /// Gets all the <see cref="IPWCycleProvider"/> that can be used as <see cref="AcquisitionModeSetup.CycleProvider"/>.
        /// </summary>
        internal IReadOnlyCollection<object> AvailableCycleProviders
        {
            // Built on first read and cached in _availableCycleProviders until a collection change
            // or Dispose sets the cache to null. The first entry always wraps null, so the list
            // has one more item than the existing provider collection; for three existing
            // providers it holds four wrappers.
            get
            {
                if (_availableCycleProviders == null)
                {
                    _availableCycleProviders = new List<object>();

                    _availableCycleProviders.Add(new ComboBoxCycleProviderFormatter(null, Owner));

                    var observableCollection = PowerWizardSetup?.CycleDetectorManager?.ExistingCycleProviders;
                    if (observableCollection != null)
                    {
                        foreach (var cycleProvider in observableCollection)
                            _availableCycleProviders.Add(new ComboBoxCycleProviderFormatter(cycleProvider, Owner));
                    }
                }

                return _availableCycleProviders;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Apply all the properties from the <see cref="AcquisitionModeSetup"/> updated by the user, to the <see cref="IPWSetup"/>.
        /// </summary>
        /// <param name="acquisitionModeSetup">An <see cref="AcquisitionModeSetup"/>.</param>
        internal void Apply(AcquisitionModeSetup acquisitionModeSetup)
        {
            // Disable property changed, to store value in once!
            acquisitionModeSetup.AcquisitionSetup.TriggerSetup.UnhookPropertyChanged(OnTriggerSetupPropertyChanged);
            // Without unhooking, setting PostTriggerMode or TriggerArmEnabled below would run the
            // acquisition and trigger handlers, and writing UseAcquisitionCycleSetup to IPWSetup
            // would run OnPowerWizardSetupPropertyChanged and copy values back into the mode setup
            // in the middle of the write.
            acquisitionModeSetup.AcquisitionSetup.UnhookPropertyChanged(OnAcquisitionSetupPropertyChanged);

            (PowerWizardSetup as INotifyPropertyChanged).UnhookPropertyChanged(OnPowerWizardSetupPropertyChanged);

            // The cycle properties are read through the IAcquisitionModeSetup interface, as
            // elsewhere in this class.
            IAcquisitionModeSetup modeSetup = acquisitionModeSetup;
            // Multi-cycle mode needs all three flags; if cycle settings are hidden or not allowed,
            // a true UseCycleSetup still counts as off, and false is what gets stored in IPWSetup.
            bool isMultiCycleModeMode = modeSetup.CycleSettingsAllowed && modeSetup.CycleSettingsVisible && modeSetup.UseCycleSetup;
            if (isMultiCycleModeMode)
            {
                // In multi-cycle mode the trigger is armed, the post-trigger mode becomes
                // NumberOfCycles and both pre- and post-trigger times are zeroed.
                acquisitionModeSetup.AcquisitionSetup.TriggerSetup.TriggerArmEnabled = isMultiCycleModeMode;
                acquisitionModeSetup.AcquisitionSetup.PostTriggerMode = CtrlPostTriggerMode.NumberOfCycles;

                acquisitionModeSetup.AcquisitionSetup.PreTriggerInSeconds = 0;
                acquisitionModeSetup.AcquisitionSetup.PostTriggerInSeconds = 0;
            }
            else
            {
                // we don't allow that both are set to 0, reset to 1. This is also in the EO code! 
                // LQ-13957: opposed to EO the values are not initialized to zero, changed it make 
                // it consistent.
                if (acquisitionModeSetup.AcquisitionSetup.PreTriggerInSeconds == 0 && acquisitionModeSetup.AcquisitionSetup.PostTriggerInSeconds == 0)
                {
                    // Example: pre 0 s and post 0 s become pre 1 s and post 0 s; pre 0 s with post
                    // 5 s is left as is.
                    acquisitionModeSetup.AcquisitionSetup.PreTriggerInSeconds = 1;
                    acquisitionModeSetup.AcquisitionSetup.PostTriggerInSeconds = 0;
                }
            }

            // IPWSetup receives the computed mode, not the raw UseCycleSetup flag.
            PowerWizardSetup.UseAcquisitionCycleSetup = isMultiCycleModeMode;
            PowerWizardSetup.AcquisitionNrOfCycles = modeSetup.CycleCount;
            // The stored provider is the wrapper's Value; if the selection is not a
            // ComboBoxCycleProviderFormatter, for example a raw provider returned by GetWrapper,
            // null is stored.
            PowerWizardSetup.AcquisitionCycleProvider = (modeSetup.CycleProvider as ComboBoxCycleProviderFormatter)?.Value;

            // Restore: Hook property changed again. 
            acquisitionModeSetup.AcquisitionSetup.TriggerSetup.HookPropertyChanged(OnTriggerSetupPropertyChanged);
            // Re-hooking restores the subscriptions the constructor made, so live syncing resumes
            // after the write.
            acquisitionModeSetup.AcquisitionSetup.HookPropertyChanged(OnAcquisitionSetupPropertyChanged);

            (PowerWizardSetup as INotifyPropertyChanged).HookPropertyChanged(OnPowerWizardSetupPropertyChanged);
        }
        /// <summary>
        /// Gets the wrapper (<see cref="ComboBoxCycleProviderFormatter"/>) object from the specified cycleProvider.
        /// </summary>
        /// <param name="cycleProvider">The cycle provider.</param>
        /// <returns>Wrapper object instance (<see cref="ComboBoxCycleProviderFormatter"/>) that has the Value able to found in the <see cref="AvailableCycleProviders"/> collection.</returns>
        private object GetWrapper(IPWCycleProvider cycleProvider)
        {
            // Linear search comparing each wrapper's Value with == against the given provider;
            // returning the wrapper instance taken from the list makes the selected value one of
            // the list's own items.
            foreach (var availableCycleProvider in AvailableCycleProviders)
            {
                if (availableCycleProvider is ComboBoxCycleProviderFormatter provider && provider.Value == cycleProvider)
                    return provider;
            }

            // When no wrapper matches, the provider itself is returned unwrapped.
            return cycleProvider;
        }
        #endregion
        #region Event Handlers
        /// <summary>
        /// Handles the Collection changed event of the ExistingCycleProviders instance on the <see cref="PowerWizardSetup"/>
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
        private void OnExistingCycleProvidersCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // The old wrappers are discarded and the next read of AvailableCycleProviders builds
            // new ones from the current collection. The selection is then resolved again, because
            // the previously selected wrapper is not an item of the rebuilt list.
            _availableCycleProviders?.Dispose();
            _availableCycleProviders = null;

            // Raised on the mode setup so its listeners are told the provider list has changed.
            AcquisitionModeSetup?.NotifyPropertyChanged(nameof(AvailableCycleProviders));

            //--> get the proper wrapper from the selected CycleProvider.
            if (PowerWizardSetup != null)
                ((IAcquisitionModeSetup)AcquisitionModeSetup).CycleProvider = GetWrapper(PowerWizardSetup.AcquisitionCycleProvider);
        }

        /// <summary>
        /// Mirrors three IPWSetup properties into the mode setup as they change; other property
        /// names fall to the default case and are ignored. Provider changes go through GetWrapper
        /// so the mode setup holds the list's wrapper instance.
        /// </summary>
        void OnPowerWizardSetupPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(PowerWizardSetup.UseAcquisitionCycleSetup):
                {
                    if (PowerWizardSetup != null)
                        ((IAcquisitionModeSetup)AcquisitionModeSetup).UseCycleSetup = PowerWizardSetup.UseAcquisitionCycleSetup;
                    break;
                }
                case nameof(PowerWizardSetup.AcquisitionNrOfCycles):
                {
                    if (PowerWizardSetup != null)
                        ((IAcquisitionModeSetup)AcquisitionModeSetup).CycleCount = PowerWizardSetup.AcquisitionNrOfCycles;
                    break;
                }
                case nameof(PowerWizardSetup.AcquisitionCycleProvider):
                {
                    //--> get the proper wrapper from the selected CycleProvider.
                    if (PowerWizardSetup != null)
                        ((IAcquisitionModeSetup)AcquisitionModeSetup).CycleProvider = GetWrapper(PowerWizardSetup.AcquisitionCycleProvider);

                    break;
                }
                default:
                {
                    break;
                }
            }
        }
        private void OnTriggerSetupPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // While UpdatePerformanceManager reports any action other than None, trigger changes
            // are ignored and UseCycleSetup keeps its value.
            if (UpdatePerformanceManager.CurrentAction != UpdatePerformanceManager.Action.None)
                return;

            // Cycle use stays valid only while the trigger is armed and the post-trigger mode is
            // NumberOfCycles; if either fails, UseCycleSetup is cleared. Nothing here sets it back
            // to true.
            if (e.PropertyName == "TriggerArmEnabled")
            {
                bool isMultiCycleModeEnabled = AcquisitionModeSetup.AcquisitionSetup.TriggerSetup.TriggerArmEnabled;
                isMultiCycleModeEnabled &= (AcquisitionModeSetup.AcquisitionSetup.PostTriggerMode == CtrlPostTriggerMode.NumberOfCycles);

                if (!isMultiCycleModeEnabled)
                    ((IAcquisitionModeSetup)AcquisitionModeSetup).UseCycleSetup = isMultiCycleModeEnabled;
            }
        }

        private void OnAcquisitionSetupPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (UpdatePerformanceManager.CurrentAction != UpdatePerformanceManager.Action.None)
                return;

            // Same rule as the trigger handler, reacting to PostTriggerMode: switching to any
            // other mode, or having the trigger disarmed, clears UseCycleSetup.
            if (e.PropertyName == "PostTriggerMode")
            {
                bool isMultiCycleModeEnabled = AcquisitionModeSetup.AcquisitionSetup.TriggerSetup.TriggerArmEnabled;
                isMultiCycleModeEnabled &= (AcquisitionModeSetup.AcquisitionSetup.PostTriggerMode == CtrlPostTriggerMode.NumberOfCycles);

                if (!isMultiCycleModeEnabled)
                    ((IAcquisitionModeSetup)AcquisitionModeSetup).UseCycleSetup = isMultiCycleModeEnabled;
            }
        }
        #endregion
        #region Private
        /// <summary>
        /// Cache behind AvailableCycleProviders; null means not yet built or invalidated.
        /// </summary>
        List<object> _availableCycleProviders;

        #endregion
        #region Static helper methods

        /// <summary>
        /// Checks if the <see cref="IAcquisitionSetup"/> is multi cycle, if so, we need to clear the analysis etc...
        /// </summary>
        /// <param name="acquisitionSetup">The AcquisitionSetup.</param>
        internal static bool IsMultiCycleSetup(IAcquisitionSetup acquisitionSetup)
        {
            // Unlike Apply and the handlers, this check ignores TriggerArmEnabled: a setup counts
            // as multi-cycle when its post-trigger mode is NumberOfCycles and its storage mode is
            // not ContinuousManual. A null setup returns false.
            if (acquisitionSetup == null)
                return false;

            if (acquisitionSetup.DataStorageMode == CtrlDataStorageMode.ContinuousManual)
                return false;

            if (acquisitionSetup.PostTriggerMode != CtrlPostTriggerMode.NumberOfCycles)
                return false;

            return true;
        }
        #endregion
        #region IDisposable
        void IDisposable.Dispose()
        {
            // Dispose is implemented explicitly, so callers reach it through an IDisposable
            // reference or a using statement; it runs the disposing path and tells the garbage
            // collector not to finalize this object.
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
        #endregion
    }
}
