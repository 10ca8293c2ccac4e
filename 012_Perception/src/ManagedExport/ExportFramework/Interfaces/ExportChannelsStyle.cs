/*
 * Lists which channels an export takes. ExportDialog shows these member names and parses the
 * chosen one back, so renaming a member changes how stored choices are read.
 */
namespace Perception.ManagedExport.ExportFramework.Interfaces
{
    /// <summary>
    /// Which channels are exported.
    /// </summary>
    public enum ExportChannelsStyle
    {
        SelectedChannel,
        AllChannelsOnTheSelectedPane,
        AllChannelsOnTheSelectedPage,
        AllChannelsOnTheSelectedDisplay,
        AllChannelsOnTheActiveRecording,
        AllSelectedChannels
    }
}
