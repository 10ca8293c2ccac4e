namespace Perception.Interfaces
{
    /// <summary>
    /// Called by the program before and after a workbench reset (new, open).
    /// </summary>
    public interface IResetCallback
    {
        void PreReset();

        void PostReset();
    }
}
