/*
 * Adapts one analog input channel of a QX recorder's connector to the driver framework's channel
 * model. Most Read* overrides fill their ref parameters with fixed values and zero conflicts.
 * Name, sensor and filter values are read from the connector's analog-in channel and signal. The
 * write paths (name, enabled, sensor, filter, sample rate) change the signal or the cached
 * settings and then call UpdateChannelInCommonAPI. Cut-off frequencies are kept valid for the
 * current sample rate through m_FilterFrequencies, which subclasses fill in FillFilterLists during
 * construction. The class also polls sensor status, flashes the connector LED for identification
 * and converts thermocouple units.
 */
using System;
namespace Perception.Driver.CommonAPI
{
    public abstract class DrvQXChannel : DrvChannel, PerceptionDriver.IDrvCtrlIdentification
    {

        /// <summary>
        /// Bit mask used by CheckStatusConnected. If bit 0 of the status word is clear the result
        /// is Disconnected; if it is set the result is Normal.
        /// </summary>
        private const ulong STATUS_ENABLED = 1;
        /// <summary>
        /// Bit mask used by CheckOverFlowStatus. It has the same value as STATUS_ENABLED, so both
        /// checks test bit 0 of the status word.
        /// </summary>
        private const ulong OVERFLOW_FOUND = 1;


        /// <summary>
        /// The recorder that owns this channel. It supplies the connector, the unique signal ID,
        /// the device ID and the mainframe device used for status and LED calls. Most members
        /// dereference it without a null check, so it must be set before they run.
        /// </summary>
        protected DrvQXRecorder m_drvQXRecorder;

        /// <summary>
        /// Connector fetched from the recorder once, in the constructor, and used to resolve
        /// m_Channel. ChannelName and ReadSensorSettings fetch the connector from the recorder
        /// again rather than reading this field.
        /// </summary>
        protected Perception.CommonApi.APIWrapper.Interfaces.IConnector m_Connector;
        /// <summary>
        /// Tables of valid filter cut-off frequencies, keyed by lowpass characteristic, data-rate
        /// domain and sample rate. The field initializer creates it before any constructor runs, so
        /// FillFilterLists can fill it. WriteFilterSettings and UpdateFilterSettingsToSampleRate
        /// use it to clip frequencies, and the capability methods use it to report the valid range.
        /// </summary>
        protected DrvQuantumXFilterLists m_FilterFrequencies = new DrvQuantumXFilterLists();
        /// <summary>
        /// Signal ID taken once from the recorder's GetUniqueSignalID during construction.
        /// </summary>
        protected int m_nUserSignalID;
        /// <summary>
        /// True between a successful StartIdentification and the matching StopIdentification. Each
        /// method sends a FlashLed command only when this flag says the state actually changes, so
        /// repeated calls to Start or Stop are no-ops.
        /// </summary>
        private bool m_bIdentificationStarted;


        /// <summary>
        /// Order matters here. The recorder is stored first because the connector comes from it.
        /// m_Channel is resolved from the connector by channel index, so a null connector makes the
        /// GetChannel call throw. FillFilterLists runs last, so overrides can use the connector and
        /// channel. It runs before any subclass constructor body, so overrides see only
        /// field-initialized subclass state.
        /// </summary>
        public DrvQXChannel(DrvQXRecorder recorder, int channelIndex) : base(recorder, channelIndex)
        {
            m_drvQXRecorder = recorder;
            m_ChannelIndex = channelIndex;
            m_Connector = m_drvQXRecorder.GetConnector();
            m_Channel = m_Connector.GetChannel(channelIndex);
            m_nUserSignalID = m_drvQXRecorder.GetUniqueSignalID();
            FillFilterLists();
        }


        /// <summary>
        /// Returns the recorder's Index, or 0 when no recorder is set. FormatPhysicalName turns
        /// this number into the connector part of the physical name.
        /// </summary>
        protected virtual int GetConnectorNumber()
        {
            if (m_drvQXRecorder != null) 
            { 
                return m_drvQXRecorder.Index;
            }
            else 
            { 
                return 0; 
            }
        }

        /// <summary>
        /// Subclasses add their filter-frequency lists to m_FilterFrequencies here. It is called
        /// once, from this class's constructor.
        /// </summary>
        protected abstract void FillFilterLists();

        /// <summary>
        /// The getter asserts that a connector exists and then reports UserDefined whatever the
        /// connector holds. The setter discards the value.
        /// </summary>
        protected Perception.CommonApi.APIWrapper.Interfaces.Enums.EngineeringUnit PhysicalUnits
        {
            get
            {
                Perception.Win32.percLib32.PERC_ASSERT_ERROR(m_Connector != null, "");
                return Perception.CommonApi.APIWrapper.Interfaces.Enums.EngineeringUnit.UserDefined;
            }
            set
            {
            }
        }


        protected string GetDeviceID()
        {
            return m_drvQXRecorder.GetDeviceID();
        }

        /// <summary>
        /// Both accessors use analog-in channel 0 of a connector freshly fetched from the recorder,
        /// not m_Channel. The setter calls UpdateChannelInCommonAPI even when no connector is
        /// available. It reports any exception through the assertion helper and then swallows it,
        /// so callers see no failure. The getter returns an empty string when the recorder or
        /// connector is missing, which makes ReadCommonSettings fall back to the physical name.
        /// </summary>
        protected virtual string ChannelName
        {
            set
            {
                try
                {
                    Perception.CommonApi.APIWrapper.Interfaces.IConnector con = m_drvQXRecorder.GetConnector();
                    if (con != null)
                    {
                        // Analog-in channel 0 of the connector is used no matter which
                        // m_ChannelIndex this object was built with.
                        Perception.CommonApi.APIWrapper.Interfaces.IAnalogInChannel IAIport = con.GetAnalogInChannel(0);
                        IAIport.Name = value;
                    }
                    UpdateChannelInCommonAPI();

                }
                catch (Exception ex)
                {
                    Perception.Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                }
            }
            get
            {
                string Name = string.Empty;
                // The assertion only reports a missing recorder. The null check that follows still
                // guards the access and leaves Name empty.
                Perception.Win32.percLib32.PERC_ASSERT_ERROR(m_drvQXRecorder != null, "Unable to collect the channel name without the QX recorder interface");
                if (m_drvQXRecorder != null)
                {
                    Perception.CommonApi.APIWrapper.Interfaces.IConnector con = m_drvQXRecorder.GetConnector();
                    if (con != null)
                    {
                        Perception.CommonApi.APIWrapper.Interfaces.IAnalogInChannel IAIport = con.GetAnalogInChannel(0);
                        Name = IAIport.Name;
                    }
                }
                return Name;
            }

        }

        /// <summary>
        /// No QX-specific defaults are added; only the base defaults apply.
        /// </summary>
        protected override void InitDefaultSettingsInternal()
        {
            base.InitDefaultSettingsInternal();
        }

        /// <summary>
        /// Restores the defaults in this order: an empty name, so ReadCommonSettings shows the
        /// physical name; a Butterworth filter at cut-off 1 on the first signal; then a high sample
        /// rate of 100.0. The filter is set before the rate, so SetSampleRate may clip the 1 Hz
        /// cut-off if the list for 100.0 does not contain it. A null first signal skips both the
        /// filter and the rate.
        /// </summary>
        public void SetPersistentDefaultSettings()
        {
            Perception.Driver.Base.Setting<string> NameSetting = new Perception.Driver.Base.Setting<string>((int)PerceptionDriver.PlazaScSettingItem.Name, string.Empty);
            SetChannelName(NameSetting);
            Perception.CommonApi.APIWrapper.Interfaces.ISignal Signal = m_Channel.Signals[0];
            if (Signal != null)
            {
                Perception.CommonApi.APIWrapper.IAnalogInSignal aiSignal = Signal as Perception.CommonApi.APIWrapper.IAnalogInSignal;
                if(aiSignal != null)
                {
                    // The filter is applied only when the first signal is an analog-in signal. The
                    // sample rate below is set for any non-null signal.
                    aiSignal.setFilter(Perception.Driver.CommonAPI.Enums.LowpassFilterCharacteristic.Butterworth, Convert.ToDecimal(1));
                }

                // SetSampleRate writes the rate actually applied back into this local, and it is
                // not used afterwards.
                double SampleRate = 100.0;
                SetSampleRate(true, ref SampleRate);
            }
        }

        /// <summary>
        /// No calibration or verification data is kept for this channel. The dates are reported as
        /// DateTime.MinValue and the labs as empty strings, with no conflicts.
        /// </summary>
        protected override void ReadCalibrationInfo(ref System.DateTime CalibrationDate, ref int CalibrationDateConflict, ref System.DateTime VerificationDate, ref int VerificationDateConflict, ref string CalibrationLab, ref int CalibrationLabConflict, ref string VerificationLab, ref int VerificationLabConflict)
        {
            CalibrationDate = DateTime.MinValue;
            CalibrationDateConflict = 0;
            VerificationDate = DateTime.MinValue;
            VerificationDateConflict = 0;
            CalibrationLab = string.Empty;
            CalibrationLabConflict = 0;
            VerificationLab = string.Empty;
            VerificationLabConflict = 0;
        }

