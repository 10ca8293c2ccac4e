/*
 * Builds a power-measurement block diagram for a chosen PWTemplateType and later maps recorder
 * channels onto its measurement points. CreateDiagram runs five stage methods in a fixed order:
 * source, inverter or transformer, mechanical or load, brake inverter, then powersink. Each stage
 * creates blocks with connectors, a name, an image and measurement methods, and advances a shared
 * column counter passed by reference. CreateDiagram then passes the blocks, grouped by column, to
 * ConnectBlocksBetweenColumns. It gives each group of measurement points one cycle provider that
 * the other points link to, adds the blocks to the setup's Diagram and places efficiency blocks in
 * a row beneath them. AssignChannels runs only while acquisition is idle and walks Diagram.Blocks
 * by position, so it depends on the block order CreateDiagram produced; for each measured
 * connector it either adopts a matching prepared configuration or writes channels one by one
 * through GetChannel<T>.
 */
using Perception.ILO.Engine;
using Perception.Interfaces;
using Perception.PowerWizard.Classic;
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Data.MeasurementMethods;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Properties;
using Perception.Sheets.eDrive;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using static Perception.PowerWizard.Classic.ClassicToCreatorConverter;


namespace Perception.PowerWizard
{
    /// <summary>
    /// Holds no fields, and every method is static. The lasting state sits in the IPWSetup passed
    /// in. Its Diagram receives blocks and efficiency blocks, its MeasurementMethodFactory and
    /// CycleDetectorManager supply the objects attached to connectors, and its
    /// PowerWizardHardwareManager supplies the channels that AssignChannels maps.
    /// GetChannel&lt;T&gt; also reads the engine's mainframes to find a recorder.
    /// </summary>
    internal class TemplateHelper
    {
        /// <summary>
        /// Works in three phases. It first creates and places blocks stage by stage, then attaches
        /// cycle providers to measurement points, and then publishes blocks and efficiency blocks
        /// to powerWizardSetup.Diagram. Nothing here clears the diagram first, because blocks are
        /// appended with Add. AssignChannels reads Diagram.Blocks by position starting at 0, so it
        /// expects the list to begin with the blocks added here, in this order. In practice this
        /// means CreateDiagram should run on an empty diagram before AssignChannels is called.
        /// </summary>
        internal static void CreateDiagram(PWTemplateType templateType, IPWSetup powerWizardSetup)
        {
            // col is passed by ref through the setup methods in this fixed order, so each method
            // starts in the column after the previous one. For ThreePhase_DriveLine, the source
            // lands in column 0, the inverter in 1 and the motor in 2.
            int col = 0;

            // A stage method that does not handle the template returns an empty list and leaves
            // col untouched, so a stage the template lacks leaves no gap. Basic_eMachine, for
            // example, gets no source block, so its second-stage block takes column 0 and its
            // motor column 1.
            var outputBlocks = PowerOutputSetup(templateType, powerWizardSetup, ref col);
            // InverterOutputSetup follows the source, so its block lands one column to the right
            // of any source block. For eAxle_Inverter_Powered_Single and
            // eAxle_Inverter_Powered_Dual there is no source, so the inverters start at column 0.
            var inverterBlocks = InverterOutputSetup(templateType, powerWizardSetup, ref col);
            // MechanicalSetup is the one stage that can advance col by two, because the
            // motor-generator templates place the motor and the generator side by side in
            // consecutive columns.
            var drivelineBlocks = MechanicalSetup(templateType, powerWizardSetup, ref col);
            // The last two stages create blocks only for the two motor-generator templates. For
            // MotorGenerator_DriveLine the columns end up as source 0, inverter 1, motor 2,
            // generator 3, brake inverter 4 and powersink 5.
            var drivelineInputBlocks = InverterInputSetup(templateType, powerWizardSetup, ref col);
            var powerInputBlocks = PowerInputSetup(templateType, powerWizardSetup, ref col);

            // The order of these AddRange calls becomes the order of Diagram.Blocks. Within one
            // stage, the dual templates add the row-0 block before the row-1 block. For
            // MotorGenerator_DriveLine the list is source, inverter, motor, generator, brake
            // inverter, powersink, which matches block indexes 0 to 5 as AssignChannels walks them
            // for that template.
            List<IPWBlock> blocks = new List<IPWBlock>();
            blocks.AddRange(outputBlocks);
            blocks.AddRange(inverterBlocks);
            blocks.AddRange(drivelineBlocks);
            blocks.AddRange(drivelineInputBlocks);
            blocks.AddRange(powerInputBlocks);

            Dictionary<int, List<IPWBlock>> blocksByColumn;
            // blocksByColumn is built once over the combined list, after every block already has
            // its final Location from the stage methods. Further down, the Count of each of its
            // values is treated as the number of rows in that column.
            GetBlocksPerColumn(blocks, out blocksByColumn);
            ConnectBlocksBetweenColumns(blocksByColumn);

            // Points are collected per stage, not from the combined list, so each list below
            // belongs to exactly one stage. phasePointsOut holds the source stage's points and
            // phasePointsIn the second-stage points. driveMeasurement holds the mechanical or load
            // stage, and the last two lists hold the brake-inverter and powersink stages.
            List<IPWMeasurementPoint> phasePointsOut = GetMeasurementPointsFromBlocks(outputBlocks);
            List<IPWMeasurementPoint> phasePointsIn = GetMeasurementPointsFromBlocks(inverterBlocks);
            List<IPWMeasurementPoint> driveMeasurement = GetMeasurementPointsFromBlocks(drivelineBlocks);
            List<IPWMeasurementPoint> phasePointsIn2 = GetMeasurementPointsFromBlocks(drivelineInputBlocks);
            List<IPWMeasurementPoint> phasePointsOut2 = GetMeasurementPointsFromBlocks(powerInputBlocks);

            List<IPWMeasurementPoint> sortedMeasurementPoints = new List<IPWMeasurementPoint>();
            // For most templates the first point of sortedMeasurementPoints becomes the cycle
            // master in SetBlockCycleDetection. By default the second-stage points go first, so in
            // ThreePhase_DriveLine the inverter's three-phase output leads and the DC source point
            // is linked to it. The three transformer templates put the source points first, so the
            // mains or generator side leads instead of the transformer.
            switch (templateType)
            {
                case PWTemplateType.eGrid_Mains_Transformer_Load:
                case PWTemplateType.eGrid_ThreePhase_Mains_Transformer_Load:
                case PWTemplateType.eGrid_ThreePhase_Generator_Transformer_Load:
                    sortedMeasurementPoints.AddRange(phasePointsOut);
                    sortedMeasurementPoints.AddRange(phasePointsIn);
                    break;
                default:
                    sortedMeasurementPoints.AddRange(phasePointsIn);
                    sortedMeasurementPoints.AddRange(phasePointsOut);
                    break;
            }

            // For the eAxle templates every mechanical point joins the first group. For other
            // templates only driveMeasurement[0] joins here, and driveMeasurement[1], when
            // present, goes to the second group below. As a result, two mechanical points end up
            // under different cycle masters.
            if (IseAxle(templateType))
                sortedMeasurementPoints.AddRange(driveMeasurement);
            else if (driveMeasurement != null && driveMeasurement.Count > 0)
                sortedMeasurementPoints.Add(driveMeasurement[0]);

            // The first group is processed before any block is added to the diagram. Each call
            // picks its own master, so the two groups never share a cycle provider.
            SetBlockCycleDetection(sortedMeasurementPoints, powerWizardSetup, templateType);

            // This second group is empty unless the template has brake-inverter or powersink
            // blocks or a second mechanical point outside the eAxle family. SetBlockCycleDetection
            // returns at once on an empty list. For MotorGenerator_DriveLine_SinglePhasePower it
            // draws its points from the brake inverter, the DC powersink and the generator.
            List<IPWMeasurementPoint> sortedMeasurementPoints2 = new List<IPWMeasurementPoint>();
            sortedMeasurementPoints2.AddRange(phasePointsIn2);
            sortedMeasurementPoints2.AddRange(phasePointsOut2);
            // The !IseAxle test keeps eAxle mechanical points from being added a second time,
            // since all of them already went into the first group.
            if (!IseAxle(templateType) && driveMeasurement != null && driveMeasurement.Count > 1)
                sortedMeasurementPoints2.Add(driveMeasurement[1]);
            // CreateCycleDetect is consulted with the same templateType as for the first group.
            // Unless this group's master is measured with DC1PhaseMMInfo, both groups therefore
            // get the same kind of detector.
            SetBlockCycleDetection(sortedMeasurementPoints2, powerWizardSetup, templateType);

            // Blocks reach the diagram only now, after their measurement methods and cycle
            // providers are attached. The Add order here is the index order that AssignChannels
            // relies on.
            foreach (IPWBlock block in blocks)
            {
                powerWizardSetup.Diagram.Blocks.Add(block);
            }

            // Templates not listed in ConvertTemplateToMode map to DriveLine_2Recorders. This
            // includes every eAxle and eGrid template and Empty.
            eDriveMode mode = ConvertTemplateToMode(templateType);
            // The casts give each null argument a static type, which selects the
            // GetEfficiencyBlocks overload for that pair of stages; a bare null could match more
            // than one overload. The first four calls pass templateType and the last three do not,
            // so the two sets reach different overloads.
            var powerToInverter = GetEfficiencyBlocks(powerWizardSetup, phasePointsOut, (eDriveSetup_Power)null, phasePointsIn, (eDriveSetup_Inverter)null, mode, templateType);
            var inverterToDriveline = GetEfficiencyBlocks(powerWizardSetup, phasePointsIn, (eDriveSetup_Inverter)null, driveMeasurement, (eDriveSetup_Mechanical)null, mode, templateType);
            var powerToDriveline = GetEfficiencyBlocks(powerWizardSetup, phasePointsOut, (eDriveSetup_Power)null, driveMeasurement, (eDriveSetup_Mechanical)null, mode, templateType);
            // This call takes a single stage list with one typed null, which is a different
            // overload from the pairwise calls around it.
            var power_inverters_to_driveline = GetEfficiencyBlocks(powerWizardSetup, driveMeasurement, (eDriveSetup_Mechanical)null, mode, templateType);
            var drivelineToInverter = GetEfficiencyBlocks(powerWizardSetup, driveMeasurement, (eDriveSetup_Mechanical)null, phasePointsIn2, (eDriveSetup_Inverter)null, mode);
            var inverterToPower = GetEfficiencyBlocks(powerWizardSetup, phasePointsIn2, (eDriveSetup_Inverter)null, phasePointsOut2, (eDriveSetup_Power)null, mode);
            var powerToDriveline2 = GetEfficiencyBlocks(powerWizardSetup, driveMeasurement, (eDriveSetup_Mechanical)null, phasePointsOut2, (eDriveSetup_Power)null, mode);

            // The order of these AddRange calls sets the left-to-right column order of the
            // efficiency blocks placed below.
            List<IPWEfficiencyBlock> allEfficiencyBlocks = new List<IPWEfficiencyBlock>();
            allEfficiencyBlocks.AddRange(powerToInverter);
            allEfficiencyBlocks.AddRange(inverterToDriveline);
            allEfficiencyBlocks.AddRange(powerToDriveline);
            allEfficiencyBlocks.AddRange(power_inverters_to_driveline);
            allEfficiencyBlocks.AddRange(drivelineToInverter);
            allEfficiencyBlocks.AddRange(inverterToPower);
            allEfficiencyBlocks.AddRange(powerToDriveline2);


            // Efficiency blocks go into the row just below the tallest column, one per column from
            // 0 upward. With two-row templates such as eAxle_Inverter_Powered_Dual, maxRows is 2, so
            // they start at (0, 2).
            col = 0;
            // maxRows is the largest block count in any column. In ThreePhase_DriveLine every
            // column holds one block, so maxRows is 1 and the efficiency blocks fill row 1
            // starting at column 0. With no blocks at all, maxRows stays 0.
            int maxRows = 0;
            foreach (var item in blocksByColumn.Values)
            {
                maxRows = Math.Max(maxRows, item.Count);
            }
            foreach (IPWEfficiencyBlock block in allEfficiencyBlocks)
            {
                // col++ yields the value before incrementing, so the first efficiency block lands
                // in column 0. Columns are not capped at the block columns, so with more
                // efficiency blocks than diagram columns the row extends further right.
                block.Location = new Tuple<int, int>(col++, maxRows);
                powerWizardSetup.Diagram.EfficiencyBlocks.Add(block);
            }
        }

        /// <summary>
        /// Returns true for exactly the six eAxle templates listed. CreateDiagram uses it to keep
        /// every mechanical point in the first cycle group instead of splitting the points across
        /// two groups.
        /// </summary>
        internal static bool IseAxle(PWTemplateType templateType)
        {
            switch (templateType)
            {
                case PWTemplateType.eAxle_DC_Powered_Single:
                case PWTemplateType.eAxle_DC_Powered_Dual_SinglePower:
                case PWTemplateType.eAxle_DC_Powered_Dual_DualPower:
                case PWTemplateType.eAxle_DC_Powered_DriveLine:
                case PWTemplateType.eAxle_Inverter_Powered_Single:
                case PWTemplateType.eAxle_Inverter_Powered_Dual:
                    return true;
                default:
                    break;
            }
            return false;
        }

