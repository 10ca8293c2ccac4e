// Stand-in for the acquisition engine (Perception.ILO): enum of the CAN-out setting items of a mainframe.
using System;

namespace Perception.ILO.Engine
{
    [Flags]
    public enum CtrlCANOutSettingItem
    {
        CANMode = 1,
        UpdateRate = 2,
        Endianness = 4,
        AutomaticIndexStart = 8,
        Enabled = 0x10,
        MessageIDs = 0x20,
        allCANOutSettingsMask = 0x3f
    }
}
