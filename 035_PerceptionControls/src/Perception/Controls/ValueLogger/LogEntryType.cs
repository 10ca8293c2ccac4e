namespace Perception.Controls.ValueLogger
{
    /// <summary>
    /// Who made a value-log entry.
    /// </summary>
    public enum LogEntryType
    {
        /// <summary>
        /// The user asked for it (menu, script action); it carries the user's remark.
        /// </summary>
        MANUAL
    }
}
