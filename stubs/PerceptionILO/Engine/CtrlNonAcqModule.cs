// Stand-in for the acquisition engine (Perception.ILO): a mainframe module that does not acquire (the EtherCAT
// card, the CAN-out adapter). The simulated mainframes carry both, switched off.
namespace Perception.ILO.Engine
{
    public class CtrlNonAcqModule
    {
        public delegate void CANOutSettingsChangedDelegate(object sender, CtrlCANOutSettingItem mask, CtrlCANBusMode CANMode, double UpdateRate,
            CtrlCANBusEndianMode Endianness, int AutomaticIndexStart, bool Enabled, int CtrlMsgID, int EventMsgID);

        public event CANOutSettingsChangedDelegate CANOutSettingsChanged;

        public bool Enabled { get; private set; }

        /// <summary>True when formulas may be published on the CAN-out adapter; only while it is enabled.</summary>
        public bool CANOutAllowed => Enabled;

        public CtrlCANBusMode CANOutCANMode { get; private set; } = CtrlCANBusMode.CAN20;

        public int CANOutAutomaticIndexStart { get; private set; } = 1;

        /// <summary>Switches the module on or off and reports the CAN-out settings.</summary>
        internal void SetEnabled(bool enabled)
        {
            Enabled = enabled;
            CANOutSettingsChanged?.Invoke(this, CtrlCANOutSettingItem.allCANOutSettingsMask, CANOutCANMode, 10, CtrlCANBusEndianMode.Intel,
                CANOutAutomaticIndexStart, Enabled, 0, 0);
        }
    }
}
