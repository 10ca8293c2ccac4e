/*
 * Inverter setup block that adds only an inverter block type, defaulting to PhaseA, to the shared
 * base settings. The type is written and read as an int under the block name plus "_Type", so both
 * directions use one key. Disposal simply passes through to the base.
 */
using System;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Perception;
using Perception.Controls;
using Perception.Controls.Engine;
using Perception.Sheets.eDrive.Controls;

namespace Perception.Sheets.eDrive
{
    internal class eDriveSetup_Inverter : eDriveSetup_Base
    {
        private eDriveInverterBlockType m_Type = eDriveInverterBlockType.PhaseA;
        internal eDriveInverterBlockType Type
        {
            get { return m_Type; }
            set { m_Type = value; }
        }

        #region Constructors
        public eDriveSetup_Inverter(eDriveSetup eDriveSetup, string dataSourcePrefix) : 
            base(eDriveSetup, dataSourcePrefix) { }
        #endregion
        #region  Members:    Protected  -----------------------------------------------------------
        /// <summary>
        /// Stores the type as an int; SetObjectDataInternal casts it back, so the two key names
        /// must match.
        /// </summary>
        protected override void GetObjectDataInternal(SerializationInfo info, StreamingContext context, string blockName)
        {
            info.AddValue(blockName + "_Type", (int)m_Type);
        }

        protected override void SetObjectDataInternal(SerializationInfo info, StreamingContext context, string blockName)
        {          
          m_Type = (eDriveInverterBlockType)Perception.Tools.GetValue<int>(info, blockName + "_Type", (int)m_Type);
        }
        #endregion

        #region UI Handling

        #region Dispose
        protected override void DisposeInternal()
        {
            base.DisposeInternal();
          
        }
        #endregion
              
        #endregion


    }
}
