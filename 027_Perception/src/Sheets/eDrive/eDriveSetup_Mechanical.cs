/*
 * Mechanical setup block that holds torque and speed sensor names for two channels, A and B, along
 * with inversion flags, angle offsets, pole-pair counts, input spans and cycle settings. It does
 * not derive from eDriveSetup_Base, so it keeps its own cycle mode and timeout, and its setters
 * are internal rather than private. SetObjectData restores the settings from keys made of the
 * block name plus a suffix, using the current value as default except for the four input spans,
 * which default to null. Suffix_A and Suffix_B build per-channel name suffixes from the block type
 * and, for Eddy, from the parent's drive mode.
 */
using System;
using System.Runtime.Serialization;
using Perception;
using Perception.Controls;
using Perception.Controls.Engine;
using Perception.Sheets.eDrive.Controls;

namespace Perception.Sheets.eDrive
{
    internal class eDriveSetup_Mechanical : IDisposable
    {
        #region  Members:    Protected  -----------------------------------------------------------
        /// <summary>
        /// Parent setup; Suffix_A and Suffix_B read its eDriveMode when Type is Eddy, so it must
        /// not be null in that case.
        /// </summary>
        private eDriveSetup m_eDriveSetup = null; // Reference to the parent.
        /// <summary>
        /// Has no initializer, so the type starts at the enum's zero value until it is set.
        /// </summary>
        private eDriveMechanicalBlockType m_Type;
        internal string Name { get; private set; }
        private string m_strDataSourcePrefix = string.Empty;
        private string m_Transducer_Sensor_Torque_A = "None";
        private bool m_Transducer_Sensor_Torque_A_Inverted = false;
        private bool m_Transducer_Sensor_Torque_B_Inverted = false;
        private string m_Transducer_Sensor_Speed_A = "None";
        private string m_Transducer_Sensor_Torque_B = "None";
        private string m_Transducer_Sensor_Speed_B = "None";
        private bool m_Transducer_Sensor_Speed_A_Inverted = false;
        private bool m_Transducer_Sensor_Speed_A_RefPulse_Inverted = false;
        private bool m_Transducer_Sensor_Speed_B_Inverted = false;
        private bool m_Transducer_Sensor_Speed_B_RefPulse_Inverted = false;
        private bool m_Transducer_Sensor_Torque_Analog = false;
        private double m_Transducer_Sensor_Speed_A_Angle_Offset = 0.0;
        private double m_Transducer_Sensor_Speed_B_Angle_Offset = 0.0;
        /// <summary>
        /// Pole pairs start at 1 for both motor and generator.
        /// </summary>
        private int m_Pole_Pairs_Motor = 1;
        private int m_Pole_Pairs_Generator = 1;
        /// <summary>
        /// Cycle defaults are one-shot mode with the timeout enabled; the linked source starts at
        /// its enum's zero value.
        /// </summary>
        private eDriveCycleModeType m_Cycle_Mode = eDriveCycleModeType.OneShot;
        private bool m_Cycle_Timeout = true;
        private Cycle_Linked_Source_Type m_Cycle_Linked_Source;
        #endregion
      

        #region Constructors
        /// <summary>
        /// Only stores the parent and the prefix; all other state keeps its field defaults.
        /// </summary>
        public eDriveSetup_Mechanical(eDriveSetup eDriveSetup, string dataSourcePrefix)
        {
            m_strDataSourcePrefix = dataSourcePrefix;
            m_eDriveSetup = eDriveSetup;
        }
        #endregion

        #region Dispose
        public void Dispose()
        {
        }
        #endregion

        #region Serialization
        internal void GetObjectData(SerializationInfo info, StreamingContext context, string blockName)
        {
        }