        /// <summary>
        /// First stage. It creates one or two source blocks in the current column and advances
        /// column by one when it does. The measurement method type differs per case:
        /// DC1PhaseMMInfo, AC3Phase_Phase2NeutralMMInfo or AC1PhaseMMInfo on the output. The
        /// generator cases add a mechanical method on the input as well. Templates with no source
        /// stage, such as Basic_eMachine and the eAxle_Inverter_Powered templates, return an empty
        /// list.
        /// </summary>
        private static List<IPWBlock> PowerOutputSetup(PWTemplateType templateType, IPWSetup powerWizardSetup, ref int column)
        {
            List<IPWBlock> blocks = new List<IPWBlock>();
            // A null setup yields an empty list without touching column. The other stage methods
            // start with the same check.
            if (powerWizardSetup == null)
                return blocks;

            switch (templateType)
            {
                case PWTemplateType.Basic_Mains:
                case PWTemplateType.ThreePhase_DriveLine:
                case PWTemplateType.MotorGenerator_DriveLine_SinglePhasePower:
                case PWTemplateType.eAxle_DC_Powered_Single:
                case PWTemplateType.eAxle_DC_Powered_Dual_SinglePower:
                case PWTemplateType.eAxle_DC_Powered_DriveLine:
                case PWTemplateType.eGrid_DC_Inverter_Mains:
                    // The out connector must exist before SetBlockMeasurement reads Outputs at
                    // index 0. Every case here adds its connectors before attaching measurements.
                    IPWBlock powerSourceBlock1 = powerWizardSetup.Diagram.CreateBlock();
                    // For this case, GetPowerOutputName gives "Powersource" to every template
                    // except eGrid_DC_Inverter_Mains, which becomes "DC".
                    powerSourceBlock1.Name = GetPowerOutputName(templateType);
                    powerSourceBlock1.Location = new Tuple<int, int>(column, 0);
                    powerSourceBlock1.Outputs.Add(new BlockConnector(powerSourceBlock1, "out"));
                    SetImageToBlock(powerSourceBlock1, GetPowerOutputImage(templateType));
                    // Index 0 refers to the out connector just added. The first available
                    // DC1PhaseMMInfo is attached to that connector's measurement point.
                    SetBlockMeasurement<DC1PhaseMMInfo>(powerSourceBlock1, powerWizardSetup, MeasurementLocation.Output, 0);
                    blocks.Add(powerSourceBlock1);
                    column++;
                    break;
                case PWTemplateType.ThreePhase_DriveLine_AnalogTorque:
                case PWTemplateType.MotorGenerator_DriveLine:
                case PWTemplateType.SixPhase_SinglePower_DualInverter:
                case PWTemplateType.eGrid_ThreePhase_Mains_Load:
                case PWTemplateType.eGrid_ThreePhase_Mains_Transformer_Load:
                case PWTemplateType.eGrid_ThreePhase_Mains_Inverter_Load:
                    // Three-phase AC sources follow the same steps as above but use the
                    // phase-to-neutral method. The eGrid mains templates in this case are named
                    // "Mains" by GetPowerOutputName, and the rest are named "Powersource".
                    IPWBlock powerSourceBlock = powerWizardSetup.Diagram.CreateBlock();
                    powerSourceBlock.Name = GetPowerOutputName(templateType);
                    powerSourceBlock.Location = new Tuple<int, int>(column, 0);
                    powerSourceBlock.Outputs.Add(new BlockConnector(powerSourceBlock, "out"));
                    SetImageToBlock(powerSourceBlock, GetPowerOutputImage(templateType));
                    SetBlockMeasurement<AC3Phase_Phase2NeutralMMInfo>(powerSourceBlock, powerWizardSetup, MeasurementLocation.Output, 0);
                    blocks.Add(powerSourceBlock);
                    column++;
                    break;
                // Only this one template takes this case, a single-phase AC source named
                // "Powersource". The eGrid single-phase mains templates use the same method in
                // their own case further down, under the name "Mains".
                case PWTemplateType.ThreePhase_DriveLine_SinglePhasePower_AnalogTorque:
                    IPWBlock powerSourceBlock2 = powerWizardSetup.Diagram.CreateBlock();
                    powerSourceBlock2.Name = GetPowerOutputName(templateType);
                    powerSourceBlock2.Location = new Tuple<int, int>(column, 0);
                    powerSourceBlock2.Outputs.Add(new BlockConnector(powerSourceBlock2, "out"));
                    SetImageToBlock(powerSourceBlock2, GetPowerOutputImage(templateType));
                    SetBlockMeasurement<AC1PhaseMMInfo>(powerSourceBlock2, powerWizardSetup, MeasurementLocation.Output, 0);
                    blocks.Add(powerSourceBlock2);
                    column++;
                    break;
                // Two sources share one column, stacked in rows 0 and 1, and column advances only
                // once. Their names are fixed here rather than taken from GetPowerOutputName, so
                // the two names stay distinct.
                case PWTemplateType.SixPhase_DualPower_DualInverter:
                    IPWBlock powerSource1 = powerWizardSetup.Diagram.CreateBlock();
                    powerSource1.Name = "Powersource1";
                    powerSource1.Location = new Tuple<int, int>(column, 0);
                    powerSource1.Outputs.Add(new BlockConnector(powerSource1, "out"));
                    SetImageToBlock(powerSource1, GetPowerOutputImage(templateType));
                    SetBlockMeasurement<AC3Phase_Phase2NeutralMMInfo>(powerSource1, powerWizardSetup, MeasurementLocation.Output, 0);

                    IPWBlock powerSource2 = powerWizardSetup.Diagram.CreateBlock();
                    powerSource2.Name = "Powersource2";
                    powerSource2.Location = new Tuple<int, int>(column, 1);
                    powerSource2.Outputs.Add(new BlockConnector(powerSource2, "out"));
                    SetImageToBlock(powerSource2, GetPowerOutputImage(templateType));
                    SetBlockMeasurement<AC3Phase_Phase2NeutralMMInfo>(powerSource2, powerWizardSetup, MeasurementLocation.Output, 0);

                    // Powersource1 is added before Powersource2. In AssignChannels, block 0 is
                    // therefore the row-0 source on recorder 2 and block 1 the row-1 source on
                    // recorder 3.
                    blocks.Add(powerSource1);
                    blocks.Add(powerSource2);
                    column++;
                    break;
                // Uses the same two-row layout as the case above, but each source is measured with
                // DC1PhaseMMInfo. AssignChannels later gives each of these sources a single
                // current and voltage pair instead of three.
                case PWTemplateType.SixPhase_DualSinglePhasePower_DualInverter:
                case PWTemplateType.eAxle_DC_Powered_Dual_DualPower:
                    IPWBlock powerSource3 = powerWizardSetup.Diagram.CreateBlock();
                    powerSource3.Name = "Powersource1";
                    powerSource3.Location = new Tuple<int, int>(column, 0);
                    powerSource3.Outputs.Add(new BlockConnector(powerSource3, "out"));
                    SetImageToBlock(powerSource3, GetPowerOutputImage(templateType));
                    SetBlockMeasurement<DC1PhaseMMInfo>(powerSource3, powerWizardSetup, MeasurementLocation.Output, 0);

                    IPWBlock powerSource4 = powerWizardSetup.Diagram.CreateBlock();
                    powerSource4.Name = "Powersource2";
                    powerSource4.Location = new Tuple<int, int>(column, 1);
                    powerSource4.Outputs.Add(new BlockConnector(powerSource4, "out"));
                    SetImageToBlock(powerSource4, GetPowerOutputImage(templateType));
                    SetBlockMeasurement<DC1PhaseMMInfo>(powerSource4, powerWizardSetup, MeasurementLocation.Output, 0);

                    blocks.Add(powerSource3);
                    blocks.Add(powerSource4);
                    column++;
                    break;
                // The Empty template gets one unnamed block with both connectors, and no image or
                // measurement method is set for it here. It occupies column 0 on its own.
                case PWTemplateType.Empty:
                    IPWBlock powerblock2 = powerWizardSetup.Diagram.CreateBlock();
                    powerblock2.Location = new Tuple<int, int>(column, 0);
                    powerblock2.Inputs.Add(new BlockConnector(powerblock2, "in"));
                    powerblock2.Outputs.Add(new BlockConnector(powerblock2, "out"));
                    blocks.Add(powerblock2);
                    column++;
                    break;
                // A generator source has both connectors measured: the input with the mechanical
                // all-digital method and the output with the three-phase method. AssignChannels
                // therefore configures both Inputs[0] and Outputs[0] of block 0 without advancing
                // its block index.
                case PWTemplateType.eGrid_ThreePhase_Generator_Load:
                case PWTemplateType.eGrid_ThreePhase_Generator_Transformer_Load:
                    IPWBlock powerblock = powerWizardSetup.Diagram.CreateBlock();
                    powerblock.Name = GetPowerOutputName(templateType);
                    powerblock.Location = new Tuple<int, int>(column, 0);
                    powerblock.Inputs.Add(new BlockConnector(powerblock, "in"));
                    powerblock.Outputs.Add(new BlockConnector(powerblock, "out"));
                    SetImageToBlock(powerblock, GetPowerOutputImage(templateType));
                    SetBlockMeasurement<MechanicalMM_AllDigitalInfo>(powerblock, powerWizardSetup, MeasurementLocation.Input, 0);
                    SetBlockMeasurement<AC3Phase_Phase2NeutralMMInfo>(powerblock, powerWizardSetup, MeasurementLocation.Output, 0);
                    blocks.Add(powerblock);
                    column++;
                    break;
                // Single-phase mains sources are named "Mains" and carry the AC1Phase method on
                // their output.
                case PWTemplateType.eGrid_Mains_Load:
                case PWTemplateType.eGrid_Mains_Transformer_Load:
                    IPWBlock powerSource5 = powerWizardSetup.Diagram.CreateBlock();
                    powerSource5.Name = GetPowerOutputName(templateType);
                    powerSource5.Location = new Tuple<int, int>(column, 0);
                    powerSource5.Outputs.Add(new BlockConnector(powerSource5, "out"));
                    SetImageToBlock(powerSource5, GetPowerOutputImage(templateType));
                    SetBlockMeasurement<AC1PhaseMMInfo>(powerSource5, powerWizardSetup, MeasurementLocation.Output, 0);
                    blocks.Add(powerSource5);
                    column++;
                    break;
            }
            return blocks;
        }

        /// <summary>
        /// Second stage. It creates the inverter, transformer or grid block that follows the
        /// source. Most cases measure the output with AC3Phase_Phase2ArtificialStarMMInfo, while
        /// the two cases near the end attach no method. Templates not listed get no block and no
        /// column, for example Basic_Mains, the eAxle_DC_Powered templates other than DriveLine,
        /// and the eGrid templates without an inverter or transformer.
        /// </summary>
        private static List<IPWBlock> InverterOutputSetup(PWTemplateType templateType, IPWSetup powerWizardSetup, ref int column)
        {
            List<IPWBlock> blocks = new List<IPWBlock>();
            if (powerWizardSetup == null)
                return blocks;

            switch (templateType)
            {
                case PWTemplateType.Basic_eMachine:
                case PWTemplateType.ThreePhase_DriveLine:
                case PWTemplateType.ThreePhase_DriveLine_AnalogTorque:
                case PWTemplateType.ThreePhase_DriveLine_SinglePhasePower_AnalogTorque:
                case PWTemplateType.MotorGenerator_DriveLine:
                case PWTemplateType.MotorGenerator_DriveLine_SinglePhasePower:
                case PWTemplateType.eAxle_DC_Powered_DriveLine:
                case PWTemplateType.eGrid_Mains_Transformer_Load:
                case PWTemplateType.eGrid_ThreePhase_Mains_Transformer_Load:
                case PWTemplateType.eGrid_ThreePhase_Generator_Transformer_Load:
                    // The name differs per template: "Grid" for Basic_eMachine, "Transformer" for
                    // the three transformer templates, "Drive Inverter" for
                    // MotorGenerator_DriveLine_SinglePhasePower, and "Inverter" otherwise. The
                    // image switches to the transformer picture for the transformer templates.
                    IPWBlock inverterBlock1 = powerWizardSetup.Diagram.CreateBlock();
                    inverterBlock1.Name = GetInverterOutputName(templateType);
                    inverterBlock1.Location = new Tuple<int, int>(column, 0);
                    inverterBlock1.Inputs.Add(new BlockConnector(inverterBlock1, "in"));
                    inverterBlock1.Outputs.Add(new BlockConnector(inverterBlock1, "out"));
                    SetImageToBlock(inverterBlock1, GetInverterOutputImage(templateType));
                    SetBlockMeasurement<AC3Phase_Phase2ArtificialStarMMInfo>(inverterBlock1, powerWizardSetup, MeasurementLocation.Output, 0);
                    blocks.Add(inverterBlock1);
                    column++;
                    break;
                // Six-phase templates use a single inverter block. Inputs and outputs are added in
                // alternation, which leaves Inputs as in1, in2 and Outputs as out1, out2. Output
                // index 0 is therefore out1 and index 1 is out2 for the two measurement calls
                // below.
                case PWTemplateType.SixPhase_DualPower_DualInverter:
                case PWTemplateType.SixPhase_DualSinglePhasePower_DualInverter:
                case PWTemplateType.SixPhase_SinglePower_DualInverter:
                    IPWBlock inverterBlock2 = powerWizardSetup.Diagram.CreateBlock();
                    inverterBlock2.Name = GetInverterOutputName(templateType);
                    inverterBlock2.Location = new Tuple<int, int>(column, 0);
                    inverterBlock2.Inputs.Add(new BlockConnector(inverterBlock2, "in1"));
                    inverterBlock2.Outputs.Add(new BlockConnector(inverterBlock2, "out1"));
                    inverterBlock2.Inputs.Add(new BlockConnector(inverterBlock2, "in2"));
                    inverterBlock2.Outputs.Add(new BlockConnector(inverterBlock2, "out2"));
                    SetImageToBlock(inverterBlock2, GetInverterOutputImage(templateType));
                    SetBlockMeasurement<AC3Phase_Phase2ArtificialStarMMInfo>(inverterBlock2, powerWizardSetup, MeasurementLocation.Output, 0);
                    // Because of this second measured output, AssignChannels configures Outputs[1]
                    // of the same block without advancing its block index.
                    SetBlockMeasurement<AC3Phase_Phase2ArtificialStarMMInfo>(inverterBlock2, powerWizardSetup, MeasurementLocation.Output, 1);
                    blocks.Add(inverterBlock2);
                    column++;
                    break;
                // Has the same layout as the first case. With no source block before it, though,
                // the inverter sits in column 0 and is block 0 in AssignChannels.
                case PWTemplateType.eAxle_Inverter_Powered_Single:
                    IPWBlock inverterBlock3 = powerWizardSetup.Diagram.CreateBlock();
                    inverterBlock3.Name = GetInverterOutputName(templateType);
                    inverterBlock3.Location = new Tuple<int, int>(column, 0);
                    inverterBlock3.Inputs.Add(new BlockConnector(inverterBlock3, "in"));
                    inverterBlock3.Outputs.Add(new BlockConnector(inverterBlock3, "out"));
                    SetImageToBlock(inverterBlock3, GetInverterOutputImage(templateType));
                    SetBlockMeasurement<AC3Phase_Phase2ArtificialStarMMInfo>(inverterBlock3, powerWizardSetup, MeasurementLocation.Output, 0);
                    blocks.Add(inverterBlock3);
                    column++;
                    break;
                // Creates two output-only inverters stacked in rows 0 and 1 of one column. They
                // become blocks 0 and 1 of the diagram, which AssignChannels maps to recorders 0
                // and 1.
                case PWTemplateType.eAxle_Inverter_Powered_Dual:
                    IPWBlock inverter1 = powerWizardSetup.Diagram.CreateBlock();
                    inverter1.Name = "Inverter1";
                    inverter1.Location = new Tuple<int, int>(column, 0);
                    inverter1.Outputs.Add(new BlockConnector(inverter1, "out"));
                    SetImageToBlock(inverter1, GetInverterOutputImage(templateType));
                    SetBlockMeasurement<AC3Phase_Phase2ArtificialStarMMInfo>(inverter1, powerWizardSetup, MeasurementLocation.Output, 0);

                    IPWBlock inverter2 = powerWizardSetup.Diagram.CreateBlock();
                    inverter2.Name = "Inverter2";
                    inverter2.Location = new Tuple<int, int>(column, 1);
                    inverter2.Outputs.Add(new BlockConnector(inverter2, "out"));
                    SetImageToBlock(inverter2, GetInverterOutputImage(templateType));
                    SetBlockMeasurement<AC3Phase_Phase2ArtificialStarMMInfo>(inverter2, powerWizardSetup, MeasurementLocation.Output, 0);

                    blocks.Add(inverter1);
                    blocks.Add(inverter2);
                    column++;
                    break;
                // These inverters get no measurement method. AssignChannels skips them for
                // eGrid_DC_Inverter_Mains.
                case PWTemplateType.eGrid_DC_Inverter_Mains:
                // For eGrid_ThreePhase_Mains_Inverter_Load, AssignChannels configures only block
                // 0, so this block gets no channels in that template either.
                case PWTemplateType.eGrid_ThreePhase_Mains_Inverter_Load:
                    IPWBlock inverter3 = powerWizardSetup.Diagram.CreateBlock();
                    inverter3.Name = GetInverterOutputName(templateType);
                    inverter3.Location = new Tuple<int, int>(column, 0);
                    inverter3.Inputs.Add(new BlockConnector(inverter3, "in"));
                    inverter3.Outputs.Add(new BlockConnector(inverter3, "out"));
                    SetImageToBlock(inverter3, GetInverterOutputImage(templateType));
                    blocks.Add(inverter3);
                    column++;
                    break;
                default:
                    break;
            }
            return blocks;
        }

