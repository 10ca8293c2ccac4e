/*
 * A class with no members of its own that implements INVHFactory.
 */
namespace Perception.Interfaces.Components.SpectralDisplay
{
    public class SpectralDisplayFactory : INVHFactory
    {
    }
}
