/*
 * Holds a channel's settings as Setting<T> fields and moves values between them and the
 * driver-specific subclass. Each field is built with the mask bit of its item and a start value.
 * The subclass supplies the Read* methods. InitDefaultSettingsInternal calls each group's read and
 * stores the result with mask -1, whose every bit is set, so all items are taken. The Set and
 * Write methods store only the items a mask names, and the Get methods answer from the stored
 * values without calling the driver. Every value travels with an int conflict marker, which is
 * stored beside it.
 */
using System;
using PerceptionDriver;
using PNRFRecordingWriter;

namespace Perception.Driver.Base
{
    /// <summary>
    /// A channel of a recorder: its settings blocks (with the copy of them kept here, which the
    /// driver's reads fill at the defaults and the writes update), its capabilities, and live
    /// monitor data. Index counts from 1 in the recorder.
    /// </summary>
    public abstract class ChannelBase : DriverObjectBase, IDrvCtrlChannel
    {
        /// <summary>
        /// The owning recorder. Its channel list fixes Index, and its ReloadingSettings flag is
        /// passed on.
        /// </summary>
        protected RecorderBase m_Recorder;
        /// <summary>
        /// Fixed at construction as the recorder's channel count plus one, so a channel must be
        /// created just before it is added to m_Channels. With two channels already there, the new
        /// one gets 3. A second channel created before the first is added would get the same
        /// number.
        /// </summary>
        readonly int m_nIndex;

        /// <summary>
        /// Holds the channel's name, enabled state and sampling-enabled state. ReadCommonSettings
        /// fills it and WriteCommonSettings changes it.
        /// </summary>
        protected CommonChannelSettingsBlock m_CommonSettings = new CommonChannelSettingsBlock();

        /// <summary>
        /// Input range values. Each item's PlazaScInputRangeItem value is its mask bit. The second
        /// argument is the value reported until the first read: 0 for every item except gain, which
        /// starts at 1.
        /// </summary>
        protected Setting<double> m_InputUpperValue = new Setting<double>((int)PlazaScInputRangeItem.PlazaScInputRangeUpperValue, 0);
        protected Setting<double> m_InputLowerValue = new Setting<double>((int)PlazaScInputRangeItem.PlazaScInputRangeLowerValue, 0);
        protected Setting<double> m_InputActualUpperValue = new Setting<double>((int)PlazaScInputRangeItem.PlazaScInputRangeActualUpperValue, 0);
        protected Setting<double> m_InputActualLowerValue = new Setting<double>((int)PlazaScInputRangeItem.PlazaScInputRangeActualLowerValue, 0);
        protected Setting<double> m_InputSpanInVolt = new Setting<double>((int)PlazaScInputRangeItem.PlazaScInputRangeSpanInVolt, 0);
        protected Setting<double> m_InputOffsetInVolt = new Setting<double>((int)PlazaScInputRangeItem.PlazaScInputRangeOffsetInVolt, 0);
        protected Setting<double> m_InputGain = new Setting<double>((int)PlazaScInputRangeItem.PlazaScInputRangeGain, 1);
        protected Setting<bool> m_InputVariableGain = new Setting<bool>((int)PlazaScInputRangeItem.PlazaScInputRangeVariableGain, false);

        /// <summary>
        /// Thermocouple settings, starting as type K in Celsius until the driver is read.
        /// </summary>
        protected Setting<PlazaThermoCoupleType> m_ThermoCoupleType = new Setting<PlazaThermoCoupleType>((int)PlazaScThermoCoupleItem.ePlazaScThermoCoupleItem_Type, PlazaThermoCoupleType.ePlazaThermoCoupleType_K);
        protected Setting<PlazaThermoCoupleScale> m_ThermoCoupleScale = new Setting<PlazaThermoCoupleScale>((int)PlazaScThermoCoupleItem.ePlazaScThermoCoupleItem_Scale, PlazaThermoCoupleScale.Celsius);

        /// <summary>
        /// Sensor settings. The linearization data starts as an empty double array, not null.
        /// </summary>
        protected Setting<string> m_SensorName = new Setting<string>((int)PlazaSensorSettingItem.PlazaSensorSettingName, string.Empty);
        protected Setting<PlazaSensorType> m_SensorType = new Setting<PlazaSensorType>((int)PlazaSensorSettingItem.PlazaSensorSettingType, PlazaSensorType.None);
        protected Setting<PlazaSensorDataSource> m_SensorDataSource = new Setting<PlazaSensorDataSource>((int)PlazaSensorSettingItem.PlazaSensorSettingDataSource, PlazaSensorDataSource.DAQmx);
        protected Setting<bool> m_AutoDetectTEDS = new Setting<bool>((int)PlazaSensorSettingItem.PlazaSensorSettingAutoDetectTeds, false);
        protected Setting<bool> m_EnableTEDS = new Setting<bool>((int)PlazaSensorSettingItem.PlazaSensorSettingEnableTeds, false);
        protected Setting<PlazaLinearizationType> m_SensorLinearizationType = new Setting<PlazaLinearizationType>((int)PlazaSensorSettingItem.PlazaSensorSettingLinearizationType, PlazaLinearizationType.None);
        protected Setting<Array> m_SensorLinearizationData = new Setting<Array>((int)PlazaSensorSettingItem.PlazaSensorSettingLinearizationData, new double[0]);
        protected Setting<PlazaSensorStatus> m_SensorStatus = new Setting<PlazaSensorStatus>((int)PlazaSensorSettingItem.PlazaSensorSettingSensorStatus, PlazaSensorStatus.Normal);

