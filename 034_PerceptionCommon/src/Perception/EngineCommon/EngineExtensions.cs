namespace Perception.EngineCommon
{
    using System.Linq;
    using Perception.ILO.Engine;

    /// <summary>
    /// Questions about the acquisition setup that the menus and sheets ask of groups and recorders.
    /// </summary>
    public static class EngineExtensions
    {
        public static bool IsRecorderEnabled(this CtrlRecorder recorder)
        {
            return recorder != null && recorder.Enabled;
        }

        public static bool HasEnabledRecorders(this CtrlGroup group)
        {
            return group != null && group.Recorders.Any(recorder => recorder.IsRecorderEnabled());
        }

        /// <summary>
        /// Whether an enabled recorder of the group has an enabled channel.
        /// </summary>
        public static bool HasEnabledChannels(this CtrlGroup group)
        {
            return group != null && group.Recorders.Any(recorder => recorder.IsRecorderEnabled() && recorder.Channels.Any(channel => channel.Enabled));
        }
    }
}
