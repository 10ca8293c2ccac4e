/*
 * Holds one thermocouple type's label, engine type value, and IEC and ANSI colors; TCColorTable
 * builds a list of these, and FillColorTable turns each one into a grid row.
 */
namespace Perception.Settings.Controls
{
    using Perception.ILO.Engine;
    using System.Drawing;

    internal class ThermoCoupleTypeColor
    {
        #region Constructors

        public ThermoCoupleTypeColor(string strType, CtrlThermoCoupleType ctrlTCType, Color clrIEC, Color clrANSI)
        {
            this.TCType = strType;
            this.CtrlTCType = ctrlTCType;
            this.IECColor = clrIEC;
            this.ANSIColor = clrANSI;
        }
        #endregion

        #region Properties

        public string TCType { get; set; }
        public CtrlThermoCoupleType CtrlTCType { get; set; }
        /// <summary>
        /// FillColorTable uses IECColor as the back color of grid column 1 and ANSIColor for column
        /// 2.
        /// </summary>
        public Color IECColor { get; set; }
        public Color ANSIColor { get; set; }

        #endregion
    }
}
