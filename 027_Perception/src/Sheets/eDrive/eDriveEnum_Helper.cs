/*
 * Sorts drive modes, inverter block types and power block types into capability groups, using only
 * equality checks and keeping no state. For modes the groups nest: IsPowerDualThreePhase is a
 * subset of IsPowerDual, which in turn is a subset of IsInverterDual. For power block types,
 * IsPowerThreePhase and IsPowerDual both include the dual three-phase types by calling
 * IsPowerDualThreePhase. Callers choose the overload by the enum type they pass, so methods with
 * the same name can mean different sets of values.
 */
using System.Windows.Forms;
using Perception;
using Perception.Controls;
using Perception.Sheets.eDrive.Controls;

namespace Perception.Sheets.eDrive
{
    #region Helper Functions
    internal static class eDriveEnum_Helper
    {
        internal static bool IsMotorGenerator(eDriveMode eDriveMode)
        {
            return (eDriveMode == eDriveMode.MotorGenerator_3Recorders || eDriveMode == eDriveMode.MotorGenerator_4Recorders);
        }
        internal static bool IsInverterDual(eDriveMode eDriveMode)
        {
            return (eDriveMode == eDriveMode.DriveLine_DualInverter_3Recorders ||
                    eDriveMode == eDriveMode.DriveLine_DualInverter_4Recorders ||
                    eDriveMode == eDriveMode.DriveLine_DualInverter_CommonPower_3Recorders);
        }
        /// <summary>
        /// Leaves out DriveLine_DualInverter_CommonPower_3Recorders, so a common-power
        /// dual-inverter mode counts as dual inverter but not as dual power.
        /// </summary>
        internal static bool IsPowerDual(eDriveMode eDriveMode)
        {
            return (eDriveMode == eDriveMode.DriveLine_DualInverter_3Recorders ||
                    eDriveMode == eDriveMode.DriveLine_DualInverter_4Recorders);
        }
        internal static bool IsPowerDualThreePhase(eDriveMode eDriveMode)
        {
            return (eDriveMode == eDriveMode.DriveLine_DualInverter_4Recorders);
        }
        /// <summary>
        /// Any value other than None counts as enabled, so enum members added later are enabled
        /// without a change here.
        /// </summary>
        internal static bool IsInverterEnabled(eDriveInverterBlockType inverter_Type)
        {
            return (inverter_Type != eDriveInverterBlockType.None);
        }
        /// <summary>
        /// AronDualPhaseA counts as both Aron and dual, and IsInverterDualAron picks out that one
        /// type.
        /// </summary>
        internal static bool IsInverterAron(eDriveInverterBlockType inverter_Type)
        {
            return ((inverter_Type == eDriveInverterBlockType.AronPhaseA)
                    || (inverter_Type == eDriveInverterBlockType.AronDualPhaseA));
        }
        internal static bool IsInverterDualAron(eDriveInverterBlockType inverter_Type)
        {
            return (inverter_Type == eDriveInverterBlockType.AronDualPhaseA);
        }
        /// <summary>
        /// IRULP40_Dual3PhaseA also counts as dual here; None and any type not listed give false.
        /// </summary>
        internal static bool IsInverterDual(eDriveInverterBlockType inverter_Type)
        {
            return ((inverter_Type == eDriveInverterBlockType.InverterDriver_BJT_DualPhaseA)
                   || (inverter_Type == eDriveInverterBlockType.InverterDriver_IGBT_DualPhaseA)
                   || (inverter_Type == eDriveInverterBlockType.AronDualPhaseA)
                   || (inverter_Type == eDriveInverterBlockType.IRULP40_DualPhaseA)
                   || (inverter_Type == eDriveInverterBlockType.IRULP40_Dual3PhaseA));
        }
        /// <summary>
        /// Same rule as for inverters: only None is disabled.
        /// </summary>
        internal static bool IsPowerEnabled(eDrivePowerBlockType power_Type)
        {
            return (power_Type != eDrivePowerBlockType.None);
        }
        /// <summary>
        /// Example: TwoThreePhaseA is not named here but returns true through
        /// IsPowerDualThreePhase, and for the same reason it also counts as dual below.
        /// </summary>
        internal static bool IsPowerThreePhase(eDrivePowerBlockType power_Type)
        {
            return ((power_Type == eDrivePowerBlockType.ThreePhaseA) ||
                (power_Type == eDrivePowerBlockType.OneThreePhaseA) ||
                (IsPowerDualThreePhase(power_Type)));

        }
        internal static bool IsPowerDual(eDrivePowerBlockType power_Type)
        {
            return ((power_Type == eDrivePowerBlockType.TwoPhaseA) ||
                (power_Type == eDrivePowerBlockType.OneTwoPhaseA) ||
                (IsPowerDualThreePhase(power_Type)));

        }
        /// <summary>
        /// This overload takes eDrivePowerBlockType, so it is separate from the eDriveMode overload
        /// of the same name, which checks only DriveLine_DualInverter_4Recorders.
        /// </summary>
        internal static bool IsPowerDualThreePhase(eDrivePowerBlockType power_Type)
        {
            return ((power_Type == eDrivePowerBlockType.TwoThreePhaseA) ||
             (power_Type == eDrivePowerBlockType.OneTwoThreePhaseA));
        }
    }
    #endregion

}