        /// <summary>
        /// Restores the block from info, setting Name first and then reading the type, spans,
        /// sensor settings, pole pairs and cycle settings in that order.
        /// </summary>
        internal void SetObjectData(SerializationInfo info, StreamingContext context, string blockName)
        {
            Name = blockName;
            m_Type = (eDriveMechanicalBlockType)Perception.Tools.GetValue<int>(info, blockName + "_Type", (int)m_Type);
            // Compares the underlying enum values, so any stored type numbered above Angle falls
            // back to Rpm_Torque.
            if (m_Type > eDriveMechanicalBlockType.Angle)
            {
                m_Type = eDriveMechanicalBlockType.Rpm_Torque;
            }
            // Spans default to null rather than to their current values, so when a key is absent
            // from info the span is left null.
            InputSpan_Torque_A = Perception.Tools.GetValue<double?>(info, blockName + "_InputSpan_Torque_A", null);
            InputSpan_Torque_B = Perception.Tools.GetValue<double?>(info, blockName + "_InputSpan_Torque_B", null);
            InputSpan_Speed_A = Perception.Tools.GetValue<double?>(info, blockName + "_InputSpan_Speed_A", null);
            InputSpan_Speed_B = Perception.Tools.GetValue<double?>(info, blockName + "_InputSpan_Speed_B", null);
            m_Transducer_Sensor_Torque_A = Perception.Tools.GetValue<string>(info, blockName + "_Transducer_Sensor_Torque_A", m_Transducer_Sensor_Torque_A);
            m_Transducer_Sensor_Torque_B = Perception.Tools.GetValue<string>(info, blockName + "_Transducer_Sensor_Torque_B", m_Transducer_Sensor_Torque_B);
            m_Transducer_Sensor_Torque_A_Inverted = Perception.Tools.GetValue<bool>(info, blockName + "_Transducer_Sensor_Torque_A_Inverted", m_Transducer_Sensor_Torque_A_Inverted);
            m_Transducer_Sensor_Torque_B_Inverted = Perception.Tools.GetValue<bool>(info, blockName + "_Transducer_Sensor_Torque_B_Inverted", m_Transducer_Sensor_Torque_B_Inverted);
            m_Transducer_Sensor_Torque_Analog = Perception.Tools.GetValue<bool>(info, blockName + "_Transducer_Sensor_Torque_Analog", m_Transducer_Sensor_Torque_Analog);
            m_Transducer_Sensor_Speed_A = Perception.Tools.GetValue<string>(info, blockName + "_Transducer_Sensor_Speed_A", m_Transducer_Sensor_Speed_A);
            m_Transducer_Sensor_Speed_B = Perception.Tools.GetValue<string>(info, blockName + "_Transducer_Sensor_Speed_B", m_Transducer_Sensor_Speed_B);
            m_Transducer_Sensor_Speed_A_Inverted = Perception.Tools.GetValue<bool>(info, blockName + "_Transducer_Sensor_Speed_A_Inverted", m_Transducer_Sensor_Speed_A_Inverted);
            m_Transducer_Sensor_Speed_B_Inverted = Perception.Tools.GetValue<bool>(info, blockName + "_Transducer_Sensor_Speed_B_Inverted", m_Transducer_Sensor_Speed_B_Inverted);
            m_Transducer_Sensor_Speed_A_Angle_Offset = Perception.Tools.GetValue<double>(info, blockName + "_Transducer_Sensor_Speed_A_Angle_Offset", m_Transducer_Sensor_Speed_A_Angle_Offset);
            m_Transducer_Sensor_Speed_B_Angle_Offset = Perception.Tools.GetValue<double>(info, blockName + "_Transducer_Sensor_Speed_B_Angle_Offset", m_Transducer_Sensor_Speed_B_Angle_Offset);
            m_Pole_Pairs_Motor = Perception.Tools.GetValue<int>(info, blockName + "_Pole_Pairs_Motor", m_Pole_Pairs_Motor);
            m_Pole_Pairs_Generator = Perception.Tools.GetValue<int>(info, blockName + "_Pole_Pairs_Generator", m_Pole_Pairs_Generator);
            // The linked source and cycle mode are stored as ints and cast back without range
            // checks.
            m_Cycle_Linked_Source = (Cycle_Linked_Source_Type)Perception.Tools.GetValue<int>(info, blockName + "_Cycle_Linked_Source", (int)m_Cycle_Linked_Source);
            m_Cycle_Mode = (eDriveCycleModeType)Perception.Tools.GetValue<int>(info, blockName + "_Cycle_Mode", (int)m_Cycle_Mode);
            m_Cycle_Timeout = Perception.Tools.GetValue<bool>(info, blockName + "_Cycle_Timeout", m_Cycle_Timeout);
        }
        #endregion

