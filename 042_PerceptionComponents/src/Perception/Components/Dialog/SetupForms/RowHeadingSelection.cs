namespace Perception.Components.Dialog.SetupForms
{
    /// <summary>
    /// What the row headers of a new table show. Kept in the settings by number.
    /// </summary>
    public enum RowHeadingSelection
    {
        Off = 0,
        LineNumbers = 1,
    }
}
