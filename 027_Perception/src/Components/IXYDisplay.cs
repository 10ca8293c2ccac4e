namespace Perception.Components
{
    /// <summary>
    /// A display that plots one signal of its linked time display against another (the space
    /// vector result sheet).
    /// </summary>
    public interface IXYDisplay : IBaseDisplay
    {
    }
}
