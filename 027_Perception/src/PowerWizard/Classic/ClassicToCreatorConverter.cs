/*
 * Converts a classic eDrive sheet setup into a power-wizard diagram. Convert builds blocks for
 * power output, inverter output, mechanical, inverter input and power input from left to right by
 * sharing one column counter, links neighbouring columns, and gives chosen connectors a
 * measurement method and cycle provider. After the blocks enter the diagram, it creates efficiency
 * blocks that pair the measurement points of two stages and sets them in a row below the tallest
 * column, and it applies optional formulas last. GeneralSetup first copies acquisition settings
 * into global engine objects. AttachChannels reads the block lists Convert fills, so Convert must
 * run first; detectors_per_source caches cycle detectors for the converter's whole lifetime.
 */
using Perception.Core.Extensions;
using Perception.ILO.Engine;
using Perception.ILO.Engine.Interfaces;
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Data.MeasurementMethods;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Properties;
using Perception.Sheets.eDrive;
using System;
using System.Collections.Generic;
namespace Perception.PowerWizard.Classic
{
    /// <summary>
    /// The lookup helpers for measurement methods and cycle providers reach the factories through
    /// null-conditional access and return null when a factory or manager is missing, while block
    /// and efficiency-block creation dereferences _powerWizardSetup.Diagram directly.
    /// </summary>
    class ClassicToCreatorConverter
	{
		/// <summary>
		/// _eDriveSetup is the sheet being read; _powerWizardSetup is the target whose Diagram,
		/// measurement factory, cycle manager and hardware manager receive everything created here.
		/// </summary>
		private eDriveSetup _eDriveSetup;
		private IPWSetup _powerWizardSetup;

		/// <summary>
		/// Per-stage block lists stay null until Convert assigns them; AttachChannels passes all
		/// five to the channel assigner, so calling it before Convert hands it nulls.
		/// </summary>
		private List<IPWBlock> _powerOutput_Blocks;
		private List<IPWBlock> _inverterOutput_Blocks;
		private List<IPWBlock> _mechanical_Blocks;
		private List<IPWBlock> _inverterInput_Blocks;
		private List<IPWBlock> _powerInput_Blocks;

		/// <summary>
		/// Cycle detectors keyed by the exact Cycle_Source string. The cache is never cleared, so
		/// stages naming the same source share one detector instance, and the settings of whichever
		/// stage configures it last are the ones it keeps (see GetCycleDetectProvider).
		/// </summary>
		private Dictionary<string, IPWCycleDetector> detectors_per_source = new Dictionary<string, IPWCycleDetector>();

		/// <summary>
		/// Only stores the two references; no diagram, engine or preference state is touched until
		/// Convert or AttachChannels runs.
		/// </summary>
		public ClassicToCreatorConverter(
			eDriveSetup eDriveSetup,
			IPWSetup powerWizardSetup
			)
		{
			_eDriveSetup = eDriveSetup;
			_powerWizardSetup = powerWizardSetup;
		}

		public bool AttachChannels()
		{
			// The assigner works on the block lists built by Convert, and its Assign result is
			// returned unchanged.
			eDriveClassicChannelAssigner channelAssigner = new(_powerWizardSetup, _eDriveSetup, _powerOutput_Blocks, _inverterOutput_Blocks, _mechanical_Blocks, _inverterInput_Blocks, _powerInput_Blocks);
			return channelAssigner.Assign();
		}

		public void Convert()
		{
			// GeneralSetup changes global acquisition, preference and setpoint state before any
			// block exists, and it changes nothing if either setup is null.
			GeneralSetup(_eDriveSetup);

			// One counter passes by ref through all five stage builders, so each continues where
			// the previous stopped and stages appear left to right in this call order. Example:
			// AC3p power output takes column 0, an AC3p_Phase inverter column 1, a MET mechanical
			// setup outside motor-generator modes columns 2 and 3, and None inverter input and
			// power input in a drive-line mode add nothing, leaving four columns.
			int column = 0;

			_powerOutput_Blocks = PowerOutputSetup(_eDriveSetup.PowerOutput_Setup, _eDriveSetup.eDriveMode, ref column);
			_inverterOutput_Blocks = InverterOutputSetup(_eDriveSetup.InverterOutput_Setup, _eDriveSetup.eDriveMode, ref column);
			_mechanical_Blocks = MechanicalSetup(_eDriveSetup.Mechanical_Setup, _eDriveSetup.eDriveMode, ref column);
			_inverterInput_Blocks = InverterInputSetup(_eDriveSetup.InverterInput_Setup, _eDriveSetup.eDriveMode, ref column);
			_powerInput_Blocks = PowerInputSetup(_eDriveSetup.PowerInput_Setup, _eDriveSetup.eDriveMode, ref column);

			// Combined in stage order; this list is used both to wire columns together and later
			// to register every block in the diagram.
			List<IPWBlock> all_blocks = new List<IPWBlock>();
			all_blocks.AddRange(_powerOutput_Blocks);
			all_blocks.AddRange(_inverterOutput_Blocks);
			all_blocks.AddRange(_mechanical_Blocks);
			all_blocks.AddRange(_inverterInput_Blocks);
			all_blocks.AddRange(_powerInput_Blocks);
			// Blocks are grouped by Location.Item1 and adjacent columns are then wired; stages
			// that put several blocks in one column, such as the two artificial power sources, are
			// handled by the multi-block cases of ConnectOutputToInput.
			GetBlocksPerColumn(all_blocks, out Dictionary<int, List<IPWBlock>> blocks_per_column);
			ConnectBlocksBetweenColumns(blocks_per_column);

			// Points are gathered per stage in block and connector order, and later code indexes
			// these lists by position, so the order in which the stage builders add blocks and
			// connectors decides which point is [0], [1] or last.
			List<IPWMeasurementPoint> powerOutput_Points = GetMeasurementPointsFromBlocks(_powerOutput_Blocks);
			List<IPWMeasurementPoint> inverterOutput_Points = GetMeasurementPointsFromBlocks(_inverterOutput_Blocks);
			List<IPWMeasurementPoint> mechanical_Points = GetMeasurementPointsFromBlocks(_mechanical_Blocks);
			List<IPWMeasurementPoint> inverterInput_Points = GetMeasurementPointsFromBlocks(_inverterInput_Blocks);
			List<IPWMeasurementPoint> powerInput_Points = GetMeasurementPointsFromBlocks(_powerInput_Blocks);

			// Each stage first gets its own cycle providers; the mechanical setup binds to the
			// eDriveSetup_Mechanical overload, the power and inverter setups to the
			// eDriveSetup_Base one.
			SetBlockCycleDetection(powerOutput_Points, _eDriveSetup.PowerOutput_Setup);
			SetBlockCycleDetection(inverterOutput_Points, _eDriveSetup.InverterOutput_Setup);
			SetBlockCycleDetection(mechanical_Points, _eDriveSetup.Mechanical_Setup);
			SetBlockCycleDetection(inverterInput_Points, _eDriveSetup.InverterInput_Setup);
			SetBlockCycleDetection(powerInput_Points, _eDriveSetup.PowerInput_Setup);

			// Only the power and mechanical stages are checked for Linked mode; inverter stages
			// are never collected here, so their providers stay as set above.
			Dictionary<IPWMeasurementPoint, Cycle_Linked_Source_Type> outputPower_linkedPoints = GetMeasurementPointsWithLinkedCycleDetection(powerOutput_Points, _eDriveSetup.PowerOutput_Setup);
			Dictionary<IPWMeasurementPoint, Cycle_Linked_Source_Type> mechanical_linkedPoints = GetMeasurementPointsWithLinkedCycleDetection(mechanical_Points, _eDriveSetup.Mechanical_Setup);
			Dictionary<IPWMeasurementPoint, Cycle_Linked_Source_Type> inputPower_linkedPoints = GetMeasurementPointsWithLinkedCycleDetection(powerInput_Points, _eDriveSetup.PowerInput_Setup);

			// Resolution must follow SetBlockCycleDetection. Linked is not a case in either
			// overload, so the Base overload leaves a linked stage's first point with a null
			// provider and the mechanical overload leaves all its points null. These calls then
			// replace the provider of every linked point with a link to the first point of the
			// chosen source stage.
			ResolveAllLinkedCycleDetection(mechanical_linkedPoints, inverterOutput_Points, inverterInput_Points, mechanical_Points);
			ResolveAllLinkedCycleDetection(outputPower_linkedPoints, inverterOutput_Points, inverterInput_Points, mechanical_Points);
			ResolveAllLinkedCycleDetection(inputPower_linkedPoints, inverterOutput_Points, inverterInput_Points, mechanical_Points);

			// Blocks enter the diagram only after their measurement methods and cycle providers
			// are set. Each Convert call creates and adds a fresh set of blocks.
			foreach (IPWBlock block in all_blocks)
			{
				_powerWizardSetup.Diagram.Blocks.Add(block);
			}

			// The seven overloads are chosen by the types of the setup arguments. Six pair the
			// points of one stage (inputs) with a later stage (outputs), and one pairs mechanical
			// points with each other. The first four calls pass PWTemplateType.Classic. Under that
			// template each overload returns an empty list when a point list it needs is empty or
			// too short, so absent stages produce no efficiency block.
			List<IPWEfficiencyBlock> powerOutput_efficiencyBlocks = GetEfficiencyBlocks(_powerWizardSetup, powerOutput_Points, _eDriveSetup.PowerOutput_Setup, inverterOutput_Points, _eDriveSetup.InverterOutput_Setup, _eDriveSetup.eDriveMode, templateType: PWTemplateType.Classic);
			List<IPWEfficiencyBlock> inverterOutput_efficiencyBlocks = GetEfficiencyBlocks(_powerWizardSetup, inverterOutput_Points, _eDriveSetup.InverterOutput_Setup, mechanical_Points, _eDriveSetup.Mechanical_Setup, _eDriveSetup.eDriveMode, templateType: PWTemplateType.Classic);
			List<IPWEfficiencyBlock> totalEfficiencyBlocks = GetEfficiencyBlocks(_powerWizardSetup, powerOutput_Points, _eDriveSetup.PowerOutput_Setup, mechanical_Points, _eDriveSetup.Mechanical_Setup, _eDriveSetup.eDriveMode, templateType: PWTemplateType.Classic);
			List<IPWEfficiencyBlock> mechanical_efficiencyBlocks = GetEfficiencyBlocks(_powerWizardSetup, mechanical_Points, _eDriveSetup.Mechanical_Setup, _eDriveSetup.eDriveMode, templateType: PWTemplateType.Classic);
			List<IPWEfficiencyBlock> inverter_efficiencyBlocks = GetEfficiencyBlocks(_powerWizardSetup, mechanical_Points, _eDriveSetup.Mechanical_Setup, inverterInput_Points, _eDriveSetup.InverterInput_Setup, _eDriveSetup.eDriveMode);
			List<IPWEfficiencyBlock> totalInverter_efficiencyBlocks = GetEfficiencyBlocks(_powerWizardSetup, inverterInput_Points, _eDriveSetup.InverterInput_Setup, powerInput_Points, _eDriveSetup.PowerInput_Setup, _eDriveSetup.eDriveMode);
			List<IPWEfficiencyBlock> brake_efficiencyBlocks = GetEfficiencyBlocks(_powerWizardSetup, mechanical_Points, _eDriveSetup.Mechanical_Setup, powerInput_Points, _eDriveSetup.PowerInput_Setup, _eDriveSetup.eDriveMode);
			List<IPWEfficiencyBlock> all_efficiencyBlocks = new();
			all_efficiencyBlocks.AddRange(powerOutput_efficiencyBlocks);
			all_efficiencyBlocks.AddRange(inverterOutput_efficiencyBlocks);
			all_efficiencyBlocks.AddRange(totalEfficiencyBlocks);
			all_efficiencyBlocks.AddRange(mechanical_efficiencyBlocks);
			all_efficiencyBlocks.AddRange(inverter_efficiencyBlocks);
			all_efficiencyBlocks.AddRange(totalInverter_efficiencyBlocks);
			all_efficiencyBlocks.AddRange(brake_efficiencyBlocks);

			// The column counter is reused so that efficiency blocks sit one per column in the row
			// just below the tallest of the ten block columns. Example: two artificial power
			// sources share column 0 in rows 0 and 1, so max_blocks is 2 and the efficiency blocks
			// take row 2 at columns 0, 1, 2 and onward.
			column = 0;
			int max_blocks = 0;
			foreach (var item in blocks_per_column.Values)
			{
				max_blocks = Math.Max(max_blocks, item.Count);
			}
			foreach (IPWEfficiencyBlock efficiencyBlock in all_efficiencyBlocks)
			{
				efficiencyBlock.Location = new Tuple<int, int>(column++, max_blocks);
				_powerWizardSetup.Diagram.EfficiencyBlocks.Add(efficiencyBlock);
			}

			// Applied last, once the diagram holds all blocks and efficiency blocks.
			UpdateOptionalFormulas(all_blocks);
		}

