// Stand-in for the Plaza* enums of the native driver type library (PerceptionDriver).
// One spelling per member; the callers are pointed at it. Item enums are masks of setting items.
using System;

namespace PerceptionDriver
{
    /// <summary>
    /// Enum types for driver settings, states and commands; those marked Flags are bit masks that
    /// callers OR together to select several setting items in one call, so AllItems of the input
    /// range, 0x3FF, covers all ten items from 0x1 to 0x200.
    /// </summary>
    public enum ConnectionProtocolType { PLAZA_CP_TCPIP = 1 }

    public enum PlazaAcquisitionCommand { plcmdAcqArm = 1, plcmdAcqStart, plcmdAcqSpecial }
    public enum PlazaAcquisitionState { plhHardwareArmed = 1, plhAcquisitionRunning }
    public enum PlazaAlarmMode { amAlarmOff }
    public enum PlazaBalanceStatus { NotSupported, plazaBalanceNotBalanced }
    public enum PlazaBridgeSetupMode { smGaugeFactorAndPoissonRatio }
    public enum PlazaCalibrationSource { csCalibratorExtSource }
    public enum PlazaCalibrationStatus { plazaNoInternetReferenceUsed }
    public enum PlazaChPowerStatus { plazaUnknown, Off }
    public enum PlazaClockSource { plcsInternal }
    [Flags] public enum PlazaCommunicationStatus { PLAZACOMMSTATE_OK = 0, PLAZACOMMSTATE_ERROR = 1, PLAZACOMMSTATE_DUPLICATED = 2, PLAZACOMMSTATE_INVALID_FIRMWARE = 4, PLAZACOMMSTATE_INVALID_IPADDRESS = 8 }
    public enum PlazaCompletionType { ctClosedBridge }
    public enum PlazaConnectionType { PlazaConnectionTypeComputerInterface }
    public enum PlazaEntryEnabled { PlazaEntryDisabled, PlazaEntryEnabled, PlazaEntryDefault }
    public enum PlazaEntryType { List, pleAtomIntArray }
    public enum PlazaExcitationType { None, etDC }
    public enum PlazaExtClockDeBounceFilterTime { PlazaExtClockDeBounceFilter0s }
    public enum PlazaExtClockSelect { }
    public enum PlazaFilterMode { Off, On, cfAmp }
    public enum PlazaFilterType { Bessel, BesselOff, Butterworth, ButterworthOff, Diff, DiffOff, TMs, ftM5Hardware }
    public enum PlazaGuiMode { }
    public enum PlazaIdentificationMethod { PlazaIdentMethodUnsupported, PlazaIdentMethodLED, IdentByActiveElement, PLAZAIDM_ACOUSTIC_OPTIC, plimEmbedded }
    public enum PlazaInputCoupling { DC, icACCoupled }
    public enum PlazaIsolationType { Largest, DigitalIsolated10V, ePlazaIsolationType_1250Vrms, pitMeasuredIsolation }
    public enum PlazaLinearizationType { None, PlazaLinearizationPolynomial }
    public enum PlazaMasterSlaveMode { PlazaMasterSlaveModeMaster, PlazaMasterSlaveModeSlave }
    public enum PlazaMasterTmbMode { PlazaMasterTmbModeFreeRun }
    [Flags] public enum PlazaMasterTmbSettingsItem { PlazaMasterTmbUnchanged = 0, PlazaMasterTmbSettingSyncSource = 1 }
    public enum PlazaMasterTmbSyncSource { PlazaMasterTmbAuto, PlazaMasterTmbInternal, PlazaMasterTmbExternal, PlazaMasterTmbBackground, PlazaMasterTmbPTP, PlazaMasterTmbPTPMaster }
    public enum PlazaMasterTmbSyncStatus { PlazaMasterTmbSyncStatusNotSupported, PlazaMasterTmbSyncStatusOK, PlazaMasterTmbSyncStatusUnsynced }
    [Flags] public enum PlazaMfCommonSettingItem { PlazaMfCommonSettingName = 1, PlazaMfCommonSettingDate = 2, PlazaMfCommonSettingTime = 4, PlazaMfCommonSettingComputerTime = 8, PlazaMfCommonSettingComputerTimeReference = 16 }
    [Flags] public enum PlazaMfMasterTmbSettingsItem { PlazaMfMasterTmbUnchanged = 0, PlazaMasterTmbSyncRole = 1 }
    [Flags] public enum PlazaMfPTPSettingItem { PlazaMfPTPUnchanged = 0 }
    public enum PlazaMoniDataMode { mdDataLive }
    public enum PlazaMoniTgMode { }
    public enum PlazaNetworkConfigResult { PLAZA_NWCFGRES_NOERROR, PLAZA_NWCFGRES_ERROR }
    public enum PlazaNetworkIDMethod { PLAZANETWORKIDMETHOD_MANUAL, PLAZANETWORKIDMETHOD_DHCP, PLAZANETWORKIDMETHOD_LINKLOCAL, PLAZANETWORKIDMETHOD_DHCP_FALLBACK_LINKLOCAL }
    [Flags] public enum PlazaNetworkSettingsItem { PlazaNetSettingName = 1, PlazaNetSettingDHCPEnable = 2, PlazaNetSettingIPAddress = 4, PlazaNetSettingsIpMask = 8, PlazaNetSettingDefaultGateway = 16 }
    public enum PlazaPtpAccurateClockStatus { PlazaPtpAccurateClockStatusInternalClockInSlave }
    public enum PlazaPtpMethod { PlazaPtpMethodError, PlazaPtpMethodAsymmetricMode, PlazaPtpMethodMultiCastMode, PlazaPtpMethodPeerDelayMechanism }
    public enum PlazaPtpRole { PlazaPtpRoleInternal, PlazaPtpRoleMaster, PlazaPtpRoleSlave }
    public enum PlazaPulseDetectorMode { Off }
    [Flags] public enum PlazaRecCommonSettingItem { plrcsiItemEnabled = 1 }
    public enum PlazaRecordingMode { plrmContinuous, plrmTriggeredPostTriggerThenSaveHistory, plrmTriggered, plrmTriggeredPreviousData }
    public enum PlazaRecordingTriggerMode { plrtmAnalog }
    public enum PlazaResistanceType { rtSingleResistor }
    public enum PlazaResolveCategory { }
    [Flags] public enum PlazaSampleWidth { plspw32bitFloat = 1, plspwSingle = 2, plspwVariable = 4 }
    [Flags] public enum PlazaScFilterItem { FilterType = 1, Frequency = 2 }
    public enum PlazaScInputDataFilter { ePlazaScInputDataFilter_Hardware }
    public enum PlazaScInputDataFilterType { ePlazaScInputDataFilterType_None, ePlazaScInputDataFilterType_2ndOrder, ePlazaScInputDataFilterType_4thOrder, ePlazaScInputDataFilterType_Bessel }