        /// <summary>
        /// Only the physical name carries a value, built by FormatPhysicalName. The serial number,
        /// type and software version are reported empty.
        /// </summary>
        protected override void ReadInfoSettings(ref string PhysicalName, ref int PhysicalNameConflict, ref string SerialNumber, ref int SerialNumberConflict, ref string Type, ref int TypeConflict, ref string SoftwareVersion, ref int SoftwareVersionConflict)
        {
            PhysicalName = FormatPhysicalName();
            PhysicalNameConflict = 0;
            SerialNumber = string.Empty;
            SerialNumberConflict = 0;
            Type = string.Empty;
            TypeConflict = 0;
            SoftwareVersion = string.Empty;
            SoftwareVersionConflict = 0;
        }

        /// <summary>
        /// Amplifier power and output are always reported disabled and the power status Off, with
        /// no conflicts.
        /// </summary>
        protected override void ReadPowerControlsettings(ref bool AmplifierPowerEnabled, ref int AmplifierPowerEnabledConflict, ref bool AmplifierOutEnabled, ref int AmplifierOutEnabledConflict, ref PerceptionDriver.PlazaChPowerStatus PowerStatus, ref int PowerStatusConflict)
        {
            AmplifierPowerEnabled = false;
            AmplifierPowerEnabledConflict = 0;
            AmplifierOutEnabled = false;
            AmplifierOutEnabledConflict = 0;
            PowerStatus = PerceptionDriver.PlazaChPowerStatus.Off;
            PowerStatusConflict = 0;
        }

        /// <summary>
        /// The pulse detector is always reported Off with a zero window.
        /// </summary>
        protected override void ReadPulseDetectorSettings(ref PerceptionDriver.PlazaPulseDetectorMode DetectorMode, ref int DetectorModeConflict, ref double PulseDetectorWindow, ref int PulseDetectorWindowConflict)
        {
            DetectorMode = PerceptionDriver.PlazaPulseDetectorMode.Off;
            DetectorModeConflict = 0;
            PulseDetectorWindow = 0;
            PulseDetectorWindowConflict = 0;
        }

        /// <summary>
        /// Bridge balancing is reported as NotSupported, with auto-balancing disabled and zero
        /// values.
        /// </summary>
        protected override void ReadBridgeBalancingSettings(ref bool AutoBalancingEnabled, ref int AutoBalancingEnabledConflict, ref double BalanceValue, ref int BalanceValueConflict, ref int GroupBalanceSelection, ref int GroupBalanceSelectionConflict, ref PerceptionDriver.PlazaBalanceStatus BalanceStatus, ref int BalanceStatusConflict)
        {
            AutoBalancingEnabled = false;
            AutoBalancingEnabledConflict = 0;
            BalanceValue = 0;
            BalanceValueConflict = 0;
            GroupBalanceSelection = 0;
            GroupBalanceSelectionConflict = 0;
            BalanceStatus = PerceptionDriver.PlazaBalanceStatus.NotSupported;
            BalanceStatusConflict = 0;
        }

        /// <summary>
        /// The mode comes from the subclass through GetCommonChannelMode. Enabled and
        /// SamplingEnabled both mirror ChannelEnabled. The signal conditioner type is always
        /// reported as Voltage, and every conflict is zero.
        /// </summary>
        protected override void ReadCommonSettings(Perception.Driver.Base.CommonChannelSettingsBlock settingsBlock)
        {
            settingsBlock.Mode.Value = GetCommonChannelMode();
            settingsBlock.Mode.Conflict = 0;

            settingsBlock.SamplingEnabled.Value = settingsBlock.Enabled.Value = this.ChannelEnabled;
            settingsBlock.SamplingEnabled.Conflict = settingsBlock.Enabled.Conflict = 0;

            // ChannelName is read twice here, and each read queries the connector. An empty or
            // unavailable name is replaced by FormatPhysicalName, for example "Ch " followed by
            // the connector name and the channel index.
            if (string.IsNullOrEmpty(ChannelName))
            {
                settingsBlock.Name.Value = FormatPhysicalName();
            }
            else
            {
                settingsBlock.Name.Value = ChannelName;
            }
            settingsBlock.Name.Conflict = 0;

            settingsBlock.SignalConditionerType.Value = (int)PerceptionDriver.PlazaScSignalConditionerType.Voltage;
            settingsBlock.SignalConditionerType.Conflict = 0;
        }

        /// <summary>
        /// The base class handles the whole mask first. Afterwards only the Name and Enabled bits
        /// get QX-specific handling; other masked items are left to the base.
        /// </summary>
        protected override void WriteCommonSettings(PerceptionDriver.PlazaScSettingItem Mask, Perception.Driver.Base.CommonChannelSettingsBlock settingsBlock)
        {
            base.WriteCommonSettings(Mask, settingsBlock);

            if (MaskBitSet((int)Mask, (int)PerceptionDriver.PlazaScSettingItem.Name))
            {
                SetChannelName(settingsBlock.Name);
            }

            if (MaskBitSet((int)Mask, (int)PerceptionDriver.PlazaScSettingItem.Enabled))
            {
                this.ChannelEnabled = settingsBlock.Enabled.Value;
            }
        }


        /// <summary>
        /// The conflict is cleared after the setter runs. Because the ChannelName setter swallows
        /// its exceptions, a failed write still reports no conflict.
        /// </summary>
        private void SetChannelName(Perception.Driver.Base.Setting<string> Name)
        {
            ChannelName = Name.Value;
            Name.Conflict = 0;
        }

        /// <summary>
        /// Always reports DC input coupling and differential signal coupling. Period, reference
        /// level, impedance and compensation range are reported as zero, with no conflicts.
        /// </summary>
        protected override void ReadCouplingSettings(ref PerceptionDriver.PlazaInputCoupling InCoupling, ref int InCouplingConflict, ref PerceptionDriver.PlazaSignalCoupling SigCoupling, ref int SigCouplingConflict, ref double MeasuringPeriod, ref int PeriodConflict, ref double ReferenceLevel, ref int RefLevelConflict, ref double Impedance, ref int ImpedanceConflict, ref double CompensationRangeMin, ref int CompensationRangeMinConflict, ref double CompensationRangeMax, ref int CompensationRangeMaxConflict)
        {
            InCoupling = PerceptionDriver.PlazaInputCoupling.DC;
            InCouplingConflict = 0;
            SigCoupling = PerceptionDriver.PlazaSignalCoupling.Differential;
            SigCouplingConflict = 0;
            MeasuringPeriod = 0;
            PeriodConflict = 0;
            ReferenceLevel = 0;
            RefLevelConflict = 0;
            Impedance = 0;
            ImpedanceConflict = 0;
            CompensationRangeMin = 0;
            CompensationRangeMinConflict = 0;
            CompensationRangeMax = 0;
            CompensationRangeMaxConflict = 0;
        }

        /// <summary>
        /// All range values are reported as zero except Span, which is fixed at 10. Variable gain
        /// is off and every conflict is zero.
        /// </summary>
        protected override void ReadInputRangeSettings(ref double UpperValue, ref int UpperValueConflict, ref double LowerValue, ref int LowerValueConflict, ref double ActualUpperValue, ref int ActualUpperValueConflict, ref double ActualLowerValue, ref int ActualLowerValueConflict, ref double Span, ref int SpanConflict, ref double Offset, ref int OffsetConflict, ref double Gain, ref int GainConflict, ref bool VariableGain, ref int VariableGainConflict)
        {
            UpperValue = 0;
            UpperValueConflict = 0;
            LowerValue = 0;
            LowerValueConflict = 0;
            ActualUpperValue = 0;
            ActualUpperValueConflict = 0;
            ActualLowerValue = 0;
            ActualLowerValueConflict = 0;
            Span = 10;
            SpanConflict = 0;
            Offset = 0;
            OffsetConflict = 0;
            Gain = 0;
            GainConflict = 0;
            VariableGain = false;
            VariableGainConflict = 0;

        }

        /// <summary>
        /// Reports the identity scaling: multiplier 1, offset 0 and units "??". Only the offset is
        /// marked as a conflict.
        /// </summary>
        protected override void ReadUserScalingSettings(ref double Multiplier, ref int MultiplierConflict, ref double Offset, ref int OffsetConflict, ref string UserUnits, ref int UserUnitsConflict)
        {
            Multiplier = 1;
            MultiplierConflict = 0;
            Offset = 0;
            OffsetConflict = 1; // set always to conflict and add it in the driver implementation
            UserUnits = "??";
            UserUnitsConflict = 0;
        }

        /// <summary>
        /// Returns without assigning anything, so every ref parameter keeps the value the caller
        /// passed in.
        /// </summary>
        protected override void ReadTriggerLevels(ref PerceptionDriver.PlazaTriggerMode TriggerMode, ref int ModeConflict, ref double PrimaryLevel, ref int PrimaryLevelConflict, ref double SecondaryLevel, ref int SecondaryLevelConflict, ref PerceptionDriver.PlazaTriggerDirection Direction, ref int DirectionConflict, ref double Hysteresis, ref int HysteresisConflict, ref bool DeltaTimeTriggerWindowEnabled, ref int DeltaTimeTriggerWindowEnabledConflict, ref double DeltaTimeTriggerWindow, ref int DeltaTimeTriggerWindowConflict, ref int ChannelSelect, ref int ChannelSelectConflict)
        {
            return;
        }

