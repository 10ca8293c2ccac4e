/*
 * Collects device signals for acquisition, drives prepare, start and stop, checks whether
 * acquisition runs, and exposes its timing values.
 */
namespace Perception.CommonApi.APIWrapper.Interfaces.GenericInterfaces
{
    public interface IMeasurement
    {
        double MeasurementStartUTCTime { get; }
        double MeasurementTotalTime { get; }
        double StartTime { get; }
        void AddSignals( IDevice device, ISignal signal );
        void FillMeasurementValues();
        void PrepareDaq();
        void StartDaq();
        void StopDaq();
        bool IsDAQRunning();
    }
}