    [Flags]
    public enum PlazaScInputRangeItem
    {
        PlazaScInputRangeUpperValue = 0x1,
        PlazaScInputRangeLowerValue = 0x2,
        PlazaScInputRangeActualUpperValue = 0x4,
        PlazaScInputRangeActualLowerValue = 0x8,
        PlazaScInputRangeSpanInVolt = 0x10,
        PlazaScInputRangeOffsetInVolt = 0x20,
        PlazaScInputRangeGain = 0x40,
        PlazaScInputRangeVariableGain = 0x80,
        TestSignalAmplitude = 0x100,
        TestSignalOffset = 0x200,
        AllItems = 0x3FF,
    }

    public enum PlazaScMode { Normal, ThermoCouple, scModeNonPlugAndPlay }
    [Flags] public enum PlazaScModeFilterItem { PlazaScModeFilterInputRange = 1 }
    [Flags] public enum PlazaScSettingItem { Name = 1, Enabled = 2 }
    public enum PlazaScSignalConditionerType { Voltage, scTypeStrainEtc }
    [Flags] public enum PlazaScThermoCoupleItem { ePlazaScThermoCoupleItem_Type = 1, ePlazaScThermoCoupleItem_Scale = 2 }
    [Flags] public enum PlazaScUserScalingItem { AllItems = 7 }
    public enum PlazaSensorDataSource { DAQmx, PlazaSensorDataSourceFPDB, sdSensorFile }

