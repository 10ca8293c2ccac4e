namespace Perception.Components
{
    /// <summary>
    /// A display of phasor plots (the phasor result sheet).
    /// </summary>
    public interface IPhasorDisplay : ISheetComponent
    {
    }
}
