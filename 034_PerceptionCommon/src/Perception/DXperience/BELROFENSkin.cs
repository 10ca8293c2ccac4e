namespace Perception.DXperience
{
    using System.Drawing;
    using Perception.Common.Helpers;

    /// <summary>
    /// The program's skin: its name, which the bar and docking managers select, and its colours.
    /// Init selects it at the program's start.
    /// </summary>
    public static class BELROFENSkin
    {
        public const string SkinName = "BELROFEN";

        /// <summary>
        /// The skin the managers use; empty until Init.
        /// </summary>
        public static string SelectedSkin { get; private set; } = string.Empty;

        public static Color ActiveItemBackground
        {
            get { return ColorHelper.SELDAVIK_MACHINE_BLUE; }
        }

        public static Color ActiveItemForeground
        {
            get { return Color.White; }
        }

        public static void Init()
        {
            SelectedSkin = SkinName;
        }
    }
}