        /// <summary>
        /// Third stage. It creates the motor, eAxle or load blocks. Most blocks measure their
        /// output. The motor-generator's generator, the eAxles of eAxle_DC_Powered_Dual_SinglePower
        /// and the "Mains" block of eGrid_DC_Inverter_Mains also, or only, measure their input,
        /// which decides whether AssignChannels reads Inputs or Outputs for them. The eGrid load
        /// blocks get no measurement method.
        /// </summary>
        private static List<IPWBlock> MechanicalSetup(PWTemplateType templateType, IPWSetup powerWizardSetup, ref int column)
        {
            List<IPWBlock> blocks = new List<IPWBlock>();
            if (powerWizardSetup == null)
                return blocks;

            switch (templateType)
            {
                // The motor is measured on its output with MechanicalMM_AllDigitalInfo, which
                // matches the DigitalTorque and DigitalSpeed pair that AssignChannels gives it.
                case PWTemplateType.Basic_eMachine:
                case PWTemplateType.ThreePhase_DriveLine:
                    IPWBlock motorBlock1 = powerWizardSetup.Diagram.CreateBlock();
                    motorBlock1.Name = GetMechanicalName(templateType);
                    motorBlock1.Location = new Tuple<int, int>(column, 0);
                    motorBlock1.Inputs.Add(new BlockConnector(motorBlock1, "in"));
                    motorBlock1.Outputs.Add(new BlockConnector(motorBlock1, "out"));
                    SetImageToBlock(motorBlock1, GetMechanicalImage(templateType));
                    SetBlockMeasurement<MechanicalMM_AllDigitalInfo>(motorBlock1, powerWizardSetup, MeasurementLocation.Output, 0);
                    blocks.Add(motorBlock1);
                    column++;
                    break;
                // The six-phase motor has two inputs, in1 and in2, which pair with the two outputs
                // of the six-phase inverter block in the previous column. It has one measured
                // output.
                case PWTemplateType.SixPhase_DualPower_DualInverter:
                case PWTemplateType.SixPhase_DualSinglePhasePower_DualInverter:
                case PWTemplateType.SixPhase_SinglePower_DualInverter:
                    IPWBlock inverterBlock3 = powerWizardSetup.Diagram.CreateBlock();
                    inverterBlock3.Name = GetMechanicalName(templateType);
                    inverterBlock3.Location = new Tuple<int, int>(column, 0);
                    inverterBlock3.Inputs.Add(new BlockConnector(inverterBlock3, "in1"));
                    inverterBlock3.Inputs.Add(new BlockConnector(inverterBlock3, "in2"));
                    inverterBlock3.Outputs.Add(new BlockConnector(inverterBlock3, "out"));
                    SetImageToBlock(inverterBlock3, GetMechanicalImage(templateType));
                    SetBlockMeasurement<MechanicalMM_AllDigitalInfo>(inverterBlock3, powerWizardSetup, MeasurementLocation.Output, 0);
                    blocks.Add(inverterBlock3);
                    column++;
                    break;
                // Analog-torque templates measure the motor with
                // MechanicalMM_SpeedDigitalTorqueAnalogInfo, so AssignChannels pairs an
                // AnalogTorque channel with a DigitalSpeed channel for this block.
                case PWTemplateType.ThreePhase_DriveLine_AnalogTorque:
                case PWTemplateType.ThreePhase_DriveLine_SinglePhasePower_AnalogTorque:
                    IPWBlock inverterBlock = powerWizardSetup.Diagram.CreateBlock();
                    inverterBlock.Name = GetMechanicalName(templateType);
                    inverterBlock.Location = new Tuple<int, int>(column, 0);
                    inverterBlock.Inputs.Add(new BlockConnector(inverterBlock, "in"));
                    inverterBlock.Outputs.Add(new BlockConnector(inverterBlock, "out"));
                    SetImageToBlock(inverterBlock, GetMechanicalImage(templateType));
                    SetBlockMeasurement<MechanicalMM_SpeedDigitalTorqueAnalogInfo>(inverterBlock, powerWizardSetup, MeasurementLocation.Output, 0);
                    blocks.Add(inverterBlock);
					column++;
					break;
                // The motor and generator occupy column and column + 1, both in row 0. The motor's
                // output and the generator's input are the measured connectors. Both names are
                // fixed here rather than taken from GetMechanicalName.
                case PWTemplateType.MotorGenerator_DriveLine:
                case PWTemplateType.MotorGenerator_DriveLine_SinglePhasePower:
                    IPWBlock motorBlock = powerWizardSetup.Diagram.CreateBlock();
                    motorBlock.Name = "Motor";
                    motorBlock.Location = new Tuple<int, int>(column, 0);
                    motorBlock.Inputs.Add(new BlockConnector(motorBlock, "in"));
                    motorBlock.Outputs.Add(new BlockConnector(motorBlock, "out"));
                    SetImageToBlock(motorBlock, GetMechanicalImage(templateType));
                    SetBlockMeasurement<MechanicalMM_AllDigitalInfo>(motorBlock, powerWizardSetup, MeasurementLocation.Output, 0);

                    IPWBlock generatorBlock = powerWizardSetup.Diagram.CreateBlock();
                    generatorBlock.Name = "Generator";
                    // column + 1 is used here without changing column. The increment by two after
                    // both blocks are built moves past both columns at once.
                    generatorBlock.Location = new Tuple<int, int>(column + 1, 0);
                    generatorBlock.Inputs.Add(new BlockConnector(generatorBlock, "in"));
                    generatorBlock.Outputs.Add(new BlockConnector(generatorBlock, "out"));
                    SetImageToBlock(generatorBlock, GetMechanicalImage(templateType));
                    SetBlockMeasurement<MechanicalMM_AllDigitalInfo>(generatorBlock, powerWizardSetup, MeasurementLocation.Input, 0);

                    blocks.Add(motorBlock);
                    blocks.Add(generatorBlock);
                    // Two columns were used, so column advances by two, and the brake inverter
                    // then starts right after the generator.
                    column += 2;
                    break;
                // A single eAxle is measured on its output with eAxleMMInfo. AssignChannels gives
                // that method two torque and speed pairs, on channels 0 and 1.
                case PWTemplateType.eAxle_DC_Powered_Single:
                case PWTemplateType.eAxle_DC_Powered_DriveLine:
                case PWTemplateType.eAxle_Inverter_Powered_Single:
                    IPWBlock eAxleBlock = powerWizardSetup.Diagram.CreateBlock();
                    eAxleBlock.Name = GetMechanicalName(templateType);
                    eAxleBlock.Location = new Tuple<int, int>(column, 0);
                    eAxleBlock.Inputs.Add(new BlockConnector(eAxleBlock, "in"));
                    eAxleBlock.Outputs.Add(new BlockConnector(eAxleBlock, "out"));
                    SetImageToBlock(eAxleBlock, GetMechanicalImage(templateType));
                    SetBlockMeasurement<eAxleMMInfo>(eAxleBlock, powerWizardSetup, MeasurementLocation.Output, 0);
                    blocks.Add(eAxleBlock);
                    column++;
                    break;
                // With one shared source, each eAxle measures its own DC input as well as its
                // eAxle output. AssignChannels maps eAxle1's input to recorder 0 channel 1 and
                // eAxle2's input to channel 2, after the source on channel 0.
                case PWTemplateType.eAxle_DC_Powered_Dual_SinglePower:
                    IPWBlock eaxle1 = powerWizardSetup.Diagram.CreateBlock();
                    eaxle1.Name = "eAxle1";
                    eaxle1.Location = new Tuple<int, int>(column, 0);
                    eaxle1.Inputs.Add(new BlockConnector(eaxle1, "in"));
                    eaxle1.Outputs.Add(new BlockConnector(eaxle1, "out"));
                    SetImageToBlock(eaxle1, GetMechanicalImage(templateType));
                    // The input and output measurements target different connector lists, so each
                    // point receives its own method no matter which call runs first.
                    SetBlockMeasurement<DC1PhaseMMInfo>(eaxle1, powerWizardSetup, MeasurementLocation.Input, 0);
                    SetBlockMeasurement<eAxleMMInfo>(eaxle1, powerWizardSetup, MeasurementLocation.Output, 0);

                    IPWBlock eaxle2 = powerWizardSetup.Diagram.CreateBlock();
                    eaxle2.Name = "eAxle2";
                    eaxle2.Location = new Tuple<int, int>(column, 1);
                    eaxle2.Inputs.Add(new BlockConnector(eaxle2, "in"));
                    eaxle2.Outputs.Add(new BlockConnector(eaxle2, "out"));
                    SetImageToBlock(eaxle2, GetMechanicalImage(templateType));
                    SetBlockMeasurement<DC1PhaseMMInfo>(eaxle2, powerWizardSetup, MeasurementLocation.Input, 0);
                    SetBlockMeasurement<eAxleMMInfo>(eaxle2, powerWizardSetup, MeasurementLocation.Output, 0);

                    blocks.Add(eaxle1);
                    blocks.Add(eaxle2);
                    column++;
                    break;
                // Here each eAxle has its own source or inverter upstream, so only the eAxle
                // output is measured on this block.
                case PWTemplateType.eAxle_DC_Powered_Dual_DualPower:
                case PWTemplateType.eAxle_Inverter_Powered_Dual:
                    IPWBlock eaxle3 = powerWizardSetup.Diagram.CreateBlock();
                    eaxle3.Name = "eAxle1";
                    eaxle3.Location = new Tuple<int, int>(column, 0);
                    eaxle3.Inputs.Add(new BlockConnector(eaxle3, "in"));
                    eaxle3.Outputs.Add(new BlockConnector(eaxle3, "out"));
                    SetImageToBlock(eaxle3, GetMechanicalImage(templateType));
                    SetBlockMeasurement<eAxleMMInfo>(eaxle3, powerWizardSetup, MeasurementLocation.Output, 0);

                    IPWBlock eaxle4 = powerWizardSetup.Diagram.CreateBlock();
                    eaxle4.Name = "eAxle2";
                    eaxle4.Location = new Tuple<int, int>(column, 1);
                    eaxle4.Inputs.Add(new BlockConnector(eaxle4, "in"));
                    eaxle4.Outputs.Add(new BlockConnector(eaxle4, "out"));
                    SetImageToBlock(eaxle4, GetMechanicalImage(templateType));
                    SetBlockMeasurement<eAxleMMInfo>(eaxle4, powerWizardSetup, MeasurementLocation.Output, 0);

                    blocks.Add(eaxle3);
                    blocks.Add(eaxle4);
                    column++;
                    break;
                // Load blocks end the chain. They have only an input, no output to connect
                // further, and no measurement method.
                case PWTemplateType.eGrid_Mains_Load:
                case PWTemplateType.eGrid_Mains_Transformer_Load:
                case PWTemplateType.eGrid_ThreePhase_Mains_Load:
                case PWTemplateType.eGrid_ThreePhase_Mains_Transformer_Load:
                case PWTemplateType.eGrid_ThreePhase_Mains_Inverter_Load:
                case PWTemplateType.eGrid_ThreePhase_Generator_Load:
                case PWTemplateType.eGrid_ThreePhase_Generator_Transformer_Load:
                    IPWBlock mechanicalBlock = powerWizardSetup.Diagram.CreateBlock();
                    mechanicalBlock.Name = GetMechanicalName(templateType);
                    mechanicalBlock.Location = new Tuple<int, int>(column, 0);
                    mechanicalBlock.Inputs.Add(new BlockConnector(mechanicalBlock, "in"));
                    SetImageToBlock(mechanicalBlock, GetMechanicalImage(templateType));
                    blocks.Add(mechanicalBlock);
                    column++;
                    break;
                // The last block of eGrid_DC_Inverter_Mains is named "Mains" and measures its
                // input with AC1PhaseMMInfo. In AssignChannels it is block 2, configured through
                // Inputs[0].
                case PWTemplateType.eGrid_DC_Inverter_Mains:
                    IPWBlock mechanicalBlock2 = powerWizardSetup.Diagram.CreateBlock();
                    mechanicalBlock2.Name = GetMechanicalName(templateType);
                    mechanicalBlock2.Location = new Tuple<int, int>(column, 0);
                    mechanicalBlock2.Inputs.Add(new BlockConnector(mechanicalBlock2, "in"));
                    SetImageToBlock(mechanicalBlock2, GetMechanicalImage(templateType));
                    SetBlockMeasurement<AC1PhaseMMInfo>(mechanicalBlock2, powerWizardSetup, MeasurementLocation.Input, 0);
                    blocks.Add(mechanicalBlock2);
                    column++;
                    break;
                default:
                    break;
            }
            return blocks;
        }

