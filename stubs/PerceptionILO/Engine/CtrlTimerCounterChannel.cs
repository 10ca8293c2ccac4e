// Stand-in for the acquisition engine (Perception.ILO): a timer/counter channel of a recorder (frequency input
// with a generic sensor).
namespace Perception.ILO.Engine
{
    public class CtrlTimerCounterChannel
    {
        internal CtrlTimerCounterChannel(CtrlRecorder recorder, string name)
        {
            Recorder = recorder;
            Name = name;
        }

        public CtrlRecorder Recorder { get; }
        public string Name { get; }
        public bool Enabled { get; set; } = true;

        public void GetSensorSettings(CtrlChannelSensorSettingItem Item, ref string SensorUniqueId, ref CtrlChannelSensorType SensorType,
            ref CtrlChannelSensorDataSource DataSource, ref bool SensorLibIDFound, ref bool SensorXferFcnIDFound,
            ref CtrlChannelLinearizationType LinearizationType, ref double[] LinearizationCoefficients, ref CtrlSensorStatus ExpirationStatus)
        {
            SensorUniqueId = string.Empty;
            SensorType = CtrlChannelSensorType.ctrlSensorType_None;
            DataSource = CtrlChannelSensorDataSource.ctrlSensorSource_Generic;
            SensorLibIDFound = SensorXferFcnIDFound = false;
            LinearizationType = CtrlChannelLinearizationType.ctrlLinearization_None;
            LinearizationCoefficients = new double[0];
            ExpirationStatus = CtrlSensorStatus.OK;
        }

        public static void RegisterCapabilitiesUpdater(ICapabilitiesUpdater<CtrlTCCapabilities> CapabilitiesUpdater) =>
            CapabilityUpdaters<CtrlTCCapabilities>.Register(CapabilitiesUpdater);

        public static void UnregisterCapabilitiesUpdater(ICapabilitiesUpdater<CtrlTCCapabilities> CapabilitiesUpdater) =>
            CapabilityUpdaters<CtrlTCCapabilities>.Unregister(CapabilitiesUpdater);
    }
}
