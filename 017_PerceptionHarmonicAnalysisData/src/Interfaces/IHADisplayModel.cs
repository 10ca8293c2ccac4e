/*
 * Groups the display, layout and spectral setup of one harmonic analysis display.
 */
namespace Perception.HarmonicAnalysis.Data.Interfaces
{
    public interface IHADisplayModel
    {
        IHADisplaySetup DisplaySetup{ get; }

        IHADisplayLayout DisplayLayout{ get; }

        IHASpectralSetup SpectralSetup { get; }
    }
}