		/// <summary>
		/// Translates the sheet's optional formula flags into PWOptionalFormulas in sheet order.
		/// DQ0 and any unrecognised value raise a diagnostic assertion and are not added to the
		/// list, so they never reach the diagram.
		/// </summary>
		private void UpdateOptionalFormulas(List<IPWBlock> all_blocks)
		{
			List<PWOptionalFormulas> formulas = new List<PWOptionalFormulas>();
			foreach (var item in _eDriveSetup.OptionalFormulaBlocks)
			{
				switch (item)
				{
					case Perception.Sheets.eDrive.OptionalFormulas_Type.PhiAndCosPhi:
						formulas.Add(PWOptionalFormulas.PhiAndCosPhi);
						break;
					case Perception.Sheets.eDrive.OptionalFormulas_Type.FundamentalRMS:
						formulas.Add(PWOptionalFormulas.FundamentalRMS);
						break;
					case Perception.Sheets.eDrive.OptionalFormulas_Type.SpaceVector:
						formulas.Add(PWOptionalFormulas.SpaceVectors);
						break;
					case Perception.Sheets.eDrive.OptionalFormulas_Type.DQ0:
						Core.Diagnostics.DiagnosticsLogger.Assert(false, "DQ0 is not expected to be ever used. Not supported in ePower suite at this moment");
						break;
					default:
						Core.Diagnostics.DiagnosticsLogger.Assert(false, string.Format("Unknown optional legacy formula: {0} is not expected to be ever used. Not supported in ePower suite at this moment", item));
						break;
				}
			}

			// The call is made even for an empty list; the null-conditional chain skips it when
			// the setup or its diagram is null.
			_powerWizardSetup?.Diagram?.ApplyOptionalFormulas(formulas);
		}
		
		/// <summary>
		/// Builds the sink at the right end of the chain as one block with a single input, measured
		/// on that input. None still yields a sink in the two motor-generator modes, where the
		/// power-type lookup for None returns null method info and SetImage passes a null image.
		/// The artificial types and others create nothing and leave the column counter unchanged. A
		/// null setup gives an empty list.
		/// </summary>
		private List<IPWBlock> PowerInputSetup(eDriveSetup_Power powerInput_Setup, eDriveMode eDriveMode, ref int column)
		{
			if (powerInput_Setup == null)
			{
				return new List<IPWBlock>();
			}
			List<IPWBlock> blocks = new List<IPWBlock>();
			switch (powerInput_Setup.Type)
			{
				case eDrivePowerBlockType.DC1p:
				case eDrivePowerBlockType.AC1p:
				case eDrivePowerBlockType.AC3p:
				case eDrivePowerBlockType.AC3p_Neutral:
					IPWBlock outputBlock = _powerWizardSetup.Diagram.CreateBlock();
					outputBlock.Name = "Powersink";
					outputBlock.Location = new Tuple<int, int>(column++, 0);
					outputBlock.Inputs.Add(new BlockConnector(outputBlock, "in"));
					SetImage(outputBlock, powerInput_Setup.Type);
					// The sink has no output, so the measurement point sits on Inputs[0].
					SetBlockMeasurement(outputBlock, powerInput_Setup.Type, MeasurementLocation.Input, 0);
					blocks.Add(outputBlock);
					break;
				case eDrivePowerBlockType.None:
					if (eDriveMode == eDriveMode.MotorGenerator_3Recorders || eDriveMode == eDriveMode.MotorGenerator_4Recorders)
					{
						outputBlock = _powerWizardSetup.Diagram.CreateBlock();
						outputBlock.Name = "Powersink";
						outputBlock.Location = new Tuple<int, int>(column++, 0);
						outputBlock.Inputs.Add(new BlockConnector(outputBlock, "in"));
						SetImage(outputBlock, powerInput_Setup.Type);
						SetBlockMeasurement(outputBlock, powerInput_Setup.Type, MeasurementLocation.Input, 0);
						blocks.Add(outputBlock);
					}
					break;
				case eDrivePowerBlockType.DC1p_Art:
					break;
				case eDrivePowerBlockType.AC1p_Art:
					break;
				case eDrivePowerBlockType.AC3p_Art_Star:
					break;
				case eDrivePowerBlockType.AC3p_Art_Neutral:
					break;
				default:
					break;
			}
			return blocks;
		}

		/// <summary>
		/// Builds the brake inverter block with one input and one output, measured on the input.
		/// Only the five single-inverter types create it; the types ending in 2 create nothing, and
		/// None creates it only in the two motor-generator modes.
		/// </summary>
		private List<IPWBlock> InverterInputSetup(eDriveSetup_Inverter inverterInput_Setup, eDriveMode eDriveMode, ref int column)
		{
			if (inverterInput_Setup == null)
			{
				return new List<IPWBlock>();
			}
			List<IPWBlock> blocks = new List<IPWBlock>();
			switch (inverterInput_Setup.Type)
			{
				case eDriveInverterBlockType.AC3p_Phase:
				case eDriveInverterBlockType.AC3p_Neutral:
				case eDriveInverterBlockType.AC3p_Phase_Ark:
				case eDriveInverterBlockType.AC3P_Ground:
				case eDriveInverterBlockType.AC3p_Art_Star:
					IPWBlock outputBlock = _powerWizardSetup.Diagram.CreateBlock();
					outputBlock.Name = "Brake Inverter";
					outputBlock.Location = new Tuple<int, int>(column++, 0);
					outputBlock.Inputs.Add(new BlockConnector(outputBlock, "in"));
					outputBlock.Outputs.Add(new BlockConnector(outputBlock, "out"));
					SetImage(outputBlock, inverterInput_Setup.Type);
					SetBlockMeasurement(outputBlock, inverterInput_Setup.Type, MeasurementLocation.Input, 0);
					blocks.Add(outputBlock);
					break;
				case eDriveInverterBlockType.None:
					if (eDriveMode == eDriveMode.MotorGenerator_3Recorders || eDriveMode == eDriveMode.MotorGenerator_4Recorders)
					{
						outputBlock = _powerWizardSetup.Diagram.CreateBlock();
						outputBlock.Name = "Brake Inverter";
						outputBlock.Location = new Tuple<int, int>(column++, 0);
						outputBlock.Inputs.Add(new BlockConnector(outputBlock, "in"));
						outputBlock.Outputs.Add(new BlockConnector(outputBlock, "out"));
						SetImage(outputBlock, inverterInput_Setup.Type);
						SetBlockMeasurement(outputBlock, inverterInput_Setup.Type, MeasurementLocation.Input, 0);
						blocks.Add(outputBlock);
					}
					break;
				case eDriveInverterBlockType.AC3p_Phase2:
					break;
				case eDriveInverterBlockType.AC3p_Neutral2:
					break;
				case eDriveInverterBlockType.AC3p_Phase_Ark2:
					break;
				case eDriveInverterBlockType.AC3P_Ground2:
					break;
				case eDriveInverterBlockType.AC3p_Art_Star2:
					break;
				default:
					break;
			}
			return blocks;
		}

		/// <summary>
		/// Builds the mechanical stage from the sheet's mechanical type, creating zero to three
		/// blocks in consecutive columns. In the three dual-inverter drive-line modes the motor
		/// gets two inputs, in1 and in2, so that a two-output inverter column can be wired
		/// one-to-one. In the two motor-generator modes a generator block follows, measured on its
		/// input, except for MEDR.
		/// </summary>
		private List<IPWBlock> MechanicalSetup(eDriveSetup_Mechanical mechanical_Setup, eDriveMode eDriveMode, ref int column)
		{
			if (mechanical_Setup == null)
			{
				return new List<IPWBlock>();
			}
			List<IPWBlock> blocks = new List<IPWBlock>();
			switch (mechanical_Setup.Type)
			{
				case eDriveMechanicalBlockType.ME:
				case eDriveMechanicalBlockType.Axle:
					IPWBlock outputBlock = _powerWizardSetup.Diagram.CreateBlock();
					outputBlock.Name = "Motor";
					outputBlock.Location = new Tuple<int, int>(column++, 0);
					if (eDriveMode == eDriveMode.DriveLine_DualInverter_3Recorders || eDriveMode == eDriveMode.DriveLine_DualInverter_4Recorders || eDriveMode == eDriveMode.DriveLine_DualInverter_CommonPower_3Recorders)
					{
						outputBlock.Inputs.Add(new BlockConnector(outputBlock, "in1"));
						outputBlock.Inputs.Add(new BlockConnector(outputBlock, "in2"));
					}
					else
					{
						outputBlock.Inputs.Add(new BlockConnector(outputBlock, "in"));
					}
					outputBlock.Outputs.Add(new BlockConnector(outputBlock, "out"));
					SetImage(outputBlock, mechanical_block_type.Motor);
					// The motor is measured on its output and the generator is added after it, so
					// mechanical points come out as [motor output, generator input]. The
					// efficiency overloads rely on that order when they take mechanical_Points[0]
					// for the motor and the last point for the generator.
					SetBlockMeasurement(outputBlock, mechanical_Setup, MeasurementLocation.Output, 0);
					blocks.Add(outputBlock);

					if (eDriveMode == eDriveMode.MotorGenerator_3Recorders || eDriveMode == eDriveMode.MotorGenerator_4Recorders)
					{
						outputBlock = _powerWizardSetup.Diagram.CreateBlock();
						outputBlock.Name = "Generator";
						outputBlock.Location = new Tuple<int, int>(column++, 0);
						outputBlock.Inputs.Add(new BlockConnector(outputBlock, "in"));
						outputBlock.Outputs.Add(new BlockConnector(outputBlock, "out"));
						SetImage(outputBlock, mechanical_block_type.Generator);
						SetBlockMeasurement(outputBlock, mechanical_Setup, MeasurementLocation.Input, 0);
						blocks.Add(outputBlock);
					}
					break;
				// Motor and transmission take two columns. Outside motor-generator modes, both the
				// motor output and the transmission output are measured, giving points [motor,
				// transmission] that Transmission_Eff uses as input [0] and output [1]. In
				// motor-generator modes the transmission stays unmeasured and the generator's
				// input is measured instead, so the points become [motor, generator].
				case eDriveMechanicalBlockType.MET:
					{
						IPWBlock motorBlock = _powerWizardSetup.Diagram.CreateBlock();
						motorBlock.Name = "Motor";
						motorBlock.Location = new Tuple<int, int>(column++, 0);
						if (eDriveMode == eDriveMode.DriveLine_DualInverter_3Recorders || eDriveMode == eDriveMode.DriveLine_DualInverter_4Recorders || eDriveMode == eDriveMode.DriveLine_DualInverter_CommonPower_3Recorders)
						{
							motorBlock.Inputs.Add(new BlockConnector(motorBlock, "in1"));
							motorBlock.Inputs.Add(new BlockConnector(motorBlock, "in2"));
						}
						else
						{
							motorBlock.Inputs.Add(new BlockConnector(motorBlock, "in"));
						}
						motorBlock.Outputs.Add(new BlockConnector(motorBlock, "out"));
						SetImage(motorBlock, mechanical_block_type.Motor);
						SetBlockMeasurement(motorBlock, mechanical_Setup, MeasurementLocation.Output, 0);

						IPWBlock transmissionBlock = _powerWizardSetup.Diagram.CreateBlock();
						transmissionBlock.Name = "Transmission";
						transmissionBlock.Location = new Tuple<int, int>(column++, 0);
						transmissionBlock.Inputs.Add(new BlockConnector(transmissionBlock, "in"));
						transmissionBlock.Outputs.Add(new BlockConnector(transmissionBlock, "out"));
						SetImage(transmissionBlock, mechanical_block_type.Transmission);

						blocks.Add(motorBlock);
						blocks.Add(transmissionBlock);

						if (eDriveMode == eDriveMode.MotorGenerator_3Recorders || eDriveMode == eDriveMode.MotorGenerator_4Recorders)
						{
							IPWBlock generatorBlock = _powerWizardSetup.Diagram.CreateBlock();
							generatorBlock.Name = "Generator";
							generatorBlock.Location = new Tuple<int, int>(column++, 0);
							generatorBlock.Inputs.Add(new BlockConnector(generatorBlock, "in"));
							generatorBlock.Outputs.Add(new BlockConnector(generatorBlock, "out"));
							SetImage(generatorBlock, mechanical_block_type.Generator);
							SetBlockMeasurement(generatorBlock, mechanical_Setup, MeasurementLocation.Input, 0);
							blocks.Add(generatorBlock);
						}
						else
						{
							SetBlockMeasurement(transmissionBlock, mechanical_Setup, MeasurementLocation.Output, 0);
						}
					}
					break;
				// The motor gets no measurement here. Both differential outputs, A and B, are
				// measured at indices 0 and 1, so this stage yields two points in that order. The
				// transmission efficiency overload returns nothing for it because the type is not
				// MET.
				case eDriveMechanicalBlockType.MEDR:
					{
						IPWBlock MEDRBlock = _powerWizardSetup.Diagram.CreateBlock();
						MEDRBlock.Name = "Motor";
						MEDRBlock.Location = new Tuple<int, int>(column++, 0);
						if (eDriveMode == eDriveMode.DriveLine_DualInverter_3Recorders || eDriveMode == eDriveMode.DriveLine_DualInverter_4Recorders || eDriveMode == eDriveMode.DriveLine_DualInverter_CommonPower_3Recorders)
						{
							MEDRBlock.Inputs.Add(new BlockConnector(MEDRBlock, "in1"));
							MEDRBlock.Inputs.Add(new BlockConnector(MEDRBlock, "in2"));
						}
						else
						{
							MEDRBlock.Inputs.Add(new BlockConnector(MEDRBlock, "in"));
						}
						MEDRBlock.Outputs.Add(new BlockConnector(MEDRBlock, "out"));
						SetImage(MEDRBlock, mechanical_block_type.Motor);

						IPWBlock differentialBlock = _powerWizardSetup.Diagram.CreateBlock();
						differentialBlock.Name = "Differential";
						differentialBlock.Location = new Tuple<int, int>(column++, 0);
						differentialBlock.Inputs.Add(new BlockConnector(differentialBlock, "in"));
						differentialBlock.Outputs.Add(new BlockConnector(differentialBlock, "A"));
						differentialBlock.Outputs.Add(new BlockConnector(differentialBlock, "B"));
						SetImage(differentialBlock, mechanical_block_type.Differential);
						SetBlockMeasurement(differentialBlock, mechanical_Setup, MeasurementLocation.Output, 0);
						SetBlockMeasurement(differentialBlock, mechanical_Setup, MeasurementLocation.Output, 1);

						blocks.Add(MEDRBlock);
						blocks.Add(differentialBlock);
					}
					break;
				// Same layout as ME/Axle, except that SingleBoard_Mains creates no mechanical
				// block at all. The mechanical lookup returns null for a None type, so the motor's
				// output point is enabled with null method info.
				case eDriveMechanicalBlockType.None:
					if (eDriveMode != eDriveMode.SingleBoard_Mains)
					{
						outputBlock = _powerWizardSetup.Diagram.CreateBlock();
						outputBlock.Name = "Motor";
						outputBlock.Location = new Tuple<int, int>(column++, 0);
						if (eDriveMode == eDriveMode.DriveLine_DualInverter_3Recorders || eDriveMode == eDriveMode.DriveLine_DualInverter_4Recorders || eDriveMode == eDriveMode.DriveLine_DualInverter_CommonPower_3Recorders)
						{
							outputBlock.Inputs.Add(new BlockConnector(outputBlock, "in1"));
							outputBlock.Inputs.Add(new BlockConnector(outputBlock, "in2"));
						}
						else
						{
							outputBlock.Inputs.Add(new BlockConnector(outputBlock, "in"));
						}
						outputBlock.Outputs.Add(new BlockConnector(outputBlock, "out"));
						SetImage(outputBlock, mechanical_block_type.Motor);
						SetBlockMeasurement(outputBlock, mechanical_Setup, MeasurementLocation.Output, 0);
						blocks.Add(outputBlock);

						if (eDriveMode == eDriveMode.MotorGenerator_3Recorders || eDriveMode == eDriveMode.MotorGenerator_4Recorders)
						{
							outputBlock = _powerWizardSetup.Diagram.CreateBlock();
							outputBlock.Name = "Generator";
							outputBlock.Location = new Tuple<int, int>(column++, 0);
							outputBlock.Inputs.Add(new BlockConnector(outputBlock, "in"));
							outputBlock.Outputs.Add(new BlockConnector(outputBlock, "out"));
							SetImage(outputBlock, mechanical_block_type.Generator);
							SetBlockMeasurement(outputBlock, mechanical_Setup, MeasurementLocation.Input, 0);
							blocks.Add(outputBlock);
						}
					}
					break;
				default:
					break;
			}
			return blocks;
		}

