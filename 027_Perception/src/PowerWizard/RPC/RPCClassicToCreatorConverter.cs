/*
 * Translates configuration settings between two forms: one keyed by integer enum values
 * (eDriveConfigKey for numeric settings, eDriveConfigStringKey for text settings) and one keyed by
 * path-like strings. The static constructor fills one forward map per enum, from each enum value
 * to every path string that should carry it, and then inverts each map so every path leads back to
 * a single enum value. Four internal methods copy values in either direction through these tables
 * via small TryGetValue helpers, and each returns the keys it could not map. The four dictionaries
 * are filled once, before any method runs, and the shown code only reads them after that.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PerceptionCommon;
using Perception.Sheets.eDrive;

namespace Perception.PowerWizard.RPC
{
    /// <summary>
    /// Has no instance state. Every conversion is driven by the four static tables built in the
    /// static constructor, so adding a mapping means adding it to a forward map only; the reverse
    /// map is derived automatically.
    /// </summary>
    internal static class RPCClassicToCreatorConverter
    {
        // Building up the maps between the classic and creator numerical settings
        //----------------------------------------------------------------------------
        static private Dictionary<eDriveConfigKey, List<string>> _valueTypesToStringMap = new Dictionary<eDriveConfigKey, List<string>>();
        /// <summary>
        /// Reverse of _valueTypesToStringMap. Each path string leads to exactly one
        /// eDriveConfigKey, and this is what lets path-keyed numeric values be written back under
        /// their enum.
        /// </summary>
        static private Dictionary<string, eDriveConfigKey> _stringToValueTypesMap = new Dictionary<string, eDriveConfigKey>();
        /// <summary>
        /// Forward map for text settings. Each eDriveConfigStringKey lists every path that receives
        /// its value when converting from the enum-keyed pairs.
        /// </summary>
        static private Dictionary<eDriveConfigStringKey, List<string>> _stringTypesToStringMap = new Dictionary<eDriveConfigStringKey, List<string>>();
        /// <summary>
        /// Reverse of _stringTypesToStringMap, used by ConvertCreatorToClassicString to find the
        /// enum for a path key. Lookups need an exact, case-sensitive match, because the default
        /// string comparer is used.
        /// </summary>
        static private Dictionary<string, eDriveConfigStringKey> _stringTostringTypesMap = new Dictionary<string, eDriveConfigStringKey>();
        /// <summary>
        /// Runs once, before the first use of the class. Add throws ArgumentException if an enum
        /// value is added twice to a forward map. An exception here surfaces as
        /// TypeInitializationException on every later use of the class, so a duplicate enum entry
        /// makes the whole converter unusable.
        /// </summary>
        static RPCClassicToCreatorConverter()
        {
            // Each Powersource entry lists the same setting under the out, out1 and out2 variants.
            // A single enum-keyed value is therefore written to all three paths, whichever variant
            // the target configuration actually uses.
            _valueTypesToStringMap.Add(eDriveConfigKey.PowersourceCycleProvider, new List<string>() { "Powersource.out!IPWCycleProvider", "Powersource.out1!IPWCycleProvider", "Powersource.out2!IPWCycleProvider" });
            _valueTypesToStringMap.Add(eDriveConfigKey.PowersourceCycleProviderCycles, new List<string>() { "Powersource.out!IPWCycleProvider.Cycles", "Powersource.out1!IPWCycleProvider.Cycles", "Powersource.out2!IPWCycleProvider.Cycles" });
            _valueTypesToStringMap.Add(eDriveConfigKey.PowersourceCycleProviderLevel, new List<string>() { "Powersource.out!IPWCycleProvider.Level", "Powersource.out1!IPWCycleProvider.Level", "Powersource.out2!IPWCycleProvider.Level" });
            _valueTypesToStringMap.Add(eDriveConfigKey.PowersourceCycleProviderHysteresis, new List<string>() { "Powersource.out!IPWCycleProvider.HysteresisStatic", "Powersource.out1!IPWCycleProvider.HysteresisStatic", "Powersource.out2!IPWCycleProvider.HysteresisStatic" });
            _valueTypesToStringMap.Add(eDriveConfigKey.PowersourceElectricalSetupVoltage, new List<string>() { "Powersource.out!IPWElectricalConfigSetup.VoltageSpan", "Powersource.out1!IPWElectricalConfigSetup.VoltageSpan", "Powersource.out2!IPWElectricalConfigSetup.VoltageSpan" });
            _valueTypesToStringMap.Add(eDriveConfigKey.PowersourceElectricalSetupCurrent, new List<string>() { "Powersource.out!IPWElectricalConfigSetup.CurrentSpan", "Powersource.out1!IPWElectricalConfigSetup.CurrentSpan", "Powersource.out2!IPWElectricalConfigSetup.CurrentSpan" });
            // Grid entries cover three device names (Inverter, Drive Inverter, Grid) times three
            // output suffixes, which gives nine paths per enum value. All nine receive the same
            // value.
            _valueTypesToStringMap.Add(eDriveConfigKey.GridCycleProvider, new List<string>() { "Inverter.out!IPWCycleProvider", "Drive Inverter.out!IPWCycleProvider", "Grid.out!IPWCycleProvider",
                                                                                               "Inverter.out1!IPWCycleProvider", "Drive Inverter.out1!IPWCycleProvider", "Grid.out1!IPWCycleProvider",
                                                                                               "Inverter.out2!IPWCycleProvider", "Drive Inverter.out2!IPWCycleProvider", "Grid.out2!IPWCycleProvider" });
            _valueTypesToStringMap.Add(eDriveConfigKey.GridCycleProviderCycles, new List<string>() { "Inverter.out!IPWCycleProvider.Cycles", "Drive Inverter.out!IPWCycleProvider.Cycles", "Grid.out!IPWCycleProvider.Cycles",
                                                                                                      "Inverter.out1!IPWCycleProvider.Cycles", "Drive Inverter.out1!IPWCycleProvider.Cycles", "Grid.out1!IPWCycleProvider.Cycles",
                                                                                                      "Inverter.out2!IPWCycleProvider.Cycles", "Drive Inverter.out2!IPWCycleProvider.Cycles", "Grid.out2!IPWCycleProvider.Cycles" });
            _valueTypesToStringMap.Add(eDriveConfigKey.GridCycleProviderLevel, new List<string>() { "Inverter.out!IPWCycleProvider.Level", "Drive Inverter.out!IPWCycleProvider.Level", "Grid.out!IPWCycleProvider.Level",
                                                                                                    "Inverter.out1!IPWCycleProvider.Level", "Drive Inverter.out1!IPWCycleProvider.Level", "Grid.out1!IPWCycleProvider.Level",
                                                                                                    "Inverter.out2!IPWCycleProvider.Level", "Drive Inverter.out2!IPWCycleProvider.Level", "Grid.out2!IPWCycleProvider.Level" });
            _valueTypesToStringMap.Add(eDriveConfigKey.GridCycleProviderHysteresis, new List<string>() { "Inverter.out!IPWCycleProvider.HysteresisStatic", "Drive Inverter.out!IPWCycleProvider.HysteresisStatic", "Grid.out!IPWCycleProvider.HysteresisStatic",
                                                                                                         "Inverter.out1!IPWCycleProvider.HysteresisStatic", "Drive Inverter.out1!IPWCycleProvider.HysteresisStatic", "Grid.out1!IPWCycleProvider.HysteresisStatic",
                                                                                                         "Inverter.out2!IPWCycleProvider.HysteresisStatic", "Drive Inverter.out2!IPWCycleProvider.HysteresisStatic", "Grid.out2!IPWCycleProvider.HysteresisStatic" });
            _valueTypesToStringMap.Add(eDriveConfigKey.GridElectricalSetupVoltage, new List<string>() { "Inverter.out!IPWElectricalConfigSetup.VoltageSpan", "Drive Inverter.out!IPWElectricalConfigSetup.VoltageSpan", "Grid.out!IPWElectricalConfigSetup.VoltageSpan",
                                                                                                         "Inverter.out1!IPWElectricalConfigSetup.VoltageSpan", "Drive Inverter.out1!IPWElectricalConfigSetup.VoltageSpan", "Grid.out1!IPWElectricalConfigSetup.VoltageSpan",
                                                                                                         "Inverter.out2!IPWElectricalConfigSetup.VoltageSpan", "Drive Inverter.out2!IPWElectricalConfigSetup.VoltageSpan", "Grid.out2!IPWElectricalConfigSetup.VoltageSpan" });
            _valueTypesToStringMap.Add(eDriveConfigKey.GridElectricalSetupCurrent, new List<string>() { "Inverter.out!IPWElectricalConfigSetup.CurrentSpan", "Drive Inverter.out!IPWElectricalConfigSetup.CurrentSpan", "Grid.out!IPWElectricalConfigSetup.CurrentSpan",
                                                                                                        "Inverter.out1!IPWElectricalConfigSetup.CurrentSpan", "Drive Inverter.out1!IPWElectricalConfigSetup.CurrentSpan", "Grid.out1!IPWElectricalConfigSetup.CurrentSpan",
                                                                                                        "Inverter.out2!IPWElectricalConfigSetup.CurrentSpan", "Drive Inverter.out2!IPWElectricalConfigSetup.CurrentSpan", "Grid.out2!IPWElectricalConfigSetup.CurrentSpan" });
            // Unlike the other cycle-provider keys, the motor has a single path, so only Motor.out
            // is written.
            _valueTypesToStringMap.Add(eDriveConfigKey.MotorCycleProvider, new List<string>() { "Motor.out!IPWCycleProvider" });
            // Motor keys come in pairs. The plain keys cover Motor.out and Motor.outA. The keys
            // ending in 2 cover Generator.in, Motor.outB and Transmission.out.
            _valueTypesToStringMap.Add(eDriveConfigKey.MotorMechanicalTorqueSpan, new List<string>() { "Motor.out!IPWMechanicalConfigSetup.TorqueSpan", "Motor.outA!IPWMechanicalConfigSetup.TorqueSpan" });
            _valueTypesToStringMap.Add(eDriveConfigKey.MotorMechanicalTorqueSpan2, new List<string>() { "Generator.in!IPWMechanicalConfigSetup.TorqueSpan", "Motor.outB!IPWMechanicalConfigSetup.TorqueSpan", "Transmission.out!IPWMechanicalConfigSetup.TorqueSpan" });
            _valueTypesToStringMap.Add(eDriveConfigKey.MotorMechanicalSpeedSpan, new List<string>() { "Motor.out!IPWMechanicalConfigSetup.SpeedSpan", "Motor.outA!IPWMechanicalConfigSetup.SpeedSpan" });
            _valueTypesToStringMap.Add(eDriveConfigKey.MotorMechanicalSpeedSpan2, new List<string>() { "Generator.in!IPWMechanicalConfigSetup.SpeedSpan", "Motor.outB!IPWMechanicalConfigSetup.SpeedSpan", "Transmission.out!IPWMechanicalConfigSetup.SpeedSpan" });
            // The reference pulse offset follows the same two-group split as torque and speed,
            // with paths that end in a y_Motor.out field rather than an interface property.
            _valueTypesToStringMap.Add(eDriveConfigKey.MotorReferencePulseAngleOffset, new List<string>() { "Motor.out!y_Motor.out.ReferencePulseAngleOffset", "Motor.outA!y_Motor.out.ReferencePulseAngleOffset" });
            _valueTypesToStringMap.Add(eDriveConfigKey.MotorReferencePulseAngleOffset2, new List<string>() { "Generator.in!y_Motor.out.ReferencePulseAngleOffset", "Motor.outB!y_Motor.out.ReferencePulseAngleOffset", "Transmission.out!y_Motor.out.ReferencePulseAngleOffset" });
            // Numeric brake settings are listed under the Brake Inverter.in variants (in, in1,
            // in2), while the brake sensor strings further down use the out variants.
            _valueTypesToStringMap.Add(eDriveConfigKey.BrakeCycleProvider, new List<string>() { "Brake Inverter.in!IPWCycleProvider", "Brake Inverter.in1!IPWCycleProvider", "Brake Inverter.in2!IPWCycleProvider" });
            _valueTypesToStringMap.Add(eDriveConfigKey.BrakeCycleProviderCycles, new List<string>() { "Brake Inverter.in!IPWCycleProvider.Cycles", "Brake Inverter.in1!IPWCycleProvider.Cycles", "Brake Inverter.in2!IPWCycleProvider.Cycles" });
            _valueTypesToStringMap.Add(eDriveConfigKey.BrakeCycleProviderLevel, new List<string>() { "Brake Inverter.in!IPWCycleProvider.Level", "Brake Inverter.in1!IPWCycleProvider.Level", "Brake Inverter.in2!IPWCycleProvider.Level" });
            _valueTypesToStringMap.Add(eDriveConfigKey.BrakeCycleProviderHysteresis, new List<string>() { "Brake Inverter.in!IPWCycleProvider.HysteresisStatic", "Brake Inverter.in1!IPWCycleProvider.HysteresisStatic", "Brake Inverter.in2!IPWCycleProvider.HysteresisStatic" });
            _valueTypesToStringMap.Add(eDriveConfigKey.BrakeElectricalSetupVoltage, new List<string>() { "Brake Inverter.in!IPWElectricalConfigSetup.VoltageSpan", "Brake Inverter.in1!IPWElectricalConfigSetup.VoltageSpan", "Brake Inverter.in2!IPWElectricalConfigSetup.VoltageSpan" });
            _valueTypesToStringMap.Add(eDriveConfigKey.BrakeElectricalSetupCurrent, new List<string>() { "Brake Inverter.in!IPWElectricalConfigSetup.CurrentSpan", "Brake Inverter.in1!IPWElectricalConfigSetup.CurrentSpan", "Brake Inverter.in2!IPWElectricalConfigSetup.CurrentSpan" });
            // Load settings have a single Powersink.in path each, so there is no fan-out for these
            // keys.
            _valueTypesToStringMap.Add(eDriveConfigKey.LoadCycleProvider, new List<string>() { "Powersink.in!IPWCycleProvider" });
            _valueTypesToStringMap.Add(eDriveConfigKey.LoadCycleProviderCycles, new List<string>() { "Powersink.in!IPWCycleProvider.Cycles" });
            _valueTypesToStringMap.Add(eDriveConfigKey.LoadCycleProviderLevel, new List<string>() { "Powersink.in!IPWCycleProvider.Level" });
            _valueTypesToStringMap.Add(eDriveConfigKey.LoadCycleProviderHysteresis, new List<string>() { "Powersink.in!IPWCycleProvider.HysteresisStatic" });
            _valueTypesToStringMap.Add(eDriveConfigKey.LoadElectricalSetupVoltage, new List<string>() { "Powersink.in!IPWElectricalConfigSetup.VoltageSpan" });
            _valueTypesToStringMap.Add(eDriveConfigKey.LoadElectricalSetupCurrent, new List<string>() { "Powersink.in!IPWElectricalConfigSetup.CurrentSpan" });
            // The acquisition sample rate is the only numeric setting here that is not tied to a
            // power path.
            _valueTypesToStringMap.Add(eDriveConfigKey.AcquisitionSampleRate, new List<string>() { "TALBEVIO.HWMANAGER!AcquisitionSampleRate" });

            // Inverts the numeric map. The indexer assignment does not throw when a path is listed
            // under two enum values; the pair enumerated last silently wins. This contrasts with
            // Add above.
            foreach (KeyValuePair<eDriveConfigKey, List<string>> pair in _valueTypesToStringMap)
            {
                // Example: "Grid.out1!IPWCycleProvider.Level" becomes a key whose value is
                // GridCycleProviderLevel, so a path-keyed value found under that path is written
                // back to that enum slot.
                foreach (string s in pair.Value)
                    _stringToValueTypesMap[s] = pair.Key;
            }

            // Building up the maps between the classic and creator string settings
            //----------------------------------------------------------------------------
            _stringTypesToStringMap.Add(eDriveConfigStringKey.OP1_I1_SENSOR, new List<string>() { "Powersource.out!i_1_Powersource.out.Sensor", "Powersource.out!i_Powersource.out.Sensor", "Powersource.out1!i_1_Powersource.out1.Sensor", "Powersource.out1!i_Powersource.out1.Sensor" });
            // Channels 2 and 3 have no unnumbered i_ variant, so they list two paths rather than
            // the four listed for channel 1.
            _stringTypesToStringMap.Add(eDriveConfigStringKey.OP1_I2_SENSOR, new List<string>() { "Powersource.out!i_2_Powersource.out.Sensor", "Powersource.out1!i_2_Powersource.out1.Sensor" });
            _stringTypesToStringMap.Add(eDriveConfigStringKey.OP1_I3_SENSOR, new List<string>() { "Powersource.out!i_3_Powersource.out.Sensor", "Powersource.out1!i_3_Powersource.out1.Sensor" });
            // Channels 4 to 6 map either to channels 4 to 6 of the single output or to channels 1
            // to 3 of out2. For example, OP1_I4_SENSOR is written to both
            // "Powersource.out!i_4_..." and "Powersource.out2!i_1_...".
            _stringTypesToStringMap.Add(eDriveConfigStringKey.OP1_I4_SENSOR, new List<string>() { "Powersource.out!i_4_Powersource.out.Sensor", "Powersource.out2!i_1_Powersource.out2.Sensor" });
            _stringTypesToStringMap.Add(eDriveConfigStringKey.OP1_I5_SENSOR, new List<string>() { "Powersource.out!i_5_Powersource.out.Sensor", "Powersource.out2!i_2_Powersource.out2.Sensor" });
            _stringTypesToStringMap.Add(eDriveConfigStringKey.OP1_I6_SENSOR, new List<string>() { "Powersource.out!i_6_Powersource.out.Sensor", "Powersource.out2!i_3_Powersource.out2.Sensor" });

            // Voltage sensors mirror the current-sensor layout: channel 1 also covers the
            // unnumbered u_ form on out and out1.
            _stringTypesToStringMap.Add(eDriveConfigStringKey.OP1_U1_SENSOR, new List<string>() { "Powersource.out!u_1_Powersource.out.Sensor", "Powersource.out!u_Powersource.out.Sensor", "Powersource.out1!u_1_Powersource.out1.Sensor", "Powersource.out1!u_Powersource.out1.Sensor" });
            _stringTypesToStringMap.Add(eDriveConfigStringKey.OP1_U2_SENSOR, new List<string>() { "Powersource.out!u_2_Powersource.out.Sensor", "Powersource.out1!u_2_Powersource.out1.Sensor" });
            _stringTypesToStringMap.Add(eDriveConfigStringKey.OP1_U3_SENSOR, new List<string>() { "Powersource.out!u_3_Powersource.out.Sensor", "Powersource.out1!u_3_Powersource.out1.Sensor" });
            _stringTypesToStringMap.Add(eDriveConfigStringKey.OP1_U4_SENSOR, new List<string>() { "Powersource.out!u_4_Powersource.out.Sensor", "Powersource.out2!u_1_Powersource.out2.Sensor" });
            _stringTypesToStringMap.Add(eDriveConfigStringKey.OP1_U5_SENSOR, new List<string>() { "Powersource.out!u_5_Powersource.out.Sensor", "Powersource.out2!u_2_Powersource.out2.Sensor" });
            _stringTypesToStringMap.Add(eDriveConfigStringKey.OP1_U6_SENSOR, new List<string>() { "Powersource.out!u_6_Powersource.out.Sensor", "Powersource.out2!u_3_Powersource.out2.Sensor" });

            // Inverter channels 1 to 3 list six paths across Inverter, Drive Inverter and Grid on
            // out and out1. A single value is therefore written six times.
            _stringTypesToStringMap.Add(eDriveConfigStringKey.INV1_I1_SENSOR, new List<string>() { "Inverter.out!i_1_Inverter.out.Sensor", "Drive Inverter.out!i_1_Drive Inverter.out.Sensor", "Grid.out!i_1_Grid.out.Sensor",
                                                                                                    "Inverter.out1!i_1_Inverter.out1.Sensor", "Drive Inverter.out1!i_1_Drive Inverter.out1.Sensor", "Grid.out1!i_1_Grid.out1.Sensor" });
            _stringTypesToStringMap.Add(eDriveConfigStringKey.INV1_I2_SENSOR, new List<string>() { "Inverter.out!i_2_Inverter.out.Sensor", "Drive Inverter.out!i_2_Drive Inverter.out.Sensor", "Grid.out!i_2_Grid.out.Sensor",
                                                                                                    "Inverter.out1!i_2_Inverter.out1.Sensor", "Drive Inverter.out1!i_2_Drive Inverter.out1.Sensor", "Grid.out1!i_2_Grid.out1.Sensor" });
            _stringTypesToStringMap.Add(eDriveConfigStringKey.INV1_I3_SENSOR, new List<string>() { "Inverter.out!i_3_Inverter.out.Sensor", "Drive Inverter.out!i_3_Drive Inverter.out.Sensor", "Grid.out!i_3_Grid.out.Sensor",
                                                                                                    "Inverter.out1!i_3_Inverter.out1.Sensor", "Drive Inverter.out1!i_3_Drive Inverter.out1.Sensor", "Grid.out1!i_3_Grid.out1.Sensor" });
            // Channels 4 to 6 list only four paths: there are no Grid variants, and channels 1 to
            // 3 of out2 stand in for the out1 form.
            _stringTypesToStringMap.Add(eDriveConfigStringKey.INV1_I4_SENSOR, new List<string>() { "Inverter.out!i_4_Inverter.out.Sensor", "Drive Inverter.out!i_4_Drive Inverter.out.Sensor",
                                                                                                    "Inverter.out2!i_1_Inverter.out2.Sensor", "Drive Inverter.out2!i_1_Drive Inverter.out2.Sensor" });
            _stringTypesToStringMap.Add(eDriveConfigStringKey.INV1_I5_SENSOR, new List<string>() { "Inverter.out!i_5_Inverter.out.Sensor", "Drive Inverter.out!i_5_Drive Inverter.out.Sensor",
                                                                                                    "Inverter.out2!i_2_Inverter.out2.Sensor", "Drive Inverter.out2!i_2_Drive Inverter.out2.Sensor" });
            _stringTypesToStringMap.Add(eDriveConfigStringKey.INV1_I6_SENSOR, new List<string>() { "Inverter.out!i_6_Inverter.out.Sensor", "Drive Inverter.out!i_6_Drive Inverter.out.Sensor",
                                                                                                    "Inverter.out2!i_3_Inverter.out2.Sensor", "Drive Inverter.out2!i_3_Drive Inverter.out2.Sensor" });

            // Inverter voltage sensors use the same six-path layout for channels 1 to 3 as the
            // current sensors above.
            _stringTypesToStringMap.Add(eDriveConfigStringKey.INV1_U1_SENSOR, new List<string>() { "Inverter.out!u_1_Inverter.out.Sensor", "Drive Inverter.out!u_1_Drive Inverter.out.Sensor", "Grid.out!u_1_Grid.out.Sensor",
                                                                                                    "Inverter.out1!u_1_Inverter.out1.Sensor", "Drive Inverter.out1!u_1_Drive Inverter.out1.Sensor", "Grid.out1!u_1_Grid.out1.Sensor" });
            _stringTypesToStringMap.Add(eDriveConfigStringKey.INV1_U2_SENSOR, new List<string>() { "Inverter.out!u_2_Inverter.out.Sensor", "Drive Inverter.out!u_2_Drive Inverter.out.Sensor", "Grid.out!u_2_Grid.out.Sensor",
                                                                                                    "Inverter.out1!u_2_Inverter.out1.Sensor", "Drive Inverter.out1!u_2_Drive Inverter.out1.Sensor", "Grid.out1!u_2_Grid.out1.Sensor" });
            _stringTypesToStringMap.Add(eDriveConfigStringKey.INV1_U3_SENSOR, new List<string>() { "Inverter.out!u_3_Inverter.out.Sensor", "Drive Inverter.out!u_3_Drive Inverter.out.Sensor", "Grid.out!u_3_Grid.out.Sensor",
                                                                                                    "Inverter.out1!u_3_Inverter.out1.Sensor", "Drive Inverter.out1!u_3_Drive Inverter.out1.Sensor", "Grid.out1!u_3_Grid.out1.Sensor" });
            // Voltage channels 4 to 6 follow the same four-path pattern as current channels 4 to
            // 6, including the mapping of channel 4 onto channel 1 of out2.
            _stringTypesToStringMap.Add(eDriveConfigStringKey.INV1_U4_SENSOR, new List<string>() { "Inverter.out!u_4_Inverter.out.Sensor", "Drive Inverter.out!u_4_Drive Inverter.out.Sensor",
                                                                                                    "Inverter.out2!u_1_Inverter.out2.Sensor", "Drive Inverter.out2!u_1_Drive Inverter.out2.Sensor" });
            _stringTypesToStringMap.Add(eDriveConfigStringKey.INV1_U5_SENSOR, new List<string>() { "Inverter.out!u_5_Inverter.out.Sensor", "Drive Inverter.out!u_5_Drive Inverter.out.Sensor",
                                                                                                    "Inverter.out2!u_2_Inverter.out2.Sensor", "Drive Inverter.out2!u_2_Drive Inverter.out2.Sensor" });
            _stringTypesToStringMap.Add(eDriveConfigStringKey.INV1_U6_SENSOR, new List<string>() { "Inverter.out!u_6_Inverter.out.Sensor", "Drive Inverter.out!u_6_Drive Inverter.out.Sensor",
                                                                                                    "Inverter.out2!u_3_Inverter.out2.Sensor", "Drive Inverter.out2!u_3_Drive Inverter.out2.Sensor" });

            // Brake current sensors run to six channels, each with the same channel number on out
            // and out1. There is no remapping onto a second output here.
            _stringTypesToStringMap.Add(eDriveConfigStringKey.BRAKE_I1_SENSOR, new List<string>() { "Brake Inverter.out!i_1_Brake Inverter.out.Sensor", "Brake Inverter.out1!i_1_Brake Inverter.out1.Sensor" });
            _stringTypesToStringMap.Add(eDriveConfigStringKey.BRAKE_I2_SENSOR, new List<string>() { "Brake Inverter.out!i_2_Brake Inverter.out.Sensor", "Brake Inverter.out1!i_2_Brake Inverter.out1.Sensor" });
            _stringTypesToStringMap.Add(eDriveConfigStringKey.BRAKE_I3_SENSOR, new List<string>() { "Brake Inverter.out!i_3_Brake Inverter.out.Sensor", "Brake Inverter.out1!i_3_Brake Inverter.out1.Sensor" });
            _stringTypesToStringMap.Add(eDriveConfigStringKey.BRAKE_I4_SENSOR, new List<string>() { "Brake Inverter.out!i_4_Brake Inverter.out.Sensor", "Brake Inverter.out1!i_4_Brake Inverter.out1.Sensor" });
            _stringTypesToStringMap.Add(eDriveConfigStringKey.BRAKE_I5_SENSOR, new List<string>() { "Brake Inverter.out!i_5_Brake Inverter.out.Sensor", "Brake Inverter.out1!i_5_Brake Inverter.out1.Sensor" });
            _stringTypesToStringMap.Add(eDriveConfigStringKey.BRAKE_I6_SENSOR, new List<string>() { "Brake Inverter.out!i_6_Brake Inverter.out.Sensor", "Brake Inverter.out1!i_6_Brake Inverter.out1.Sensor" });

            // Load sensors have three channels of current and three of voltage, each with one
            // Powersink.out path.
            _stringTypesToStringMap.Add(eDriveConfigStringKey.LOAD_I1_SENSOR, new List<string>() { "Powersink.out!i_1_Powersink.out.Sensor" });
            _stringTypesToStringMap.Add(eDriveConfigStringKey.LOAD_I2_SENSOR, new List<string>() { "Powersink.out!i_2_Powersink.out.Sensor" });
            _stringTypesToStringMap.Add(eDriveConfigStringKey.LOAD_I3_SENSOR, new List<string>() { "Powersink.out!i_3_Powersink.out.Sensor" });
            
            _stringTypesToStringMap.Add(eDriveConfigStringKey.LOAD_U1_SENSOR, new List<string>() { "Powersink.out!u_1_Powersink.out.Sensor" });
            _stringTypesToStringMap.Add(eDriveConfigStringKey.LOAD_U2_SENSOR, new List<string>() { "Powersink.out!u_2_Powersink.out.Sensor" });
            _stringTypesToStringMap.Add(eDriveConfigStringKey.LOAD_U3_SENSOR, new List<string>() { "Powersink.out!u_3_Powersink.out.Sensor" });

            // Torque (M_) and speed (y_) sensors use the same two-group split as the numeric motor
            // settings: Motor.out/outA for the plain keys, and Generator.in, Motor.outB and
            // Transmission.out for the keys ending in 2.
            _stringTypesToStringMap.Add(eDriveConfigStringKey.MOTOR_T_SENSOR, new List<string>() { "Motor.out!M_Motor.out.Sensor", "Motor.outA!M_Motor.outA.Sensor" });
            _stringTypesToStringMap.Add(eDriveConfigStringKey.MOTOR_T_SENSOR2, new List<string>() { "Generator.in!M_Generator.in.Sensor", "Motor.outB!M_Motor.outB.Sensor", "Transmission.out!M_Transmission.out" });
            _stringTypesToStringMap.Add(eDriveConfigStringKey.MOTOR_N_SENSOR, new List<string>() { "Motor.out!y_Motor.out.Sensor", "Motor.outA!y_Motor.outA.Sensor" }); 
            _stringTypesToStringMap.Add(eDriveConfigStringKey.MOTOR_N_SENSOR2, new List<string>() { "Generator.in!y_Generator.in.Sensor", "Motor.outB!y_Motor.outB.Sensor", "Transmission.out!y_Transmission.out" });

            // Inverts the text-setting map the same way as the numeric one, so any later duplicate
            // path overwrites the earlier one instead of throwing.
            foreach (KeyValuePair<eDriveConfigStringKey, List<string>> pair in _stringTypesToStringMap)
            {
                foreach (string s in pair.Value)
                    _stringTostringTypesMap[s] = pair.Key;
            }
        }


        /// <summary>
        /// Convert from the classic string key based parameter set to the one used in the creator
        /// </summary>
        /// <param name="pairs_Classic">The classic pairs</param>
        /// <param name="pairs_Creator">The creator pairs</param>
        /// <returns>List to mapped parameters know by the classic but not the creator</returns>
        internal static IReadOnlyList<eDriveConfigStringKey> ConvertClassicToCreatorString(IKeyStringPairs pairs_Classic, ref StringPairs pairs_Creator)
        {
            // Collects enum keys that have no path mapping, in the order they appear in
            // pairs_Classic. A key that occurs twice in the input appears twice here.
            List<eDriveConfigStringKey> result = new List<eDriveConfigStringKey>();
            // The ref parameter is only written through this interface view and is never
            // reassigned, so the caller's object is filled in place.
            IStringPairs creator_pairs = pairs_Creator;
            // If either side is null, nothing is copied and an empty list is returned, so callers
            // cannot tell this case apart from "everything mapped".
            if (creator_pairs == null || pairs_Classic == null)
                return result;

            int count = pairs_Classic.Count;
            for (int i = 0; i < count; i++)
            {
                // Placeholders that Item overwrites through its ref parameters for index i.
                int key = -1;
                string value = string.Empty;
                pairs_Classic.Item(i, ref key, ref value);
                List<string> vs;
                // Casting an int to the enum never fails, even for undefined values. An undefined
                // value simply misses the lookup and ends up in the returned list.
                if (ConfigStringKeyToString((eDriveConfigStringKey)key, out vs) == true)
                {
                    // Fans one value out to every listed path. For example, INV1_I1_SENSOR sets
                    // six entries in the path-keyed pairs.
                    foreach (string creator_string in vs)
                        creator_pairs.SetValue(creator_string, value);
                    continue;
                }

                result.Add((eDriveConfigStringKey)key);
            }
            return result;
        }

        /// <summary>
        /// Convert from the creators key based parameter set to the one used in the classic
        /// </summary>
        /// <param name="pairs_Creator">The creator pairs</param>
        /// <param name="pairs_Classic">The classic pairs</param>
        /// <returns>List to mapped parameters known by the creator but not the classic</returns>
        internal static List<string> ConvertCreatorToClassicString(StringPairs pairs_Creator, ref PerceptionCommon.IKeyStringPairs pairs_Classic)
        {
            // Gathers path keys that have no enum mapping, keeping their original spelling.
            // pairs_Creator is not null-checked, so a null argument throws when Keys is read.
            // pairs_Classic is only dereferenced once a mapped key is found.
            List<string> classic_converted = new List<string>();
            IStringPairs creator_pairs = pairs_Creator;

            // Only pairs_Classic is written inside the loop, so iterating pairs_Creator.Keys is
            // not disturbed by the writes.
            foreach (string creator_key in pairs_Creator.Keys)
            {
                eDriveConfigStringKey config_key;
                // Several paths can map to the same enum value, so when more than one is present
                // each SetValue overwrites the previous one. For example, if both
                // "Motor.out!M_Motor.out.Sensor" and "Motor.outA!M_Motor.outA.Sensor" exist,
                // MOTOR_T_SENSOR ends up with whichever comes later in Keys.
                if (StringToConfigStringKey(creator_key, out config_key))
                {
                    // The value is read through the interface view, while the keys come from the
                    // concrete StringPairs.
                    string value = creator_pairs.GetValue(creator_key);
                    pairs_Classic.SetValue((int)config_key, value);
                    continue;
                }
                // Only unmatched path keys are reported. Mapped keys never appear here, even when
                // an earlier path for the same enum was overwritten.
                classic_converted.Add(creator_key);
            }
            return classic_converted;
        }

        /// <summary>
        /// Convert from the classic key based parameter set to the one used in the creator
        /// </summary>
        /// <param name="pairs_Classic">The classic pairs</param>
        /// <param name="pairs_Creator">The creator pairs</param>
        /// <returns>List to mapped parameters know by the classic but not the creator</returns>
        internal static IReadOnlyList<eDriveConfigKey> ConvertClassicValuesToCreator(IKeyValuePairs pairs_Classic, ref StringPairs pairs_Creator)
        {
            // Same shape as ConvertClassicToCreatorString, but for numeric settings. Unmapped enum
            // keys are returned in input order.
            List<eDriveConfigKey> result = new List<eDriveConfigKey>();
            IStringPairs creator_pairs = pairs_Creator;
            // A null argument on either side returns an empty list without touching anything.
            if (creator_pairs == null || pairs_Classic == null)
                return result;

            int count = pairs_Classic.Count;
            for (int i = 0; i < count; i++)
            {
                int key = -1;
                // Placeholder that Item overwrites. If Item left it unchanged, "NaN" in the
                // current culture's form would be written to the mapped paths.
                double value = double.NaN;
                pairs_Classic.Item(i, ref key, ref value);
                List<string> vs;
                if (ConfigKeyToString((eDriveConfigKey)key, out vs) == true)
                {
                    // ToString uses the current culture, so 0.5 becomes "0,5" under a
                    // comma-decimal culture. ConvertCreatorToClassicValues parses with the current
                    // culture too, so a round trip only holds when both run under the same
                    // culture.
                    string string_value = value.ToString();
                    // Every mapped path receives the same text. For example,
                    // GridCycleProviderLevel writes nine entries.
                    foreach (string creator_string in vs)
                        creator_pairs.SetValue(creator_string, string_value);
                    continue;
                }

                // Enum values without a numeric mapping are reported back so the caller can deal
                // with them.
                result.Add((eDriveConfigKey)key);
            }
            return result;
        }

        /// <summary>
        /// Convert from the creators key based parameter set to the one used in the classic
        /// </summary>
        /// <param name="pairs_Creator">The creator pairs</param>
        /// <param name="pairs_Classic">The classic pairs</param>
        /// <returns>List to mapped parameters known by the creator but not the classic</returns>
        internal static IReadOnlyList<string> ConvertCreatorToClassicValues(StringPairs pairs_Creator, ref IKeyValuePairs pairs_Classic)
        {
            //We want the original string key that was used into here.
            List<string> classic_converted = new List<string>();
            // Like ConvertCreatorToClassicString, there is no null check. A null pairs_Creator
            // throws when Keys is read.
            IStringPairs creator_pairs = pairs_Creator;

            foreach (string creator_key in pairs_Creator.Keys)
            {
                eDriveConfigKey config_key;
                // Only exact path matches from _stringToValueTypesMap are converted. Every other
                // key falls through to the returned list.
                if (StringToConfigKey(creator_key, out config_key))
                {
                    string creator_string_value = creator_pairs.GetValue(creator_key);

                    double value = double.NaN;
                    // A value that does not parse, such as "abc" or an empty string, is skipped
                    // without error. Because the continue below runs either way, such a key is
                    // neither written nor reported in the returned list.
                    if (double.TryParse(creator_string_value, out value))
                    {
                        // When several paths for the same enum are present, each successful parse
                        // overwrites the last, so the value under the final matching key in Keys
                        // order wins.
                        pairs_Classic.SetValue((int)config_key, value);
                    }
                    continue;
                }
                // Holds the path keys that have no numeric mapping, not the ones that failed to
                // parse.
                classic_converted.Add(creator_key);
            }
            return classic_converted;
        }

        // Internal call
        #region private methods

        #region Value key/string converters
        static private bool StringToConfigKey(string creator_string, out eDriveConfigKey keyEnum) { return _stringToValueTypesMap.TryGetValue(creator_string, out keyEnum); }

        /// <summary>
        /// Returns the list instance stored in the map itself, not a copy, so a caller that changed
        /// it would change the table for all later conversions. The shown callers only iterate it.
        /// Unknown keys return false with a null list.
        /// </summary>
        static private bool ConfigKeyToString(eDriveConfigKey key, out List<string> creator_strings) { return _valueTypesToStringMap.TryGetValue(key, out creator_strings); }
        #endregion
        #region String key/string converters
        /// <summary>
        /// TryGetValue throws ArgumentNullException for a null key, so a null path key would stop
        /// the conversion loop rather than be reported as unmapped.
        /// </summary>
        private static bool StringToConfigStringKey(string creator_string, out eDriveConfigStringKey keyEnum) { return _stringTostringTypesMap.TryGetValue(creator_string, out keyEnum); }

        /// <summary>
        /// Lookup for text settings. It behaves the same as ConfigKeyToString: the stored list is
        /// returned by reference, and false with null is returned for enum values without an entry.
        /// </summary>
        private static bool ConfigStringKeyToString(eDriveConfigStringKey key, out List<string> creator_strings) { return _stringTypesToStringMap.TryGetValue(key, out creator_strings); }
        #endregion
        #endregion
    }
}