        /// <summary>
        /// Reads the sensor of the connector's analog-in channel 0. If the connector is missing or
        /// is not an analog-in connector, the method asserts and returns early, leaving every ref
        /// parameter as the caller passed it. Otherwise the name and type come from the sensor and
        /// the status is queried live from the device. The data source, TEDS flags and
        /// linearization are fixed values, and the linearization data is an empty array.
        /// </summary>
        protected override void ReadSensorSettings(ref string Name, ref int NameConflict, ref PerceptionDriver.PlazaSensorType SensorType, ref int SensorTypeConflict, ref PerceptionDriver.PlazaSensorDataSource SensorDataSource, ref int SensorDataSourceConflict, ref bool AutoDetectTEDS, ref int AutoDetectTEDSConflict, ref bool EnableTEDS, ref int EnableTEDSConflict, ref PerceptionDriver.PlazaLinearizationType LinearizationType, ref int LinearizationTypeConflict, ref System.Array LinearizationData, ref int LinearizationDataConflict, ref PerceptionDriver.PlazaSensorStatus sensorStatus, ref int sensorStatusConflict)
        {

            Perception.CommonApi.APIWrapper.Interfaces.ISensor sensor;
            Perception.CommonApi.APIWrapper.Interfaces.IConnector con = m_drvQXRecorder.GetConnector();
            Perception.Win32.percLib32.PERC_ASSERT_ERROR(con != null, "");
            if (con == null)
            {
                return;
            }
            if (con.isAnalogInConnector())
            {
                Perception.CommonApi.APIWrapper.Interfaces.IAnalogInChannel analogInPort = (Perception.CommonApi.APIWrapper.Interfaces.IAnalogInChannel)con.GetAnalogInChannel(0);
                sensor = analogInPort.AnalogInSensor;
            }
            else
            {
                Perception.Win32.percLib32.PERC_ASSERT_FAILURE_MSG("Attempting to read sensor settings in Connector that is not of type AnalogIn");
                return;
            }
            Name = sensor.UniqueName;
            NameConflict = 0;
            // Only a SmartSensor maps to a sensor type other than None; see
            // ConvertToPlazaSensorType.
            SensorType = ConvertToPlazaSensorType(sensor);
            SensorTypeConflict = 0;
            SensorDataSource = PerceptionDriver.PlazaSensorDataSource.DAQmx;
            SensorDataSourceConflict = 0;
            AutoDetectTEDS = true;
            AutoDetectTEDSConflict = 0;
            EnableTEDS = true;
            EnableTEDSConflict = 0;
            LinearizationType = ConvertToPlazaLinType(sensor);
            LinearizationTypeConflict = 0;
            LinearizationData = new double[0];
            LinearizationDataConflict = 0;
            sensorStatus = GetSensorStatusFromQX();
            sensorStatusConflict = 0;
        }


        /// <summary>
        /// Makes two device queries for m_Channel through the mainframe's QX device: overflow state
        /// and connection state. A disconnected channel wins over overflow. For example,
        /// NotConnected with MeasValOverflow gives Disconnected. A connected channel with
        /// MeasValOverflow gives OverflowDetected. A connected channel with any other overflow
        /// value gives Normal.
        /// </summary>
        protected virtual PerceptionDriver.PlazaSensorStatus GetSensorStatusFromQX()
        {
            bool overFlow = false;
            bool channelConnected = true;
            
            Perception.CommonApi.APIWrapper.Interfaces.Enums.EChannelOverflowValueType overflowValueType = ((Perception.CommonApi.APIWrapper.Interfaces.IDevice)m_drvQXRecorder.Mainframe.QXDevice).getOverFlowStatus(m_Channel);
            if(((Perception.CommonApi.APIWrapper.Interfaces.IDevice)m_drvQXRecorder.Mainframe.QXDevice).getChannelConnectedStatus(m_Channel) ==
                Perception.CommonApi.APIWrapper.Interfaces.Enums.EChannelConnectedValueType.NotConnected)
            {
                channelConnected = false;
            }

            if(overflowValueType == Perception.CommonApi.APIWrapper.Interfaces.Enums.EChannelOverflowValueType.MeasValOverflow)
            {
                overFlow = true;
            }
            if (channelConnected)
            {
                if (overFlow)
                {
                    return (PerceptionDriver.PlazaSensorStatus.OverflowDetected);
                }
                return (PerceptionDriver.PlazaSensorStatus.Normal);
            }
            
            return (PerceptionDriver.PlazaSensorStatus.Disconnected);
        }
        /// <summary>
        /// Maps a raw status word to a connection state through bit 0. For example, 0x2 gives
        /// Disconnected and 0x3 gives Normal.
        /// </summary>
        private PerceptionDriver.PlazaSensorStatus CheckStatusConnected(ulong StatusValue)
        {
            if ((StatusValue & STATUS_ENABLED) == 0)
            {
                return PerceptionDriver.PlazaSensorStatus.Disconnected;
            }
            else
            {
                return PerceptionDriver.PlazaSensorStatus.Normal;
            }
        }


        /// <summary>
        /// Maps a raw status word to an overflow state through bit 0. For example, 0x1 gives
        /// OverflowDetected and 0x2 gives Normal.
        /// </summary>
        private PerceptionDriver.PlazaSensorStatus CheckOverFlowStatus(ulong StatusValue)
        {
            if ((StatusValue & OVERFLOW_FOUND) != 0)
            {
                return PerceptionDriver.PlazaSensorStatus.OverflowDetected;
            }
            else
            {
                return PerceptionDriver.PlazaSensorStatus.Normal;
            }
        }

    

        /// <summary>
        /// After the base handling, each item whose bit is set in Mask is copied, together with the
        /// caller's conflict value, into the cached m_Sensor* settings. Nothing is written to the
        /// sensor object itself here. UpdateChannelInCommonAPI runs whatever the mask is, including
        /// an empty mask.
        /// </summary>
        protected override void WriteSensorSettings(PerceptionDriver.PlazaSensorSettingItem Mask, ref string Name, ref int NameConflict, ref PerceptionDriver.PlazaSensorType SensorType, ref int SensorTypeConflict, ref PerceptionDriver.PlazaSensorDataSource SensorDataSource, ref int SensorDataSourceConflict, ref bool AutoDetectTEDS, ref int AutoDetectTEDSConlfict, ref bool EnableTEDS, ref int EnableTEDSConlfict, ref PerceptionDriver.PlazaLinearizationType LinearizationType, ref int LinearizationTypeConflict, ref System.Array LinearizationData, ref int LinearizationDataConflict, ref PerceptionDriver.PlazaSensorStatus sensorStatus, ref int sensorStatusConflict)
        {

            base.WriteSensorSettings(Mask, ref Name, ref NameConflict, ref SensorType, ref SensorTypeConflict, ref SensorDataSource, ref SensorDataSourceConflict, ref AutoDetectTEDS, ref AutoDetectTEDSConlfict, ref EnableTEDS, ref EnableTEDSConlfict, ref LinearizationType, ref LinearizationTypeConflict, ref LinearizationData, ref LinearizationDataConflict, ref sensorStatus, ref sensorStatusConflict);


            if ( ((int)Mask & (int)PerceptionDriver.PlazaSensorSettingItem.PlazaSensorSettingName) != 0)
            {
                this.m_SensorName.Value = Name;
                this.m_SensorName.Conflict = NameConflict;
            }

            if (((int)Mask & (int)PerceptionDriver.PlazaSensorSettingItem.PlazaSensorSettingType) != 0)
            {
                this.m_SensorType.Value = SensorType;
                this.m_SensorType.Conflict = SensorTypeConflict;
            }

            if (((int)Mask & (int)PerceptionDriver.PlazaSensorSettingItem.PlazaSensorSettingDataSource) != 0)
            {
                this.m_SensorDataSource.Value = SensorDataSource;
                this.m_SensorDataSource.Conflict = SensorDataSourceConflict;
            }

            if (((int)Mask & (int)PerceptionDriver.PlazaSensorSettingItem.PlazaSensorSettingAutoDetectTeds) != 0)
            {
                this.m_AutoDetectTEDS.Value = AutoDetectTEDS;
                this.m_AutoDetectTEDS.Conflict = AutoDetectTEDSConlfict;
            }
            if (((int)Mask & (int)PerceptionDriver.PlazaSensorSettingItem.PlazaSensorSettingEnableTeds) != 0)
            {
                this.m_EnableTEDS.Value = EnableTEDS;
                this.m_EnableTEDS.Conflict = EnableTEDSConlfict;
            }

            if (((int)Mask & (int)PerceptionDriver.PlazaSensorSettingItem.PlazaSensorSettingLinearizationType) != 0)
            {
                this.m_SensorLinearizationType.Value = LinearizationType;
                this.m_SensorLinearizationType.Conflict = LinearizationTypeConflict;
            }

            if (((int)Mask & (int)PerceptionDriver.PlazaSensorSettingItem.PlazaSensorSettingLinearizationData) != 0)
            {
                // The cast requires LinearizationData to be a double[]. Any other array type
                // throws InvalidCastException.
                this.m_SensorLinearizationData.Value = (double[])LinearizationData;
                this.m_SensorLinearizationData.Conflict = LinearizationDataConflict;
            }
            if (((int)Mask & (int)PerceptionDriver.PlazaSensorSettingItem.PlazaSensorSettingSensorStatus) != 0)
            {
                this.m_SensorStatus.Value = sensorStatus;
                this.m_SensorStatus.Conflict = sensorStatusConflict;
            }

            UpdateChannelInCommonAPI();
        }


        /// <summary>
        /// Returns None for every sensor; the sensor argument is not read.
        /// </summary>
        private PerceptionDriver.PlazaLinearizationType ConvertToPlazaLinType(Perception.CommonApi.APIWrapper.Interfaces.ISensor sensor)
        {
            return PerceptionDriver.PlazaLinearizationType.None;
        }
        /// <summary>
        /// SmartSensor maps to Driver. Every other sensor type maps to None.
        /// </summary>
        private PerceptionDriver.PlazaSensorType ConvertToPlazaSensorType(Perception.CommonApi.APIWrapper.Interfaces.ISensor sensor)
        {
            if (sensor.SensorType == Perception.CommonApi.APIWrapper.Interfaces.Enums.ESensorType.SmartSensor)
                return PerceptionDriver.PlazaSensorType.Driver;
            else
                return PerceptionDriver.PlazaSensorType.None;
        }