		/// <summary>
		/// Builds the inverter block between source and mechanical stage, named by
		/// GetDriveInverterName. Single types give one in/out pair measured on the output. The
		/// types ending in 2 give one block with two pairs and measure both outputs, so the stage
		/// yields two points. None creates a block unless the mode is SingleBoard_Mains.
		/// </summary>
		private List<IPWBlock> InverterOutputSetup(eDriveSetup_Inverter inverterOutput_Setup, eDriveMode eDriveMode, ref int column)
		{
			if (inverterOutput_Setup == null)
			{
				return new List<IPWBlock>();
			}
			List<IPWBlock> blocks = new List<IPWBlock>();
			switch (inverterOutput_Setup.Type)
			{
				case eDriveInverterBlockType.AC3p_Phase:
				case eDriveInverterBlockType.AC3p_Neutral:
				case eDriveInverterBlockType.AC3p_Phase_Ark:
				case eDriveInverterBlockType.AC3P_Ground:
				case eDriveInverterBlockType.AC3p_Art_Star:
					IPWBlock outputBlock = _powerWizardSetup.Diagram.CreateBlock();
					outputBlock.Name = GetDriveInverterName(eDriveMode);
					outputBlock.Location = new Tuple<int, int>(column++, 0);
					outputBlock.Inputs.Add(new BlockConnector(outputBlock, "in"));
					outputBlock.Outputs.Add(new BlockConnector(outputBlock, "out"));
					SetImage(outputBlock, inverterOutput_Setup.Type);
					SetBlockMeasurement(outputBlock, inverterOutput_Setup.Type, MeasurementLocation.Output, 0);
					blocks.Add(outputBlock);
					break;
				case eDriveInverterBlockType.AC3p_Phase2:
				case eDriveInverterBlockType.AC3p_Neutral2:
				case eDriveInverterBlockType.AC3p_Phase_Ark2:
				case eDriveInverterBlockType.AC3P_Ground2:
				case eDriveInverterBlockType.AC3p_Art_Star2:
					outputBlock = _powerWizardSetup.Diagram.CreateBlock();
					outputBlock.Name = GetDriveInverterName(eDriveMode);
					outputBlock.Location = new Tuple<int, int>(column++, 0);
					// Inputs and Outputs are separate lists, so in1/in2 land at Inputs[0]/[1] and
					// out1/out2 at Outputs[0]/[1] despite the interleaved add order;
					// ConnectOutputToInput and the index-based SetBlockMeasurement calls depend on
					// that.
					outputBlock.Inputs.Add(new BlockConnector(outputBlock, "in1"));
					outputBlock.Outputs.Add(new BlockConnector(outputBlock, "out1"));
					outputBlock.Inputs.Add(new BlockConnector(outputBlock, "in2"));
					outputBlock.Outputs.Add(new BlockConnector(outputBlock, "out2"));
					SetImage(outputBlock, inverterOutput_Setup.Type);
					SetBlockMeasurement(outputBlock, inverterOutput_Setup.Type, MeasurementLocation.Output, 0);
					SetBlockMeasurement(outputBlock, inverterOutput_Setup.Type, MeasurementLocation.Output, 1);
					blocks.Add(outputBlock);
					break;
				case eDriveInverterBlockType.None:
					if (eDriveMode != eDriveMode.SingleBoard_Mains)
					{
						outputBlock = _powerWizardSetup.Diagram.CreateBlock();
						outputBlock.Name = GetDriveInverterName(eDriveMode); // based on the drive mode: "Inverter" OR "Grid" OR "Drive Inverter"
						outputBlock.Location = new Tuple<int, int>(column++, 0);
						outputBlock.Inputs.Add(new BlockConnector(outputBlock, "in"));
						outputBlock.Outputs.Add(new BlockConnector(outputBlock, "out"));
						SetImage(outputBlock, inverterOutput_Setup.Type);
						SetBlockMeasurement(outputBlock, inverterOutput_Setup.Type, MeasurementLocation.Output, 0);
						blocks.Add(outputBlock);
					}
					break;
				default:
					break;
			}
			return blocks;
		}

		/// <summary>
		/// Only the two motor-generator modes and SingleBoard_eMachine get their own names; every
		/// other mode, listed or not, reaches the default name.
		/// </summary>
		private static string GetDriveInverterName(eDriveMode eDriveMode)
		{
			switch (eDriveMode)
			{
				case eDriveMode.MotorGenerator_4Recorders:
				case eDriveMode.MotorGenerator_3Recorders:
					return "Drive Inverter";
				case eDriveMode.SingleBoard_eMachine:
					return "Grid";
				case eDriveMode.DriveLine_2Recorders:
				case eDriveMode.DriveLine_3Recorders:
				case eDriveMode.SingleBoard_Mains:
				case eDriveMode.DriveLine_DualInverter_3Recorders:
				case eDriveMode.DriveLine_DualInverter_4Recorders:
				case eDriveMode.DriveLine_DualInverter_CommonPower_3Recorders:
				default:
					return "Inverter";
			}
		}

		/// <summary>
		/// Builds the source at the left end of the chain, using blocks that have only an output
		/// connector, measured there. The artificial types create two sources stacked in rows 0 and
		/// 1 of one column and advance the counter once. None creates one source unless the mode is
		/// SingleBoard_eMachine.
		/// </summary>
		private List<IPWBlock> PowerOutputSetup(eDriveSetup_Power powerOutput_Setup, eDriveMode eDriveMode, ref int column)
		{
			if (powerOutput_Setup == null)
			{
				return new List<IPWBlock>();
			}
			List<IPWBlock> blocks = new List<IPWBlock>();

			switch (powerOutput_Setup.Type)
			{
				case eDrivePowerBlockType.DC1p:
				case eDrivePowerBlockType.AC1p:
				case eDrivePowerBlockType.AC3p:
				case eDrivePowerBlockType.AC3p_Neutral:
					IPWBlock inputBlock = _powerWizardSetup.Diagram.CreateBlock();
					inputBlock.Name = "Powersource";
					inputBlock.Location = new Tuple<int, int>(column++, 0);
					inputBlock.Outputs.Add(new BlockConnector(inputBlock, "out"));
					SetImage(inputBlock, powerOutput_Setup.Type);
					SetBlockMeasurement(inputBlock, powerOutput_Setup.Type, MeasurementLocation.Output, 0);
					blocks.Add(inputBlock);
					break;
				case eDrivePowerBlockType.DC1p_Art:
				case eDrivePowerBlockType.AC1p_Art:
				case eDrivePowerBlockType.AC3p_Art_Star:
				case eDrivePowerBlockType.AC3p_Art_Neutral:
					IPWBlock inputBlock1 = _powerWizardSetup.Diagram.CreateBlock();
					inputBlock1.Name = "Powersource1";
					// The first artificial source reads the column without incrementing, and the
					// second increments it, so both share the column: entering with 0, both land
					// in column 0 and the next stage starts at 1.
					inputBlock1.Location = new Tuple<int, int>(column, 0);
					inputBlock1.Outputs.Add(new BlockConnector(inputBlock1, "out"));
					SetImage(inputBlock1, powerOutput_Setup.Type);
					SetBlockMeasurement(inputBlock1, powerOutput_Setup.Type, MeasurementLocation.Output, 0);
					IPWBlock inputBlock2 = _powerWizardSetup.Diagram.CreateBlock();
					inputBlock2.Name = "Powersource2";
					inputBlock2.Location = new Tuple<int, int>(column++, 1);
					inputBlock2.Outputs.Add(new BlockConnector(inputBlock2, "out"));
					SetImage(inputBlock2, powerOutput_Setup.Type);
					SetBlockMeasurement(inputBlock2, powerOutput_Setup.Type, MeasurementLocation.Output, 0);
					blocks.Add(inputBlock1);
					blocks.Add(inputBlock2);
					break;
				case eDrivePowerBlockType.None:
					if (eDriveMode != eDriveMode.SingleBoard_eMachine)
					{
						inputBlock = _powerWizardSetup.Diagram.CreateBlock();
						inputBlock.Name = "Powersource";
						inputBlock.Location = new Tuple<int, int>(column++, 0);
						inputBlock.Outputs.Add(new BlockConnector(inputBlock, "out"));
						SetImage(inputBlock, powerOutput_Setup.Type);
						SetBlockMeasurement(inputBlock, powerOutput_Setup.Type, MeasurementLocation.Output, 0);
						blocks.Add(inputBlock);
					}
					break;
				default:
					break;
			}
			return blocks;
		}

