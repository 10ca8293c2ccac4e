namespace Perception.RTFormulaDatabase.Synchronizer
{
    /// <summary>
    /// What a synchronization block synchronizes: made by SynchronizationBlock.Disabled or
    /// SynchronizationBlock.Dynamic and handed to Configure.
    /// </summary>
    public interface ISynchronizationBlockConfiguration
    {
    }
}