        /// <summary>
        /// Excitation is always reported disabled, with type None, zero voltage and zero current.
        /// </summary>
        protected override void ReadExcitationSettings(ref bool Enable, ref int EnableConflict, ref PerceptionDriver.PlazaExcitationType Type, ref int TypeConflict, ref double Voltage, ref int VoltageConflict, ref double Current, ref int CurrentConflict)
        {
            Enable = false;
            EnableConflict = 0;
            Type = PerceptionDriver.PlazaExcitationType.None;
            TypeConflict = 0;
            Voltage = 0;
            VoltageConflict = 0;
            Current = 0;
            CurrentConflict = 0;
        }


        /// <summary>
        /// Reads the filter from m_Channel's analog-in signal. If m_Channel is not an analog-in
        /// channel or has no signal, the method returns and leaves the ref parameters untouched.
        /// The mode is always On and the tracking ratio 1. The low-band parameters are never
        /// assigned. Exceptions are reported and swallowed.
        /// </summary>
        protected override void ReadFilterSettings(ref PerceptionDriver.PlazaFilterType Type, ref int TypeConflict, ref PerceptionDriver.PlazaFilterMode Mode, ref int ModeConflict, ref double TrackingRatio, ref int TrackingRatioConflict, ref double Frequency, ref int FrequencyConflict, ref double TrackingRatioLow, ref int TrackingRatioLowConflict, ref double FrequencyLow, ref int FrequencyLowConflict)
        {
            try
            {
                Perception.CommonApi.APIWrapper.Interfaces.IAnalogInChannel aic = m_Channel as Perception.CommonApi.APIWrapper.Interfaces.IAnalogInChannel;
                if (aic == null)
                {
                    return;
                }
                Perception.CommonApi.APIWrapper.IAnalogInSignal analogInSignal = aic.AnalogInSignal;
                if (analogInSignal != null)
                {
                    Type = ConvertToPlazaFilterType(analogInSignal.Filter);
                    TypeConflict = 0;
                    Mode = ConvertToPlazaFilterMode(analogInSignal.Filter.Type);
                    ModeConflict = 0;
                    TrackingRatio = 1;
                    TrackingRatioConflict = 0;
                    try
                    {
                        // Frequency is cleared first, so a failed decimal-to-double conversion
                        // leaves it at 0 rather than at the caller's value.
                        Frequency = 0;
                        
                        Frequency = Convert.ToDouble(analogInSignal.Filter.Frequency);
                    }
                    catch (Exception ex)
                    {
                        Perception.Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                    }
                    FrequencyConflict = 0;
                }
            }
            catch (Exception ex2)
            {
                Perception.Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex2);
            }
        }

        /// <summary>
        /// Returns On for every filter type; the argument is not read.
        /// </summary>
        private PerceptionDriver.PlazaFilterMode ConvertToPlazaFilterMode(Perception.Driver.CommonAPI.Enums.FilterTypes filterType)
        {
            return PerceptionDriver.PlazaFilterMode.On;
        }


        /// <summary>
        /// Lowpass filters map by characteristic: Bessel gives Bessel, and Butterworth or any other
        /// characteristic gives Butterworth. HIGHPASS gives Bessel. OFF, ANTIALIASING and unlisted
        /// types give Butterworth.
        /// </summary>
        private PerceptionDriver.PlazaFilterType ConvertToPlazaFilterType(Perception.CommonApi.APIWrapper.Interfaces.IFilter filter)
        {
            switch (filter.Type)
            {
                case Perception.Driver.CommonAPI.Enums.FilterTypes.OFF:
                    return PerceptionDriver.PlazaFilterType.Butterworth;
                case Perception.Driver.CommonAPI.Enums.FilterTypes.ANTIALIASING:
                    return PerceptionDriver.PlazaFilterType.Butterworth;
                case Perception.Driver.CommonAPI.Enums.FilterTypes.LOWPASS:
                    if (filter.Characteristic == Perception.Driver.CommonAPI.Enums.LowpassFilterCharacteristic.Bessel)
                        return PerceptionDriver.PlazaFilterType.Bessel;
                    else if (filter.Characteristic == Perception.Driver.CommonAPI.Enums.LowpassFilterCharacteristic.Butterworth)
                        return PerceptionDriver.PlazaFilterType.Butterworth;
                    else
                        return PerceptionDriver.PlazaFilterType.Butterworth;

                case Perception.Driver.CommonAPI.Enums.FilterTypes.HIGHPASS:
                    return PerceptionDriver.PlazaFilterType.Bessel;

                default:
                    return PerceptionDriver.PlazaFilterType.Butterworth;

            }
        }

        /// <summary>
        /// Turns a Plaza filter type into the lowpass characteristic used as the key into
        /// m_FilterFrequencies. Each "Off" variant maps like its "on" partner; for example,
        /// BesselOff gives Bessel. Types not listed, such as TMs, give No.
        /// </summary>
        protected Perception.Driver.CommonAPI.Enums.LowpassFilterCharacteristic ConvertPlazaToQuantumXFilterCharacteristics(PerceptionDriver.PlazaFilterType type)
        {
            Perception.Driver.CommonAPI.Enums.LowpassFilterCharacteristic Characteristic = Perception.Driver.CommonAPI.Enums.LowpassFilterCharacteristic.No;
            switch (type)
            {
                case PerceptionDriver.PlazaFilterType.Butterworth:
                case PerceptionDriver.PlazaFilterType.ButterworthOff:
                    Characteristic = Perception.Driver.CommonAPI.Enums.LowpassFilterCharacteristic.Butterworth;
                    break;
                case PerceptionDriver.PlazaFilterType.Bessel:
                case PerceptionDriver.PlazaFilterType.BesselOff:
                    Characteristic = Perception.Driver.CommonAPI.Enums.LowpassFilterCharacteristic.Bessel;
                    break;                
                case PerceptionDriver.PlazaFilterType.Diff:
                case PerceptionDriver.PlazaFilterType.DiffOff:
                    Characteristic = Perception.Driver.CommonAPI.Enums.LowpassFilterCharacteristic.Diff;
                    break;
                default:
                    Characteristic = Perception.Driver.CommonAPI.Enums.LowpassFilterCharacteristic.No;
                    break;
            }
            return Characteristic;
        }

