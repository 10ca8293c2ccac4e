/*
 * Exposes one connector of a QuantumX mainframe as a recorder, answering the settings framework's
 * read, write and capability queries. Most per-recorder values are fixed defaults or come from the
 * owning mainframe's device. Timebase, identification and cleanup work is forwarded to the
 * recorder's DrvQXChannel objects. Requested sampling rates are first clipped to the capability
 * range that the subclass supplies, and only then applied to every channel. A clip may raise a
 * single warning dialog per mainframe, guarded by a lock shared by all recorders.
 */
using System;
using System.Linq;

using Perception.Win32;
using PerceptionDriver;
using Perception.Driver.Base;
using Perception.CommonApi.APIWrapper.Interfaces;
using Perception.Common;

using Perception.Driver.CommonAPI.Properties;

namespace Perception.Driver.CommonAPI
{
    /// <summary>
    /// Abstract base for QuantumX recorders; subclasses supply only the high and low sampling-rate
    /// capabilities, and everything else is shared here.
    /// </summary>
    public abstract class DrvQXRecorder : DrvRecorder, IDrvCtrlIdentification
    {
        /// <summary>
        /// Typed reference to the owning mainframe, set once in the constructor and used for device
        /// data, module type, firmware version and the clip-warning flag.
        /// </summary>
        protected DrvQXMainframe m_Mainframe;
        /// <summary>
        /// Holds the mainframe device's serial number, so every recorder on the same mainframe
        /// reports the same ID from GetDeviceID; stays empty if the mainframe is null.
        /// </summary>
        private string m_ulUUID = string.Empty; 
        /// <summary>
        /// Static lock shared by every recorder instance, so only one thread at a time can test and
        /// reset a mainframe's warning flag and show the dialog.
        /// </summary>
        private static object m_messagelock = new object();

        /// <summary>
        /// Implemented per module; fills the range and discrete value list for the high sampling
        /// rate. The same data feeds both GetDoubleCapabilities and the clipping on write, so the
        /// reported range and the enforced range match.
        /// </summary>
        protected abstract void GetHighSamplingRateCapabilities(
            ref PlazaSettingUsage Usage,
            ref double dLower,
            ref double dUpper,
            ref double[] dValueList,
            ref PlazaEntryEnabled[] dValueUsageList
            );
        /// <summary>
        /// Low-rate counterpart of GetHighSamplingRateCapabilities, used for HighSamplingFrequency
        /// clipping when the low-rate mask bit is set and for the LowSamplingFrequency capability
        /// query.
        /// </summary>
        protected abstract void GetLowSamplingRateCapabilities(
            ref PlazaSettingUsage Usage,
            ref double dLower,
            ref double dUpper,
            ref double[] dValueList,
            ref PlazaEntryEnabled[] dValueUsageList
            );

        public DrvQXRecorder(DrvQXMainframe mainframe, int recorderIndex)
            : base(mainframe, recorderIndex)
        {
            m_Mainframe = mainframe;
            // The recorder index doubles as the index into the device's connector list, so
            // recorder N maps to connector N.
            m_Connector = m_Mainframe.QXDevice.Connectors[recorderIndex];
            percLib32.PERC_ASSERT_ERROR(Mainframe != null, "QuantumX recorder is created with NULL ref to device object");
            if (Mainframe != null)
            {
                m_ulUUID = Mainframe.QXDevice.SerialNumber;
            }
        }

        #region IDrvRecorder Implementation

        public DrvQXMainframe Mainframe
        {
            get { return m_Mainframe; }
        }


        /// <summary>
        /// Default channel count for a recorder is one; subclasses with more channels per connector
        /// override this.
        /// </summary>
        internal virtual int GetNumberOfChannels()
        {
            percLib32.PERC_ASSERT_ERROR(Mainframe != null, "");
            return 1;
        }


