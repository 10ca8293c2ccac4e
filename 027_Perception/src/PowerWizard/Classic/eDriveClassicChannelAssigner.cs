/*
 * Maps an eDrive test setup onto recorder hardware channels. Assign reads the selected eDriveMode
 * and, for each section that mode uses (power output, inverter output, mechanical, inverter input,
 * power input), takes the first block's measurement method. It passes that method to an
 * AssignChannels overload together with the matching setup section, transducer names and one or
 * more recorder letters. Each overload switches on the section's block type and finds hardware
 * channels by identifier suffix through GetChannel. It writes sensor names and inversion flags
 * onto those channels with the Assign*Channel helpers, binds each channel to a phase slot in the
 * measurement's config info, and then copies spans and filter settings into the electrical or
 * mechanical config. A channel that cannot be found, or that has the wrong kind, is skipped
 * without an error, and Assign still returns true.
 */
using System;
using System.Collections.Generic;

using Perception.PowerWizard.Interfaces;
using Perception.Sheets.eDrive;
using Perception.Core.Diagnostics;

namespace Perception.PowerWizard.Classic
{
    /// <summary>
    /// Holds only what the constructor was given, and each Assign call rewrites channel sensors,
    /// phase bindings, spans and filters for the current mode. Calling Assign twice with unchanged
    /// inputs therefore repeats the same writes instead of adding to them.
    /// </summary>
    internal class eDriveClassicChannelAssigner
    {
        /// <summary>
        /// Gives GetChannel the hardware manager whose channel list is searched again on every
        /// lookup.
        /// </summary>
        private IPWSetup _powerWizardSetup;
        /// <summary>
        /// Supplies the mode, the block type of each section, the transducer names, the spans and
        /// the filter settings that Assign and the overloads read at call time.
        /// </summary>
        private eDriveSetup _eDriveSetup;
        /// <summary>
        /// Blocks for each section. Assign reads only element 0 of these lists, except in the two
        /// dual-inverter modes that also read power output element 1.
        /// GetMechanicalMeasurementMethods walks the whole mechanical list. An empty list makes its
        /// section be skipped.
        /// </summary>
        private List<IPWBlock> _powerout_blocks, _inverterout_blocks, _mechanical_blocks, _inverterinput_blocks, _powerinput_blocks;
        /// <summary>
        /// The five lists concatenated in the order power output, inverter output, mechanical,
        /// inverter input, power input, built once when the object is created.
        /// </summary>
        private List<IPWBlock> _all_blocks;

        /// <summary>
        /// Keeps references to the caller's lists, so changes made to them later are seen when
        /// Assign runs. A null list makes the AddRange calls below throw ArgumentNullException,
        /// because AddRange rejects a null collection.
        /// </summary>
        public eDriveClassicChannelAssigner(IPWSetup powerWizardSetup, eDriveSetup eDriveSetup, List<IPWBlock> powerout_blocks, List<IPWBlock> inverterout_blocks, List<IPWBlock> mechanical_blocks, List<IPWBlock> inverterinput_blocks, List<IPWBlock> powerinput_blocks)
        {
            _powerWizardSetup = powerWizardSetup;
            _eDriveSetup = eDriveSetup;
            _powerout_blocks = powerout_blocks;
            _inverterout_blocks = inverterout_blocks;
            _mechanical_blocks = mechanical_blocks;
            _inverterinput_blocks = inverterinput_blocks;
            _powerinput_blocks = powerinput_blocks;
            // Filled only here; adding a block to one of the source lists afterwards does not
            // change this combined list.
            _all_blocks = new List<IPWBlock>();
            _all_blocks.AddRange(_powerout_blocks);
            _all_blocks.AddRange(_inverterout_blocks);
            _all_blocks.AddRange(_mechanical_blocks);
            _all_blocks.AddRange(_inverterinput_blocks);
            _all_blocks.AddRange(_powerinput_blocks);
        }

        /// <summary>
        /// Collects the measurement methods found on the first two inputs and the first two outputs
        /// of every mechanical block. Blocks are taken in list order, and within a block the order
        /// is input 0, input 1, output 0, output 1. Null methods are dropped and nothing is
        /// deduplicated, so a method reached through two ports appears twice. Example: a single
        /// block whose input 0 carries M1 and whose output 0 carries M2 yields [M1, M2], and Assign
        /// then treats M2 as the second mechanical element.
        /// </summary>
        private List<IPWMeasurementMethod> GetMechanicalMeasurementMethods()
        {
            List<IPWMeasurementMethod> measurementMethods = new List<IPWMeasurementMethod>();
            foreach (IPWBlock block in _mechanical_blocks)
            {
                // The count checks only guard the indexers, so a block with fewer ports
                // contributes fewer entries. MeasurementPoint itself is dereferenced without a
                // null check, so a port with no measurement point throws.
                if(block.Inputs.Count > 0 && block.Inputs[0].MeasurementPoint.MeasurementMethod != null)
                    measurementMethods.Add(block.Inputs[0].MeasurementPoint.MeasurementMethod);

                if (block.Inputs.Count > 1 && block.Inputs[1].MeasurementPoint.MeasurementMethod != null)
                    measurementMethods.Add(block.Inputs[1].MeasurementPoint.MeasurementMethod);

                if (block.Outputs.Count > 0 && block.Outputs[0].MeasurementPoint.MeasurementMethod != null)
                    measurementMethods.Add(block.Outputs[0].MeasurementPoint.MeasurementMethod);

                if (block.Outputs.Count > 1 && block.Outputs[1].MeasurementPoint.MeasurementMethod != null)
                    measurementMethods.Add(block.Outputs[1].MeasurementPoint.MeasurementMethod);
            }
            // An empty list is returned when there are no mechanical blocks or none of them
            // carries a method. Every mode then skips its mechanical assignments.
            return measurementMethods;
        }

