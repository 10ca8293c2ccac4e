/*
 * Declares the integer codes for eDrive settings. They cover update rate, acquisition mode and
 * state, logging, signal sources, optional formulas, screen layout, live value collectors, eDrive
 * modes and the reasons a mainframe is rejected. The file also declares a handler signature for
 * transducer changes. Every enum states int as its base type, so values pass to and from integer
 * settings by a plain cast. Four enums carry the Obsolete attribute with a message naming the enum
 * to use instead, so any use of them is flagged when building.
 */
using System;

namespace Perception.Sheets.eDrive
{
    //this enum should eventually be promoted to a more global context - used by rayscripts and eDrive
    internal enum UpdateRate_Type : int
    {
        Fast = 0,
        Medium = 1,
        Slow = 2
    }

    //this enum should eventually be promoted to a more global context - used by rayscripts and eDrive
    internal enum AcquisitionMode_Type : int
    {
        Continuous = 0,
        Continuous_Specified_Time = 1,
        MultiSweep = 2,
        Continuous_Circular = 3
    }

    //this enum should eventually be promoted to a more global context - used by rayscripts and eDrive
    internal enum AcquisitionState_Type : int
    {
        /// <summary>
        /// Idle is 0, which is also the value an unset field of this type holds by default.
        /// </summary>
        Idle = 0,
        Preview = 1,
        Recording = 2
    }

    internal enum Logging_Type : int
    {
        Manual = 0,
        Automatic_TimedAfterStart = 1,
        Automatic_EachTrigger = 2,
        Automatic_EveryTime = 3
    }

    //DEPRECATED - use combination of IeDriveMode and eDrivePowerBlock / eDriveMechanicalBlock (PowerWizard Classic)
    [Obsolete("This enum is obsolete; use enum eDriveInverterBlockType instead")]
    internal enum InverterOutput_Type : int
    {
        Phase_to_Phase = 0,
        Phase_to_Artificial_Star = 1,
        Phase_to_Star = 2,
        Phase_to_Phase_Aron = 3
    }

    //DEPRECATED - use combination of IeDriveMode and eDrivePowerBlock / eDriveMechanicalBlock (PowerWizard Classic)
    [Obsolete("This enum is obsolete; use enum eDrivePowerBlockType instead")]
    internal enum PowerSource_Type : int
    {
        None = 0,
        DC = 1,
        AC_Single_Phase = 2,
        AC_Tree_Phase_Phase_to_Phase = 3,
        AC_Tree_Phase_Phase_to_Neutral = 4
    }

    //DEPRECATED - use combination of IeDriveMode and eDrivePowerBlock / eDriveMechanicalBlock (PowerWizard Classic)
    [Obsolete("This enum is obsolete; use enum eDriveMechanicalBlockType instead")]
    internal enum MotorOutput_Type : int
    {
        None = 0,
        Shaft_Only = 1,
        Shaft_And_Transmission = 2,
        DifferentialLock_Only = 3,
        Shaft_Only_with_Position = 4
    }

    //DEPRECATED - use combination of IeDriveMode and eDrivePowerBlock / eDriveMechanicalBlock (PowerWizard Classic)
    [Obsolete("This enum is obsolete; use enum Source_Type instead")]
    internal enum ScopeDisplay_Source_Type : int
    {
        PowerSource = 0,
        InverterOutput = 1
    }

    internal enum Source_Type : int
    {
        PowerOutput = 0,
        InverterOutput = 1,
        Mechanical = 2,
        InverterInput = 3,
        PowerInput = 4
    }

    /// <summary>
    /// This enum shares member names with Source_Type but not their numbers. InverterOutput is 0
    /// here and 1 there, and InverterInput is 1 here and 3 there. Converting between the two types
    /// must therefore go by name, not by an integer cast.
    /// </summary>
    internal enum Cycle_Linked_Source_Type : int
    {
        InverterOutput = 0,
        InverterInput = 1,
        Mechanical = 2
    }

    internal enum OptionalFormulas_Type : int
    {
        PhiAndCosPhi = 0,
        DQ0 = 1,
        FundamentalRMS = 2,
        SpaceVector = 3
    }

    /// <summary>
    /// The values are powers of two, so layouts can be combined, for example Scope | Trend is 5.
    /// The type has no Flags attribute, so calling ToString on such a combination gives "5", not
    /// the member names.
    /// </summary>
    internal enum ScreenLayout_Type : int
    {
        None = 0,
        Scope = 1,
        FFT = 2,
        Trend = 4,
        Meters = 8
    }