    [Flags]
    public enum PlazaSensorSettingItem
    {
        PlazaSensorSettingName = 0x1,
        PlazaSensorSettingType = 0x2,
        PlazaSensorSettingDataSource = 0x4,
        PlazaSensorSettingAutoDetectTeds = 0x8,
        PlazaSensorSettingEnableTeds = 0x10,
        PlazaSensorSettingLinearizationType = 0x20,
        PlazaSensorSettingLinearizationData = 0x40,
        PlazaSensorSettingSensorStatus = 0x80,
    }

    public enum PlazaSensorStatus { Normal, Disconnected, OverflowDetected, PlazaSensorStatusInstalled }
    public enum PlazaSensorType { None, Driver, PlazaSensorTypeAC, stStrainGauge }
    public enum PlazaSettingType { Double, pltypRestrictedInt }
    public enum PlazaSignalCoupling { Differential, sgcAmplified }

    /// <summary>Access to a setting (read and write bits), its use by the hardware, and flags.</summary>
    [Flags]
    public enum PlazaSettingUsage
    {
        PlazaUsageNone = 0,
        PlazaUsageReadonly = 0x1,
        PlazaUsageWriteonly = 0x2,
        PlazaUsageRW = 0x3,
        SettingIsDefault = 0x4,
        HW_USAGE_MANDATORY = 0x10,
        HW_USAGE_OPTIONAL = 0x20,
        HW_USAGE_ALL = 0x30,
        suAppOptional = 0x40,
    }

    public enum PlazaStorageMode { plstNone, plstUnstructured, plstStructured, plstMemory }
    public enum PlazaSweepMode { plswmIndeterminate, plswmFast, plswmSlow }
    public enum PlazaTestCommand { PTCMD_CMFDRV_SET_SIMULATOR_MODE, PTCMD_CMFDRV_SCANFORTESTDEVICE, PTCMD_CMFDRV_ADDTESTMAINFRAME, PTCMD_CMFDRV_SETTESTMAINFRAMEDSCPROPERTY }
    public enum PlazaTestSignalMode { }
    public enum PlazaTestSignalType { }
    public enum PlazaThermoCoupleScale { Celsius, Fahrenheit, Kelvin }

    public enum PlazaThermoCoupleType
    {
        ePlazaThermoCoupleType_Unknown,
        ePlazaThermoCoupleType_A, ePlazaThermoCoupleType_B, ePlazaThermoCoupleType_C, ePlazaThermoCoupleType_D,
        ePlazaThermoCoupleType_E, ePlazaThermoCoupleType_G, ePlazaThermoCoupleType_J, ePlazaThermoCoupleType_K,
        ePlazaThermoCoupleType_L, ePlazaThermoCoupleType_N, ePlazaThermoCoupleType_R, ePlazaThermoCoupleType_S,
        ePlazaThermoCoupleType_T, ePlazaThermoCoupleType_U,
    }

    [Flags] public enum PlazaTimebaseSettingItem { TIMESETUP_HIFREQ = 1, TIMESETUP_LOFREQ = 2 }
    public enum PlazaTimerMode { ptmModeOff }
    public enum PlazaTriggerBusMode { plbmNone }
    public enum PlazaTriggerDirection { tdNeither }
    public enum PlazaTriggerMode { ePlazaTriggerMode_Disabled }
    [Flags] public enum PlazaTriggerSettingItem { PrimaryLevelLimit = 1, SecondaryLevelLimit = 2, HysteresisLimit = 4 }

    /// <summary>The recording state the host sets on a driver (numbered as the driver bases' own state).</summary>
    public enum DrvRecordingState { Off, Preview, Recording, Paused }
}
