/*
 * Narrows a hardware channel's list of capability entries to the sensors in the sensor databases
 * that suit a given channel role, and turns numeric option lists into doubles. GetAvailableSensors
 * walks the enabled entries and hands each name to IsValidSensor. IsValidSensor looks the name up
 * across the databases and passes the first acceptable match to a validator chosen by sensor class
 * and channel type. TALBEVIOCurrentOnlyChannel presents one inherited channel as a current, an
 * analog speed and an analog torque channel. All three views read and write the same Span,
 * AutoRange, Sensor and Invert state, so a change made through one view shows in the other two.
 */
using Perception.Common;
using Perception.Core.Diagnostics;
using Perception.ILO.Engine;
using Perception.Interfaces;
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Interfaces;
using Perception.RTFormulaDatabase;
using Perception.SensorManagement;
using PerceptionCommon;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Perception.PowerWizard.TALBEVIO.AcquisitionSystem
{
    /// <summary>
    /// Stateless helpers used by the channel classes to decide which sensors and which numeric
    /// values a channel's capabilities allow.
    /// </summary>
    internal static class TALBEVIOChannelHelper
    {
        internal const string SENSOR_SUFFIX = "_eDrive";
        /// <summary>
        /// Returns null when no SensorManager instance exists. The list is empty when the entry
        /// type is not a combo box or list, or when either capability array is null. Each tuple
        /// holds the sensor name and its group's unique name, or an empty group name when the
        /// sensor has no group.
        /// </summary>
        internal static List<Tuple<string, string>> GetAvailableSensors(Capabilities caps, PWChannelType channelType, PWSensorRequirementType sensorRequirement)
        {
            SensorManager sensorManager = SensorManager.Instance;

            if (sensorManager == null)
                return null;

            List<Tuple<string, string>> availableSensors = new List<Tuple<string, string>>();
            if (caps.EntryType == CtrlEntryType.CtrlEntryTypeComboBox
                || caps.EntryType == CtrlEntryType.CtrlEntryTypeList
                || caps.EntryType == CtrlEntryType.CtrlEntryTypeListInteger)
            {
                if (caps.ValueListItems != null && caps.ValueListItemsEnabled != null)
                {
                    List<string> usedSensor = new List<string>();

                    // The bounds come from the array itself rather than assuming zero.
                    // ValueListItemsEnabled is indexed with the same i, so both arrays must share
                    // bounds.
                    int min = caps.ValueListItems.GetLowerBound(0);
                    int max = caps.ValueListItems.GetUpperBound(0);
                    for (int i = min; i <= max; i++)
                    {
                        string entryString = caps.ValueListItems.GetValue(i) as string;//should always be a string!

                        // This unboxes the element, so it throws if the enabled array holds
                        // anything other than a boxed CtrlEntryEnabled.
                        CtrlEntryEnabled entryEnabled = (CtrlEntryEnabled)caps.ValueListItemsEnabled.GetValue(i);
                        if (!String.IsNullOrEmpty(entryString) &&
                            entryEnabled != CtrlEntryEnabled.CTRL_ENTRY_DISABLED)
                        {
                            // The setting is read again for every entry. Any failure leaves it
                            // false: no program, a missing key, a null value or a non-bool value.
                            // When it is false, read-only databases are searched as well.
                            string strGroupName = string.Empty;
                            //use user sensor db 'UserSensorDBSensorsOnly' setting
                            bool userSensorDBSensorsOnly = false;
                            IProgram program = ProgramProvider.Program;
                            if (program != null)
                            {
                                try
                                {
                                    userSensorDBSensorsOnly = (bool)program.ApplicationSettings.Settings["UserSensorDBSensorsOnly"];
                                }
                                catch { }
                            }
                            if (IsValidSensor(sensorManager, usedSensor, entryString, userSensorDBSensorsOnly, sensorRequirement, out strGroupName, channelType))
                            {
                                // Inserting at index 0 reverses capability order: if valid entries
                                // come in as A, B, C, the result is C, B, A.
                                availableSensors.Insert(0, new Tuple<string, string>(entryString, strGroupName));
                            }
                        }
                    }
                }
            }

            return availableSensors;
        }

        /// <summary>
        /// Returns false when no database holds a usable sensor of that name. The first database
        /// whose sensor passes the status and flag filters decides the outcome, and later databases
        /// are not consulted. The group name is set from that sensor even when validation then
        /// fails.
        /// </summary>
        private static bool IsValidSensor(SensorManager sensorManager, List<string> usedSensors, string sensorName, bool userSensorDBSensorsOnly, PWSensorRequirementType sensorRequirement, out string strGroupName, PWChannelType channelType)
        {
            ISensor sensor = null;
            bool result = false;
            strGroupName = string.Empty;

            foreach (ISensorDatabase sensorCollection in sensorManager.DatabaseCollections)
            {
                sensor = sensorCollection.GetSensorByUniqueName(sensorName);
                if (sensor == null || sensor.Status.HasFlag(SensorStatus.Deleted))
                    continue;
                // UniqueSensor marks a linearized sensor: it is kept only when the requirement has
                // the Unique flag, and a non-unique one only when it has Standard. A
                // requirement with neither flag yields no sensors.
                if (!sensorRequirement.HasFlag(PWSensorRequirementType.Unique) && sensor.UniqueSensor)
                    continue;
                if (!sensorRequirement.HasFlag(PWSensorRequirementType.Standard) && !sensor.UniqueSensor)
                    continue;
                // With the user-database-only setting on, a read-only collection is skipped as if
                // it lacked the sensor, so a same-named sensor in a later writable database can
                // still match.
                if (userSensorDBSensorsOnly && sensorCollection.ReadOnly)
                    continue;
                // A unique sensor already listed in usedSensors leaves result false but still ends
                // the search at this database.
                if (!sensor.UniqueSensor || !usedSensors.Contains(sensorName))
                    result = ValidateSensor(sensor, channelType);
                strGroupName = sensor.Group != null ? sensor.Group.UniqueName : string.Empty;
                // The first acceptable match wins; later databases are not consulted even if this
                // sensor failed ValidateSensor.
                break;
            }
            return result;
        }

        /// <summary>
        /// Converts each enabled entry to a double and keeps only the first occurrence of each
        /// value, in array order. For an Int list {1, 2, 2} with every entry enabled, the result is
        /// [1, 2]. Settings types other than Int and Float leave the value NaN. Because
        /// List.Contains uses double.Equals, which treats NaN as equal to NaN, at most one NaN is
        /// added.
        /// </summary>
        internal static List<double> GetAvailableValuesFromCapabilities(Capabilities caps)
        {
            List<double> availableValues = new List<double>();
            if (caps.EntryType == CtrlEntryType.CtrlEntryTypeComboBox
                || caps.EntryType == CtrlEntryType.CtrlEntryTypeList
                || caps.EntryType == CtrlEntryType.CtrlEntryTypeListInteger)
            {
                if (caps.ValueListItems != null && caps.ValueListItemsEnabled != null)
                {
                    int min = caps.ValueListItems.GetLowerBound(0);
                    int max = caps.ValueListItems.GetUpperBound(0);
                    for (int i = min; i <= max; i++)
                    {
                        double capValue = double.NaN;
                        if (caps.SettingsType == CtrlSettingType.CtrlSettingType_Int)
                        {
                            // Unboxing requires each element to be a boxed int exactly; any other
                            // boxed type throws here.
                            int value = (int)caps.ValueListItems.GetValue(i);
                            capValue = (double)value;
                        }
                        if (caps.SettingsType == CtrlSettingType.CtrlSettingType_Float)
                        {
                            // A direct unbox to double throws if the element is boxed as float or
                            // int rather than double.
                            capValue = (double)caps.ValueListItems.GetValue(i);
                        }
                        CtrlEntryEnabled entryEnabled = (CtrlEntryEnabled)caps.ValueListItemsEnabled.GetValue(i);
                        if (entryEnabled != CtrlEntryEnabled.CTRL_ENTRY_DISABLED && !availableValues.Contains(capValue))
                            availableValues.Add(capValue);
                    }
                }
            }
            return availableValues;
        }

        /// <summary>
        /// Dispatches on the runtime class, trying VoltageSensor, then CurrentSensor, then
        /// FrequencySensor. Any other sensor class is rejected.
        /// </summary>
        private static bool ValidateSensor(ISensor sensor, PWChannelType channelType)
        {
            VoltageSensor voltageSensor = sensor as VoltageSensor;
            if (voltageSensor != null)
                return ValidateSensor_ElectricalType(voltageSensor, channelType);

            CurrentSensor currentSensor = sensor as CurrentSensor;
            if (currentSensor != null)
                return ValidateSensor_ElectricalType(currentSensor, channelType);

            FrequencySensor frequencySensor = sensor as FrequencySensor;
            if (frequencySensor != null)
                return ValidateSensor_MechanicalType(frequencySensor, channelType);

            return false;
        }

        /// <summary>
        /// A current sensor suits only a Current channel. None is rejected silently; every other
        /// channel type is rejected with a logged warning.
        /// </summary>
        private static bool ValidateSensor_ElectricalType(CurrentSensor currentSensor, PWChannelType channelType)
        {
            if (currentSensor == null)
                return false;

            switch (channelType)
            {
                case PWChannelType.None:
                    return false;
                case PWChannelType.Current:
                    return true;
                default:
                    DiagnosticsLogger.LogWarning(String.Format("Use of incorrect function ValidateSensor_ElectricalType(current) for use with channeltype {0}", channelType));
                    return false;
            }
        }
        /// <summary>
        /// A voltage sensor suits a Current channel only when it is of the
        /// thermocouple-device-current subtype. It suits a Voltage channel when it is of the
        /// generic or one of the load-cell subtypes. It suits AnalogTorque when its units end in
        /// nm, and AnalogSpeed unconditionally.
        /// </summary>
        private static bool ValidateSensor_ElectricalType(VoltageSensor voltageSensor, PWChannelType channelType)
        {
            if (voltageSensor == null)
                return false;

            switch (channelType)
            {
                case PWChannelType.None:
                    return false;
                case PWChannelType.Current:
                    return voltageSensor.VoltageSensorSubType == VoltageSensor.VoltageSensorType.ThermocoupleDeviceCurrent;
                case PWChannelType.Voltage:
                    return (voltageSensor.VoltageSensorSubType == VoltageSensor.VoltageSensorType.GenericVoltageMeasurement ||
                        voltageSensor.VoltageSensorSubType == VoltageSensor.VoltageSensorType.LoadCellCurrent ||
                        voltageSensor.VoltageSensorSubType == VoltageSensor.VoltageSensorType.LoadCellPower ||
                        voltageSensor.VoltageSensorSubType == VoltageSensor.VoltageSensorType.LoadCellVoltage);
                case PWChannelType.AnalogTorque:
                    object unitsSetting = null;
                    // The Custom setting supplies the units text. A non-string value leaves units
                    // empty, so the sensor is rejected.
                    voltageSensor.GetSetting(SensorSettingType.Custom, ref unitsSetting);
                    string units = String.Empty;
                    if (unitsSetting is String)
                        units = (String)unitsSetting;
                    // Matching is done after lowercasing, so "Nm" and "kNm" pass, while "N·m" and
                    // an empty string do not.
                    return !String.IsNullOrEmpty(units) && units.ToLower().EndsWith("nm");
                case PWChannelType.AnalogSpeed:
                    return true;
                default:
                    DiagnosticsLogger.LogWarning(String.Format("Use of incorrect function ValidateSensor_ElectricalType(voltage) for use with channeltype {0}", channelType));
                    return false;
            }
        }
        /// <summary>
        /// A frequency sensor suits DigitalSpeed in frequency, period or SPG counter mode, and
        /// DigitalTorque only in frequency mode. Other channel types are rejected, with a warning
        /// for all except None.
        /// </summary>
        private static bool ValidateSensor_MechanicalType(FrequencySensor frequencySensor, PWChannelType channelType)
        {
            if (frequencySensor == null)
                return false;

            // The mode is read before the switch, so the sensor setting is queried even for
            // channel type None.
            CtrlTimerCounterMode timerCounterMode = GetTimerCounterModeFromSensor(frequencySensor);

            switch (channelType)
            {
                case PWChannelType.None:
                    return false;
                case PWChannelType.DigitalSpeed:
                    return (timerCounterMode == CtrlTimerCounterMode.CtrlTimerCounterModeFrequency ||
                        timerCounterMode == CtrlTimerCounterMode.CtrlTimerCounterModePeriod ||
                        timerCounterMode == CtrlTimerCounterMode.CtrlTimerCounterModeSPG);
                case PWChannelType.DigitalTorque:
                    return (timerCounterMode == CtrlTimerCounterMode.CtrlTimerCounterModeFrequency);
                default:
                    DiagnosticsLogger.LogWarning(String.Format("Use of incorrect function ValidateSensor_MechanicalType for use with channeltype {0}", channelType));
                    return false;
            }
        }

        /// <summary>
        /// Falls back to frequency mode when the sensor is null or the setting cannot be cast. For
        /// example, a null setting makes the unbox throw; the exception is reported and frequency
        /// mode is returned.
        /// </summary>
        private static CtrlTimerCounterMode GetTimerCounterModeFromSensor(FrequencySensor frequencySensor)
        {
            CtrlTimerCounterMode timerCounterMode = CtrlTimerCounterMode.CtrlTimerCounterModeFrequency;
            if (frequencySensor == null)
                return timerCounterMode;

            object setting = null;
            frequencySensor.GetSetting(SensorSettingType.SignalAdaption, ref setting);

            try
            {
                timerCounterMode = (CtrlTimerCounterMode)setting;
            }
            catch (Exception ex)
            {
                DiagnosticsLogger.ReportException(ex);
            }

            return timerCounterMode;

        }
    }

    /// <summary>
    /// One physical channel offered to three channel roles. Only the channel type passed when
    /// listing sensors differs between the roles; everything else is shared inherited state.
    /// </summary>
    internal class TALBEVIOCurrentOnlyChannel : TALBEVIOPowerChannel, IPWCurrentChannel, IPWAnalogSpeedChannel, IPWAnalogTorqueChannel
    {
        public TALBEVIOCurrentOnlyChannel(CtrlChannel channel, IPWHardwareProvider provider, AnalogChannelCapabilityRestrictor capaRestrictor) : base(channel, provider, capaRestrictor)
        {
        }

        #region IPWCurrentChannel

        bool IPWCurrentChannel.AutoRangeEnabled { get => AutoRangeEnabled; set => AutoRangeEnabled = value; }
        double IPWCurrentChannel.Span { get => Span; set => Span = value; }
        IReadOnlyList<double> IPWCurrentChannel.AvailableSpans => AvailableSpans;
        /// <summary>
        /// The current Sensor is passed back in, so changing name, units, color or enabled state
        /// keeps the assigned sensor.
        /// </summary>
        void IPWCurrentChannel.SetSettings(bool enabled, string name, string units, Color color)
        {
            SetChannel(Channel, enabled, name, units, color, Sensor);
        }
        string IPWCurrentChannel.Sensor { get => Sensor; set => Sensor = value; }
        IReadOnlyList<Tuple<string, string>> IPWCurrentChannel.GetAvailableSensors(PWSensorRequirementType sensorRequirement)
        {
            return GetAvailableSensors(PWChannelType.Current, sensorRequirement);
        }

        /// <summary>
        /// The same Invert flag backs InvertSpeed and InvertTorque. A change here raises only
        /// "InvertCurrent", so listeners watching the other two names are not notified.
        /// </summary>
        bool IPWCurrentChannel.InvertCurrent
        {
            get
            {
                return this.Invert;
            }
            set
            {
                // Returning early on an unchanged value avoids raising a change notification when
                // nothing changed.
                if (this.Invert == value)
                    return;
                this.Invert = value;
                NotifyPropertyChanged("InvertCurrent");
            }
        }
        bool IPWCurrentChannel.InvertCurrentPossible => InvertPossible;
        #endregion

        #region IPWAnalogSpeedChannel

        /// <summary>
        /// These members share the inherited state with the current and torque views, so a span or
        /// auto-range change made here also shows there.
        /// </summary>
        bool IPWAnalogSpeedChannel.AutoRangeEnabled { get => AutoRangeEnabled; set => AutoRangeEnabled = value; }
        double IPWAnalogSpeedChannel.Span { get => Span; set => Span = value; }
        IReadOnlyList<double> IPWAnalogSpeedChannel.AvailableSpans => AvailableSpans;
        void IPWAnalogSpeedChannel.SetSettings(bool enabled, string name, string units, Color color)
        {
            SetChannel(Channel, enabled, name, units, color, Sensor);
        }
        string IPWAnalogSpeedChannel.Sensor { get => Sensor; set => Sensor = value; }
        /// <summary>
        /// Listing passes AnalogSpeed, which under the helper's rules accepts any voltage sensor
        /// and rejects current and frequency sensors.
        /// </summary>
        IReadOnlyList<Tuple<string, string>> IPWAnalogSpeedChannel.GetAvailableSensors(PWSensorRequirementType sensorRequirement)
        {
            return GetAvailableSensors(PWChannelType.AnalogSpeed, sensorRequirement);
        }

        /// <summary>
        /// Shares the Invert flag with the other views, but a change here is announced only as
        /// "InvertSpeed".
        /// </summary>
        bool IPWAnalogSpeedChannel.InvertSpeed
        {
            get
            {
                return this.Invert;
            }
            set
            {
                if (this.Invert == value)
                    return;
                this.Invert = value;
                NotifyPropertyChanged("InvertSpeed");
            }
        }
        bool IPWAnalogSpeedChannel.InvertSpeedPossible => InvertPossible;
        #endregion

        #region IPWAnalogTorqueChannel

        /// <summary>
        /// These members write the same inherited span, auto-range and sensor state as the current
        /// and speed views.
        /// </summary>
        bool IPWAnalogTorqueChannel.AutoRangeEnabled { get => AutoRangeEnabled; set => AutoRangeEnabled = value; }
        double IPWAnalogTorqueChannel.Span { get => Span; set => Span = value; }
        IReadOnlyList<double> IPWAnalogTorqueChannel.AvailableSpans => AvailableSpans;
        void IPWAnalogTorqueChannel.SetSettings(bool enabled, string name, string units, Color color)
        {
            SetChannel(Channel, enabled, name, units, color, Sensor);
        }
        string IPWAnalogTorqueChannel.Sensor { get => Sensor; set => Sensor = value; }
        /// <summary>
        /// Listing passes AnalogTorque, which accepts only voltage sensors whose units end in nm.
        /// </summary>
        IReadOnlyList<Tuple<string, string>> IPWAnalogTorqueChannel.GetAvailableSensors(PWSensorRequirementType sensorRequirement)
        {
            return GetAvailableSensors(PWChannelType.AnalogTorque, sensorRequirement);
        }

        /// <summary>
        /// Shares the Invert flag, and a change here is announced only as "InvertTorque"; the
        /// equality check keeps repeated writes of the same value silent.
        /// </summary>
        bool IPWAnalogTorqueChannel.InvertTorque
        {
            get
            {
                return this.Invert;
            }
            set
            {
                if (this.Invert == value)
                    return;
                this.Invert = value;
                NotifyPropertyChanged("InvertTorque");
            }
        }
        bool IPWAnalogTorqueChannel.InvertTorquePossible => InvertPossible;
        #endregion
    }
}