        /// <summary>
        /// Dispatches on eDriveMode and, for each section that mode uses, wires the first block's
        /// measurement to a fixed recorder letter. Within a case the sections are handled in a set
        /// order, but each writes only to its own measurement config and to the channels it looks
        /// up. A mode that is not listed in the switch assigns nothing. Every path that reaches the
        /// end returns true; helpers that fail to find a channel do not change that result.
        /// </summary>
        internal bool Assign()
        {

            // Read once, so the mode cannot change partway through one Assign call.
            eDriveMode eDriveMode = _eDriveSetup.eDriveMode;

            switch (eDriveMode)
            {
                // One recorder only: the power output is the single section. For a three-phase
                // power type, phases 1 to 3 land on current channels A1 to A3 and voltage channels
                // A4 to A6.
                case eDriveMode.SingleBoard_Mains:
                    {
                        // Both checks are needed because the call below indexes block 0 and then
                        // its output 0. Without either guard an empty list would throw
                        // ArgumentOutOfRangeException.
                        if (_powerout_blocks.Count > 0 && _powerout_blocks[0].Outputs.Count > 0)
                        {
                            // Each pair is (current channel index, voltage channel index) for one
                            // phase. The power overload reads Item1 for current and Item2 for
                            // voltage, so (1,4) puts phase 1 current on channel 1 and phase 1
                            // voltage on channel 4.
                            Tuple <int,int>[] channels = new Tuple<int, int>[]
                            {
                                new Tuple<int, int>(1,4),
                                new Tuple<int, int>(2,5),
                                new Tuple<int, int>(3,6),
                            };

                            // The measurement method passed here may be null; the overload then
                            // returns before touching any channel or config.
                            AssignChannels(
                                    _eDriveSetup,
                                    _powerout_blocks[0].Outputs[0].MeasurementPoint.MeasurementMethod,
                                    _eDriveSetup.PowerOutput_Setup,
                                    channels,
                                new string[]
                                {
                                    _eDriveSetup.PowerOutput_Setup.Transducer_Current_1,
                                    _eDriveSetup.PowerOutput_Setup.Transducer_Current_2,
                                    _eDriveSetup.PowerOutput_Setup.Transducer_Current_3
                                },
                                new string[]
                                {
                                    _eDriveSetup.PowerOutput_Setup.Transducer_Voltage_1,
                                    _eDriveSetup.PowerOutput_Setup.Transducer_Voltage_2,
                                    _eDriveSetup.PowerOutput_Setup.Transducer_Voltage_3
                                },
                                "A");

                        }
                    }
                    break;
                // Inverter output goes to recorder A on the fixed channels 1 to 6. Mechanical
                // element 0 then takes digital torque on A8 and speed on A9, or analog torque on
                // B2, always with sensor A's names, flags and spans.
                case eDriveMode.SingleBoard_eMachine:
                    {
                        // Inverter Output D1-9 ABC-123456
                        if (_inverterout_blocks.Count > 0 && _inverterout_blocks[0].Outputs.Count > 0)
                        {
                            // The inverter overload takes no channel table; it always uses 1 to 3
                            // for current and 4 to 6 for voltage on the given recorder.
                            AssignChannels(
                                                _eDriveSetup,
                                                _inverterout_blocks[0].Outputs[0].MeasurementPoint.MeasurementMethod,
                                                _eDriveSetup.InverterOutput_Setup,
                                                new string[]
                                                {
                                                        _eDriveSetup.InverterOutput_Setup.Transducer_Current_1,
                                                        _eDriveSetup.InverterOutput_Setup.Transducer_Current_2,
                                                        _eDriveSetup.InverterOutput_Setup.Transducer_Current_3
                                                },
                                                new string[]
                                                {
                                                        _eDriveSetup.InverterOutput_Setup.Transducer_Voltage_1,
                                                        _eDriveSetup.InverterOutput_Setup.Transducer_Voltage_2,
                                                        _eDriveSetup.InverterOutput_Setup.Transducer_Voltage_3
                                                },
                                                "A");
                        }

                        // Fetched after the inverter section, but the list depends only on the
                        // mechanical blocks, so moving this call earlier would give the same
                        // result.
                        List<IPWMeasurementMethod> measurementPoints = GetMechanicalMeasurementMethods();

                        // Mechanical A + B
                        if (measurementPoints.Count > 0)
                        {
                            // recorder2 "B" is read only when the torque sensor is flagged as
                            // analog; a digital torque sensor keeps everything on recorder A.
                            AssignChannels(
                                    measurementPoints[0],
                                    _eDriveSetup.Mechanical_Setup,
                                    "A",
                                    "B",
                                    false);
                        }
                    }
                    break;
                // Two recorders: power output on B and inverter output on A. The first mechanical
                // element uses A with analog torque on B. The second uses sensor B's settings,
                // puts its digital torque and speed on B8 and B9, and puts analog torque on B3,
                // because the sensor B flag shifts the analog index by one.
                case eDriveMode.DriveLine_2Recorders:
                    {
                        // Power Output
                        if (_powerout_blocks.Count > 0 && _powerout_blocks[0].Outputs.Count > 0)
                        {

                            Tuple<int, int>[] channels = new Tuple<int, int>[]
                            {
                                new Tuple<int, int>(1,4),
                                new Tuple<int, int>(2,5),
                                new Tuple<int, int>(3,6),
                            };


                            // For a three-phase power type this fills B1 to B3 with current and B4
                            // to B6 with voltage, which keeps it apart from the inverter's
                            // channels on A.
                            AssignChannels(
                                                _eDriveSetup,
                                                _powerout_blocks[0].Outputs[0].MeasurementPoint.MeasurementMethod,
                                                _eDriveSetup.PowerOutput_Setup,
                                                channels,
                                                new string[]
                                                {
                                                        _eDriveSetup.PowerOutput_Setup.Transducer_Current_1,
                                                        _eDriveSetup.PowerOutput_Setup.Transducer_Current_2,
                                                        _eDriveSetup.PowerOutput_Setup.Transducer_Current_3
                                                },
                                                new string[]
                                                {
                                                        _eDriveSetup.PowerOutput_Setup.Transducer_Voltage_1,
                                                        _eDriveSetup.PowerOutput_Setup.Transducer_Voltage_2,
                                                        _eDriveSetup.PowerOutput_Setup.Transducer_Voltage_3
                                                },
                                                "B");
                        }

                        // Inverter Output
                        if (_inverterout_blocks.Count > 0 && _inverterout_blocks[0].Outputs.Count > 0)
                        {
                            // Identical to the inverter call in SingleBoard_eMachine, so the
                            // inverter output keeps channels A1 to A6 in both modes.
                            AssignChannels(
                                                _eDriveSetup,
                                                _inverterout_blocks[0].Outputs[0].MeasurementPoint.MeasurementMethod,
                                                _eDriveSetup.InverterOutput_Setup,
                                                new string[]
                                                {
                                                        _eDriveSetup.InverterOutput_Setup.Transducer_Current_1,
                                                        _eDriveSetup.InverterOutput_Setup.Transducer_Current_2,
                                                        _eDriveSetup.InverterOutput_Setup.Transducer_Current_3
                                                },
                                                new string[]
                                                {
                                                        _eDriveSetup.InverterOutput_Setup.Transducer_Voltage_1,
                                                        _eDriveSetup.InverterOutput_Setup.Transducer_Voltage_2,
                                                        _eDriveSetup.InverterOutput_Setup.Transducer_Voltage_3
                                                },
                                                "A");
                        }

                        // Computed once and indexed twice below, so both mechanical elements come
                        // from a single walk of the mechanical blocks.
                        List<IPWMeasurementMethod> measurementPoints = GetMechanicalMeasurementMethods();
    
                        // Mechanical A + B
                        if (measurementPoints.Count > 0)
                        {
                            AssignChannels(
                                    measurementPoints[0],
                                    _eDriveSetup.Mechanical_Setup,
                                    "A",
                                    "B",
                                    false);
                        }

                        // Reached only when two or more methods were found. Those two may come
                        // from the same block, as the GetMechanicalMeasurementMethods example
                        // shows.
                        if (measurementPoints.Count > 1)
                        {
                            // Second Mechanical Element
                            AssignChannels(
                                    measurementPoints[1],
                                    _eDriveSetup.Mechanical_Setup,
                                    "B",
                                    "B",
                                    true);
                        }
                    }
                    break;
                // Three recorders: power on B and inverter on A, as in DriveLine_2Recorders.
                // Analog torque for both mechanical elements goes to recorder C, on channel 2 for
                // the first element and channel 3 for the second.
                case eDriveMode.DriveLine_3Recorders:
                    {
                        // Power Output D1-12 ABC-123456
                        if (_powerout_blocks.Count > 0 && _powerout_blocks[0].Outputs.Count > 0)
                        {
                            Tuple<int, int>[] channels = new Tuple<int, int>[]
                            {
                                new Tuple<int, int>(1,4),
                                new Tuple<int, int>(2,5),
                                new Tuple<int, int>(3,6),
                            };


                            // Same power output placement as DriveLine_2Recorders; only the
                            // mechanical analog recorder differs between these two modes.
                            AssignChannels(
                                                _eDriveSetup,
                                                _powerout_blocks[0].Outputs[0].MeasurementPoint.MeasurementMethod,
                                                _eDriveSetup.PowerOutput_Setup,
                                                channels,
                                                new string[]
                                                {
                                                        _eDriveSetup.PowerOutput_Setup.Transducer_Current_1,
                                                        _eDriveSetup.PowerOutput_Setup.Transducer_Current_2,
                                                        _eDriveSetup.PowerOutput_Setup.Transducer_Current_3
                                                },
                                                new string[]
                                                {
                                                        _eDriveSetup.PowerOutput_Setup.Transducer_Voltage_1,
                                                        _eDriveSetup.PowerOutput_Setup.Transducer_Voltage_2,
                                                        _eDriveSetup.PowerOutput_Setup.Transducer_Voltage_3
                                                },
                                                "B");
                        }

                        // Inverter Output D1-9 ABC-123456
                        if (_inverterout_blocks.Count > 0 && _inverterout_blocks[0].Outputs.Count > 0)
                        {
                            AssignChannels(
                                                _eDriveSetup,
                                                _inverterout_blocks[0].Outputs[0].MeasurementPoint.MeasurementMethod,
                                                _eDriveSetup.InverterOutput_Setup,
                                                new string[]
                                                {
                                                        _eDriveSetup.InverterOutput_Setup.Transducer_Current_1,
                                                        _eDriveSetup.InverterOutput_Setup.Transducer_Current_2,
                                                        _eDriveSetup.InverterOutput_Setup.Transducer_Current_3
                                                },
                                                new string[]
                                                {
                                                        _eDriveSetup.InverterOutput_Setup.Transducer_Voltage_1,
                                                        _eDriveSetup.InverterOutput_Setup.Transducer_Voltage_2,
                                                        _eDriveSetup.InverterOutput_Setup.Transducer_Voltage_3
                                                },
                                                "A");
                        }

                        List<IPWMeasurementMethod> measurementPoints = GetMechanicalMeasurementMethods();

                        // Mechanical A + B
                        if (measurementPoints.Count > 0)
                        {
                            // Digital torque and speed for element 0 stay on A8 and A9; only an
                            // analog torque sensor uses C2.
                            AssignChannels(
                                    measurementPoints[0],
                                    _eDriveSetup.Mechanical_Setup,
                                    "A",
                                    "C",
                                    false);
                        }

                        // The second element's digital channels use recorder B, while its analog
                        // torque is shifted to C3 because use_sensor_B is true.
                        if (measurementPoints.Count > 1)
                        {
                            // Second Mechanical Element
                            AssignChannels(
                                    measurementPoints[1],
                                    _eDriveSetup.Mechanical_Setup,
                                    "B",
                                    "C",
                                    true);
                        }
                    }
                    break;
                // Power output gets a single (1,4) pair. The power overload's single-phase/DC
                // branch reads only this first pair, while its three-phase branch asserts that
                // three pairs are present. Inverter input goes to recorder C. Power input goes to
                // recorder B with the pair (3,6), after power output has already taken B1 and B4.
                case eDriveMode.MotorGenerator_3Recorders:
                    {
                        // Power Output D1-9 ABC-123456
                        if (_powerout_blocks.Count > 0 && _powerout_blocks[0].Outputs.Count > 0)
                        {
                            // One pair: phase 1 current on channel 1 and phase 1 voltage on
                            // channel 4 of recorder B.
                            Tuple<int, int>[] channels = new Tuple<int, int>[]
                            {
                                new Tuple<int, int>(1,4),
                            };


                            // The three transducer names are still passed, but the single-phase/DC
                            // branch reads only the first current name and the first voltage name.
                            AssignChannels(
                                                _eDriveSetup,
                                                _powerout_blocks[0].Outputs[0].MeasurementPoint.MeasurementMethod,
                                                _eDriveSetup.PowerOutput_Setup,
                                                channels,
                                                new string[]
                                                {
                                                        _eDriveSetup.PowerOutput_Setup.Transducer_Current_1,
                                                        _eDriveSetup.PowerOutput_Setup.Transducer_Current_2,
                                                        _eDriveSetup.PowerOutput_Setup.Transducer_Current_3
                                                },
                                                new string[]
                                                {
                                                        _eDriveSetup.PowerOutput_Setup.Transducer_Voltage_1,
                                                        _eDriveSetup.PowerOutput_Setup.Transducer_Voltage_2,
                                                        _eDriveSetup.PowerOutput_Setup.Transducer_Voltage_3
                                                },
                                                "B");
                        }

                        // Inverter Output D1-9 ABC-123456
                        if (_inverterout_blocks.Count > 0 && _inverterout_blocks[0].Outputs.Count > 0)
                        {
                            AssignChannels(
                                                _eDriveSetup,
                                                _inverterout_blocks[0].Outputs[0].MeasurementPoint.MeasurementMethod,
                                                _eDriveSetup.InverterOutput_Setup,
                                                new string[]
                                                {
                                                        _eDriveSetup.InverterOutput_Setup.Transducer_Current_1,
                                                        _eDriveSetup.InverterOutput_Setup.Transducer_Current_2,
                                                        _eDriveSetup.InverterOutput_Setup.Transducer_Current_3
                                                },
                                                new string[]
                                                {
                                                        _eDriveSetup.InverterOutput_Setup.Transducer_Voltage_1,
                                                        _eDriveSetup.InverterOutput_Setup.Transducer_Voltage_2,
                                                        _eDriveSetup.InverterOutput_Setup.Transducer_Voltage_3
                                                },
                                                "A");
                        }

                        // The mechanical elements here pass an empty recorder2, so only the
                        // digital torque and speed lookups on A and B use a recorder letter.
                        List<IPWMeasurementMethod> measurementPoints = GetMechanicalMeasurementMethods();

                        // Mechanical A + B
                        if (measurementPoints.Count > 0)
                        {
                            AssignChannels(
                                    measurementPoints[0],
                                    _eDriveSetup.Mechanical_Setup,
                                    "A",
                                    "",
                                    false);
                        }

                        // The second element reads sensor B's names, flags and spans, and places
                        // its digital torque and speed on B8 and B9.
                        if (measurementPoints.Count > 1)
                        {
                            // Second Mechanical Element
                            AssignChannels(
                                    measurementPoints[1],
                                    _eDriveSetup.Mechanical_Setup,
                                    "B",
                                    "",
                                    true);
                        }



                        // Inverter Input D1-15 ABC-123456
                        if (_inverterinput_blocks.Count > 0 && _inverterinput_blocks[0].Inputs.Count > 0)
                        {
                            // Inverter input goes through the inverter overload, whose channel
                            // numbers are fixed at 1 to 6. Only the recorder letter C separates it
                            // from the inverter output on A.
                            AssignChannels(
                                _eDriveSetup,
                                _inverterinput_blocks[0].Inputs[0].MeasurementPoint.MeasurementMethod,
                                _eDriveSetup.InverterInput_Setup,
                                new string[]
                                {
                                    _eDriveSetup.InverterInput_Setup.Transducer_Current_1,
                                    _eDriveSetup.InverterInput_Setup.Transducer_Current_2,
                                    _eDriveSetup.InverterInput_Setup.Transducer_Current_3
                                },
                                new string[]
                                {
                                    _eDriveSetup.InverterInput_Setup.Transducer_Voltage_1,
                                    _eDriveSetup.InverterInput_Setup.Transducer_Voltage_2,
                                    _eDriveSetup.InverterInput_Setup.Transducer_Voltage_3
                                },
                                "C");
                        }


                        // Power Input Block D1-18 ABC-456
                        if (_powerinput_blocks.Count > 0 && _powerinput_blocks[0].Inputs.Count > 0)
                        {

                            // With a single-phase/DC power input type, pair (3,6) puts phase 1
                            // current on B3 and voltage on B6. This leaves B1 and B4 to the power
                            // output assigned above.
                            Tuple<int, int>[] channels = new Tuple<int, int>[]
                            {
                                new Tuple<int, int>(3,6),
                            };

                            // Uses the PowerInput_Setup type, spans and filters rather than the
                            // power output's, so the two sections on recorder B can be configured
                            // differently.
                            AssignChannels(
                                                _eDriveSetup,
                                                _powerinput_blocks[0].Inputs[0].MeasurementPoint.MeasurementMethod,
                                                _eDriveSetup.PowerInput_Setup,
                                                channels,
                                                new string[]
                                                {
                                                        _eDriveSetup.PowerInput_Setup.Transducer_Current_1,
                                                        _eDriveSetup.PowerInput_Setup.Transducer_Current_2,
                                                        _eDriveSetup.PowerInput_Setup.Transducer_Current_3
                                                },
                                                new string[]
                                                {
                                                        _eDriveSetup.PowerInput_Setup.Transducer_Voltage_1,
                                                        _eDriveSetup.PowerInput_Setup.Transducer_Voltage_2,
                                                        _eDriveSetup.PowerInput_Setup.Transducer_Voltage_3
                                                },
                                                "B");
                        }
                    }
                    break;
                // Dual inverter with two power output blocks on recorder C. Block 0 takes pair
                // (1,4) with transducer names 1 to 3, and block 1 takes pair (2,5) with names 4 to
                // 6. No power output is assigned unless the list holds at least two blocks, even
                // when block 0 alone has an output.
                case eDriveMode.DriveLine_DualInverter_3Recorders:
                    {
                        // Power Output D1-9 ABC-123456
                        if (_powerout_blocks.Count > 1)
                        {
                            // Each block is checked on its own, so a block 1 without outputs still
                            // lets block 0 be assigned.
                            if (_powerout_blocks[0].Outputs.Count > 0)
                            {
                                Tuple<int, int>[] channels = new Tuple<int, int>[]
                                {
                                new Tuple<int, int>(1,4),
                                };


                                // With a single-phase/DC type, block 0's phase 1 lands on C1 for
                                // current and C4 for voltage.
                                AssignChannels(
                                                    _eDriveSetup,
                                                    _powerout_blocks[0].Outputs[0].MeasurementPoint.MeasurementMethod,
                                                    _eDriveSetup.PowerOutput_Setup,
                                                    channels,
                                                    new string[]
                                                    {
                                                        _eDriveSetup.PowerOutput_Setup.Transducer_Current_1,
                                                        _eDriveSetup.PowerOutput_Setup.Transducer_Current_2,
                                                        _eDriveSetup.PowerOutput_Setup.Transducer_Current_3
                                                    },
                                                    new string[]
                                                    {
                                                        _eDriveSetup.PowerOutput_Setup.Transducer_Voltage_1,
                                                        _eDriveSetup.PowerOutput_Setup.Transducer_Voltage_2,
                                                        _eDriveSetup.PowerOutput_Setup.Transducer_Voltage_3
                                                    },
                                                    "C");
                            }

                            // Block 1 passes the fourth to sixth transducer names, so with a
                            // single-phase type its only phase gets Transducer_Current_4 and
                            // Transducer_Voltage_4, on channels C2 and C5.
                            if (_powerout_blocks[1].Outputs.Count > 0)
                            {
                                Tuple<int, int>[] channels = new Tuple<int, int>[]
                                {
                                new Tuple<int, int>(2,5),
                                };


                                // Both blocks share PowerOutput_Setup, so they have the same block
                                // type, spans and filter settings.
                                AssignChannels(
                                                    _eDriveSetup,
                                                    _powerout_blocks[1].Outputs[0].MeasurementPoint.MeasurementMethod,
                                                    _eDriveSetup.PowerOutput_Setup,
                                                    channels,
                                                    new string[]
                                                    {
                                                        _eDriveSetup.PowerOutput_Setup.Transducer_Current_4,
                                                        _eDriveSetup.PowerOutput_Setup.Transducer_Current_5,
                                                        _eDriveSetup.PowerOutput_Setup.Transducer_Current_6
                                                    },
                                                    new string[]
                                                    {
                                                        _eDriveSetup.PowerOutput_Setup.Transducer_Voltage_4,
                                                        _eDriveSetup.PowerOutput_Setup.Transducer_Voltage_5,
                                                        _eDriveSetup.PowerOutput_Setup.Transducer_Voltage_6
                                                    },
                                                    "C");
                            }
                        }



                        // Inverter Output D1-9 ABC-123456
                        if (_inverterout_blocks.Count > 0)
                        {
                            // Both inverter outputs come from block 0. Output 0 goes to recorder A
                            // with names 1 to 3, and output 1 goes to recorder B with names 4 to
                            // 6. Each uses the fixed channels 1 to 6 of its recorder and the same
                            // InverterOutput_Setup type, spans and filters.
                            if (_inverterout_blocks[0].Outputs.Count > 0)
                            {
                                AssignChannels(
                                                    _eDriveSetup,
                                                    _inverterout_blocks[0].Outputs[0].MeasurementPoint.MeasurementMethod,
                                                    _eDriveSetup.InverterOutput_Setup,
                                                    new string[]
                                                    {
                                                        _eDriveSetup.InverterOutput_Setup.Transducer_Current_1,
                                                        _eDriveSetup.InverterOutput_Setup.Transducer_Current_2,
                                                        _eDriveSetup.InverterOutput_Setup.Transducer_Current_3
                                                    },
                                                    new string[]
                                                    {
                                                        _eDriveSetup.InverterOutput_Setup.Transducer_Voltage_1,
                                                        _eDriveSetup.InverterOutput_Setup.Transducer_Voltage_2,
                                                        _eDriveSetup.InverterOutput_Setup.Transducer_Voltage_3
                                                    },
                                                    "A");
                            }

                            // The inverter's second output is read from block 0's output list, not
                            // from a second inverter block.
                            if (_inverterout_blocks[0].Outputs.Count > 1)
                            {
                                AssignChannels(
                                                    _eDriveSetup,
                                                    _inverterout_blocks[0].Outputs[1].MeasurementPoint.MeasurementMethod,
                                                    _eDriveSetup.InverterOutput_Setup,
                                                    new string[]
                                                    {
                                                        _eDriveSetup.InverterOutput_Setup.Transducer_Current_4,
                                                        _eDriveSetup.InverterOutput_Setup.Transducer_Current_5,
                                                        _eDriveSetup.InverterOutput_Setup.Transducer_Current_6
                                                    },
                                                    new string[]
                                                    {
                                                        _eDriveSetup.InverterOutput_Setup.Transducer_Voltage_4,
                                                        _eDriveSetup.InverterOutput_Setup.Transducer_Voltage_5,
                                                        _eDriveSetup.InverterOutput_Setup.Transducer_Voltage_6
                                                    },
                                                    "B");
                            }
                        }



                        // The mechanical lookups follow the same pattern as the other
                        // dual-inverter modes: element 0 on A, element 1 on B with sensor B
                        // settings.
                        List<IPWMeasurementMethod> measurementPoints = GetMechanicalMeasurementMethods();

                        // Mechanical A + B
                        if (measurementPoints.Count > 0)
                        {
                            AssignChannels(
                                    measurementPoints[0],
                                    _eDriveSetup.Mechanical_Setup,
                                    "A",
                                    "",
                                    false);
                        }

                        // With an empty recorder2 for element 0 and "B" for element 1, analog
                        // torque for the second element is looked up at B3.
                        if (measurementPoints.Count > 1)
                        {
                            // Second Mechanical Element
                            AssignChannels(
                                    measurementPoints[1],
                                    _eDriveSetup.Mechanical_Setup,
                                    "B",
                                    "B",
                                    true);
                        }
                    }
                    break;
                // Same as DriveLine_DualInverter_3Recorders except that a single power output
                // block with three pairs feeds recorder C, so no second power block is read.
                case eDriveMode.DriveLine_DualInverter_CommonPower_3Recorders:
                    {

                        // Power Output D1-12 ABC-123456
                        if (_powerout_blocks.Count > 0 && _powerout_blocks[0].Outputs.Count > 0)
                        {
                            Tuple<int, int>[] channels = new Tuple<int, int>[]
                            {
                                new Tuple<int, int>(1,4),
                                new Tuple<int, int>(2,5),
                                new Tuple<int, int>(3,6),
                            };


                            // For a three-phase type this fills C1 to C6. The inverter outputs on
                            // A and B do not overlap with it.
                            AssignChannels(
                                                _eDriveSetup,
                                                _powerout_blocks[0].Outputs[0].MeasurementPoint.MeasurementMethod,
                                                _eDriveSetup.PowerOutput_Setup,
                                                channels,
                                                new string[]
                                                {
                                                        _eDriveSetup.PowerOutput_Setup.Transducer_Current_1,
                                                        _eDriveSetup.PowerOutput_Setup.Transducer_Current_2,
                                                        _eDriveSetup.PowerOutput_Setup.Transducer_Current_3
                                                },
                                                new string[]
                                                {
                                                        _eDriveSetup.PowerOutput_Setup.Transducer_Voltage_1,
                                                        _eDriveSetup.PowerOutput_Setup.Transducer_Voltage_2,
                                                        _eDriveSetup.PowerOutput_Setup.Transducer_Voltage_3
                                                },
                                                "C");
                        }

                        // Inverter Output D1-9 ABC-123456
                        if (_inverterout_blocks.Count > 0)
                        {
                            if (_inverterout_blocks[0].Outputs.Count > 0)
                            {
                                // Same two-output inverter wiring as the other dual-inverter
                                // modes, channels A1 to A6 and B1 to B6.
                                AssignChannels(
                                                    _eDriveSetup,
                                                    _inverterout_blocks[0].Outputs[0].MeasurementPoint.MeasurementMethod,
                                                    _eDriveSetup.InverterOutput_Setup,
                                                    new string[]
                                                    {
                                                        _eDriveSetup.InverterOutput_Setup.Transducer_Current_1,
                                                        _eDriveSetup.InverterOutput_Setup.Transducer_Current_2,
                                                        _eDriveSetup.InverterOutput_Setup.Transducer_Current_3
                                                    },
                                                    new string[]
                                                    {
                                                        _eDriveSetup.InverterOutput_Setup.Transducer_Voltage_1,
                                                        _eDriveSetup.InverterOutput_Setup.Transducer_Voltage_2,
                                                        _eDriveSetup.InverterOutput_Setup.Transducer_Voltage_3
                                                    },
                                                    "A");
                            }

                            if (_inverterout_blocks[0].Outputs.Count > 1)
                            {
                                AssignChannels(
                                                    _eDriveSetup,
                                                    _inverterout_blocks[0].Outputs[1].MeasurementPoint.MeasurementMethod,
                                                    _eDriveSetup.InverterOutput_Setup,
                                                    new string[]
                                                    {
                                                        _eDriveSetup.InverterOutput_Setup.Transducer_Current_4,
                                                        _eDriveSetup.InverterOutput_Setup.Transducer_Current_5,
                                                        _eDriveSetup.InverterOutput_Setup.Transducer_Current_6
                                                    },
                                                    new string[]
                                                    {
                                                        _eDriveSetup.InverterOutput_Setup.Transducer_Voltage_4,
                                                        _eDriveSetup.InverterOutput_Setup.Transducer_Voltage_5,
                                                        _eDriveSetup.InverterOutput_Setup.Transducer_Voltage_6
                                                    },
                                                    "B");
                            }
                        }

                        // Mechanical element 0 takes digital channels A8 and A9, and element 1
                        // takes B8 and B9 with analog torque on B3.
                        List<IPWMeasurementMethod> measurementPoints = GetMechanicalMeasurementMethods();

                        // Mechanical A + B
                        if (measurementPoints.Count > 0)
                        {
                            AssignChannels(
                                    measurementPoints[0],
                                    _eDriveSetup.Mechanical_Setup,
                                    "A",
                                    "",
                                    false);
                        }

                        if (measurementPoints.Count > 1)
                        {
                            // Second Mechanical Element
                            AssignChannels(
                                    measurementPoints[1],
                                    _eDriveSetup.Mechanical_Setup,
                                    "B",
                                    "B",
                                    true);
                        }
                    }
                    break;

                // Four recorders, one per electrical section: power output on B, inverter output
                // on A, inverter input on C and power input on D, each able to take a three-phase
                // type. Both mechanical elements pass use_sensor_B false. The second element
                // therefore reads sensor A's names, spans and inversion flags while placing its
                // digital torque and speed on B8 and B9.
                case eDriveMode.MotorGenerator_4Recorders:
                    {
                        // Power Output D1-9 ABC-123456
                        if (_powerout_blocks.Count > 0 && _powerout_blocks[0].Outputs.Count > 0)
                        {
                            // Three pairs here, unlike MotorGenerator_3Recorders, so a three-phase
                            // power output fills B1 to B6.
                            Tuple<int, int> [] channels = new Tuple<int, int>[]
                            {
                                    new Tuple<int,int>(1,4),
                                    new Tuple<int,int>(2,5),
                                    new Tuple<int,int>(3,6),
                            };

                            AssignChannels(
                                                _eDriveSetup,
                                                _powerout_blocks[0].Outputs[0].MeasurementPoint.MeasurementMethod,
                                                _eDriveSetup.PowerOutput_Setup,
                                                channels,
                                                new string[]
                                                {
                                                        _eDriveSetup.PowerOutput_Setup.Transducer_Current_1,
                                                        _eDriveSetup.PowerOutput_Setup.Transducer_Current_2,
                                                        _eDriveSetup.PowerOutput_Setup.Transducer_Current_3
                                                },
                                                new string[]
                                                {
                                                        _eDriveSetup.PowerOutput_Setup.Transducer_Voltage_1,
                                                        _eDriveSetup.PowerOutput_Setup.Transducer_Voltage_2,
                                                        _eDriveSetup.PowerOutput_Setup.Transducer_Voltage_3
                                                },
                                                "B");
                        }

                        // Inverter Output D1-9 ABC-123456
                        if (_inverterout_blocks.Count > 0 && _inverterout_blocks[0].Outputs.Count > 0)
                        {
                            AssignChannels(
                                                _eDriveSetup,
                                                _inverterout_blocks[0].Outputs[0].MeasurementPoint.MeasurementMethod,
                                                _eDriveSetup.InverterOutput_Setup,
                                                new string[]
                                                {
                                                        _eDriveSetup.InverterOutput_Setup.Transducer_Current_1,
                                                        _eDriveSetup.InverterOutput_Setup.Transducer_Current_2,
                                                        _eDriveSetup.InverterOutput_Setup.Transducer_Current_3
                                                },
                                                new string[]
                                                {
                                                        _eDriveSetup.InverterOutput_Setup.Transducer_Voltage_1,
                                                        _eDriveSetup.InverterOutput_Setup.Transducer_Voltage_2,
                                                        _eDriveSetup.InverterOutput_Setup.Transducer_Voltage_3
                                                },
                                                "A");
                        }

                        // Both elements below pass an empty recorder2, so an analog torque sensor
                        // is never paired with a recorder letter in this mode.
                        List<IPWMeasurementMethod> measurementPoints = GetMechanicalMeasurementMethods();

                        // Mechanical A + B
                        if (measurementPoints.Count > 0)
                        {
                            AssignChannels(
                                    measurementPoints[0],
                                    _eDriveSetup.Mechanical_Setup,
                                    "A",
                                    "",
                                    false);
                        }

                        // With use_sensor_B false, the second element's spans come from
                        // InputSpan_Torque_A and InputSpan_Speed_A, the same values as the first
                        // element.
                        if (measurementPoints.Count > 1)
                        {
                            // Second Mechanical Element
                            AssignChannels(
                                    measurementPoints[1],
                                    _eDriveSetup.Mechanical_Setup,
                                    "B",
                                    "",
                                    false);
                        }



                        // Inverter Input D1-15 ABC-456
                        if (_inverterinput_blocks.Count > 0 && _inverterinput_blocks[0].Inputs.Count > 0)
                        {
                            // Inverter input takes recorder C's fixed channels 1 to 6, with the
                            // InverterInput_Setup type, spans and filters.
                            AssignChannels(
                                _eDriveSetup,
                                _inverterinput_blocks[0].Inputs[0].MeasurementPoint.MeasurementMethod,
                                _eDriveSetup.InverterInput_Setup,
                                new string[]
                                {
                                    _eDriveSetup.InverterInput_Setup.Transducer_Current_1,
                                    _eDriveSetup.InverterInput_Setup.Transducer_Current_2,
                                    _eDriveSetup.InverterInput_Setup.Transducer_Current_3
                                },
                                new string[]
                                {
                                    _eDriveSetup.InverterInput_Setup.Transducer_Voltage_1,
                                    _eDriveSetup.InverterInput_Setup.Transducer_Voltage_2,
                                    _eDriveSetup.InverterInput_Setup.Transducer_Voltage_3
                                },
                                "C");
                        }


                        // Power Input Block ABC-123-456
                        if (_powerinput_blocks.Count > 0 && _powerinput_blocks[0].Inputs.Count > 0)
                        {
                            // Three pairs again, so a three-phase power input fills D1 to D3 with
                            // current and D4 to D6 with voltage.
                            Tuple<int, int>[] channels = new Tuple<int, int>[]
                            {
                                new Tuple<int, int>(1,4),
                                new Tuple<int, int>(2,5),
                                new Tuple<int, int>(3,6),
                            };

                            AssignChannels(
                                                _eDriveSetup,
                                                _powerinput_blocks[0].Inputs[0].MeasurementPoint.MeasurementMethod,
                                                _eDriveSetup.PowerInput_Setup,
                                                channels,
                                                new string[]
                                                {
                                                        _eDriveSetup.PowerInput_Setup.Transducer_Current_1,
                                                        _eDriveSetup.PowerInput_Setup.Transducer_Current_2,
                                                        _eDriveSetup.PowerInput_Setup.Transducer_Current_3
                                                },
                                                new string[]
                                                {
                                                        _eDriveSetup.PowerInput_Setup.Transducer_Voltage_1,
                                                        _eDriveSetup.PowerInput_Setup.Transducer_Voltage_2,
                                                        _eDriveSetup.PowerInput_Setup.Transducer_Voltage_3
                                                },
                                                "D");
                        }


                    }
                    break;

                // Two power output blocks on separate recorders: block 0 on C with names 1 to 3,
                // and block 1 on D with names 4 to 6, both using the same three pairs. Unlike
                // DriveLine_DualInverter_3Recorders, block 0 is assigned here even when block 1 is
                // absent.
                case eDriveMode.DriveLine_DualInverter_4Recorders:
                    {
                    // Power Output D1-9 ABC-123456
                    if (_powerout_blocks.Count > 0 && _powerout_blocks[0].Outputs.Count > 0)
                    {
                        Tuple<int, int>[] channels = new Tuple<int, int>[]
                        {
                                    new Tuple<int,int>(1,4),
                                    new Tuple<int,int>(2,5),
                                    new Tuple<int,int>(3,6),
                        };

                        AssignChannels(
                                            _eDriveSetup,
                                            _powerout_blocks[0].Outputs[0].MeasurementPoint.MeasurementMethod,
                                            _eDriveSetup.PowerOutput_Setup,
                                            channels,
                                            new string[]
                                            {
                                                    _eDriveSetup.PowerOutput_Setup.Transducer_Current_1,
                                                    _eDriveSetup.PowerOutput_Setup.Transducer_Current_2,
                                                    _eDriveSetup.PowerOutput_Setup.Transducer_Current_3
                                            },
                                            new string[]
                                            {
                                                    _eDriveSetup.PowerOutput_Setup.Transducer_Voltage_1,
                                                    _eDriveSetup.PowerOutput_Setup.Transducer_Voltage_2,
                                                    _eDriveSetup.PowerOutput_Setup.Transducer_Voltage_3
                                            },
                                            "C");
                    }


                    // Power Output D1-9 ABC-123456
                    if (_powerout_blocks.Count > 1 && _powerout_blocks[1].Outputs.Count > 0)
                    {
                        Tuple<int, int>[] channels = new Tuple<int, int>[]
                        {
                                    new Tuple<int,int>(1,4),
                                    new Tuple<int,int>(2,5),
                                    new Tuple<int,int>(3,6),
                        };

                        // The channel table matches block 0's, but the recorder letter D keeps the
                        // second block's channels apart from the first block's on C.
                        AssignChannels(
                                            _eDriveSetup,
                                            _powerout_blocks[1].Outputs[0].MeasurementPoint.MeasurementMethod,
                                            _eDriveSetup.PowerOutput_Setup,
                                            channels,
                                            new string[]
                                            {
                                                    _eDriveSetup.PowerOutput_Setup.Transducer_Current_4,
                                                    _eDriveSetup.PowerOutput_Setup.Transducer_Current_5,
                                                    _eDriveSetup.PowerOutput_Setup.Transducer_Current_6
                                            },
                                            new string[]
                                            {
                                                    _eDriveSetup.PowerOutput_Setup.Transducer_Voltage_4,
                                                    _eDriveSetup.PowerOutput_Setup.Transducer_Voltage_5,
                                                    _eDriveSetup.PowerOutput_Setup.Transducer_Voltage_6
                                            },
                                            "D");
                    }



                    // Inverter Output D1-9 ABC-123456
                    if (_inverterout_blocks.Count > 0)
                    {
                        if (_inverterout_blocks[0].Outputs.Count > 0)
                        {
                            // Inverter output 0 goes to A1 to A6 and output 1 to B1 to B6, as in
                            // the other dual-inverter modes.
                            AssignChannels(
                                                _eDriveSetup,
                                                _inverterout_blocks[0].Outputs[0].MeasurementPoint.MeasurementMethod,
                                                _eDriveSetup.InverterOutput_Setup,
                                                new string[]
                                                {
                                                        _eDriveSetup.InverterOutput_Setup.Transducer_Current_1,
                                                        _eDriveSetup.InverterOutput_Setup.Transducer_Current_2,
                                                        _eDriveSetup.InverterOutput_Setup.Transducer_Current_3
                                                },
                                                new string[]
                                                {
                                                        _eDriveSetup.InverterOutput_Setup.Transducer_Voltage_1,
                                                        _eDriveSetup.InverterOutput_Setup.Transducer_Voltage_2,
                                                        _eDriveSetup.InverterOutput_Setup.Transducer_Voltage_3
                                                },
                                                "A");
                        }

                        if (_inverterout_blocks[0].Outputs.Count > 1)
                        {
                            AssignChannels(
                                                _eDriveSetup,
                                                _inverterout_blocks[0].Outputs[1].MeasurementPoint.MeasurementMethod,
                                                _eDriveSetup.InverterOutput_Setup,
                                                new string[]
                                                {
                                                        _eDriveSetup.InverterOutput_Setup.Transducer_Current_4,
                                                        _eDriveSetup.InverterOutput_Setup.Transducer_Current_5,
                                                        _eDriveSetup.InverterOutput_Setup.Transducer_Current_6
                                                },
                                                new string[]
                                                {
                                                        _eDriveSetup.InverterOutput_Setup.Transducer_Voltage_4,
                                                        _eDriveSetup.InverterOutput_Setup.Transducer_Voltage_5,
                                                        _eDriveSetup.InverterOutput_Setup.Transducer_Voltage_6
                                                },
                                                "B");
                        }
                    }

                    // Element 0 takes digital channels A8 and A9; element 1 takes B8 and B9 with
                    // analog torque on B3.
                    List<IPWMeasurementMethod> measurementPoints = GetMechanicalMeasurementMethods();

                    // Mechanical A + B
                    if (measurementPoints.Count > 0)
                    {
                        AssignChannels(
                                measurementPoints[0],
                                _eDriveSetup.Mechanical_Setup,
                                "A",
                                "",
                                false);
                    }

                    if (measurementPoints.Count > 1)
                    {
                        // Second Mechanical Element
                        AssignChannels(
                                measurementPoints[1],
                                _eDriveSetup.Mechanical_Setup,
                                "B",
                                "B",
                                true);
                    }
                    }
                    break;

            }
            // The only return in Assign; it does not reflect sections that were skipped or
            // channels that were not found.
            return true;
        }