        /// <summary>
        /// Filter settings. Only the type and frequency are kept, starting at Bessel and 0.
        /// </summary>
        protected Setting<PlazaFilterType> m_FilterType = new Setting<PlazaFilterType>((int)PlazaScFilterItem.FilterType, PlazaFilterType.Bessel);
        protected Setting<double> m_FilterFrequency = new Setting<double>((int)PlazaScFilterItem.Frequency, 0);

        /// <summary>
        /// User scaling settings. These three are built with literal bit values, which Store
        /// compares with the mask handed to StoreUserScaling.
        /// </summary>
        protected Setting<double> m_UserMultiplier = new Setting<double>(0x1, 1);
        protected Setting<double> m_UserOffset = new Setting<double>(0x2, 0);
        protected Setting<string> m_UserUnits = new Setting<string>(0x4, string.Empty);

        /// <summary>
        /// The events interface type goes to DriverObjectBase. The recorder must not be null,
        /// because its channel list is read here.
        /// </summary>
        protected ChannelBase(RecorderBase recorder)
            : base(typeof(_IDrvCtrlChannelEvents))
        {
            m_Recorder = recorder;
            m_nIndex = recorder.m_Channels.Count + 1;
        }

        /// <summary>
        /// Index and GetIndex return the same value.
        /// </summary>
        public int Index
        {
            get { return m_nIndex; }
        }

        public int GetIndex()
        {
            return m_nIndex;
        }

        /// <summary>
        /// Answers from the stored common settings, not from the driver.
        /// </summary>
        public bool IsEnabled()
        {
            return m_CommonSettings.Enabled.Value;
        }

        /// <summary>
        /// True while the recorder applies stored settings.
        /// </summary>
        public bool ReloadingSettings()
        {
            // A channel without a recorder reports false.
            return m_Recorder != null && m_Recorder.ReloadingSettings;
        }

        /// <summary>
        /// Virtual so that a subclass can return false; the base answers true for every channel.
        /// </summary>
        public virtual bool DoHandleNoDataReceivedTimeout
        {
            get { return true; }
        }

        /// <summary>
        /// The display range of the channel's values: its input range.
        /// </summary>
        public void GetDisplayFromTo(out double DisplayFrom, out double DisplayTo)
        {
            // The limits are the set upper and lower values, not the actual ones, and they come
            // from the stored settings.
            DisplayFrom = m_InputLowerValue.Value;
            DisplayTo = m_InputUpperValue.Value;
        }

        #region The host's contract
        /// <summary>
        /// The name and enabled state the host sees come from the stored common settings.
        /// </summary>
        string IDrvCtrlChannel.Name
        {
            get { return m_CommonSettings.Name.Value; }
        }

        bool IDrvCtrlChannel.Enabled
        {
            get { return IsEnabled(); }
        }

        public abstract RWChannelType ChannelType { get; }

        void IDrvCtrlChannel.ReadInfoSettings(ref string PhysicalName, ref int PhysicalNameConflict, ref string SerialNumber, ref int SerialNumberConflict, ref string Type, ref int TypeConflict, ref string SoftwareVersion, ref int SoftwareVersionConflict)
        {
            // Passes the call straight on to the subclass, so the host gets the driver's current
            // values rather than stored ones.
            ReadInfoSettings(ref PhysicalName, ref PhysicalNameConflict, ref SerialNumber, ref SerialNumberConflict, ref Type, ref TypeConflict, ref SoftwareVersion, ref SoftwareVersionConflict);
        }
        #endregion

        internal void Poll()
        {
            // Internal entry points such as Poll and InitDefaultSettings let code in the same
            // assembly trigger the protected work without exposing it to the host.
            PollInternal();
        }

        protected abstract void PollInternal();

        protected abstract MonitorDataBase SubscribeMonitorDataInternal(int MMPairsPerBuffer, double TimePerBuffer, PlazaMoniTgMode TgMode, double TimeShift, PlazaMoniDataMode MonitorMode, int ReductionFactor);

        /// <summary>
        /// The channel's configuration as XML; none by default.
        /// </summary>
        public virtual string get_ConfigurationString(int NestingDepth)
        {
            return string.Empty;
        }

        #region Default settings
        internal void InitDefaultSettings()
        {
            InitDefaultSettingsInternal();
        }