        #region INTERNAL ACCESS
        #region Actual
        /// <summary>
        /// The input spans are set only by SetObjectData; null means no span was stored.
        /// </summary>
        internal double? InputSpan_Torque_A { get; private set; }
        internal double? InputSpan_Torque_B { get; private set; }
        internal double? InputSpan_Speed_A { get; private set; }
        internal double? InputSpan_Speed_B { get; private set; }
        /// <summary>
        /// The setter accepts any value, so the fallback to Rpm_Torque in SetObjectData does not
        /// apply here.
        /// </summary>
        internal eDriveMechanicalBlockType Type
        {
            set { m_Type = value; }
            get { return m_Type; }
        }
        /// <summary>
        /// There is no range check here; a count of 0 or below is stored as given.
        /// </summary>
        internal int Pole_Pairs_Motor
        {
            set { m_Pole_Pairs_Motor = value; }
            get { return m_Pole_Pairs_Motor; }
        }
        internal int Pole_Pairs_Generator
        {
            set { m_Pole_Pairs_Generator = value; }
            get { return m_Pole_Pairs_Generator; }
        }
        internal bool Transducer_Sensor_Torque_Analog
        {
            set { m_Transducer_Sensor_Torque_Analog = value; }
            get { return m_Transducer_Sensor_Torque_Analog; }
        }
        internal bool Transducer_Sensor_Torque_A_Inverted
        {
            set { m_Transducer_Sensor_Torque_A_Inverted = value; }
            get { return m_Transducer_Sensor_Torque_A_Inverted; }
        }
        internal bool Transducer_Sensor_Torque_B_Inverted
        {
            set { m_Transducer_Sensor_Torque_B_Inverted = value; }
            get { return m_Transducer_Sensor_Torque_B_Inverted; }
        }
        internal bool Transducer_Sensor_Speed_A_Inverted
        {
            set { m_Transducer_Sensor_Speed_A_Inverted = value; }
            get { return m_Transducer_Sensor_Speed_A_Inverted; }
        }
        internal bool Transducer_Sensor_Speed_A_RefPulse_Inverted
        {
            set { m_Transducer_Sensor_Speed_A_RefPulse_Inverted = value; }
            get { return m_Transducer_Sensor_Speed_A_RefPulse_Inverted; }
        }
        internal bool Transducer_Sensor_Speed_B_Inverted
        {
            set { m_Transducer_Sensor_Speed_B_Inverted = value; }
            get { return m_Transducer_Sensor_Speed_B_Inverted; }
        }
        internal bool Transducer_Sensor_Speed_B_RefPulse_Inverted
        {
            set { m_Transducer_Sensor_Speed_B_RefPulse_Inverted = value; }
            get { return m_Transducer_Sensor_Speed_B_RefPulse_Inverted; }
        }
        internal string Transducer_Sensor_Torque_A
        {
            set { m_Transducer_Sensor_Torque_A = value; }
            get { return m_Transducer_Sensor_Torque_A; }
        }
        internal string Transducer_Sensor_Speed_A
        {
            set { m_Transducer_Sensor_Speed_A = value; }
            get { return m_Transducer_Sensor_Speed_A; }
        }
        internal string Transducer_Sensor_Torque_B
        {
            set { m_Transducer_Sensor_Torque_B = value; }
            get { return m_Transducer_Sensor_Torque_B; }
        }
        internal string Transducer_Sensor_Speed_B
        {
            set { m_Transducer_Sensor_Speed_B = value; }
            get { return m_Transducer_Sensor_Speed_B; }
        }
        /// <summary>
        /// Angle offsets start at 0.0 and are stored without bounds.
        /// </summary>
        internal double Transducer_Sensor_Speed_A_Angle_Offset
        {
            set { m_Transducer_Sensor_Speed_A_Angle_Offset = value; }
            get { return m_Transducer_Sensor_Speed_A_Angle_Offset; }
        }
        internal double Transducer_Sensor_Speed_B_Angle_Offset
        {
            set { m_Transducer_Sensor_Speed_B_Angle_Offset = value; }
            get { return m_Transducer_Sensor_Speed_B_Angle_Offset; }
        }
        /// <summary>
        /// Settable from outside, unlike the cycle settings of the blocks based on
        /// eDriveSetup_Base.
        /// </summary>
        internal eDriveCycleModeType Cycle_Mode
        {
            get { return m_Cycle_Mode; }
            set { m_Cycle_Mode = value; }
        }
        internal bool Cycle_Timeout
        {
            get { return m_Cycle_Timeout; }
            set { m_Cycle_Timeout = value; }
        }

