/*
 * Holds the main-meter settings of an efficiency block: a data-providers setup, a meter style and
 * the config setup last applied. The constructor builds the providers setup from a source, and
 * SetDataProvidersSource can later rebuild it on another source while keeping the selection.
 * Deserialize restores the selection and style but only stores the saved config-setup id;
 * InitMainMeterConfigSetup must run afterwards to resolve that id against the block's possible
 * setups and apply it. ApplyConfigSetup replaces the selected providers with those of the chosen
 * setup and raises a change for ConfigSetupInfo. The IPWMeterSetup members report one column,
 * show-all and no linked display, and ignore writes.
 */
using Perception.Core.Extensions;
using Perception.Core.Property;
using Perception.Core.Serialization;
using Perception.PowerWizard.Interfaces;
using System.Collections.Generic;
using System.Linq;

namespace Perception.PowerWizard.Data
{
    [System.Serializable]
    public class EfficiencyBlockMainMetersSetup : PropertyChanged, IPWMainMeterSetup, IPWMeterSetup
    {
        #region Private Fields

        /// <summary>
        /// Block whose PossibleMainMeterConfigSetups the PossibleConfigSetups getter reads;
        /// InitMainMeterConfigSetup uses its own argument instead, and disposal sets this to null.
        /// </summary>
        EfficiencyBlock _efficiencyBlock;
        /// <summary>
        /// Setup last passed to ApplyConfigSetup, possibly null; Serialize writes its Id and
        /// InitMainMeterConfigSetup tries to reapply it.
        /// </summary>
        IPWMainMeterConfigSetupInfo _currentMainMeterConfigSetupInfo;
        /// <summary>
        /// Id read by Deserialize and held as pending until InitMainMeterConfigSetup finds a setup
        /// with that Id; Empty means nothing is pending.
        /// </summary>
        PWConfigSetupInfoId _loadedCurrentMainMeterConfigSetupInfoId;

        #endregion Private Fields

        #region Constructor

        public EfficiencyBlockMainMetersSetup(EfficiencyBlock efficiencyBlock, IPWDataProvidersSource source)
        {
            _efficiencyBlock = efficiencyBlock;

            // MeterDataProvidersSetup is still null here, so this only creates a fresh setup with
            // no selection to copy.
            SetDataProvidersSource(source);
            
            MeterStyle = PWMeterStyles.Large;
        }

        #endregion Constructor

        #region Serialization

        /// <summary>
        /// Each key is appended to the caller's prefix; renaming one stops earlier saved values
        /// from being found under it.
        /// </summary>
        const string serDataProviderIDs = "MainMetersDataProviderIDs";
        const string serMeterStyle = "MainMetersMeterStyle";
        const string serMainMeterConfigSetupInfoId = "MainMeterConfigSetupInfoId";

        public void Deserialize(string prefix, System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            // A missing key yields an empty ID list, so the selection below ends up empty.
            List<IPWDataProvider> selectedDataProviders =
                DataProviderHelper.GetDataProviders(SerializationHelper.GetValue(info, prefix + serDataProviderIDs, new List<string>()));

            MeterDataProvidersSetup.SelectedDataProviders.SuspendNotifications();
            MeterDataProvidersSetup.SelectedDataProviders.Clear();
            MeterDataProvidersSetup.SelectedDataProviders.AddRange(selectedDataProviders);
            MeterDataProvidersSetup.SelectedDataProviders.ResumeNotifications();

            MeterStyle = (PWMeterStyles)SerializationHelper.GetValue(info, prefix + serMeterStyle, (int)MeterStyle);

            // Only stored here; applying it has to wait for InitMainMeterConfigSetup, which has
            // the list of possible setups.
            _loadedCurrentMainMeterConfigSetupInfoId = SerializationHelper.GetValue(info, prefix + serMainMeterConfigSetupInfoId, PWConfigSetupInfoId.Empty);
        }

        public void Serialize(string prefix, System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            List<string> selectedDataProviderIDs =
                DataProviderHelper.GetDataProviderIDs(MeterDataProvidersSetup.SelectedDataProviders);

            info.AddValue(prefix + serDataProviderIDs, selectedDataProviderIDs);

            info.AddValue(prefix + serMeterStyle, (int)MeterStyle);

            // With no setup applied the key is omitted, and a later Deserialize reads Empty, so
            // InitMainMeterConfigSetup treats the load as a new config.
            if (_currentMainMeterConfigSetupInfo != null)
            {
                info.AddValue(prefix + serMainMeterConfigSetupInfoId, _currentMainMeterConfigSetupInfo.Id);
            }
        }

        #endregion Serialization

        #region Properties

        #region Meter
        public IPWDataProvidersSetup MeterDataProvidersSetup { get; set; }

        public PWMeterStyles MeterStyle { get; set; }

        #endregion

        #endregion Properties

        #region Public Methods

        public void SetDataProvidersSource(IPWDataProvidersSource source)
        {
            // Capture the old selection before the setup is replaced, so it can be copied into the
            // new one.
            RangeObservableCollection<IPWDataProvider> selectedMeterDataProviders =
                MeterDataProvidersSetup?.SelectedDataProviders;

            MeterDataProvidersSetup = new PowerWizardMainMetersDataProvidersSetup(source);

            if (selectedMeterDataProviders != null)
            {
                MeterDataProvidersSetup.SelectedDataProviders.SuspendNotifications();
                MeterDataProvidersSetup.SelectedDataProviders.Clear();
                MeterDataProvidersSetup.SelectedDataProviders.AddRange(selectedMeterDataProviders);
                MeterDataProvidersSetup.SelectedDataProviders.ResumeNotifications();
            }
        }

        #endregion Public Methods