        /// <summary>
        /// Returns the mainframe serial number captured in the constructor, not a per-connector
        /// value.
        /// </summary>
        public string GetDeviceID()
        {
            return m_ulUUID;
        }
        /// <summary>
        /// Only Name, NameConflict and SampleWidth are written here; the group name and enabled
        /// flag keep whatever values the caller passed in, since the base class handles them.
        /// </summary>
        protected override void ReadCommonSettingsEx(ref string Name, ref int NameConflict, ref string GroupName, ref int GroupNameConflict, ref bool Enabled, ref int EnabledConflict, ref PlazaSampleWidth SampleWidth, ref int SampleWidthConflict)
        {
            Name = "Recorder " + CommonHelper.GetNameFromNumber(Index);
            NameConflict = 0;

            // GroupName is handled in base class
            // Enabled is handled by the base class
            SampleWidth = PlazaSampleWidth.plspw32bitFloat;
        }
        /// <summary>
        /// The base defaults must be filled first, because ReadCommonSettingsEx overwrites only
        /// some of the fields and leaves the rest at those base values.
        /// </summary>
        protected override void GetDefaultCommonSettings(ref string CommonSettingsExName, ref int CommonSettingsExNameConflict, ref string CommonSettingsExGroupName, ref int CommonSettingsExGroupNameConflict, ref bool CommonSettingsExEnabled, ref int CommonSettingsExEnabledConflict, ref PlazaSampleWidth CommonSettingsExSampleWidth, ref int CommonSettingsExSampleWidthConflict)
        {
            // init with default values preset by MFC
            base.GetDefaultCommonSettings(ref CommonSettingsExName, ref CommonSettingsExNameConflict, ref CommonSettingsExGroupName, ref CommonSettingsExGroupNameConflict, ref CommonSettingsExEnabled, ref CommonSettingsExEnabledConflict, ref CommonSettingsExSampleWidth, ref CommonSettingsExSampleWidthConflict);

            // read commonsettingsex values from device/typical values
            ReadCommonSettingsEx(ref CommonSettingsExName,
                                 ref CommonSettingsExNameConflict,
                                 ref CommonSettingsExGroupName,
                                 ref CommonSettingsExGroupNameConflict,
                                 ref CommonSettingsExEnabled,
                                 ref CommonSettingsExEnabledConflict,
                                 ref CommonSettingsExSampleWidth,
                                 ref CommonSettingsExSampleWidthConflict
                                );
        }

        protected override void ReadInfoSettings(ref string PhysicalName, ref int PhysicalNameConflict, ref string SerialNumber, ref int SerialNumberConflict, ref string Type, ref int TypeConflict, ref string SoftwareVersion, ref int SoftwareVersionConflict)
        {
            // Builds a letter suffix from the index by offset into Unicode: index 1 gives 65, so
            // the name reads "Recorder A", index 2 gives "Recorder B".
            PhysicalName = "Recorder " + System.Char.ConvertFromUtf32(64 + Index);
            PhysicalNameConflict = 0;
            // The recorder itself has no serial number of its own; the device serial is reported
            // through GetDeviceID instead.
            SerialNumber = string.Empty;
            SerialNumberConflict = 0;
            // Type and software version are those of the whole mainframe, so all recorders on one
            // mainframe report the same values.
            Type = Mainframe.ModuleType;
            TypeConflict = 0;
            SoftwareVersion = Mainframe.FirmwareVersion;
            SoftwareVersionConflict = 0;
        }

        /// <summary>
        /// Starts from neutral values (NaN rates, internal clock, divider 1) and then reads both
        /// rates from the first channel only, treating it as representative of the recorder.
        /// </summary>
        protected override void ReadTimebaseSettings(ref double HighSamplingFrequency, ref int HighSamplingFrequencyConflict, ref double LowSamplingFrequency, ref int LowSamplingFrequencyConflict, ref PlazaClockSource ClkSource, ref int ClkSourceConflict, ref int ExternalClockDivider, ref int ExternalClockDividerConflict)
        {
            HighSamplingFrequency = double.NaN;
            HighSamplingFrequencyConflict = 0;
            LowSamplingFrequency = double.NaN;
            LowSamplingFrequencyConflict = 0;
            ClkSource = PlazaClockSource.plcsInternal;
            ClkSourceConflict = 0;
            ExternalClockDivider = 1;
            ExternalClockDividerConflict = 0; 

            // With no channels, or a first channel that is not a DrvQXChannel, both rates stay
            // NaN.
            if (m_Channels.Count < 1)
                return;

            DrvQXChannel qxChannel = m_Channels[0] as DrvQXChannel;
            if (qxChannel == null)
                return;
            
            HighSamplingFrequency = qxChannel.GetSampleRate(true);
            LowSamplingFrequency = qxChannel.GetSampleRate(false);
        }

