/*
 * Holds the fixed names the classic power wizard uses. These are the names of power and mechanical
 * blocks, the connector names on those blocks, and the names of formula source elements that hold
 * efficiency results. The class has only const strings, so every user gets the literal value built
 * in, and any assembly that uses a name must be rebuilt after that name changes.
 */
namespace Perception.PowerWizard.Classic
{
    class eDriveClassicNames
    {
        #region Power Blocks
        internal const string POWERSOURCE = "Powersource";
        internal const string POWERSOURCE1 = "Powersource1";
        internal const string POWERSOURCE2 = "Powersource2";
        internal const string INVERTER = "Inverter";
        internal const string GRID = "Grid";
        internal const string MAINS = "Mains";
        internal const string DC = "DC";
        internal const string LOAD = "Load";
        internal const string TRANSFORMER = "Transformer";
        internal const string MOTOR = "Motor";
        internal const string GENERATOR = "Generator";
        internal const string TRANSMISSION = "Transmission";
        internal const string DIFFERENTIAL = "Differential";
        internal const string DRIVEINVERTER = "Drive Inverter";
        internal const string BRAKEINVERTER = "Brake Inverter";
        internal const string POWERSINK = "Powersink";
        #endregion Power Blocks

        #region Configuration

        #region Connector Names
        /// <summary>
        /// Blocks with one connection each way use "in" and "out". Numbered connectors go up to
        /// three per direction, for example "in3" and "out3".
        /// </summary>
        internal const string singleConnectorOut = "out";
        internal const string singleConnectorIn = "in";
        internal const string multiConnectorOut1 = "out1";
        internal const string multiConnectorOut2 = "out2";
        internal const string multiConnectorOut3 = "out3";
        internal const string multiConnectorIn1 = "in1";
        internal const string multiConnectorIn2 = "in2";
        internal const string multiConnectorIn3 = "in3";
        internal const string connectorA = "A";
        internal const string connectorB = "B";
        #endregion Connector Names
        #endregion Configuration

        #region REST Calculations

        #region REST Formulas Source element names
        /// <summary>
        /// Most efficiency names are the block name plus "_Eff", for example "Motor" and
        /// "Motor_Eff". The drive and brake inverter block names contain a space, but their
        /// efficiency names use an underscore ("Drive Inverter" against "Drive_Inverter_Eff"), so
        /// these names cannot be made by appending a suffix to the block name.
        /// </summary>
        internal const string EFFICIENCY_INVERTER = "Inverter_Eff";
        internal const string EFFICIENCY_INVERTER_123 = "Inverter_123_Eff";
        internal const string EFFICIENCY_INVERTER_456 = "Inverter_456_Eff";
        internal const string EFFICIENCY_DRIVEINVERTER = "Drive_Inverter_Eff";
        internal const string EFFICIENCY_BRAKEINVERTER = "Brake_Inverter_Eff";
        internal const string EFFICIENCY_MOTOR = "Motor_Eff";
        internal const string EFFICIENCY_DRIVE = "Drive_Eff";
        internal const string EFFICIENCY_TRANSMISSION = "Transmission_Eff";
        internal const string EFFICIENCY_GENERATOR = "Generator_Eff";
        internal const string EFFICIENCY_BRAKE = "Brake_Eff";
        internal const string EFFICIENCY_TRANSFORMER = "Transformer_Eff";

        internal const string INVERTER1 = "Inverter1";
        internal const string INVERTER2 = "Inverter2";
        internal const string EAXLE = "eAxle";
        internal const string EAXLE1 = "eAxle1";
        internal const string EAXLE2 = "eAxle2";

        /// <summary>
        /// The per-axle names follow the name-plus-"_Eff" pattern. The two totals instead start
        /// with "Tot_" and differ only in "Axle" against "Axles", so they are easy to mix up.
        /// </summary>
        internal const string EFFICIENCY_EAXLE = "eAxle_Eff";
        internal const string EFFICIENCY_EAXLE1 = "eAxle1_Eff";
        internal const string EFFICIENCY_EAXLE2 = "eAxle2_Eff";
        internal const string EFFICIENCY_EAXLE_TOTAL = "Tot_Axle_Eff";
        internal const string EFFICIENCY_EAXLES_TOTAL = "Tot_Axles_Eff";
        #endregion REST Formulas Source element names
        #endregion REST Calculations
    }
}
