/*
 * Declares HPHV mode, measurement, acquisition-state and switching-sequence enumerations; except
 * the switching sequence, members are numbered from zero by declaration order.
 */
namespace Perception.Sheets.HPHV.Formulas
{
    public enum HPHVModeStates
    {
        Operating,
        Edit,
    }

    public enum HPHV_MeasurementType
    {
        OCO,
        NoLoad,
        SymmetricalPowerFactor,
        AsymmetricalPowerFactor
    }

    enum AcquisitionState_HPHVType
    {
        Idle,
        Preview,
        Recording,
    }

    public enum HPHV_SwitchingSequence
    {
        OC = 0,
        OCO = 1,
    }
}
