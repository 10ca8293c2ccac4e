using Perception.CommonApi.APIWrapper.Interfaces;

namespace Perception.Driver.CommonAPI
{
    /// <summary>
    /// Builds the scanned mainframe of a found device, by its module type.
    /// </summary>
    public interface IDrvCommonMFFactory
    {
        DrvQXScannedMF Create(IQXDevice scanResult);

        bool IsSupportedType(string moduleType);

        bool SimulatorMode { get; set; }
    }
}
