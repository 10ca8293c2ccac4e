namespace Perception.Components
{
    /// <summary>
    /// A component built on a COM object (the display ActiveX).
    /// </summary>
    public interface IComComponent
    {
        object ComInterface { get; }
    }
}