        #region Priate Methods
        /// <summary>
        /// A null argument leaves the current setup null and the selection empty; the change
        /// notification is raised in either case, after the selection has been refilled.
        /// </summary>
        void ApplyConfigSetup(IPWMainMeterConfigSetupInfo mainMeterConfigSetupInfo)
        {
            _currentMainMeterConfigSetupInfo = mainMeterConfigSetupInfo;

            MeterDataProvidersSetup.SelectedDataProviders.SuspendNotifications();
            MeterDataProvidersSetup.SelectedDataProviders.Clear();

            var meterDataProviders = mainMeterConfigSetupInfo?.DataProviders;
            if (meterDataProviders != null)
            {
                MeterDataProvidersSetup.SelectedDataProviders.AddRange(meterDataProviders);
            }

            MeterDataProvidersSetup.SelectedDataProviders.ResumeNotifications();

            NotifyPropertyChanged(nameof(IPWMainMeterSetup.ConfigSetupInfo));
        }
        #endregion Priate Methods

        #region Internal Methods
        /// <summary>
        /// Example: pending id X and setups [A with Id Y, B with Id X] apply B and clear the
        /// pending id, so the next call finds B by IndexOf and reapplies it. With no match the
        /// pending id is kept, null is applied and the selection is cleared. A null or empty list
        /// also applies null.
        /// </summary>
        internal void InitMainMeterConfigSetup(EfficiencyBlock efficiencyBlock)
        {
            IPWMainMeterConfigSetupInfo mainMeterConfigSetupInfo = null;

            var mainMeterConfigSetupInfos = efficiencyBlock?.PossibleMainMeterConfigSetups;
            if (mainMeterConfigSetupInfos != null && mainMeterConfigSetupInfos.Count > 0)
            {
                if (_loadedCurrentMainMeterConfigSetupInfoId == PWConfigSetupInfoId.Empty)
                {
                    //New config.
                    List<IPWMainMeterConfigSetupInfo> mModels = new List<IPWMainMeterConfigSetupInfo>(mainMeterConfigSetupInfos);

                    // With no pending id, the current setup is reapplied if it is still offered,
                    // which reloads its providers; otherwise the first entry is used.
                    var modelIndex = mModels.IndexOf(_currentMainMeterConfigSetupInfo);
                    if (modelIndex >= 0)
                    {
                        ApplyConfigSetup(mModels[modelIndex]);
                        return;
                    }
                    else
                    {
                        mainMeterConfigSetupInfo = mainMeterConfigSetupInfos[0];
                    }
                }
                else
                {
                    //Previoue config loaded from file.
                    foreach (IPWMainMeterConfigSetupInfo model in mainMeterConfigSetupInfos)
                    {
                        // Null entries in the list are skipped rather than compared.
                        if (model != null)
                        {
                            if (_loadedCurrentMainMeterConfigSetupInfoId == model.Id)
                            {
                                mainMeterConfigSetupInfo = model;
                                _loadedCurrentMainMeterConfigSetupInfoId = PWConfigSetupInfoId.Empty;
                                break;
                            }
                        }
                    }
                }
            }

            ApplyConfigSetup(mainMeterConfigSetupInfo);
        }
        #endregion Internal Methods

        #region Dispose
        /// <summary>
        /// The providers setup is disposed before the reference is dropped; the base cleanup runs
        /// last.
        /// </summary>
        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                MeterDataProvidersSetup?.Dispose();
                MeterDataProvidersSetup = null;

                _efficiencyBlock = null;
            }

            base.DisposeInternal(disposing);
        }
        #endregion

        #region IPWMainMeterSetup
        IPWDataProvidersSetup IPWMeterSetup.DataProvidersSetup
        {
            get
            {
                return MeterDataProvidersSetup;
            }
        }

        /// <summary>
        /// Unlike the public MeterStyle property, this setter raises a change only when the value
        /// actually differs.
        /// </summary>
        PWMeterStyles IPWMeterSetup.MeterStyle
        {
            get
            {
                return MeterStyle;
            }
            set
            {
                if (MeterStyle == value)
                    return;

                MeterStyle = value;
                NotifyPropertyChanged(nameof(MeterStyle));
            }
        }

        /// <summary>
        /// Main meters always report one column; assigned values are discarded.
        /// </summary>
        int IPWMeterSetup.NumberOfColumns
        {
            get
            {
                return 1;
            }
            set
            {
                return;
            }
        }

        /// <summary>
        /// Always reports true; assigned values are discarded.
        /// </summary>
        bool IPWMeterSetup.ShowAll
        {
            get
            {
                return true;
            }
            set
            {
                return;
            }
        }

        /// <summary>
        /// Always reports an empty name; assigned values are discarded.
        /// </summary>
        string IPWMeterSetup.LinkedDisplayName
        {
            get
            {
                return string.Empty;
            }
            set
            {
                return;
            }
        }

        IPWMeterSetup IPWMainMeterSetup.MeterSetup
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Returns null after disposal or when the block was null.
        /// </summary>
        IReadOnlyList<IPWMainMeterConfigSetupInfo> IPWMainMeterSetup.PossibleConfigSetups
        {
            get
            {
                return _efficiencyBlock?.PossibleMainMeterConfigSetups;
            }
        }

        /// <summary>
        /// Routes the interface call to the private ApplyConfigSetup, so external callers get the
        /// same selection replacement and notification.
        /// </summary>
        void IPWMainMeterSetup.ApplyConfigSetup(IPWMainMeterConfigSetupInfo mainMeterConfigSetupInfo)
        {
            ApplyConfigSetup(mainMeterConfigSetupInfo);
        }

        IPWMainMeterConfigSetupInfo IPWMainMeterSetup.ConfigSetupInfo
        {
            get
            {
                return _currentMainMeterConfigSetupInfo;
            }
        }
        #endregion
    }
}