		/// <summary>
		/// Copies general sheet settings into process-wide objects (the preferences singleton, the
		/// engine's acquisition setup and the setpoint manager) as well as into the power-wizard
		/// comment and hardware manager.
		/// </summary>
		private void GeneralSetup(eDriveSetup eDriveSetup)
		{
			if (_powerWizardSetup == null || eDriveSetup == null)
			{
				return;
			}

			Preferences.Instance.UseUniqueTransducers = true;

			_powerWizardSetup.PowerWizardCommentHandler.Comment = eDriveSetup.Comment;
			// The fast acquisition rate is overwritten only when the sheet carries a value;
			// otherwise the current rate is kept.
			if (eDriveSetup.SampleRate.HasValue)
			{
				_powerWizardSetup.PowerWizardHardwareManager.AcquisitionSampleRateFast = eDriveSetup.SampleRate.Value;
			}

			IAcquisitionSetup aquisitionSetup = Perception.EngineCommon.EngineHelper.Engine.AcquisitionSetup;
			// Continuous, multi-sweep and circular modes go through a mode-setup object that is
			// applied and then disposed. The timed continuous mode writes the acquisition setup
			// directly. Any other mode leaves the acquisition setup as it was.
			switch (eDriveSetup.AcquisitionMode)
			{
				case AcquisitionMode_Type.Continuous:
					Perception.Controls.Aquisition_Control.Controls.IAcquisitionModeSetup continuous = new Perception.Controls.Aquisition_Control.Controls.AcquisitionModeSetup_Continuous(aquisitionSetup);
					continuous.Apply();
					continuous.Dispose();
					break;
				case AcquisitionMode_Type.Continuous_Specified_Time:
					aquisitionSetup.DataStorageMode = CtrlDataStorageMode.Spread;
					// The |= keeps any stop flags already set and adds the recording-time and
					// abortable flags.
					aquisitionSetup.StopFlags |= CtrlRecordingStopMode.OnRecordingTimeReached | CtrlRecordingStopMode.Abortable;
					// The cast to long drops any fractional part of the length; a length of 12.9
					// would become 12.
					aquisitionSetup.DurationInSeconds = (long)eDriveSetup.AcquisitionLenght;
					break;
				case AcquisitionMode_Type.MultiSweep:
					Perception.Controls.Aquisition_Control.Controls.IAcquisitionModeSetup sweep = new Perception.Controls.Aquisition_Control.Controls.AcquisitionModeSetup_MultiSweep(aquisitionSetup);
					sweep.Length = eDriveSetup.AcquisitionLenght;
					sweep.PreTrigger = eDriveSetup.AcquisitionPreTrigger;
					sweep.Apply();
					sweep.Dispose();
					break;
				case AcquisitionMode_Type.Continuous_Circular:
					Perception.Controls.Aquisition_Control.Controls.IAcquisitionModeSetup circular = new Perception.Controls.Aquisition_Control.Controls.AcquisitionModeSetup_Continuous_Circular(aquisitionSetup);
					circular.Length = eDriveSetup.AcquisitionLenght;
					circular.Apply();
					circular.Dispose();
					break;
				default:
					break;
			}

			// Reached only when both setups are non-null, because of the early return above.
			SetpointManager.Instance.Enabled = true;
		}

		/// <summary>
		/// Selects the image for mechanical blocks. Only Motor, Generator and Torque map to an
		/// image in SetImage, so Transmission and Differential blocks are passed a null image.
		/// </summary>
		private enum mechanical_block_type
		{
			Motor,
			Generator,
			Transmission,
			Differential,
			Torque
		}

		/// <summary>
		/// Derives both image sizes from one source image and stores them on the block as byte
		/// arrays; every SetImage overload ends here.
		/// </summary>
		internal static void SetImageToBlock(IPWBlock block, System.Drawing.Image blockImage)
		{
			System.Drawing.Image largeImage = BlockImageHelper.GetLargeImage(blockImage);
			System.Drawing.Image smallImage = BlockImageHelper.GetSmallImage(blockImage);

			block.LargeImage = BlockImageHelper.ImageToBytes(largeImage);
			block.SmallImage = BlockImageHelper.ImageToBytes(smallImage);
		}

		private void SetImage(IPWBlock block, mechanical_block_type type)
		{
			System.Drawing.Image image = null;
			switch (type)
			{
				case mechanical_block_type.Motor:
				case mechanical_block_type.Generator:
					image = Resources.elec_machine_100x100;
					break;
				case mechanical_block_type.Torque:
					image = Resources.torque_transducer_100x100;
					break;
				default:
					break;
			}
			SetImageToBlock(block, image);
		}

		/// <summary>
		/// All ten named inverter types share one image; None and any other value pass a null image
		/// on.
		/// </summary>
		private void SetImage(IPWBlock block, eDriveInverterBlockType type)
		{
			System.Drawing.Image image = null;
			switch (type)
			{
				case eDriveInverterBlockType.AC3p_Phase:
				case eDriveInverterBlockType.AC3p_Neutral:
				case eDriveInverterBlockType.AC3p_Phase_Ark:
				case eDriveInverterBlockType.AC3P_Ground:
				case eDriveInverterBlockType.AC3p_Art_Star:
				case eDriveInverterBlockType.AC3p_Phase2:
				case eDriveInverterBlockType.AC3p_Neutral2:
				case eDriveInverterBlockType.AC3p_Phase_Ark2:
				case eDriveInverterBlockType.AC3P_Ground2:
				case eDriveInverterBlockType.AC3p_Art_Star2:
					image = Resources.inverter_100x100;
					break;
				default:
					break;
			}

			SetImageToBlock(block, image);
		}

		/// <summary>
		/// DC types, plain and artificial, get the battery image, and every AC type gets the plug
		/// image; None passes null on.
		/// </summary>
		private void SetImage(IPWBlock block, eDrivePowerBlockType type)
		{
			System.Drawing.Image image = null;
			switch (type)
			{
				case eDrivePowerBlockType.DC1p:
					image = Resources.battery_AA_100x100;
					break;
				case eDrivePowerBlockType.AC1p:
					image = Resources.ac_plug_rotated_100x100;
					break;
				case eDrivePowerBlockType.AC3p:
					image = Resources.ac_plug_rotated_100x100;
					break;
				case eDrivePowerBlockType.AC3p_Neutral:
					image = Resources.ac_plug_rotated_100x100;
					break;
				case eDrivePowerBlockType.DC1p_Art:
					image = Resources.battery_AA_100x100;
					break;
				case eDrivePowerBlockType.AC1p_Art:
					image = Resources.ac_plug_rotated_100x100;
					break;
				case eDrivePowerBlockType.AC3p_Art_Star:
					image = Resources.ac_plug_rotated_100x100;
					break;
				case eDrivePowerBlockType.AC3p_Art_Neutral:
					image = Resources.ac_plug_rotated_100x100;
					break;
				default:
					break;
			}

			SetImageToBlock(block, image);
		}

		/// <summary>
		/// Always builds exactly ten entries, columns 0 to 9. Each holds the blocks whose
		/// Location.Item1 equals that index, in list order, and unused columns get empty lists. A
		/// block in column 10 or higher is in no entry and is ignored by wiring and by the
		/// max_blocks count in Convert.
		/// </summary>
		internal static void GetBlocksPerColumn(List<IPWBlock> all_blocks, out Dictionary<int, List<IPWBlock>> blocks_per_column)
		{
			blocks_per_column = new Dictionary<int, List<IPWBlock>>();
			int max_columns = 10;
			for (int column_index = 0; column_index < max_columns; column_index++)
			{
				List<IPWBlock> blocksAtColumn = all_blocks.FindAll(block => block.Location.Item1 == column_index);
				blocks_per_column.Add(column_index, blocksAtColumn);
			}
		}

		internal static void ConnectBlocksBetweenColumns(Dictionary<int, List<IPWBlock>> blocks_per_column)
		{
			// Links each column to the next for indices 0 up to Count - 3; with the ten entries
			// from GetBlocksPerColumn that covers the pairs (0,1) through (7,8). An empty column
			// matches no case in ConnectOutputToInput, so a gap in the layout gets no links across
			// it.
			for (int blockColumn = 0; blockColumn < blocks_per_column.Count - 2; blockColumn++)
			{
				List<IPWBlock> outputBlocks = blocks_per_column[blockColumn];
				List<IPWBlock> inputBlocks = blocks_per_column[blockColumn + 1];
				ConnectOutputToInput(outputBlocks, inputBlocks);
			}
		}
		/// <summary>
		/// Chooses a wiring pattern from the number of blocks in the two columns and, for single
		/// blocks, from their connector counts. Any combination not listed, such as an empty
		/// column, creates no link. Each link is built by setting Source to an output connector and
		/// Destination to an input connector.
		/// </summary>
		private static void ConnectOutputToInput(List<IPWBlock> output_blocks, List<IPWBlock> input_blocks)
		{
			if ((output_blocks.Count == 1) && (input_blocks.Count == 1))
			{
				if ((output_blocks[0].Outputs.Count == 1) && (input_blocks[0].Inputs.Count == 1))
				{
					IPWBlockConnectorLink blockConnectorLink = new BlockConnectorLink();
					blockConnectorLink.Source = output_blocks[0].Outputs[0];
					blockConnectorLink.Destination = input_blocks[0].Inputs[0];
				}
				else if ((output_blocks[0].Outputs.Count == 1) && (input_blocks[0].Inputs.Count == 2))
				{
					// One output feeding a two-input block, such as a single-output inverter
					// before a dual-inverter motor: the same output goes to both inputs.
					IPWBlockConnectorLink blockConnectorLink = new BlockConnectorLink();
					blockConnectorLink.Source = output_blocks[0].Outputs[0];
					blockConnectorLink.Destination = input_blocks[0].Inputs[0];
					IPWBlockConnectorLink blockConnectorLink2 = new BlockConnectorLink();
					blockConnectorLink2.Source = output_blocks[0].Outputs[0];
					blockConnectorLink2.Destination = input_blocks[0].Inputs[1];
				}
				else if ((output_blocks[0].Outputs.Count == 2) && (input_blocks[0].Inputs.Count == 1))
				{
					// Two outputs into one input: both links target Inputs[0].
					IPWBlockConnectorLink blockConnectorLink = new BlockConnectorLink();
					blockConnectorLink.Source = output_blocks[0].Outputs[0];
					blockConnectorLink.Destination = input_blocks[0].Inputs[0];
					IPWBlockConnectorLink blockConnectorLink2 = new BlockConnectorLink();
					blockConnectorLink2.Source = output_blocks[0].Outputs[1];
					blockConnectorLink2.Destination = input_blocks[0].Inputs[0];
				}
				else if ((output_blocks[0].Outputs.Count == 2) && (input_blocks[0].Inputs.Count == 2))
				{
					// Pairs by index, out1 to in1 and out2 to in2, for example a dual inverter
					// block before a dual-input motor.
					IPWBlockConnectorLink blockConnectorLink = new BlockConnectorLink();
					blockConnectorLink.Source = output_blocks[0].Outputs[0];
					blockConnectorLink.Destination = input_blocks[0].Inputs[0];
					IPWBlockConnectorLink blockConnectorLink2 = new BlockConnectorLink();
					blockConnectorLink2.Source = output_blocks[0].Outputs[1];
					blockConnectorLink2.Destination = input_blocks[0].Inputs[1];
				}
			}
			else if ((output_blocks.Count == 1) && (input_blocks.Count == 2))
			{
				// One block feeding two blocks: the single first output goes to the first input of
				// each.
				IPWBlockConnectorLink blockConnectorLink = new BlockConnectorLink();
				blockConnectorLink.Source = output_blocks[0].Outputs[0];
				blockConnectorLink.Destination = input_blocks[0].Inputs[0];
				IPWBlockConnectorLink blockConnectorLink2 = new BlockConnectorLink();
				blockConnectorLink2.Source = output_blocks[0].Outputs[0];
				blockConnectorLink2.Destination = input_blocks[1].Inputs[0];
			}
			else if ((output_blocks.Count == 2) && (input_blocks.Count == 2))
			{
				// Two blocks into two blocks pair by list position, 0 to 0 and 1 to 1, using only
				// the first connector of each.
				IPWBlockConnectorLink blockConnectorLink = new BlockConnectorLink();
				blockConnectorLink.Source = output_blocks[0].Outputs[0];
				blockConnectorLink.Destination = input_blocks[0].Inputs[0];
				IPWBlockConnectorLink blockConnectorLink2 = new BlockConnectorLink();
				blockConnectorLink2.Source = output_blocks[1].Outputs[0];
				blockConnectorLink2.Destination = input_blocks[1].Inputs[0];
			}
			else if ((output_blocks.Count == 2) && (input_blocks.Count == 1))
			{
				// Two sources into one block, as with the two artificial power sources. With one
				// input both links go to it; with two inputs each source takes its own; other
				// input counts create no link.
				if (input_blocks[0].Inputs.Count == 1)
				{
					IPWBlockConnectorLink blockConnectorLink = new BlockConnectorLink();
					blockConnectorLink.Source = output_blocks[0].Outputs[0];
					blockConnectorLink.Destination = input_blocks[0].Inputs[0];
					IPWBlockConnectorLink blockConnectorLink2 = new BlockConnectorLink();
					blockConnectorLink2.Source = output_blocks[1].Outputs[0];
					blockConnectorLink2.Destination = input_blocks[0].Inputs[0];
				}
				else if (input_blocks[0].Inputs.Count == 2)
				{
					IPWBlockConnectorLink blockConnectorLink = new BlockConnectorLink();
					blockConnectorLink.Source = output_blocks[0].Outputs[0];
					blockConnectorLink.Destination = input_blocks[0].Inputs[0];
					IPWBlockConnectorLink blockConnectorLink2 = new BlockConnectorLink();
					blockConnectorLink2.Source = output_blocks[1].Outputs[0];
					blockConnectorLink2.Destination = input_blocks[0].Inputs[1];
				}
			}
		}