        /// <summary>
        /// The filter type is applied first and keeps the current cut-off frequency. Whenever the
        /// type is written, or when the Frequency bit is set, the requested frequency is clipped
        /// against the list for the current sample rate and sent to the signal. The clipped
        /// frequency, and Butterworth substituted for an unexpected type, are written back through
        /// the ref parameters.
        /// </summary>
        protected override void WriteFilterSettings(PerceptionDriver.PlazaScFilterItem Mask, ref PerceptionDriver.PlazaFilterType Type, ref int TypeConflict, ref PerceptionDriver.PlazaFilterMode Mode, ref int ModeConflict, ref double TrackingRatio, ref int TrackingRatioConflict, ref double Frequency, ref int FrequencyConflict, ref double TrackingRatioLow, ref int TrackingRatioLowConflict, ref double FrequencyLow, ref int FrequencyLowConflict)
        {

            // NaN marks that the sample rate has not been read. It stays NaN only when neither the
            // type nor the frequency is written, and then the rate check below is skipped.
            double OldRate = double.NaN;

            try
            {
                Perception.CommonApi.APIWrapper.Interfaces.IAnalogInChannel aic = m_Channel as Perception.CommonApi.APIWrapper.Interfaces.IAnalogInChannel;
                if (aic == null)
                {
                    return;
                }
                Perception.CommonApi.APIWrapper.IAnalogInSignal analogInSignal = aic.AnalogInSignal;
                if (analogInSignal != null)
                {
                    bool shouldSetFilter = false;
                    bool sendFilterWork = false;
                    if (MaskBitSet((int)Mask, (int)PerceptionDriver.PlazaScFilterItem.FilterType))
                    {
                        shouldSetFilter = true;
                        switch (Type)
                        {
                            case PerceptionDriver.PlazaFilterType.Butterworth:
                            case PerceptionDriver.PlazaFilterType.ButterworthOff:
                                analogInSignal.setFilter(Perception.Driver.CommonAPI.Enums.LowpassFilterCharacteristic.Butterworth, analogInSignal.Filter.Frequency);
                                sendFilterWork = true;
                                break;
                            case PerceptionDriver.PlazaFilterType.Bessel:
                            case PerceptionDriver.PlazaFilterType.BesselOff:
                                analogInSignal.setFilter(Perception.Driver.CommonAPI.Enums.LowpassFilterCharacteristic.Bessel, analogInSignal.Filter.Frequency);
                                sendFilterWork = true;
                                break;
                            // An unsupported type is reported, replaced with Butterworth in the
                            // caller's ref Type, and applied as Butterworth.
                            default:
                                Perception.Win32.percLib32.PERC_ASSERT_FAILURE_MSG(string.Format("Unexpected filter type: {0}!", Type));
                                Type = PerceptionDriver.PlazaFilterType.Butterworth;
                                analogInSignal.setFilter(Perception.Driver.CommonAPI.Enums.LowpassFilterCharacteristic.Butterworth, analogInSignal.Filter.Frequency);
                                sendFilterWork = true;
                                break;
                        }
                    }
                    if ( sendFilterWork || MaskBitSet((int)Mask, (int)PerceptionDriver.PlazaScFilterItem.Frequency))
                    {
                        OldRate = GetSampleRate(true);
                        // The list is chosen by the Type parameter. When the FilterType bit is
                        // clear, this is whatever type the caller passed. With no matching list,
                        // the requested frequency is sent unclipped.
                        DrvQuantumXFilterList currentList = m_FilterFrequencies.GetListForSampleRate(ConvertPlazaToQuantumXFilterCharacteristics(Type), Perception.CommonApi.APIWrapper.Interfaces.Enums.EDataRateDomainType.Decimal, OldRate);
                        if (currentList != null)
                        {
                            Frequency = currentList.ClipToValidFrequency(Frequency);
                        }
                        shouldSetFilter = true;
                        analogInSignal.setFrequency(Convert.ToDecimal(Frequency));
                    }
                    if (shouldSetFilter)
                    {
                        UpdateChannelInCommonAPI();
                        // Changing the filter must not change the sample rate. The check compares
                        // the rates for exact double equality.
                        if (!double.IsNaN(OldRate))
                        {
                            Perception.Win32.percLib32.PERC_ASSERT_ERROR(GetSampleRate(true) == OldRate, "The samplerate has changed after updating the filter, this may not happen!");
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                Perception.Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            }
            // Runs after an exception as well, because the catch falls through. After a successful
            // write the channel is therefore updated twice. The early return for a non-analog-in
            // channel skips this call.
            UpdateChannelInCommonAPI();

        }

        /// <summary>
        /// Fires a sensor-settings event only when the live status differs from the cached
        /// m_SensorStatus. Repeated polls while the state stays the same fire nothing.
        /// </summary>
        internal void SlowUpdatePoll()
        {
            PerceptionDriver.PlazaSensorStatus value = GetSensorStatusFromQX();
            if (value != this.m_SensorStatus.Value)
            {
                this.m_SensorStatus.Value = value;
                UpdateAndFireSensorSettingsChanged();
            }

        }

        /// <summary>
        /// Always reports a type K thermocouple on the Celsius scale.
        /// </summary>
        protected override void ReadThermoCoupleSettings(ref PerceptionDriver.PlazaThermoCoupleType Type, ref int TypeConflict, ref PerceptionDriver.PlazaThermoCoupleScale Scale, ref int ScaleConflict)
        {
            Type = PerceptionDriver.PlazaThermoCoupleType.ePlazaThermoCoupleType_K;
            TypeConflict = 0;
            Scale = PerceptionDriver.PlazaThermoCoupleScale.Celsius;
            ScaleConflict = 0;
        }

        /// <summary>
        /// Returns without assigning anything, so the caller's values pass through unchanged.
        /// </summary>
        protected override void ReadTestSignalSettings(ref PerceptionDriver.PlazaTestSignalType Type, ref int TypeConflict, ref PerceptionDriver.PlazaTestSignalMode Mode, ref int ModeConflict, ref double Frequency, ref int FrequencyConflict, ref double Amplitude, ref int AmplitudeConflict, ref double Offset, ref int OffsetConflict)
        {
            return;
        }

        /// <summary>
        /// Only the high rate is handled. A call with high false does nothing and leaves NewValue
        /// unchanged. The filter is first brought in line with the requested rate without an event,
        /// and then the rate is set. Afterwards the rate actually applied is read back into
        /// NewValue. The filter is reconciled again from the old rate to that rate, and this second
        /// call fires the capability event when the two rates fall under different lists.
        /// </summary>
        internal virtual void SetSampleRate(bool high, ref double NewValue)
        {
            if (high)
            {
                Perception.CommonApi.APIWrapper.Interfaces.ISignal theSignal;
                double OldRate = double.NaN;
                try
                {
                    theSignal = m_Channel.Signals[0];
                    OldRate = theSignal.Samplerate;
                    
                    // Adjusts the cut-off before the rate changes, so the signal never runs with a
                    // cut-off that is invalid for the new rate. No event is fired yet, because the
                    // final rate is not known.
                    UpdateFilterSettingsToSampleRate(OldRate, NewValue, false);
                    theSignal.Samplerate = NewValue;
                }
                catch (Exception ex)
                {
                    Perception.Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                }
                // The signal is read again outside the try, so the caller receives the rate the
                // device reports even when setting it failed.
                theSignal = m_Channel.Signals[0];
                NewValue = theSignal.Samplerate;

                UpdateFilterSettingsToSampleRate(OldRate, NewValue);
                UpdateChannelInCommonAPI();
            }
        }

        /// <summary>
        /// Both lists are looked up for the characteristic of the cached m_FilterType and the
        /// decimal domain. When both lookups return the same list object, including both null,
        /// nothing changes and no event fires. Otherwise the current cut-off is read back. It is
        /// clipped only when a new list exists and does not contain the cut-off exactly, and the
        /// capability event fires when FireEvent is true.
        /// </summary>
        private void UpdateFilterSettingsToSampleRate(double oldRate, double NewRate, bool FireEvent = true)
        {
            DrvQuantumXFilterList oldList = m_FilterFrequencies.GetListForSampleRate(ConvertPlazaToQuantumXFilterCharacteristics(this.m_FilterType.Value), Perception.CommonApi.APIWrapper.Interfaces.Enums.EDataRateDomainType.Decimal, oldRate);

            DrvQuantumXFilterList theNewList = m_FilterFrequencies.GetListForSampleRate(ConvertPlazaToQuantumXFilterCharacteristics(this.m_FilterType.Value), Perception.CommonApi.APIWrapper.Interfaces.Enums.EDataRateDomainType.Decimal, NewRate);

            if ( oldList == theNewList )
                return;
            // get current settings
            int IGNORE = 0;
            PerceptionDriver.PlazaFilterType Type = PerceptionDriver.PlazaFilterType.TMs;
            PerceptionDriver.PlazaFilterMode Mode = PerceptionDriver.PlazaFilterMode.Off;
            double dblIGNORE = double.NaN;
            double Frequency = double.NaN;
            ReadFilterSettings(ref Type, ref IGNORE, ref Mode, ref IGNORE, ref dblIGNORE, ref IGNORE,
                ref Frequency, ref IGNORE, ref dblIGNORE, ref IGNORE, ref dblIGNORE, ref IGNORE);

            // The current cut-off is searched for in the new list of filter frequencies. It is
            // clipped and written back only when a new list exists and the cut-off is not one of its values.
            if (theNewList != null && Array.Exists(theNewList.FilterFrequencies, delegate( double value) { return value == Frequency; }) == false)
            {
                // We need an update of the filter frequency 
                // check it to new filter frequencies
                Frequency = theNewList.ClipToValidFrequency(Frequency);
                // Only the Frequency bit is set in the mask, so the NaN arguments for tracking
                // ratios and the low frequency are not applied.
                SetScFilterSettingsEx(PerceptionDriver.PlazaScMode.Normal, PerceptionDriver.PlazaScFilterItem.Frequency, Type, Mode, Double.NaN, Frequency, Double.NaN, Double.NaN);
            }
            if (FireEvent)
            {
                // The event is built for NewRate explicitly, because during the first
                // SetSampleRate pass the signal still runs at the old rate.
                UpdateAndFireScFilterCapabilitiesChangedWithSampleRate(NewRate);
            }
            UpdateChannelInCommonAPI();
        }

        /// <summary>
        /// No periodic work happens here; sensor status is refreshed through SlowUpdatePoll.
        /// </summary>
        protected override void PollInternal()
        {
        }


        /// <summary>
        /// Clears only the base class's recorder reference. m_drvQXRecorder and the connector stay
        /// set.
        /// </summary>
        internal void CleanUp()
        {
            m_Recorder = null;
        }


        /// <summary>
        /// Thermocouple changes affect ranges, trigger limits and scaling, so all of them are
        /// announced in ThermoCouple mode. For each group the capabilities fire before the matching
        /// settings: range limits, then all range settings, then trigger limits, then trigger
        /// settings, then user scaling. A receiver that handles events in order therefore sees the
        /// limits before the values.
        /// </summary>
        protected void FireEventAfterThermoCoupleChange()
        {
            PerceptionDriver.PlazaScMode mode = PerceptionDriver.PlazaScMode.ThermoCouple;
            UpdateAndFireScInputRangeCapabilitiesChanged(mode, PerceptionDriver.PlazaScInputRangeItem.PlazaScInputRangeActualLowerValue);
            UpdateAndFireScInputRangeCapabilitiesChanged(mode, PerceptionDriver.PlazaScInputRangeItem.PlazaScInputRangeActualUpperValue);
            UpdateAndFireScInputRangeCapabilitiesChanged(mode, PerceptionDriver.PlazaScInputRangeItem.PlazaScInputRangeOffsetInVolt);
            UpdateAndFireScInputRangeCapabilitiesChanged(mode, PerceptionDriver.PlazaScInputRangeItem.PlazaScInputRangeSpanInVolt);
            UpdateAndFireScInputRangeCapabilitiesChanged(mode, PerceptionDriver.PlazaScInputRangeItem.TestSignalAmplitude);
            UpdateAndFireScInputRangeCapabilitiesChanged(mode, PerceptionDriver.PlazaScInputRangeItem.TestSignalOffset);
            UpdateAndFireScInputRangeSettingsChanged(mode, PerceptionDriver.PlazaScInputRangeItem.AllItems);
            UpdateAndFireTriggerLevelScCapabilitiesChanged(PerceptionDriver.PlazaTriggerSettingItem.HysteresisLimit);
            UpdateAndFireTriggerLevelScCapabilitiesChanged(PerceptionDriver.PlazaTriggerSettingItem.PrimaryLevelLimit);
            UpdateAndFireTriggerLevelScCapabilitiesChanged(PerceptionDriver.PlazaTriggerSettingItem.SecondaryLevelLimit);
            UpdateAndFireTriggerLevelSettingsChanged();
            UpdateAndFireScUserScalingSettingsChanged(mode, PerceptionDriver.PlazaScUserScalingItem.AllItems);
            UpdateChannelInCommonAPI();
        }

        /// <summary>
        /// Fahrenheit gives "°F" and Kelvin gives "K". Celsius and any other scale give "°C".
        /// ScalingUnitStringToPlazaThermoCoupleScaling is the inverse.
        /// </summary>
        protected static string PlazaThermoCoupleScaleToUnitId(PerceptionDriver.PlazaThermoCoupleScale Scale)
        {
            switch (Scale)
            {
                case PerceptionDriver.PlazaThermoCoupleScale.Fahrenheit:
                    return "°F";
                case PerceptionDriver.PlazaThermoCoupleScale.Kelvin:
                    return "K";
                default:
                    return "°C";
            }
        }

        /// <summary>
        /// Matching is exact and case-sensitive. "K" gives Kelvin, while "k", null or any other
        /// unrecognized string gives Celsius.
        /// </summary>
        protected static PerceptionDriver.PlazaThermoCoupleScale ScalingUnitStringToPlazaThermoCoupleScaling(string unitID)
        {
            switch (unitID)
            {
                case "°F":
                    return PerceptionDriver.PlazaThermoCoupleScale.Fahrenheit;
                case "K":
                    return PerceptionDriver.PlazaThermoCoupleScale.Kelvin;
                case "°C":
                default:
                    return PerceptionDriver.PlazaThermoCoupleScale.Celsius;
            }
        }

        /// <summary>
        /// Converts between Celsius, Fahrenheit and Kelvin. When from equals to, the value is
        /// returned unchanged, and an unknown from scale is treated as Kelvin. Worked values: 100
        /// °C gives 212 °F, and 0 °C gives 273.15 K. 32 °F gives (32 + 459.67) / 1.8 = 273.15 K.
        /// 273.15 K gives 273.15 × 1.8 − 459.67 = 32 °F.
        /// </summary>
        protected static double ConvertUnits(double OriginalValue, PerceptionDriver.PlazaThermoCoupleScale from, PerceptionDriver.PlazaThermoCoupleScale to)
        {
            double RetVal = OriginalValue;

            switch (from)
            {
                case PerceptionDriver.PlazaThermoCoupleScale.Celsius:
                    switch (to)
                    {
                        case PerceptionDriver.PlazaThermoCoupleScale.Fahrenheit:
                            RetVal = OriginalValue * 1.8 + 32.0;
                            break;
                        case PerceptionDriver.PlazaThermoCoupleScale.Kelvin:
                            RetVal = OriginalValue + 273.15;
                            break;
                    }
                    break;
                case PerceptionDriver.PlazaThermoCoupleScale.Fahrenheit:
                    switch (to)
                    {
                        case PerceptionDriver.PlazaThermoCoupleScale.Celsius:
                            RetVal = (OriginalValue - 32.0) / 1.8;
                            break;
                        case PerceptionDriver.PlazaThermoCoupleScale.Kelvin:
                            RetVal = (OriginalValue + 459.67) / 1.8;
                            break;
                    }
                    break;
                case PerceptionDriver.PlazaThermoCoupleScale.Kelvin:
                default:
                    switch (to)
                    {
                        case PerceptionDriver.PlazaThermoCoupleScale.Celsius:
                            RetVal = OriginalValue - 273.15;
                            break;
                        case PerceptionDriver.PlazaThermoCoupleScale.Fahrenheit:
                            RetVal = OriginalValue * 1.8 - 459.67;
                            break;
                    }
                    break;

            }
            return RetVal;
        }

        /// <summary>
        /// Only live data mode is served, with a new MonitorData bound to this channel. Every other
        /// monitor mode returns null.
        /// </summary>
        protected override Perception.Driver.Base.MonitorDataBase SubscribeMonitorDataInternal(int MMPairsPerBuffer, double TimePerBuffer, PerceptionDriver.PlazaMoniTgMode TgMode, double TimeShift, PerceptionDriver.PlazaMoniDataMode MonitorMode, int ReductionFactor)
        {
            if (MonitorMode == PerceptionDriver.PlazaMoniDataMode.mdDataLive)
            {
                return new MonitorData(this, MMPairsPerBuffer, TimePerBuffer, TgMode, TimeShift, MonitorMode, ReductionFactor);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// The configuration XML for this channel is built by XMLHelper at the requested nesting
        /// depth.
        /// </summary>
        public override string get_ConfigurationString(int NestingDepth)
        {
            return XMLHelper.GetChannelConfigXML(this, NestingDepth);
        }

        /// <summary>
        /// Supplies the mode that ReadCommonSettings reports. Each concrete channel type defines
        /// it.
        /// </summary>
        abstract protected PerceptionDriver.PlazaScMode GetCommonChannelMode();

        /// <summary>
        /// Reports Largest unless a subclass overrides it.
        /// </summary>
        public virtual PerceptionDriver.PlazaIsolationType Isolation
        {
            get
            {
                return PerceptionDriver.PlazaIsolationType.Largest;
            }
        }


        #region implementation of IDrvCtrlIdentification

        //**[interface]************************************************************
        // Method:      StartIdentification
        // Description: Start the active identification of control (usually blinking LED)
        // Returns:     None
        //**[interface]************************************************************
        public void StartIdentification()
        {
            // The flag is set only after FlashLed returns. If the call throws, the flag stays
            // false and the next call tries again. The LED command targets the recorder's
            // connector, not a single channel.
            try
            {
                if (this.m_bIdentificationStarted == false)
                {
                    m_drvQXRecorder.Mainframe.QXDevice.FlashLed( Perception.CommonApi.APIWrapper.Interfaces.Enums.ELedFlashMode.Running, m_drvQXRecorder.GetConnector());
                    this.m_bIdentificationStarted = true;
                }
            }
            catch (Exception ex)
            {
                Perception.Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            }
        }

        //**[interface]************************************************************
        // Method:      StopIdentification
        // Description: Stop the active identification of control (usually blinking LED)
        // Returns:     None
        //**[interface]************************************************************
        public void StopIdentification()
        {
            // The flag is cleared only after FlashLed returns. If the call throws, the flag stays
            // true and a later Stop tries again.
            try
            {
                if (this.m_bIdentificationStarted)
                {
                    m_drvQXRecorder.Mainframe.QXDevice.FlashLed( Perception.CommonApi.APIWrapper.Interfaces.Enums.ELedFlashMode.Off, m_drvQXRecorder.GetConnector());
                    this.m_bIdentificationStarted = false;
                }
            }
            catch (Exception ex)
            {
                Perception.Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            }
        }

        //**[interface]************************************************************
        // Method:      IdentificationStarted
        // Description: Return the current status of active identification
        // Returns:     True while the active identification is running
        //**[interface]************************************************************
        public bool IdentificationStarted
        {
            get
            {
                return this.m_bIdentificationStarted;
            }
        }

        public PerceptionDriver.PlazaIdentificationMethod IdentificationSupported
        {
            // Delegates to a virtual hook so subclasses can report a different identification
            // method.
            get { return GetIdentificationSupported(); }
        }

        /// <summary>
        /// Identification by an active element, which StartIdentification drives by flashing the
        /// connector LED.
        /// </summary>
        protected virtual PerceptionDriver.PlazaIdentificationMethod GetIdentificationSupported()
        {
            return PerceptionDriver.PlazaIdentificationMethod.IdentByActiveElement; 
        }

        #endregion

        #region Implemantation of the IModelBase
        /// <summary>
        /// Starts from read-only with no value lists. Automatic filter reset is reported as not
        /// used, and filter-frequency capabilities as read-write. The listed hardware features stay
        /// read-only. Any other capability is reported through an assertion and still returns the
        /// read-only defaults.
        /// </summary>
        protected override void GetBooleanCapabilities(Perception.Driver.Base.AnalogChannel_BooleanCaps boolCaps, out PerceptionDriver.PlazaSettingUsage Usage, out bool[] bValueList, out PerceptionDriver.PlazaEntryEnabled[] bValueUsageList)
        {
            Usage = PerceptionDriver.PlazaSettingUsage.PlazaUsageReadonly;
            bValueList = null;
            bValueUsageList = null;

            switch (boolCaps)
            {
                case Perception.Driver.Base.AnalogChannel_BooleanCaps.SampleRateChangeAutoFilterReset: // Usually used in the DAQmx cards, the QuantumX manages it behind the scene.
                    Usage = PerceptionDriver.PlazaSettingUsage.PlazaUsageNone;
                    break;
                case Perception.Driver.Base.AnalogChannel_BooleanCaps.ScFilterFrequencyCapabilities:
                    Usage = PerceptionDriver.PlazaSettingUsage.PlazaUsageRW;
                    break;
                case Perception.Driver.Base.AnalogChannel_BooleanCaps.AutoBalancingSupported:
                case Perception.Driver.Base.AnalogChannel_BooleanCaps.ExConnectionModeSupported:
                case Perception.Driver.Base.AnalogChannel_BooleanCaps.ExSupplyModeSupported:
                case Perception.Driver.Base.AnalogChannel_BooleanCaps.GainSupported:
                case Perception.Driver.Base.AnalogChannel_BooleanCaps.ResistorInsertionSupported:
                case Perception.Driver.Base.AnalogChannel_BooleanCaps.ResistorInsertionEnabled:
                case Perception.Driver.Base.AnalogChannel_BooleanCaps.ResistorInsertionStopped:
                case Perception.Driver.Base.AnalogChannel_BooleanCaps.BiasVoltageEnabled:
                case Perception.Driver.Base.AnalogChannel_BooleanCaps.UserCallbackWhenNewCalData:
                    break;
                default:
                    {
                        Perception.Win32.percLib32.PERC_ASSERT_FAILURE_MSG(string.Format("Unexpected boolean capability for DrvQuantumChannel: {0}", boolCaps));
                    }
                    break;
            }
        }

        /// <summary>
        /// LinearizationData is the only expected capability. It is reported read-only with bounds
        /// 0 to 0, step 1 and no lists; any other request also asserts.
        /// </summary>
        protected override void GetDoubleArrayCapabilities(Perception.Driver.Base.AnalogChannel_DblArrCaps dblArrCaps, out PerceptionDriver.PlazaSettingUsage Usage, out int iLower, out int iUpper, out int iStepSize, out int[] iValueList, out PerceptionDriver.PlazaEntryEnabled[] iValueUsageList)
        {
            Usage = PerceptionDriver.PlazaSettingUsage.PlazaUsageReadonly;
            iLower = 0;
            iUpper = 0;
            iStepSize = 1;
            iValueList = null;
            iValueUsageList = null;

            switch (dblArrCaps)
            {
                case Perception.Driver.Base.AnalogChannel_DblArrCaps.LinearizationData:
                    break;
                default:
                    {
                        Perception.Win32.percLib32.PERC_ASSERT_FAILURE_MSG(string.Format("Unexpected double array capability for DrvQuantumChannel: {0}", dblArrCaps));
                    }
                    break;
            }
        }

        /// <summary>
        /// Starts from the base class's unsupported defaults. Balancing threshold and iteration are
        /// set to not used. Sensor status comes from GetSensorStatusCapabilities. The other listed
        /// capabilities keep the defaults, and an unexpected one asserts.
        /// </summary>
        protected override void GetIntegerCapabilities(Perception.Driver.Base.AnalogChannel_IntCaps intCaps, out PerceptionDriver.PlazaSettingUsage Usage, out int iLower, out int iUpper, out int iStepSize, out int[] iValueList, out PerceptionDriver.PlazaEntryEnabled[] iValueUsageList)
        {
            GetUnsupportedIntegerCapabilities(out Usage, out iLower, out iUpper, out iStepSize, out iValueList, out iValueUsageList);
            switch (intCaps)
            {
                case Perception.Driver.Base.AnalogChannel_IntCaps.BalancingSBThreshold:
                    Usage = PerceptionDriver.PlazaSettingUsage.PlazaUsageNone;
                    break;
                case Perception.Driver.Base.AnalogChannel_IntCaps.BalancingIteration:
                    Usage = PerceptionDriver.PlazaSettingUsage.PlazaUsageNone;
                    break;
                case Perception.Driver.Base.AnalogChannel_IntCaps.SensorStatus:
                    GetSensorStatusCapabilities(out Usage, out iLower, out iUpper, out iStepSize, out iValueList, out iValueUsageList);
                    break;

                case Perception.Driver.Base.AnalogChannel_IntCaps.SettingConflictResolutionEnabled:
                case Perception.Driver.Base.AnalogChannel_IntCaps.Multiplexer:
                case Perception.Driver.Base.AnalogChannel_IntCaps.DataSource:
                case Perception.Driver.Base.AnalogChannel_IntCaps.AutoDetectTEDS:
                case Perception.Driver.Base.AnalogChannel_IntCaps.EnableTEDS:
                case Perception.Driver.Base.AnalogChannel_IntCaps.ReductionFactor:
                case Perception.Driver.Base.AnalogChannel_IntCaps.IqFilterBandwidth:
                case Perception.Driver.Base.AnalogChannel_IntCaps.MeasGroupMode:
                case Perception.Driver.Base.AnalogChannel_IntCaps.MeasGroupType:
                case Perception.Driver.Base.AnalogChannel_IntCaps.ExcitationType:
                case Perception.Driver.Base.AnalogChannel_IntCaps.Isolation:
                case Perception.Driver.Base.AnalogChannel_IntCaps.ChannelType:
                case Perception.Driver.Base.AnalogChannel_IntCaps.OperatingMode:
                case Perception.Driver.Base.AnalogChannel_IntCaps.SamplingMode:
                case Perception.Driver.Base.AnalogChannel_IntCaps.CouplingInput:
                case Perception.Driver.Base.AnalogChannel_IntCaps.CouplingSignal:
                case Perception.Driver.Base.AnalogChannel_IntCaps.SignalRange:
                case Perception.Driver.Base.AnalogChannel_IntCaps.SignalRangeControlMode:
                case Perception.Driver.Base.AnalogChannel_IntCaps.RangeSettingMode:
                case Perception.Driver.Base.AnalogChannel_IntCaps.UserScaling:
                case Perception.Driver.Base.AnalogChannel_IntCaps.TriggerMode:
                case Perception.Driver.Base.AnalogChannel_IntCaps.TriggerSlope:
                case Perception.Driver.Base.AnalogChannel_IntCaps.Channel2Enable:
                case Perception.Driver.Base.AnalogChannel_IntCaps.ThermoCoupleType:
                case Perception.Driver.Base.AnalogChannel_IntCaps.TestSignalType:
                case Perception.Driver.Base.AnalogChannel_IntCaps.TestSignalMode:
                case Perception.Driver.Base.AnalogChannel_IntCaps.PowerStatus:
                case Perception.Driver.Base.AnalogChannel_IntCaps.BalancingMode:
                case Perception.Driver.Base.AnalogChannel_IntCaps.BalancingStatus:
                case Perception.Driver.Base.AnalogChannel_IntCaps.ClockSource:
                    break;
                default:
                    {
                        Perception.Win32.percLib32.PERC_ASSERT_FAILURE_MSG(string.Format("Unexpected integer capability for DrvQuantumChannel: {0}", intCaps));
                    }
                    break;
            }
        }

        /// <summary>
        /// Starts read-only with bounds 0 to 0. A channel name may be 1 to 256 characters and is
        /// read-write. File path, options, comments and port identifier are write-only with 0 to
        /// 1000 characters. The sensor serial number is not used but keeps bounds 1 to 20. The
        /// amplifier identifier is write-only with 1 to 100 characters. Name and PhysicalName stay
        /// read-only.
        /// </summary>
        protected override void GetStringCapabilities(Perception.Driver.Base.AnalogChannel_StringCaps strCaps, out PerceptionDriver.PlazaSettingUsage Usage, out int iLower, out int iUpper, out string[] strValueList, out PerceptionDriver.PlazaEntryEnabled[] strValueUsageList)
        {
            iLower = 0;
            iUpper = 0;
            Usage = PerceptionDriver.PlazaSettingUsage.PlazaUsageReadonly;
            strValueList = null;
            strValueUsageList = null;
            switch (strCaps)
            {
                case Perception.Driver.Base.AnalogChannel_StringCaps.ScMeasuringGroupList:
                    Usage = PerceptionDriver.PlazaSettingUsage.PlazaUsageNone;
                    break;
                case Perception.Driver.Base.AnalogChannel_StringCaps.ScUserScalingList:
                    Usage = PerceptionDriver.PlazaSettingUsage.PlazaUsageNone;
                    break;
                case Perception.Driver.Base.AnalogChannel_StringCaps.ScSensorTypeList:
                    Usage = PerceptionDriver.PlazaSettingUsage.PlazaUsageNone;
                    break;
                case Perception.Driver.Base.AnalogChannel_StringCaps.ScLinearizationList:
                    Usage = PerceptionDriver.PlazaSettingUsage.PlazaUsageNone;
                    break;
                case Perception.Driver.Base.AnalogChannel_StringCaps.ChannelName:
                    iLower = 1;
                    iUpper = 256;
                    Usage = PerceptionDriver.PlazaSettingUsage.PlazaUsageRW;
                    break;
                case Perception.Driver.Base.AnalogChannel_StringCaps.TedsOrInterfaceFilePath:
                case Perception.Driver.Base.AnalogChannel_StringCaps.ConfigOptions:
                case Perception.Driver.Base.AnalogChannel_StringCaps.Comments:
                case Perception.Driver.Base.AnalogChannel_StringCaps.PortIdentifier:
                    Usage = PerceptionDriver.PlazaSettingUsage.PlazaUsageWriteonly;
                    iLower = 0;
                    iUpper = 1000;
                    break;
                case Perception.Driver.Base.AnalogChannel_StringCaps.SensorSerialNumber:
                    Usage = PerceptionDriver.PlazaSettingUsage.PlazaUsageNone;
                    iLower = 1;
                    iUpper = 20;
                    break;
                case Perception.Driver.Base.AnalogChannel_StringCaps.AmplifierIdentifier:
                    iLower = 1;
                    iUpper = 100;
                    Usage = PerceptionDriver.PlazaSettingUsage.PlazaUsageWriteonly;
                    break;
                case Perception.Driver.Base.AnalogChannel_StringCaps.Name:
                case Perception.Driver.Base.AnalogChannel_StringCaps.PhysicalName:
                    break;
                default:
                    {
                        Perception.Win32.percLib32.PERC_ASSERT_FAILURE_MSG(string.Format("Unexpected string capability for DrvQuantumChannel: {0}", strCaps));
                    }
                    break;
            }
        }

        /// <summary>
        /// Every expected capability keeps the unsupported defaults, including FilterFrequency. The
        /// list-based frequency range is built separately by GetFilterFrequencyCapabilities.
        /// </summary>
        protected override void GetDoubleCapabilities(Perception.Driver.Base.AnalogChannel_DoubleCaps dblCaps, out PerceptionDriver.PlazaSettingUsage Usage, out double dLower, out double dUpper, out double dStepSize, out double[] dValueList, out PerceptionDriver.PlazaEntryEnabled[] dValueUsageList)
        {
            GetUnsupportedDoubleCapabilities(out Usage, out dLower, out dUpper, out dStepSize, out dValueList, out dValueUsageList);
            switch (dblCaps)
            {
                case Perception.Driver.Base.AnalogChannel_DoubleCaps.FilterFrequency:
                case Perception.Driver.Base.AnalogChannel_DoubleCaps.FilterFrequencyLow:
                case Perception.Driver.Base.AnalogChannel_DoubleCaps.Impedance:
                case Perception.Driver.Base.AnalogChannel_DoubleCaps.MeasuringPeriod:
                case Perception.Driver.Base.AnalogChannel_DoubleCaps.PulseDetectorWindow:
                case Perception.Driver.Base.AnalogChannel_DoubleCaps.ExConnectedGridVoltage:
                case Perception.Driver.Base.AnalogChannel_DoubleCaps.ElectricalPower:
                case Perception.Driver.Base.AnalogChannel_DoubleCaps.CmrAt50Hz:
                case Perception.Driver.Base.AnalogChannel_DoubleCaps.CmrAt60Hz:
                case Perception.Driver.Base.AnalogChannel_DoubleCaps.BalancingValue:
                case Perception.Driver.Base.AnalogChannel_DoubleCaps.BalancingSBThresholdMax:
                case Perception.Driver.Base.AnalogChannel_DoubleCaps.MultiplierSlopeValue:
                case Perception.Driver.Base.AnalogChannel_DoubleCaps.LinearizationNumericString:
                case Perception.Driver.Base.AnalogChannel_DoubleCaps.OffsetValue:
                case Perception.Driver.Base.AnalogChannel_DoubleCaps.CompensationRangeMax:
                case Perception.Driver.Base.AnalogChannel_DoubleCaps.CompensationRangeMin:
                case Perception.Driver.Base.AnalogChannel_DoubleCaps.TrackingRatio:
                case Perception.Driver.Base.AnalogChannel_DoubleCaps.TrackingRatioLow:
                case Perception.Driver.Base.AnalogChannel_DoubleCaps.TestSignalAmplitude:
                case Perception.Driver.Base.AnalogChannel_DoubleCaps.TestSignalFrequency:
                case Perception.Driver.Base.AnalogChannel_DoubleCaps.TestSignalOffset:
                    break;
                default:
                    {
                        Perception.Win32.percLib32.PERC_ASSERT_FAILURE_MSG(string.Format("Unexpected double capability for DrvQuantumChannel: {0}", dblCaps));
                    }
                    break;
            }
        }

        /// <summary>
        /// Sensor status is reported as not used: range 0 to 4, step 1, and the values 0 to 3, each
        /// marked disabled.
        /// </summary>
        protected virtual void GetSensorStatusCapabilities(out PerceptionDriver.PlazaSettingUsage Usage, out int iLower, out int iUpper, out int iStepSize, out int[] iValueList, out PerceptionDriver.PlazaEntryEnabled[] iValueUsageList)
        {
            Usage = PerceptionDriver.PlazaSettingUsage.PlazaUsageNone;
            iLower = 0;
            iUpper = 4;
            iStepSize = 1;
            iValueList = new int[] { 0, 1, 2, 3 };
            iValueUsageList = new PerceptionDriver.PlazaEntryEnabled[] { PerceptionDriver.PlazaEntryEnabled.PlazaEntryDisabled, PerceptionDriver.PlazaEntryEnabled.PlazaEntryDisabled, PerceptionDriver.PlazaEntryEnabled.PlazaEntryDisabled, PerceptionDriver.PlazaEntryEnabled.PlazaEntryDisabled };
        }

        /// <summary>
        /// Reports a bit width of 0 for the converter.
        /// </summary>
        protected override int GetADCConverterBitWidth()
        {
            return 0;
        }

        /// <summary>
        /// Auto-balancing does nothing on this channel; ReadBridgeBalancingSettings reports it as
        /// not supported.
        /// </summary>
        protected override void StartAutoBalanceInternal()
        {
            return;
        }
        #endregion
        
        /// <summary>
        /// Uses the current high sample rate to pick the list of valid frequencies.
        /// </summary>
        protected void GetFilterFrequencyCapabilities(out PerceptionDriver.PlazaSettingUsage Usage, out double dLower, out double dUpper, out double dStepSize, out double[] dValueList, out PerceptionDriver.PlazaEntryEnabled[] dValueUsageList)
        {
            GetFilterFrequencyCapabilitiesForSampleRate(GetSampleRate(true), out Usage, out dLower, out dUpper, out dStepSize, out dValueList, out dValueUsageList);
        }

        /// <summary>
        /// Uses the list for the cached filter type at the given rate. The lower and upper bounds
        /// are its first and last entries; for example, entries 10, 100 and 1000 give 10 to 1000.
        /// The full list and its per-entry enabled flags are also reported. A missing or empty list
        /// asserts and leaves read-write usage with bounds 0 to 0 and no lists.
        /// </summary>
        private void GetFilterFrequencyCapabilitiesForSampleRate(double SampleRate, out PerceptionDriver.PlazaSettingUsage Usage, out double dLower, out double dUpper, out double dStepSize, out double[] dValueList, out PerceptionDriver.PlazaEntryEnabled[] dValueUsageList)
        {
            Usage = PerceptionDriver.PlazaSettingUsage.PlazaUsageRW;
            DrvQuantumXFilterList currentList = m_FilterFrequencies.GetListForSampleRate(
                ConvertPlazaToQuantumXFilterCharacteristics(this.m_FilterType.Value),
                Perception.CommonApi.APIWrapper.Interfaces.Enums.EDataRateDomainType.Decimal, SampleRate);
            dLower = 0;
            dUpper = 0;
            dStepSize = 0.01;
            dValueList = null;
            dValueUsageList = null;
            if (currentList == null)
            { Perception.Win32.percLib32.PERC_ASSERT_FAILURE_MSG("GetFilterFrequencyCapabilities:: currentList == null"); return; }
            double[] filterFrequencies = currentList.FilterFrequencies;
            if (filterFrequencies == null)
            { Perception.Win32.percLib32.PERC_ASSERT_FAILURE_MSG("GetFilterFrequencyCapabilities:: currentList.FilterFrequencies == null"); return; }
            if (filterFrequencies.Length == 0)
            { Perception.Win32.percLib32.PERC_ASSERT_FAILURE_MSG("GetFilterFrequencyCapabilities:: currentList.FilterFrequencies.Length <= 0"); return; }

            dLower = filterFrequencies[0];
            dUpper = filterFrequencies[filterFrequencies.Length - 1];
            dStepSize = 0.01;            // QuantumX has resolution of 1/100 Hz for frequencies
            dValueList = filterFrequencies;
            dValueUsageList = currentList.FilterFrequenciesUsedList;
        }

        /// <summary>
        /// Builds a Capabilities object for the filter Frequency item as a list of doubles, using
        /// the given rate rather than the signal's current rate. It then fires the change in Normal
        /// mode and updates the channel.
        /// </summary>
        private void UpdateAndFireScFilterCapabilitiesChangedWithSampleRate(double NewSampleRate)
        {
            Perception.Driver.Base.Capabilities aCaps = new Perception.Driver.Base.Capabilities((int)PerceptionDriver.PlazaScFilterItem.Frequency);
            aCaps.Type = PerceptionDriver.PlazaSettingType.Double;
            aCaps.EntryType = PerceptionDriver.PlazaEntryType.List;
            double dLower, dUpper, dStepSize;
            double[] dValueList;
            PerceptionDriver.PlazaEntryEnabled[] dValueUsageList;
            PerceptionDriver.PlazaSettingUsage Usage;
            GetFilterFrequencyCapabilitiesForSampleRate(
                NewSampleRate,
                out Usage, out dLower, out dUpper, out dStepSize, out dValueList, out dValueUsageList);
            aCaps.Usage = Usage;
            aCaps.LowerBound = dLower;
            aCaps.UpperBound = dUpper;
            aCaps.StepSize = dStepSize;
            aCaps.ValueList = dValueList;
            aCaps.ValueListItemEnabled = dValueUsageList;
            FireScFilterCapabilitiesChanged(PerceptionDriver.PlazaScMode.Normal, aCaps);
            UpdateChannelInCommonAPI();
        }
        
        protected override string FormatPhysicalName()
        {
            // Formats the name as "Ch ", then the name that CommonHelper derives from the
            // connector number, then the channel index. "D1" pads the index to at least one digit,
            // so an index of 12 stays "12".
            return "Ch " + CommonHelper.GetNameFromNumber(GetConnectorNumber()) + string.Format("{0:D1}", GetIndex());
        }
    }
}
