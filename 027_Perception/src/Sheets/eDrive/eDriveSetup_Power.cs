/*
 * Power setup block that adds a power block type and a cycle-linked source to the shared base
 * settings. The constructor takes the linked source directly and raises the base cycle threshold
 * from 1 to 100 through the protected setter. SetObjectData can later overwrite the threshold, the
 * linked source and the type from stored keys.
 */
using System;
using System.Runtime.Serialization;
using Perception;
using Perception.Controls;
using Perception.Controls.Engine;
using Perception.Sheets.eDrive.Controls;

namespace Perception.Sheets.eDrive
{
    internal class eDriveSetup_Power : eDriveSetup_Base
    {
        #region  Members:    Protected  -----------------------------------------------------------
        private eDrivePowerBlockType m_Type = eDrivePowerBlockType.None;
        private Cycle_Linked_Source_Type m_Cycle_Linked_Source;
        #endregion
        #region  Members:    Public Access  -----------------------------------------------------------
        internal eDrivePowerBlockType Type
        {
            get { return m_Type; }
            set { m_Type = value; }
        }
        #endregion
        #region  Members:    Protected  -----------------------------------------------------------
        protected override void GetObjectDataInternal(SerializationInfo info, StreamingContext context, string blockName)
        {
         
        }

        protected override void SetObjectDataInternal(SerializationInfo info, StreamingContext context, string blockName)
        {
            // The type and linked source are read as ints under the block name plus a suffix, with
            // the current values as defaults, so a missing key keeps what the constructor set.
            m_Type = (eDrivePowerBlockType)Perception.Tools.GetValue<int>(info, blockName + "_Type", (int)m_Type);
            m_Cycle_Linked_Source = (Cycle_Linked_Source_Type)Perception.Tools.GetValue<int>(info, blockName + "_Cycle_Linked_Source", (int)m_Cycle_Linked_Source);
        }
        internal Cycle_Linked_Source_Type Cycle_Linked_Source
        {
            get { return m_Cycle_Linked_Source; }
            set { m_Cycle_Linked_Source = value; }
        }
        #endregion
        
        #region UI Handling

        #region Construction
        public eDriveSetup_Power(eDriveSetup eDriveSetup, Cycle_Linked_Source_Type cycle_Linked_Source_Type, string dataSourcePrefix)
            : base(eDriveSetup, dataSourcePrefix)
        {
            // Set through the protected base setter, so the value passes the clamp at zero; 100 is
            // kept unchanged.
            Cycle_Threshold = 100;
            m_Cycle_Linked_Source = cycle_Linked_Source_Type;
        }
        #endregion

        #endregion


    }
}
