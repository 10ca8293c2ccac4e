namespace Perception.Sheets.eDrive
{
    /// <summary>
    /// The inverter block of the classic eDrive setup; stored as an int (blockName + "_Type").
    /// 0 to 3 keep the numbers of the obsolete InverterOutput_Type (phase to phase, to artificial
    /// star, to star, Aron); the "2" kinds are the second inverter of the dual-inverter modes. The
    /// phase-A kinds are the inverter drivers of the first recorder; the rest are the named
    /// customer setups the channel assigner knows.
    /// </summary>
    internal enum eDriveInverterBlockType : int
    {
        AC3p_Phase = 0,
        AC3p_Art_Star = 1,
        AC3p_Neutral = 2,
        AC3p_Phase_Ark = 3,
        AC3P_Ground = 4,
        AC3p_Phase2 = 5,
        AC3p_Art_Star2 = 6,
        AC3p_Neutral2 = 7,
        AC3p_Phase_Ark2 = 8,
        AC3P_Ground2 = 9,
        None = 10,
        PhaseA = 11,
        AronPhaseA = 12,
        AronDualPhaseA = 13,
        InverterDriver_BJT_DualPhaseA = 14,
        InverterDriver_IGBT_DualPhaseA = 15,
        IRULP40_DualPhaseA = 16,
        IRULP40_Dual3PhaseA = 17,
        Classic_Inverter = 18,
        EINV_IGBTInverter_2Level = 19,
        EINV_IGBTInverter_3LvlQK = 20,
        EINV_IGBTInverter_FGTO = 21,
        EINV_IGBTRectifier_3LvlQK = 22,
        OldClamado_PowerInverter = 23,
        NewClamado_PowerInverter = 24,
        BATT_IGBT_Inverter = 25,
        Control_PowerInverter = 26,
        Hilfsbetrieb_GTO_Inverter = 27
    }
}