        /// <summary>
        /// Fills the copy of the settings from the driver: the common settings, the default input
        /// range, the thermocouple, sensor, filter and user scaling settings.
        /// </summary>
        protected virtual void InitDefaultSettingsInternal()
        {
            ReadCommonSettings(m_CommonSettings);

            // Unlike the later groups, the input range starts from fixed values (zeros, with a
            // gain of 1) rather than from the stored settings. Whatever the read leaves untouched
            // is stored as these values.
            double upper = 0, lower = 0, actualUpper = 0, actualLower = 0, span = 0, offset = 0, gain = 1, autoRangeTime = 0;
            bool variableGain = false, autoRange = false, invert = false;
            // c1 to c8 carry the conflict markers of the items that get stored, and they are
            // reused from group to group. conflict takes the markers of items that have no field
            // here.
            int c1 = 0, c2 = 0, c3 = 0, c4 = 0, c5 = 0, c6 = 0, c7 = 0, c8 = 0, conflict = 0;
            // Auto-range, its time and the signal inversion are read into locals only; there are
            // no fields for them.
            GetDefaultInputRangeSettings(ref upper, ref c1, ref lower, ref c2, ref actualUpper, ref c3, ref actualLower, ref c4, ref span, ref c5, ref offset, ref c6,
                ref gain, ref c7, ref variableGain, ref c8, ref autoRange, ref conflict, ref autoRangeTime, ref conflict, ref invert, ref conflict);
            // -1 has every bit set, so every input-range item is stored, apart from NaN doubles,
            // which Store skips.
            StoreInputRange(-1, upper, c1, lower, c2, actualUpper, c3, actualLower, c4, span, c5, offset, c6, gain, c7, variableGain, c8);

            // From here on, each group is seeded with the stored values, so an item the read
            // leaves untouched is stored again unchanged.
            PlazaThermoCoupleType type = m_ThermoCoupleType.Value;
            PlazaThermoCoupleScale scale = m_ThermoCoupleScale.Value;
            ReadThermoCoupleSettings(ref type, ref c1, ref scale, ref c2);
            StoreThermoCouple(-1, type, c1, scale, c2);

            string name = m_SensorName.Value;
            PlazaSensorType sensorType = m_SensorType.Value;
            PlazaSensorDataSource source = m_SensorDataSource.Value;
            bool autoDetect = m_AutoDetectTEDS.Value, enableTeds = m_EnableTEDS.Value;
            PlazaLinearizationType linearization = m_SensorLinearizationType.Value;
            Array linearizationData = m_SensorLinearizationData.Value;
            PlazaSensorStatus status = m_SensorStatus.Value;
            // All eight sensor items are read and then stored.
            ReadSensorSettings(ref name, ref c1, ref sensorType, ref c2, ref source, ref c3, ref autoDetect, ref c4, ref enableTeds, ref c5, ref linearization, ref c6,
                ref linearizationData, ref c7, ref status, ref c8);
            StoreSensor(-1, name, c1, sensorType, c2, source, c3, autoDetect, c4, enableTeds, c5, linearization, c6, linearizationData, c7, status, c8);

            PlazaFilterType filterType = m_FilterType.Value;
            PlazaFilterMode filterMode = PlazaFilterMode.On;
            double frequency = m_FilterFrequency.Value, ratio = 1, frequencyLow = 0;
            // Mode, ratios and the low frequency are read into locals; only the type and frequency
            // are stored.
            ReadFilterSettings(ref filterType, ref c1, ref filterMode, ref conflict, ref ratio, ref conflict, ref frequency, ref c2, ref ratio, ref conflict, ref frequencyLow, ref conflict);
            StoreFilter(-1, filterType, c1, frequency, c2);

            double multiplier = m_UserMultiplier.Value, userOffset = m_UserOffset.Value;
            string units = m_UserUnits.Value;
            // User scaling is handled the same way, for the multiplier, offset and units.
            ReadUserScalingSettings(ref multiplier, ref c1, ref userOffset, ref c2, ref units, ref c3);
            StoreUserScaling(-1, multiplier, c1, userOffset, c2, units, c3);
        }

        /// <summary>
        /// By default the channel's current input range.
        /// </summary>
        protected virtual void GetDefaultInputRangeSettings(ref double UpperValue, ref int UpperValueConflict, ref double LowerValue, ref int LowerValueConflict,
            ref double ActualUpperValue, ref int ActualUpperValueConflict, ref double ActualLowerValue, ref int ActualLowerValueConflict,
            ref double SpanInVolt, ref int SpanInVoltConflict, ref double Offset, ref int OffsetConflict, ref double Gain, ref int GainConflict,
            ref bool VariableGain, ref int VariableGainConflict, ref bool autoRangeEnabled, ref int autoRangeEnabledConflict,
            ref double autoRangeTime, ref int autoRangeTimeConflict, ref bool signalInvert, ref int signalInvertConflict)
        {
            // Reads the current range through the subclass. It then sets auto-range off with a
            // time of 0, no inversion, and no conflicts for those three items. An override can
            // report other defaults.
            ReadInputRangeSettings(ref UpperValue, ref UpperValueConflict, ref LowerValue, ref LowerValueConflict, ref ActualUpperValue, ref ActualUpperValueConflict,
                ref ActualLowerValue, ref ActualLowerValueConflict, ref SpanInVolt, ref SpanInVoltConflict, ref Offset, ref OffsetConflict, ref Gain, ref GainConflict,
                ref VariableGain, ref VariableGainConflict);
            autoRangeEnabled = false;
            autoRangeTime = 0;
            signalInvert = false;
            autoRangeEnabledConflict = autoRangeTimeConflict = signalInvertConflict = 0;
        }

        /// <summary>
        /// Triggering is off by default.
        /// </summary>
        protected virtual void GetDefaultTriggerLevels(ref PlazaTriggerMode TriggerMode, ref int ModeConflict, ref double PrimaryLevel, ref int PrimaryLevelConflict,
            ref double SecondaryLevel, ref int SecondaryLevelConflict, ref PlazaTriggerDirection Direction, ref int DirectionConflict, ref double Hysteresis,
            ref int HysteresisConflict, ref bool DeltaTimeTriggerWindowEnabled, ref int DeltaTimeTriggerWindowEnabledConflict, ref double DeltaTimeTriggerWindow,
            ref int DeltaTimeTriggerWindowConflict, ref int ChannelSelect, ref int ChannelSelectConflict)
        {
            // Sets a disabled mode and no direction, with every level, window and conflict at 0.
            TriggerMode = PlazaTriggerMode.ePlazaTriggerMode_Disabled;
            PrimaryLevel = SecondaryLevel = Hysteresis = DeltaTimeTriggerWindow = 0;
            Direction = PlazaTriggerDirection.tdNeither;
            DeltaTimeTriggerWindowEnabled = false;
            ChannelSelect = 0;
            ModeConflict = PrimaryLevelConflict = SecondaryLevelConflict = DirectionConflict = HysteresisConflict = 0;
            DeltaTimeTriggerWindowEnabledConflict = DeltaTimeTriggerWindowConflict = ChannelSelectConflict = 0;
        }

