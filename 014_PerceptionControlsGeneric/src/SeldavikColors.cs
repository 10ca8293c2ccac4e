/*
 * Named RGB colors held as public static fields that are not readonly. An assignment anywhere
 * changes the value that every later reader sees. PanelHeaderControl reads MachineBlue once for
 * its default brush.
 */
using System.Windows.Media;

namespace Perception.Controls.Generic
{
    public class SeldavikColors
    {
        /// <summary>
        /// Color.FromRgb sets alpha to 255, so every color here is fully opaque.
        /// </summary>
        public static Color AlarmYellow = Color.FromRgb(255, 215, 0);

        public static Color AlarmRed = Color.FromRgb(228, 44, 44);

        public static Color AlarmBlue = Color.FromRgb(44, 144, 220);

        public static Color AlarmGreen = Color.FromRgb(106, 228, 68);

        public static Color DarkBlue = Color.FromRgb(27, 50, 95);

        public static Color DarkGray = Color.FromRgb(51, 61, 71);

        /// <summary>
        /// Used as the default PanelHeaderControl brush; changing it after that type initializes
        /// does not change that default.
        /// </summary>
        public static Color MachineBlue = Color.FromRgb(43, 101, 149);

        public static Color MachineGray = Color.FromRgb(91, 104, 113);

        // New Design colors

        public static Color NavyBlue = Color.FromRgb(58, 137, 201);

        public static Color MediumGray = Color.FromRgb(119, 135, 148);

        public static Color BabyBlue = Color.FromRgb(156, 196, 228);

        public static Color SilverGray = Color.FromRgb(154, 170, 183);

        public static Color LightBlue = Color.FromRgb(233, 242, 249);

        public static Color MelonOrange = Color.FromRgb(242, 108, 79);

        public static Color RacingGreen = Color.FromRgb(102, 161, 67);

        public static Color NeutralGray = Color.FromRgb(180, 193, 204);

        public static Color PastelYellow = Color.FromRgb(255, 239, 153);

        public static Color PastelRed = Color.FromRgb(244, 171, 171);

        public static Color PastelBlue = Color.FromRgb(171, 211, 241);

        public static Color PastelGreen = Color.FromRgb(195, 244, 180);

        public static Color PaleBlue = Color.FromRgb(210, 224, 240);

        public static Color PaleGray = Color.FromRgb(209, 216, 224);
    }
}