        /// <summary>
        /// The base write runs first; after that each rate is handled only if its bit is set in
        /// Mask, so a caller can change the high rate without touching the low one.
        /// </summary>
        protected override void WriteTimebaseSettings(PlazaTimebaseSettingItem Mask, ref double HighSamplingFrequency, ref int HighSamplingFrequencyConflict, ref double LowSamplingFrequency, ref int LowSamplingFrequencyConflict, ref PlazaClockSource ClkSource, ref int ClkSourceConflict, ref int ExternalClockDivider, ref int ExternalClockDividerConflict)
        {
            base.WriteTimebaseSettings(Mask, ref HighSamplingFrequency, ref HighSamplingFrequencyConflict, ref LowSamplingFrequency, ref LowSamplingFrequencyConflict, ref ClkSource, ref ClkSourceConflict, ref ExternalClockDivider, ref ExternalClockDividerConflict);

            if (MaskBitSet((int)Mask, (int)PlazaTimebaseSettingItem.TIMESETUP_HIFREQ))
            {
                // Clipping happens before any channel is touched, so channels never receive a rate
                // outside the capability range.
                ClipHighSamplingFrequencyHighRate(ref HighSamplingFrequency);

                // The same ref variable is passed to every channel, so if a channel adjusts the
                // rate, the next channel receives the adjusted value, and the caller gets back the
                // value left by the last channel.
                foreach (ChannelBase ibase in m_Channels)
                {
                    DrvQXChannel qxChannel = ibase as DrvQXChannel;
                    if (qxChannel != null)
                        qxChannel.SetSampleRate(true, ref HighSamplingFrequency);
                }
            }

            if (MaskBitSet((int)Mask, (int)PlazaTimebaseSettingItem.TIMESETUP_LOFREQ))
            {
                // Uses the low-rate capabilities through ClipHighSamplingFrequencyLowRate before
                // the rate is pushed to each channel.
                ClipHighSamplingFrequencyLowRate(ref LowSamplingFrequency);

                foreach (ChannelBase ibase in m_Channels)
                {
                    DrvQXChannel qxChannel = ibase as DrvQXChannel;
                    if (qxChannel != null)
                        qxChannel.SetSampleRate(false, ref LowSamplingFrequency);
                }
            }
        }

        /// <summary>
        /// Starts from NaN bounds and a null value list, lets the subclass fill them from its
        /// high-rate capabilities, then clips against them.
        /// </summary>
        private void ClipHighSamplingFrequencyHighRate(ref double SamplingFrequency)
        {
            PlazaSettingUsage Usage = PlazaSettingUsage.HW_USAGE_MANDATORY;
            double dLower, dUpper;
            double[] dValueList = null;
            PlazaEntryEnabled[] dValueUsageList = null;

            dLower = dUpper = double.NaN;

            GetHighSamplingRateCapabilities(ref Usage, ref dLower, ref dUpper, ref dValueList, ref dValueUsageList);

            ClipSamplingFrequency(ref SamplingFrequency, dLower, dUpper, dValueList);
        }
        /// <summary>
        /// Same as the high-rate helper, but the bounds come from GetLowSamplingRateCapabilities.
        /// </summary>
        private void ClipHighSamplingFrequencyLowRate(ref double SamplingFrequency)
        {
            PlazaSettingUsage Usage = PlazaSettingUsage.HW_USAGE_MANDATORY;
            double dLower, dUpper;
            double[] dValueList = null;
            PlazaEntryEnabled[] dValueUsageList = null;

            dLower = dUpper = double.NaN;

            GetLowSamplingRateCapabilities(ref Usage, ref dLower, ref dUpper, ref dValueList, ref dValueUsageList);

            ClipSamplingFrequency(ref SamplingFrequency, dLower, dUpper, dValueList);
        }