        protected virtual int GetDefaultColorIndex()
        {
            // The colour index is the channel's index, so the first channel gets 1.
            return m_nIndex;
        }
        #endregion

        #region Common settings
        /// <summary>
        /// Fills the given block with the driver's common settings.
        /// </summary>
        protected abstract void ReadCommonSettings(CommonChannelSettingsBlock settingsBlock);

        /// <summary>
        /// Stores the name and enabled state when they are in Mask.
        /// </summary>
        protected virtual void WriteCommonSettings(PlazaScSettingItem Mask, CommonChannelSettingsBlock settingsBlock)
        {
            // Only Name and Enabled are taken from the block; other items in Mask are ignored
            // here. Example: a mask with only Enabled leaves the stored name as it was.
            if (MaskBitSet((int)Mask, (int)PlazaScSettingItem.Name))
                m_CommonSettings.Name.Value = settingsBlock.Name.Value;
            if (MaskBitSet((int)Mask, (int)PlazaScSettingItem.Enabled))
                m_CommonSettings.Enabled.Value = m_CommonSettings.SamplingEnabled.Value = settingsBlock.Enabled.Value;
        }
        #endregion

        #region Input range
        /// <summary>
        /// The subclass fills the eight input-range items and their conflict markers from the
        /// driver. GetDefaultInputRangeSettings and _ReadInputRangeSettings both call it.
        /// </summary>
        protected abstract void ReadInputRangeSettings(ref double UpperValue, ref int UpperValueConflict, ref double LowerValue, ref int LowerValueConflict, ref double ActualUpperValue, ref int ActualUpperValueConflict, ref double ActualLowerValue, ref int ActualLowerValueConflict, ref double Span, ref int SpanConflict, ref double Offset, ref int OffsetConflict, ref double Gain, ref int GainConflict, ref bool VariableGain, ref int VariableGainConflict);

        /// <summary>
        /// Stores the items in Mask.
        /// </summary>
        protected virtual void WriteInputRangeSettings(PlazaScInputRangeItem Mask, ref double UpperValue, ref int UpperValueConflict, ref double LowerValue, ref int LowerValueConflict, ref double ActualUpperValue, ref int ActualUpperValueConflict, ref double ActualLowerValue, ref int ActualLowerValueConflict, ref double Span, ref int SpanConflict, ref double Offset, ref int OffsetConflict, ref double Gain, ref int GainConflict, ref bool VariableGain, ref int VariableGainConflict)
        {
            // The base has no driver. An override can write to the hardware and change the values
            // and conflicts through the refs, which SetScInputRangeSettings then stores.
            StoreInputRange((int)Mask, UpperValue, UpperValueConflict, LowerValue, LowerValueConflict, ActualUpperValue, ActualUpperValueConflict, ActualLowerValue, ActualLowerValueConflict,
                Span, SpanConflict, Offset, OffsetConflict, Gain, GainConflict, VariableGain, VariableGainConflict);
        }

        /// <summary>
        /// Writes the items in Mask through the driver, then keeps every value the write left in
        /// effect (a driver derives span and offset from the limits and the other way round).
        /// The host hands a channel's input-range change on through this.
        /// </summary>
        public void SetScInputRangeSettings(PlazaScMode ScMode, int Mask, double UpperValue, double LowerValue, double ActualUpperValue, double ActualLowerValue,
            double Span, double Offset, double Gain, bool VariableGain)
        {
            // Every conflict starts at 0 and holds whatever the write sets.
            int c1 = 0, c2 = 0, c3 = 0, c4 = 0, c5 = 0, c6 = 0, c7 = 0, c8 = 0;
            WriteInputRangeSettings((PlazaScInputRangeItem)Mask, ref UpperValue, ref c1, ref LowerValue, ref c2, ref ActualUpperValue, ref c3, ref ActualLowerValue, ref c4,
                ref Span, ref c5, ref Offset, ref c6, ref Gain, ref c7, ref VariableGain, ref c8);
            // AllItems stores every value, not just those in Mask, so a span or offset the driver
            // derived from new limits is kept. An item the caller does not mean to change must be
            // passed as its current value or, for the doubles, as NaN, which Store skips. With
            // Mask naming only the upper value and NaN elsewhere, only the upper value and
            // whatever the driver set will change. VariableGain has no such escape: it is always
            // stored as passed, or as the write left it.
            StoreInputRange((int)PlazaScInputRangeItem.AllItems, UpperValue, c1, LowerValue, c2, ActualUpperValue, c3, ActualLowerValue, c4, Span, c5, Offset, c6, Gain, c7, VariableGain, c8);
        }

        /// <summary>
        /// Refreshes the copy of the input range from the driver.
        /// </summary>
        protected void _ReadInputRangeSettings()
        {
            // Seeded from the stored values, so items the read leaves untouched keep their values.
            double upper = m_InputUpperValue.Value, lower = m_InputLowerValue.Value, actualUpper = m_InputActualUpperValue.Value, actualLower = m_InputActualLowerValue.Value;
            double span = m_InputSpanInVolt.Value, offset = m_InputOffsetInVolt.Value, gain = m_InputGain.Value;
            bool variableGain = m_InputVariableGain.Value;
            int c1 = 0, c2 = 0, c3 = 0, c4 = 0, c5 = 0, c6 = 0, c7 = 0, c8 = 0;
            ReadInputRangeSettings(ref upper, ref c1, ref lower, ref c2, ref actualUpper, ref c3, ref actualLower, ref c4, ref span, ref c5, ref offset, ref c6, ref gain, ref c7, ref variableGain, ref c8);
            // Mask -1 stores every item, skipping NaN doubles.
            StoreInputRange(-1, upper, c1, lower, c2, actualUpper, c3, actualLower, c4, span, c5, offset, c6, gain, c7, variableGain, c8);
        }