    /// <summary>
    /// Each option is one bit, and zero means no option is set. For example, GridVisible |
    /// PausVisible is 18.
    /// </summary>
    internal enum ScopeDisplay_Setup_Mask : int
    {
        Seperated = 1,
        GridVisible = 2,
        CycleSourceVisible = 4,
        StartWithCalculationCycle = 8,
        PausVisible = 16
    }

    /// <summary>
    /// The group values sit between the collectors, so a value is not its collector number. For
    /// example, Collective123 is 4, which pushes Collector_4 to 5 and Collector_6 to 7.
    /// </summary>
    internal enum LiveValues_Type : int
    {
        Collective = 0,
        Collector_1 = 1,
        Collector_2 = 2,
        Collector_3 = 3,
        Collective123 = 4,
        Collector_4 = 5,
        Collector_5 = 6,
        Collector_6 = 7,
        Collective456 = 8
    }

    //eDrive modes
    internal enum eDriveMode : int
    {
        DriveLine_2Recorders = 0,
        MotorGenerator_4Recorders = 1,
        MotorGenerator_3Recorders = 2,
        DriveLine_3Recorders = 3,
        SingleBoard_Mains = 4,
        SingleBoard_eMachine = 5,
        DriveLine_DualInverter_3Recorders = 6,
		DriveLine_DualInverter_4Recorders = 7,
		DriveLine_DualInverter_CommonPower_3Recorders = 8
    }

    /// <summary>
    /// Each recorder uses five bits: not present, invalid type, no timer counter channels, no RTFDB
    /// licence and GN610 detected. Its Invalid_Mask is the sum of the first four. For example,
    /// FirstRecorder_Invalid_Mask is 8+16+32+64 = 120, which leaves out the GN610 bit 128. In the
    /// same way, Mainframe_Invalid is 1+2 = 3 and leaves out the licence bit 4.
    /// </summary>
    internal enum MainframeNotSupported_Reason : int
    {
        None = 0,
        Mainframe_No_Mainframe = 1,
        Mainframe_Incorrect_Type = 2,
        Mainframe_No_RTFDB_License = 4,
        Mainframe_Invalid = Mainframe_No_Mainframe + Mainframe_Incorrect_Type,
        FirstRecorder_NotPresent = 8,
        FirstRecorder_Invalid_Type = 16,
        FirstRecorder_No_TimerCounterChannels = 32,
        FirstRecorder_No_RTFDB_License = 64,
        FirstRecorder_GN610_Detected = 128,
        FirstRecorder_Invalid_Mask = FirstRecorder_NotPresent + FirstRecorder_Invalid_Type + FirstRecorder_No_TimerCounterChannels + FirstRecorder_No_RTFDB_License,
        SecondRecorder_NotPresent = 256,
        SecondRecorder_Invalid_Type = 512,
        SecondRecorder_No_TimerCounterChannels = 1024,
        SecondRecorder_No_RTFDB_License = 2048,
        SecondRecorder_GN610_Detected = 4096,
        SecondRecorder_Invalid_Mask = SecondRecorder_NotPresent + SecondRecorder_Invalid_Type + SecondRecorder_No_TimerCounterChannels + SecondRecorder_No_RTFDB_License,
        ThirdRecorder_NotPresent = 8192,
        ThirdRecorder_Invalid_Type = 16384,
        ThirdRecorder_No_TimerCounterChannels = 32768,
        ThirdRecorder_No_RTFDB_License = 65536,
        ThirdRecorder_GN610_Detected = 131072,
        ThirdRecorder_Invalid_Mask = ThirdRecorder_NotPresent + ThirdRecorder_Invalid_Type + ThirdRecorder_No_TimerCounterChannels + ThirdRecorder_No_RTFDB_License,
        FourthRecorder_NotPresent = 262144,
        FourthRecorder_Invalid_Type = 524288,
        FourthRecorder_No_TimerCounterChannels = 1048576,
        FourthRecorder_No_RTFDB_License = 2097152,
        FourthRecorder_GN610_Detected = 4194304,
        FourthRecorder_Invalid_Mask = FourthRecorder_NotPresent + FourthRecorder_Invalid_Type + FourthRecorder_No_TimerCounterChannels + FourthRecorder_No_RTFDB_License
    }

    /// <summary>
    /// Signature for transducer change notifications. The int gives the index of the transducer
    /// that changed.
    /// </summary>
    internal delegate void TransducerChangedEventHandler(object sender, int transducerIndex);
}
