namespace Perception.NavigatorTrees
{
    /// <summary>
    /// The questions the recording explorer asks before it acts; each can be switched off by the user.
    /// </summary>
    public enum RXDialog
    {
        /// <summary>Asked before a double-clicked recording opens on a new sheet.</summary>
        DoubleClickRecording,

        /// <summary>Asked before an archive folder is removed from the explorer.</summary>
        RemoveFolder,
    }
}