        /// <summary>
        /// The copy of the input range.
        /// </summary>
        public virtual void GetScInputRangeSettings(PlazaScMode ScMode, int Mask, out double UpperValue, out int UpperValueConflict, out double LowerValue, out int LowerValueConflict, out double ActualUpperValue, out int ActualUpperValueConflict, out double ActualLowerValue, out int ActualLowerValueConflict, out double Span, out int SpanConflict, out double Offset, out int OffsetConflict, out double Gain, out int GainConflict, out bool VariableGain, out int VariableGainConflict)
        {
            // Nothing is read from the driver here; each value comes back with the conflict marker
            // stored beside it.
            UpperValue = m_InputUpperValue.Value; UpperValueConflict = m_InputUpperValue.Conflict;
            LowerValue = m_InputLowerValue.Value; LowerValueConflict = m_InputLowerValue.Conflict;
            ActualUpperValue = m_InputActualUpperValue.Value; ActualUpperValueConflict = m_InputActualUpperValue.Conflict;
            ActualLowerValue = m_InputActualLowerValue.Value; ActualLowerValueConflict = m_InputActualLowerValue.Conflict;
            Span = m_InputSpanInVolt.Value; SpanConflict = m_InputSpanInVolt.Conflict;
            Offset = m_InputOffsetInVolt.Value; OffsetConflict = m_InputOffsetInVolt.Conflict;
            Gain = m_InputGain.Value; GainConflict = m_InputGain.Conflict;
            VariableGain = m_InputVariableGain.Value; VariableGainConflict = m_InputVariableGain.Conflict;
        }

        /// <summary>
        /// Keeps the range within what the hardware measures; no limits by default.
        /// </summary>
        protected virtual void ClipRanges(ref double Lower, ref double Upper)
        {
        }

        /// <summary>
        /// Each item is stored only when its own mask bit is in mask, so one call can update any
        /// subset of the range.
        /// </summary>
        void StoreInputRange(int mask, double upper, int upperConflict, double lower, int lowerConflict, double actualUpper, int actualUpperConflict, double actualLower, int actualLowerConflict,
            double span, int spanConflict, double offset, int offsetConflict, double gain, int gainConflict, bool variableGain, int variableGainConflict)
        {
            Store(m_InputUpperValue, mask, upper, upperConflict);
            Store(m_InputLowerValue, mask, lower, lowerConflict);
            Store(m_InputActualUpperValue, mask, actualUpper, actualUpperConflict);
            Store(m_InputActualLowerValue, mask, actualLower, actualLowerConflict);
            Store(m_InputSpanInVolt, mask, span, spanConflict);
            Store(m_InputOffsetInVolt, mask, offset, offsetConflict);
            Store(m_InputGain, mask, gain, gainConflict);
            Store(m_InputVariableGain, mask, variableGain, variableGainConflict);
        }

        /// <summary>
        /// A number of the masked item is stored; NaN stands for a value the write did not give.
        /// </summary>
        static void Store(Setting<double> setting, int mask, double value, int conflict)
        {
            // Example: with a mask naming only the upper value, Store for the lower value does
            // nothing even if a number is given. A NaN for the upper value leaves it as it was.
            // The conflict is stored only together with its value.
            if (MaskBitSet(mask, setting.Mask) && !double.IsNaN(value))
            {
                setting.Value = value;
                setting.Conflict = conflict;
            }
        }

        static void Store<T>(Setting<T> setting, int mask, T value, int conflict)
        {
            // There is no NaN check here: any value of T is stored when the bit is set, including
            // a null string or array.
            if (MaskBitSet(mask, setting.Mask))
            {
                setting.Value = value;
                setting.Conflict = conflict;
            }
        }
        #endregion

        #region Thermocouple
        /// <summary>
        /// Called by InitDefaultSettingsInternal with the stored type and scale as starting values.
        /// </summary>
        protected abstract void ReadThermoCoupleSettings(ref PlazaThermoCoupleType Type, ref int TypeConflict, ref PlazaThermoCoupleScale Scale, ref int ScaleConflict);

        /// <summary>
        /// Stores the items in Mask.
        /// </summary>
        protected virtual void WriteThermoCoupleSettings(PlazaScThermoCoupleItem Mask, ref PlazaThermoCoupleType Type, ref int TypeConflict, ref PlazaThermoCoupleScale Scale, ref int ScaleConflict)
        {
            // The base only stores the masked items; an override can write them to the hardware.
            StoreThermoCouple((int)Mask, Type, TypeConflict, Scale, ScaleConflict);
        }

        /// <summary>
        /// The copy of the thermocouple settings.
        /// </summary>
        protected void GetScThermoCoupleSettings(PlazaScMode ScMode, int Mask, out PlazaThermoCoupleType Type, out int TypeConflict, out PlazaThermoCoupleScale Scale, out int ScaleConflict)
        {
            // Answers from the stored values with their stored conflict markers.
            Type = m_ThermoCoupleType.Value;
            TypeConflict = m_ThermoCoupleType.Conflict;
            Scale = m_ThermoCoupleScale.Value;
            ScaleConflict = m_ThermoCoupleScale.Conflict;
        }

        void StoreThermoCouple(int mask, PlazaThermoCoupleType type, int typeConflict, PlazaThermoCoupleScale scale, int scaleConflict)
        {
            // Type and scale are stored separately, each by its own mask bit.
            Store(m_ThermoCoupleType, mask, type, typeConflict);
            Store(m_ThermoCoupleScale, mask, scale, scaleConflict);
        }
        #endregion