        /// <summary>
        /// Fourth stage, used only by the two motor-generator templates. It adds a "Brake Inverter"
        /// after the generator, measured on its input with the artificial-star three-phase method.
        /// Its image is fixed rather than chosen per template.
        /// </summary>
        private static List<IPWBlock> InverterInputSetup(PWTemplateType templateType, IPWSetup powerWizardSetup, ref int column)
        {
            List<IPWBlock> blocks = new List<IPWBlock>();
            if (powerWizardSetup == null)
                return blocks;

            switch (templateType)
            {
                case PWTemplateType.MotorGenerator_DriveLine:
                case PWTemplateType.MotorGenerator_DriveLine_SinglePhasePower:
                    IPWBlock inputBlock = powerWizardSetup.Diagram.CreateBlock();
                    inputBlock.Name = "Brake Inverter";
                    inputBlock.Location = new Tuple<int, int>(column, 0);
                    inputBlock.Inputs.Add(new BlockConnector(inputBlock, "in"));
                    inputBlock.Outputs.Add(new BlockConnector(inputBlock, "out"));
                    SetImageToBlock(inputBlock, Resources.inverter_100x100);
                    // The measured connector is the input, which is why AssignChannels reads
                    // Inputs[0] for this block.
                    SetBlockMeasurement<AC3Phase_Phase2ArtificialStarMMInfo>(inputBlock, powerWizardSetup, MeasurementLocation.Input, 0);
                    blocks.Add(inputBlock);
                    column++;
                    break;
                default:
                    break;
            }
            return blocks;
        }

        /// <summary>
        /// Fifth stage, also used only by the motor-generator templates, adds an input-only
        /// "Powersink" block. MotorGenerator_DriveLine measures it with the three-phase
        /// phase-to-neutral method, and the single-phase-power variant uses DC1PhaseMMInfo.
        /// AssignChannels reads both through Inputs[0].
        /// </summary>
        private static List<IPWBlock> PowerInputSetup(PWTemplateType templateType, IPWSetup powerWizardSetup, ref int column)
        {
            List<IPWBlock> blocks = new List<IPWBlock>();
            if (powerWizardSetup == null)
                return blocks;

            switch (templateType)
            {
                case PWTemplateType.MotorGenerator_DriveLine:
                    IPWBlock powerBlock0 = powerWizardSetup.Diagram.CreateBlock();
                    powerBlock0.Name = "Powersink";
                    powerBlock0.Location = new Tuple<int, int>(column, 0);
                    powerBlock0.Inputs.Add(new BlockConnector(powerBlock0, "in"));
                    SetImageToBlock(powerBlock0, Resources.ac_plug_rotated_100x100);
                    SetBlockMeasurement<AC3Phase_Phase2NeutralMMInfo>(powerBlock0, powerWizardSetup, MeasurementLocation.Input, 0);
                    blocks.Add(powerBlock0);
                    column++;
                    break;
                case PWTemplateType.MotorGenerator_DriveLine_SinglePhasePower:
                    IPWBlock powerBlock = powerWizardSetup.Diagram.CreateBlock();
                    powerBlock.Name = "Powersink";
                    powerBlock.Location = new Tuple<int, int>(column, 0);
                    powerBlock.Inputs.Add(new BlockConnector(powerBlock, "in"));
                    SetImageToBlock(powerBlock, Resources.battery_AA_100x100);
                    SetBlockMeasurement<DC1PhaseMMInfo>(powerBlock, powerWizardSetup, MeasurementLocation.Input, 0);
                    blocks.Add(powerBlock);
                    column++;
                    break;
                default:
                    break;
            }
            return blocks;
        }

        /// <summary>
        /// Attaches the first available measurement method info of type T to the measurement point
        /// of one connector. location picks the Inputs or Outputs list, and ConnectorIndex picks
        /// the position in that list, which must already exist. That is why every stage method adds
        /// its connectors before calling this.
        /// </summary>
        private static void SetBlockMeasurement<T>(IPWBlock block, IPWSetup powerWizardSetup, MeasurementLocation location, int ConnectorIndex)
        {
            // methodInfo is null when the factory offers no info of type T, and it is passed on
            // unchanged in that case.
            IPWMeasurementMethodInfo methodInfo = GetMeasurementMethodInfo<T>(powerWizardSetup);
            IPWBlockConnector connector = null;
            if (location == MeasurementLocation.Input)
                connector = block.Inputs[ConnectorIndex];
            else
                connector = block.Outputs[ConnectorIndex];
            if (connector != null)
                AssignMeasurementInfoToMeasurementPoint(connector.MeasurementPoint, methodInfo, powerWizardSetup);
        }

        /// <summary>
        /// Scans the factory's available infos in order and returns the first one that is a T. A
        /// type derived from T also matches, and earlier entries win. A null setup, factory or list
        /// gives null.
        /// </summary>
        private static IPWMeasurementMethodInfo GetMeasurementMethodInfo<T>(IPWSetup powerWizardSetup)
        {
            var methodInfos = powerWizardSetup?.MeasurementMethodFactory?.GetAvailableMeasurementMethodInfo();
            if (methodInfos == null)
                return null;

            foreach (var item in methodInfos)
            {
                if (item is T)
                    return item;
            }
            return null;
        }

        /// <summary>
        /// Gives one point in the list a real cycle provider and makes every other point follow it
        /// through a link provider. The template decides which index becomes the master, and the
        /// list order built in CreateDiagram decides which point sits at each index.
        /// </summary>
        private static void SetBlockCycleDetection(List<IPWMeasurementPoint> measurementPoints, IPWSetup powerWizardSetup, PWTemplateType templateType)
        {
            // Null or empty lists are ignored, which is how CreateDiagram's second group is
            // skipped for templates that have none.
            if (measurementPoints == null || measurementPoints.Count <= 0)
                return;

            IPWMeasurementPoint powerCycleProvider = null;
            // eAxle_Inverter_Powered_Dual forms two independent pairs: point 2 follows point 0, and
            // point 3 follows point 1. This relies on each inverter's points preceding the eAxle
            // points in the same order.
            if (templateType == PWTemplateType.eAxle_Inverter_Powered_Dual)
            {
                var firstMeasurementPoint = measurementPoints[0];
                // The as cast yields null if the created detector is not an IPWCycleProvider.
                // CreateCycleDetect itself returns null when the manager has no current-based
                // provider, and either way the point ends up with a null CycleProvider.
                firstMeasurementPoint.CycleProvider = CreateCycleDetect(powerWizardSetup, templateType) as IPWCycleProvider;

                // Each Count check guards its own index. A list with 2 points therefore gets two
                // detectors and no links, and a list with 3 points links only point 2.
                if (measurementPoints.Count > 2)
                {
                    IPWCycleProviderLink link = CreateCycleLink(powerWizardSetup);
                    link.Link = firstMeasurementPoint;
                    measurementPoints[2].CycleProvider = link as IPWCycleProvider;
                }

                // powerCycleProvider is reused as the master of the second pair. It stays null
                // only when there is no point 1, and in that case the Count > 3 branch cannot run
                // either.
                powerCycleProvider = null;
                if (measurementPoints.Count > 1)
                {
                    powerCycleProvider = measurementPoints[1];
                    powerCycleProvider.CycleProvider = CreateCycleDetect(powerWizardSetup, templateType) as IPWCycleProvider;
                }

                if (measurementPoints.Count > 3)
                {
                    IPWCycleProviderLink link = CreateCycleLink(powerWizardSetup);
                    link.Link = powerCycleProvider;
                    measurementPoints[3].CycleProvider = link as IPWCycleProvider;
                }
            }
            else
            {
                // Outside eAxle_Inverter_Powered_Dual there is one master for the whole list, by
                // default point 0.
                var measurementPoint = measurementPoints[0];
                // For the two generator templates and eGrid_DC_Inverter_Mains the master is point
                // 1 instead. These templates therefore need at least two points in the list, since
                // indexing a one-point List at 1 throws.
                if(templateType == PWTemplateType.eGrid_ThreePhase_Generator_Load || 
                    templateType == PWTemplateType.eGrid_ThreePhase_Generator_Transformer_Load ||
                    templateType == PWTemplateType.eGrid_DC_Inverter_Mains)
                {
                    measurementPoint = measurementPoints[1];
                }
                // A master measured with DC1PhaseMMInfo gets a timed provider instead of a
                // detector. In eAxle_DC_Powered_Single, for example, there is no second-stage
                // block, so the DC source's point comes first and receives the 0.5 interval
                // provider, and the eAxle point is linked to it.
                if (measurementPoint.MeasurementMethod.MeasurementMethodInfo is DC1PhaseMMInfo)
                {
                    // GetCycleTimedProvider returns null when the manager offers no interval
                    // provider, which leaves the master without a cycle provider.
                    measurementPoint.CycleProvider = GetCycleTimedProvider(powerWizardSetup);
                }
                else
                {
                    measurementPoint.CycleProvider = CreateCycleDetect(powerWizardSetup, templateType) as IPWCycleProvider;
                }

                // Every other point gets its own new link object whose Link is the master. The
                // comparison is by reference, so only the master itself is skipped.
                foreach (var item in measurementPoints)
                {
                    if (item != measurementPoint)
                    {
                        IPWCycleProviderLink link = CreateCycleLink(powerWizardSetup);
                        link.Link = measurementPoint;
                        item.CycleProvider = link as IPWCycleProvider;
                    }
                }
            }
        }

        /// <summary>
        /// Chooses the detector kind by template. Each machine, six-phase, motor-generator and
        /// eAxle template listed gets a current-based detector, and each eGrid template listed gets
        /// a voltage-based one. Empty and any template not listed get null, which leaves the master
        /// point with a null cycle provider.
        /// </summary>
        private static IPWCycleDetector CreateCycleDetect(IPWSetup powerWizardSetup, PWTemplateType templateType)
        {
            switch (templateType)
            {
                case PWTemplateType.Basic_Mains:
                    return CreateCurrentCycleDetect(powerWizardSetup);
                case PWTemplateType.Basic_eMachine:
                    return CreateCurrentCycleDetect(powerWizardSetup);
                case PWTemplateType.ThreePhase_DriveLine:
                    return CreateCurrentCycleDetect(powerWizardSetup);
                case PWTemplateType.ThreePhase_DriveLine_AnalogTorque:
                    return CreateCurrentCycleDetect(powerWizardSetup);
                case PWTemplateType.ThreePhase_DriveLine_SinglePhasePower_AnalogTorque:
                    return CreateCurrentCycleDetect(powerWizardSetup);
                case PWTemplateType.MotorGenerator_DriveLine:
                    return CreateCurrentCycleDetect(powerWizardSetup);
                case PWTemplateType.MotorGenerator_DriveLine_SinglePhasePower:
                    return CreateCurrentCycleDetect(powerWizardSetup);
                case PWTemplateType.SixPhase_DualPower_DualInverter:
                    return CreateCurrentCycleDetect(powerWizardSetup);
                case PWTemplateType.SixPhase_DualSinglePhasePower_DualInverter:
                    return CreateCurrentCycleDetect(powerWizardSetup);
                case PWTemplateType.SixPhase_SinglePower_DualInverter:
                    return CreateCurrentCycleDetect(powerWizardSetup);
                case PWTemplateType.eAxle_DC_Powered_Single:
                    return CreateCurrentCycleDetect(powerWizardSetup);
                case PWTemplateType.eAxle_DC_Powered_Dual_SinglePower:
                    return CreateCurrentCycleDetect(powerWizardSetup);
                case PWTemplateType.eAxle_DC_Powered_Dual_DualPower:
                    return CreateCurrentCycleDetect(powerWizardSetup);
                case PWTemplateType.eAxle_DC_Powered_DriveLine:
                    return CreateCurrentCycleDetect(powerWizardSetup);
                case PWTemplateType.eAxle_Inverter_Powered_Single:
                    return CreateCurrentCycleDetect(powerWizardSetup);
                case PWTemplateType.eAxle_Inverter_Powered_Dual:
                    return CreateCurrentCycleDetect(powerWizardSetup);
                case PWTemplateType.eGrid_Mains_Load:
                    return CreateVoltageCycleDetect(powerWizardSetup);
                case PWTemplateType.eGrid_Mains_Transformer_Load:
                    return CreateVoltageCycleDetect(powerWizardSetup);
                case PWTemplateType.eGrid_DC_Inverter_Mains:
                    return CreateVoltageCycleDetect(powerWizardSetup);
                case PWTemplateType.eGrid_ThreePhase_Mains_Load:
                    return CreateVoltageCycleDetect(powerWizardSetup);
                case PWTemplateType.eGrid_ThreePhase_Mains_Transformer_Load:
                    return CreateVoltageCycleDetect(powerWizardSetup);
                case PWTemplateType.eGrid_ThreePhase_Mains_Inverter_Load:
                    return CreateVoltageCycleDetect(powerWizardSetup);
                case PWTemplateType.eGrid_ThreePhase_Generator_Load:
                    return CreateVoltageCycleDetect(powerWizardSetup);
                case PWTemplateType.eGrid_ThreePhase_Generator_Transformer_Load:
                    return CreateVoltageCycleDetect(powerWizardSetup);
                default:
                    break;
            }
            return null;
        }

        /// <summary>
        /// Asks the cycle detector manager for its available provider infos and creates a provider
        /// from the first one that implements IPWCycleDetectorConfigSetupCurrentInfo. The result is
        /// null when the setup, manager or list is missing, when no such info exists, or when the
        /// created object is not an IPWCycleDetector.
        /// </summary>
        private static IPWCycleDetector CreateCurrentCycleDetect(IPWSetup powerWizardSetup)
        {
            var infos = powerWizardSetup?.CycleDetectorManager?.AvailableProviders;
            if (infos == null)
                return null;

            foreach (var item in infos)
            {
                if (item is IPWCycleDetectorConfigSetupCurrentInfo)
                    return powerWizardSetup?.CycleDetectorManager?.CreateCycleProvider(item) as IPWCycleDetector;
            }
            return null;
        }

        /// <summary>
        /// Runs the same search as CreateCurrentCycleDetect but matches
        /// IPWCycleDetectorConfigSetupVoltageInfo instead. CreateCycleDetect uses it for the eGrid
        /// templates.
        /// </summary>
        private static IPWCycleDetector CreateVoltageCycleDetect(IPWSetup powerWizardSetup)
        {
            var infos = powerWizardSetup?.CycleDetectorManager?.AvailableProviders;
            if (infos == null)
                return null;

            foreach (var item in infos)
            {
                if (item is IPWCycleDetectorConfigSetupVoltageInfo)
                    return powerWizardSetup?.CycleDetectorManager?.CreateCycleProvider(item) as IPWCycleDetector;
            }
            return null;
        }

        /// <summary>
        /// Runs the same search again, this time for IPWCycleProviderLinkInfo. Each call creates a
        /// new link provider, so every following point in SetBlockCycleDetection gets its own link
        /// object.
        /// </summary>
        private static IPWCycleProviderLink CreateCycleLink(IPWSetup powerWizardSetup)
        {
            var infos = powerWizardSetup?.CycleDetectorManager?.AvailableProviders;
            if (infos == null)
                return null;

            foreach (var item in infos)
            {
                if (item is IPWCycleProviderLinkInfo)
                    return powerWizardSetup?.CycleDetectorManager?.CreateCycleProvider(item) as IPWCycleProviderLink;
            }
            return null;
        }

