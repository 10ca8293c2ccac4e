using Perception.ILO;
using Perception.ILO.Engine;
using Perception.PowerWizard.TALBEVIO.Helpers;
using Perception.RTFormulaDatabase;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Perception.PowerWizard.TALBEVIO.AcquisitionSystem
{
    /// <summary>
    /// Capability updater for real-time formulas: registered formulas are blocked except for
    /// their field-bus publishing and protocol settings, and the result type of an event formula.
    /// </summary>
    internal class RTFormulaCapabilityRestrictor : ICapabilitiesUpdater<RTFormulaCapabilities>, IDisposable
    {
        #region Private members and construction
        private bool _disposedValue;
        private readonly object m_objCapslock = new object();
        /// <summary>
        /// Maps each registered formula to the region that registered it, so Clear can drop one
        /// region's formulas only.
        /// </summary>
        private Dictionary<RTFormula, string> _registeredFormulas = new Dictionary<RTFormula, string>();
        /// <summary>
        /// Formula databases with at least one registered range, used to find the mainframes they
        /// run on.
        /// </summary>
        private List<RTFormulas> _usedFormulas = new List<RTFormulas>();

        public RTFormulaCapabilityRestrictor()
        {
            //Register this as the updater
            RTFormula.RegisterCapabilitiesUpdater(this);
        }
        #endregion Private members and construction

        #region Internal / Public members

        /// <summary>
        /// Internal method to register formulas with the restriction. Must be called when the formulas are used.
        /// </summary>
        /// <param name="region"></param>
        /// <param name="formulas"></param>
        /// <param name="nFirst"></param>
        /// <param name="nLast"></param>
        internal void RegisterFormulas(string region, RTFormulas formulas, int nFirst, int nLast)
        {
            // Both ends are inclusive, for example 3 and 5 register the formulas at indexes 3, 4
            // and 5.
            for (int i = nFirst; i <= nLast; i++)
            {
                AddFormula(region, formulas[i]);
            }

            // The database is added once even when several ranges of it are registered.
            if (!_usedFormulas.Contains(formulas))
            {
                _usedFormulas.Add(formulas);
            }
        }

        /// <summary>
        /// Internal method to unregister formulas with the restriction. Must be called when the formulas are not used anymore.
        /// </summary>
        /// <param name="formulas"></param>
        internal void UnregisterFormulas(RTFormulas formulas)
        {
            if (formulas is null)
                return;

            // Removes every formula of the database, not only the registered range; unregistered
            // ones are skipped by RemoveFormula.
            var formulaSet = formulas.GetRTFormulas();
            foreach (var formula in formulaSet)
            {
                RemoveFormula(formula);
            }
            _usedFormulas.Remove(formulas);
        }

        /// <summary>
        /// Builds a new list each time, holding every mainframe once and leaving out databases with
        /// no mainframe.
        /// </summary>
        internal IReadOnlyCollection<CtrlMainFrame> UsedMainframes
        {
            get
            {
                List<CtrlMainFrame> ret = new List<CtrlMainFrame>();

                var manager = RTFormulasManager.Instance;

                foreach (var formulas in _usedFormulas)
                {
                    var mainframe = manager.GetMainframe(formulas);
                    if(mainframe != null && !ret.Contains(mainframe))
                    {
                        ret.Add(mainframe);
                    }
                }

                return ret;
            }
        }

        private void AddFormula(string region, RTFormula formula)
        {
            // A formula already registered by another region keeps its first region and is hooked
            // only once.
            lock (m_objCapslock)
            {
                if (_registeredFormulas.ContainsKey(formula) == false)
                {
                    Perception.Core.Property.PropertyChanged.HookPropertyChanged(formula, formulaChanged);
                    _registeredFormulas.Add(formula, region);
                }
            }
        }

        private void RemoveFormula(RTFormula formula)
        {
            lock (m_objCapslock)
            {
                if (_registeredFormulas.ContainsKey(formula) == true)
                {
                    Perception.Core.Property.PropertyChanged.UnhookPropertyChanged(formula, formulaChanged);
                    _registeredFormulas.Remove(formula);
                }
            }
        }

        internal void Clear(string region)
        {
            // Works on a copy because RemoveFormula changes the dictionary while it is being
            // enumerated.
            Dictionary<RTFormula, string> copy;
            lock (m_objCapslock)
                copy = new Dictionary<RTFormula, string>(_registeredFormulas);
            foreach(var kvp in copy)
            {
                if(region == kvp.Value)
                {
                    RemoveFormula(kvp.Key);
                }
            }
            copy.Clear();
        }

        private void formulaChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // A disposed formula removes itself, so the dictionary holds no disposed entries.
            if ("IsDisposed" == e.PropertyName)
            {
                RTFormula formula = sender as RTFormula;
                if (formula != null && formula.IsDisposed == true)
                {
                    RemoveFormula(formula);
                }
            }
        }

        /// <summary>
        /// Returns the highest line number among registered formulas of this database, or 0 when it
        /// has none.
        /// </summary>
        internal int GetLastRestrictedFormulaIndex(RTFormulas formulaDB)
        {
            int lastIndex = 0;
            foreach (var item in _registeredFormulas.Keys)
            {
                if (formulaDB == item.Owner)
                {
                    if (item.LineNumber > lastIndex)
                    {
                        lastIndex = item.LineNumber;
                    }
                }
            }
            return lastIndex;
        }

        #endregion Internal / Public members

        #region ICapabilitiesUpdater
        void ICapabilitiesUpdater<RTFormulaCapabilities>.Update(RTFormulaCapabilities SettingItem, object sender, ref Capabilities args)
        {
            //Try to cast to the formula
            var fm = sender as RTFormula;
            if (fm == null)
                //if not possible return
                return;

            //Check if the restriction is bypassed
            if (RestrictionHelper.UnblockAllSettings)
                return;

            //Directly allow some settings....
            switch (SettingItem)
            {
                //Allow the result type to be changed while in restricted mode, as long as the formula has an event result
                case RTFormulaCapabilities.RTFormulaCapabilities_FormulaResultType:
                    // Result type stays editable only while it is event; any other result type is
                    // blocked like the rest.
                    if (fm.ResultType == CtrlRTFormulaDBResultType.RTFormulaDBResultType_InstantaneousBooleanValue)
                    {
                        return;
                    }
                    break;
                // Publishing the formula's data to the field buses and its protocol settings stay
                // free: they are the settings a redeployment keeps.
                case RTFormulaCapabilities.RTFormulaCapabilities_PublishToEtherCAT:
                case RTFormulaCapabilities.RTFormulaCapabilities_PublishToCANBus:
                case RTFormulaCapabilities.RTFormulaCapabilities_PublishToGENDAQAPI:
                case RTFormulaCapabilities.RTFormulaCapabilities_PublishToXCPonEthernet:
                    return;
                case RTFormulaCapabilities.RTFormulaCapabilities_EtherCATOneBasedObjectID:
                case RTFormulaCapabilities.RTFormulaCapabilities_CANBusID:
                case RTFormulaCapabilities.RTFormulaCapabilities_CANMessageID:
                case RTFormulaCapabilities.RTFormulaCapabilities_CANMessageStartBit:
                case RTFormulaCapabilities.RTFormulaCapabilities_CANMessageNrOfBits:
                case RTFormulaCapabilities.RTFormulaCapabilities_CANMessageSignalName:
                case RTFormulaCapabilities.RTFormulaCapabilities_FieldBusName:
                    return;
                default:
                    break;
            }

            //Check if we must restrict the formula, if it is one of the registered formulas limit it
            lock (m_objCapslock)
            {
                if (_registeredFormulas.ContainsKey(fm))
                {
                    args = RestrictionHelper.RestictCapability(args);
                }
            }
        }
        #endregion ICapabilitiesUpdater

        #region IDisposable Support

        // This code added to correctly implement the disposable pattern.
        void IDisposable.Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    RTFormula.UnregisterCapabilitiesUpdater(this);
                }

                // Handlers are unhooked even when disposing is false, so no formula keeps calling
                // back into a disposed restrictor.
                foreach (var item in _registeredFormulas)
                {
                    Perception.Core.Property.PropertyChanged.UnhookPropertyChanged(item.Key, formulaChanged);
                }
                _registeredFormulas.Clear();

                _disposedValue = true;
            }
        }
        #endregion IDisposable Support
    }
}