        /// <summary>
        /// Clamps only to the bounds. For example, with a range of 1 to 19200, a request of 50000
        /// becomes 19200 and a request of 0.5 becomes 1, each with a warning. A value inside the
        /// range but missing from dValueList is left unchanged and only raises an assertion. A
        /// comparison with a NaN bound is false, so a NaN bound never clamps.
        /// </summary>
        private void ClipSamplingFrequency(ref double samplingFrequency, double dLower, double dUpper, double[] dValueList)
        {
            if (samplingFrequency < dLower)
            {
                ShowClipMessage(samplingFrequency, dLower);
                samplingFrequency = dLower;
            }
            else if (samplingFrequency >  dUpper)
            {
                ShowClipMessage(samplingFrequency, dUpper);
                samplingFrequency = dUpper;
            }
            else if (!dValueList.Contains(samplingFrequency))
            {
                percLib32.PERC_ASSERT_FAILURE_MSG(
                    string.Format("Requested sampling frequency {0} is not in the list of capabilities, it will NOT be clipped to the capabilities", samplingFrequency));
            }
        }

        /// <summary>
        /// Shows a warning only while settings are being reloaded; a direct user change is clamped
        /// without a dialog.
        /// </summary>
        private void ShowClipMessage(double requestedRate, double actualRate)
        {
            if (!ReloadingSettings)
                return;

            // The test and the reset of the mainframe flag happen under the shared lock, so
            // concurrent clips from several recorders produce at most one dialog until something
            // sets the flag back to true.
            lock(m_messagelock)
            {
                if (Mainframe.ShowSampleRateChangedMessage)
                {
                    Mainframe.ShowSampleRateChangedMessage = false;

                    // The resource format receives the requested rate, the mainframe name, the
                    // applied rate and a newline, in that order; any change to the resource string
                    // must keep these argument positions.
                    string message = string.Format(Resource.IDS_SAMPLERATE_CHANGED_MSG, requestedRate /*samplerate*/, Mainframe.Name, actualRate /*samplerate*/, Environment.NewLine);
                    string caption = Resource.IDS_SAMPLERATE_CHANGED_CAP;

                    PerceptionMessageBox.Show(message, caption, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                }
            }
        }

        /// <summary>
        /// Calibration data is not read from the device; both dates are set to the current time and
        /// the lab names to empty strings on every call.
        /// </summary>
        protected override void ReadCalibrationInfo(ref DateTime CalibrationDate, ref int CalibrationDateConflict, ref DateTime VerificationDate, ref int VerificationDateConflict, ref string CalibrationLab, ref int CalibrationLabConflict, ref string VerificationLab, ref int VerificationLabConflict)
        {
            CalibrationDate = DateTime.Now;
            CalibrationDateConflict = 0;
            VerificationDate = DateTime.Now;
            VerificationDateConflict = 0;
            CalibrationLab = string.Empty;
            CalibrationLabConflict = 0;
            VerificationLab = string.Empty;
            VerificationLabConflict = 0;
        }

        #endregion

        #region DrvQXRecorder members

        /// <summary>
        /// Only enabled channels are cleaned up, and entries that are not DrvQXChannel are skipped.
        /// </summary>
        internal void CleanUp()
        {
            foreach (ChannelBase ibase in m_Channels)
            {
                DrvQXChannel QXChannel = ibase as DrvQXChannel;
                if (QXChannel != null)
                {                    
                    if (QXChannel.IsEnabled())
                        QXChannel.CleanUp();
                }
            } 
        }

        #endregion

        /// <summary>
        /// Identification runs through the first channel only; with no channels, or a first channel
        /// of another type, the call does nothing.
        /// </summary>
        public void StartIdentification()
        {
            if (m_Channels.Count > 0)
            {
                DrvQXChannel qxChannel = m_Channels[0] as DrvQXChannel;
                if (qxChannel != null)
                    qxChannel.StartIdentification();
            }
        }

        public void StopIdentification()
        {
            if (m_Channels.Count > 0)
            {
                DrvQXChannel qxChannel = m_Channels[0] as DrvQXChannel;
                if (qxChannel != null)
                    qxChannel.StopIdentification();
            }
        }

        /// <summary>
        /// Reports false when there is no suitable first channel, matching StartIdentification,
        /// which does nothing in that case.
        /// </summary>
        private bool GetIdentificationStarted()
        {
            if (m_Channels.Count > 0)
            {
                DrvQXChannel qxChannel = m_Channels[0] as DrvQXChannel;
                if (qxChannel != null)
                    return qxChannel.IdentificationStarted;
            }

            return false;
        }

        public bool IdentificationStarted
        {
            get { return GetIdentificationStarted(); }
        }

        public PlazaIdentificationMethod IdentificationSupported
        {
            get { return GetIdentificationSupported(); }
        }

        /// <summary>
        /// Virtual so subclasses can override it; by default the first channel's method is
        /// reported, or Unsupported if there is none.
        /// </summary>
        protected virtual PlazaIdentificationMethod GetIdentificationSupported()
        {
            if (m_Channels.Count > 0)
            {
                DrvQXChannel qxChannel = m_Channels[0] as DrvQXChannel;
                if (qxChannel != null)
                {
                    return qxChannel.IdentificationSupported;
                }
            }

            return PlazaIdentificationMethod.PlazaIdentMethodUnsupported;
        }

        /// <summary>
        /// Forwards to the mainframe held by the base class, so IDs are issued per mainframe and
        /// not per recorder.
        /// </summary>
        public int GetUniqueSignalID()
        {
            return m_MainframeBase.GetUniqueSignalID();
        }

        /// <summary>
        /// Outputs start as a mandatory empty range 0..0 with step 1 and no value list; a
        /// capability not listed in the switch returns these defaults unchanged.
        /// </summary>
        protected override void GetIntegerCapabilities(Recorder_IntCaps caps, out PlazaSettingUsage Usage, out int iLower, out int iUpper, out int iStepSize, out int[] iValueList, out PlazaEntryEnabled[] iValueUsageList)
        {
            Usage = PlazaSettingUsage.HW_USAGE_MANDATORY;
            iLower = 0;
            iUpper = 0;
            iStepSize = 1;
            iValueList = null;
            iValueUsageList = null;

            switch (caps)
            {
                case Recorder_IntCaps.DevDifferentialInputWithoutCurrent:
                    {
                        Usage = PlazaSettingUsage.HW_USAGE_ALL;
                        iUpper = 3;
                        iLower = 0;
                        iStepSize = 1;
                        iValueList = new int[] { 0, 1, 2, 3 };
                        iValueUsageList = new PlazaEntryEnabled[] { PlazaEntryEnabled.PlazaEntryEnabled, PlazaEntryEnabled.PlazaEntryEnabled, PlazaEntryEnabled.PlazaEntryEnabled, PlazaEntryEnabled.PlazaEntryEnabled };
                    }
                    break;
                case Recorder_IntCaps.DevDifferentialInputWithCurrent:
                    {

                        Usage = PlazaSettingUsage.HW_USAGE_ALL;
                        iUpper = 3;
                        iLower = 0;
                        iValueList = new int[] { 0, 1, 2, 3 };
                        // The same four values as the variant without current, but the last entry,
                        // value 3, is marked disabled, so it is listed yet cannot be chosen.
                        iValueUsageList = new PlazaEntryEnabled[] { PlazaEntryEnabled.PlazaEntryEnabled, PlazaEntryEnabled.PlazaEntryEnabled, PlazaEntryEnabled.PlazaEntryEnabled, PlazaEntryEnabled.PlazaEntryDisabled};
                    }
                    break;

                case Recorder_IntCaps.DevDifferentialInputThermocouple:
                    {
                        Usage = PlazaSettingUsage.HW_USAGE_ALL;
                        iUpper = 2;
                        iLower = 0;
                        // The values are listed in descending order, 2 then 1 then 0, and all
                        // three are enabled; a consumer that shows the list in order will show
                        // them in that order.
                        iValueList = new int[] { 2, 1, 0 };
                        iValueUsageList = new PlazaEntryEnabled[] { PlazaEntryEnabled.PlazaEntryEnabled, PlazaEntryEnabled.PlazaEntryEnabled, PlazaEntryEnabled.PlazaEntryEnabled };
                    }
                    break;
                // The optical capabilities give only a range with step 1 and no value list, so any
                // integer in the range is accepted.
                case Recorder_IntCaps.DevOpticalPropertiesSerialNumberIndicator:
                    {
                        Usage = PlazaSettingUsage.HW_USAGE_ALL;
                        iUpper = 200000;
                        iLower = 0;
                        iStepSize = 1;
                    }
                    break;
                case Recorder_IntCaps.DevOpticalPropertiesRawIntensity:
                case Recorder_IntCaps.DevOpticalPropertiesRawWavelength:
                    {
                        Usage = PlazaSettingUsage.HW_USAGE_ALL;
                        iUpper = 1000000;
                        iLower = 0;
                        iStepSize = 1;
                    }
                    break;
                case Recorder_IntCaps.DevOpticalPropertiesRawTemperature:
                    {
                        Usage = PlazaSettingUsage.HW_USAGE_ALL;
                        iUpper = 100;
                        iLower = 0;
                        iStepSize = 1;
                    }
                    break;
                case Recorder_IntCaps.DevOpticalPropertiesRawPressure:
                    {
                        Usage = PlazaSettingUsage.HW_USAGE_ALL;
                        iUpper = 100;
                        iLower = 0;
                        iStepSize = 1;
                    }
                    break;
                case Recorder_IntCaps.DevOpticalPropertiesFBGSOnDetected:
                    {
                        Usage = PlazaSettingUsage.HW_USAGE_ALL;
                        iUpper = 2;
                        iLower = 0;
                        iValueList = new int[] { 0, 1, 2 };
                        iValueUsageList = new PlazaEntryEnabled[] { PlazaEntryEnabled.PlazaEntryEnabled, PlazaEntryEnabled.PlazaEntryEnabled, PlazaEntryEnabled.PlazaEntryEnabled };
                    }
                    break;
                case Recorder_IntCaps.DevDifferentialInputVoltage:
                    {
                        Usage = PlazaSettingUsage.HW_USAGE_ALL;
                        iUpper = 3;
                        iLower = 0;
                        iValueList = new int[] { 0, 1, 2, 3 };
                        iValueUsageList = new PlazaEntryEnabled[] { PlazaEntryEnabled.PlazaEntryEnabled, PlazaEntryEnabled.PlazaEntryEnabled, PlazaEntryEnabled.PlazaEntryEnabled, PlazaEntryEnabled.PlazaEntryEnabled };
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Defaults are NaN with no value list, so a capability not in the switch reports no range
        /// at all.
        /// </summary>
        protected override void GetDoubleCapabilities(Recorder_DoubleCaps dblCaps, out PlazaSettingUsage Usage, out double dLower, out double dUpper, out double dStepSize, out double[] dValueList, out PlazaEntryEnabled[] dValueUsageList)
        {
            Usage = PlazaSettingUsage.HW_USAGE_MANDATORY;
            dLower = double.NaN;
            dUpper = double.NaN;
            dStepSize = double.NaN;
            dValueList = null;
            dValueUsageList = null;

            switch (dblCaps)
            {
                case Recorder_DoubleCaps.DevCalVerDueDate:
                    {
                        Usage = PlazaSettingUsage.HW_USAGE_ALL;
                        dLower = 1;
                        // The upper limit is given in seconds: 60 * 60 * 24 * 60 = 5,184,000
                        // seconds, which is 60 days.
                        dUpper = 60.0 * 60.0 * 24.0 * 60; // Max 60 DAY
                        dStepSize = 1;
                    }
                    break;
                case Recorder_DoubleCaps.DevCalVerWarnDuetime:
                    {
                        Usage = PlazaSettingUsage.HW_USAGE_ALL;
                        dLower = 0;
                        dUpper = 60.0 * 60.0 * 24.0 * 60; // Max 60 DAY
                        dStepSize = 1;
                    }
                    break;
                case Recorder_DoubleCaps.DevCalVerMsgDuetime:
                    {
                        Usage = PlazaSettingUsage.HW_USAGE_ALL;
                        dLower = 0;
                        // The message due time allows only a range of 0 to 10, step 1.
                        dUpper = 10;
                        dStepSize = 1;
                    }
                    break;
                case Recorder_DoubleCaps.HighSamplingFrequency:
                    // The subclass fills the range and value list; the step is then forced to 1,
                    // because the abstract method does not supply one.
                    GetHighSamplingRateCapabilities(ref Usage, ref dLower, ref dUpper, ref dValueList, ref dValueUsageList);
                    dStepSize = 1;
                    break;
                case Recorder_DoubleCaps.LowSamplingFrequency:
                    GetLowSamplingRateCapabilities(ref Usage, ref dLower, ref dUpper, ref dValueList, ref dValueUsageList);
                    dStepSize = 1;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// For the string capabilities, iLower and iUpper are read as length limits, here 1 to 256
        /// characters; an unlisted capability keeps the mandatory 0..0 defaults.
        /// </summary>
        protected override void GetStringCapabilities(Recorder_StringCaps strCaps, out PlazaSettingUsage Usage, out int iLower, out int iUpper, out string[] strValueList, out PlazaEntryEnabled[] strValueUsageList)
        {
            Usage = PlazaSettingUsage.HW_USAGE_MANDATORY;
            iLower = 0;
            iUpper = 0;
            strValueList = null;
            strValueUsageList = null;

            switch (strCaps)
            {
                case Recorder_StringCaps.DevSensorPropertyUnit:
                    {
                        iLower = 1;
                        iUpper = 256;
                        Usage = PlazaSettingUsage.HW_USAGE_ALL;
                    }
                    break;
                case Recorder_StringCaps.DevCalVerNotificationsMsg:
                    {
                        iLower = 1;
                        iUpper = 256;
                        Usage = PlazaSettingUsage.HW_USAGE_ALL;
                    }
                    break;
                case Recorder_StringCaps.DevOpticalPropertiesRecTag:
                    {
                        iLower = 1;
                        iUpper = 256;
                        // Unlike the other string settings, the recorder tag is optional.
                        Usage = PlazaSettingUsage.HW_USAGE_OPTIONAL;
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Only the usage is changed for the listed flags; no value list is given, so both true and
        /// false are allowed.
        /// </summary>
        protected override void GetBooleanCapabilities(Recorder_BooleanCaps boolCaps, out PlazaSettingUsage Usage, out bool[] bValueList, out PlazaEntryEnabled[] bValueUsageList)
        {
            Usage = PlazaSettingUsage.HW_USAGE_MANDATORY;
            bValueList = null;
            bValueUsageList = null;

            switch (boolCaps)
            {
                case Recorder_BooleanCaps.RecPropsOSDCalVerNotifications:
                    {
                        Usage = PlazaSettingUsage.HW_USAGE_ALL;
                    }
                    break;
                case Recorder_BooleanCaps.RecPropsCalVerNotifications:
                    {
                        Usage = PlazaSettingUsage.HW_USAGE_ALL;
                    }
                    break;
                default:
                    break;
            }
        }

        #region Mainframe driven updates

        /// <summary>
        /// Called by the mainframe; every channel is cast directly rather than with "as", so each
        /// entry in m_Channels must be a DrvQXChannel or the cast throws InvalidCastException.
        /// </summary>
        internal void SlowUpdatePoll()
        {
            foreach (ChannelBase chan in this.m_Channels)
            {
                DrvQXChannel QXChannel = (DrvQXChannel)chan;

                QXChannel.SlowUpdatePoll();
            }
        }

        /// <summary>
        /// Also driven by the mainframe; it pushes the persistent defaults to every channel with
        /// the same direct cast as SlowUpdatePoll.
        /// </summary>
        internal void SetPersistentDefaultSettings()
        {
            foreach (ChannelBase chan in this.m_Channels)
            {
                DrvQXChannel QXChannel = (DrvQXChannel)chan;

                QXChannel.SetPersistentDefaultSettings();
            }
        }

        #endregion
    }
}
