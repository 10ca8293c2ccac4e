/*
 * Keeps a list of wizard data providers that mirrors the named, storage-enabled real-time formulas
 * the shared formula manager holds for one mainframe. The constructor subscribes to the manager's
 * deployment-finished and mainframe-added events and builds the list once. Each event that
 * concerns this mainframe reruns Update, which reconciles the list with the manager's current
 * formulas under a lock on the list. Providers whose formula has gone are disposed after the lock
 * is released, and DataProviders is announced only when a provider was added or removed. Disposing
 * unsubscribes from the manager and disposes every remaining provider.
 */
using Perception.Core.Property;
using Perception.ILO.Engine;
using Perception.PowerWizard.Interfaces;
using Perception.RTFormulaDatabase;
using System.Collections.Generic;
using System.Linq;

namespace Perception.PowerWizard.TALBEVIO.AcquisitionSystem
{
    /// <summary>
    /// The stored real-time formulas of a mainframe as data providers of the wizard (signal type
    /// RTFDB, group "RTFormulas"), listed again whenever the mainframe's formula table has been
    /// deployed; "DataProviders" is raised when the list changed.
    /// </summary>
    internal class GHSRTFormulasObserver : PropertyChanged
    {
        private const string GROUP_NAME = "RTFormulas";

        private readonly CtrlMainFrame _mainframe;
        private readonly IPWHardwareProvider _provider;
        /// <summary>
        /// Taken from the singleton and set to null on dispose, which is why later reads use ?. and
        /// the dispose path checks it first.
        /// </summary>
        private RTFormulasManager _manager = RTFormulasManager.Instance;
        /// <summary>
        /// Also the lock object: the getter, Update and dispose all lock on it, so a reader never
        /// sees a half-reconciled list.
        /// </summary>
        private List<FormulaDataProvider> _dataProviders = new List<FormulaDataProvider>();

        public GHSRTFormulasObserver(CtrlMainFrame mainframe, IPWHardwareProvider provider)
        {
            _mainframe = mainframe;
            _provider = provider;
            _manager.DeploymentFinished += OnDeploymentFinished;
            _manager.MainFrameAdded += OnMainFrameAdded;
            Update();
        }

        internal IReadOnlyList<IPWDataProvider> DataProviders
        {
            get
            {
                // Returns a copy, so callers can iterate it while Update changes the underlying
                // list.
                lock (_dataProviders)
                    return _dataProviders.Cast<IPWDataProvider>().ToList();
            }
        }

        private void OnMainFrameAdded(CtrlMainFrame mainframe)
        {
            // Reference comparison: only the event for this observer's own mainframe triggers a
            // rebuild.
            if (mainframe == _mainframe)
                Update();
        }

        private void OnDeploymentFinished(RTFormulas sender, CtrlRTFormulaDBDeploymentReason reason, CtrlRTFormulaDBResult status)
        {
            // A null sender never matches; after dispose the manager is null, so the right side is
            // null and nothing is rebuilt.
            if (sender != null && sender == _manager?.GetRTFormulasFromMainframe(_mainframe))
                Update();
        }

        /// <summary>
        /// Keeps the provider of a formula still stored, adds those of new ones and drops the rest.
        /// </summary>
        private void Update()
        {
            RTFormulas formulas = _manager?.GetRTFormulasFromMainframe(_mainframe);
            // With no formula table the stored list is empty, so every existing provider is
            // removed and disposed.
            var stored = formulas == null ? new List<RTFormula>()
                : formulas.GetRTFormulas().Where(f => !string.IsNullOrEmpty(f.Name) && f.StorageEnabled).ToList();
            // The factory is null when there is no provider or database, or when the factory is of
            // another type; new providers are then built with a null factory.
            var factory = _provider?.RealTimeFormulaDatabase?.FormulaFactory as GHSRTFDBFormulaFactory;
            bool changed = false;
            List<FormulaDataProvider> removed;
            lock (_dataProviders)
            {
                // Matching uses the formula objects' equality. Example: with stored formulas {A,
                // B} and providers for {A, C}, C is removed, A is kept and a provider is added for
                // B.
                removed = _dataProviders.Where(p => !stored.Contains(p.Formula)).ToList();
                changed = removed.Count > 0;
                _dataProviders.RemoveAll(removed.Contains);
                foreach (var formula in stored.Where(f => _dataProviders.All(p => p.Formula != f)))
                {
                    _dataProviders.Add(new FormulaDataProvider(factory, formula));
                    changed = true;
                }
            }
            // Disposal runs outside the lock, so no dispose work happens while the list is locked.
            foreach (var provider in removed)
                provider.Dispose();
            if (changed)
                NotifyPropertyChanged(nameof(DataProviders));
        }

        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                if (_manager != null)
                {
                    _manager.DeploymentFinished -= OnDeploymentFinished;
                    _manager.MainFrameAdded -= OnMainFrameAdded;
                    _manager = null;
                }
                lock (_dataProviders)
                {
                    foreach (var provider in _dataProviders)
                        provider.Dispose();
                    _dataProviders.Clear();
                }
            }
            base.DisposeInternal(disposing);
        }

        /// <summary>
        /// A stored formula of the table as a data provider.
        /// </summary>
        private class FormulaDataProvider : RTFDBDataProviderItem
        {
            internal FormulaDataProvider(GHSRTFDBFormulaFactory factory, RTFormula formula)
                : base(factory, new IPWFormulaInput[0])
            {
                Name = formula.Name;
                GroupName = GROUP_NAME;
                SignalType = PWSignalType.RTFDB;
                Formula = formula;
            }

            internal override string Expression => Formula?.Expression ?? string.Empty;
        }
    }
}