        /// <summary>
        /// Creates an interval-based provider from the first IPWCycleIntervalInfo and sets its
        /// Interval to 0.5 before returning it. SetBlockCycleDetection uses it for masters measured
        /// with DC1PhaseMMInfo.
        /// </summary>
        private static IPWCycleProvider GetCycleTimedProvider(IPWSetup powerWizardSetup)
        {
            var infos = powerWizardSetup?.CycleDetectorManager?.AvailableProviders;
            if (infos == null)
                return null;

            foreach (var item in infos)
            {
                if (item is IPWCycleIntervalInfo)
                {
                    IPWCycleInterval cycleInterval = powerWizardSetup?.CycleDetectorManager?.CreateCycleProvider(item) as IPWCycleInterval;
                    cycleInterval.Interval = 0.5;
                    return cycleInterval;
                }
            }
            return null;
        }

        /// <summary>
        /// Maps each template to the eDriveMode passed to GetEfficiencyBlocks. For each template
        /// listed with a recorder count, that count equals the number of distinct recorder indexes
        /// AssignChannels uses for it. For example, MotorGenerator_DriveLine touches recorders 0 to
        /// 3 and gets the 4-recorder mode. ThreePhase_DriveLine_SinglePhasePower_AnalogTorque
        /// touches only recorders 0 and 1 and gets DriveLine_2Recorders.
        /// </summary>
        private static eDriveMode ConvertTemplateToMode(PWTemplateType templateType)
        {
            switch (templateType)
            {
                case PWTemplateType.Basic_Mains:
                    return eDriveMode.SingleBoard_Mains;
                case PWTemplateType.Basic_eMachine:
                    return eDriveMode.SingleBoard_eMachine;
                case PWTemplateType.ThreePhase_DriveLine:
                    return eDriveMode.DriveLine_2Recorders;
                case PWTemplateType.ThreePhase_DriveLine_AnalogTorque:
                    return eDriveMode.DriveLine_3Recorders;
                case PWTemplateType.ThreePhase_DriveLine_SinglePhasePower_AnalogTorque:
                    return eDriveMode.DriveLine_2Recorders;
                case PWTemplateType.MotorGenerator_DriveLine:
                    return eDriveMode.MotorGenerator_4Recorders;
                case PWTemplateType.MotorGenerator_DriveLine_SinglePhasePower:
                    return eDriveMode.MotorGenerator_3Recorders;
                case PWTemplateType.SixPhase_DualPower_DualInverter:
                    return eDriveMode.DriveLine_DualInverter_4Recorders;
                case PWTemplateType.SixPhase_DualSinglePhasePower_DualInverter:
                    return eDriveMode.DriveLine_DualInverter_3Recorders;
                case PWTemplateType.SixPhase_SinglePower_DualInverter:
                    return eDriveMode.DriveLine_DualInverter_CommonPower_3Recorders;
                default:
                    return eDriveMode.DriveLine_2Recorders;
            }
        }

        /// <summary>
        /// Gives the source block name for the cases that call it: "Mains" for the mains-fed eGrid
        /// templates, "Generator" for the generator ones, "DC" for eGrid_DC_Inverter_Mains and
        /// "Powersource" otherwise. The two-source cases set Powersource1 and Powersource2 directly
        /// and do not call this.
        /// </summary>
        private static string GetPowerOutputName(PWTemplateType templateType)
        {
            switch (templateType)
            {
                case PWTemplateType.eGrid_Mains_Load:
                case PWTemplateType.eGrid_Mains_Transformer_Load:
                    return "Mains";
                case PWTemplateType.eGrid_DC_Inverter_Mains:
                    return "DC";
                case PWTemplateType.eGrid_ThreePhase_Mains_Load:
                case PWTemplateType.eGrid_ThreePhase_Mains_Transformer_Load:
                case PWTemplateType.eGrid_ThreePhase_Mains_Inverter_Load:
                    return "Mains";
                case PWTemplateType.eGrid_ThreePhase_Generator_Load:
                case PWTemplateType.eGrid_ThreePhase_Generator_Transformer_Load:
                    return "Generator";
                default:
                    return "Powersource";
            }
        }

        /// <summary>
        /// Gives the name for the second-stage block: "Grid" for Basic_eMachine, "Transformer" for
        /// the three transformer templates, and "Drive Inverter" for
        /// MotorGenerator_DriveLine_SinglePhasePower. In that last template the fourth-stage block
        /// is named "Brake Inverter".
        /// </summary>
        private static string GetInverterOutputName(PWTemplateType templateType)
        {
            switch (templateType)
            {
                case PWTemplateType.Basic_Mains:
                case PWTemplateType.ThreePhase_DriveLine:
                case PWTemplateType.ThreePhase_DriveLine_AnalogTorque:
                case PWTemplateType.ThreePhase_DriveLine_SinglePhasePower_AnalogTorque:
                case PWTemplateType.MotorGenerator_DriveLine:
                    return "Inverter";
                case PWTemplateType.SixPhase_DualPower_DualInverter:
                case PWTemplateType.SixPhase_DualSinglePhasePower_DualInverter:
                case PWTemplateType.SixPhase_SinglePower_DualInverter:
                    return "Inverter";
                case PWTemplateType.MotorGenerator_DriveLine_SinglePhasePower:
                    return "Drive Inverter";
                case PWTemplateType.Basic_eMachine:
                    return "Grid";
                case PWTemplateType.eGrid_Mains_Load:
                case PWTemplateType.eGrid_ThreePhase_Mains_Load:
                case PWTemplateType.eGrid_ThreePhase_Generator_Load:
                    return "Load";
                case PWTemplateType.eGrid_Mains_Transformer_Load:
                case PWTemplateType.eGrid_ThreePhase_Mains_Transformer_Load:
                case PWTemplateType.eGrid_ThreePhase_Generator_Transformer_Load:
                    return "Transformer";
                default:
                    return "Inverter";
            }
        }

        /// <summary>
        /// Gives the name for single mechanical-stage blocks. It returns "eAxle" for the single
        /// eAxle templates, "Load" for each eGrid template except eGrid_DC_Inverter_Mains, whose
        /// last block is "Mains", and "Motor" otherwise. The dual eAxle and motor-generator cases
        /// name their blocks directly.
        /// </summary>
        private static string GetMechanicalName(PWTemplateType templateType)
        {
            switch (templateType)
            {
                case PWTemplateType.eAxle_DC_Powered_Single:
                    return "eAxle";
                case PWTemplateType.eAxle_DC_Powered_DriveLine:
                    return "eAxle";
                case PWTemplateType.eAxle_Inverter_Powered_Single:
                    return "eAxle";
                case PWTemplateType.eGrid_Mains_Load:
                    return "Load";
                case PWTemplateType.eGrid_Mains_Transformer_Load:
                    return "Load";
                case PWTemplateType.eGrid_DC_Inverter_Mains:
                    return "Mains";
                case PWTemplateType.eGrid_ThreePhase_Mains_Load:
                    return "Load";
                case PWTemplateType.eGrid_ThreePhase_Mains_Transformer_Load:
                    return "Load";
                case PWTemplateType.eGrid_ThreePhase_Mains_Inverter_Load:
                    return "Load";
                case PWTemplateType.eGrid_ThreePhase_Generator_Load:
                    return "Load";
                case PWTemplateType.eGrid_ThreePhase_Generator_Transformer_Load:
                    return "Load";
                default:
                    return "Motor";
            }
        }