		/// <summary>
		/// Asks the hardware manager for an empty configuration matching the method's requirements
		/// and lets the method fill it in. Returns null without doing anything when the method or
		/// the hardware manager is missing.
		/// </summary>
		private static IPWConfigSetupInfo CreateEmptyConfiguration(IPWMeasurementMethod method, IPWSetup powerWizardSetup)
		{
			if (method is null)
			{
				return null;
			}
			var powerWizardHardwareManager = powerWizardSetup?.PowerWizardHardwareManager;
			if (powerWizardHardwareManager is null)
			{
				return null;
			}

			IPWConfigSetupInfo config = powerWizardHardwareManager.CreateEmptyConfiguration(method.Requirements, null);
			method.CreateConfigSetup(config);
			return config;
		}
		/// <summary>
		/// Collects points in block order and, within a block, in InAndOutputs order, skipping
		/// connectors whose point is null or disabled. SetBlockMeasurement enables every point it
		/// configures, so those points are included.
		/// </summary>
		internal static List<IPWMeasurementPoint> GetMeasurementPointsFromBlocks(List<IPWBlock> blocks)
		{
			List<IPWMeasurementPoint> measurementPoints = new List<IPWMeasurementPoint>();
			foreach (var block in blocks)
			{
				foreach (var connector in block.InAndOutputs)
				{
					if ((connector.MeasurementPoint != null) && connector.MeasurementPoint.Enabled)
					{
						measurementPoints.Add(connector.MeasurementPoint);
					}
				}
			}
			return measurementPoints;
		}

		/// <summary>
		/// Tells SetBlockMeasurement whether to read a block's Inputs or Outputs list.
		/// </summary>
		internal enum MeasurementLocation
		{
			Input,
			Output
		}

		/// <summary>
		/// Looks up the method info for the mechanical setup, takes the connector at ConnectorIndex
		/// on the chosen side, and enables and configures its point. The connector must already
		/// exist at that index, which the stage builders ensure by adding connectors before calling
		/// this.
		/// </summary>
		private void SetBlockMeasurement(IPWBlock block, eDriveSetup_Mechanical setup, MeasurementLocation location, int ConnectorIndex)
		{
			IPWMeasurementMethodInfo info = GetMeasurementMethodToBlock(setup);
			IPWBlockConnector connector = null;
			if (location == MeasurementLocation.Input)
			{
				connector = block.Inputs[ConnectorIndex];
			}
			else
			{
				connector = block.Outputs[ConnectorIndex];
			}
			if (connector != null)
			{
				AssignMeasurementInfoToMeasurementPoint(connector.MeasurementPoint, info, _powerWizardSetup);
			}
		}

		/// <summary>
		/// Same steps as the mechanical overload, with the method info chosen by the power block
		/// type.
		/// </summary>
		private void SetBlockMeasurement(IPWBlock block, eDrivePowerBlockType type, MeasurementLocation location, int ConnectorIndex)
		{
			IPWMeasurementMethodInfo info = GetMeasurementMethodToBlock(type);
			IPWBlockConnector connector = null;
			if (location == MeasurementLocation.Input)
			{
				connector = block.Inputs[ConnectorIndex];
			}
			else
			{
				connector = block.Outputs[ConnectorIndex];
			}
			if (connector != null)
			{
				AssignMeasurementInfoToMeasurementPoint(connector.MeasurementPoint, info, _powerWizardSetup);
			}
		}

		/// <summary>
		/// Same steps as the mechanical overload, with the method info chosen by the inverter block
		/// type.
		/// </summary>
		private void SetBlockMeasurement(IPWBlock block, eDriveInverterBlockType type, MeasurementLocation location, int ConnectorIndex)
		{
			IPWMeasurementMethodInfo info = GetMeasurementMethodToBlock(type);
			IPWBlockConnector connector = null;
			if (location == MeasurementLocation.Input)
			{
				connector = block.Inputs[ConnectorIndex];
			}
			else
			{
				connector = block.Outputs[ConnectorIndex];
			}
			if (connector != null)
			{
				AssignMeasurementInfoToMeasurementPoint(connector.MeasurementPoint, info, _powerWizardSetup);
			}
		}
		/// <summary>
		/// A null point is skipped. Otherwise the point is enabled first. The configuration step
		/// runs only when MeasurementMethod is non-null after the create call, and the
		/// configuration it returns is not stored here.
		/// </summary>
		internal static void AssignMeasurementInfoToMeasurementPoint(IPWMeasurementPoint point, IPWMeasurementMethodInfo info, IPWSetup powerWizardSetup)
		{
			if (point is null)
				return;
			point.Enabled = true;
			point.CreateMeasurementMethod(info, powerWizardSetup?.PowerWizardHardwareManager);
			if (point.MeasurementMethod is not null)
			{
				CreateEmptyConfiguration(point.MeasurementMethod, powerWizardSetup);
			}
		}

		/// <summary>
		/// Walks the factory's method infos in order and returns the first whose type matches; each
		/// inverter type and its twin ending in 2 share one info type. An unlisted type, None
		/// included, hits default on the first info and returns null, and a missing or empty list
		/// also gives null.
		/// </summary>
		private IPWMeasurementMethodInfo GetMeasurementMethodToBlock(eDriveInverterBlockType type)
		{
			IReadOnlyList<IPWMeasurementMethodInfo> methodInfos = _powerWizardSetup?.MeasurementMethodFactory?.GetAvailableMeasurementMethodInfo();
			if (methodInfos is null)
			{
				return null;
			}

			foreach (IPWMeasurementMethodInfo methodInfo in methodInfos)
			{
				switch (type)
				{
					case eDriveInverterBlockType.AC3p_Phase:
					case eDriveInverterBlockType.AC3p_Phase2:
						if (methodInfo is AC3Phase_Phase2PhaseMMInfo)
						{
							return methodInfo;
						}
						break;
					case eDriveInverterBlockType.AC3p_Neutral:
					case eDriveInverterBlockType.AC3p_Neutral2:
						if (methodInfo is AC3Phase_Phase2ArtificialStarMMInfo)
						{
							return methodInfo;
						}
						break;
					case eDriveInverterBlockType.AC3p_Phase_Ark:
					case eDriveInverterBlockType.AC3p_Phase_Ark2:
						if (methodInfo is AC3Phase_Phase2NeutralMMInfo)
						{
							return methodInfo;
						}
						break;
					case eDriveInverterBlockType.AC3P_Ground:
					case eDriveInverterBlockType.AC3P_Ground2:
						if (methodInfo is AC3Phase_Phase2PhaseAronMMInfo)
						{
							return methodInfo;
						}
						break;
					case eDriveInverterBlockType.AC3p_Art_Star:
					case eDriveInverterBlockType.AC3p_Art_Star2:
						if (methodInfo is AC3Phase_Phase2GroundMMInfo)
						{
							return methodInfo;
						}
						break;
					default:
						return null;
				}
			}

			return null;
		}