        internal Cycle_Linked_Source_Type Cycle_Linked_Source
        {
            get { return m_Cycle_Linked_Source; }
            set { m_Cycle_Linked_Source = value; }
        }

        /// <summary>
        /// Suffix for channel A. It is empty for None, Rpm_Torque, Angle and any type not listed,
        /// and "_A" for Rotor. For Eddy it is "_drive" when the parent's mode is one of the two
        /// MotorGenerator modes and "_mot" otherwise. Example: Eddy with MotorGenerator_4Recorders
        /// gives "_drive".
        /// </summary>
        internal string Suffix_A { get {
            switch (this.Type) {
              case (eDriveMechanicalBlockType.None):
                return string.Empty;
              case (eDriveMechanicalBlockType.Rpm_Torque):
              case (eDriveMechanicalBlockType.Angle):
                return string.Empty;
              case (eDriveMechanicalBlockType.Eddy):
                // Checks the same two modes that eDriveEnum_Helper.IsMotorGenerator tests, written
                // out here in full.
                if ((this.m_eDriveSetup.eDriveMode == eDriveMode.MotorGenerator_3Recorders) || (this.m_eDriveSetup.eDriveMode == eDriveMode.MotorGenerator_4Recorders)) {
                  return "_drive";
                } else {
                  return "_mot";
                }
              case (eDriveMechanicalBlockType.Rotor):
                return "_A";
              default:
                return string.Empty;
            }
            } }

        /// <summary>
        /// Mirrors Suffix_A for channel B: "_B" for Rotor and, for Eddy, "_brake" in the
        /// MotorGenerator modes and "_mech" otherwise. The two switches need the same cases when
        /// block types are added.
        /// </summary>
        internal string Suffix_B { get {
            switch (this.Type) {
            case (eDriveMechanicalBlockType.None):
              return string.Empty;
            case (eDriveMechanicalBlockType.Rpm_Torque):
            case (eDriveMechanicalBlockType.Angle):
              return string.Empty;
            case (eDriveMechanicalBlockType.Eddy):
              if ((this.m_eDriveSetup.eDriveMode == eDriveMode.MotorGenerator_3Recorders) || (this.m_eDriveSetup.eDriveMode == eDriveMode.MotorGenerator_4Recorders)) {
                  return "_brake";
              } else {
                  return "_mech";
              }
            case (eDriveMechanicalBlockType.Rotor):
              return "_B";
            default:
              return string.Empty;
            }
            } }

        #endregion
        #endregion
    }
}
