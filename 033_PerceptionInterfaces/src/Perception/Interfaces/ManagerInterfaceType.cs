namespace Perception.Interfaces
{
    /// <summary>
    /// The managers IProgram.GetManager hands out.
    /// </summary>
    public enum ManagerInterfaceType
    {
        AutomationProcess,
        ComponentManager,
        SheetManager,
    }
}