        #region Sensor
        /// <summary>
        /// Called by InitDefaultSettingsInternal with all eight stored sensor values as starting
        /// values.
        /// </summary>
        protected abstract void ReadSensorSettings(ref string Name, ref int NameConflict, ref PlazaSensorType SensorType, ref int SensorTypeConflict, ref PlazaSensorDataSource SensorDataSource, ref int SensorDataSourceConflict, ref bool AutoDetectTEDS, ref int AutoDetectTEDSConflict, ref bool EnableTEDS, ref int EnableTEDSConflict, ref PlazaLinearizationType LinearizationType, ref int LinearizationTypeConflict, ref Array LinearizationData, ref int LinearizationDataConflict, ref PlazaSensorStatus sensorStatus, ref int sensorStatusConflict);

        /// <summary>
        /// Stores the items in Mask.
        /// </summary>
        protected virtual void WriteSensorSettings(PlazaSensorSettingItem Mask, ref string Name, ref int NameConflict, ref PlazaSensorType SensorType, ref int SensorTypeConflict, ref PlazaSensorDataSource SensorDataSource, ref int SensorDataSourceConflict, ref bool AutoDetectTEDS, ref int AutoDetectTEDSConflict, ref bool EnableTEDS, ref int EnableTEDSConflict, ref PlazaLinearizationType LinearizationType, ref int LinearizationTypeConflict, ref Array LinearizationData, ref int LinearizationDataConflict, ref PlazaSensorStatus sensorStatus, ref int sensorStatusConflict)
        {
            // The base keeps all eight sensor items that Mask names.
            StoreSensor((int)Mask, Name, NameConflict, SensorType, SensorTypeConflict, SensorDataSource, SensorDataSourceConflict, AutoDetectTEDS, AutoDetectTEDSConflict,
                EnableTEDS, EnableTEDSConflict, LinearizationType, LinearizationTypeConflict, LinearizationData, LinearizationDataConflict, sensorStatus, sensorStatusConflict);
        }

        void StoreSensor(int mask, string name, int nameConflict, PlazaSensorType type, int typeConflict, PlazaSensorDataSource source, int sourceConflict, bool autoDetect, int autoDetectConflict,
            bool enableTeds, int enableTedsConflict, PlazaLinearizationType linearization, int linearizationConflict, Array linearizationData, int linearizationDataConflict, PlazaSensorStatus status, int statusConflict)
        {
            // All eight items go through the generic Store, so no NaN or null check applies to any
            // sensor item.
            Store(m_SensorName, mask, name, nameConflict);
            Store(m_SensorType, mask, type, typeConflict);
            Store(m_SensorDataSource, mask, source, sourceConflict);
            Store(m_AutoDetectTEDS, mask, autoDetect, autoDetectConflict);
            Store(m_EnableTEDS, mask, enableTeds, enableTedsConflict);
            Store(m_SensorLinearizationType, mask, linearization, linearizationConflict);
            Store(m_SensorLinearizationData, mask, linearizationData, linearizationDataConflict);
            Store(m_SensorStatus, mask, status, statusConflict);
        }
        #endregion

        #region Filter
        /// <summary>
        /// Called by InitDefaultSettingsInternal; of its results, only the type and frequency are
        /// stored.
        /// </summary>
        protected abstract void ReadFilterSettings(ref PlazaFilterType Type, ref int TypeConflict, ref PlazaFilterMode Mode, ref int ModeConflict, ref double TrackingRatio, ref int TrackingRatioConflict, ref double Frequency, ref int FrequencyConflict, ref double TrackingRatioLow, ref int TrackingRatioLowConflict, ref double FrequencyLow, ref int FrequencyLowConflict);

        /// <summary>
        /// Stores the items in Mask.
        /// </summary>
        protected virtual void WriteFilterSettings(PlazaScFilterItem Mask, ref PlazaFilterType Type, ref int TypeConflict, ref PlazaFilterMode Mode, ref int ModeConflict, ref double TrackingRatio, ref int TrackingRatioConflict, ref double Frequency, ref int FrequencyConflict, ref double TrackingRatioLow, ref int TrackingRatioLowConflict, ref double FrequencyLow, ref int FrequencyLowConflict)
        {
            // Only the type and frequency are stored; the base keeps nothing of the mode, the
            // tracking ratios or the low frequency.
            StoreFilter((int)Mask, Type, TypeConflict, Frequency, FrequencyConflict);
        }

        /// <summary>
        /// Writes the items in Mask through the driver and keeps what the write left in effect (a
        /// driver clips the frequency to those the filter has).
        /// </summary>
        protected void SetScFilterSettingsEx(PlazaScMode ScMode, PlazaScFilterItem Mask, PlazaFilterType Type, PlazaFilterMode Mode, double TrackingRatio, double Frequency, double TrackingRatioLow, double FrequencyLow)
        {
            // The conflicts of the items that are not kept share one local and are dropped.
            int typeConflict = 0, frequencyConflict = 0, conflict = 0;
            WriteFilterSettings(Mask, ref Type, ref typeConflict, ref Mode, ref conflict, ref TrackingRatio, ref conflict, ref Frequency, ref frequencyConflict, ref TrackingRatioLow, ref conflict, ref FrequencyLow, ref conflict);
            // Unlike SetScInputRangeSettings, only the items in Mask are stored afterwards. A
            // frequency the driver clipped is therefore kept only when Frequency is in Mask, and a
            // NaN frequency leaves the stored one as it was.
            StoreFilter((int)Mask, Type, typeConflict, Frequency, frequencyConflict);
        }

