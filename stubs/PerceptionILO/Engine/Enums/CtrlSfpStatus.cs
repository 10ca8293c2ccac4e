// Stand-in for the acquisition engine (Perception.ILO): enum of the status of an optical SFP module.

namespace Perception.ILO.Engine
{
    public enum CtrlSfpStatus
    {
        NotAvailable,
        NotSupported,
        LineOk,
        LineBad
    }
}
