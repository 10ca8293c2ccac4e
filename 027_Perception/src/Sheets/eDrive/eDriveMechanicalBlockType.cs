namespace Perception.Sheets.eDrive
{
    /// <summary>
    /// The mechanical block of the classic eDrive setup; stored as an int (blockName + "_Type").
    /// 0 to 4 keep the numbers of the obsolete MotorOutput_Type: None, the shaft only (Rpm_Torque,
    /// drawn as a motor: ME), shaft and transmission (Eddy: motor and brake side, drawn as MET),
    /// the differential (Rotor: outputs A and B, drawn as MEDR) and the shaft with position
    /// (Angle). Loading replaces any stored type beyond Angle by Rpm_Torque; the later kinds are
    /// set by the converters only.
    /// </summary>
    internal enum eDriveMechanicalBlockType : int
    {
        None = 0,
        Rpm_Torque = 1,
        ME = Rpm_Torque,
        Eddy = 2,
        MET = Eddy,
        Rotor = 3,
        MEDR = Rotor,
        Angle = 4,
        Axle = 5,
        Stamo_3L_E = 6,
        Stamo_3F_E_DynLoad = 7,
        Stamo_3F_F_DynLoad = 8,
        Stamo_3L_G = 9
    }
}