        void StoreFilter(int mask, PlazaFilterType type, int typeConflict, double frequency, int frequencyConflict)
        {
            // The type goes through the generic Store and is always taken when its bit is set; the
            // frequency goes through the double overload, which skips NaN.
            Store(m_FilterType, mask, type, typeConflict);
            Store(m_FilterFrequency, mask, frequency, frequencyConflict);
        }
        #endregion

        #region User scaling
        /// <summary>
        /// Called by InitDefaultSettingsInternal with the stored multiplier, offset and units as
        /// starting values.
        /// </summary>
        protected abstract void ReadUserScalingSettings(ref double Multiplier, ref int MultiplierConflict, ref double Offset, ref int OffsetConflict, ref string UserUnits, ref int UserUnitsConflict);

        /// <summary>
        /// Stores the items in Mask.
        /// </summary>
        protected virtual void WriteUserScalingSettings(PlazaScUserScalingItem Mask, ref double Multiplier, ref int MultiplierConflict, ref double Offset, ref int OffsetConflict, ref string UserUnits, ref int UserUnitsConflict)
        {
            // The base only stores the masked multiplier, offset and units.
            StoreUserScaling((int)Mask, Multiplier, MultiplierConflict, Offset, OffsetConflict, UserUnits, UserUnitsConflict);
        }

        /// <summary>
        /// The copy of the user scaling's multiplier and offset.
        /// </summary>
        protected void GetUserMultiplierAndOffset(out double Multiplier, out double Offset)
        {
            // Read from the stored values: 1 and 0 until the driver has been read or a write has
            // set them.
            Multiplier = m_UserMultiplier.Value;
            Offset = m_UserOffset.Value;
        }

        void StoreUserScaling(int mask, double multiplier, int multiplierConflict, double offset, int offsetConflict, string units, int unitsConflict)
        {
            // Multiplier and offset use the double overload and skip NaN; the units string uses
            // the generic overload and is stored even when null.
            Store(m_UserMultiplier, mask, multiplier, multiplierConflict);
            Store(m_UserOffset, mask, offset, offsetConflict);
            Store(m_UserUnits, mask, units, unitsConflict);
        }
        #endregion

        #region Change events
        // The channel event contract (_IDrvCtrlChannelEvents) declares no events yet, so a change of
        // settings or capabilities has nothing to raise; the copy of the settings is already current.
        protected void UpdateAndFireScInputRangeCapabilitiesChanged(PlazaScMode ScMode, PlazaScInputRangeItem Item) { }

        protected void UpdateAndFireScInputRangeSettingsChanged(PlazaScMode ScMode, Enum Items) { }

        protected void UpdateAndFireTriggerLevelScCapabilitiesChanged(PlazaTriggerSettingItem Item) { }

        protected void UpdateAndFireTriggerLevelSettingsChanged() { }

        protected void UpdateAndFireScUserScalingSettingsChanged(PlazaScMode ScMode, PlazaScUserScalingItem Items) { }

        protected void UpdateAndFireSensorSettingsChanged() { }

        protected void FireScFilterCapabilitiesChanged(PlazaScMode ScMode, Capabilities capabilities) { }
        #endregion

        #region Further settings the driver reads
        /// <summary>
        /// The abstract reads below follow one pattern. Each value is followed by its conflict
        /// marker, both passed as refs, so an implementation sets what its hardware knows and
        /// leaves the rest as the caller passed it.
        /// </summary>
        protected abstract void ReadInfoSettings(ref string PhysicalName, ref int PhysicalNameConflict, ref string SerialNumber, ref int SerialNumberConflict, ref string Type, ref int TypeConflict, ref string SoftwareVersion, ref int SoftwareVersionConflict);

        protected abstract void ReadFTCollectionInfoSettings(ref string PhysicalName, ref int PhysicalNameConflict, ref string SerialNumber, ref int SerialNumberConflict, ref string Type, ref int TypeConflict, ref string SoftwareVersion, ref int SoftwareVersionConflict);

        protected abstract void ReadAlarmSettings(ref PlazaAlarmMode AlarmMode, ref int ModeConflict, ref double PrimaryLevel, ref int PrimaryLevelConflict, ref double SecondaryLevel, ref int SecondaryLevelConflict, ref PlazaTriggerDirection Direction, ref int DirectionConflict, ref int ChannelSelect, ref int ChannelSelectConflict);

        protected abstract void ReadCalibrationInfo(ref DateTime CalibrationDate, ref int CalibrationDateConflict, ref DateTime VerificationDate, ref int VerificationDateConflict, ref string CalibrationLab, ref int CalibrationLabConflict, ref string VerificationLab, ref int VerificationLabConflict);

        protected abstract void ReadPowerControlsettings(ref bool AmplifierPowerEnabled, ref int AmplifierPowerEnabledConflict, ref bool AmplifierOutEnabled, ref int AmplifierOutEnabledConflict, ref PlazaChPowerStatus PowerStatus, ref int PowerStatusConflict);

        protected abstract void ReadPulseDetectorSettings(ref PlazaPulseDetectorMode DetectorMode, ref int DetectorModeConflict, ref double PulseDetectorWindow, ref int PulseDetectorWindowConflict);

        protected abstract void ReadRepeatTimerSettings(ref PlazaTimerMode TimerMode, ref int TimerModeConflict, ref double TimerWindowStart, ref int TimerWindowStartConflict, ref double TimerWindowWidth, ref int TimerWindowWidthConflict, ref double EventHoldOffTime, ref int EventHoldOffTimeConflict, ref int EventOccurrences, ref int EventOccurrencesConflict);

        protected abstract void ReadBridgeBalancingSettings(ref bool AutoBalancingEnabled, ref int AutoBalancingEnabledConflict, ref double BalanceValue, ref int BalanceValueConflict, ref int GroupBalanceSelection, ref int GroupBalanceSelectionConflict, ref PlazaBalanceStatus BalanceStatus, ref int BalanceStatusConflict);

