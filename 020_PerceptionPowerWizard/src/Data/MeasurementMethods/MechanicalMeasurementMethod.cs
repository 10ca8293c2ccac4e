/*
 * Base class for mechanical measurement methods, holding the torque, speed and mechanical power
 * formula inputs plus the average and fluctuation statistics that subclasses fill in
 * CreateFormulas. It styles those signals, clears them on cleanup and builds the main-meter setup
 * entry from them. Both constructors subscribe to the Preferences singleton, so a change of the
 * instantaneous time constant reaches the time-constant alias; DisposeInternal unsubscribes.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Perception.Core.Property;
using Perception.PowerWizard.Data.ConfigSetups;
using Perception.PowerWizard.Data.Formula;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Shared;

namespace Perception.PowerWizard.Data.MeasurementMethods
{
    internal abstract class MechanicalMeasurementMethod : MeasurementMethod,
        IPWMechanicalMeasurementMethod
    {
        // Non serialized formulas;
        protected IPWFormulaInput _power_mech;
        protected IPWFormulaInput _speed;
        protected IPWFormulaInput _torque;
        protected IPWFormulaInput _instantaneousTimeConstant_alias;

        protected IPWFormulaInput _power_mech_mean;
        protected IPWFormulaInput _speed_mean;
        protected IPWFormulaInput _torque_mean;

        protected IPWFormulaInput _power_mech_stddev;
        protected IPWFormulaInput _speed_stddev;
        protected IPWFormulaInput _torque_stddev;

        protected IPWFormulaInput _power_mech_fluctuation_mean;
        protected IPWFormulaInput _speed_fluctuation_mean;
        protected IPWFormulaInput _torque_fluctuation_mean;

        protected IPWFormulaInput _power_mech_fluctuation_stddev;
        protected IPWFormulaInput _speed_fluctuation_stddev;
        protected IPWFormulaInput _torque_fluctuation_stddev;
        /// <summary>
        /// Seeded from the shared preferences whenever an instance is built, including by
        /// deserialization, because field initializers run in every constructor.
        /// </summary>
        private double _instantaneousTimeConstant = 
            Preferences.Instance.InstantaneousTimeConstant;

        /// <summary>
        /// The setter returns early on an exactly equal double, skipping a redundant push.
        /// Otherwise it stores the value and forwards it to the alias when the alias is set and
        /// implements IPWUpdateValue.
        /// </summary>
        protected double InstantaneousTimeConstant
        {
            get => _instantaneousTimeConstant;
            set
            {
                if(value == _instantaneousTimeConstant) { return; }
                _instantaneousTimeConstant = value;
                (_instantaneousTimeConstant_alias as IPWUpdateValue)
                    ?.Update(_instantaneousTimeConstant);
            }
        }

        public MechanicalMeasurementMethod(IPWMeasurementMethodInfo measurementMethodInfo,
                                           IPWHardwareManager powerWizardChannelManager,
                                           IPWMeasurementPoint parent,
                                           IPWConfigurationSetupRequirements setupRequirements)
            : base(measurementMethodInfo, powerWizardChannelManager, parent, setupRequirements)
        {
            // Paired with the unhook in DisposeInternal, so every constructor path subscribes
            // exactly once.
            Preferences.Instance.HookPropertyChanged(OnPreferencesPropertyChanged);
        }
        protected MechanicalMeasurementMethod(System.Runtime.Serialization.SerializationInfo info,
                                   System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
            // Deserialized instances subscribe too, so restored methods follow later preference
            // changes.
            Preferences.Instance.HookPropertyChanged(OnPreferencesPropertyChanged);
        }
        /// <summary>
        /// Reacts only to the InstantaneousTimeConstant property; every other preference change is
        /// ignored.
        /// </summary>
        private void OnPreferencesPropertyChanged(object sender, 
            System.ComponentModel.PropertyChangedEventArgs e)
        {
            if(e.PropertyName == nameof(Preferences.InstantaneousTimeConstant))
                InstantaneousTimeConstant = Preferences.Instance.InstantaneousTimeConstant;
        }
        /// <summary>
        /// Unhooks only when disposing is true, then always defers to the base.
        /// </summary>
        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                Preferences.Instance.UnhookPropertyChanged(OnPreferencesPropertyChanged);
            }
            base.DisposeInternal(disposing);
        }
        #region IPWMechanicalMeasurementMethod members

        IPWFormulaInput IPWMechanicalMeasurementMethod.Torque
        {
            get { return _torque; }
        }

        IPWFormulaInput IPWMechanicalMeasurementMethod.Speed
        {
            get { return _speed; }
        }

        #endregion

        /// <summary>
        /// Drops references only; nothing is disposed here. Subclasses clear their own fields first
        /// and then call this.
        /// </summary>
        internal override void CleanupRTFDBFormulas()
        {
            _power_mech = null;
            _torque = null;
            _speed = null;
            _instantaneousTimeConstant_alias = null;

            _speed_mean = null;
            _torque_mean = null;
            _power_mech_mean = null;

            _speed_stddev = null;
            _torque_stddev = null;
            _power_mech_stddev = null;

            _speed_fluctuation_mean = null;
            _torque_fluctuation_mean = null;
            _power_mech_fluctuation_mean = null;

            _speed_fluctuation_stddev = null;
            _torque_fluctuation_stddev = null;
            _power_mech_fluctuation_stddev = null;
        }

        /// <summary>
        /// Subclasses must style _torque and _speed before calling this, because each statistic
        /// copies its source's properties. Here only power and the time-constant alias are styled
        /// directly, before the copies run.
        /// </summary>
        protected override void UpdateOperationProperties()
        {
            // This measurement method uses the following data propagation signals:
            // - Power             // Mechanische Leistung
            // - Torque            // Drehmoment
            // - TimeConstant      // Instationaere Zeit
            // - MechanicalSpeed   // Drehzahl
            GenericFormulaHelper.SetOperationProperties(_power_mech, "Nm/s", true,
                PowerWizardColors.POWER_MECH_1);

            GenericFormulaHelper.SetOperationProperties(_instantaneousTimeConstant_alias, "s", 
                true,
                PowerWizardColors.INSTANTANEOUS_TIME);

            GenericFormulaHelper.CopyOperationProperties(_speed_mean, _speed);
            GenericFormulaHelper.CopyOperationProperties(_torque_mean, _torque);
            GenericFormulaHelper.CopyOperationProperties(_power_mech_mean, _power_mech);
            GenericFormulaHelper.CopyOperationProperties(_speed_stddev, _speed);
            GenericFormulaHelper.CopyOperationProperties(_torque_stddev, _torque);
            GenericFormulaHelper.CopyOperationProperties(_power_mech_stddev, _power_mech);
            GenericFormulaHelper.CopyOperationProperties(_speed_fluctuation_mean, _speed);
            GenericFormulaHelper.CopyOperationProperties(_torque_fluctuation_mean, _torque);
            GenericFormulaHelper.CopyOperationProperties(_power_mech_fluctuation_mean, _power_mech);
            GenericFormulaHelper.CopyOperationProperties(_speed_fluctuation_stddev, _speed);
            GenericFormulaHelper.CopyOperationProperties(_torque_fluctuation_stddev, _torque);
            GenericFormulaHelper.CopyOperationProperties(_power_mech_fluctuation_stddev, _power_mech);
        }

        /// <summary>
        /// Adds one MechanicalA entry whose data providers are M, n, P_mech and cycleFreq, in that
        /// order. Inputs that do not implement IPWDataProvider are passed on as null, and a null
        /// list means nothing is added.
        /// </summary>
        protected void AddSingleMechanicalMainMeterConfigSetups(IPWFormulaInput M, IPWFormulaInput n,
                                                                IPWFormulaInput P_mech,
                                                                IPWFormulaInput cycleFreq,
                                                                ref List<IPWMainMeterConfigSetupInfo> mainMeterConfigSetupInfos)
        {
            // Create list of IPWMainMeaurementConfigurations IDs
            MainMeterConfigSetupInfo info
                = new MainMeterConfigSetupInfo(PWConfigSetupInfoId.MechanicalA);
            info.AddDataProvider(M as IPWDataProvider);
            info.AddDataProvider(n as IPWDataProvider);
            info.AddDataProvider(P_mech as IPWDataProvider);
            info.AddDataProvider(cycleFreq as IPWDataProvider);
            mainMeterConfigSetupInfos?.Add(info);
        }
    }
}
