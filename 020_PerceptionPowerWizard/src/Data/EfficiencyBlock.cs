/*
 * Models one efficiency block of a power diagram. It sums the active power of its input items and
 * of its output items, builds efficiency and power-loss formulas from the two sums in the chosen
 * direction, and deploys them as a region named after the block in a formula database found
 * through those items. GenerateFormulas drives this work; for the rtfdb database it also keeps the
 * operations, registers them with a private data slicer and refreshes the main meters setup. The
 * slicer follows the hardware manager's acquisition state and, together with the items, supplies
 * the meter and display provider lists that EndDefer seeds and prunes. Names are kept unique among
 * the diagram's blocks, renames and disposal are passed on to the database regions, and state is
 * saved through ISerializable and rebuilt by the protected constructor.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Perception.Core.Property;
using Perception.PowerWizard.Data.DataHandling;
using Perception.PowerWizard.Data.Formula;
using Perception.PowerWizard.Data.MeasurementMethods;
using Perception.PowerWizard.Data.Properties;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Shared;
using Perception.Core.Extensions;
using Perception.Core.Serialization;

namespace Perception.PowerWizard.Data
{
    /// <summary>
    /// Holds the block's inputs, outputs, direction, layout and meter setups, and the formula
    /// inputs generated from them. Change notifications go through the PropertyChanged base class,
    /// and a Disposing event goes through IPWDisposing. Most members are explicit interface
    /// implementations, so callers reach them through the interfaces rather than through the class
    /// itself.
    /// </summary>
    [Serializable]
    public class EfficiencyBlock : Perception.Core.Property.PropertyChanged, IPWEfficiencyBlock, IPWBlockLocation, IPWDisplaySetup,
                                           IPWMeterSetup, IPWLiveLayoutSetup, IPWDataProvidersSource, IPWPreferredSetpointSetup, ISerializable, IPWDisposing
    {
        #region private variables

        /// <summary>
        /// Owning diagram. It supplies the sibling block list used for name uniqueness, the
        /// hardware manager used for name validation, and the averaging inputs used by the mean
        /// formulas.
        /// </summary>
        private IPWDiagram                                              _diagram                       = null;
        /// <summary>
        /// Created in Construct for this block alone. The generated rtfdb operations are registered
        /// on it, and it is started or stopped as the acquisition state changes.
        /// </summary>
        private IPWDataSlicer                                           _dataSlicer                    = null;
        /// <summary>
        /// Operations from the last rtfdb generation. RegisterFormulas and UnregisterFormulas both
        /// walk this list, so it is unregistered from the slicer before it is disposed or replaced;
        /// otherwise the old operations would stay on the slicer.
        /// </summary>
        private IReadOnlyList<IPWFormulaOperation>                      _RTFDB_formulas                = null;
        /// <summary>
        /// Manager whose AcquisitionState changes start and stop the slicer.
        /// SetPowerWizardHardwareManager changes it; on deserialisation it is assigned and hooked
        /// directly, so the property-changed subscription always follows this field.
        /// </summary>
        private IPWHardwareManager                                      _powerWizardHardwareManager    = null;
        /// <summary>
        /// Chooses which branch of CreateFormulas builds the efficiency and loss formulas. New
        /// blocks start with input to output, and the value is serialised as an int.
        /// </summary>
        private PWEfficiencyDirections                                  _efficiencyDirectionCalculation= PWEfficiencyDirections.InputToOutput;
        /// <summary>
        /// Grid position as (row, column). The deserialising constructor falls back to (-1, -1),
        /// and the Location setter compares by reference.
        /// </summary>
        private Tuple<int, int>                                         _location                      = null;
        /// <summary>
        /// Layout state behind the display, meter and live layout interface properties. Several of
        /// those accessors use it without a null check, so they only work between construction and
        /// disposal.
        /// </summary>
        private LiveLayoutSetup                                         _setup                         = null;

        /// <summary>
        /// Block name. It also names the block's formula region in each database and prefixes every
        /// generated formula name, e.g. Eff1.P_in and Eff1.P_loss.
        /// </summary>
        private string                                                  _name                          = string.Empty;
        /// <summary>
        /// Items whose active powers are summed into P_in. Null entries are allowed; the validity
        /// checks and the sums skip them. The collection is hooked from construction and set to
        /// null on disposal.
        /// </summary>
        private ObservableCollection<IPWEfficiencyItem>                 _inputs                        = new ObservableCollection<IPWEfficiencyItem>();
        /// <summary>
        /// Items whose active powers are summed into P_out, handled exactly like the inputs.
        /// </summary>
        private ObservableCollection<IPWEfficiencyItem>                 _outputs                       = new ObservableCollection<IPWEfficiencyItem>();
        /// <summary>
        /// While true, the next UpdateMeterPowerWizardDataProviders call with allowInit seeds the
        /// meter selection. The flag stays true for as long as that seeding selects nothing.
        /// </summary>
        private bool                                                    _initMeterDataProvidersSetup   = true;
        /// <summary>
        /// Display counterpart of the meter seeding flag, used by
        /// UpdateDisplayPowerWizardDataProviders in the same way.
        /// </summary>
        private bool                                                    _initDisplayDataProvidersSetup = true;
        /// <summary>
        /// Name last pushed to the data provider groups by EndDefer. It starts empty, so the first
        /// EndDefer after construction propagates the current name, e.g. from "" to "Eff1".
        /// </summary>
        private string                                                  _previousName                  = string.Empty;

        /// <summary>
        /// Base for default names. The public constructor appends s_NameCounter to it (Eff1, Eff2,
        /// ...), and GetUniqueName falls back to it when a name is blank or whitespace.
        /// </summary>
        private const string                                            EFFICIENCYBLOCK_NAME           = "Eff";

        /// <summary>
        /// Main meters setup, created with this block passed as both constructor arguments. It is
        /// rebuilt on deserialisation, re-initialised after each rtfdb generation and told about
        /// group renames.
        /// </summary>
        private EfficiencyBlockMainMetersSetup                          _mainMetersSetup               = null;

        /// <summary>
        /// Main meter configurations offered for historical use, replaced by each rtfdb generation.
        /// It is empty when the block is invalid, and null when CreateFormulas stops early or after
        /// disposal.
        /// </summary>
        private IReadOnlyList<IPWMainMeterConfigSetupInfo>              _possibleMainMeterConfigSetupInfos = new List<IPWMainMeterConfigSetupInfo>();

        #region Formula properties

        //INF Calculation
        private IPWFormulaInput _efficiency;
        /// <summary>
        /// Formula inputs from the last generation, written through StoreFormula in CreateFormulas.
        /// Which of them are set depends on the direction, e.g. efficiency mode fills only the
        /// input to output pair and the mode. _efficiency holds the primary efficiency: the output
        /// to input one for that direction, the input to output one otherwise.
        /// </summary>
        private IPWFormulaInput _power_in;
        private IPWFormulaInput _power_out;
        private IPWFormulaInput _effInputToOutput;
        private IPWFormulaInput _powerLossInputToOutput;
        private IPWFormulaInput _effOutputToInput;
        private IPWFormulaInput _powerLossOutputToInput;
        private IPWFormulaInput _efficiencyMode;

        /// <summary>
        /// Average-mean formulas built on the directional efficiency and loss results.
        /// CleanupRTFDBFormulas disposes these four before clearing them, whereas the fields above
        /// are only set to null.
        /// </summary>
        private IPWFormulaInput _effInputToOutput_mean;
        private IPWFormulaInput _powerLossInputToOutput_mean;
        private IPWFormulaInput _effOutputToInput_mean;
        private IPWFormulaInput _powerLossOutputToInput_mean;

        #endregion

        /// <summary>
        /// Shared counter for default names. It is incremented once per block built by the public
        /// constructor, not on deserialisation. A name it produces can still be changed by
        /// GetUniqueName if another block already uses it.
        /// </summary>
        internal static int                                             s_NameCounter                  = 1;        

        #endregion

        #region Serialization names

        //Basics
        private const string    serDiagram                              = "EfficiencyBlock.Diagram";
        /// <summary>
        /// Serialization keys read back by the protected constructor. Renaming a key would stop
        /// values saved earlier from being found under it.
        /// </summary>
        private const string    serName                                 = "EfficiencyBlock.Name";
        private const string    serInputs                               = "EfficiencyBlock.Inputs";
        private const string    serOutputs                              = "EfficiencyBlock.Outputs";
        private const string    serPowerWizardHardwareManager           = "EfficiencyBlock.PowerWizardHardwareManager";
        //Efficiency calculation direction
        private const string    serEfficiencyDirectionCalculation       = "EfficiencyBlock.EfficiencyDirectionCalculation";
        //Data provider setup
        private const string    serPrefix                              = "EfficiencyBlock.";
        //Block layout
        private const string    serInitMeterDataProvidersSetup          = "EfficiencyBlock.InitMeterDataProvidersSetup";
        private const string    serInitDisplayDataProvidersSetup        = "EfficiencyBlock.InitDisplayDataProvidersSetup";
        private const string    serLocation                             = "EfficiencyBlock.Location";

        #endregion
        #region constructors

        /// <summary>
        /// creates a new efficiency block
        /// </summary>
        /// <param name="diagram"></param>
        /// <param name="powerWizardHardwareManager"></param>
        public EfficiencyBlock(IPWDiagram diagram, IPWHardwareManager powerWizardHardwareManager)
        {
            // _diagram must be set before SetName, because GetUniqueName reads the hardware
            // manager and the sibling block list through it.
            _diagram = diagram;
            // The counter is post-incremented, so the first block asks for "Eff1" and the next one
            // for "Eff2". The inputs and outputs are still empty here, so GetDatabase returns null
            // and no region rename is queued.
            SetName(string.Format("{0}{1}", EFFICIENCYBLOCK_NAME, s_NameCounter++));

            // New blocks start with ShowAllMeters off. The deserialising constructor sets the same
            // default before its Deserialize call runs.
            _setup = new LiveLayoutSetup(this) { ShowAllMeters = false };

            // Create the efficiency block main meters setup
            _mainMetersSetup = new EfficiencyBlockMainMetersSetup(this, this);

            // Hooks the empty collections so that items added later register this block as a user
            // and are watched for Valid changes.
            HookInputs(_inputs);
            HookOutputs(_outputs);

            // Store PowerWizard Hardware manager
            SetPowerWizardHardwareManager(powerWizardHardwareManager);

            // Construct internal structures
            Construct();
        }

        /// <summary>
        /// Gives the two power sums and both losses the unit W and the phase-1 active power colour,
        /// gives both efficiencies % and the efficiency colour, and gives the mode no unit. It then
        /// copies each directional formula's properties to its mean. Fields left null by the chosen
        /// direction are passed on unchanged. CreateFormulas calls this after storing the new
        /// fields, so the copies come from the current formulas.
        /// </summary>
        protected virtual void UpdateOperationProperties()
        {
            GenericFormulaHelper.SetOperationProperties(_power_in, "W", true, PowerWizardColors.GetActivePowerNPhase(1, 1), 1.0d);
            GenericFormulaHelper.SetOperationProperties(_power_out, "W", true, PowerWizardColors.GetActivePowerNPhase(1, 1), 1.0d);

            GenericFormulaHelper.SetOperationProperties(_effInputToOutput, "%", true, PowerWizardColors.EFF, 1.0d);
            GenericFormulaHelper.SetOperationProperties(_effOutputToInput, "%", true, PowerWizardColors.EFF, 1.0d);

            GenericFormulaHelper.SetOperationProperties(_powerLossInputToOutput, "W", true, PowerWizardColors.GetActivePowerNPhase(1, 1), 1.0d);
            GenericFormulaHelper.SetOperationProperties(_powerLossOutputToInput, "W", true, PowerWizardColors.GetActivePowerNPhase(1, 1), 1.0d);

            GenericFormulaHelper.SetOperationProperties(_efficiencyMode, string.Empty, true, PowerWizardColors.EFF, 1.0d);

            // The means copy from their counterparts, so these calls must follow the sets above,
            // or the means would take stale properties.
            GenericFormulaHelper.CopyOperationProperties(_effInputToOutput_mean, _effInputToOutput);
            GenericFormulaHelper.CopyOperationProperties(_effOutputToInput_mean, _effOutputToInput);
            GenericFormulaHelper.CopyOperationProperties(_powerLossInputToOutput_mean, _powerLossInputToOutput);
            GenericFormulaHelper.CopyOperationProperties(_powerLossOutputToInput_mean, _powerLossOutputToInput);
        }

        // Use only indirectly
        protected EfficiencyBlock(SerializationInfo info, StreamingContext context)
        {
            // Each read passes the current field value or a fresh default as its second argument.
            // The name is restored directly rather than through SetName, so no uniqueness check
            // and no region rename happen while loading.
            _diagram                           = info.GetValue(serDiagram, _diagram);
            _name                              = info.GetValue(serName, _name);

            // The direction is stored as an int and cast back, so the enum member values must stay
            // stable for saved blocks to load with the same direction.
            _efficiencyDirectionCalculation    = (PWEfficiencyDirections) info.GetValue(serEfficiencyDirectionCalculation, (int)_efficiencyDirectionCalculation);

             _location                         = info.GetValue(serLocation, new Tuple<int, int>(-1, -1));

            var inputs                         = info.GetValue(serInputs, new List<IPWEfficiencyItem>());
            // The saved List is wrapped in a new ObservableCollection before hooking, so restored
            // items get property-changed listeners here. RegisterUser is not called for them,
            // because only the collection-changed handler calls it.
            _inputs                            = new ObservableCollection<IPWEfficiencyItem>(inputs);
            HookInputs(_inputs);

            var outputs                        = info.GetValue(serOutputs, new List<IPWEfficiencyItem>());
            _outputs                           = new ObservableCollection<IPWEfficiencyItem>(outputs);
            HookOutputs(_outputs);

            // Assigned and hooked directly, without the unhook step of
            // SetPowerWizardHardwareManager, because no manager has been hooked on this instance
            // yet.
            _powerWizardHardwareManager       = info.GetValue(serPowerWizardHardwareManager, _powerWizardHardwareManager);
            HookPowerWizardHardwareManager(_powerWizardHardwareManager);

            _setup?.Dispose();
            _setup = new LiveLayoutSetup(this) { ShowAllMeters = false };
            // The setup gets the same defaults as in the public constructor and is then filled
            // from the entries under the "EfficiencyBlock." prefix, which GetObjectData writes
            // with the same prefix.
            _setup.Deserialize(serPrefix, info, context);

            _mainMetersSetup?.Dispose();
            _mainMetersSetup = new EfficiencyBlockMainMetersSetup(this, this);
            // Rebuilt after the inputs, outputs and hardware manager are in place, and read with
            // the same prefix GetObjectData uses.
            _mainMetersSetup.Deserialize(serPrefix, info, context);

            // Init meter data providers
            _initMeterDataProvidersSetup = info.GetValue(serInitMeterDataProvidersSetup, false);
            
            // Init display data providers
            _initDisplayDataProvidersSetup = info.GetValue(serInitDisplayDataProvidersSetup, false);

            // Construct internal structures
            Construct();
        }

        #endregion
        #region IPWEfficiencyBlock

        /// <summary>
        /// Typed view of _diagram. It is null when the diagram is not a Diagram; the mean formulas
        /// then receive null averaging inputs and group renames are not passed up.
        /// </summary>
        private Diagram Diagram => _diagram as Diagram;
        IPWDiagram                                                      IPWEfficiencyBlock.Diagram => Diagram;

        /// <summary>
        /// Assigning the current name does nothing. Otherwise SetName may store a different name:
        /// if another block is already called Eff2, assigning Eff2 splits into base Eff and number
        /// 2, the base becomes Eff_, and the stored name becomes Eff_3 if no block uses that.
        /// </summary>
        string                                                          IPWEfficiencyBlock.Name
        {
            get => _name;
            set
            {
                if (_name != value)
                {
                    SetName(value);
                }
            }
        }

        /// <summary>
        /// For the rtfdb database, the old operations are unregistered from the slicer, disposed
        /// and their field references cleared before anything new is built. Afterwards the main
        /// meters setup is re-initialised and the new operations are registered. With rtfdb false,
        /// formulas are still built and deployed, and StoreFormula still updates the fields, but
        /// the returned list and meter configurations are not kept.
        /// </summary>
        void IPWEfficiencyBlock.GenerateFormulas(bool rtfdb)
        {
            if (rtfdb)
            {
                // Always unregister formulas
                UnregisterFormulas(_dataSlicer, _RTFDB_formulas);

                // Disposal follows unregistration, so the slicer is not left holding operations
                // that have already been disposed.
                _RTFDB_formulas?.Dispose();
                _RTFDB_formulas                                             = null;

                //Clean up rtfdb formula references
                CleanupRTFDBFormulas();
            }

            // Valid ignores null items and accepts empty collections, so CreateFormulas can still
            // return null here. Examples are a block with no outputs, or inputs that hold only
            // null. For rtfdb, both of those null results are then stored.
            if ((this as IPWEfficiencyBlock).Valid)
            {
                IReadOnlyList<IPWMainMeterConfigSetupInfo> possibleMainMeterConfigSetupInfos;
                var formulas                                                = CreateFormulas(rtfdb, out possibleMainMeterConfigSetupInfos);
                if (rtfdb)
                {
                    // Only rtfdb results are kept: the operations for the register step below, and
                    // the configurations read through PossibleMainMeterConfigSetups.
                    _RTFDB_formulas                                         = formulas;
                    _possibleMainMeterConfigSetupInfos                      = possibleMainMeterConfigSetupInfos;
                }
            }
            else
            {
                //Must set these to null/empty in case there are invalid inputs/outputs
                if (rtfdb)
                {
                    // An invalid block keeps no operations and offers an empty, rather than null,
                    // configuration list.
                    _RTFDB_formulas                                         = null;
                    _possibleMainMeterConfigSetupInfos                      = new List<IPWMainMeterConfigSetupInfo>();
                }
            }

            // InitMainMeterConfigSetup runs after _possibleMainMeterConfigSetupInfos has been
            // refreshed. Registration comes last, so only the new list reaches the slicer; a null
            // list registers nothing.
            if (rtfdb)
            {
                // Then init main meter setup
                _mainMetersSetup?.InitMainMeterConfigSetup(this);

                // Always register formulas
                RegisterFormulas(_dataSlicer, _RTFDB_formulas);
            }
        }

        // Factory method
        private IReadOnlyList<IPWFormulaOperation> CreateFormulas(bool rtfdb, out IReadOnlyList<IPWMainMeterConfigSetupInfo> possibleMainMeterConfigSetupInfos, bool isLoaded = false)
        {
            // Assigned first so that every early return leaves it null; for rtfdb the caller then
            // stores that null as the possible configurations.
            possibleMainMeterConfigSetupInfos = null;

            // Must have at least one input and one output to make the calculation
            if (_inputs.Count <= 0 || _outputs.Count <= 0)
            {
                // A block with no inputs or no outputs gets no formulas. Null entries still count
                // toward these counts; the validity check below deals with them.
                return null;
            }

            // Avoid creating multiple calculations - but only when not restoring otherwise we may create
            // meters for ourselves when we shouldn't (bug 1231)
            if (!isLoaded)
            {
                // All non-null inputs must be valid in order to mkae the calculation
                if (!AllNonNullInputsValid() || !AllNonNullOutputsValid())
                {
                    // AllNonNullItemsValid also fails when a collection holds only nulls, so a
                    // block needs at least one valid input and one valid output. Passing isLoaded
                    // as true skips this check entirely.
                    return null;
                }
            }

            // Retrieve the database to use
            var database = GetDatabase(rtfdb);
            // The database comes from the first input, or failing that the first output, that is
            // linked to a database of the requested kind. Without one nothing is built or
            // deployed.
            if (database == null)
            {
                return null;
            }

            // The helper collects comments and operations in order. Its Operations are copied into
            // a new list before the using block disposes the helper.
            using (var helper           = new GenericFormulaHelper(database.FormulaFactory))
            {
                // Formula bits
                IPWFormulaInput         efficiency                  = null;
                // P_in and P_out are always assigned. The other results stay null unless the
                // chosen direction builds them, and StoreFormula then receives those nulls.
                IPWFormulaInput         P_in, P_out;                
                IPWFormulaInput         P_in_w_efficiency           = null;
                IPWFormulaInput         P_loss_in_w_efficiency      = null;
                IPWFormulaInput         P_out_w_efficiency          = null;
                IPWFormulaInput         P_loss_out_w_efficiency     = null;
                IPWFormulaInput         effMode                     = null;

                IPWFormulaInput         averageEffInputToOutput                     = null;
                IPWFormulaInput         averagePowerLossInputToOutput               = null;
                IPWFormulaInput         averageEffOutputToInput                     = null;
                IPWFormulaInput         averagePowerLossOutputToInput               = null;

                // Header
                helper.AddCommentSeperator(GenericFormulaHelper.Seperators.asterix);
                helper.AddComment("BLOCK Efficiency " + _name);
                helper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

                #region Total active powers

                helper.AddRegionStart("Total active powers");

                helper.AddComment("START of total incomming active power");
                // One scratch list serves both sums. Items without an ActivePower are left out, so
                // inputs of 400 W and 600 W plus a null item give P_in = 1000 W, named like
                // Eff1.P_in.
                var inputsToSum = new List<IPWFormulaInput>();
                inputsToSum.Clear();
                foreach (var efficiencyItem in _inputs)
                {
                    var input = efficiencyItem?.ActivePower;
                    if (input != null)
                    {
                        inputsToSum.Add(input);
                    }
                }
                P_in = helper.AddSum(_name + ".P_in"
                        , _name
                        , inputsToSum.ToArray());
                helper.AddComment("END of total incomming active power");

                helper.AddCommentSeperator(GenericFormulaHelper.Seperators.dash);

                helper.AddComment("START of total outgoing active power");
                // Cleared only after AddSum has received the inputs as an array, so the output sum
                // starts from an empty list.
                inputsToSum.Clear();
                foreach (var efficiencyItem in _outputs)
                {
                    var input = efficiencyItem?.ActivePower;
                    if (input != null)
                    {
                        inputsToSum.Add(input);
                    }
                }
                P_out = helper.AddSum(_name + ".P_out"
                        , _name
                        , inputsToSum.ToArray());
                helper.AddComment("END of total outgoing active power");

                helper.AddRegionEnd("Total active powers");

                #endregion

                helper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

                #region Efficiency and power loss calculations

                helper.AddRegionStart("Efficiency and power loss calculations");

                // Each handled direction adds exactly one configuration holding P_in, P_out and
                // the efficiency and loss results that branch built. A direction without a case
                // leaves this list empty, although P_in and P_out are still stored and deployed.
                var historicalMeterConfigSetupInfos = new List<IPWMainMeterConfigSetupInfo>();
                switch (_efficiencyDirectionCalculation)
                {
                    case PWEfficiencyDirections.InputToOutput:
                        helper.AddComment("START Efficiency (Eta) (Direction: input to output)");
                        helper.AddComment("Note: //  Efficiency (eta) = Output power / Input power  //  in [% ]");
                        // CreateDivide gives the ratio P_out / P_in, which feeds the ×100
                        // multiplication below; that product is the named result, built from the
                        // block name and GreekCharactersAndNames.ETA.
                        var etaInputToOutput_inter = helper.CreateDivide(new []
                                                                        {
                                                                            P_out,    //Outgoing power
                                                                            P_in      //Incoming power
                                                                        });
                        P_in_w_efficiency = helper.AddMultiplication(_name + "." + MeasurementMethods.GreekCharactersAndNames.ETA
                                          , _name
                                          , new[]
                                                {
                                                    etaInputToOutput_inter,
                                                    new FormulaNumericalInput(100)
                                                });
                        // The mean uses the diagram's averaging time, total samples and skip
                        // inputs. All three are null when _diagram is not a Diagram.
                        averageEffInputToOutput = helper.AddAverageMean(P_in_w_efficiency, _name, Diagram?.AverageTimeFormulaInput, Diagram?.AverageTotalSamplesFormulaInput, Diagram?.AverageSkipFormulaInput);
                        // This branch's efficiency becomes the primary one, exposed through
                        // MapZDataProvider.
                        efficiency = P_in_w_efficiency;
                        helper.AddComment("Note: //  Efficiency larger than 100% indicates system energy is flowing in opposite direction");
                        helper.AddComment("END Efficiency (Eta) (Direction: input to output)");

                        helper.AddCommentSeperator(GenericFormulaHelper.Seperators.dash);

                        helper.AddComment("START Power loss / Verlustleistung (Direction: input to output)");
                        helper.AddComment("Note: //  Power Loss = Input power - Output power  //  in [W ]");
                        // Loss is P_in − P_out: with 1000 W in and 950 W out it is 50 W, and it
                        // turns negative when more power comes out than goes in.
                        P_loss_in_w_efficiency = helper.AddSubtract(_name + ".P_loss"
                                                                   , _name
                                                                   , P_in
                                                                   , P_out);
                        averagePowerLossInputToOutput = helper.AddAverageMean(P_loss_in_w_efficiency, _name, Diagram?.AverageTimeFormulaInput, Diagram?.AverageTotalSamplesFormulaInput, Diagram?.AverageSkipFormulaInput);
                        helper.AddComment("Note: //  Power loss being negative would indicate energy is flowing in opposite direction");
                        helper.AddComment("END Power loss / Verlustleistung (Direction: input to output)");

                        // Set the Signal Type
                        P_in_w_efficiency.SignalType = PWSignalType.Efficiency;

                        // The providers are listed in the order P_in, P_out, efficiency, loss.
                        var historicalMeterConfigSetupInfo1 = new MainMeterConfigSetupInfo(PWConfigSetupInfoId.Efficiency);
                        historicalMeterConfigSetupInfo1.AddDataProvider(P_in as IPWDataProvider);
                        historicalMeterConfigSetupInfo1.AddDataProvider(P_out as IPWDataProvider);
                        historicalMeterConfigSetupInfo1.AddDataProvider(P_in_w_efficiency as IPWDataProvider);
                        historicalMeterConfigSetupInfo1.AddDataProvider(P_loss_in_w_efficiency as IPWDataProvider);
                        historicalMeterConfigSetupInfos?.Add(historicalMeterConfigSetupInfo1);
                        break;
                    // Mirror of the input to output branch with the two powers swapped. P_in = 800
                    // W and P_out = 1000 W give eta = 80 % and loss = P_out − P_in = 200 W. The
                    // results go into the output to input fields.
                    case PWEfficiencyDirections.OutputToInput:
                        helper.AddComment("START Efficiency (Eta) (Direction: output to input)");
                        helper.AddComment("Note: //  Efficiency (eta) = Input power / Output power  //  in [% ]");
                        var etaOutputToInput_inter = helper.CreateDivide(new []
                                                                        {
                                                                            P_in,    //Incoming power
                                                                            P_out    //Outgoing power
                                                                        });
                        P_out_w_efficiency = helper.AddMultiplication(_name + "." + MeasurementMethods.GreekCharactersAndNames.ETA
                                          , _name
                                          , new[]
                                                {
                                                    etaOutputToInput_inter,
                                                    new FormulaNumericalInput(100)
                                                });
                        averageEffOutputToInput = helper.AddAverageMean(P_out_w_efficiency, _name, Diagram?.AverageTimeFormulaInput, Diagram?.AverageTotalSamplesFormulaInput, Diagram?.AverageSkipFormulaInput);
                        // Here the primary efficiency is the output to input result, so
                        // _efficiency and MapZDataProvider follow it.
                        efficiency = P_out_w_efficiency;
                        helper.AddComment("Note: //  Efficiency larger than 100% indicates system energy is flowing in opposite direction");
                        helper.AddComment("END Efficiency (Eta) (Direction: output to input)");

                        helper.AddCommentSeperator(GenericFormulaHelper.Seperators.dash);

                        helper.AddComment("START Power loss / Verlustleistung (Direction: output to input)");
                        helper.AddComment("Note: //  Power Loss = Output power - Input power  //  in [W ]");
                        // Loss is P_out − P_in: 1000 W out and 800 W in give 200 W.
                        P_loss_out_w_efficiency = helper.AddSubtract(_name + ".P_loss"
                                                                   , _name
                                                                   , P_out
                                                                   , P_in);
                        averagePowerLossOutputToInput = helper.AddAverageMean(P_loss_out_w_efficiency, _name, Diagram?.AverageTimeFormulaInput, Diagram?.AverageTotalSamplesFormulaInput, Diagram?.AverageSkipFormulaInput);
                        helper.AddComment("Note: //  Power loss being negative would indicate energy is flowing in opposite direction");
                        helper.AddComment("END Power loss / Verlustleistung (Direction: output to input)");

                        // Set the Signal Type
                        P_out_w_efficiency.SignalType = PWSignalType.Efficiency;

                        var historicalMeterConfigSetupInfo2 = new MainMeterConfigSetupInfo(PWConfigSetupInfoId.Efficiency);
                        historicalMeterConfigSetupInfo2.AddDataProvider(P_in as IPWDataProvider);
                        historicalMeterConfigSetupInfo2.AddDataProvider(P_out as IPWDataProvider);
                        historicalMeterConfigSetupInfo2.AddDataProvider(P_out_w_efficiency as IPWDataProvider);
                        historicalMeterConfigSetupInfo2.AddDataProvider(P_loss_out_w_efficiency as IPWDataProvider);
                        historicalMeterConfigSetupInfos?.Add(historicalMeterConfigSetupInfo2);
                        break;
                    case PWEfficiencyDirections.BothDirections:
                        helper.AddComment("START Efficiency (Eta) (Direction: input to output)");
                        helper.AddComment("Note: //  Efficiency (eta) = Output power / Input power  //  in [% ]");
                        var etaInputToOutput_inter2 = helper.CreateDivide(new[]
                                                                        {
                                                                            P_out,    //Outgoing power
                                                                            P_in      //Incoming power
                                                                        });
                        P_in_w_efficiency = helper.AddMultiplication(_name + "." + MeasurementMethods.GreekCharactersAndNames.ETA + "_I>O"
                                          , _name
                                          , new[]
                                                {
                                                    etaInputToOutput_inter2,
                                                    new FormulaNumericalInput(100)
                                                });
                        averageEffInputToOutput = helper.AddAverageMean(P_in_w_efficiency, _name, Diagram?.AverageTimeFormulaInput, Diagram?.AverageTotalSamplesFormulaInput, Diagram?.AverageSkipFormulaInput);
                        efficiency = P_in_w_efficiency;
                        helper.AddComment("Note: //  Efficiency larger than 100% indicates system energy is flowing in opposite direction");
                        helper.AddComment("END Efficiency (Eta) (Direction: input to output)");

                        helper.AddCommentSeperator(GenericFormulaHelper.Seperators.dash);

                        helper.AddComment("START Efficiency (Eta) (Direction: output to input)");
                        helper.AddComment("Note: //  Efficiency (eta) = Input power / Output power  //  in [% ]");
                        var etaOutputToInput_inter2 = helper.CreateDivide(new[]
                                                                        {
                                                                            P_in,    //Incoming power
                                                                            P_out    //Outgoing power
                                                                        });
                        P_out_w_efficiency = helper.AddMultiplication(_name + "." + MeasurementMethods.GreekCharactersAndNames.ETA + "_O>I"
                                          , _name
                                          , new[]
                                                {
                                                    etaOutputToInput_inter2,
                                                    new FormulaNumericalInput(100)
                                                });
                        averageEffOutputToInput = helper.AddAverageMean(P_out_w_efficiency, _name, Diagram?.AverageTimeFormulaInput, Diagram?.AverageTotalSamplesFormulaInput, Diagram?.AverageSkipFormulaInput);
                        helper.AddComment("Note: //  Efficiency larger than 100% indicates system energy is flowing in opposite direction");
                        helper.AddComment("END Efficiency (Eta) (Direction: output to input)");

                        helper.AddCommentSeperator(GenericFormulaHelper.Seperators.dash);

                        helper.AddComment("START Power loss / Verlustleistung (Direction: input to output)");
                        helper.AddComment("Note: //  Power Loss = Input power - Output power  //  in [W ]");
                        P_loss_in_w_efficiency = helper.AddSubtract(_name + ".P_loss_I>O"
                                                                   , _name
                                                                   , P_in
                                                                   , P_out);
                        averagePowerLossInputToOutput = helper.AddAverageMean(P_loss_in_w_efficiency, _name, Diagram?.AverageTimeFormulaInput, Diagram?.AverageTotalSamplesFormulaInput, Diagram?.AverageSkipFormulaInput);
                        helper.AddComment("Note: //  Power loss being negative would indicate energy is flowing in opposite direction");
                        helper.AddComment("END Power loss / Verlustleistung (Direction: input to output)");

                        helper.AddCommentSeperator(GenericFormulaHelper.Seperators.dash);

                        helper.AddComment("START Power loss / Verlustleistung (Direction: output to input)");
                        helper.AddComment("Note: //  Power Loss = Output power - Input power  //  in [W ]");
                        P_loss_out_w_efficiency = helper.AddSubtract(_name + ".P_loss_O>I"
                                                                   , _name
                                                                   , P_out
                                                                   , P_in);
                        averagePowerLossOutputToInput = helper.AddAverageMean(P_loss_out_w_efficiency, _name, Diagram?.AverageTimeFormulaInput, Diagram?.AverageTotalSamplesFormulaInput, Diagram?.AverageSkipFormulaInput);
                        helper.AddComment("Note: //  Power loss being negative would indicate energy is flowing in opposite direction");
                        helper.AddComment("END Power loss / Verlustleistung (Direction: output to input)");

                        // Set the Signal Type
                        P_in_w_efficiency.SignalType = PWSignalType.Efficiency;
                        P_out_w_efficiency.SignalType = PWSignalType.Efficiency;

                        // This configuration carries six providers: the two sums, then the input
                        // to output efficiency and loss, then the output to input efficiency and
                        // loss.
                        var historicalMeterConfigSetupInfo4 = new MainMeterConfigSetupInfo(PWConfigSetupInfoId.Efficiency);
                        historicalMeterConfigSetupInfo4.AddDataProvider(P_in as IPWDataProvider);
                        historicalMeterConfigSetupInfo4.AddDataProvider(P_out as IPWDataProvider);
                        historicalMeterConfigSetupInfo4.AddDataProvider(P_in_w_efficiency as IPWDataProvider);
                        historicalMeterConfigSetupInfo4.AddDataProvider(P_loss_in_w_efficiency as IPWDataProvider);
                        historicalMeterConfigSetupInfo4.AddDataProvider(P_out_w_efficiency as IPWDataProvider);
                        historicalMeterConfigSetupInfo4.AddDataProvider(P_loss_out_w_efficiency as IPWDataProvider);
                        historicalMeterConfigSetupInfos?.Add(historicalMeterConfigSetupInfo4);
                        break;
                    // Efficiency mode builds a mode formula from both sums, an efficiency value
                    // from the sums and the mode, and scales that value by 100. All results go
                    // into the input to output fields, so the output to input fields and their
                    // means stay null.
                    case PWEfficiencyDirections.EfficiencyMode:
                        helper.AddComment("START Efficiency (Eta) (as ≤100% and mode)");
                        helper.AddComment("Note: //  Efficiency (eta) = Power flowing out of component / Power flowing into component  //  in [% ]");
                        effMode = helper.AddEfficiencyMode(_name + ".EffMode"
                                                                       , _name
                                                                       , P_in
                                                                       , P_out);
                        var efficiencyValue = helper.CreateEfficiencyValue(P_in, P_out, effMode);
                        P_in_w_efficiency = helper.AddMultiplication(_name + "." + MeasurementMethods.GreekCharactersAndNames.ETA
                                          , _name
                                          , new[]
                                                {
                                                    efficiencyValue,
                                                    new FormulaNumericalInput(100)
                                                });
                        averageEffInputToOutput = helper.AddAverageMean(P_in_w_efficiency, _name, Diagram?.AverageTimeFormulaInput, Diagram?.AverageTotalSamplesFormulaInput, Diagram?.AverageSkipFormulaInput);
                        efficiency = P_in_w_efficiency;
                        helper.AddComment("END Efficiency (Eta) (as ≤100% and mode)");

                        helper.AddCommentSeperator(GenericFormulaHelper.Seperators.dash);

                        helper.AddComment("START Power loss / Verlustleistung");
                        helper.AddComment("Note: //  Power Loss = Power flowing into component - Power flowing out of component  //  in [W ]");
                        // In this mode the power loss also takes the mode formula, unlike the
                        // plain subtractions in the other branches.
                        P_loss_in_w_efficiency = helper.AddPowerLoss(_name + ".P_loss"
                                               , _name
                                               , P_in
                                               , P_out
                                               , effMode);
                        averagePowerLossInputToOutput = helper.AddAverageMean(P_loss_in_w_efficiency, _name, Diagram?.AverageTimeFormulaInput, Diagram?.AverageTotalSamplesFormulaInput, Diagram?.AverageSkipFormulaInput);
                        helper.AddComment("END Power loss / Verlustleistung");

                        // Set the Signal Type
                        P_in_w_efficiency.SignalType = PWSignalType.Efficiency;

                        var historicalMeterConfigSetupInfo3 = new MainMeterConfigSetupInfo(PWConfigSetupInfoId.Efficiency);
                        historicalMeterConfigSetupInfo3.AddDataProvider(P_in as IPWDataProvider);
                        historicalMeterConfigSetupInfo3.AddDataProvider(P_out as IPWDataProvider);
                        historicalMeterConfigSetupInfo3.AddDataProvider(P_in_w_efficiency as IPWDataProvider);
                        historicalMeterConfigSetupInfo3.AddDataProvider(P_loss_in_w_efficiency as IPWDataProvider);
                        historicalMeterConfigSetupInfos?.Add(historicalMeterConfigSetupInfo3);
                        break;
                }
                helper.AddRegionEnd("Efficiency and power loss calculations");
                #endregion

                helper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

                helper.AddCommentSeperator(GenericFormulaHelper.Seperators.asterix);

                // Store formulas
                MeasurementMethod.StoreFormula(ref _efficiency, efficiency, helper);
                // Each field is passed by reference together with its new result, nulls included.
                // These stores must happen before UpdateOperationProperties, which reads the
                // fields.
                MeasurementMethod.StoreFormula(ref _power_in, P_in, helper);
                MeasurementMethod.StoreFormula(ref _power_out, P_out, helper);
                MeasurementMethod.StoreFormula(ref _effInputToOutput, P_in_w_efficiency, helper);
                MeasurementMethod.StoreFormula(ref _powerLossInputToOutput, P_loss_in_w_efficiency, helper);
                MeasurementMethod.StoreFormula(ref _effOutputToInput, P_out_w_efficiency, helper);
                MeasurementMethod.StoreFormula(ref _powerLossOutputToInput, P_loss_out_w_efficiency, helper);
                MeasurementMethod.StoreFormula(ref _efficiencyMode, effMode, helper);

                MeasurementMethod.StoreFormula(ref _effInputToOutput_mean, averageEffInputToOutput, helper);
                MeasurementMethod.StoreFormula(ref _powerLossInputToOutput_mean, averagePowerLossInputToOutput, helper);
                MeasurementMethod.StoreFormula(ref _effOutputToInput_mean, averageEffOutputToInput, helper);
                MeasurementMethod.StoreFormula(ref _powerLossOutputToInput_mean, averagePowerLossOutputToInput, helper);

                // Must follow the stores, because it styles the fields and copies properties from
                // each directional field to its mean.
                UpdateOperationProperties();

                // Deploy
                database.DeployRegion(_name
                                      , helper.Operations
                                      , false);

                // Generate possible main meter configurations for historical mode
                possibleMainMeterConfigSetupInfos                    = historicalMeterConfigSetupInfos;

                // The region is deployed under the block name, the same key SetName uses to queue
                // renames and DisposeInternal uses to queue removal. The returned list is a copy
                // taken while the helper is still alive.
                return new List<IPWFormulaOperation>(helper.Operations);
            }
        }

        // One for each input/output
        ObservableCollection<IPWEfficiencyItem>                         IPWEfficiencyBlock.Inputs   => _inputs;
        /// <summary>
        /// Exposes the live collections. Changes made through them reach the collection-changed
        /// handlers, which register or unregister this block as a user of each item.
        /// </summary>
        ObservableCollection<IPWEfficiencyItem>                         IPWEfficiencyBlock.Outputs  => _outputs;

        IPWDataSlicer                                                   IPWEfficiencyBlock.DataSlicer => _dataSlicer;

        /// <summary>
        /// Changing the direction only raises a notification; the formulas keep the old direction
        /// until GenerateFormulas runs again.
        /// </summary>
        PWEfficiencyDirections                                          IPWEfficiencyBlock.EfficiencyDirectionCalculation
        {
            get
            {
                return _efficiencyDirectionCalculation;
            }
            set
            {
                if (_efficiencyDirectionCalculation != value)
                {
                    _efficiencyDirectionCalculation = value;
                    NotifyPropertyChanged("EfficiencyDirectionCalculation");
                }
            }
        }

        /// <summary>
        /// BeginDefer has no work to do; all the deferred updates happen in EndDefer.
        /// </summary>
        void IPWEfficiencyBlock.BeginDefer()
        {
            // No action
        }

        /// <summary>
        /// Renames a data provider group in the display selection, the meter selection and the main
        /// meters selection. When notifyParent is true, the Diagram is asked to do the same; that
        /// step is skipped if _diagram is not a Diagram.
        /// </summary>
        internal void UpdatePowerWizardDataProvidersGroup(string oldGroupName, string newGroupName, bool notifyParent)
        {
            // Update our own setups
            DataProviderHelper.UpdatePowerWizardDataProvidersGroup(_setup.DisplayDataProvidersSetup.SelectedDataProviders, oldGroupName, newGroupName);
            DataProviderHelper.UpdatePowerWizardDataProvidersGroup(_setup.MeterDataProvidersSetup.SelectedDataProviders, oldGroupName, newGroupName);

            // Inform main meters setup
            DataProviderHelper.UpdatePowerWizardDataProvidersGroup(_mainMetersSetup.MeterDataProvidersSetup.SelectedDataProviders, oldGroupName, newGroupName);

            if (notifyParent)
            {
                (_diagram as Diagram)?.UpdatePowerWizardDataProvidersGroup(this, oldGroupName, newGroupName);
            }
        }

        /// <summary>
        /// Finishes a batch of changes. The name change is propagated before the providers are
        /// refreshed, so the selections being pruned already use the new group name. _previousName
        /// is updated only once the propagation has returned.
        /// </summary>
        void IPWEfficiencyBlock.EndDefer()
        {
            // Check for our name change
            if (!string.Equals(_previousName, _name))
            {
                UpdatePowerWizardDataProvidersGroup(_previousName, _name, true);
                _previousName = _name;
            }

            // Update providers
            UpdateDisplayPowerWizardDataProviders(true);
            UpdateMeterPowerWizardDataProviders(true);

            // Make sure everyone sees the drag'n'drop list refreshed
            NotifyPropertyChanged("AvailableAsyncDataProviders");
            NotifyPropertyChanged("AvailableSignalDataProviders");
        }

        /// <summary>
        /// A block is valid unless some non-null item is invalid. Empty collections and collections
        /// of nulls count as valid, though CreateFormulas still builds nothing for them.
        /// </summary>
        bool IPWEfficiencyBlock.Valid
        {
            get
            {
                foreach (var input in _inputs)
                {
                    if (input != null && !input.Valid)
                    {
                        return false;
                    }
                }

                foreach (var output in _outputs)
                {
                    if (output != null && !output.Valid)
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Builds one localised message per invalid non-null item, inputs first, each formatted
        /// with the item's name. The list is empty exactly when Valid is true.
        /// </summary>
        IReadOnlyCollection<string> IPWEfficiencyBlock.InvalidReasons
        {
            get
            {
                var reasons                                                 = new List<string>();

                foreach (var input in _inputs)
                {
                    if (input != null && !input.Valid)
                    {
                        reasons.Add(string.Format(Resources.IDS_ERROR_NO_VALID_EFFICIENCY_INPUT, input.Name));
                    }
                }

                foreach (var output in _outputs)
                {
                    if (output != null && !output.Valid)
                    {
                        reasons.Add(string.Format(Resources.IDS_ERROR_NO_VALID_EFFICIENCY_OUTPUT, output.Name));
                    }
                }

                return reasons;
            }
        }

        IPWMainMeterSetup                                               IPWEfficiencyBlock.MainMetersSetup
        {
            get
            {
                return _mainMetersSetup;
            }
        }

        #endregion
        #region IPWBlockLocation

        /// <summary>
        /// get/set block location in the diagram grid
        /// The first value is the row index, the second value is the column index
        /// </summary>
        Tuple<int, int>                                                 IPWBlockLocation.Location
        {
            get
            {
                return _location;
            }
            // Compares by reference: assigning a new Tuple with the same row and column still
            // stores it and raises Location, while assigning the same instance does nothing.
            set
            {
                if (!ReferenceEquals(value, _location))
                {
                    _location = value;
                    NotifyPropertyChanged("Location");
                }
            }
        }
        #endregion
        #region IPWDisplaySetup

        /// <summary>
        /// This and the following display, meter and layout properties are stored in _setup; each
        /// setter writes and notifies only when the value differs, using the interface property
        /// name.
        /// </summary>
        bool IPWDisplaySetup.Overlapped
        {
            get => _setup.SetupOverlapped;
            set
            {
                if (_setup.SetupOverlapped != value)
                {
                    _setup.SetupOverlapped = value;
                    NotifyPropertyChanged("Overlapped");
                }
            }
        }

        bool IPWDisplaySetup.ShowGrid
        {
            get => _setup.SetupShowGrid;
            set
            {
                if (_setup.SetupShowGrid != value)
                {
                    _setup.SetupShowGrid = value;
                    NotifyPropertyChanged("ShowGrid");
                }
            }
        }

        /// <summary>
        /// Unlike the neighbouring accessors, this getter tolerates a null _setup and returns null.
        /// </summary>
        IPWDataProvidersSetup                                           IPWDisplaySetup.DataProvidersSetup
        {
            get
            {
                return _setup?.DisplayDataProvidersSetup;
            }
        }
        #endregion
        #region IPWMeterSetup

        /// <summary>
        /// The meter selection here is the one EndDefer seeds and prunes against
        /// GetAllAvailableMeterDataProviders.
        /// </summary>
        IPWDataProvidersSetup                                           IPWMeterSetup.DataProvidersSetup
        {
            get
            {
                return _setup.MeterDataProvidersSetup;
            }
        }

        /// <summary>
        /// get/set meter style
        /// </summary>
        PWMeterStyles                                                   IPWMeterSetup.MeterStyle
        {
            get
            {
                return _setup.MeterStyle;
            }
            set
            {
                if (_setup.MeterStyle == value)
                {
                    return;
                }

                _setup.MeterStyle = value;
                NotifyPropertyChanged("MeterStyle");
            }
        }
        /// <summary>
        /// get/set number of columns
        /// </summary>
        int                                                             IPWMeterSetup.NumberOfColumns
        {
            get
            {
                return _setup.NumberOfColumns;
            }
            set
            {
                if (_setup.NumberOfColumns == value)
                {
                    return;
                }

                _setup.NumberOfColumns = value;
                NotifyPropertyChanged("NumberOfColumns");
            }
        }

        /// <summary>
        /// get/set option to only show enabled meters or show all meters
        /// </summary>
        bool                                                            IPWMeterSetup.ShowAll
        {
            get
            {
                return _setup.ShowAllMeters;
            }
            set
            {
                if (_setup.ShowAllMeters == value)
                {
                    return;
                }

                _setup.ShowAllMeters = value;
                NotifyPropertyChanged("ShowAll");
            }
        }

        /// <summary>
        /// get/set the display that my meters may be linked to
        /// </summary>
        string                                                          IPWMeterSetup.LinkedDisplayName
        {
            get
            {
                return _setup.LinkedDisplayName;
            }
            set
            {
                if (_setup.LinkedDisplayName == value)
                {
                    return;
                }

                _setup.LinkedDisplayName = value;
                NotifyPropertyChanged("LinkedDisplayName");
            }
        }
        #endregion
        #region IPWLiveLayoutSetup

        /// <summary>
        /// Splitter positions are compared with exact double equality, so any difference, however
        /// small, counts as a change and raises a notification.
        /// </summary>
        double                                                          IPWLiveLayoutSetup.Splitter1Distance
        {
            get
            {
                return _setup.Splitter1Distance;
            }
            set
            {
                if (_setup.Splitter1Distance != value)
                {
                    _setup.Splitter1Distance = value;
                    NotifyPropertyChanged("Splitter1Distance");
                }
            }
        }

        double                                                          IPWLiveLayoutSetup.Splitter2Distance
        {
            get
            {
                return _setup.Splitter2Distance;
            }
            set
            {
                if (_setup.Splitter2Distance != value)
                {
                    _setup.Splitter2Distance = value;
                    NotifyPropertyChanged("Splitter2Distance");
                }
            }
        }

        /// <summary>
        /// get/set Live SetupType
        /// </summary>
        PWLiveLayoutSetupType                                           IPWLiveLayoutSetup.LiveLayoutSetup
        {
            get
            {
                return _setup.LiveLayoutSetupType;
            }
            set
            {
                if (_setup.LiveLayoutSetupType != value)
                {
                    _setup.LiveLayoutSetupType = value;
                    NotifyPropertyChanged("LiveLayoutSetup");
                }
            }
        }

        #endregion
        #region IPWDisposing

        /// <summary>
        /// Backing event for IPWDisposing.Disposing, raised from DisposeInternal before any
        /// resource is released.
        /// </summary>
        event EventHandler                                              _disposing;
        event EventHandler                                              IPWDisposing.Disposing
        {
            add
            {
                _disposing += value;
            }
            remove
            {
                _disposing -= value;
            }
        }

        /// <summary>
        /// Listeners receive this block as the sender while its inputs, outputs and setups still
        /// exist.
        /// </summary>
        private void NotifyDisposing()
        {
            _disposing?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        #region IPWDataProvidersSource

        /// <summary>
        /// The async list is the same merged meter list that TableDataProviders returns and that
        /// the meter selection is pruned against.
        /// </summary>
        IReadOnlyList<IPWDataProvider>                                  IPWDataProvidersSource.AvailableAsyncDataProviders
        {
            get
            {
                return GetAllAvailableMeterDataProviders();
            }
        }

        IReadOnlyList<IPWDataProvider>                                  IPWDataProvidersSource.AvailableSignalDataProviders
        {
            get
            {
                return GetAllAvailableDisplayDataProviders();
            }
        }
        #endregion

        #region IPWPreferredSetpointSetup

        IReadOnlyList<IPWDataProvider>                                  IPWPreferredSetpointSetup.TableDataProviders
        {
            get { return GetAllAvailableMeterDataProviders();}
        }

        /// <summary>
        /// Speed is offered only when exactly one mechanical measurement method is found among the
        /// items. Otherwise null is returned.
        /// </summary>
        IPWDataProvider                                                 IPWPreferredSetpointSetup.MapXDataProvider
        {
            get
            {
                var method                                              = GetMechanicalMeasurementMethod();
                if (method != null)
                {
                    return method.Speed as IPWDataProvider;
                }
                return null; //None found, user has to setup things manually
            }
        }

        /// <summary>
        /// Torque uses the same single-method rule as MapXDataProvider.
        /// </summary>
        IPWDataProvider                                                 IPWPreferredSetpointSetup.MapYDataProvider
        {
            get
            {
                var method                                              = GetMechanicalMeasurementMethod();
                if (method != null)
                {
                    return method.Torque as IPWDataProvider;
                }
                return null; //None found, user has to setup things manually
            }
        }

        /// <summary>
        /// The primary efficiency formula. It is null until a generation sets it, and null again
        /// after CleanupRTFDBFormulas.
        /// </summary>
        IPWDataProvider                                                 IPWPreferredSetpointSetup.MapZDataProvider
        {
            get { return _efficiency as IPWDataProvider; }
        }
        #endregion
        #region private functions

        /// <summary>
        /// Creates the slicer from the hardware manager, which is passed only if it implements
        /// IPWAdditionalDataProvider, then applies the manager's current acquisition state. Both
        /// constructors call it last, after the manager has been set.
        /// </summary>
        private void Construct()
        {
            // Create internal data slicer
            _dataSlicer = new PowerWizardDataSlicer(_powerWizardHardwareManager as IPWAdditionalDataProvider);

            // And process initial acquisition state
            if (_powerWizardHardwareManager != null)
            {
                SetAcquisitionState(_powerWizardHardwareManager.AcquisitionState);
            }
        }

        /// <summary>
        /// set name of block
        /// </summary>
        /// <param name="value"></param>
        private void SetName(string value)
        {
            // Stores the unique version of value and queues a region rename from the old name to
            // the new one. On the first call from the constructor the old name is empty.
            var oldName = _name;
            _name = GetUniqueName(value);

            // Both database kinds get the rename because GenerateFormulas can deploy a region to
            // either. The databases are found through the items, so nothing is queued before an
            // item is linked.
            GetDatabase(true)?.AddRegionToRename(oldName, _name);
            GetDatabase(false)?.AddRegionToRename(oldName, _name);

            // Notify
            NotifyPropertyChanged("Name");
        }

        /// <summary>
        /// Reads the manager through the diagram's setup, not from the _powerWizardHardwareManager
        /// field. It returns null when the diagram or its setup is missing.
        /// </summary>
        private IPWHardwareManager GetHardwareManager()
        {
            if (_diagram == null || _diagram?.PowerWizardSetup == null)
            {
                return null;
            }

            return _diagram.PowerWizardSetup.PowerWizardHardwareManager;
        }

        /// <summary>
        /// Blank names become Eff, and the hardware manager may adjust the name. On a clash with
        /// another block, the trailing digits are split off, an underscore is appended to the base,
        /// and the number is raised until no other block uses the name. Without a block list the
        /// adjusted name is returned unchecked.
        /// </summary>
        private string GetUniqueName(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                name                                                        = EFFICIENCYBLOCK_NAME;
            }

            var hwManager                                                   = GetHardwareManager();
            if (hwManager != null)
            {
                // MakeValidName may rewrite the name by reference before the clash check.
                hwManager.MakeValidName(ref name);
            }

            var blocks                                                      = _diagram?.EfficiencyBlocks;
            if (blocks == null)
            {
                return name;
            }

            if (IsUniqueName(name, blocks))
            {
                return name;
            }

            string baseName;
            int seqNumber;
            int digits;
            // Examples: Eff1 gives base Eff, number 1, one digit; Motor_07 gives Motor_, 7, two
            // digits; Eff gives Eff, 0, no digits. A name of digits only, like 123, keeps 123 as
            // the base with number 123.
            GetNameAndNumber(name, out baseName, out seqNumber, out digits);

            // Some extra checking - if the name ends with ''_n' replace this by '_' as this is used by PW to link
            // names together for merging
            if (!baseName.EndsWith("_"))
            {
                // The base then always ends in an underscore, so Eff1 continues as Eff_2, Eff_3
                // and so on. A base that already ends in one is kept unchanged.
                baseName                                                    = baseName + "_";
            }

            var startNumber                                                 = seqNumber;
            var format                                                      = string.Empty;
            // One 0 per original digit keeps the width, so a clashing Motor_07 continues as
            // Motor_08. With no digits the format is empty, the number prints plainly, and Eff
            // continues as Eff_1.
            for (int i = 0; (i < digits); i++)
            {
                format                                                      = format + "0";
            }

            // The first test repeats the clash already found, so the number is raised at least
            // once; the loop stops at the first free name.
            while (!IsUniqueName(name, blocks))
            {
                startNumber++;

                name                                                        = baseName + startNumber.ToString(format);
            }

            return name;
        }

        /// <summary>
        /// Scans from the end while the characters are digits; the base is everything up to the
        /// last non-digit. A name of digits only keeps the whole name as its base. If the digits
        /// are too large for an Int32, the number stays 0 while digits still counts them.
        /// </summary>
        private void GetNameAndNumber(string fullName, out string baseName, out int seqNumber, out int digits)
        {
            seqNumber                                                       = 0;
            baseName                                                        = fullName;
            digits                                                          = 0;

            // Number
            var number                                                      = string.Empty;
            for (var i = fullName.Length-1; i >= 0; i--)
            {
                if (char.IsDigit(fullName[i]))
                {
                    number                                                  = fullName[i] + number;
                    digits++;
                }
                else
                {
                    baseName                                                = fullName.Substring(0, i + 1);
                    break;
                }
            }

            // Result
            int result;
            if (Int32.TryParse(number, out result))
            {
                seqNumber                                                   = result;
            }
        }

        /// <summary>
        /// Compares against every other block's name, exact and case-sensitive. This block is
        /// skipped by reference, so it may keep its own name.
        /// </summary>
        private bool IsUniqueName(string name, ObservableCollection<IPWEfficiencyBlock> efficiencyBlocks)
        {
            foreach (var eff in efficiencyBlocks)
            {
                if (!ReferenceEquals(eff, this) && string.Equals(eff.Name, name))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Removes every operation that is also a data provider from the slicer. A null list or a
        /// null slicer does nothing.
        /// </summary>
        private void UnregisterFormulas(IPWDataSlicer dataSlicer, IReadOnlyList<IPWFormulaOperation> formulas)
        {
            if (formulas == null)
            {
                return;
            }

            // Unregister all formulas at the data slicer
            foreach (var formula in formulas)
            {
                var formulaAsDataProvider = formula as IPWDataProvider;
                if (formulaAsDataProvider != null && dataSlicer != null)
                {
                    dataSlicer.UnregisterDataNotifier(formulaAsDataProvider);
                }
            }
        }

        /// <summary>
        /// Only enabled providers with a non-empty name are registered; anything else in the list
        /// is left off the slicer.
        /// </summary>
        private void RegisterFormulas(IPWDataSlicer dataSlicer, IReadOnlyList<IPWFormulaOperation> formulas)
        {
            if (formulas == null)
            {
                return;
            }

            foreach (var formula in formulas)
            {
                // Register formula as a data provider
                var formulaAsDataProvider = formula as IPWDataProvider;
                if (formulaAsDataProvider != null && !string.IsNullOrEmpty(formulaAsDataProvider.Name)
                    && formulaAsDataProvider.Enabled && dataSlicer != null)
                {
                    dataSlicer.RegisterDataNotifier(formulaAsDataProvider);
                }
            }
        }

        /// <summary>
        /// Unhooks the previous manager before hooking the new one, so events from a replaced
        /// manager stop reaching this block. Passing null only unhooks.
        /// </summary>
        private void SetPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            UnhookPowerWizardHardwareManager(_powerWizardHardwareManager);
            _powerWizardHardwareManager = powerWizardHardwareManager;
            HookPowerWizardHardwareManager(_powerWizardHardwareManager);
        }

        /// <summary>
        /// Called to init acquisition state
        /// </summary>
        /// <param name="acquisitionState"></param>
        private void SetAcquisitionState(PWAcquisitionState acquisitionState)
        {
            // Idle stops the slicer. Preview, record and paused set its timeout from the averager
            // preferences before starting it, so changed preferences take effect at the next state
            // change. Any other state leaves the slicer as it is.
            switch (acquisitionState)
            {
                case PWAcquisitionState.Idle:
                {
                    _dataSlicer?.Stop();
                }
                break;

                case PWAcquisitionState.Preview:
                case PWAcquisitionState.Record:
                case PWAcquisitionState.Paused:
                {
                    if (_dataSlicer != null)
                    {
                        _dataSlicer.TimeoutSeconds                          = PowerWizardDataSlicer.GetTimeout(Preferences.Instance.AveragerSettings);
                        _dataSlicer.Start();
                    }
                }
                break;
            }
        }

        /// <summary>
        /// Slicer providers only, without those of the items.
        /// </summary>
        private IReadOnlyList<IPWDataProvider> GetAvailableMeterPowerWizardDataProviders()
        {
            return DataProviderHelper.GetAvailableAsyncPowerWizardDataProvidersFromSlicer(_dataSlicer);
        }

        /// <summary>
        /// Seeds the meter selection when allowed, then drops selected providers that the items and
        /// slicer no longer offer. The seeding flag stays true while seeding selects nothing, e.g.
        /// before the slicer offers any provider, so seeding is tried again on the next call. The
        /// main meters selection is checked against the slicer list alone.
        /// </summary>
        private void UpdateMeterPowerWizardDataProviders(bool allowInit)
        {
            // Initial setup of selected data providers
            if (allowInit && _initMeterDataProvidersSetup)
            {
                _setup.MeterDataProvidersSetup.SetInitialDataProviders();
                _initMeterDataProvidersSetup                                = _setup.MeterDataProvidersSetup.SelectedDataProviders.Count == 0;
            }

            // Verify selected data providers (they may no-longer apply)
            DataProviderHelper.UpdatePowerWizardDataProviders(_setup.MeterDataProvidersSetup.SelectedDataProviders, this.GetAllAvailableMeterDataProviders());

            // Also update our main meters setup with all meter providers we know about (which includes all async providers)
            DataProviderHelper.UpdatePowerWizardDataProviders(_mainMetersSetup.MeterDataProvidersSetup.SelectedDataProviders, GetAvailableMeterPowerWizardDataProviders());
        }

        private IReadOnlyList<IPWDataProvider> GetAvailableDisplayPowerWizardDataProviders()
        {
            return DataProviderHelper.GetAvailableSignalPowerWizardDataProvidersFromSlicer(_dataSlicer);
        }

        /// <summary>
        /// Display counterpart of the meter update, with its own seeding flag. There is no main
        /// meters step here.
        /// </summary>
        private void UpdateDisplayPowerWizardDataProviders(bool allowInit)
        {
            // Initial setup of selected data providers
            if (allowInit && _initDisplayDataProvidersSetup)
            {
                _setup.DisplayDataProvidersSetup.SetInitialDataProviders();
                _initDisplayDataProvidersSetup                              = _setup.DisplayDataProvidersSetup.SelectedDataProviders.Count == 0;
            }

            // Verify selected data providers (they may no-longer apply)
            DataProviderHelper.UpdatePowerWizardDataProviders(_setup.DisplayDataProvidersSetup.SelectedDataProviders, this.GetAllAvailableDisplayDataProviders());
        }

        /// <summary>
        /// Gathers async providers from each item that is a provider source: inputs first, then
        /// outputs, then the slicer. Each provider keeps the position of its first occurrence and
        /// later duplicates are skipped; the List.Contains checks make the merge quadratic in the
        /// list length.
        /// </summary>
        private IReadOnlyList<IPWDataProvider> GetAllAvailableMeterDataProviders()
        {
            var list = new List<IPWDataProvider>();

            // Get all data providers from out inputs
            foreach (var input in _inputs)
            {
                var source = input as IPWDataProvidersSource;
                var providers = source?.AvailableAsyncDataProviders;
                if (providers != null && providers.Count > 0)
                {
                    foreach (var provider in providers)
                    {
                        if (!list.Contains(provider))
                        {
                            list.Add(provider);
                        }
                    }
                }
            }

            // Get all data providers from our outputs
            foreach (var output in _outputs)
            {
                var source = output as IPWDataProvidersSource;
                var providers = source?.AvailableAsyncDataProviders;
                if (providers != null && providers.Count > 0)
                {
                    foreach (var provider in providers)
                    {
                        if (!list.Contains(provider))
                        {
                            list.Add(provider);
                        }
                    }
                }
            }

            // Get all data providers from PowerWizard
            var availableProviders = GetAvailableMeterPowerWizardDataProviders();
            if (availableProviders != null && availableProviders.Count > 0)
            {
                foreach (var provider in availableProviders)
                {
                    if (!list.Contains(provider))
                    {
                        list.Add(provider);
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Same merge as the meter list but with signal providers. It feeds
        /// AvailableSignalDataProviders and the display selection.
        /// </summary>
        private IReadOnlyList<IPWDataProvider> GetAllAvailableDisplayDataProviders()
        {
            var list = new List<IPWDataProvider>();

            // Get all data providers from out inputs
            foreach (var input in _inputs)
            {
                var source = input as IPWDataProvidersSource;
                var providers = source?.AvailableSignalDataProviders;
                if (providers != null && providers.Count > 0)
                {
                    foreach (var provider in providers)
                    {
                        if (!list.Contains(provider))
                        {
                            list.Add(provider);
                        }
                    }
                }
            }

            // Get all data providers from our outputs
            foreach (var output in _outputs)
            {
                var source = output as IPWDataProvidersSource;
                var providers = source?.AvailableSignalDataProviders;
                if (providers != null && providers.Count > 0)
                {
                    foreach (var provider in providers)
                    {
                        if (!list.Contains(provider))
                        {
                            list.Add(provider);
                        }
                    }
                }
            }

            // Get all data providers from PowerWizard
            var availableProviders = GetAvailableDisplayPowerWizardDataProviders();
            if (availableProviders != null && availableProviders.Count > 0)
            {
                foreach (var provider in availableProviders)
                {
                    if (!list.Contains(provider))
                    {
                        list.Add(provider);
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Collects the mechanical measurement method of each item that is a measurement point and
        /// returns it only on a single hit. The list is not de-duplicated, so one method reached
        /// through both an input and an output counts twice and gives null, as do zero or several
        /// methods.
        /// </summary>
        private IPWMechanicalMeasurementMethod GetMechanicalMeasurementMethod()
        {
            // Consider all inputs: If there's only one mechanical mp, then that's the preferred one
            var combinations                                                = new List<IPWMechanicalMeasurementMethod>();

            foreach (var input in _inputs)
            {
                var mechanicalMethod                                        = (input as IPWMeasurementPoint)?.MeasurementMethod as IPWMechanicalMeasurementMethod;
                if (mechanicalMethod != null)
                {
                    combinations.Add(mechanicalMethod);
                }
            }

            foreach (var output in _outputs)
            {
                var mechanicalMethod                                        = (output as IPWMeasurementPoint)?.MeasurementMethod as IPWMechanicalMeasurementMethod;
                if (mechanicalMethod != null)
                {
                    combinations.Add(mechanicalMethod);
                }
            }

            // Single
            if (combinations.Count == 1)
            {
                return combinations[0];
            }

            return null;
        }

        #region Input Output Collection Events

        /// <summary>
        /// Subscribes to collection changes and to the property changes of each current item. It
        /// does not call RegisterUser for current items; only items added later are registered, by
        /// the handler.
        /// </summary>
        private void HookInputs(ObservableCollection<IPWEfficiencyItem> collection)
        {
            //Listen for collection changes
            var notifyCollection = collection as INotifyCollectionChanged;
            if (notifyCollection != null)
            {
                notifyCollection.CollectionChanged += OnInputCollectionChanged;
            }

            //Listen for property changes on all items in the collection
            foreach (var item in collection)
            {
                var notifyItem = item as INotifyPropertyChanged;
                if (notifyItem != null)
                {
                    notifyItem.PropertyChanged += OnEfficiencyItemPropertyChanged;
                }
            }
        }

        /// <summary>
        /// Reverse of HookInputs. It must get the same collection instance that was hooked, which
        /// is why DisposeInternal calls it before the field is nulled.
        /// </summary>
        private void UnhookInputs(ObservableCollection<IPWEfficiencyItem> collection)
        {
            //No longer listen for collection changes
            var notifyCollection = collection as INotifyCollectionChanged;
            if (notifyCollection != null)
            {
                notifyCollection.CollectionChanged -= OnInputCollectionChanged;
            }

            //No longer listen for property changes on all items in the collection
            foreach (var item in collection)
            {
                var notifyItem = item as INotifyPropertyChanged;
                if (notifyItem != null)
                {
                    notifyItem.PropertyChanged -= OnEfficiencyItemPropertyChanged;
                }
            }
        }

        /// <summary>
        /// Same as HookInputs but wired to OnOutputCollectionChanged; inputs and outputs share
        /// OnEfficiencyItemPropertyChanged for their items.
        /// </summary>
        private void HookOutputs(ObservableCollection<IPWEfficiencyItem> collection)
        {
            //Listen for collection changes
            var notifyCollection = collection as INotifyCollectionChanged;
            if (notifyCollection != null)
            {
                notifyCollection.CollectionChanged += OnOutputCollectionChanged;
            }

            //Listen for property changes on all items in the collection
            foreach (var item in collection)
            {
                var notifyItem = item as INotifyPropertyChanged;
                if (notifyItem != null)
                {
                    notifyItem.PropertyChanged += OnEfficiencyItemPropertyChanged;
                }
            }
        }

        private void UnhookOutputs(ObservableCollection<IPWEfficiencyItem> collection)
        {
            //No longer listen for collection changes
            var notifyCollection = collection as INotifyCollectionChanged;
            if (notifyCollection != null)
            {
                notifyCollection.CollectionChanged -= OnOutputCollectionChanged;
            }

            //No longer listen for property changes on all items in the collection
            foreach (var item in collection)
            {
                var notifyItem = item as INotifyPropertyChanged;
                if (notifyItem != null)
                {
                    notifyItem.PropertyChanged -= OnEfficiencyItemPropertyChanged;
                }
            }
        }

        #endregion
        #region PowerWizard

        /// <summary>
        /// Only managers that implement INotifyPropertyChanged are watched; a null manager or any
        /// other kind is ignored.
        /// </summary>
        private void HookPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            //Listen for changes
            var notifyManager = powerWizardHardwareManager as INotifyPropertyChanged;
            if (notifyManager != null)
            {
                notifyManager.PropertyChanged += OnPowerWizardHardwareManagerPropertyChanged;
            }
        }

        private void UnhookPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            //No longer listen for changes
            var notifyManager = powerWizardHardwareManager as INotifyPropertyChanged;
            if (notifyManager != null)
            {
                notifyManager.PropertyChanged -= OnPowerWizardHardwareManagerPropertyChanged;
            }
        }

        #endregion
        #region Event Handlers

        /// <summary>
        /// Removed items stop being watched and drop this block as a user; added items are
        /// registered and watched. A Replace notification does both. A Reset, as raised by
        /// ObservableCollection.Clear, carries no OldItems, so cleared items are neither
        /// unregistered nor unhooked here.
        /// </summary>
        private void OnInputCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            //Unregister old items that no longer exist
            if (e?.OldItems != null)
            {
                foreach (var item in e.OldItems)
                {
                    var old                                                 = item as IPWEfficiencyItem;
                    old?.UnRegisterUser(this);

                    var notifyOld                                           = old as INotifyPropertyChanged;
                    if (notifyOld != null)
                    {
                        notifyOld.PropertyChanged -= OnEfficiencyItemPropertyChanged;
                    }
                }
            }

            //Register new items
            if (e?.NewItems != null)
            {
                foreach (var item in e.NewItems)
                {
                    var new_                                                = item as IPWEfficiencyItem;
                    new_?.RegisterUser(this);

                    var notifyNew                                           = new_ as INotifyPropertyChanged;
                    if (notifyNew != null)
                    {
                        notifyNew.PropertyChanged += OnEfficiencyItemPropertyChanged;
                    }
                }
            }
        }

        /// <summary>
        /// Output counterpart of OnInputCollectionChanged, with identical handling.
        /// </summary>
        private void OnOutputCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            //Unregister old items that no longer exist
            if (e?.OldItems != null)
            {
                foreach (var item in e.OldItems)
                {
                    var old                                                 = item as IPWEfficiencyItem;
                    old?.UnRegisterUser(this);

                    var notifyOld                                           = old as INotifyPropertyChanged;
                    if (notifyOld != null)
                    {
                        notifyOld.PropertyChanged -= OnEfficiencyItemPropertyChanged;
                    }
                }
            }

            //Register new items
            if (e?.NewItems != null)
            {
                foreach (var item in e.NewItems)
                {
                    var new_                                                = item as IPWEfficiencyItem;
                    new_?.RegisterUser(this);

                    var notifyNew                                           = new_ as INotifyPropertyChanged;
                    if (notifyNew != null)
                    {
                        notifyNew.PropertyChanged += OnEfficiencyItemPropertyChanged;
                    }
                }
            }
        }

        /// <summary>
        /// called when a PowerWizardHardwareManager's properties changes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnPowerWizardHardwareManagerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The state is read from the field rather than the sender. Only the held manager is
            // hooked, so both refer to the same object.
            if (e.PropertyName == "AcquisitionState")
            {
                if (_powerWizardHardwareManager != null)
                {
                    SetAcquisitionState(_powerWizardHardwareManager.AcquisitionState);
                }
            }
        }

        private void OnEfficiencyItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only Valid changes are passed on, re-raised as this block's own Valid; all other
            // item property changes are ignored.
            if (e.PropertyName == "Valid")
            {
                // Bubble 'Valid changed' up through our diagram (which may result in switching block type)
                NotifyPropertyChanged("Valid");
            }
        }

        #endregion
        #endregion
        #region serialization

        /// <summary>
        /// serialize data to ObjectInfo object
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Writes the same keys the protected constructor reads. The diagram and hardware
            // manager are added as object references, so the formatter includes them in the
            // serialised graph.
            info.AddValue(serDiagram                            , _diagram                         , typeof(IPWDiagram));
            info.AddValue(serName                               , _name                            , typeof(string));

            // The direction is written as an int, matching the cast on load.
            info.AddValue(serEfficiencyDirectionCalculation     , (int) _efficiencyDirectionCalculation, typeof(int));

            info.AddValue(serLocation                           , _location                        , typeof(Tuple<int, int>));

            // Inputs and outputs are saved as plain List copies, matching the List the constructor
            // reads and wraps in a new ObservableCollection.
            var inputsAsList                                    = new List<IPWEfficiencyItem>(_inputs);
            info.AddValue(serInputs                             , inputsAsList                     , typeof(List<IPWEfficiencyItem>));

            var outputsAsList                                   = new List<IPWEfficiencyItem>(_outputs);
            info.AddValue(serOutputs                            , outputsAsList                    , typeof(List<IPWEfficiencyItem>));

            info.AddValue(serPowerWizardHardwareManager         , _powerWizardHardwareManager      , typeof(IPWHardwareManager));

            // Serialize layout setup
            _setup.Serialize(serPrefix, info, context);
            
            // Serialize main meters setup
            _mainMetersSetup.Serialize(serPrefix, info, context);

            // The seeding flags are saved, so a block whose selections were already seeded is not
            // seeded again after loading.
            info.AddValue(serInitMeterDataProvidersSetup        , _initMeterDataProvidersSetup     , typeof(Boolean));
            info.AddValue(serInitDisplayDataProvidersSetup      , _initDisplayDataProvidersSetup   , typeof(Boolean));
        }

        /// <summary>
        /// Releases all resources referenced
        /// </summary>
        private void CleanupRTFDBFormulas()
        {
            //Clean up direct references
            _efficiency                                         = null;
            // Clears the formula fields set by CreateFormulas. In GenerateFormulas this runs right
            // after _RTFDB_formulas has been disposed; the four means below are additionally
            // disposed here one by one.
            _power_in                                           = null;
            _power_out                                          = null;
            _effInputToOutput                                   = null;
            _powerLossInputToOutput                             = null;
            _effOutputToInput                                   = null;
            _powerLossOutputToInput                             = null;
            _efficiencyMode                                     = null;

            // Null-conditional disposal skips means that the chosen direction never built.
            _effInputToOutput_mean?.Dispose();
            _effInputToOutput_mean                              = null;
            _powerLossInputToOutput_mean?.Dispose();
            _powerLossInputToOutput_mean                        = null;
            _effOutputToInput_mean?.Dispose();
            _effOutputToInput_mean                              = null;
            _powerLossOutputToInput_mean?.Dispose();
            _powerLossOutputToInput_mean                        = null;
        }

        #endregion
        #region IDisposable

        /// <summary>
        /// Release all resources 
        /// </summary>
        /// <param name="disposing"></param>
        protected override void DisposeInternal(bool disposing)
        {
            // Release order matters. Listeners hear about disposal first; regions are queued for
            // removal while the items that locate the databases still exist; formulas are
            // unregistered before the slicer is disposed; and the collections are unhooked before
            // they are cleared.
            if (disposing)
            {
                NotifyDisposing();

                _mainMetersSetup?.Dispose();
                _mainMetersSetup                                    = null;

                // Queued in both databases under the current name, the key DeployRegion used.
                GetDatabase(true)?.AddRegionToRemove(_name);
                GetDatabase(false)?.AddRegionToRemove(_name);

                // Passing null unhooks the current manager and clears the field.
                SetPowerWizardHardwareManager(null);

                // Unregister our formulas to the data slicer
                UnregisterFormulas(_dataSlicer, _RTFDB_formulas);
                _RTFDB_formulas?.Dispose();
                _RTFDB_formulas                                     = null;

                // Clear extra sources
                _possibleMainMeterConfigSetupInfos                  = null;

                // Unhook collection
                UnhookInputs(_inputs);
                // Unhooked before the Clear calls below, so clearing runs no handler of this
                // block.
                UnhookOutputs(_outputs);

                // Unregister from our inputs/outputs
                foreach (var input in _inputs)
                {
                    // Each remaining item drops this block as a user here, because the Clear below
                    // raises no per-item notification to this block.
                    input?.UnRegisterUser(this);
                }
                foreach (var output in _outputs)
                {
                    output?.UnRegisterUser(this);
                }

                // Clear inputs
                _inputs.Clear();
                // With the collections set to null, the explicit Inputs and Outputs return null
                // afterwards, which ToString handles.
                _inputs                                             = null;

                // and outputs
                _outputs.Clear();
                _outputs                                            = null;
                _dataSlicer?.Dispose();
                _dataSlicer                                         = null;
                _setup?.Dispose();
                _setup                                              = null;

                // Runs after the slicer and setup are gone and disposes the four average means.
                CleanupRTFDBFormulas();
            }

            base.DisposeInternal(disposing);
        }

        #endregion

        #region Helpers

        private bool AllNonNullInputsValid()
        {
            return AllNonNullItemsValid(_inputs);
        }

        private bool AllNonNullOutputsValid()
        {
            return AllNonNullItemsValid(_outputs);
        }

        /// <summary>
        /// True only when at least one item is non-null and every non-null item is valid. [valid,
        /// null] gives true; [null], an empty collection or a null collection gives false; [valid,
        /// invalid] returns false at the invalid item.
        /// </summary>
        private bool AllNonNullItemsValid(ObservableCollection<IPWEfficiencyItem> items)
        {
            var result                                                      = false;

            if (items != null)
            {
                foreach (var item in items)
                {
                    if (item == null)
                    {
                        continue; //Null is OK
                    }

                    if (item.Valid)
                    {
                        result                                              = true; //We have one!
                    }
                    else
                    {
                        return false; //We have a non-valid one
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the first database we can find that has been linked to our data providers
        /// </summary>
        /// <param name="rtfdb"> </param>
        /// <returns></returns>
        private IPWFormulaDatabase GetDatabase(bool rtfdb)
        {
            // Returns the first database of the requested kind, searching inputs before outputs.
            // Database is called a second time to return the value that passed the check.
            foreach (var input in _inputs)
            {
                if ((input?.Database(rtfdb)) != null)
                {
                    return input.Database(rtfdb);
                }
            }

            foreach (var output in _outputs)
            {
                if ((output?.Database(rtfdb)) != null)
                {
                    return output.Database(rtfdb);
                }
            }

            return null;
        }

        #endregion

        #region internal methods

        /// <summary>
        /// get possible main meter configs where we could use efficiency block data
        /// </summary>
        internal IReadOnlyList<IPWMainMeterConfigSetupInfo>             PossibleMainMeterConfigSetups
        {
            // May return null (CreateFormulas stopped early, or the block was disposed) or an
            // empty list (invalid block), so callers must handle both.
            get
            {
                return _possibleMainMeterConfigSetupInfos;
            }
        }

        /// <summary>
        /// Builds a readable summary from localised labels with tab separators: the name, the
        /// inputs, the outputs, then the direction. The first item follows its label on the same
        /// line, e.g. label:\tA\n\tB\n followed by a blank line. An empty list leaves the label
        /// directly before the blank line, and the direction line ends without a newline.
        /// </summary>
        public override string ToString()
        {
            string result = string.Empty;

            string tabs = "\t";

            IPWEfficiencyBlock efficiencyBlock = this;
            if (efficiencyBlock == null)
            {
                return result;
            }

            string indent = string.Format("{0}", ConfigSetups.ConfigSetup.INDENT);

            #region IDS_EFFICIENCYBLOCK
            result += Resources.IDS_EFFICIENCY + ":" + tabs + efficiencyBlock.Name;
            result += Environment.NewLine;
            result += Environment.NewLine;
            #endregion

            #region IDS_INPUTS
            result += Resources.IDS_INPUTS + ":";
            var inputs = efficiencyBlock.Inputs;
            // Inputs is null only after disposal; the label is then followed by a lone newline, as
            // with an empty list.
            if (inputs != null)
            {
                foreach (var eff in inputs)
                {
                    result += tabs + (eff?.Name);
                    result += Environment.NewLine;
                }
            }
            else
            {
                result += Environment.NewLine;
            }

            result += Environment.NewLine;
            #endregion
            #region IDS_OUTPUTS
            result += Resources.IDS_OUTPUTS + ":";
            var outputs = efficiencyBlock.Outputs;
            if (outputs != null)
            {
                foreach (var eff in outputs)
                {
                    result += tabs + (eff?.Name);
                    result += Environment.NewLine;
                }
            }
            else
            {
                result += Environment.NewLine;
            }

            result += Environment.NewLine;
            #endregion
            #region IDS_EFFICIENCY_DIRECTION

            // IDS_EFFICIENCY_DIRECTION
            result += string.Format(@"{0}:{1}{2}",
                                      Resources.IDS_EFFICIENCY_DIRECTION,
                                      tabs,
                                      GetFormattedText(efficiencyBlock.EfficiencyDirectionCalculation));

            #endregion

            return result;
        }

        /// <summary>
        /// Maps a direction to its localised label; a value not listed here gives an empty string.
        /// </summary>
        private object GetFormattedText(PWEfficiencyDirections efficiencyDirectionCalculation)
        {
            switch (efficiencyDirectionCalculation)
            {
                case PWEfficiencyDirections.InputToOutput:
                    {
                        return Resources.IDS_EFFICIENCYDIRECTION_IN_TO_OUT;
                    }
                case PWEfficiencyDirections.OutputToInput:
                    {
                        return Resources.IDS_EFFICIENCYDIRECTION_OUT_TO_IN;
                    }
                case PWEfficiencyDirections.BothDirections:
                    {
                        return Resources.IDS_EFFICIENCYDIRECTION_BOTH;
                    }
                case PWEfficiencyDirections.EfficiencyMode:
                {
                    return Resources.IDS_EFFICIENCYDIRECTION_MODE;
                }
                default:
                    {
                        return string.Empty;
                    }
            }
        }

        #endregion
    }
}