        /// <summary>
        /// Inverter-section overload. Channel numbers are fixed rather than passed in: current on 1
        /// to 3 and voltage on 4 to 6 of recorder1. It returns at once when the measurement, its
        /// ConfigSetup or the config info is null, and it does nothing for inverter types outside
        /// the two case groups. Spans and filters are written only when ConfigSetup is an
        /// IPWElectricalConfigSetup. Both sensor arrays need at least three entries, because the
        /// second group reads index 2.
        /// </summary>
        private void AssignChannels(
            eDriveSetup eDriveSetup,
            IPWMeasurementMethod measurement,
            eDriveSetup_Inverter inverterOutput_Setup,
            string[] currentSensors,
            string[] voltageSensors,
            string recorder1)
        {
            // The null-conditional chain turns any missing link into null, so a block without a
            // measurement method or config is skipped silently.
            IPWConfigSetupInfo info = measurement?.ConfigSetup?.ConfigSetupInfo;
            if (info == null) return;

            // inverterOutput_Setup must not be null: its Type is read here, before any of the null
            // checks further down.
            switch (inverterOutput_Setup.Type)
            {
                case eDriveInverterBlockType.Classic_Inverter:
                case eDriveInverterBlockType.EINV_IGBTInverter_2Level:
                case eDriveInverterBlockType.EINV_IGBTInverter_3LvlQK:
                case eDriveInverterBlockType.EINV_IGBTInverter_FGTO:
                case eDriveInverterBlockType.EINV_IGBTRectifier_3LvlQK:
                case eDriveInverterBlockType.OldClamado_PowerInverter:
                case eDriveInverterBlockType.NewClamado_PowerInverter:
                case eDriveInverterBlockType.BATT_IGBT_Inverter:
                    // Input Setup
                    AssignCurrentChannel(inverterOutput_Setup, info, recorder1, 1, 1, currentSensors[0]);
                    AssignCurrentChannel(inverterOutput_Setup, info, recorder1, 2, 2, currentSensors[1]);
                    AssignCurrentChannel(inverterOutput_Setup, info, recorder1, 3, 3, currentSensors[2]);

                    // Each voltage channel index is three above the current channel of the same
                    // phase, so phase 2 uses current channel 2 and voltage channel 5.
                    AssignVoltageChannel(inverterOutput_Setup, info, recorder1, 4, 1, voltageSensors[0]);
                    AssignVoltageChannel(inverterOutput_Setup, info, recorder1, 5, 2, voltageSensors[1]);
                    AssignVoltageChannel(inverterOutput_Setup, info, recorder1, 6, 3, voltageSensors[2]);


                    // Spans are copied only when the setup holds a value; a null span leaves
                    // whatever the config already had.
                    if (measurement.ConfigSetup is IPWElectricalConfigSetup config)
                    {
                        if (inverterOutput_Setup != null)
                            if (inverterOutput_Setup.InputSpan_Current.HasValue)
                                config.CurrentSpan = inverterOutput_Setup.InputSpan_Current.Value;

                        if (inverterOutput_Setup != null)
                            if (inverterOutput_Setup.InputSpan_Voltage.HasValue)
                                config.VoltageSpan = inverterOutput_Setup.InputSpan_Voltage.Value;

                        // The filter is switched on only when InputFilter_Enabled is true.
                        // Frequency_Requested.Value throws if
                        // no frequency was requested.
                        if (eDriveSetup != null && eDriveSetup.InputFilter_Enabled == true)
                        {
                            config.CurrentFilterEnabled = true;
                            config.CurrentFilterFrequency = eDriveSetup.InputFilter_Current.Frequency_Requested.Value;

                            config.VoltageFilterEnabled = true;
                            config.VoltageFilterFrequency = eDriveSetup.InputFilter_Voltage.Frequency_Requested.Value;
                        }
                        else
                        {
                            // Both filters are turned off when the filter flag is false or null,
                            // so a filter switched on by an earlier assignment does not stay on.
                            // The filter frequencies are left unchanged.
                            config.CurrentFilterEnabled = false;
                            config.VoltageFilterEnabled = false;
                        }
                    }
                    break;
                // Two-phase variant. Phase 1 uses channels 1 and 4 with the first names, and phase
                // 2 uses channels 3 and 6 with the third names; channels 2 and 5 and the second
                // names are not touched. Example: current names {X, Y, Z} put X on channel 1 as
                // phase 1 and Z on channel 3 as phase 2.
                case eDriveInverterBlockType.Control_PowerInverter:
                case eDriveInverterBlockType.Hilfsbetrieb_GTO_Inverter:
                    // Input Setup
                    AssignCurrentChannel(inverterOutput_Setup, info, recorder1, 1, 1, currentSensors[0]);
                    AssignCurrentChannel(inverterOutput_Setup, info, recorder1, 3, 2, currentSensors[2]);

                    AssignVoltageChannel(inverterOutput_Setup, info, recorder1, 4, 1, voltageSensors[0]);
                    AssignVoltageChannel(inverterOutput_Setup, info, recorder1, 6, 2, voltageSensors[2]);

                    // Span and filter handling matches the group above, so the two type groups
                    // differ only in which channels and names they assign.
                    if (measurement.ConfigSetup is IPWElectricalConfigSetup config1)
                    {
                        if (inverterOutput_Setup != null)
                            if (inverterOutput_Setup.InputSpan_Current.HasValue)
                                config1.CurrentSpan = inverterOutput_Setup.InputSpan_Current.Value;

                        if (inverterOutput_Setup != null)
                            if (inverterOutput_Setup.InputSpan_Voltage.HasValue)
                                config1.VoltageSpan = inverterOutput_Setup.InputSpan_Voltage.Value;

                        if (eDriveSetup != null && eDriveSetup.InputFilter_Enabled == true)
                        {
                            config1.CurrentFilterEnabled = true;
                            config1.CurrentFilterFrequency = eDriveSetup.InputFilter_Current.Frequency_Requested.Value;

                            config1.VoltageFilterEnabled = true;
                            config1.VoltageFilterFrequency = eDriveSetup.InputFilter_Voltage.Frequency_Requested.Value;
                        }
                        else
                        {
                            config1.CurrentFilterEnabled = false;
                            config1.VoltageFilterEnabled = false;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Mechanical overload. For the four listed mechanical types it assigns one torque channel
        /// and one speed channel, both as phase 1, then copies the torque and speed spans of sensor
        /// A or B. Other types assign nothing. Digital torque and speed use fixed channels 8 and 9
        /// on recorder1. Analog torque uses channel 2 on recorder2, which AssignAnalogTorqueChannel
        /// moves to 3 for sensor B. use_sensor_B selects which sensor's names, flags and spans are
        /// read; it does not move the digital channels.
        /// </summary>
        private void AssignChannels(
            IPWMeasurementMethod measurmentPoints_mechanical,
            eDriveSetup_Mechanical mechanical_Setup,

            string recorder1,
            string recorder2,
            bool use_sensor_B = false)
        {
            // Same null chain as the electrical overloads: without config info neither channels
            // nor spans are touched.
            IPWConfigSetupInfo info = measurmentPoints_mechanical?.ConfigSetup?.ConfigSetupInfo;
            if (info == null) return;

            // mechanical_Setup must not be null, because its Type is read here ahead of the null
            // checks below.
            switch (mechanical_Setup.Type)
            {
                case eDriveMechanicalBlockType.Stamo_3L_E:
                case eDriveMechanicalBlockType.Stamo_3F_E_DynLoad:
                case eDriveMechanicalBlockType.Stamo_3F_F_DynLoad:
                case eDriveMechanicalBlockType.Stamo_3L_G:
                    // Exactly one torque channel is assigned: digital when the analog flag is
                    // false, analog otherwise. The analog channel is looked up on recorder2 rather
                    // than recorder1.
                    if (!mechanical_Setup.Transducer_Sensor_Torque_Analog)
                        AssignDigitalTorqueChannel(mechanical_Setup, info, recorder1, 8, 1, use_sensor_B);
                    else
                        AssignAnalogTorqueChannel(mechanical_Setup, info, recorder2, 2, 1, use_sensor_B);


                    // Speed is always digital and always on recorder1, whichever torque kind was
                    // chosen.
                    AssignDigitalSpeedChannel(mechanical_Setup, info, recorder1, 9, 1, use_sensor_B);


                    // Spans are copied only when present, and a missing span keeps the config's
                    // earlier value. Unlike the electrical overloads, no filter frequency is
                    // written for mechanical configs.
                    if (measurmentPoints_mechanical.ConfigSetup is IPWMechanicalConfigSetup config)
                    {
                        // Sensor B's spans go with the sensor B names and flags chosen inside the
                        // channel helpers, so one element never mixes A and B settings.
                        if (use_sensor_B)
                        {
                            if (mechanical_Setup != null)
                                if (mechanical_Setup.InputSpan_Torque_B.HasValue)
                                    config.TorqueSpan = mechanical_Setup.InputSpan_Torque_B.Value;

                            if (mechanical_Setup != null)
                                if (mechanical_Setup.InputSpan_Speed_B.HasValue)
                                    config.SpeedSpan = mechanical_Setup.InputSpan_Speed_B.Value;
                        }
                        else
                        {
                            if (mechanical_Setup != null)
                                if (mechanical_Setup.InputSpan_Torque_A.HasValue)
                                    config.TorqueSpan = mechanical_Setup.InputSpan_Torque_A.Value;

                            if (mechanical_Setup != null)
                                if (mechanical_Setup.InputSpan_Speed_A.HasValue)
                                    config.SpeedSpan = mechanical_Setup.InputSpan_Speed_A.Value;
                        }

                        // Torque filtering is switched off on every assignment, whatever the
                        // setup's filter flags hold.
                        config.TorqueFilterEnabled = false;
                        config.TorqueFilterEnabled = false;
                    }


                    break;
            }
        }

        /// <summary>
        /// Power-section overload. Channel numbers come from ChannelIndexes as (current, voltage)
        /// pairs, one per phase, instead of being fixed. Single-phase and DC types use only the
        /// first pair and the first names, while three-phase types use three of each. Types outside
        /// the two groups assign nothing. As in the other overloads, missing config info skips
        /// channels, spans and filters alike.
        /// </summary>
        private void AssignChannels(
            eDriveSetup eDriveSetup,
            IPWMeasurementMethod measurement,
            eDriveSetup_Power power_Setup,
            Tuple<int, int>[] ChannelIndexes,
            string[] currentSensors,
            string[] voltageSensors,
            string recorder1,
            string recorder2 = "")
        {
            IPWConfigSetupInfo info = measurement?.ConfigSetup?.ConfigSetupInfo;
            if (info == null) return;

            // power_Setup must not be null, because its Type is read here before the later null
            // checks.
            switch (power_Setup.Type)
            {
                case eDrivePowerBlockType.Mains_1Ph:
                case eDrivePowerBlockType.Mains_1Ph_MFC:
                case eDrivePowerBlockType.BATT_PowerDC:
                case eDrivePowerBlockType.BATT_PowerDC_Fast:
                    // Reading ChannelIndexes[0] below needs at least one pair, whatever this
                    // assert does.
                    DiagnosticsLogger.Assert(ChannelIndexes.Length >= 1, "Not enough valid channel indexes to assign 1ph/DC setup");

                    // Phase 1 current goes to the first pair's Item1 channel and its voltage to
                    // Item2. With pair (3,6) and recorder B that means B3 and B6.
                    AssignCurrentChannel(power_Setup, info, recorder1, ChannelIndexes[0].Item1, 1, currentSensors[0]);
                    AssignVoltageChannel(power_Setup, info, recorder1, ChannelIndexes[0].Item2, 1, voltageSensors[0]);

                    // Set Span
                    if (measurement.ConfigSetup is IPWElectricalConfigSetup config)
                    {
                        if (power_Setup != null)
                            if (power_Setup.InputSpan_Current.HasValue)
                                config.CurrentSpan = power_Setup.InputSpan_Current.Value;
                        if (power_Setup != null)
                            if (power_Setup.InputSpan_Voltage.HasValue)
                                config.VoltageSpan = power_Setup.InputSpan_Voltage.Value;

                        // DC battery types take a separate filter path. When
                        // InputFilter_DC_Enabled holds a value, both filters are switched on with
                        // the DC current and voltage frequencies, and the method returns, so the
                        // general InputFilter settings are never read for that measurement. With
                        // no value, control falls through to the general filter rule below.
                        if(power_Setup.Type == eDrivePowerBlockType.BATT_PowerDC || power_Setup.Type == eDrivePowerBlockType.BATT_PowerDC_Fast)
                        {
                            if (eDriveSetup != null)
                                if (eDriveSetup.InputFilter_DC_Enabled.HasValue)
                                {
                                    config.CurrentFilterEnabled = true;
                                    // Like the general filter, this reads the requested DC
                                    // frequencies through .Value, so each one must have been
                                    // requested.
                                    config.CurrentFilterFrequency = eDriveSetup.InputFilter_DC_Current.Frequency_Requested.Value;

                                    config.VoltageFilterEnabled = true;
                                    config.VoltageFilterFrequency = eDriveSetup.InputFilter_DC_Voltage.Frequency_Requested.Value;
                                    // Returning here ends the whole overload; nothing after the
                                    // switch depends on it, so the early exit only skips the
                                    // general filter block.
                                    return;
                                }

                        }

                        // Reached by mains types and by DC types without a DC filter value. A null
                        // or false flag disables both filters.
                        if (eDriveSetup != null && eDriveSetup.InputFilter_Enabled == true)
                        {
                            config.CurrentFilterEnabled = true;
                            config.CurrentFilterFrequency = eDriveSetup.InputFilter_Current.Frequency_Requested.Value;

                            config.VoltageFilterEnabled = true;
                            config.VoltageFilterFrequency = eDriveSetup.InputFilter_Voltage.Frequency_Requested.Value;
                        }
                        else
                        {
                            config.CurrentFilterEnabled = false;
                            config.VoltageFilterEnabled = false;
                        }


                    }
                    break;
                // Three-phase group: pairs 0 to 2 map to phases 1 to 3, with current names and
                // voltage names taken in the same order. Example with pairs (1,4),(2,5),(3,6) on
                // recorder C: phase 2 current goes to C2 and its voltage to C5.
                case eDrivePowerBlockType.Classic_PowerConverter_3Ph:
                case eDrivePowerBlockType.Classic_PowerConverter_3Ph_DravevioNewPC:
                case eDrivePowerBlockType.Mains_3Ph_MFC:
                case eDrivePowerBlockType.Mains_3Ph:
                    {
                        // All three pairs are read below, so an array with fewer than three
                        // entries throws IndexOutOfRangeException at the indexer whatever the
                        // assert does.
                        DiagnosticsLogger.Assert(ChannelIndexes.Length >= 3, "Not enough valid channel indexes to assign 3phase setup");
                        
                        // Input Setup
                        AssignCurrentChannel(power_Setup, info, recorder1, ChannelIndexes[0].Item1, 1, currentSensors[0]);
                        AssignCurrentChannel(power_Setup, info, recorder1, ChannelIndexes[1].Item1, 2, currentSensors[1]);
                        AssignCurrentChannel(power_Setup, info, recorder1, ChannelIndexes[2].Item1, 3, currentSensors[2]);

                        AssignVoltageChannel(power_Setup, info, recorder1, ChannelIndexes[0].Item2, 1, voltageSensors[0]);
                        AssignVoltageChannel(power_Setup, info, recorder1, ChannelIndexes[1].Item2, 2, voltageSensors[1]);
                        AssignVoltageChannel(power_Setup, info, recorder1, ChannelIndexes[2].Item2, 3, voltageSensors[2]);


                        // Unlike the DC types, three-phase power always uses the general
                        // InputFilter settings.
                        if (measurement.ConfigSetup is IPWElectricalConfigSetup config1)
                        {
                            if (power_Setup != null)
                                if (power_Setup.InputSpan_Current.HasValue)
                                    config1.CurrentSpan = power_Setup.InputSpan_Current.Value;

                            if (power_Setup != null)
                                if (power_Setup.InputSpan_Voltage.HasValue)
                                    config1.VoltageSpan = power_Setup.InputSpan_Voltage.Value;

                            if (eDriveSetup != null && eDriveSetup.InputFilter_Enabled == true)
                            {
                                config1.CurrentFilterEnabled = true;
                                config1.CurrentFilterFrequency = eDriveSetup.InputFilter_Current.Frequency_Requested.Value;

                                config1.VoltageFilterEnabled = true;
                                config1.VoltageFilterFrequency = eDriveSetup.InputFilter_Voltage.Frequency_Requested.Value;
                            }
                            else
                            {
                                config1.CurrentFilterEnabled = false;
                                config1.VoltageFilterEnabled = false;
                            }
                        }
                    }
                    break;
            }
        }


        /// <summary>
        /// Finds the digital torque channel at channelIndex on the recorder and sets its sensor
        /// name and torque inversion from sensor A, or from sensor B when useB is set. It then
        /// binds the channel to phase nPhase in info. Returns false without changes if info or the
        /// setup is null or the channel found is not a digital torque channel. Unlike the analog
        /// variant, channelIndex is not shifted for sensor B.
        /// </summary>
        private bool AssignDigitalTorqueChannel(eDriveSetup_Mechanical mechanical_Setup, IPWConfigSetupInfo info, string recorder, int channelIndex, int nPhase, bool useB)
        {
            if (info == null) return false;
            if (mechanical_Setup == null) return false;

            // GetChannel returns only the first suffix match, so if that channel is of another
            // kind the cast gives null and no later channel is tried.
            IPWDigitalTorqueChannel channel
                = GetChannel(recorder, channelIndex) as IPWDigitalTorqueChannel;

            if (channel == null) return false;

            // A's values are the defaults and both are replaced together when useB is set, so the
            // name and the inversion flag always come from the same sensor.
            string sensor = mechanical_Setup.Transducer_Sensor_Torque_A;
            bool invertTorque = mechanical_Setup.Transducer_Sensor_Torque_A_Inverted;
            if (useB)
            {
                sensor = mechanical_Setup.Transducer_Sensor_Torque_B;
                invertTorque = mechanical_Setup.Transducer_Sensor_Torque_B_Inverted;
            }


            channel.Sensor = sensor;

            channel.InvertTorque = invertTorque;

            info.SetChannel(channel, nPhase);

            return true;
        }

        /// <summary>
        /// Same as the digital torque variant, except that the channel must be an
        /// IPWAnalogTorqueChannel and sensor B moves the lookup one channel up. Example:
        /// channelIndex 2 with useB true searches for the suffix 3 or 03 on the recorder.
        /// </summary>
        private bool AssignAnalogTorqueChannel(eDriveSetup_Mechanical mechanical_Setup, IPWConfigSetupInfo info, string recorder, int channelIndex, int nPhase, bool useB)
        {
            if (info == null) return false;
            if (mechanical_Setup == null) return false;

            // The increment happens before the lookup, and the useB branch further down only
            // chooses names and flags; both follow the same flag.
            if (useB)
                channelIndex++;

            IPWAnalogTorqueChannel channel
                = GetChannel(recorder, channelIndex) as IPWAnalogTorqueChannel;

            if (channel == null) return false;

            string sensor = mechanical_Setup.Transducer_Sensor_Torque_A;
            bool invertTorque = mechanical_Setup.Transducer_Sensor_Torque_A_Inverted;
            if (useB)
            {
                sensor = mechanical_Setup.Transducer_Sensor_Torque_B;
                invertTorque = mechanical_Setup.Transducer_Sensor_Torque_B_Inverted;
            }


            channel.Sensor = sensor;

            channel.InvertTorque = invertTorque;

            info.SetChannel(channel, nPhase);

            return true;
        }


        /// <summary>
        /// Finds the digital speed channel and copies four values from sensor A or B: sensor name,
        /// reference pulse inversion, speed inversion and reference pulse angle offset. The A
        /// values are read first and replaced as a set when useB is true, so A and B settings are
        /// never mixed on one channel.
        /// </summary>
        private bool AssignDigitalSpeedChannel(eDriveSetup_Mechanical mechanical_Setup, IPWConfigSetupInfo info, string recorder, int channelIndex, int nPhase, bool useB)
        {
            if (info == null) return false;
            if (mechanical_Setup == null) return false;

            IPWDigitalSpeedChannel channel
                = GetChannel(recorder, channelIndex) as IPWDigitalSpeedChannel;

            if (channel == null) return false;


            bool invert_ref_pulse = mechanical_Setup.Transducer_Sensor_Speed_A_RefPulse_Inverted;
            bool invert_speed = mechanical_Setup.Transducer_Sensor_Speed_A_Inverted;
            string sensor = mechanical_Setup.Transducer_Sensor_Speed_A;
            double refPulse_angle_offset = mechanical_Setup.Transducer_Sensor_Speed_A_Angle_Offset;
            if (useB)
            {
                sensor = mechanical_Setup.Transducer_Sensor_Speed_B;
                invert_ref_pulse = mechanical_Setup.Transducer_Sensor_Speed_B_RefPulse_Inverted;
                invert_speed = mechanical_Setup.Transducer_Sensor_Speed_B_Inverted;
                refPulse_angle_offset = mechanical_Setup.Transducer_Sensor_Speed_B_Angle_Offset;
            }


            // These writes change the channel object returned from the hardware manager's list
            // before it is bound to the phase.
            channel.Sensor = sensor;

            channel.InvertReferencePulse = invert_ref_pulse;
            channel.InvertSpeed = invert_speed;
            channel.ReferencePulseAngleOffset = refPulse_angle_offset;

            info.SetChannel(channel, nPhase);

            return true;
        }

        /// <summary>
        /// Used by all electrical overloads: looks up the current channel at channelIndex, sets its
        /// sensor name and binds it as phase nPhase. It accepts any eDriveSetup_Base section, so
        /// inverter and power setups share it.
        /// </summary>
        private bool AssignCurrentChannel(eDriveSetup_Base setup, IPWConfigSetupInfo info, string recorder, int channelIndex, int nPhase, string sensor)
        {
            if (info == null) return false;
            if (setup == null) return false;

            IPWCurrentChannel channel
                = GetChannel(recorder, channelIndex) as IPWCurrentChannel;

            // A missing channel, or one of another kind, returns false. The electrical overloads
            // ignore this result and carry on with the remaining phases.
            if (channel == null) return false;

            // The name is copied as given, including null, because the callers pass transducer
            // names straight from the setup.
            channel.Sensor = sensor;

            info.SetChannel(channel, nPhase);

            return true;
        }

        /// <summary>
        /// Voltage counterpart of AssignCurrentChannel, with the same checks and return values,
        /// except that the channel must be an IPWVoltageChannel.
        /// </summary>
        private bool AssignVoltageChannel(eDriveSetup_Base setup, IPWConfigSetupInfo info, string recorder, int channelIndex, int nPhase, string sensor)
        {
            if (info == null) return false;
            if (setup == null) return false;

            IPWVoltageChannel channel
                = GetChannel(recorder, channelIndex) as IPWVoltageChannel;

            if (channel == null) return false;

            channel.Sensor = sensor;

            info.SetChannel(channel, nPhase);

            return true;
        }

        /// <summary>
        /// Matches a channel by the end of its identifier: the recorder letter followed by the
        /// index, written plainly or padded to two digits. Example: recorder A with index 4 gives
        /// the suffixes A4 and A04, and index 12 gives A12 twice. Channels are scanned in the
        /// hardware manager's order and the first match wins. Null is returned when nothing
        /// matches.
        /// </summary>
        private IPWChannel GetChannel(string recorder, int index)
        {
            string strRecorder_1Low00 = recorder + index.ToString();
            // The "00" format pads single digits only; indexes of 10 or more give the same string
            // as the plain form.
            string strRecorder_1Low0 = recorder + index.ToString("00");


            foreach (IPWChannel channel in _powerWizardSetup.PowerWizardHardwareManager.Channels)
            {
                // EndsWith with a single string argument compares using the current culture's
                // rules.
                if (channel.Identification.Identifier.EndsWith(strRecorder_1Low00) ||
                    channel.Identification.Identifier.EndsWith(strRecorder_1Low0))
                {
                    return channel;
                }
            }

            return null;
        }
    }
}
