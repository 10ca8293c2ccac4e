namespace Perception.Sheets.eDrive
{
    /// <summary>
    /// The sensor assignments of the classic eDrive setup as RPC clients name them (the int key of an
    /// IKeyStringPairs item): OP1 the power source, INV1 the inverter output, BRAKE the brake
    /// inverter, LOAD the power sink, MOTOR the shafts (2: the second shaft).
    /// </summary>
    public enum eDriveConfigStringKey
    {
        OP1_I1_SENSOR = 0,
        OP1_I2_SENSOR,
        OP1_I3_SENSOR,
        OP1_I4_SENSOR,
        OP1_I5_SENSOR,
        OP1_I6_SENSOR,
        OP1_U1_SENSOR,
        OP1_U2_SENSOR,
        OP1_U3_SENSOR,
        OP1_U4_SENSOR,
        OP1_U5_SENSOR,
        OP1_U6_SENSOR,
        INV1_I1_SENSOR,
        INV1_I2_SENSOR,
        INV1_I3_SENSOR,
        INV1_I4_SENSOR,
        INV1_I5_SENSOR,
        INV1_I6_SENSOR,
        INV1_U1_SENSOR,
        INV1_U2_SENSOR,
        INV1_U3_SENSOR,
        INV1_U4_SENSOR,
        INV1_U5_SENSOR,
        INV1_U6_SENSOR,
        BRAKE_I1_SENSOR,
        BRAKE_I2_SENSOR,
        BRAKE_I3_SENSOR,
        BRAKE_I4_SENSOR,
        BRAKE_I5_SENSOR,
        BRAKE_I6_SENSOR,
        LOAD_I1_SENSOR,
        LOAD_I2_SENSOR,
        LOAD_I3_SENSOR,
        LOAD_U1_SENSOR,
        LOAD_U2_SENSOR,
        LOAD_U3_SENSOR,
        MOTOR_T_SENSOR,
        MOTOR_T_SENSOR2,
        MOTOR_N_SENSOR,
        MOTOR_N_SENSOR2
    }
}
