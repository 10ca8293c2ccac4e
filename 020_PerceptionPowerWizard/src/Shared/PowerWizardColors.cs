/*
 * Supplies chart colours for power-analysis signals: fixed colours for mechanical and setting
 * values, and per-phase methods that step one or more RGB channels from a FIRST shade toward a
 * LAST shade. Each method divides the FIRST-to-LAST channel difference by totalPhases with integer
 * division and adds that step (phase − 1) times. Phase 1 therefore always gives the FIRST shade,
 * and phase totalPhases stops at least one step short of the LAST shade. The POWER_MECH fields
 * reuse the active-power spectrum, so they depend on its FIRST and LAST fields being set before
 * them.
 */
namespace Perception.PowerWizard.Shared
{
    using System.Drawing;

    /// <summary>
    /// Per-phase colours are spread between a FIRST and LAST shade, with phase counted from 1;
    /// without a phase the FIRST shade is given (the colour of a sum).
    /// </summary>
    internal static class PowerWizardColors
    {
#pragma warning disable SA1202 // Elements should be ordered by access

        // voltage colors spekctrum:
        // low: blue to high: lightblue multi colors by phase
        private static Color VOLTAGE_FIRST = Color.FromArgb(0x00, 0x00, 0xff);

        private static Color VOLTAGE_LAST = Color.FromArgb(0x00, 0xa0, 0xff);

        // current colors spectrum:
        // low: red to high: dark red, multi colors by phase
        private static Color CURRENT_FIRST = Color.FromArgb(0xff, 0x00, 0x00);

        private static Color CURRENT_LAST = Color.FromArgb(0x99, 0x00, 0x00);

#pragma warning disable SA1311 // Static readonly fields should begin with upper-case letter
        /// <summary>
        /// Angle, speed and torque each get two fixed shades rather than a per-phase spectrum.
        /// </summary>
        internal static Color ANGLE_1 = Color.FromArgb(0xff, 0x80, 0x00);

        internal static Color ANGLE_2 = Color.FromArgb(0xff, 0x80, 0x32);

        internal static Color RPM_1 = Color.FromArgb(0x66, 0xa1, 0x43);

        internal static Color RPM_2 = Color.FromArgb(0x70, 0xaf, 0x49);

        internal static Color TORQUE_1 = Color.FromArgb(0xff, 0x00, 0x80);

        internal static Color TORQUE_2 = Color.FromArgb(0x70, 0x3e, 0x9e);
#pragma warning restore SA1311 // Static readonly fields should begin with upper-case letter

        // power spectrum:
        // active power P: low: green to high: dark green, multi colors by phase
        private static Color POWER_P_FIRST = Color.FromArgb(0x00, 0xff, 0x00);

        private static Color POWER_P_LAST = Color.FromArgb(0x00, 0x99, 0x00);

        // apparent power S: low: yellow to high: light yellow, multi colors by phase
        private static Color POWER_S_FIRST = Color.FromArgb(0xff, 0xff, 0x00);

        private static Color POWER_S_LAST = Color.FromArgb(0xff, 0xff, 0xa0);

        // reactive power Q: low: blue-violet to high: light violet, multi colors by phase
        private static Color POWER_Q_FIRST = Color.FromArgb(0x87, 0x2b, 0xe2);

        private static Color POWER_Q_LAST = Color.FromArgb(0xbb, 0x87, 0xef);

        // power inst. p(t): dark gray to high: light gray, multi colors by phase
        private static Color POWER_p_FIRST = Color.FromArgb(0x7a, 0x7a, 0x7a);

        private static Color POWER_p_LAST = Color.FromArgb(0xb4, 0xb4, 0xb4);
#pragma warning restore SA1202 // Elements should be ordered by access
#pragma warning disable SA1311 // Static readonly fields should begin with upper-case letter

        /// <summary>
        /// Static fields initialise in textual order, so POWER_P_FIRST and POWER_P_LAST above are
        /// already set here; moved above them, these calls would read default, empty colours. With
        /// 3 phases the green step is (153 − 255) / 3 = −34, giving greens 255, 221 and 187.
        /// </summary>
        internal static Color POWER_MECH_1 = GetActivePowerNPhase(1, 3);

        internal static Color POWER_MECH_2 = GetActivePowerNPhase(2, 3);

        internal static Color POWER_MECH_3 = GetActivePowerNPhase(3, 3);

        /// <summary>
        /// These setting and derived-value entries are all white.
        /// </summary>
        internal static Color CYCLE_SETTING = Color.FromArgb(255, 255, 255);

        internal static Color CYCLE_SOURCE = Color.FromArgb(255, 255, 255);

        internal static Color LAMBDA = Color.FromArgb(255, 255, 255);

        internal static Color EFF = Color.FromArgb(255, 255, 255);

        internal static Color GEARBOX_CONSTANT_SETTING = Color.FromArgb(255, 255, 255);

        internal static Color PHI = Color.FromArgb(255, 255, 255);

        internal static Color COSPHI = Color.FromArgb(255, 255, 255);

        internal static Color MIN_FUND_FREQUENCY = Color.FromArgb(255, 255, 255);

