/*
 * Declares an interface with no members, so implementing it requires nothing.
 */
namespace Perception.Interfaces.Components.SpectralDisplay
{
    public interface INVHFactory
    {
    }
}
