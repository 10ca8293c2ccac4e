using System.Drawing;

namespace Perception.PowerWizard.Shared
{
    /// <summary>
    /// Colors for use with in PowerWizard sheets
    /// </summary>
    internal static class PowerWizardColors
    {
        // Voltage
        internal static Color VOLTAGE_1 = Color.FromArgb(0, 0, 255); // V_1 
        /// <summary>
        /// Voltage phases are shades of blue that lighten with the index: blue 255 stays fixed
        /// while green rises from 0 (V_1) to 128 (V_2) to 160 (V_3).
        /// </summary>
        internal static Color VOLTAGE_2 = Color.FromArgb(0, 128, 255); // V_2 
        internal static Color VOLTAGE_3 = Color.FromArgb(0, 160, 255); // V_3 
        internal static Color VOLTAGE_4 = Color.FromArgb(0, 0, 0); // not used 
        internal static Color VOLTAGE_5 = Color.FromArgb(0, 0, 0); // not used 
        internal static Color VOLTAGE_6 = Color.FromArgb(0, 0, 0); // not used 

        // Current
        internal static Color CURRENT_1 = Color.FromArgb(255, 0, 0); // I_1 
        /// <summary>
        /// Current phases are shades of red that darken in steps of 51: 255, 204, 153.
        /// </summary>
        internal static Color CURRENT_2 = Color.FromArgb(204, 0, 0); // I_2 
        internal static Color CURRENT_3 = Color.FromArgb(153, 0, 0); // I_3 
        internal static Color CURRENT_4 = Color.FromArgb(0, 0, 0); // not used 
        internal static Color CURRENT_5 = Color.FromArgb(0, 0, 0); // not used 
        internal static Color CURRENT_6 = Color.FromArgb(0, 0, 0); // not used 

        // grid angles
        internal static Color ANGLE_1 = Color.FromArgb(255, 215, 0); // Angle of voltage vectors 
        internal static Color ANGLE_2 = Color.FromArgb(255, 222, 111); // Angle of current vectors 

        // motor features
        internal static Color RPM_1 = Color.FromArgb(102, 161, 67); // fundamental speed n1 
        internal static Color RPM_2 = Color.FromArgb(112, 175, 73); // n2 
        internal static Color TORQUE_1 = Color.FromArgb(255, 0, 128); // motor torque T1 
        internal static Color TORQUE_2 = Color.FromArgb(112, 62, 158); // motor torque T2, estimated 

        // power
        internal static Color POWER_P_1 = Color.FromArgb(0, 255, 0); // Pwr_1_p 
        /// <summary>
        /// Active power phases use the same 51 step on green: 255, 204, 153.
        /// </summary>
        internal static Color POWER_P_2 = Color.FromArgb(0, 204, 0); // Pwr_2_p 
        internal static Color POWER_P_3 = Color.FromArgb(0, 153, 0); // Pwr_3_p 
        internal static Color POWER_S_1 = Color.FromArgb(255, 255, 0); // Pwr_1_s
        internal static Color POWER_S_2 = Color.FromArgb(255, 255, 128); // Pwr_2_s
        internal static Color POWER_S_3 = Color.FromArgb(255, 255, 160); // Pwr_3_s
        internal static Color POWER_Q_1 = Color.FromArgb(135, 43, 226); // Pwr_1_q 
        internal static Color POWER_Q_2 = Color.FromArgb(164, 95, 233); // Pwr_2_q 
        internal static Color POWER_Q_3 = Color.FromArgb(187, 135, 239); // Pwr_3_q 
        /// <summary>
        /// Total active power uses greys that lighten per phase: 122, 153, 180.
        /// </summary>
        internal static Color POWER_p_1 = Color.FromArgb(122, 122, 122); // Pwr_1_p_total
        internal static Color POWER_p_2 = Color.FromArgb(153, 153, 153); // Pwr_2_p_total
        internal static Color POWER_p_3 = Color.FromArgb(180, 180, 180); // Pwr_3_p_total

        /// <summary>
        /// Static initializers run in textual order, so these must stay below POWER_P_1..3.
        /// Declared above them, they would copy an empty Color. Color is a struct, so a later
        /// change to POWER_P_1 does not carry over to POWER_MECH_1.
        /// </summary>
        internal static Color POWER_MECH_1 = POWER_P_1; // Mechanical Power 1
        internal static Color POWER_MECH_2 = POWER_P_2; // Mechanical Power 2
        internal static Color POWER_MECH_3 = POWER_P_3; // Mechanical Power 3

        // cycle
        internal static Color CYCLE_SETTING = Color.FromArgb(255, 255, 255); // not used 
        internal static Color CYCLE_SOURCE = Color.FromArgb(255, 255, 255); // not used 

        internal static Color LAMBDA = Color.FromArgb(255, 255, 255);
        internal static Color EFF = Color.FromArgb(255, 255, 255);
        internal static Color PHI = Color.FromArgb(255, 255, 255); // phi
        internal static Color COSPHI = Color.FromArgb(255, 255, 255); // cos_phi
        internal static Color MIN_FUND_FREQUENCY = Color.FromArgb(255, 255, 255);
        internal static Color INSTANTANEOUS_TIME = Color.FromArgb(255, 255, 255);
        internal static Color POLEPAIRS = Color.FromArgb(255, 255, 255);
        /// <summary>
        /// Alpha and beta share the same red as CURRENT_1, so these vectors look the same as the
        /// first current trace.
        /// </summary>
        internal static Color SPACEVECTOR_ALPHA = Color.FromArgb(255, 0, 0); // vector color
        internal static Color SPACEVECTOR_BETA = Color.FromArgb(255, 0, 0); // vector color
    }
}