        internal static Color INSTANTANEOUS_TIME = Color.FromArgb(255, 255, 255);

        internal static Color POLEPAIRS = Color.FromArgb(255, 255, 255);
#pragma warning restore SA1311 // Static readonly fields should begin with upper-case letter

#pragma warning disable SA1310 // Field names should not contain underscore

        /// <summary>
        /// Both space-vector components share pure red.
        /// </summary>
        internal static Color SPACEVECTOR_ALPHA = Color.FromArgb(0xff, 0x00, 0x00);

        internal static Color SPACEVECTOR_BETA = Color.FromArgb(0xff, 0x00, 0x00);

#pragma warning restore SA1310 // Field names should not contain underscore
#pragma warning disable SA1311 // Static readonly fields should begin with upper-case letter

        internal static Color MECHANICAL_CONSTANT = Color.FromArgb(255, 255, 255);

        // color spectrum for voltages, selected by phase and total phases
        internal static Color GetVoltageNPhase(int phase = 1, int totalPhases = 1)
        {
            int red = 0x00;
            int blue = 0xff;

            int gFirst = VOLTAGE_FIRST.G;

            // Green runs from 0 to 0xa0 (160); for 3 phases the step is 160 / 3 = 53, so phase 3
            // gives green 106. A totalPhases of 0 throws DivideByZeroException, and a phase far
            // beyond totalPhases can push green above 255, which Color.FromArgb rejects with an
            // ArgumentException.
            int gDiff = (VOLTAGE_LAST.G - gFirst) / totalPhases;

            int greenFinal = gFirst + (gDiff * (phase - 1));
            return Color.FromArgb(red, greenFinal, blue);
        }

        internal static Color GetCurrentNPhase(int phase = 1, int totalPhases = 1)
        {
            int green = 0x00;
            int blue = 0x00;

            int rFirst = CURRENT_FIRST.R;

            // Red falls from 255 to 0x99 (153); for 3 phases the step is −102 / 3 = −34, giving
            // reds 255, 221 and 187 for phases 1 to 3.
            int rDiff = (CURRENT_LAST.R - rFirst) / totalPhases;

            int redFinal = rFirst + (rDiff * (phase - 1));
            return Color.FromArgb(redFinal, blue, green);
        }

        internal static Color GetInstantaneousPowerNPhase(int phase = 1, int totalPhases = 1)
        {
            int green = 0x00;
            int blue = 0x00;

            int rFirst = POWER_p_FIRST.R;

            // Grey runs from 0x7a (122) to 0xb4 (180); for 3 phases the step is 58 / 3 = 19, so
            // phase 2 gives 141.
            int rDiff = (POWER_p_LAST.R - rFirst) / totalPhases;

            int redFinal = rFirst + (rDiff * (phase - 1));
            // Copying red into green and blue keeps the result a neutral grey.
            blue = redFinal;
            green = redFinal;
            return Color.FromArgb(redFinal, green, blue);
        }

        internal static Color GetActivePowerNPhase(int phase = 1, int totalPhases = 1)
        {
            int red = 0x00;
            int blue = 0x00;

            int gFirst = POWER_P_FIRST.G;

            int gDiff = (POWER_P_LAST.G - gFirst) / totalPhases;

            int greenFinal = gFirst + (gDiff * (phase - 1));
            return Color.FromArgb(red, greenFinal, blue);
        }

        internal static Color GetApparentPowerNPhase(int phase = 1, int totalPhases = 1)
        {
            int red = 0xff;
            int green = 0xff;

            int bFirst = POWER_S_FIRST.B;

            // Only blue moves, from 0 to 0xa0 (160), while red and green stay at full yellow; for
            // 2 phases the step is 80 and phase 2 gives blue 80.
            int bDiff = (POWER_S_LAST.B - bFirst) / totalPhases;

            int blueFinal = bFirst + (bDiff * (phase - 1));
            return Color.FromArgb(red, green, blueFinal);
        }

        internal static Color GetReactivePowerNPhase(int phase = 1, int totalPhases = 1)
        {
            // All three channels step independently and each step is truncated on its own: for 3
            // phases red steps 52 / 3 = 17, green 92 / 3 = 30 and blue 13 / 3 = 4, so phase 2
            // gives (152, 73, 230).
            int rFirst = POWER_Q_FIRST.R;

            int rDiff = (POWER_Q_LAST.R - rFirst) / totalPhases;

            int gFirst = POWER_Q_FIRST.G;

            int gDiff = (POWER_Q_LAST.G - gFirst) / totalPhases;

            int bFirst = POWER_Q_FIRST.B;

            int bDiff = (POWER_Q_LAST.B - bFirst) / totalPhases;

            int redFinal = rFirst + (rDiff * (phase - 1));
            int blueFinal = bFirst + (bDiff * (phase - 1));
            int greenFinal = gFirst + (gDiff * (phase - 1));

            return Color.FromArgb(redFinal, greenFinal, blueFinal);
        }
#pragma warning restore SA1311 // Static readonly fields should begin with upper-case letter
    }
}