        protected abstract void ReadBridgeCalibrationSettings(ref bool InternalShuntUsed, ref int InternalShuntUsedConflict, ref double ShuntValue, ref int ShuntValueConflict, ref PlazaCalibrationSource CalibrationSource, ref int CalibrationSourceConflict, ref double ShuntDeflection, ref int ShuntDeflectionConflict, ref bool ShuntAutoCalEnabled, ref int AutoCalEnabledConflict, ref int GroupCalSelection, ref int GroupCalSelectionConflict, ref PlazaCalibrationStatus CalibrationStatus, ref int CalibrationStatusConflict);

        protected abstract void ReadBridgeSetupSettings(ref double OverallSensitivity, ref int OverallSensitivityConflict, ref PlazaCompletionType CompletionType, ref int CompletionTypeConflict, ref PlazaBridgeSetupMode SetupMode, ref int SetupModeConflict, ref double GaugeFactor, ref int GaugeFactorConflict, ref double BridgeFactor, ref int BridgeFactorConflict, ref double NominalValue, ref int NominalValueConflict, ref double Sensitivity, ref int SensitivityConflict, ref double SensorResistance, ref int SensorResistanceConflict, ref double CompletionResistance, ref int CompletionResistanceConflict, ref bool ElasticModulusUsed, ref int ElasticModulusUsedConflict, ref double ElasticModulus, ref int ElasticModulusConflict, ref double NominalValueUnitsScaling, ref int NominalValueUnitsScalingConflict);

        protected abstract void ReadCouplingSettings(ref PlazaInputCoupling InCoupling, ref int InCouplingConflict, ref PlazaSignalCoupling SigCoupling, ref int SigCouplingConflict, ref double MeasuringPeriod, ref int PeriodConflict, ref double ReferenceLevel, ref int RefLevelConflict, ref double Impedance, ref int ImpedanceConflict, ref double InputCapacityLow, ref int InputCapacityLowConflict, ref double InputCapacityHigh, ref int InputCapacityHighConflict);

        protected abstract void ReadExcitationSettings(ref bool Enable, ref int EnableConflict, ref PlazaExcitationType Type, ref int TypeConflict, ref double Voltage, ref int VoltageConflict, ref double Current, ref int CurrentConflict);

        protected abstract void ReadResistanceSettings(ref PlazaResistanceType Type, ref int TypeConflict);

        protected abstract void ReadTestSignalSettings(ref PlazaTestSignalType Type, ref int TypeConflict, ref PlazaTestSignalMode Mode, ref int ModeConflict, ref double Frequency, ref int FrequencyConflict, ref double Amplitude, ref int AmplitudeConflict, ref double Offset, ref int OffsetConflict);

        /// <summary>
        /// ReadTriggerLevels takes the same items as GetDefaultTriggerLevels.
        /// </summary>
        protected abstract void ReadTriggerLevels(ref PlazaTriggerMode TriggerMode, ref int ModeConflict, ref double PrimaryLevel, ref int PrimaryLevelConflict, ref double SecondaryLevel, ref int SecondaryLevelConflict, ref PlazaTriggerDirection Direction, ref int DirectionConflict, ref double Hysteresis, ref int HysteresisConflict, ref bool DeltaTimeTriggerWindowEnabled, ref int DeltaTimeTriggerWindowEnabledConflict, ref double DeltaTimeTriggerWindow, ref int DeltaTimeTriggerWindowConflict, ref int ChannelSelect, ref int ChannelSelectConflict);

        /// <summary>
        /// Stores the channel's properties with a recording; the base has none of its own.
        /// </summary>
        protected virtual void StoreProperties(IRWPropertyContainer properties)
        {
        }

        /// <summary>
        /// Balances a bridge channel; a channel without a bridge has nothing to balance.
        /// </summary>
        protected virtual void StartAutoBalanceInternal()
        {
        }
        #endregion

        #region Capabilities
        protected abstract int GetADCConverterBitWidth();

        /// <summary>
        /// Each capability query answers for one member of its caps enum. Usage tells how the
        /// setting is used; the bounds, step or value list, with the enabled flags, describe the
        /// allowed values.
        /// </summary>
        protected abstract void GetIntegerCapabilities(AnalogChannel_IntCaps caps, out PlazaSettingUsage Usage, out int iLower, out int iUpper, out int iStepSize, out int[] iValueList, out PlazaEntryEnabled[] iValueUsageList);

        /// <summary>
        /// dblCaps takes a member of AnalogChannel_DoubleCaps.
        /// </summary>
        protected abstract void GetDoubleCapabilities(AnalogChannel_DoubleCaps dblCaps, out PlazaSettingUsage Usage, out double dLower, out double dUpper, out double dStepSize, out double[] dValueList, out PlazaEntryEnabled[] dValueUsageList);

        protected abstract void GetStringCapabilities(AnalogChannel_StringCaps strCaps, out PlazaSettingUsage Usage, out int iLower, out int iUpper, out string[] strValueList, out PlazaEntryEnabled[] strValueUsageList);

        protected abstract void GetBooleanCapabilities(AnalogChannel_BooleanCaps boolCaps, out PlazaSettingUsage Usage, out bool[] bValueList, out PlazaEntryEnabled[] bValueUsageList);

        protected abstract void GetDoubleArrayCapabilities(AnalogChannel_DblArrCaps dblArrCaps, out PlazaSettingUsage Usage, out int iLower, out int iUpper, out int iStepSize, out int[] iValueList, out PlazaEntryEnabled[] iValueUsageList);
        #endregion
    }
}
