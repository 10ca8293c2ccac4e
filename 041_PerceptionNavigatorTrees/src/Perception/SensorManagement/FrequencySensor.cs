namespace Perception.SensorManagement
{
    using System;
    using Perception.ILO.Engine;

    /// <summary>
    /// A sensor on a timer/counter input (speed or torque as a frequency); its signal adaption is the
    /// input's timer/counter mode.
    /// </summary>
    public class FrequencySensor : Sensor
    {
        internal FrequencySensor(SensorGroup group, string name)
            : base(group, name)
        {
        }

        internal override void SetSetting(SensorSettingType type, string value)
        {
            CtrlTimerCounterMode mode;
            if (type == SensorSettingType.SignalAdaption && Enum.TryParse(value, true, out mode))
            {
                StoreSetting(type, mode);
                return;
            }
            base.SetSetting(type, value);
        }
    }
}
