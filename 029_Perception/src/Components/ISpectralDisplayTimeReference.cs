namespace Perception.Components
{
    using Perception.Interfaces.DisplayLink;

    /// <summary>
    /// The time reference a spectral display draws its frame cursor with on the linked time
    /// display: the cursor time and averaging range, and the duration of a frame.
    /// </summary>
    public interface ISpectralDisplayTimeReference : IAveragingDisplayTimeReference
    {
        double Duration { get; set; }
    }
}