        /// <summary>
        /// Gives the source image per template. Every source that PowerOutputSetup measures with
        /// DC1PhaseMMInfo gets battery_AA_100x100, the generator templates get
        /// elec_machine_100x100, and the other sources get an AC plug image. Templates without a
        /// source stage fall through to null.
        /// </summary>
        private static Bitmap GetPowerOutputImage(PWTemplateType templateType)
        {
            switch (templateType)
            {
                case PWTemplateType.ThreePhase_DriveLine:
                    return Resources.battery_AA_100x100;
                case PWTemplateType.ThreePhase_DriveLine_AnalogTorque:
                    return Resources.ac_plug_rotated_100x100;
                case PWTemplateType.ThreePhase_DriveLine_SinglePhasePower_AnalogTorque:
                    return Resources.ac_plug_rotated_100x100;
                case PWTemplateType.Basic_Mains:
                    return Resources.battery_AA_100x100;
                case PWTemplateType.SixPhase_DualPower_DualInverter:
                    return Resources.ac_plug_rotated_100x100;
                case PWTemplateType.SixPhase_DualSinglePhasePower_DualInverter:
                    return Resources.battery_AA_100x100;
                case PWTemplateType.SixPhase_SinglePower_DualInverter:
                    return Resources.ac_plug_rotated_100x100;
                case PWTemplateType.MotorGenerator_DriveLine:
                    return Resources.ac_plug_rotated_100x100;
                case PWTemplateType.MotorGenerator_DriveLine_SinglePhasePower:
                    return Resources.battery_AA_100x100;
                case PWTemplateType.eAxle_DC_Powered_Single:
                    return Resources.battery_AA_100x100;
                case PWTemplateType.eAxle_DC_Powered_Dual_SinglePower:
                    return Resources.battery_AA_100x100;
                case PWTemplateType.eAxle_DC_Powered_Dual_DualPower:
                    return Resources.battery_AA_100x100;
                case PWTemplateType.eAxle_DC_Powered_DriveLine:
                    return Resources.battery_AA_100x100;
                case PWTemplateType.eGrid_Mains_Load:
                    return Resources.AC_plug___battery_AA_100x100;
                case PWTemplateType.eGrid_Mains_Transformer_Load:
                    return Resources.AC_plug___battery_AA_100x100;
                case PWTemplateType.eGrid_DC_Inverter_Mains:
                    return Resources.battery_AA_100x100;
                case PWTemplateType.eGrid_ThreePhase_Mains_Load:
                    return Resources.ac_plug_rotated_100x100;
                case PWTemplateType.eGrid_ThreePhase_Mains_Transformer_Load:
                    return Resources.ac_plug_rotated_100x100;
                case PWTemplateType.eGrid_ThreePhase_Mains_Inverter_Load:
                    return Resources.ac_plug_rotated_100x100;
                case PWTemplateType.eGrid_ThreePhase_Generator_Load:
                    return Resources.elec_machine_100x100;
                case PWTemplateType.eGrid_ThreePhase_Generator_Transformer_Load:
                    return Resources.elec_machine_100x100;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Gives the second-stage image: the transformer picture for the three transformer
        /// templates and the inverter picture for everything else. That includes Basic_eMachine,
        /// whose block is named "Grid".
        /// </summary>
        private static Bitmap GetInverterOutputImage(PWTemplateType templateType)
        {
            switch (templateType)
            {
                case PWTemplateType.eGrid_Mains_Transformer_Load:
                    return Resources.more_transformer_100x100;
                case PWTemplateType.eGrid_ThreePhase_Mains_Transformer_Load:
                    return Resources.more_transformer_100x100;
                case PWTemplateType.eGrid_ThreePhase_Generator_Transformer_Load:
                    return Resources.more_transformer_100x100;
                default:
                    return Resources.inverter_100x100;
            }
        }

        /// <summary>
        /// Gives the mechanical-stage image. The six eAxle templates get the eAxle picture and the
        /// eGrid load blocks get the electrical-load picture. The "Mains" block of
        /// eGrid_DC_Inverter_Mains gets an AC plug, and motors and generators get the
        /// electrical-machine picture.
        /// </summary>
        private static Bitmap GetMechanicalImage(PWTemplateType templateType)
        {
            switch (templateType)
            {
                case PWTemplateType.eAxle_DC_Powered_Single:
                    return Resources.eAxle_100x100_rechts;
                case PWTemplateType.eAxle_DC_Powered_Dual_SinglePower:
                    return Resources.eAxle_100x100_rechts;
                case PWTemplateType.eAxle_DC_Powered_Dual_DualPower:
                    return Resources.eAxle_100x100_rechts;
                case PWTemplateType.eAxle_DC_Powered_DriveLine:
                    return Resources.eAxle_100x100_rechts;
                case PWTemplateType.eAxle_Inverter_Powered_Single:
                    return Resources.eAxle_100x100_rechts;
                case PWTemplateType.eAxle_Inverter_Powered_Dual:
                    return Resources.eAxle_100x100_rechts;
                case PWTemplateType.eGrid_Mains_Load:
                    return Resources.ElectricalLoad_100x100;
                case PWTemplateType.eGrid_Mains_Transformer_Load:
                    return Resources.ElectricalLoad_100x100;
                case PWTemplateType.eGrid_DC_Inverter_Mains:
                    return Resources.ac_plug_rotated_100x100;
                case PWTemplateType.eGrid_ThreePhase_Mains_Load:
                    return Resources.ElectricalLoad_100x100;
                case PWTemplateType.eGrid_ThreePhase_Mains_Transformer_Load:
                    return Resources.ElectricalLoad_100x100;
                case PWTemplateType.eGrid_ThreePhase_Mains_Inverter_Load:
                    return Resources.ElectricalLoad_100x100;
                case PWTemplateType.eGrid_ThreePhase_Generator_Load:
                    return Resources.ElectricalLoad_100x100;
                case PWTemplateType.eGrid_ThreePhase_Generator_Transformer_Load:
                    return Resources.ElectricalLoad_100x100;
                default:
                    return Resources.elec_machine_100x100;
            }
        }

        /// <summary>
        /// Maps recorder channels to the measurement points of the diagram built by CreateDiagram.
        /// It does nothing unless acquisition is stopped. A missing hardware manager also causes an
        /// early return, because a null state never equals Idle.
        /// </summary>
        internal static void AssignChannels(PWTemplateType templateType, IPWSetup powerWizardSetup)
        {
            if (powerWizardSetup == null || powerWizardSetup.PowerWizardHardwareManager?.AcquisitionState != PWAcquisitionState.Idle)
                return;

            // The index of the current block in the diagram's block list.
            int ps = 0;

            // Each case walks Diagram.Blocks in the order CreateDiagram added them and advances ps
            // when it moves to the next block. For each measured connector it hands the
            // measurement method and a channel table to AssignPreferredChannelSetup. A case that
            // reads two connectors of one block, such as the six-phase inverter or a generator
            // source, does so without advancing ps.
            switch (templateType)
            {
                case PWTemplateType.Basic_Mains:
                    // Each tuple describes one phase of the method. Item1 and Item2 are the
                    // recorder index and channel index of the first channel, and Item3 is its
                    // type; Item4 to Item6 do the same for the second channel. Array position
                    // gives the phase, so element 0 is phase 1. A channel index counts only
                    // channels of its own type on that recorder, so current 0 and voltage 0 can
                    // both be used.
                    var channelConfig0 = new Tuple<int, int, PWChannelType, int, int, PWChannelType>[] {
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 0, PWChannelType.Current, 0, 0, PWChannelType.Voltage)
                    };
                    // Basic_Mains creates only a power-source block in the setup methods
                    // shown, so index 0 is that block.
                    AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[ps].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, channelConfig0);
                    break;
                // Basic_eMachine has no source block, so block 0 is the "Grid" block, and its
                // three phases map to current and voltage channels 0, 1 and 2 of recorder 0. Block
                // 1 is the motor, with digital torque and speed channel 0 on the same recorder.
                case PWTemplateType.Basic_eMachine:
                    var channelConfig1 = new Tuple<int, int, PWChannelType, int, int, PWChannelType>[] {
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 0, PWChannelType.Current, 0, 0, PWChannelType.Voltage),
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 1, PWChannelType.Current, 0, 1, PWChannelType.Voltage),
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 2, PWChannelType.Current, 0, 2, PWChannelType.Voltage)
                    };
                    // Outputs[0] is read because InverterOutputSetup attached this block's
                    // measurement method to its out connector.
                    AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[ps].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, channelConfig1);
                    ps++;
                    var channelConfig2 = new Tuple<int, int, PWChannelType, int, int, PWChannelType>[] {
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 0, PWChannelType.DigitalTorque, 0, 0, PWChannelType.DigitalSpeed)
                    };
                    AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[ps].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, channelConfig2);
                    break;
                // In ThreePhase_DriveLine, block 0 is the DC source on recorder 1 channel 0 and
                // block 1 the inverter on recorder 0 channels 0 to 2. Block 2 is the motor's
                // digital torque and speed channel 0 on recorder 0.
                case PWTemplateType.ThreePhase_DriveLine:
                    var channelConfig3 = new Tuple<int, int, PWChannelType, int, int, PWChannelType>[] {
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(1, 0, PWChannelType.Current, 1, 0, PWChannelType.Voltage)
                    };
                    AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[ps].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, channelConfig3);
                    ps++;
                    var channelConfig4 = new Tuple<int, int, PWChannelType, int, int, PWChannelType>[] {
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 0, PWChannelType.Current, 0, 0, PWChannelType.Voltage),
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 1, PWChannelType.Current, 0, 1, PWChannelType.Voltage),
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 2, PWChannelType.Current, 0, 2, PWChannelType.Voltage)
                    };
                    AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[ps].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, channelConfig4);
                    ps++;
                    var channelConfig5 = new Tuple<int, int, PWChannelType, int, int, PWChannelType>[] {
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 0, PWChannelType.DigitalTorque, 0, 0, PWChannelType.DigitalSpeed)
                    };
                    AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[ps].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, channelConfig5);
                    break;
                // In ThreePhase_DriveLine_AnalogTorque, the three-phase source uses recorder 1
                // channels 0 to 2 and the inverter uses recorder 0.
                case PWTemplateType.ThreePhase_DriveLine_AnalogTorque:
                    var channelConfig6 = new Tuple<int, int, PWChannelType, int, int, PWChannelType>[] {
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(1, 0, PWChannelType.Current, 1, 0, PWChannelType.Voltage),
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(1, 1, PWChannelType.Current, 1, 1, PWChannelType.Voltage),
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(1, 2, PWChannelType.Current, 1, 2, PWChannelType.Voltage)
                    };
                    AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[ps].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, channelConfig6);
                    ps++;
                    var channelConfig7 = new Tuple<int, int, PWChannelType, int, int, PWChannelType>[] {
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 0, PWChannelType.Current, 0, 0, PWChannelType.Voltage),
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 1, PWChannelType.Current, 0, 1, PWChannelType.Voltage),
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 2, PWChannelType.Current, 0, 2, PWChannelType.Voltage)
                    };
                    AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[ps].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, channelConfig7);
                    ps++;
                    // In ThreePhase_DriveLine_AnalogTorque, torque is analog on recorder 2 while speed is
                    // digital on recorder 0. This matches the SpeedDigitalTorqueAnalog method
                    // given to the mechanical block.
                    var channelConfig8 = new Tuple<int, int, PWChannelType, int, int, PWChannelType>[] {
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(2, 1, PWChannelType.AnalogTorque, 0, 0, PWChannelType.DigitalSpeed)
                    };
                    AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[ps].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, channelConfig8);
                    break;
                // The single-phase source is on recorder 1 channel 0 and the inverter on recorder
                // 0. For the motor, AnalogTorque 0 on recorder 1 is the first analog torque
                // channel there, counted separately from the current and voltage channels the
                // source uses.
                case PWTemplateType.ThreePhase_DriveLine_SinglePhasePower_AnalogTorque:
                    var channelConfig9 = new Tuple<int, int, PWChannelType, int, int, PWChannelType>[] {
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(1, 0, PWChannelType.Current, 1, 0, PWChannelType.Voltage)
                    };
                    AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[ps].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, channelConfig9);
                    ps++;
                    var channelConfig10 = new Tuple<int, int, PWChannelType, int, int, PWChannelType>[] {
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 0, PWChannelType.Current, 0, 0, PWChannelType.Voltage),
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 1, PWChannelType.Current, 0, 1, PWChannelType.Voltage),
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 2, PWChannelType.Current, 0, 2, PWChannelType.Voltage)
                    };
                    AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[ps].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, channelConfig10);
                    ps++;
                    var channelConfig11 = new Tuple<int, int, PWChannelType, int, int, PWChannelType>[] {
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(1, 0, PWChannelType.AnalogTorque, 0, 0, PWChannelType.DigitalSpeed)
                    };
                    AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[ps].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, channelConfig11);
                    break;
                // MotorGenerator_DriveLine uses six blocks and four recorders. The source is on
                // recorder 1, the drive inverter on recorder 0, the motor's torque and speed on
                // recorder 0, the generator's torque and speed on recorder 1, the brake inverter
                // on recorder 2 and the powersink on recorder 3. From the generator onward, the
                // measured connector is an input, hence Inputs[0].
                case PWTemplateType.MotorGenerator_DriveLine:
                    var channelConfig12 = new Tuple<int, int, PWChannelType, int, int, PWChannelType>[] {
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(1, 0, PWChannelType.Current, 1, 0, PWChannelType.Voltage),
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(1, 1, PWChannelType.Current, 1, 1, PWChannelType.Voltage),
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(1, 2, PWChannelType.Current, 1, 2, PWChannelType.Voltage)
                    };
                    AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[ps].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, channelConfig12);
                    ps++;
                    var channelConfig13 = new Tuple<int, int, PWChannelType, int, int, PWChannelType>[] {
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 0, PWChannelType.Current, 0, 0, PWChannelType.Voltage),
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 1, PWChannelType.Current, 0, 1, PWChannelType.Voltage),
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 2, PWChannelType.Current, 0, 2, PWChannelType.Voltage)
                    };
                    AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[ps].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, channelConfig13);
                    ps++;
                    var channelConfig14 = new Tuple<int, int, PWChannelType, int, int, PWChannelType>[] {
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 0, PWChannelType.DigitalTorque, 0, 0, PWChannelType.DigitalSpeed)
                    };
                    AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[ps].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, channelConfig14);
                    ps++;
                    var channelConfig15 = new Tuple<int, int, PWChannelType, int, int, PWChannelType>[] {
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(1, 0, PWChannelType.DigitalTorque, 1, 0, PWChannelType.DigitalSpeed)
                    };
                    AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[ps].Inputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, channelConfig15);
                    ps++;
                    var channelConfig16 = new Tuple<int, int, PWChannelType, int, int, PWChannelType>[] {
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(2, 0, PWChannelType.Current, 2, 0, PWChannelType.Voltage),
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(2, 1, PWChannelType.Current, 2, 1, PWChannelType.Voltage),
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(2, 2, PWChannelType.Current, 2, 2, PWChannelType.Voltage)
                    };
                    AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[ps].Inputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, channelConfig16);
                    ps++;
                    var channelConfig17 = new Tuple<int, int, PWChannelType, int, int, PWChannelType>[] {
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(3, 0, PWChannelType.Current, 3, 0, PWChannelType.Voltage),
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(3, 1, PWChannelType.Current, 3, 1, PWChannelType.Voltage),
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(3, 2, PWChannelType.Current, 3, 2, PWChannelType.Voltage)
                    };
                    AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[ps].Inputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, channelConfig17);
                    break;
                // Follows the same six-block walk as MotorGenerator_DriveLine. The DC source and
                // the DC powersink each use a single current and voltage pair, so three recorders
                // suffice.
                case PWTemplateType.MotorGenerator_DriveLine_SinglePhasePower:
                    var channelConfig18 = new Tuple<int, int, PWChannelType, int, int, PWChannelType>[] {
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(1, 0, PWChannelType.Current, 1, 0, PWChannelType.Voltage)
                    };
                    AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[ps].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, channelConfig18);
                    ps++;
                    var channelConfig19 = new Tuple<int, int, PWChannelType, int, int, PWChannelType>[] {
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 0, PWChannelType.Current, 0, 0, PWChannelType.Voltage),
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 1, PWChannelType.Current, 0, 1, PWChannelType.Voltage),
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 2, PWChannelType.Current, 0, 2, PWChannelType.Voltage)
                    };
                    // Blocks[1] is the same block that ps would give here, since ps is 1 at this
                    // point.
                    AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[1].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, channelConfig19);
                    ps++;
                    var channelConfig20 = new Tuple<int, int, PWChannelType, int, int, PWChannelType>[] {
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 0, PWChannelType.DigitalTorque, 0, 0, PWChannelType.DigitalSpeed)
                    };
                    AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[ps].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, channelConfig20);
                    ps++;
                    var channelConfig21 = new Tuple<int, int, PWChannelType, int, int, PWChannelType>[] {
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(1, 0, PWChannelType.DigitalTorque, 1, 0, PWChannelType.DigitalSpeed)
                    };
                    AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[ps].Inputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, channelConfig21);
                    ps++;
                    var channelConfig22 = new Tuple<int, int, PWChannelType, int, int, PWChannelType>[] {
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(2, 0, PWChannelType.Current, 2, 0, PWChannelType.Voltage),
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(2, 1, PWChannelType.Current, 2, 1, PWChannelType.Voltage),
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(2, 2, PWChannelType.Current, 2, 2, PWChannelType.Voltage)
                    };
                    AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[ps].Inputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, channelConfig22);
                    ps++;
                    // The DC powersink shares recorder 1 with the DC source, on its third channel pair,
                    // as in the classic three-recorder motor-generator layout.
                    var channelConfig23 = new Tuple<int, int, PWChannelType, int, int, PWChannelType>[] {
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(1, 2, PWChannelType.Current, 1, 2, PWChannelType.Voltage)
                    };
                    AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[ps].Inputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, channelConfig23);
                    break;
                // Blocks 0 and 1 are Powersource1 and Powersource2 on recorders 2 and 3. Block 2
                // is the six-phase inverter and block 3 the motor.
                case PWTemplateType.SixPhase_DualPower_DualInverter:
                    var channelConfig24 = new Tuple<int, int, PWChannelType, int, int, PWChannelType>[] {
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(2, 0, PWChannelType.Current, 2, 0, PWChannelType.Voltage),
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(2, 1, PWChannelType.Current, 2, 1, PWChannelType.Voltage),
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(2, 2, PWChannelType.Current, 2, 2, PWChannelType.Voltage)
                    };
                    AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[ps].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, channelConfig24);
                    ps++;
                    var channelConfig25 = new Tuple<int, int, PWChannelType, int, int, PWChannelType>[] {
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(3, 0, PWChannelType.Current, 3, 0, PWChannelType.Voltage),
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(3, 1, PWChannelType.Current, 3, 1, PWChannelType.Voltage),
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(3, 2, PWChannelType.Current, 3, 2, PWChannelType.Voltage)
                    };
                    AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[ps].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, channelConfig25);
                    ps++;
                    var channelConfig26 = new Tuple<int, int, PWChannelType, int, int, PWChannelType>[] {
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 0, PWChannelType.Current, 0, 0, PWChannelType.Voltage),
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 1, PWChannelType.Current, 0, 1, PWChannelType.Voltage),
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 2, PWChannelType.Current, 0, 2, PWChannelType.Voltage)
                    };
                    AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[ps].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, channelConfig26);
                    // ps stays on the inverter block. Its second output, out2, is configured next
                    // on recorder 1, while out1 took recorder 0.
                    var channelConfig27 = new Tuple<int, int, PWChannelType, int, int, PWChannelType>[] {
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(1, 0, PWChannelType.Current, 1, 0, PWChannelType.Voltage),
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(1, 1, PWChannelType.Current, 1, 1, PWChannelType.Voltage),
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(1, 2, PWChannelType.Current, 1, 2, PWChannelType.Voltage)
                    };
                    AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[ps].Outputs[1].MeasurementPoint.MeasurementMethod, powerWizardSetup, channelConfig27);
                    ps++;
                    var channelConfig28 = new Tuple<int, int, PWChannelType, int, int, PWChannelType>[] {
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 0, PWChannelType.DigitalTorque, 0, 0, PWChannelType.DigitalSpeed)
                    };
                    AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[ps].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, channelConfig28);
                    break;
                // The two single-phase-power sources share recorder 2, one on channel 0 and the
                // other on channel 1.
                case PWTemplateType.SixPhase_DualSinglePhasePower_DualInverter:
                    var channelConfig29 = new Tuple<int, int, PWChannelType, int, int, PWChannelType>[] {
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(2, 0, PWChannelType.Current, 2, 0, PWChannelType.Voltage)
                    };
                    AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[ps].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, channelConfig29);
                    ps++;
                    var channelConfig30 = new Tuple<int, int, PWChannelType, int, int, PWChannelType>[] {
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(2, 1, PWChannelType.Current, 2, 1, PWChannelType.Voltage)
                    };
                    AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[ps].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, channelConfig30);
                    ps++;
                    var channelConfig31 = new Tuple<int, int, PWChannelType, int, int, PWChannelType>[] {
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 0, PWChannelType.Current, 0, 0, PWChannelType.Voltage),
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 1, PWChannelType.Current, 0, 1, PWChannelType.Voltage),
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 2, PWChannelType.Current, 0, 2, PWChannelType.Voltage)
                    };
                    AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[ps].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, channelConfig31);
                    // This is the second output of the same inverter block, on recorder 1, so ps
                    // is not advanced before it.
                    var channelConfig32 = new Tuple<int, int, PWChannelType, int, int, PWChannelType>[] {
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(1, 0, PWChannelType.Current, 1, 0, PWChannelType.Voltage),
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(1, 1, PWChannelType.Current, 1, 1, PWChannelType.Voltage),
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(1, 2, PWChannelType.Current, 1, 2, PWChannelType.Voltage)
                    };
                    AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[ps].Outputs[1].MeasurementPoint.MeasurementMethod, powerWizardSetup, channelConfig32);
                    ps++;
                    var channelConfig33 = new Tuple<int, int, PWChannelType, int, int, PWChannelType>[] {
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 0, PWChannelType.DigitalTorque, 0, 0, PWChannelType.DigitalSpeed)
                    };
                    AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[ps].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, channelConfig33);
                    break;
                // One three-phase source on recorder 2 feeds the six-phase inverter. The walk
                // therefore has three blocks: the source, the inverter with two outputs, and the
                // motor.
                case PWTemplateType.SixPhase_SinglePower_DualInverter:
                    var channelConfig34 = new Tuple<int, int, PWChannelType, int, int, PWChannelType>[] {
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(2, 0, PWChannelType.Current, 2, 0, PWChannelType.Voltage),
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(2, 1, PWChannelType.Current, 2, 1, PWChannelType.Voltage),
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(2, 2, PWChannelType.Current, 2, 2, PWChannelType.Voltage)
                    };
                    AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[ps].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, channelConfig34);
                    ps++;
                    var channelConfig35 = new Tuple<int, int, PWChannelType, int, int, PWChannelType>[] {
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 0, PWChannelType.Current, 0, 0, PWChannelType.Voltage),
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 1, PWChannelType.Current, 0, 1, PWChannelType.Voltage),
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 2, PWChannelType.Current, 0, 2, PWChannelType.Voltage)
                    };
                    AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[ps].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, channelConfig35);
                    var channelConfig36 = new Tuple<int, int, PWChannelType, int, int, PWChannelType>[] {
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(1, 0, PWChannelType.Current, 1, 0, PWChannelType.Voltage),
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(1, 1, PWChannelType.Current, 1, 1, PWChannelType.Voltage),
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(1, 2, PWChannelType.Current, 1, 2, PWChannelType.Voltage)
                    };
                    AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[ps].Outputs[1].MeasurementPoint.MeasurementMethod, powerWizardSetup, channelConfig36);
                    ps++;
                    var channelConfig37 = new Tuple<int, int, PWChannelType, int, int, PWChannelType>[] {
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 0, PWChannelType.DigitalTorque, 0, 0, PWChannelType.DigitalSpeed)
                    };
                    AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[ps].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, channelConfig37);
                    break;
                // The DC source is on recorder 0 channel 0. The eAxle follows with two torque and
                // speed pairs on channels 0 and 1 of the same recorder.
                case PWTemplateType.eAxle_DC_Powered_Single:
                    var channelConfig38 = new Tuple<int, int, PWChannelType, int, int, PWChannelType>[] {
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 0, PWChannelType.Current, 0, 0, PWChannelType.Voltage)
                    };
                    AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[ps].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, channelConfig38);
                    ps++;
                    var channelConfig39 = new Tuple<int, int, PWChannelType, int, int, PWChannelType>[] {
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 0, PWChannelType.DigitalTorque, 0, 0, PWChannelType.DigitalSpeed),
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 1, PWChannelType.DigitalTorque, 0, 1, PWChannelType.DigitalSpeed)
                    };
                    AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[ps].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, channelConfig39);
                    break;
                // The blocks are the shared source, eAxle1 and eAxle2. Each eAxle is configured
                // twice without advancing ps: first its DC input, then its torque and speed
                // output.
                case PWTemplateType.eAxle_DC_Powered_Dual_SinglePower:
                    var channelConfig40 = new Tuple<int, int, PWChannelType, int, int, PWChannelType>[] {
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 0, PWChannelType.Current, 0, 0, PWChannelType.Voltage)
                    };
                    AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[ps].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, channelConfig40);
                    ps++;
                    var channelConfig41 = new Tuple<int, int, PWChannelType, int, int, PWChannelType>[] {
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 1, PWChannelType.Current, 0, 1, PWChannelType.Voltage)
                    };
                    // eAxle1's DC input uses the second current and voltage pair of recorder 0.
                    AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[ps].Inputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, channelConfig41);
                    var channelConfig42 = new Tuple<int, int, PWChannelType, int, int, PWChannelType>[] {
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 0, PWChannelType.DigitalTorque, 0, 0, PWChannelType.DigitalSpeed),
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 1, PWChannelType.DigitalTorque, 0, 1, PWChannelType.DigitalSpeed)
                    };
                    AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[ps].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, channelConfig42);
                    ps++;
                    var channelConfig43 = new Tuple<int, int, PWChannelType, int, int, PWChannelType>[] {
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 2, PWChannelType.Current, 0, 2, PWChannelType.Voltage)
                    };
                    // eAxle2's DC input uses the third pair of recorder 0, while its torque and
                    // speed move to recorder 1. eAxle1 already uses digital channels 0 and 1 of
                    // recorder 0.
                    AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[ps].Inputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, channelConfig43);
                    var channelConfig44 = new Tuple<int, int, PWChannelType, int, int, PWChannelType>[] {
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(1, 0, PWChannelType.DigitalTorque, 1, 0, PWChannelType.DigitalSpeed),
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(1, 1, PWChannelType.DigitalTorque, 1, 1, PWChannelType.DigitalSpeed)
                    };
                    AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[ps].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, channelConfig44);
                    break;
                // Two DC sources sit on channels 0 and 1 of recorder 0. eAxle1 follows on recorder
                // 0 and eAxle2 on recorder 1, each with two torque and speed pairs.
                case PWTemplateType.eAxle_DC_Powered_Dual_DualPower:
                    var channelConfig45 = new Tuple<int, int, PWChannelType, int, int, PWChannelType>[] {
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 0, PWChannelType.Current, 0, 0, PWChannelType.Voltage)
                    };
                    AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[ps].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, channelConfig45);
                    ps++;
                    var channelConfig46 = new Tuple<int, int, PWChannelType, int, int, PWChannelType>[] {
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 1, PWChannelType.Current, 0, 1, PWChannelType.Voltage)
                    };
                    AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[ps].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, channelConfig46);
                    ps++;
                    var channelConfig47 = new Tuple<int, int, PWChannelType, int, int, PWChannelType>[] {
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 0, PWChannelType.DigitalTorque, 0, 0, PWChannelType.DigitalSpeed),
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 1, PWChannelType.DigitalTorque, 0, 1, PWChannelType.DigitalSpeed)
                    };
                    AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[ps].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, channelConfig47);
                    ps++;
                    var channelConfig48 = new Tuple<int, int, PWChannelType, int, int, PWChannelType>[] {
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(1, 0, PWChannelType.DigitalTorque, 1, 0, PWChannelType.DigitalSpeed),
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(1, 1, PWChannelType.DigitalTorque, 1, 1, PWChannelType.DigitalSpeed)
                    };
                    AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[ps].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, channelConfig48);
                    break;
                // The DC source is on recorder 1 and the inverter on recorder 0 channels 0 to 2.
                // The eAxle is on recorder 0 with two torque and speed pairs.
                case PWTemplateType.eAxle_DC_Powered_DriveLine:
                    var channelConfig49 = new Tuple<int, int, PWChannelType, int, int, PWChannelType>[] {
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(1, 0, PWChannelType.Current, 1, 0, PWChannelType.Voltage)
                    };
                    AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[ps].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, channelConfig49);
                    ps++;
                    var channelConfig50 = new Tuple<int, int, PWChannelType, int, int, PWChannelType>[] {
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 0, PWChannelType.Current, 0, 0, PWChannelType.Voltage),
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 1, PWChannelType.Current, 0, 1, PWChannelType.Voltage),
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 2, PWChannelType.Current, 0, 2, PWChannelType.Voltage)
                    };
                    AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[ps].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, channelConfig50);
                    ps++;
                    var channelConfig51 = new Tuple<int, int, PWChannelType, int, int, PWChannelType>[] {
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 0, PWChannelType.DigitalTorque, 0, 0, PWChannelType.DigitalSpeed),
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 1, PWChannelType.DigitalTorque, 0, 1, PWChannelType.DigitalSpeed)
                    };
                    AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[ps].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, channelConfig51);
                    break;
                // This template has no source block, so block 0 is the inverter on recorder 0 and
                // block 1 the eAxle.
                case PWTemplateType.eAxle_Inverter_Powered_Single:
                    var channelConfig52 = new Tuple<int, int, PWChannelType, int, int, PWChannelType>[] {
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 0, PWChannelType.Current, 0, 0, PWChannelType.Voltage),
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 1, PWChannelType.Current, 0, 1, PWChannelType.Voltage),
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 2, PWChannelType.Current, 0, 2, PWChannelType.Voltage)
                    };
                    AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[ps].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, channelConfig52);
                    ps++;
                    var channelConfig53 = new Tuple<int, int, PWChannelType, int, int, PWChannelType>[] {
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 0, PWChannelType.DigitalTorque, 0, 0, PWChannelType.DigitalSpeed),
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 1, PWChannelType.DigitalTorque, 0, 1, PWChannelType.DigitalSpeed)
                    };
                    AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[ps].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, channelConfig53);
                    break;
                // The block order is Inverter1, Inverter2, eAxle1, eAxle2. Each inverter gets its
                // own recorder, 0 and 1, and each eAxle reuses the recorder of the inverter in the
                // same row.
                case PWTemplateType.eAxle_Inverter_Powered_Dual:
                    var channelConfig54 = new Tuple<int, int, PWChannelType, int, int, PWChannelType>[] {
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 0, PWChannelType.Current, 0, 0, PWChannelType.Voltage),
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 1, PWChannelType.Current, 0, 1, PWChannelType.Voltage),
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 2, PWChannelType.Current, 0, 2, PWChannelType.Voltage)
                    };
                    AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[ps].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, channelConfig54);
                    ps++;
                    var channelConfig55 = new Tuple<int, int, PWChannelType, int, int, PWChannelType>[] {
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(1, 0, PWChannelType.Current, 1, 0, PWChannelType.Voltage),
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(1, 1, PWChannelType.Current, 1, 1, PWChannelType.Voltage),
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(1, 2, PWChannelType.Current, 1, 2, PWChannelType.Voltage)
                    };
                    AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[ps].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, channelConfig55);
                    ps++;
                    var channelConfig56 = new Tuple<int, int, PWChannelType, int, int, PWChannelType>[] {
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 0, PWChannelType.DigitalTorque, 0, 0, PWChannelType.DigitalSpeed),
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 1, PWChannelType.DigitalTorque, 0, 1, PWChannelType.DigitalSpeed)
                    };
                    AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[ps].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, channelConfig56);
                    ps++;
                    var channelConfig57 = new Tuple<int, int, PWChannelType, int, int, PWChannelType>[] {
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(1, 0, PWChannelType.DigitalTorque, 1, 0, PWChannelType.DigitalSpeed),
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(1, 1, PWChannelType.DigitalTorque, 1, 1, PWChannelType.DigitalSpeed)
                    };
                    AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[ps].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, channelConfig57);
                    break;
                // Empty shares the eGrid_Mains_Load mapping: one current and voltage pair on
                // recorder 0 for block 0's output.
                case PWTemplateType.Empty:
                case PWTemplateType.eGrid_Mains_Load:
                    var channelConfig58 = new Tuple<int, int, PWChannelType, int, int, PWChannelType>[] {
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 0, PWChannelType.Current, 0, 0, PWChannelType.Voltage)
                    };
                    AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[ps].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, channelConfig58);
                    break;
                // The mains source is on recorder 0 channel 0 and the transformer output on
                // recorder 1 channels 0 to 2. The load block has no method and is not visited.
                case PWTemplateType.eGrid_Mains_Transformer_Load:
                    var channelConfig59 = new Tuple<int, int, PWChannelType, int, int, PWChannelType>[] {
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 0, PWChannelType.Current, 0, 0, PWChannelType.Voltage)
                    };
                    AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[ps].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, channelConfig59);
                    ps++;
                    var channelConfig60 = new Tuple<int, int, PWChannelType, int, int, PWChannelType>[] {
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(1, 0, PWChannelType.Current, 1, 0, PWChannelType.Voltage),
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(1, 1, PWChannelType.Current, 1, 1, PWChannelType.Voltage),
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(1, 2, PWChannelType.Current, 1, 2, PWChannelType.Voltage)
                    };
                    AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[ps].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, channelConfig60);
                    break;
                // Block 0 is the DC source and block 2 the "Mains" block, which is measured on its
                // input. Both use recorder 0, on channels 0 and 1.
                case PWTemplateType.eGrid_DC_Inverter_Mains:
                    var channelConfig61 = new Tuple<int, int, PWChannelType, int, int, PWChannelType>[] {
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 0, PWChannelType.Current, 0, 0, PWChannelType.Voltage)
                    };
                    AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[ps].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, channelConfig61);
                    ps+=2;
                    var channelConfig62 = new Tuple<int, int, PWChannelType, int, int, PWChannelType>[] {
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 1, PWChannelType.Current, 0, 1, PWChannelType.Voltage)
                    };
                    AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[ps].Inputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, channelConfig62);
                    break;
                // Only the three-phase mains source in block 0 is configured, on recorder 0.
                case PWTemplateType.eGrid_ThreePhase_Mains_Load:
                case PWTemplateType.eGrid_ThreePhase_Mains_Inverter_Load:
                    var channelConfig63 = new Tuple<int, int, PWChannelType, int, int, PWChannelType>[] {
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 0, PWChannelType.Current, 0, 0, PWChannelType.Voltage),
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 1, PWChannelType.Current, 0, 1, PWChannelType.Voltage),
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 2, PWChannelType.Current, 0, 2, PWChannelType.Voltage)
                    };
                    AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[ps].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, channelConfig63);
                    break;
                // The mains source is on recorder 0 and the transformer on recorder 1.
                case PWTemplateType.eGrid_ThreePhase_Mains_Transformer_Load:
                    var channelConfig64 = new Tuple<int, int, PWChannelType, int, int, PWChannelType>[] {
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 0, PWChannelType.Current, 0, 0, PWChannelType.Voltage),
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 1, PWChannelType.Current, 0, 1, PWChannelType.Voltage),
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 2, PWChannelType.Current, 0, 2, PWChannelType.Voltage)
                    };
                    AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[ps].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, channelConfig64);
                    ps++;
                    var channelConfig65 = new Tuple<int, int, PWChannelType, int, int, PWChannelType>[] {
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(1, 0, PWChannelType.Current, 1, 0, PWChannelType.Voltage),
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(1, 1, PWChannelType.Current, 1, 1, PWChannelType.Voltage),
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(1, 2, PWChannelType.Current, 1, 2, PWChannelType.Voltage)
                    };
                    AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[ps].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, channelConfig65);
                    break;
                // Both connectors of the generator in block 0 are configured without advancing ps.
                // Its input gets digital torque and speed 0, and its output gets the three phases,
                // all on recorder 0.
                case PWTemplateType.eGrid_ThreePhase_Generator_Load:
                    var channelConfig66 = new Tuple<int, int, PWChannelType, int, int, PWChannelType>[] {
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 0, PWChannelType.DigitalTorque, 0, 0, PWChannelType.DigitalSpeed)
                    };
                    AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[ps].Inputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, channelConfig66);
                    var channelConfig67 = new Tuple<int, int, PWChannelType, int, int, PWChannelType>[] {
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 0, PWChannelType.Current, 0, 0, PWChannelType.Voltage),
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 1, PWChannelType.Current, 0, 1, PWChannelType.Voltage),
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 2, PWChannelType.Current, 0, 2, PWChannelType.Voltage)
                    };
                    AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[ps].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, channelConfig67);
                    break;
                // Uses the same generator mapping as the case above, followed by the transformer
                // output on recorder 1.
                case PWTemplateType.eGrid_ThreePhase_Generator_Transformer_Load:
                    var channelConfig68 = new Tuple<int, int, PWChannelType, int, int, PWChannelType>[] {
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 0, PWChannelType.DigitalTorque, 0, 0, PWChannelType.DigitalSpeed)
                    };
                    AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[ps].Inputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, channelConfig68);
                    var channelConfig69 = new Tuple<int, int, PWChannelType, int, int, PWChannelType>[] {
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 0, PWChannelType.Current, 0, 0, PWChannelType.Voltage),
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 1, PWChannelType.Current, 0, 1, PWChannelType.Voltage),
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 2, PWChannelType.Current, 0, 2, PWChannelType.Voltage)
                    };
                    AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[ps].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, channelConfig69);
                    ps++;
                    var channelConfig70 = new Tuple<int, int, PWChannelType, int, int, PWChannelType>[] {
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(1, 0, PWChannelType.Current, 1, 0, PWChannelType.Voltage),
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(1, 1, PWChannelType.Current, 1, 1, PWChannelType.Voltage),
                        new Tuple<int, int, PWChannelType, int, int, PWChannelType>(1, 2, PWChannelType.Current, 1, 2, PWChannelType.Voltage)
                    };
                    AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[ps].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, channelConfig70);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Configures one measurement method from a table of channel references. It first looks in
        /// PossibleConfigSetups for a prepared configuration whose channels already match the
        /// table; on a match it creates the config setup from that candidate and returns it.
        /// Otherwise it writes each referenced channel into the method's current ConfigSetupInfo
        /// and then initialises the harmonic channels. A null method does nothing and returns null.
        /// </summary>
        private static IPWConfigSetupInfo AssignPreferredChannelSetup(IPWMeasurementMethod method, IPWSetup powerWizardSetup, Tuple<int, int, PWChannelType, int, int, PWChannelType>[] channelIndexes)
        {
            if (method == null)
                return null;

            var configSetupInfos = method.PossibleConfigSetups;

            // search in possibleConfigSetups
            if (configSetupInfos != null && configSetupInfos.Count > 0)
            {
                // Candidates are tried in list order, and the first full match wins.
                foreach (var configSetupInfo in configSetupInfos)
                {
                    bool result = true;
                    // phase follows the tuple position. The k-th tuple is compared with entry k -
                    // 1 of the candidate's channel list for each of its two types.
                    int phase = 1;
                    foreach (var item in channelIndexes)
                    {
                        int recIndex = item.Item1;
                        int recInnerIndex = item.Item2;
                        PWChannelType recType = item.Item3;
                        int rec2Index = item.Item4;
                        int rec2InnerIndex = item.Item5;
                        PWChannelType rec2Type = item.Item6;

                        // Both references are resolved against the hardware before the comparison.
                        // A reference that cannot be resolved yields null, and null matches only a
                        // null entry.
                        IPWChannel channel1 = GetChannel(powerWizardSetup, recIndex, recInnerIndex, recType);
                        IPWChannel channel2 = GetChannel(powerWizardSetup, rec2Index, rec2InnerIndex, rec2Type);


                        // A candidate fails if it has fewer channels of this type than the current
                        // phase, or a different channel in that slot. The comparison is by
                        // reference, and channels beyond the last tuple are not checked. For
                        // example, with Basic_eMachine's three-phase table, a candidate needs
                        // current and voltage lists whose first three entries are recorder 0
                        // channels 0, 1 and 2.
                        var chanels = configSetupInfo.GetChannels(recType);
                        if (chanels.Count < phase || chanels[phase-1] != channel1)
                        {
                            result = false;
                            break;
                        }

                        var chanels2 = configSetupInfo.GetChannels(rec2Type);
                        if (chanels2.Count < phase || chanels2[phase-1] != channel2)
                        {
                            result = false;
                            break;
                        }

                        phase++;
                    }

                    // On a match the method builds its config setup from this candidate, and the
                    // fallback below is skipped, including InitializeHarmonicChannels.
                    if (result)
                    {
                        if(method != null)
                            method.CreateConfigSetup(configSetupInfo);
                        return configSetupInfo;
                    }
                }
            }

            // create default configSetup
            IPWConfigSetupInfo info = method?.ConfigSetup?.ConfigSetupInfo;
            // In the fallback, info is the method's current config setup info, or null when there
            // is none. If it is null, every AssignChannel call below returns false and nothing is
            // written, though InitializeHarmonicChannels still runs.
            if (channelIndexes != null)
            {
                int phase = 1;
                foreach (var item in channelIndexes)
                {
                    int recIndex = item.Item1;
                    int recInnerIndex = item.Item2;
                    PWChannelType recType = item.Item3;
                    int rec2Index = item.Item4;
                    int rec2InnerIndex = item.Item5;
                    PWChannelType rec2Type = item.Item6;
                    // Both channels of a tuple go into the same 1-based phase slot, each under its
                    // own type.
                    AssignChannel(powerWizardSetup, info, recIndex, recInnerIndex, recType, phase);
                    AssignChannel(powerWizardSetup, info, rec2Index, rec2InnerIndex, rec2Type, phase);
                    phase++;
                }
            }
            if(method != null)
                method.InitializeHarmonicChannels();

            return info;
        }

        /// <summary>
        /// Routes one channel reference to the assign method for its type. None and any other type
        /// return false without writing anything.
        /// </summary>
        private static bool AssignChannel(IPWSetup powerWizardSetup, IPWConfigSetupInfo setupInfo, int recorderIndex, int channelIndex, PWChannelType channelType, int phase)
        {
            switch (channelType)
            {
                case PWChannelType.None:
                    break;
                case PWChannelType.Current:
                    return AssignCurrentChannel(powerWizardSetup, setupInfo, recorderIndex, channelIndex, phase);
                case PWChannelType.Voltage:
                    return AssignVoltageChannel(powerWizardSetup, setupInfo, recorderIndex, channelIndex, phase);
                case PWChannelType.DigitalSpeed:
                    return AssignDigitalSpeedChannel(powerWizardSetup, setupInfo, recorderIndex, channelIndex, phase);
                case PWChannelType.DigitalTorque:
                    return AssignDigitalTorqueChannel(powerWizardSetup, setupInfo, recorderIndex, channelIndex, phase);
                case PWChannelType.AnalogTorque:
                    return AssignAnalogTorqueChannel(powerWizardSetup, setupInfo, recorderIndex, channelIndex, phase);
                default:
                    break;
            }
            return false;
        }

        /// <summary>
        /// Does the same routing as AssignChannel but returns the resolved channel instead of
        /// writing it. None gives null.
        /// </summary>
        private static IPWChannel GetChannel(IPWSetup powerWizardSetup, int recorderIndex, int channelIndex, PWChannelType channelType)
        {
            switch (channelType)
            {
                case PWChannelType.None:
                    break;
                case PWChannelType.Current:
                    return GetCurrentChannel(powerWizardSetup, recorderIndex, channelIndex);
                case PWChannelType.Voltage:
                    return GetVoltageChannel(powerWizardSetup, recorderIndex, channelIndex);
                case PWChannelType.DigitalSpeed:
                    return GetDigitalSpeedChannel(powerWizardSetup, recorderIndex, channelIndex);
                case PWChannelType.DigitalTorque:
                    return GetDigitalTorqueChannel(powerWizardSetup, recorderIndex, channelIndex);
                case PWChannelType.AnalogTorque:
                    return GetAnalogTorqueChannel(powerWizardSetup, recorderIndex, channelIndex);
                default:
                    break;
            }
            return null;
        }

        /// <summary>
        /// Writes the current channel for recorderIndex and channelIndex into the given phase slot
        /// of info. It returns false without writing when info is null or the channel cannot be
        /// resolved. The voltage, speed and torque methods below repeat these steps with their own
        /// channel type.
        /// </summary>
        private static bool AssignCurrentChannel(IPWSetup powerWizardSetup, IPWConfigSetupInfo info, int recorderIndex, int channelIndex, int phase)
        {
            if (info == null)
                return false;

            IPWCurrentChannel channel = GetCurrentChannel(powerWizardSetup, recorderIndex, channelIndex);
            if (channel == null)
                return false;

            info.SetChannel(channel, phase);
            return true;
        }

        private static IPWCurrentChannel GetCurrentChannel(IPWSetup powerWizardSetup, int recorderIndex, int channelIndex)
        {
            return GetChannel<IPWCurrentChannel>(powerWizardSetup, recorderIndex, channelIndex);
        }

        private static bool AssignVoltageChannel(IPWSetup powerWizardSetup, IPWConfigSetupInfo info, int recorderIndex, int channelIndex, int phase)
        {
            if (info == null)
                return false;

            IPWVoltageChannel channel = GetVoltageChannel(powerWizardSetup, recorderIndex, channelIndex);
            if (channel == null)
                return false;

            info.SetChannel(channel, phase);
            return true;
        }

        /// <summary>
        /// Voltage lookups differ from the other types only inside GetChannel&lt;T&gt;, where the
        /// index may be shifted according to the recorder's part number.
        /// </summary>
        private static IPWVoltageChannel GetVoltageChannel(IPWSetup powerWizardSetup, int recorderIndex, int channelIndex)
        {
            return GetChannel<IPWVoltageChannel>(powerWizardSetup, recorderIndex, channelIndex);
        }

        private static bool AssignDigitalSpeedChannel(IPWSetup powerWizardSetup, IPWConfigSetupInfo info, int recorderIndex, int channelIndex, int phase)
        {
            if (info == null)
                return false;

            IPWDigitalSpeedChannel channel = GetDigitalSpeedChannel(powerWizardSetup, recorderIndex, channelIndex);
            if (channel == null)
                return false;

            info.SetChannel(channel, phase);
            return true;
        }

        private static IPWDigitalSpeedChannel GetDigitalSpeedChannel(IPWSetup powerWizardSetup, int recorderIndex, int channelIndex)
        {
            return GetChannel<IPWDigitalSpeedChannel>(powerWizardSetup, recorderIndex, channelIndex);
        }

        private static bool AssignDigitalTorqueChannel(IPWSetup powerWizardSetup, IPWConfigSetupInfo info, int recorderIndex, int channelIndex, int phase)
        {
            if (info == null)
                return false;

            IPWDigitalTorqueChannel channel = GetDigitalTorqueChannel(powerWizardSetup, recorderIndex, channelIndex);
            if (channel == null)
                return false;

            info.SetChannel(channel, phase);
            return true;
        }

        private static IPWDigitalTorqueChannel GetDigitalTorqueChannel(IPWSetup powerWizardSetup, int recorderIndex, int channelIndex)
        {
            return GetChannel<IPWDigitalTorqueChannel>(powerWizardSetup, recorderIndex, channelIndex);
        }

        private static bool AssignAnalogTorqueChannel(IPWSetup powerWizardSetup, IPWConfigSetupInfo info, int recorderIndex, int channelIndex, int phase)
        {
            if (info == null)
                return false;

            IPWAnalogTorqueChannel channel = GetAnalogTorqueChannel(powerWizardSetup, recorderIndex, channelIndex);
            if (channel == null)
                return false;

            info.SetChannel(channel, phase);
            return true;
        }

        private static IPWAnalogTorqueChannel GetAnalogTorqueChannel(IPWSetup powerWizardSetup, int recorderIndex, int channelIndex)
        {
            return GetChannel<IPWAnalogTorqueChannel>(powerWizardSetup, recorderIndex, channelIndex);
        }

        /// <summary>
        /// Resolves a recorder index and a per-type channel index to a hardware channel.
        /// recorderIndex selects an entry from the array of distinct RecorderName values across all
        /// hardware channels. channelIndex then selects among the channels of type T on that
        /// recorder, in the order the hardware manager lists them. An index out of range, or a
        /// missing manager, channel list or recorder, gives default(T), which is null for the
        /// interface types used here.
        /// </summary>
        private static T GetChannel<T>(IPWSetup powerWizardSetup, int recorderIndex, int channelIndex)
        {
            if (powerWizardSetup == null || powerWizardSetup.PowerWizardHardwareManager?.Channels == null)
                return default(T);

            var names = powerWizardSetup.PowerWizardHardwareManager.Channels.Select(c => c.ChannelGroup.RecorderName)?.Distinct()?.ToArray();
            if (names == null || names.Length == 0)
                return default(T);

            if (recorderIndex > (names.Length - 1))
                return default(T);

            string reqRecorder = names[recorderIndex];

            // Only channels of type T are counted, so voltage index 0 and current index 0 on the
            // same recorder can refer to different physical channels.
            var channels = powerWizardSetup.PowerWizardHardwareManager.Channels.Where(c => c is T && c.ChannelGroup.RecorderName == reqRecorder).ToArray();
            if (channels == null || channels.Length == 0)
                return default(T);

            // The recorder is taken from the first matching channel. All channels in this array
            // share the same recorder name, so they are treated as belonging to one recorder.
            // A group that is not the engine's recorder itself names it on the channel's mainframe.
            CtrlRecorder rec = channels[0].ChannelGroup as CtrlRecorder
                ?? Perception.EngineCommon.EngineHelper.Engine?.MainFrames?.FirstOrDefault(m => m.Name == channels[0].MainframeName)?.Recorders?.FirstOrDefault(r => r.Name == reqRecorder);
            // Without a recorder object the part number cannot be read, so no channel is returned,
            // even for channel types that do not depend on the part number.
            if (rec == null)
                return default(T);

            // For voltage channels on recorders whose part number is not one of the three listed,
            // the index is moved into the second half of the voltage channels found. With 8
            // voltage channels, index 1 becomes 1 + 8 / 2 = 5; with 7, integer division gives 1 +
            // 3 = 4. Other channel types, and the listed part numbers, keep the index as given.
            CtrlRecorderPartNumberType partType = rec.RecorderPartNumberEnum;
            if (typeof(T) == typeof(IPWVoltageChannel) && partType != CtrlRecorderPartNumberType.Part_V1_I1_H1 && partType != CtrlRecorderPartNumberType.Part_V1_I1_H1_R2 && partType != CtrlRecorderPartNumberType.Part_3_Phase_V1_I1_H1)
            {
                channelIndex += channels.Length / 2;
            }

            // The bounds check comes after the shift, so a shifted index past the end returns
            // default(T).
            if (channelIndex > (channels.Length - 1))
                return default(T);

            if (channels[channelIndex] is T)
                return (T)channels[channelIndex];
            return default(T);
        }
    }
}
