using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Perception.Core.Property;
using Perception.Core.Serialization;
using Perception.PowerWizard.Data.DataHandling;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.CycleDetector
{
    /// <summary>
    /// Base of the cycle providers: its identifier (a default "CycleDetector" + number), its
    /// manager and info, the users registered with it, and the formulas of its last generation.
    /// Derived classes build the formulas (cycle master, check and frequency, named Identifier +
    /// c_CycleMaster, c_CycleCheck and c_CycleFrequency) and say whether they are valid.
    /// </summary>
    [Serializable]
    internal abstract class CycleProvider : PropertyChanged, IPWCycleProvider, IPWDisposing
    {
        internal const string c_CycleMaster = ".Cycle_Master";
        internal const string c_CycleCheck = ".Cycle_Check";
        internal const string c_CycleFrequency = ".Frequency";
        private const string c_DefaultName = "CycleDetector";

        /// <summary>
        /// Numbers the default identifiers; the manager sets it back to 1 when no provider is left.
        /// </summary>
        internal static int s_NameCounter = 1;

        private const string serIdentifier = "CycleProvider.Identifier";
        private const string serParent = "CycleProvider.Parent";

        protected IPWCycleProviderManager _parent;
        private IPWCycleProviderInfo _info;
        private string _identifier;
        private readonly List<IPWCycleProviderUser> _users = new List<IPWCycleProviderUser>();
        private IPWFormulaInput _cycleMaster, _cycleCheck, _cycleFrequency;
        [NonSerialized]
        private IPWFormulaDatabase _generatedFor;

        protected CycleProvider(IPWCycleProviderManager parent, IPWCycleProviderInfo info)
        {
            _parent = parent;
            _info = info;
            _identifier = c_DefaultName + s_NameCounter++;
        }

        protected CycleProvider(SerializationInfo info, StreamingContext context)
        {
            _identifier = SerializationHelper.GetValue(info, serIdentifier, c_DefaultName + s_NameCounter++);
            _parent = SerializationHelper.GetValue(info, serParent, (IPWCycleProviderManager)null);
        }

        #region To be given by the derived providers

        protected abstract IPWFormulaInput CreateFormulas(IPWFormulaDatabase database, out IReadOnlyList<IPWFormulaOperation> operations, out IPWFormulaInput cycleCheck, out IPWFormulaInput cycleFreq);

        protected abstract bool Valid { get; }

        protected abstract IReadOnlyCollection<string> InvalidReasons { get; }

        public abstract void GetConfig(ref Dictionary<string, string> config);

        public abstract void SetConfig(ref Dictionary<string, string> config);

        /// <summary>
        /// Disposes the formulas of the last generation and forgets them.
        /// </summary>
        internal abstract void DisposeFormulas();

        /// <summary>
        /// A text of tab-separated lines that describes the setup.
        /// </summary>
        protected abstract string GetSetupDescription();

        /// <summary>
        /// Applies units and colours to the formulas; the base has nothing of its own.
        /// </summary>
        protected virtual void UpdateOperationProperties()
        {
        }

        /// <summary>
        /// The info of the manager's kind that creates this type (after loading, when the info is
        /// not stored).
        /// </summary>
        protected virtual IPWCycleProviderInfo FindInfoByType()
        {
            if (_parent?.AvailableProviders == null)
            {
                return null;
            }
            foreach (IPWCycleProviderInfo info in _parent.AvailableProviders)
            {
                if (info.ProviderType == GetType())
                {
                    return info;
                }
            }
            return null;
        }

        #endregion

        /// <summary>
        /// The identifier; also the group and the name prefix of the formulas.
        /// </summary>
        internal string Identifier
        {
            get => _identifier;
            set
            {
                if (_identifier != value)
                {
                    _identifier = value;
                    NotifyPropertyChanged(nameof(IPWCycleProvider.Identifier));
                }
            }
        }

        protected IPWCycleProviderManager Parent => _parent;

        protected Diagram Diagram => _parent?.Parent?.Diagram as Diagram;

        /// <summary>
        /// True while a measurement point takes its cycles from this provider.
        /// </summary>
        internal bool IsUsed => _users.Count > 0;

        internal string SetupDescription => GetSetupDescription();

        /// <summary>
        /// Starts a generation of the whole diagram: the formulas are built again for the first
        /// measurement point that asks for them.
        /// </summary>
        internal void BeginGeneration()
        {
            _generatedFor = null;
        }

        /// <summary>
        /// Called once the loaded graph stands: finds the info again.
        /// </summary>
        protected void OnDeserialization()
        {
            if (_info == null)
            {
                _info = FindInfoByType();
            }
        }

        #region IPWCycleProvider

        string IPWCycleProvider.Identifier
        {
            get => Identifier;
            set => Identifier = value;
        }

        /// <summary>
        /// Builds the formulas anew into database (the old ones are disposed) and returns the cycle
        /// master; without a database nothing is built. Within one generation of the diagram the
        /// operations are handed out once, to the region of the first measurement point using
        /// this provider; the others get the same formulas and no operations.
        /// </summary>
        IPWFormulaInput IPWCycleProvider.GenerateFormulas(IPWFormulaDatabase database, out IReadOnlyList<IPWFormulaOperation> operations, out IPWFormulaInput cycleCheck, out IPWFormulaInput cycleFreq)
        {
            operations = new List<IPWFormulaOperation>();
            cycleCheck = null;
            cycleFreq = null;
            if (database == null)
            {
                return null;
            }
            if (_generatedFor == database && _cycleMaster != null)
            {
                cycleCheck = _cycleCheck;
                cycleFreq = _cycleFrequency;
                return _cycleMaster;
            }
            DisposeFormulas();
            _cycleMaster = CreateFormulas(database, out operations, out cycleCheck, out cycleFreq);
            _cycleCheck = cycleCheck;
            _cycleFrequency = cycleFreq;
            _generatedFor = database;
            return _cycleMaster;
        }

        /// <summary>
        /// The formulas of the last generation, built now when there are none for database.
        /// </summary>
        IPWFormulaInput IPWCycleProvider.GetCycleFormulas(IPWFormulaDatabase database, out IPWFormulaInput cycleCheck, out IPWFormulaInput cycleFreq)
        {
            if (_cycleMaster == null || _generatedFor != database)
            {
                return ((IPWCycleProvider)this).GenerateFormulas(database, out _, out cycleCheck, out cycleFreq);
            }
            cycleCheck = _cycleCheck;
            cycleFreq = _cycleFrequency;
            return _cycleMaster;
        }

        int IPWCycleProvider.RegisterUser(IPWCycleProviderUser user)
        {
            if (user != null && !_users.Contains(user))
            {
                _users.Add(user);
                NotifyPropertyChanged(nameof(IPWCycleProvider.RegisteredUsers));
            }
            return _users.Count;
        }

        int IPWCycleProvider.UnregisterUser(IPWCycleProviderUser user)
        {
            if (_users.Remove(user))
            {
                NotifyPropertyChanged(nameof(IPWCycleProvider.RegisteredUsers));
            }
            return _users.Count;
        }

        IReadOnlyList<IPWCycleProviderUser> IPWCycleProvider.RegisteredUsers => _users.AsReadOnly();

        IPWCycleProviderInfo IPWCycleProvider.Information => _info ?? (_info = FindInfoByType());

        IPWCycleProviderManager IPWCycleProvider.Parent => _parent;

        bool IPWCycleProvider.Valid => Valid;

        IReadOnlyCollection<string> IPWCycleProvider.InvalidReasons => InvalidReasons;

        #endregion

        #region IPWDisposing

        private event EventHandler _disposing;

        event EventHandler IPWDisposing.Disposing
        {
            add { _disposing += value; }
            remove { _disposing -= value; }
        }

        #endregion

        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                _disposing?.Invoke(this, EventArgs.Empty);
                DisposeFormulas();
                _cycleMaster = _cycleCheck = _cycleFrequency = null;
                _users.Clear();
            }
            base.DisposeInternal(disposing);
        }

        protected new virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(serIdentifier, _identifier);
            info.AddValue(serParent, _parent, typeof(IPWCycleProviderManager));
        }
    }
}
