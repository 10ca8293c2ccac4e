namespace Perception.ManagedExport.ExportFramework.Interfaces
{
    /// <summary>
    /// Index bounds of the recording collections (sweeps, segments): the first valid item is 1.
    /// </summary>
    public enum CppEnumeratorBaseValue
    {
        C_ENUM_FIRST_VALID_ITEM_INDEX = 1
    }
}
