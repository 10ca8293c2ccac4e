namespace Perception.Sheets.eDrive
{
    /// <summary>
    /// The power source or sink block of the classic eDrive setup; stored as an int
    /// (blockName + "_Type"). 0 to 4 keep the numbers of the obsolete PowerSource_Type (None, DC,
    /// AC single phase, AC three phase phase-to-phase, AC three phase phase-to-neutral); the _Art
    /// kinds measure against an artificial star or neutral. The phase-A kinds count the power
    /// inputs of the first recorder (one, two, three, or combinations); the rest are the named
    /// customer setups the channel assigner knows.
    /// </summary>
    internal enum eDrivePowerBlockType : int
    {
        None = 0,
        DC1p = 1,
        AC1p = 2,
        AC3p = 3,
        AC3p_Neutral = 4,
        DC1p_Art = 5,
        AC1p_Art = 6,
        AC3p_Art_Star = 7,
        AC3p_Art_Neutral = 8,
        ThreePhaseA = 9,
        TwoPhaseA = 10,
        OneThreePhaseA = 11,
        OneTwoPhaseA = 12,
        TwoThreePhaseA = 13,
        OneTwoThreePhaseA = 14,
        Mains_1Ph = 15,
        Mains_1Ph_MFC = 16,
        Mains_3Ph = 17,
        Mains_3Ph_MFC = 18,
        BATT_PowerDC = 19,
        BATT_PowerDC_Fast = 20,
        Classic_PowerConverter_3Ph = 21,
        Classic_PowerConverter_3Ph_DravevioNewPC = 22
    }
}