		/// <summary>
		/// Returns null for a null setup, a missing factory list or a None type. Otherwise the
		/// torque flag decides which info to find: with Transducer_Sensor_Torque_Analog false the
		/// local flag stays true and MechanicalMM_AllDigitalInfo is returned, and with it true
		/// MechanicalMM_SpeedDigitalTorqueAnalogInfo is returned. The first match in factory order
		/// wins.
		/// </summary>
		private IPWMeasurementMethodInfo GetMeasurementMethodToBlock(eDriveSetup_Mechanical setup)
		{
			if (setup is null)
			{
				return null;
			}

			IReadOnlyList<IPWMeasurementMethodInfo> methodInfos = _powerWizardSetup?.MeasurementMethodFactory?.GetAvailableMeasurementMethodInfo();
			if (methodInfos is null)
			{
				return null;
			}

			if (setup.Type == eDriveMechanicalBlockType.None)
			{
				return null;
			}

			bool anallogSpeedSensor = true;
			if (setup.Transducer_Sensor_Torque_Analog)
			{
				anallogSpeedSensor = false;
			}

			foreach (IPWMeasurementMethodInfo methodInfo in methodInfos)
			{
				if (anallogSpeedSensor)
				{
					if (methodInfo is MechanicalMM_AllDigitalInfo)
					{
						return methodInfo;
					}
				}
				else
				{
					if (methodInfo is MechanicalMM_SpeedDigitalTorqueAnalogInfo)
					{
						return methodInfo;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Same search as the inverter overload. DC1p and DC1p_Art share DC1PhaseMMInfo, AC1p and
		/// AC1p_Art share AC1PhaseMMInfo, and each three-phase pair shares one info type. None and
		/// unlisted types return null on the first info.
		/// </summary>
		private IPWMeasurementMethodInfo GetMeasurementMethodToBlock(eDrivePowerBlockType type)
		{
			IReadOnlyList<IPWMeasurementMethodInfo> methodInfos = _powerWizardSetup?.MeasurementMethodFactory?.GetAvailableMeasurementMethodInfo();
			if (methodInfos is null)
			{
				return null;
			}

			foreach (IPWMeasurementMethodInfo methodInfo in methodInfos)
			{
				switch (type)
				{
					case eDrivePowerBlockType.DC1p:
					case eDrivePowerBlockType.DC1p_Art:
						if (methodInfo is DC1PhaseMMInfo)
						{
							return methodInfo;
						}
						break;

					case eDrivePowerBlockType.AC1p:
					case eDrivePowerBlockType.AC1p_Art:
						if (methodInfo is AC1PhaseMMInfo)
						{
							return methodInfo;
						}
						break;
					case eDrivePowerBlockType.AC3p:
					case eDrivePowerBlockType.AC3p_Art_Star:
						if (methodInfo is AC3Phase_Phase2PhaseMMInfo)
						{
							return methodInfo;
						}
						break;
					case eDrivePowerBlockType.AC3p_Neutral:
					case eDrivePowerBlockType.AC3p_Art_Neutral:
						if (methodInfo is AC3Phase_Phase2NeutralMMInfo)
						{
							return methodInfo;
						}
						break;
					default:
						return null;
				}
			}

			return null;
		}

		/// <summary>
		/// Returns an empty map unless the stage is in Linked mode. Otherwise every point maps to
		/// the one source set on the setup; three power points with source Mechanical give three
		/// entries, all Mechanical.
		/// </summary>
		private Dictionary<IPWMeasurementPoint, Cycle_Linked_Source_Type> GetMeasurementPointsWithLinkedCycleDetection(List<IPWMeasurementPoint> points, eDriveSetup_Power setup)
		{
			Dictionary<IPWMeasurementPoint, Cycle_Linked_Source_Type> linkedPoints = new Dictionary<IPWMeasurementPoint, Cycle_Linked_Source_Type>();
			if (setup is null || setup.Cycle_Mode != eDriveCycleModeType.Linked)
			{
				return linkedPoints;
			}

			Cycle_Linked_Source_Type source = setup.Cycle_Linked_Source;

			foreach (var item in points)
			{
				linkedPoints.Add(item, source);
			}

			return linkedPoints;
		}

		/// <summary>
		/// Same mapping for the mechanical stage.
		/// </summary>
		private Dictionary<IPWMeasurementPoint, Cycle_Linked_Source_Type> GetMeasurementPointsWithLinkedCycleDetection(List<IPWMeasurementPoint> points, eDriveSetup_Mechanical mechanical_Setup)
		{
			Dictionary<IPWMeasurementPoint, Cycle_Linked_Source_Type> linkedPoints = new Dictionary<IPWMeasurementPoint, Cycle_Linked_Source_Type>();
			if (mechanical_Setup is null || mechanical_Setup.Cycle_Mode != eDriveCycleModeType.Linked)
			{
				return linkedPoints;
			}

			Cycle_Linked_Source_Type source = mechanical_Setup.Cycle_Linked_Source;

			foreach (var item in points)
			{
				linkedPoints.Add(item, source);
			}

			return linkedPoints;
		}

		/// <summary>
		/// For each linked point, creates a link provider aimed at the first point of the requested
		/// stage and makes it that point's cycle provider. If the requested stage has no points,
		/// the point keeps its earlier provider, which for a Linked stage is null or a link set by
		/// SetBlockCycleDetection. Source values other than the three listed are ignored.
		/// </summary>
		private void ResolveAllLinkedCycleDetection(Dictionary<IPWMeasurementPoint, Cycle_Linked_Source_Type> linkedMeasurementPoints, List<IPWMeasurementPoint> inverterOutput_points, List<IPWMeasurementPoint> inverterinput_points, List<IPWMeasurementPoint> mechanical_points)
		{
			foreach (var item in linkedMeasurementPoints)
			{
				switch (item.Value)
				{
					case Cycle_Linked_Source_Type.InverterOutput:
						if (inverterOutput_points.Count > 0)
						{
							var link = CreateCycleLink();
							link.Link = inverterOutput_points[0];
							item.Key.CycleProvider = link;
						}
						break;
					case Cycle_Linked_Source_Type.InverterInput:
						if (inverterinput_points.Count > 0)
						{
							var link = CreateCycleLink();
							link.Link = inverterinput_points[0];
							item.Key.CycleProvider = link;
						}
						break;
					case Cycle_Linked_Source_Type.Mechanical:
						if (mechanical_points.Count > 0)
						{
							var link = CreateCycleLink();
							link.Link = mechanical_points[0];
							item.Key.CycleProvider = link;
						}
						break;
				}
			}
		}

		/// <summary>
		/// Does nothing for null or empty points or a null setup. Otherwise it gives every
		/// mechanical point the same provider object: none for None, Linked or other modes, an
		/// interval provider for Timed, or an event channel for Event with the cycle count fixed at
		/// 1.
		/// </summary>
		private void SetBlockCycleDetection(List<IPWMeasurementPoint> points, eDriveSetup_Mechanical mechanical_Setup)
		{
			if (points is null || points.Count <= 0)
			{
				return;
			}

			if (mechanical_Setup is null)
			{
				return;
			}

			IPWCycleProvider provider = null;
			switch (mechanical_Setup.Cycle_Mode)
			{
				case eDriveCycleModeType.None:
					break;
				case eDriveCycleModeType.Timed:
					provider = GetCycleTimedProvider();
					break;
				case eDriveCycleModeType.Event:
					provider = GetCycleEventProvider(cycles: 1, timeout_enabled: mechanical_Setup.Cycle_Timeout);
					break;
				default:
					break;
			}
			foreach (var item in points)
			{
				item.CycleProvider = provider;
			}
		}

		/// <summary>
		/// Only the first point gets the real provider, and each later point gets a link pointing
		/// at the first, so the stage follows one cycle source. None builds a detector from
		/// Cycle_Source, Timed uses the update-rate interval, and Event uses the sheet's
		/// Cycle_Cycles. Linked and other modes give the first point a null provider until
		/// ResolveAllLinkedCycleDetection runs.
		/// </summary>
		private void SetBlockCycleDetection(List<IPWMeasurementPoint> points, eDriveSetup_Base setup)
		{
			if (points is null || points.Count <= 0)
			{
				return;
			}

			if (setup is null)
			{
				return;
			}

			IPWCycleProvider provider = null;
			switch (setup.Cycle_Mode)
			{
				case eDriveCycleModeType.None:
					provider = GetCycleDetectProvider(setup);
					break;
				case eDriveCycleModeType.Timed:
					provider = GetCycleTimedProvider();
					break;
				case eDriveCycleModeType.Event:
					provider = GetCycleEventProvider(cycles: setup.Cycle_Cycles, timeout_enabled: setup.Cycle_Timeout);
					break;
				default:
					break;
			}
			points[0].CycleProvider = provider;
			if (points.Count > 1)
			{
				for (int i = 1; i < points.Count; i++)
				{
					var link = CreateCycleLink();
					link.Link = points[0];
					points[i].CycleProvider = link;
				}
			}
		}

		/// <summary>
		/// Creates a provider from each link-type info listed, without stopping at the first, and
		/// returns the one made last. Returns null when the manager or its list is missing or when
		/// no link info is listed.
		/// </summary>
		private IPWCycleProviderLink CreateCycleLink()
		{
			IPWCycleProviderLink cycleLink = null;

			IReadOnlyList<IPWCycleProviderInfo> providerInfos = _powerWizardSetup?.CycleDetectorManager?.AvailableProviders;
			if (providerInfos is null)
			{
				return null;
			}

			foreach (IPWCycleProviderInfo providerInfo in providerInfos)
			{
				if (providerInfo is IPWCycleProviderLinkInfo)
				{
					cycleLink = _powerWizardSetup?.CycleDetectorManager?.CreateCycleProvider(providerInfo) as IPWCycleProviderLink;
				}
			}

			return cycleLink;
		}

		/// <summary>
		/// Returns the cached detector for the source string if there is one. Otherwise it picks a
		/// current or voltage detector from the last dot-separated token of the source and caches
		/// the result only when one was created, so a failed lookup is tried again next time.
		/// </summary>
		private IPWCycleDetector CreateCycleDetector(string cycle_source)
		{
			// A null Cycle_Source throws ArgumentNullException from this dictionary lookup.
			if (detectors_per_source.ContainsKey(cycle_source))
			{
				return detectors_per_source[cycle_source];
			}

			IPWCycleDetector cycleDetector = null;

			IReadOnlyList<IPWCycleProviderInfo> providerInfos = _powerWizardSetup?.CycleDetectorManager?.AvailableProviders;
			if (providerInfos is null)
			{
				return null;
			}
			// Split returns at least one element for any non-null string, so the last token is
			// always tested. A source without a dot is tested whole. "A.i1" has last token "i1"
			// and selects the current detector; "A.u1" selects voltage. The case-sensitive check
			// makes "A.I1" select voltage.
			string[] tokens = cycle_source.Split('.');
			bool current = true;
			if (tokens.Length > 0)
			{
				current = (tokens[tokens.Length - 1]).StartsWith("i");
			}
			foreach (IPWCycleProviderInfo providerInfo in providerInfos)
			{
				if (current)
				{
					if (providerInfo is IPWCycleDetectorConfigSetupCurrentInfo)
					{
						cycleDetector = _powerWizardSetup?.CycleDetectorManager?.CreateCycleProvider(providerInfo) as IPWCycleDetector;
						break;
					}
				}
				else
				{
					if (providerInfo is IPWCycleDetectorConfigSetupVoltageInfo)
					{
						cycleDetector = _powerWizardSetup?.CycleDetectorManager?.CreateCycleProvider(providerInfo) as IPWCycleDetector;
						break;
					}
				}
			}

			if (cycleDetector is not null)
			{
				detectors_per_source.Add(cycle_source, cycleDetector);
			}

			return cycleDetector;
		}

		/// <summary>
		/// Like CreateCycleLink, creates a provider for every event-channel info listed and returns
		/// the last one. Returns null when none is listed or the manager is missing.
		/// </summary>
		private IPWCycleEventChannel CreateCycleEventDetector()
		{
			IPWCycleEventChannel cycleEvent = null;

			IReadOnlyList<IPWCycleProviderInfo> providerInfos = _powerWizardSetup?.CycleDetectorManager?.AvailableProviders;
			if (providerInfos is null)
			{
				return null;
			}

			foreach (IPWCycleProviderInfo providerInfo in providerInfos)
			{
				if (providerInfo is IPWCycleEventChannelInfo)
				{
					cycleEvent = _powerWizardSetup?.CycleDetectorManager?.CreateCycleProvider(providerInfo) as IPWCycleEventChannel;
				}
			}

			return cycleEvent;
		}

		/// <summary>
		/// When no event channel can be made this returns null, so the points given this provider
		/// end up with none. The cycle count and the timeout flag are copied onto the channel.
		/// </summary>
		private IPWCycleProvider GetCycleEventProvider(double cycles, bool timeout_enabled)
		{
			IPWCycleEventChannel cycleDetector = CreateCycleEventDetector();
			if (cycleDetector is null)
			{
				return null;
			}

			cycleDetector.Cycles = cycles;
			cycleDetector.Timeout = timeout_enabled;
			return cycleDetector;
		}

		/// <summary>
		/// Configures the detector from detectors_per_source. A repeated Cycle_Source returns the
		/// same instance, so a later stage with the same source overwrites the cycles, level,
		/// frequency limit, timeout and threshold written by an earlier one. Cycle_Threshold goes
		/// into HysteresisStatic, and dynamic hysteresis is switched off every time.
		/// </summary>
		private IPWCycleProvider GetCycleDetectProvider(eDriveSetup_Base setup)
		{
			if (setup is null)
			{
				return null;
			}

			IPWCycleDetector cycleDetector = CreateCycleDetector(setup.Cycle_Source);
			if (cycleDetector is null)
			{
				return null;
			}

			cycleDetector.Cycles = setup.Cycle_Cycles;
			cycleDetector.Level = setup.Cycle_Level;
			cycleDetector.MaxFundamentalFreq = setup.Cycle_MaxFundamentalFreq;
			cycleDetector.MaxFundamentalFreq_Enabled = setup.Cycle_MaxFundamentalFreq_Enabled;
			cycleDetector.Timeout = setup.Cycle_Timeout;
			cycleDetector.HysteresisStatic = setup.Cycle_Threshold;
			cycleDetector.UseHysteresisDynamic = false;

			return cycleDetector;
		}

		/// <summary>
		/// Creates an interval provider, the last one listed as in CreateCycleLink, and sets its
		/// interval from the sheet's update rate: Fast gives 0.2, Medium gives 1, and Slow or any
		/// other value gives 5.
		/// </summary>
		private IPWCycleProvider GetCycleTimedProvider()
		{
			IPWCycleInterval provider = null;
			IReadOnlyList<IPWCycleProviderInfo> providerInfos = _powerWizardSetup?.CycleDetectorManager?.AvailableProviders;
			if (providerInfos is null)
			{
				return null;
			}

			foreach (IPWCycleProviderInfo providerInfo in providerInfos)
			{
				if (providerInfo is IPWCycleIntervalInfo)
				{
					provider = _powerWizardSetup?.CycleDetectorManager?.CreateCycleProvider(providerInfo) as IPWCycleInterval;
				}
			}

			if (provider is null)
			{
				return null;
			}

			switch (_eDriveSetup.Updater_UpdateRate)
			{
				case UpdateRate_Type.Fast:
					provider.Interval = 0.2;
					break;
				case UpdateRate_Type.Medium:
					provider.Interval = 1;
					break;
				case UpdateRate_Type.Slow:
				default:
					provider.Interval = 5;
					break;
			}
			return provider;
		}
		/// <summary>
		/// Pairs power-output points as inputs with inverter-output points as outputs. Without
		/// power points the result is empty. With two or more power points, the two brake-inverter
		/// templates first add a block from power point 0 to power point 1, and that block is the
		/// whole result when there are no inverter points.
		/// </summary>
		internal static List<IPWEfficiencyBlock> GetEfficiencyBlocks(IPWSetup powerWizardSetup, 
			List<IPWMeasurementPoint> powerOutput_Points, eDriveSetup_Power powerOutput_Setup,
			List<IPWMeasurementPoint> inverterOutput_Points, eDriveSetup_Inverter inverterOutput_Setup, eDriveMode eDriveMode, PWTemplateType templateType)
		{
			List<IPWEfficiencyBlock> blocks = new List<IPWEfficiencyBlock>();

			if ((powerOutput_Points == null) || (powerOutput_Points.Count < 1))
			{
				return blocks;
			}

			if (powerOutput_Points.Count > 1)
			{
				if (templateType == PWTemplateType.BrakeInverter || templateType == PWTemplateType.BrakeInverterSimple) // this is ePower, for other templates 2nd input is used differently
				{
					IPWEfficiencyBlock powerOutputEfficiencyBlock1 = powerWizardSetup.Diagram.CreateEfficiencyBlock();
					powerOutputEfficiencyBlock1.Name = "Generator_Eff";
					powerOutputEfficiencyBlock1.EfficiencyDirectionCalculation = PWEfficiencyDirections.EfficiencyMode;
					powerOutputEfficiencyBlock1.Inputs.Add(powerOutput_Points[0] as IPWEfficiencyItem);
					powerOutputEfficiencyBlock1.Outputs.Add(powerOutput_Points[1] as IPWEfficiencyItem);
					blocks.Add(powerOutputEfficiencyBlock1);
				}
			}

			if ((inverterOutput_Points == null) || (inverterOutput_Points.Count < 1))
			{
				return blocks;
			}

			// Only these two dual-inverter modes, not the common-power one, split into two blocks
			// that pair index 0 with 0 and 1 with 1. Example: one power point and two inverter
			// points give Inverter_123_Eff from p0 to i0, and Inverter_456_Eff with no input and
			// i1 as output.
			if ((eDriveMode == eDriveMode.DriveLine_DualInverter_3Recorders) ||
					(eDriveMode == eDriveMode.DriveLine_DualInverter_4Recorders))
			{
				IPWEfficiencyBlock inverterEfficiencyBlockIN1 = powerWizardSetup.Diagram.CreateEfficiencyBlock();
				inverterEfficiencyBlockIN1.Name = "Inverter_123_Eff";
				if ((powerOutput_Setup != null) || (inverterOutput_Setup != null))
				{
					inverterEfficiencyBlockIN1.EfficiencyDirectionCalculation = PWEfficiencyDirections.EfficiencyMode;
				}
				else
				{
					inverterEfficiencyBlockIN1.EfficiencyDirectionCalculation = PWEfficiencyDirections.EfficiencyMode;
				}

				if (powerOutput_Points.Count > 0)
				{
					inverterEfficiencyBlockIN1.Inputs.Add(powerOutput_Points[0] as IPWEfficiencyItem);
				}
				if (inverterOutput_Points.Count > 0)
				{
					inverterEfficiencyBlockIN1.Outputs.Add(inverterOutput_Points[0] as IPWEfficiencyItem);
				}
				IPWEfficiencyBlock inverterEfficiencyBlockIN2 = powerWizardSetup.Diagram.CreateEfficiencyBlock();
				inverterEfficiencyBlockIN2.Name = "Inverter_456_Eff";
				if ((powerOutput_Setup != null) || 
					(inverterOutput_Setup != null))
				{
					inverterEfficiencyBlockIN2.EfficiencyDirectionCalculation = PWEfficiencyDirections.EfficiencyMode;
				}
				else
				{
					inverterEfficiencyBlockIN2.EfficiencyDirectionCalculation = PWEfficiencyDirections.EfficiencyMode;
				}

				if (powerOutput_Points.Count > 1)
				{
					inverterEfficiencyBlockIN2.Inputs.Add(powerOutput_Points[1] as IPWEfficiencyItem);
				}
				if (inverterOutput_Points.Count > 1)
				{
					inverterEfficiencyBlockIN2.Outputs.Add(inverterOutput_Points[1] as IPWEfficiencyItem);
				}
				blocks.Add(inverterEfficiencyBlockIN1);
				blocks.Add(inverterEfficiencyBlockIN2);
			}
			else
			{
				// With two power points under BrakeInverter, both Transformer_Eff (from power
				// point 1) and Drive_Eff (from power point 0) end at inverter point 0.
				if ((powerOutput_Points.Count > 1) && 
					(templateType == PWTemplateType.BrakeInverter))
				{
					IPWEfficiencyBlock transformerEfficiencyBlock = powerWizardSetup.Diagram.CreateEfficiencyBlock();
					transformerEfficiencyBlock.Name = "Transformer_Eff";
					transformerEfficiencyBlock.EfficiencyDirectionCalculation = PWEfficiencyDirections.EfficiencyMode;
					transformerEfficiencyBlock.Inputs.Add(powerOutput_Points[1] as IPWEfficiencyItem);
					transformerEfficiencyBlock.Outputs.Add(inverterOutput_Points[0] as IPWEfficiencyItem);
					IPWEfficiencyBlock inverterEfficiencyBlock = powerWizardSetup.Diagram.CreateEfficiencyBlock();
					inverterEfficiencyBlock.Name = "Drive_Eff";
					inverterEfficiencyBlock.EfficiencyDirectionCalculation = PWEfficiencyDirections.EfficiencyMode;
					inverterEfficiencyBlock.Inputs.Add(powerOutput_Points[0] as IPWEfficiencyItem);
					inverterEfficiencyBlock.Outputs.Add(inverterOutput_Points[0] as IPWEfficiencyItem);
					blocks.Add(transformerEfficiencyBlock);
					blocks.Add(inverterEfficiencyBlock);
				}
				else
				{
					// Otherwise one block takes every power point as input and every inverter
					// point as output. Under Classic it is named Drive_Inverter_Eff in
					// motor-generator modes and Inverter_Eff otherwise. Example: two artificial
					// sources and one inverter point in DriveLine_2Recorders give Inverter_Eff
					// with two inputs and one output.
					IPWEfficiencyBlock efficiencyBlock = powerWizardSetup.Diagram.CreateEfficiencyBlock();
					if ((eDriveMode == eDriveMode.MotorGenerator_3Recorders) || (eDriveMode == eDriveMode.MotorGenerator_4Recorders))
					{
						efficiencyBlock.Name = "Drive_Inverter_Eff";
					}
					else
					{
						if ((templateType == PWTemplateType.EDrive) || (templateType == PWTemplateType.WindIg))
						{
							efficiencyBlock.Name = "Transformer_Eff";
						}
						else
						{
							efficiencyBlock.Name = "Inverter_Eff";
						}
					}

					if ((powerOutput_Setup != null) || (inverterOutput_Setup != null))
					{
						efficiencyBlock.EfficiencyDirectionCalculation = PWEfficiencyDirections.EfficiencyMode;
					}
					else
					{
						efficiencyBlock.EfficiencyDirectionCalculation = PWEfficiencyDirections.EfficiencyMode;
					}

					foreach (IPWMeasurementPoint point in powerOutput_Points)
					{
						efficiencyBlock.Inputs.Add(point as IPWEfficiencyItem);
					}
					foreach (var point in inverterOutput_Points)
					{
						efficiencyBlock.Outputs.Add(point as IPWEfficiencyItem);
					}
					blocks.Add(efficiencyBlock);
				}
			}
			return blocks;
		}

		/// <summary>
		/// Pairs inverter-output points with mechanical points and returns nothing unless both
		/// lists have points. eAxle makes one block from the first point of each list. e2Axle makes
		/// one block per index plus a total over both. Every other template, Classic included,
		/// makes one Motor_Eff block, or eAxle_Eff for eAxle_Only.
		/// </summary>
		internal static List<IPWEfficiencyBlock> GetEfficiencyBlocks(IPWSetup powerWizardSetup,
			List<IPWMeasurementPoint> inverterOutput_Points, eDriveSetup_Inverter inverterOutput_Setup,
			List<IPWMeasurementPoint> mechanical_Points, eDriveSetup_Mechanical mechanical_Setup, eDriveMode eDriveMode, PWTemplateType templateType)
		{
			List<IPWEfficiencyBlock> blocks = new List<IPWEfficiencyBlock>();

			if ((inverterOutput_Points == null) ||
				(inverterOutput_Points.Count < 1) ||
				(mechanical_Points == null) ||
				(mechanical_Points.Count < 1))
			{
				return blocks;
			}

			if (templateType == PWTemplateType.eAxle)
			{
				IPWEfficiencyBlock totalEfficiencyBlock = powerWizardSetup.Diagram.CreateEfficiencyBlock();
				totalEfficiencyBlock.Name = "Tot_Axle_Eff";
				totalEfficiencyBlock.EfficiencyDirectionCalculation = PWEfficiencyDirections.EfficiencyMode;
				if (inverterOutput_Points.Count > 0)
				{
					totalEfficiencyBlock.Inputs.Add(inverterOutput_Points[0] as IPWEfficiencyItem);
				}
				if (mechanical_Points.Count > 0)
				{
					totalEfficiencyBlock.Outputs.Add(mechanical_Points[0] as IPWEfficiencyItem);
				}
				blocks.Add(totalEfficiencyBlock);
			}
			else if (templateType == PWTemplateType.e2Axle)
			{
				IPWEfficiencyBlock axle1EfficiencyBlock = powerWizardSetup.Diagram.CreateEfficiencyBlock();
				axle1EfficiencyBlock.Name = "eAxle1_Eff";
				axle1EfficiencyBlock.EfficiencyDirectionCalculation = PWEfficiencyDirections.EfficiencyMode;
				if (inverterOutput_Points.Count > 0)
				{
					axle1EfficiencyBlock.Inputs.Add(inverterOutput_Points[0] as IPWEfficiencyItem);
				}
				if (mechanical_Points.Count > 0)
				{
					axle1EfficiencyBlock.Outputs.Add(mechanical_Points[0] as IPWEfficiencyItem);
				}
				IPWEfficiencyBlock axle2EfficiencyBlock = powerWizardSetup.Diagram.CreateEfficiencyBlock();
				axle2EfficiencyBlock.Name = "eAxle2_Eff";
				axle2EfficiencyBlock.EfficiencyDirectionCalculation = PWEfficiencyDirections.EfficiencyMode;
				if (inverterOutput_Points.Count > 1)
				{
					axle2EfficiencyBlock.Inputs.Add(inverterOutput_Points[1] as IPWEfficiencyItem);
				}
				if (mechanical_Points.Count > 1)
				{
					axle2EfficiencyBlock.Outputs.Add(mechanical_Points[1] as IPWEfficiencyItem);
				}
				IPWEfficiencyBlock totalEfficiencyBlock = powerWizardSetup.Diagram.CreateEfficiencyBlock();
				totalEfficiencyBlock.Name = "Tot_Axles_Eff";
				totalEfficiencyBlock.EfficiencyDirectionCalculation = PWEfficiencyDirections.EfficiencyMode;
				if (inverterOutput_Points.Count > 0)
				{
					totalEfficiencyBlock.Inputs.Add(inverterOutput_Points[0] as IPWEfficiencyItem);
				}
				if (inverterOutput_Points.Count > 1)
				{
					totalEfficiencyBlock.Inputs.Add(inverterOutput_Points[1] as IPWEfficiencyItem);
				}
				if (mechanical_Points.Count > 0)
				{
					totalEfficiencyBlock.Outputs.Add(mechanical_Points[0] as IPWEfficiencyItem);
				}
				if (mechanical_Points.Count > 1)
				{
					totalEfficiencyBlock.Outputs.Add(mechanical_Points[1] as IPWEfficiencyItem);
				}
				blocks.Add(axle1EfficiencyBlock);
				blocks.Add(axle2EfficiencyBlock);
				blocks.Add(totalEfficiencyBlock);
			}
			else
			{
				IPWEfficiencyBlock efficiencyBlock = powerWizardSetup.Diagram.CreateEfficiencyBlock();
				if (templateType == PWTemplateType.eAxle_Only)
				{
					efficiencyBlock.Name = "eAxle_Eff";
				}
				else
				{
					efficiencyBlock.Name = "Motor_Eff";
				}
				if ((inverterOutput_Setup != null) || (mechanical_Setup != null))
				{
					efficiencyBlock.EfficiencyDirectionCalculation = PWEfficiencyDirections.EfficiencyMode;
				}
				else
				{
					efficiencyBlock.EfficiencyDirectionCalculation = PWEfficiencyDirections.EfficiencyMode;
				}

				foreach (IPWMeasurementPoint point in inverterOutput_Points)
				{
					efficiencyBlock.Inputs.Add(point as IPWEfficiencyItem);
				}

				// In motor-generator modes only mechanical point 0 is an output. With ME or Axle
				// that is the motor output; the generator input after it is left to the generator
				// and brake overloads.
				if ((eDriveMode == eDriveMode.MotorGenerator_3Recorders) || (eDriveMode == eDriveMode.MotorGenerator_4Recorders))
				{
					if (mechanical_Points.Count > 0)
					{
						efficiencyBlock.Outputs.Add(mechanical_Points[0] as IPWEfficiencyItem);
					}
				}
				else
				{
					foreach (var point in mechanical_Points)
					{
						efficiencyBlock.Outputs.Add(point as IPWEfficiencyItem);
					}
				} 
				blocks.Add(efficiencyBlock);
			}

			return blocks;
		}
		/// <summary>
		/// Pairs power-output points with mechanical points. Axle uses the first point of each
		/// list. TandemAxle builds its axle blocks from mechanical points alone. BrakeAxle pairs by
		/// index and totals both. Any other template, Classic included, gives one Drive_Eff block,
		/// or Inverter_Eff for LintBrakeSimple_Only.
		/// </summary>
		internal static List<IPWEfficiencyBlock> GetEfficiencyBlocks(IPWSetup powerWizardSetup, 
			List<IPWMeasurementPoint> powerOutput_Points, eDriveSetup_Power powerOutput_Setup,
			List<IPWMeasurementPoint> mechanical_Points, eDriveSetup_Mechanical mechanical_Setup,
			eDriveMode eDriveMode, PWTemplateType templateType)
		{
			List<IPWEfficiencyBlock> blocks = new List<IPWEfficiencyBlock>();

			if ((powerOutput_Points == null) || 
				(powerOutput_Points.Count < 1) ||
				(mechanical_Points == null) || 
				(mechanical_Points.Count < 1))
			{
				return blocks;
			}

			if (templateType == PWTemplateType.Axle)
			{
				IPWEfficiencyBlock totalEfficiencyBlock = powerWizardSetup.Diagram.CreateEfficiencyBlock();
				totalEfficiencyBlock.Name = "Tot_Axle_Eff";
				totalEfficiencyBlock.EfficiencyDirectionCalculation = PWEfficiencyDirections.EfficiencyMode;
				if (powerOutput_Points.Count > 0)
				{
					totalEfficiencyBlock.Inputs.Add(powerOutput_Points[0] as IPWEfficiencyItem);
				}
				if (mechanical_Points.Count > 0)
				{
					totalEfficiencyBlock.Outputs.Add(mechanical_Points[0] as IPWEfficiencyItem);
				}
				blocks.Add(totalEfficiencyBlock);
			}
			else if (templateType == PWTemplateType.TandemAxle)
			{
				// With four mechanical points m0 to m3, eAxle1_Eff runs from m0 to m1, eAxle2_Eff
				// from m2 to m3, and Tot_Axles_Eff from p0 to m1 and m3. With only two mechanical
				// points, eAxle2_Eff gets neither input nor output.
				IPWEfficiencyBlock axle1EfficiencyBlock = powerWizardSetup.Diagram.CreateEfficiencyBlock();
				axle1EfficiencyBlock.Name = "eAxle1_Eff";
				axle1EfficiencyBlock.EfficiencyDirectionCalculation = PWEfficiencyDirections.EfficiencyMode;
				if (mechanical_Points.Count > 0)
				{
					axle1EfficiencyBlock.Inputs.Add(mechanical_Points[0] as IPWEfficiencyItem);
				}
				if (mechanical_Points.Count > 1)
				{
					axle1EfficiencyBlock.Outputs.Add(mechanical_Points[1] as IPWEfficiencyItem);
				}
				IPWEfficiencyBlock axle2EfficiencyBlock = powerWizardSetup.Diagram.CreateEfficiencyBlock();
				axle2EfficiencyBlock.Name = "eAxle2_Eff";
				axle2EfficiencyBlock.EfficiencyDirectionCalculation = PWEfficiencyDirections.EfficiencyMode;
				if (mechanical_Points.Count > 2)
				{
					axle2EfficiencyBlock.Inputs.Add(mechanical_Points[2] as IPWEfficiencyItem);
				}
				if (mechanical_Points.Count > 3)
				{
					axle2EfficiencyBlock.Outputs.Add(mechanical_Points[3] as IPWEfficiencyItem);
				}
				IPWEfficiencyBlock totalEfficiencyBlock = powerWizardSetup.Diagram.CreateEfficiencyBlock();
				totalEfficiencyBlock.Name = "Tot_Axles_Eff";
				totalEfficiencyBlock.EfficiencyDirectionCalculation = PWEfficiencyDirections.EfficiencyMode;
				if (powerOutput_Points.Count > 0)
				{
					totalEfficiencyBlock.Inputs.Add(powerOutput_Points[0] as IPWEfficiencyItem);
				}
				if (mechanical_Points.Count > 1)
				{
					totalEfficiencyBlock.Outputs.Add(mechanical_Points[1] as IPWEfficiencyItem);
				}
				if (mechanical_Points.Count > 3)
				{
					totalEfficiencyBlock.Outputs.Add(mechanical_Points[3] as IPWEfficiencyItem);
				}
				blocks.Add(axle1EfficiencyBlock);
				blocks.Add(axle2EfficiencyBlock);
				blocks.Add(totalEfficiencyBlock);
			}
			else if (templateType == PWTemplateType.BrakeAxle)
			{
				IPWEfficiencyBlock axle1EfficiencyBlock = powerWizardSetup.Diagram.CreateEfficiencyBlock();
				axle1EfficiencyBlock.Name = "eAxle1_Eff";
				axle1EfficiencyBlock.EfficiencyDirectionCalculation = PWEfficiencyDirections.EfficiencyMode;
				if (powerOutput_Points.Count > 0)
				{
					axle1EfficiencyBlock.Inputs.Add(powerOutput_Points[0] as IPWEfficiencyItem);
				}
				if (mechanical_Points.Count > 0)
				{
					axle1EfficiencyBlock.Outputs.Add(mechanical_Points[0] as IPWEfficiencyItem);
				}
				IPWEfficiencyBlock axle2EfficiencyBlock = powerWizardSetup.Diagram.CreateEfficiencyBlock();
				axle2EfficiencyBlock.Name = "eAxle2_Eff";
				axle2EfficiencyBlock.EfficiencyDirectionCalculation = PWEfficiencyDirections.EfficiencyMode;
				if (powerOutput_Points.Count > 1)
				{
					axle2EfficiencyBlock.Inputs.Add(powerOutput_Points[1] as IPWEfficiencyItem);
				}
				if (mechanical_Points.Count > 1)
				{
					axle2EfficiencyBlock.Outputs.Add(mechanical_Points[1] as IPWEfficiencyItem);
				}
				IPWEfficiencyBlock totalEfficiencyBlock = powerWizardSetup.Diagram.CreateEfficiencyBlock();
				totalEfficiencyBlock.Name = "Tot_Axles_Eff";
				totalEfficiencyBlock.EfficiencyDirectionCalculation = PWEfficiencyDirections.EfficiencyMode;
				if (powerOutput_Points.Count > 0)
				{
					totalEfficiencyBlock.Inputs.Add(powerOutput_Points[0] as IPWEfficiencyItem);
				}
				if (powerOutput_Points.Count > 1)
				{
					totalEfficiencyBlock.Inputs.Add(powerOutput_Points[1] as IPWEfficiencyItem);
				}
				if (mechanical_Points.Count > 0)
				{
					totalEfficiencyBlock.Outputs.Add(mechanical_Points[0] as IPWEfficiencyItem);
				}
				if (mechanical_Points.Count > 1)
				{
					totalEfficiencyBlock.Outputs.Add(mechanical_Points[1] as IPWEfficiencyItem);
				}
				blocks.Add(axle1EfficiencyBlock);
				blocks.Add(axle2EfficiencyBlock);
				blocks.Add(totalEfficiencyBlock);
			}
			else
			{
				IPWEfficiencyBlock efficiencyBlock = powerWizardSetup.Diagram.CreateEfficiencyBlock();
				if (templateType == PWTemplateType.LintBrakeSimple_Only)
				{
					efficiencyBlock.Name = "Inverter_Eff";
				}
				else
				{
					efficiencyBlock.Name = "Drive_Eff";
				}
				if ((powerOutput_Setup != null) || (mechanical_Setup != null))
				{
					efficiencyBlock.EfficiencyDirectionCalculation = PWEfficiencyDirections.EfficiencyMode;
				}
				else
				{
					efficiencyBlock.EfficiencyDirectionCalculation = PWEfficiencyDirections.EfficiencyMode;
				}
				foreach (IPWMeasurementPoint point in powerOutput_Points)
				{
					efficiencyBlock.Inputs.Add(point as IPWEfficiencyItem);
				}

				// As in the inverter-to-mechanical overload, motor-generator modes use only
				// mechanical point 0 as the output.
				if ((eDriveMode == eDriveMode.MotorGenerator_3Recorders) || (eDriveMode == eDriveMode.MotorGenerator_4Recorders))
				{
					if (mechanical_Points.Count > 0)
					{
						efficiencyBlock.Outputs.Add(mechanical_Points[0] as IPWEfficiencyItem);
					}
				}
				else
				{
					foreach (var point in mechanical_Points)
					{
						efficiencyBlock.Outputs.Add(point as IPWEfficiencyItem);
					}
				}
				blocks.Add(efficiencyBlock);
			}
			return blocks;
		}

		/// <summary>
		/// Builds Transmission_Eff from mechanical point 0 to point 1. It needs at least two
		/// points, a template TemplateHelper does not treat as eAxle, and a MET or null mechanical
		/// setup. MET outside motor-generator modes yields [motor, transmission] and pairs those
		/// two. MET inside them pairs the motor output with the generator input. ME with two points
		/// returns nothing.
		/// </summary>
		internal static List<IPWEfficiencyBlock> GetEfficiencyBlocks(
			IPWSetup powerWizardSetup,
			List<IPWMeasurementPoint> mechanical_Points, eDriveSetup_Mechanical mechanical_Setup, eDriveMode eDriveMode, PWTemplateType templateType)
		{
			List<IPWEfficiencyBlock> blocks = new List<IPWEfficiencyBlock>();

			if ((mechanical_Points == null) ||
					(mechanical_Points.Count < 2))
			{
				return blocks;
			}
			if (TemplateHelper.IseAxle(templateType))
			{
				return blocks;
			}
			if (mechanical_Setup != null && mechanical_Setup.Type != eDriveMechanicalBlockType.MET)
			{
				return blocks;
			}
			IPWEfficiencyBlock transmissionEfficiencyBlock = powerWizardSetup.Diagram.CreateEfficiencyBlock();
			transmissionEfficiencyBlock.Name = "Transmission_Eff";
			if (mechanical_Setup != null)
			{
				transmissionEfficiencyBlock.EfficiencyDirectionCalculation = PWEfficiencyDirections.EfficiencyMode;
			}
			else
			{
				transmissionEfficiencyBlock.EfficiencyDirectionCalculation = PWEfficiencyDirections.EfficiencyMode;
			}
			transmissionEfficiencyBlock.Inputs.Add(mechanical_Points[0] as IPWEfficiencyItem);
			transmissionEfficiencyBlock.Outputs.Add(mechanical_Points[1] as IPWEfficiencyItem);
			blocks.Add(transmissionEfficiencyBlock);

			return blocks;
		}

		/// <summary>
		/// Pairs mechanical points as inputs with inverter-input points as outputs, and needs at
		/// least one of each. In motor-generator modes only the last mechanical point is used,
		/// which is the generator input measured by MechanicalSetup; other modes use every
		/// mechanical point. Every inverter-input point becomes an output.
		/// </summary>
		internal static List<IPWEfficiencyBlock> GetEfficiencyBlocks(
			IPWSetup powerWizardSetup,
			List<IPWMeasurementPoint> mechanical_Points, eDriveSetup_Mechanical mechanical_Setup,
			List<IPWMeasurementPoint> invertInput_Points, eDriveSetup_Inverter inverterInput_Setup, eDriveMode eDriveMode)
		{
			List<IPWEfficiencyBlock> blocks = new List<IPWEfficiencyBlock>();

			if ((mechanical_Points == null) || 
				(mechanical_Points.Count < 1) ||
				(invertInput_Points == null) || 
				(invertInput_Points.Count < 1))
			{
				return blocks;
			}

			IPWEfficiencyBlock generatorEfficiencyBlock1 = powerWizardSetup.Diagram.CreateEfficiencyBlock();
			generatorEfficiencyBlock1.Name = "Generator_Eff";
			if ((mechanical_Setup != null) || (inverterInput_Setup != null))
			{
				generatorEfficiencyBlock1.EfficiencyDirectionCalculation = PWEfficiencyDirections.EfficiencyMode;
			}
			else
			{
				generatorEfficiencyBlock1.EfficiencyDirectionCalculation = PWEfficiencyDirections.EfficiencyMode;
			}

			if ((eDriveMode == eDriveMode.MotorGenerator_3Recorders) || (eDriveMode == eDriveMode.MotorGenerator_4Recorders))
			{
				if (mechanical_Points.Count > 0)
				{
					generatorEfficiencyBlock1.Inputs.Add(mechanical_Points[mechanical_Points.Count - 1] as IPWEfficiencyItem);
				}
			}
			else
			{
				foreach (var point in mechanical_Points)
				{
					generatorEfficiencyBlock1.Inputs.Add(point as IPWEfficiencyItem);
				}
			}
			foreach (var point in invertInput_Points)
			{
				generatorEfficiencyBlock1.Outputs.Add(point as IPWEfficiencyItem);
			}
			blocks.Add(generatorEfficiencyBlock1);

			return blocks;
		}

		/// <summary>
		/// Brake_Inverter_Eff takes every inverter-input point as input and every power-input point
		/// as output; if either list is empty, the result is empty.
		/// </summary>
		internal static List<IPWEfficiencyBlock> GetEfficiencyBlocks(
			IPWSetup powerWizardSetup,
			List<IPWMeasurementPoint> invertInput_Points, eDriveSetup_Inverter inverterInput_Setup,
			List<IPWMeasurementPoint> powerInput_Points, eDriveSetup_Power powerInput_Setup, eDriveMode eDriveMode)
		{
			List<IPWEfficiencyBlock> blocks = new List<IPWEfficiencyBlock>();

			if ((invertInput_Points == null) || 
				(invertInput_Points.Count < 1) ||
				(powerInput_Points == null) || 
				(powerInput_Points.Count < 1))
			{
				return blocks;
			}
			
			IPWEfficiencyBlock brakeInverterEfficiencyBlock1 = powerWizardSetup.Diagram.CreateEfficiencyBlock();
			brakeInverterEfficiencyBlock1.Name = "Brake_Inverter_Eff";
			if ((inverterInput_Setup != null) || (powerInput_Setup != null))
			{
				brakeInverterEfficiencyBlock1.EfficiencyDirectionCalculation = PWEfficiencyDirections.EfficiencyMode;
			}
			else
			{
				brakeInverterEfficiencyBlock1.EfficiencyDirectionCalculation = PWEfficiencyDirections.EfficiencyMode;
			}

			foreach (var point in invertInput_Points)
			{
				brakeInverterEfficiencyBlock1.Inputs.Add(point as IPWEfficiencyItem);
			}

			foreach (var point in powerInput_Points)
			{
				brakeInverterEfficiencyBlock1.Outputs.Add(point as IPWEfficiencyItem);
			}
			blocks.Add(brakeInverterEfficiencyBlock1);

			return blocks;
		}

		/// <summary>
		/// Brake_Eff runs from the mechanical points straight to the power-input points, skipping
		/// the inverter-input stage. It uses the same input rule as Generator_Eff: the last
		/// mechanical point in motor-generator modes, every mechanical point otherwise. Every
		/// power-input point becomes an output.
		/// </summary>
		internal static List<IPWEfficiencyBlock> GetEfficiencyBlocks(
			IPWSetup powerWizardSetup,
			List<IPWMeasurementPoint> mechanical_Points, eDriveSetup_Mechanical mechanical_Setup,
			List<IPWMeasurementPoint> powerInput_Points, eDriveSetup_Power powerInput_Setup, eDriveMode eDriveMode)
		{
			List<IPWEfficiencyBlock> blocks = new List<IPWEfficiencyBlock>();

			if ((mechanical_Points == null) || 
				(mechanical_Points.Count < 1) ||
				(powerInput_Points == null) || 
				(powerInput_Points.Count < 1))
			{
				return blocks;
			}
			
			IPWEfficiencyBlock brakeEfficiencyBlock1 = powerWizardSetup.Diagram.CreateEfficiencyBlock();
			brakeEfficiencyBlock1.Name = "Brake_Eff";
			if ((mechanical_Setup != null) || (powerInput_Setup != null))
			{
				brakeEfficiencyBlock1.EfficiencyDirectionCalculation = PWEfficiencyDirections.EfficiencyMode;
			}
			else
			{
				brakeEfficiencyBlock1.EfficiencyDirectionCalculation = PWEfficiencyDirections.EfficiencyMode;
			}

			if ((eDriveMode == eDriveMode.MotorGenerator_3Recorders) || (eDriveMode == eDriveMode.MotorGenerator_4Recorders))
			{
				if (mechanical_Points.Count > 0)
				{
					brakeEfficiencyBlock1.Inputs.Add(mechanical_Points[mechanical_Points.Count - 1] as IPWEfficiencyItem);
				}
			}
			else
			{
				foreach (var point in mechanical_Points)
				{
					brakeEfficiencyBlock1.Inputs.Add(point as IPWEfficiencyItem);
				}
			}

			foreach (var point in powerInput_Points)
			{
				brakeEfficiencyBlock1.Outputs.Add(point as IPWEfficiencyItem);
			}
			blocks.Add(brakeEfficiencyBlock1);

			return blocks;
		}
	}
}
