using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Linq;
using Perception.PowerWizard.Data.PowerWizardChannels;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.Tests
{
    /// <summary>
    /// The hardware plug-in of the tests, found by the setup's MEF composition like a provider of
    /// the program (this assembly's name holds "PowerWizard"): demo channels (twelve voltage and
    /// current, six digital and six analog speed and torque, named Demo_1.. alike in every
    /// instance, so a loaded setup finds its channels again) and a formula database of each kind
    /// that keeps the deployed regions.
    /// </summary>
    [Export(typeof(IPWHardwareProvider))]
    public class TestHardwareProvider : IPWHardwareProvider, INotifyPropertyChanged
    {
        private PWAcquisitionState _state = PWAcquisitionState.Idle;

        public TestHardwareProvider()
        {
            DemoPowerWizardChannelOwner owner = new DemoPowerWizardChannelOwner();
            List<IPWChannel> channels = new List<IPWChannel>();
            for (int i = 0; i < 12; i++)
            {
                channels.Add(new DemoPowerWizardChannelVoltageAndCurrent(owner, this));
            }
            for (int i = 0; i < 6; i++)
            {
                channels.Add(new DemoPowerWizardChannelDigitalSpeedAndTorque(owner, this));
                channels.Add(new DemoPowerWizardChannelAnalogSpeedAndTorque(owner, this));
            }
            Channels = new ReadOnlyObservableCollection<IPWChannel>(new ObservableCollection<IPWChannel>(channels));
        }

        public ReadOnlyObservableCollection<IPWChannel> Channels { get; }

        public string Description => "Test hardware";

        public FakeFormulaDatabase RealTime { get; } = new FakeFormulaDatabase(true);

        public FakeFormulaDatabase PostProcessing { get; } = new FakeFormulaDatabase(false);

        IPWFormulaDatabase IPWHardwareProvider.RealTimeFormulaDatabase => RealTime;

        IPWFormulaDatabase IPWHardwareProvider.PostProcessingFormulaDatabase => PostProcessing;

        public PWAcquisitionState AcquisitionState
        {
            get => _state;
            set
            {
                _state = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(AcquisitionState)));
            }
        }

        public IReadOnlyList<double> AvailableAcquisitionSampleRatesFast => new List<double> { 1000, 10000 };

        public double AcquisitionSampleRateFast { get; set; } = 10000;

        public IReadOnlyList<double> AvailableAcquisitionSampleRatesSlow => new List<double> { 100 };

        public double AcquisitionSampleRateSlow { get; set; } = 100;

        public void GenerateTrigger()
        {
        }

        public void MakeValidName(ref string name)
        {
            name = name?.Replace(' ', '_');
        }

        public bool RealTimeFormulaDatabaseInitialized => true;

        public event PropertyChangedEventHandler PropertyChanged;
    }

    /// <summary>
    /// A formula database that keeps its regions as lists of operations.
    /// </summary>
    public class FakeFormulaDatabase : IPWFormulaDatabase
    {
        private readonly bool _rtfdb;

        public FakeFormulaDatabase(bool rtfdb)
        {
            _rtfdb = rtfdb;
        }

        public Dictionary<string, List<IPWFormulaOperation>> Regions { get; } = new Dictionary<string, List<IPWFormulaOperation>>();

        public List<string> Removed { get; } = new List<string>();

        public List<Tuple<string, string>> Renamed { get; } = new List<Tuple<string, string>>();

        public int Defers { get; private set; }

        public void BeginDefer() => Defers++;

        public void DeployRegion(string region, IReadOnlyList<IPWFormulaOperation> operations, bool addToFront = false)
        {
            Regions[region] = operations.ToList();
        }

        public void AddRegionToRemove(string regionToRemove)
        {
            Removed.Add(regionToRemove);
            Regions.Remove(regionToRemove);
        }

        public void AddRegionToRename(string oldName, string newName) => Renamed.Add(Tuple.Create(oldName, newName));

        public bool EndDefer()
        {
            Defers--;
            return true;
        }

        public IPWFormulaFactory FormulaFactory => new FakeFormulaFactory(_rtfdb);

        public bool Initialized => true;

        /// <summary>
        /// The names of the operations of a region that have one.
        /// </summary>
        public List<string> Names(string region) => Regions[region].Select(o => o.Name).Where(n => !string.IsNullOrEmpty(n)).ToList();
    }

    public class FakeFormulaFactory : IPWFormulaFactory
    {
        public FakeFormulaFactory(bool rtfdb)
        {
            IsRTFDB = rtfdb;
        }

        public bool OperationSupported(PWFormulas type) => true;

        public IPWFormulaOperation CreateOperation(PWFormulas type, params IPWFormulaInput[] inputs) => new FakeOperation(type, inputs);

        public bool IsRTFDB { get; }
    }

    /// <summary>
    /// An operation; named, it stands for its name, else for "Formula(input;input)". A live
    /// value update goes to its first input, as the database's alias passes it on.
    /// </summary>
    public class FakeOperation : IPWFormulaOperation, IPWFormulaInput, IPWUpdateValue
    {
        public FakeOperation(PWFormulas formula, IPWFormulaInput[] inputs)
        {
            Formula = formula;
            Inputs = inputs;
        }

        public PWFormulas Formula { get; }

        public string Name { get; set; }

        public string Units { get; set; }

        public Color Color { get; set; }

        public double ScalingFactor { get; set; }

        public bool StorageEnabled { get; set; }

        public string GroupName { get; set; }

        public IPWFormulaInput[] Inputs { get; }

        public string Expression => Formula + "(" + string.Join(";", Inputs.Select(i => i?.RealTimeExpression ?? "null")) + ")";

        public string RealTimeExpression => string.IsNullOrEmpty(Name) ? Expression : Name;

        public string PostProcessingExpression => RealTimeExpression;

        public PWSignalType SignalType { get; set; }

        public void Update(double value) => (Inputs.FirstOrDefault() as IPWUpdateValue)?.Update(value);
    }
}

namespace Perception.PowerWizard.Data.Tests
{
    /// <summary>
    /// The comment plug-in of the tests.
    /// </summary>
    [Export(typeof(IPWCommentHandler))]
    public class TestCommentHandler : IPWCommentHandler
    {
        public string Comment { get; set; }
    }

    /// <summary>
    /// The data-source plug-in of the tests: one recorded signal.
    /// </summary>
    [Export(typeof(IPWDataSourceManager))]
    public class TestDataSourceManager : IPWDataSourceManager
    {
        public ReadOnlyObservableCollection<IPWDataProvider> DataSources { get; } =
            new ReadOnlyObservableCollection<IPWDataProvider>(new ObservableCollection<IPWDataProvider> { new FakeDataProvider("Recorded", t => t, 0.1, 1) });
    }
}
