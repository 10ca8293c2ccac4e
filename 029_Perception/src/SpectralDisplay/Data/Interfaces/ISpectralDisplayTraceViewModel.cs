
/*
 * Declares a public class that has no members.
 */
namespace Perception.SpectralDisplay.Data.Interfaces
{
    public class ISpectralDisplayTraceViewModel
    {

    }
}
